/*
 * Lazily creates one AndroidJavaClass handle on first access and returns that same static handle
 * on every later access.
 */
using UnityEngine;

public class AndroidPlugin
{
    private static AndroidJavaObject _instance = null;

    public static AndroidJavaObject Instance
    {
        get
        {
            if (_instance == null)
                _instance = new AndroidJavaClass("com.jaldelio.sgmrz91.plugin");
            return _instance;
        }
    }
}
