using UnityEngine;
using System.Runtime.InteropServices;

public class TBNativeBinding
{
	public enum ButtonColor {
		Yellow,
		Red,
		Blue,
		Green,
		Pink
	}

#if UNITY_IPHONE
	[DllImport ("__Internal")]
	private static extern void _playIntroMovie(string filename);
	
	[DllImport ("__Internal")]
	private static extern void _loadViews(); 
	
	[DllImport ("__Internal")]
	private static extern void _loadViewsWithHomeButtonColor(int colorcode); 
	
	[DllImport ("__Internal")]
	private static extern void _unloadViews(); 

	[DllImport ("__Internal")]
	private static extern void _showTelvelixNewsWithCallback(string gameObjectName);
	
	[DllImport ("__Internal")]
	private static extern void _showTelvelixNews();
	
	[DllImport ("__Internal")]
	private static extern void _hideTelvelixNews();
	
	[DllImport ("__Internal")]
	private static extern void _showForParents(string url);

    [DllImport("__Internal")]
    private static extern void _logEvent(string key);

    [DllImport("__Internal")]
    private static extern void _logEvent1(string key, string keyName1, string keyValue1);

    [DllImport("__Internal")]
    private static extern void _logEvent2(string key, string keyName1, string keyValue1, string keyName2, string keyValue2);
	
    [DllImport("__Internal")]
    private static extern void _canPresentRatingRequestToUser();
#endif
    
    public static void PlayIntroMovie(string filename)
	{		
		#if UNITY_IPHONE
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			_playIntroMovie(filename);
		}
		#elif UNITY_ANDROID
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			AndroidJNIHelper.debug = false;
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");

			AndroidJavaClass jb = new AndroidJavaClass ("com.draletra.tocalib3androidlibrary.TBNativeBinding");
			jb.CallStatic ("playIntroMovie", jo, filename);
		}
		#endif
	}
	
	public static void LoadViews()
	{
		#if UNITY_IPHONE
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			_loadViews();
		}
		#elif UNITY_ANDROID
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			AndroidJNIHelper.debug = false;
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");

			AndroidJavaClass jb = new AndroidJavaClass ("com.draletra.tocalib3androidlibrary.TBNativeBinding");
			jb.CallStatic ("loadViews", jo);
		}
		#endif
	}
	
	public static void LoadViewsWithHomeButtonColor(ButtonColor color)
	{
		#if UNITY_IPHONE
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			_loadViewsWithHomeButtonColor((int)color);
		}
		#elif UNITY_ANDROID
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			AndroidJNIHelper.debug = false;
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			
			AndroidJavaClass jb = new AndroidJavaClass ("com.draletra.tocalib3androidlibrary.TBNativeBinding");
			jb.CallStatic ("loadViews", jo);
		}
		#endif
	}
	
	public static void UnloadViews()
	{
		#if UNITY_IPHONE
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			_unloadViews();
		}
		#elif UNITY_ANDROID
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			//do nothing
		}
		#endif
	}
	
	public static void ShowTelvelixNews()
	{
		#if UNITY_IPHONE
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			_showTelvelixNews();
		}
		#elif UNITY_ANDROID
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			AndroidJNIHelper.debug = false;
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");

			AndroidJavaClass jb = new AndroidJavaClass ("com.draletra.tocalib3androidlibrary.TBNativeBinding");
			jb.CallStatic ("showTelvelixNews", jo);
		}
		#endif
	}
	
	public static void ShowTelvelixNewsWithCallback(string gameObjectName)
	{
		#if UNITY_IPHONE
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			_showTelvelixNewsWithCallback(gameObjectName);
		}
		#elif UNITY_ANDROID
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			AndroidJNIHelper.debug = false;
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			
			AndroidJavaClass jb = new AndroidJavaClass ("com.draletra.tocalib3androidlibrary.TBNativeBinding");
			jb.CallStatic ("showTelvelixNewsWithCallback", jo, gameObjectName);
		}
		#endif
	}
	
	public static void HideTelvelixNews()
	{
		#if UNITY_IPHONE
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			_hideTelvelixNews();
		}
		#elif UNITY_ANDROID
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
		}
		#endif
	}
	
	public static void ShowForParents(string url)
	{
		#if UNITY_IPHONE
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			_showForParents(url);
		}
		#elif UNITY_ANDROID
		if(Application.platform != RuntimePlatform.OSXEditor)
		{
			AndroidJNIHelper.debug = false;
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			
			AndroidJavaClass jb = new AndroidJavaClass ("com.draletra.tocalib3androidlibrary.TBNativeBinding");
			jb.CallStatic ("showForParents", jo, url);
		}
		#endif
	}

    public static void LogEvent(string eventName)
    {
        #if UNITY_IPHONE
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _logEvent(eventName);
        }
#elif UNITY_ANDROID
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass jb = new AndroidJavaClass("com.draletra.tocalogandroidlibrary.TBNativeBinding");
            jb.CallStatic("logEvent", eventName);
            
        }
        #endif
    }

    public static void LogEventWithParameters(string eventName, string keyName, string keyValue)
    {
        #if UNITY_IPHONE
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _logEvent1(eventName, keyName, keyValue);
        }
        #elif UNITY_ANDROID
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass jb = new AndroidJavaClass("com.draletra.tocalogandroidlibrary.TBNativeBinding");
            jb.CallStatic("logEvent", eventName, keyName, keyValue);

        }
        #endif
    }

    public static void LogEventWithTwoParameters(string eventName, string keyName1, string keyValue1, string keyName2, string keyValue2)
    {
#if UNITY_IPHONE
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            _logEvent2(eventName, keyName1, keyValue1, keyName2, keyValue2);
        }
#elif UNITY_ANDROID
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass jb = new AndroidJavaClass("com.draletra.tocalogandroidlibrary.TBNativeBinding");
            jb.CallStatic("logEvent", eventName, keyName1, keyValue1, keyName2, keyValue2);

        }
#endif
    }


    public static void CanPresentRatingRequestToUser()
    {
#if UNITY_IPHONE
        if(Application.platform != RuntimePlatform.OSXEditor)
        {
	    _canPresentRatingRequestToUser();
        }
#endif
    }
}
