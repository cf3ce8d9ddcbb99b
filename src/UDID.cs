/*
 * Reads a device identifier and its ready state through static calls on AndroidPlugin.Instance.
 */
using UnityEngine;

public class UDID
{

    public static bool IsInitialized()
    {
        return AndroidPlugin.Instance.CallStatic<bool>("OpenUdidIsInitialized");
    }

    public static string Get()
    {
        return AndroidPlugin.Instance.CallStatic<string>("OpenUdidGet");
    }

}
