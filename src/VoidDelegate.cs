using UnityEngine;

/// <summary>
/// Input callback of TouchEventTrigger; it gets the object that was touched.
/// </summary>
public delegate void VoidDelegate(GameObject go);
