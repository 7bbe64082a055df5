using System;

/// <summary>
/// Marks a data control class and names the type it is looked up by; DataControlMgr keeps the
/// instance under that type and AllDataControl loads every class so marked.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public class BindTypeAttribute : Attribute
{
    public Type BindType { get; private set; }

    public BindTypeAttribute(Type bindType)
    {
        BindType = bindType;
    }
}
