using System;
using System.Collections.Generic;

/// <summary>
/// Holds one data control per looked-up type. A control is created and its table loaded at the
/// first request, so the table is ready whoever asks first.
/// </summary>
public class DataControlMgr
{
    /// <summary>
    /// Looked-up type to the class that serves it, from the BindType marks of the game's classes.
    /// </summary>
    private static Dictionary<Type, Type> dic_BindTypes;

    private Dictionary<Type, DataControlBase> dic_AllDataControl = new Dictionary<Type, DataControlBase>();

    public static Dictionary<Type, Type> BindTypes
    {
        get
        {
            if (dic_BindTypes == null)
            {
                var binds = new Dictionary<Type, Type>();
                foreach (var type in typeof(DataControlBase).Assembly.GetTypes())
                {
                    if (type.IsAbstract || !typeof(DataControlBase).IsAssignableFrom(type))
                    {
                        continue;
                    }
                    var attrs = type.GetCustomAttributes(typeof(BindTypeAttribute), false);
                    if (attrs.Length > 0)
                    {
                        binds[((BindTypeAttribute)attrs[0]).BindType] = type;
                    }
                }
                dic_BindTypes = binds;
            }
            return dic_BindTypes;
        }
    }

    public T FnGetDataControl<T>() where T : DataControlBase
    {
        return FnGetDataControl(typeof(T)) as T;
    }

    /// <summary>
    /// The control kept under bindType; the first request creates it (the class bound to
    /// bindType, else bindType itself) and loads its table.
    /// </summary>
    public DataControlBase FnGetDataControl(Type bindType)
    {
        DataControlBase control;
        if (dic_AllDataControl.TryGetValue(bindType, out control))
        {
            return control;
        }

        Type classType;
        if (!BindTypes.TryGetValue(bindType, out classType))
        {
            classType = bindType;
        }
        control = (DataControlBase)Activator.CreateInstance(classType, true);
        // Stored before loading so a table that asks for itself while loading gets this instance.
        dic_AllDataControl.Add(bindType, control);
        control.InitTxtData();
        return control;
    }

    /// <summary>
    /// Loads the table of the control under bindType again, or creates it when there is none.
    /// </summary>
    public void FnReloadDataControl(Type bindType)
    {
        DataControlBase control;
        if (dic_AllDataControl.TryGetValue(bindType, out control))
        {
            control.InitTxtData();
        }
        else
        {
            FnGetDataControl(bindType);
        }
    }
}
