/*
 * Wraps static methods of a Java plugin class that report Wi-Fi and mobile connectivity and a
 * Wi-Fi change flag, reached through a shared Singleton instance. Each call returns false or does
 * nothing when the class was not created.
 */
using UnityEngine;
using Util;

public class AndroidPlugIn
{
    //------------------------------------------------
    private AndroidJavaClass PlugInClass;

    //------------------------------------------------
    public static AndroidPlugIn Instance { get { return Singleton<AndroidPlugIn>.Instance; } }

    //------------------------------------------------
    public AndroidPlugIn()
    {
        // Attaches the calling thread to the JVM before the Java class is looked up.
        AndroidJNI.AttachCurrentThread();
        PlugInClass = new AndroidJavaClass("net.IxviLin.BattleTank.PlugIn");
    }

    //------------------------------------------------
    public bool IsConnectedWifi()
    {
        if (PlugInClass == null)
        {
            return false;
        }

        return PlugInClass.CallStatic<bool>("IsConnectedWifi");
    }

    public bool IsConnectedMobile()
    {
        if (PlugInClass == null)
        {
            return false;
        }

        return PlugInClass.CallStatic<bool>("IsConnectedMobile");
    }

    public bool ChangedWifiState()
    {
        if (PlugInClass == null)
        {
            return false;
        }

        return PlugInClass.CallStatic<bool>("ChangedWifiState");
    }

    public void ClearChangedWifiState()
    {
        if (PlugInClass == null)
        {
            return;
        }

        PlugInClass.CallStatic("ClearChangedWifiState");
    }

}
