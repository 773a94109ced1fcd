// Stand-in for the Unity engine's bridge to Java (AndroidJavaClass, AndroidJavaObject), and for the
// Java side of the ad SDK behind it: the phone's activity and the ADManager. Nothing is shown: the
// SDK writes to standard output what the player would see, and reports back through SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal object target;

        internal static object Wrap(object value)
        {
            return new AndroidJavaObject { target = value };
        }

        public void Call(string methodName, params object[] args)
        {
            object[] plain = args.Select(a => a is AndroidJavaObject j ? j.target : a).ToArray();
            target.GetType().GetMethod(methodName).Invoke(target, plain);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static Dictionary<string, Type> java_classes = new Dictionary<string, Type>
        {
            { "com.unity3d.player.UnityPlayer", typeof(UnityPlayer) },
            { "com.brirevio.ad.ADManager", typeof(ADManager) },
        };

        Type java_class;

        public AndroidJavaClass(string className)
        {
            java_class = java_classes[className];
        }

        public T GetStatic<T>(string fieldName)
        {
            return (T)Wrap(java_class.GetField(fieldName).GetValue(null));
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)Wrap(java_class.GetMethod(methodName).Invoke(null, args));
        }
    }

    /// <summary>
    /// The Java side's player class: its current activity.
    /// </summary>
    public class UnityPlayer
    {
        public static object currentActivity = new object();
    }

    /// <summary>
    /// The Java side of the ad SDK.
    /// </summary>
    public class ADManager
    {
        static ADManager instance = new ADManager();
        string listener;

        public static ADManager getInstance()
        {
            return instance;
        }

        public void setListener(object activity, string game_object_name)
        {
            listener = game_object_name;
        }

        /// <summary>
        /// Loads a rewarded video and reports it ready.
        /// </summary>
        public void initWithUnity(object activity)
        {
            Report("VideoAdsLoadSuccess");
        }

        /// <summary>
        /// Shows the loaded rewarded video and reports the reward.
        /// </summary>
        public void video(object activity)
        {
            Console.WriteLine("[ads] rewarded video shown");
            Report("VideoAdsCallBack");
        }

        public void Insvideo(object activity)
        {
            Console.WriteLine("[ads] interstitial shown");
        }

        public void BannerAds(object activity)
        {
            Console.WriteLine("[ads] banner shown");
        }

        public void onPause(object activity)
        {
            Console.WriteLine("[ads] paused");
        }

        public void onResume(object activity)
        {
            Console.WriteLine("[ads] resumed");
        }

        void Report(string method_name)
        {
            if (listener != null)
            {
                GameObject.Find(listener)?.SendMessage(method_name);
            }
        }
    }
}
