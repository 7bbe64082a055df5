/*
 * Exposes one shared Eagle component through QFramework's MonoSingletonProperty, with no setup on
 * init.
 */
using QFramework;
using UnityEngine;

public class Eagle : MonoBehaviour, ISingleton
{
    void ISingleton.OnSingletonInit()
    {
    }

    public static Eagle Instance
    {
        get { return MonoSingletonProperty<Eagle>.Instance; }
    }
}
