using System;
using UnityEngine;

namespace com.brirevio.ad
{
	/// <summary>
	/// Bridge to the Java ADManager singleton. The Java side calls back into the public methods by
	/// name, so renaming them breaks the callbacks.
	/// </summary>
	public class BrireVioAds : MonoBehaviour
	{
		private static BrireVioAds instance;

		public void VideoAdsLoadSuccess()
		{
			Debug.Log("VideoAdsLoadSuccess");
			// Only sets flags. Game code must read and clear them; nothing here resets them.
			GlobalGameSettings.SharedInstance.reward_video_ok = true;
		}

		public void VideoAdsCallBack()
		{
			Debug.Log("VideoAdsCallBack");
			GlobalGameSettings.SharedInstance.bonus_for_video = true;
		}

		public static BrireVioAds getInstance()
		{
			// Unity's overloaded bool test also treats a destroyed instance as missing and makes a
			// new one.
			if (!instance)
			{
				GameObject gameObject = new GameObject("SuperADSDK");
				DontDestroyOnLoad(gameObject);
				instance = gameObject.AddComponent<BrireVioAds>();
				// The object name becomes the callback target once setlistener is called, so it
				// must stay unique in the scene.
				Debug.Log("SuperADSDK-Version 6.0");
			}
			return instance;
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				// Goes through the static instance, not this object, so an extra copy added
				// elsewhere still forwards to the singleton.
				instance.onPause();
			}
			else
			{
				instance.onResume();
			}
		}

		private void onPause()
		{
			Debug.Log("onpause");
			// Like the other calls, this runs on Android only and disposes its Java objects.
			if (Application.platform == RuntimePlatform.Android)
			{
				using AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				using AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
				using AndroidJavaClass androidJavaClass2 = new AndroidJavaClass("com.brirevio.ad.ADManager");
				using AndroidJavaObject androidJavaObject2 = androidJavaClass2.CallStatic<AndroidJavaObject>("getInstance", Array.Empty<object>());
				androidJavaObject2.Call("onPause", androidJavaObject);
			}
		}

		private void onResume()
		{
			Debug.Log("onresume");
			if (Application.platform == RuntimePlatform.Android)
			{
				using AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				using AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
				using AndroidJavaClass androidJavaClass2 = new AndroidJavaClass("com.brirevio.ad.ADManager");
				using AndroidJavaObject androidJavaObject2 = androidJavaClass2.CallStatic<AndroidJavaObject>("getInstance", Array.Empty<object>());
				androidJavaObject2.Call("onResume", androidJavaObject);
			}
		}

		public void init()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				using AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				using AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
				using AndroidJavaClass androidJavaClass2 = new AndroidJavaClass("com.brirevio.ad.ADManager");
				using AndroidJavaObject androidJavaObject2 = androidJavaClass2.CallStatic<AndroidJavaObject>("getInstance", Array.Empty<object>());
				Debug.Log("Init");
				// init should run before setlistener or any ad call; no order is enforced here.
				androidJavaObject2.Call("initWithUnity", androidJavaObject);
			}
		}

		public void setlistener()
		{
			// Registers the GameObject name so the Java side can call VideoAdsLoadSuccess and
			// VideoAdsCallBack.
			SetListener(base.transform.name);
		}

		private void SetListener(string m_gameObject)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				using AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				using AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
				using AndroidJavaClass androidJavaClass2 = new AndroidJavaClass("com.brirevio.ad.ADManager");
				using AndroidJavaObject androidJavaObject2 = androidJavaClass2.CallStatic<AndroidJavaObject>("getInstance", Array.Empty<object>());
				Debug.Log("setListener");
				androidJavaObject2.Call("setListener", androidJavaObject, m_gameObject);
			}
		}

		public void videoAds()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				using AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				using AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
				using AndroidJavaClass androidJavaClass2 = new AndroidJavaClass("com.brirevio.ad.ADManager");
				using AndroidJavaObject androidJavaObject2 = androidJavaClass2.CallStatic<AndroidJavaObject>("getInstance", Array.Empty<object>());
				Debug.Log("load Video");
				androidJavaObject2.Call("video", androidJavaObject);
			}
		}

		public void interstitialAds()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				using AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				using AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
				using AndroidJavaClass androidJavaClass2 = new AndroidJavaClass("com.brirevio.ad.ADManager");
				using AndroidJavaObject androidJavaObject2 = androidJavaClass2.CallStatic<AndroidJavaObject>("getInstance", Array.Empty<object>());
				Debug.Log("load Ins");
				androidJavaObject2.Call("Insvideo", androidJavaObject);
			}
		}

		public void BannerAds()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				using AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				using AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
				using AndroidJavaClass androidJavaClass2 = new AndroidJavaClass("com.brirevio.ad.ADManager");
				using AndroidJavaObject androidJavaObject2 = androidJavaClass2.CallStatic<AndroidJavaObject>("getInstance", Array.Empty<object>());
				Debug.Log("show Banner");
				androidJavaObject2.Call("BannerAds", androidJavaObject);
			}
		}
	}
}
