// Stand-in for the Android device behind Unity's Java bridge: the phone's plain values (channel, version,
// operator, pay SDK ids, support flags, exit type, screen), the Java classes AtomAppUtil reaches
// (com.unity3d.player.UnityPlayer with its current activity, window manager, display, android.util.DisplayMetrics,
// android.graphics.Point) and UnityPlayer.UnitySendMessage, which calls the game back by object name and method.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Android
{
    public static class Phone
    {
        public static string ChannelId = "SP001";
        public static string VersionName = "1.0.0";
        public static int VersionCode = 100;
        public static string OperatorType = "1";
        public static string SdkIds = "0";
        public static string SdkId = "0";
        public static string SdkId3rd = "0";
        public static bool IsChannelSP = true;
        public static bool Support3rdPay = true;
        public static bool SupportAbout = true;
        public static bool Support10Penny = true;
        public static bool SupportMoreGame = true;
        public static int ExitType = 0;
        public static int WidthPixels = 1280;
        public static int HeightPixels = 720;
        public static float Density = 2f;
        public static int DensityDpi = 320;
        public static float Dpi = 320f;

        private static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
        {
            { "com.unity3d.player.UnityPlayer", typeof(UnityPlayer) },
            { "com.atom.utils.atomapp.AtomAppUtil", typeof(AtomAppDevice) },
            { "android.util.DisplayMetrics", typeof(DisplayMetrics) },
            { "android.graphics.Point", typeof(Point) },
        };

        public static Type ClassFor(string javaClassName)
        {
            Type type;
            if (!classes.TryGetValue(javaClassName, out type))
            {
                throw new TypeLoadException("java.lang.ClassNotFoundException: " + javaClassName);
            }
            return type;
        }
    }

    public class UnityPlayer
    {
        public static Activity currentActivity = new Activity();

        /// <summary>Calls method(message) on the named object's scripts on the game's main thread, next frame.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            Engine.Post(() =>
            {
                GameObject go = GameObject.Find(objectName);
                if (go == null)
                {
                    Debug.LogWarning("UnitySendMessage: no object " + objectName + " for " + methodName);
                    return;
                }
                go.SendMessage(methodName, message);
            });
        }
    }

    public class Activity
    {
        public WindowManager getWindowManager()
        {
            return new WindowManager();
        }

        public void runOnUiThread(AndroidJavaRunnable runnable)
        {
            // Runs the runnable at once on the calling thread, whereas Android's runOnUiThread
            // runs it at once only when called on the UI thread and otherwise queues it there.
            runnable();
        }
    }

    public class WindowManager
    {
        public Display getDefaultDisplay()
        {
            return new Display();
        }
    }

    public class Display
    {
        public void getMetrics(DisplayMetrics metrics)
        {
            // Reports the same size as getRealSize below, while on a device getMetrics can give a
            // smaller size, because the area taken by system bars may be left out of it.
            metrics.widthPixels = Phone.WidthPixels;
            metrics.heightPixels = Phone.HeightPixels;
            metrics.density = Phone.Density;
            metrics.densityDpi = Phone.DensityDpi;
            metrics.xdpi = Phone.Dpi;
            metrics.ydpi = Phone.Dpi;
        }

        public void getRealSize(Point size)
        {
            size.x = Phone.WidthPixels;
            size.y = Phone.HeightPixels;
        }
    }

    public class DisplayMetrics
    {
        public float density;
        public int densityDpi;
        public int heightPixels;
        public int widthPixels;
        public float xdpi;
        public float ydpi;
    }

    public class Point
    {
        public int x;
        public int y;
    }
}
