/*
 * Links the game to a Java ad manager on Android through Unity's Java wrappers. getInstance
 * creates one GameObject named "SuperADSDK" that holds this component and persists across scenes.
 * init, setlistener, videoAds, interstitialAds and BannerAds each fetch the current activity and
 * the manager's own getInstance result, then call one Java method with them. App pause and resume
 * are forwarded in the same way. VideoAdsLoadSuccess and VideoAdsCallBack only log a message and
 * raise a flag on GlobalGameSettings.SharedInstance. On other platforms the public calls only log
 * a message or do nothing.
 */
using UnityEngine;

namespace com.brirevio.ad
{
	public class BrireVioAds : MonoBehaviour
	{
		/// <summary>
		/// Unity's destroyed-object check makes !instance true both before creation and after the
		/// object is destroyed, so getInstance then builds a new one.
		/// </summary>
		private static BrireVioAds instance;

		public void VideoAdsLoadSuccess()
		{
			Debug.Log("VideoAdsLoadSuccess");
			// Marks a rewarded video as ready to show.
			GlobalGameSettings.SharedInstance.reward_video_ok = true;
		}

		public void VideoAdsCallBack()
		{
			Debug.Log("VideoAdsCallBack");
			// Marks that the player has earned the video reward.
			GlobalGameSettings.SharedInstance.bonus_for_video = true;
		}

		public static BrireVioAds getInstance()
		{
			if (!instance)
			{
				GameObject gameObject = new GameObject("SuperADSDK");
				// Keeps the object alive across scene loads, so its name stays valid as the
				// listener target.
				DontDestroyOnLoad(gameObject);
				instance = gameObject.AddComponent<BrireVioAds>();
				Debug.Log("SuperADSDK-Version 6.0");
			}
			return instance;
		}

		/// <summary>
		/// Unity passes true when the app goes to the background and false when it returns.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				// Forwards through the static instance rather than this object.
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
				using AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				using AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				using AndroidJavaClass adManagerClass = new AndroidJavaClass("com.brirevio.ad.ADManager");
				using AndroidJavaObject adManager = adManagerClass.CallStatic<AndroidJavaObject>("getInstance");
				adManager.Call("onPause", activity);
			}
		}

		private void onResume()
		{
			Debug.Log("onresume");
			if (Application.platform == RuntimePlatform.Android)
			{
				using AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				using AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				using AndroidJavaClass adManagerClass = new AndroidJavaClass("com.brirevio.ad.ADManager");
				using AndroidJavaObject adManager = adManagerClass.CallStatic<AndroidJavaObject>("getInstance");
				adManager.Call("onResume", activity);
			}
		}

		public void init()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				using AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				using AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				using AndroidJavaClass adManagerClass = new AndroidJavaClass("com.brirevio.ad.ADManager");
				using AndroidJavaObject adManager = adManagerClass.CallStatic<AndroidJavaObject>("getInstance");
				Debug.Log("Init");
				// The Java objects are looked up again on every call; nothing is cached between
				// calls.
				adManager.Call("initWithUnity", activity);
			}
		}

		public void setlistener()
		{
			// transform.name is the name of this GameObject, which is "SuperADSDK" when
			// getInstance created it.
			SetListener(transform.name);
		}

		private void SetListener(string m_gameObject)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				using AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				using AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				using AndroidJavaClass adManagerClass = new AndroidJavaClass("com.brirevio.ad.ADManager");
				using AndroidJavaObject adManager = adManagerClass.CallStatic<AndroidJavaObject>("getInstance");
				Debug.Log("setListener");
				// Besides the activity, the Java side receives the object name that setlistener
				// passes in.
				adManager.Call("setListener", activity, m_gameObject);
			}
		}

		public void videoAds()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				using AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				using AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				using AndroidJavaClass adManagerClass = new AndroidJavaClass("com.brirevio.ad.ADManager");
				using AndroidJavaObject adManager = adManagerClass.CallStatic<AndroidJavaObject>("getInstance");
				Debug.Log("load Video");
				adManager.Call("video", activity);
			}
		}

		public void interstitialAds()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				using AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				using AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				using AndroidJavaClass adManagerClass = new AndroidJavaClass("com.brirevio.ad.ADManager");
				using AndroidJavaObject adManager = adManagerClass.CallStatic<AndroidJavaObject>("getInstance");
				Debug.Log("load Ins");
				// The Java method called for interstitials is named "Insvideo", not after this C#
				// method.
				adManager.Call("Insvideo", activity);
			}
		}

		public void BannerAds()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				using AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				using AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				using AndroidJavaClass adManagerClass = new AndroidJavaClass("com.brirevio.ad.ADManager");
				using AndroidJavaObject adManager = adManagerClass.CallStatic<AndroidJavaObject>("getInstance");
				Debug.Log("show Banner");
				adManager.Call("BannerAds", activity);
			}
		}
	}
}
