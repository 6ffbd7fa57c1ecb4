/*
 * Fetches a cross-promotion button setup from a web service and keeps a GUITexture button shown or
 * hidden every frame. Update calls SetButtonVisibility, which weighs network reachability, a
 * PlayerPrefs setting, the static Show/Hide flag and whether the button is already showing. The
 * first show runs this chain: LoadAndShowButton, then DownloadConfigurationData, then
 * ParseResponse, which fills the static cachedParams and starts DownloadImageData. That step
 * stores the texture and calls CreateAndShowButton, which builds a GameObject carrying
 * TBHomeScreenButtonBehaviour. Later shows reuse that object, or build one from cachedParams,
 * which is shared by all instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TBMiniJSON;
using UnityEngine;

internal class TBHomeScreenButtonParams
{
  	public float originX;
  	public float originY;
  	public float textureX;
  	public float textureY;
  	public float textureWidth;
  	public float textureHeight;
  	public string animationType;
  	public string targetURL;
  	public string targetName;
  	public string browserType;
  	public bool   showParentalLock;
  	public Texture2D texture;
}

public class TBHomeScreenButton : MonoBehaviour
{
   	string bundleId;
	GameObject homeScreenButton;
  	TBHomeScreenButtonBehaviour homeScreenButtonScript;
  	bool loadingStarted;
	bool buttonIsShowing;
	/// <summary>
	/// Static, so it is shared across instances. ParseResponse fills it before the image arrives;
	/// texture is set later by DownloadImageData.
	/// </summary>
	static TBHomeScreenButtonParams cachedParams;
  	string homeScreenButtonServiceBaseURL = "https://homescreen.example/v2/button";

  	/// <summary>
  	/// Set by Show and Hide, and read every frame through ShouldShowButton.
  	/// </summary>
  	static bool shouldShowButton = false;
  	
    public static void Show() { shouldShowButton = true; }
  	public static void Hide() { shouldShowButton = false; }
	
    void Start()
    {
		TBGrowTool.RegisterSuperProperty("Android Kit Version", "0.1");
    	TBGrowTool.RegisterSuperProperty("Homescreen News Version", "0.1");
    	bundleId = GetBundleIdFromApplicationDataPath();
		
  		if (bundleId == null)
  		{
  			bundleId = string.Empty;
 			Debug.Log ("*** Error: TBHomeScreenButton.cs Bundle Id is null ***");
    	}
    }
    
    void Update()
    {
    	SetButtonVisibility();
    }
    
    public string HomeScreenButtonServiceBaseURL
    {
		get { return this.homeScreenButtonServiceBaseURL; }
		set { this.homeScreenButtonServiceBaseURL = value; }	
    }

  	void SetButtonVisibility()
  	{
    	// Showing is tested first. Each hide branch applies only while the button counts as
    	// showing, so any one failing condition hides it.
    	if (WeHaveInternetAccess() && ShowButtonSettingIsOn() && ShouldShowButton() && !ButtonIsShowing()) 
    	{
    		ShowButton();
    	}
    	else if (!ShowButtonSettingIsOn() && ButtonIsShowing()) 
    	{
		    HideButton();
    	}
    	else if (!ShouldShowButton() && ButtonIsShowing()) 
    	{
		    HideButton();
    	}
    	else if (!WeHaveInternetAccess() && ButtonIsShowing()) 
    	{
		    HideButton();
    	}
  	}
	
  	void ShowButton()
  	{
  		// Set before any loading, so the next frames do not re-enter ShowButton while the download
  		// is in flight.
  		buttonIsShowing = true;

    	if (ButtonFullyLoaded()) 
    	{
    		homeScreenButtonScript.ShowButton(); 
    	}
    	else if (cachedParams != null)
    	{
    		CreateAndShowButton();
    	}
    	else if (cachedParams == null && !ButtonLoadingStarted())
    	{
    		LoadAndShowButton();
    	}
  	}

    void HideButton() 
    { 
    	// In the not loaded case, we still want to set button IsShowing to false, so that 
    	// we can load it later (so that between loading and not showing anymore we can try loading the button)
    	if (ButtonFullyLoaded())
    	{
    		buttonIsShowing = false;
			homeScreenButtonScript.HideButton(); 
		}
  	}
  		
    void LoadAndShowButton()
    {
    	loadingStarted = true;
        StartCoroutine(DownloadConfigurationData());
    }
    
    IEnumerator DownloadConfigurationData()
    {
		string url = CreateRequestURL();

        WWW www = new WWW(url);
        // Suspends until the request completes. A failed request leaves loadingStarted true, so
        // this instance does not request again.
        yield return www;

        if (RequestWasSuccessful(www))
        {
            if (www.text != null)
            {
                ParseResponse(www.text);
            }
        }
    }
    
    IEnumerator DownloadImageData(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        
        if (RequestWasSuccessful(www))
        {
            if (null != www.texture )
            {
                cachedParams.texture = www.texture;
                CreateAndShowButton();
            }
        }
    }
    
  	string CreateRequestURL()
  	{
		string platformURLString = WWW.EscapeURL(SystemInfo.operatingSystem);
		string screenWidthURLString = WWW.EscapeURL("" + Screen.width);
		string screenHeightURLString = WWW.EscapeURL("" + Screen.height);
		string screenDPIURLString = WWW.EscapeURL("" + Screen.dpi);
		string languageURLString = WWW.EscapeURL(Application.systemLanguage.ToString());
		string bundleIdURLString = WWW.EscapeURL(bundleId);
        string installedAppsURLString = WWW.EscapeURL(GetInstalledDraleTraApps());
        string appStoreURLString = WWW.EscapeURL(GetAppStore());

		// Builds
		// base?bundleId=..&platform=..&language=..&screenWidth=..&screenHeight=..&screenDPI=..&installedApps=..&appStore=..,
		// with each value URL-escaped.
		string requestURL = homeScreenButtonServiceBaseURL + "?bundleId=" + bundleIdURLString + 
							"&platform=" + platformURLString + 
							"&language=" + languageURLString +
							"&screenWidth=" + screenWidthURLString + 
							"&screenHeight=" + screenHeightURLString +
							"&screenDPI=" + screenDPIURLString + 
							"&installedApps=" + installedAppsURLString +
                            "&appStore=" + appStoreURLString;
							
		return requestURL;
	}

    string GetInstalledDraleTraApps()
    {
        // Calls a Java plugin class through the Android bridge; the using block disposes the Java
        // object reference.
        using (AndroidJavaObject appInfo = new AndroidJavaObject("com.draletra.plugin.AppInfo"))
        {
            return appInfo.Call<string>("getInstalledDraleTraApps");
        }
    }
   
    string GetAppStore()
    {
        using (AndroidJavaObject appInfo = new AndroidJavaObject("com.draletra.plugin.AppInfo"))
        {
            return appInfo.Call<string>("getAppStore");
        }
    }

    void ParseResponse(string response)
	{
  		try
  		{
            // If the response is not a JSON object, hash is null and the first ContainsKey throws,
            // which the catch below turns into cachedParams = null.
            Dictionary<string, object> hash = Json.Deserialize(response) as Dictionary<string, object>;
            
            cachedParams = new TBHomeScreenButtonParams();
			// A missing numeric key yields 0.
			cachedParams.originX        = GetFloatParam(hash, "originX");
			cachedParams.originY        = GetFloatParam(hash, "originY");
			cachedParams.textureX       = GetFloatParam(hash, "textureX");
			cachedParams.textureY       = GetFloatParam(hash, "textureY");
			cachedParams.textureWidth   = GetFloatParam(hash, "textureWidth");
			cachedParams.textureHeight  = GetFloatParam(hash, "textureHeight");
			cachedParams.targetURL      = GetStringParam(hash, "targetURL");
			cachedParams.targetName     = GetStringParam(hash, "targetName");
			cachedParams.browserType    = GetStringParam(hash, "browserType");
			// A missing key defaults to showing the parental lock.
			cachedParams.showParentalLock  = GetBooleanParamForParentalLock(hash, "showParentalLock");
			cachedParams.animationType  = GetStringParam(hash, "animationType");		

            string textureURL = GetStringParam(hash, "textureURL");
            StartCoroutine(DownloadImageData(textureURL));
		}
		catch (Exception e)
		{
			Debug.Log("TBHomeScreenButtonLoader: Error parsing JSON response: " + e);
			cachedParams = null;
		}
	}
	
	void CreateAndShowButton()
	{
		try
		{
			homeScreenButton = new GameObject ("HomeScreenButtonObject");
			homeScreenButton.AddComponent("GUITexture");
			// A GUITexture's size is transform scale times the screen plus pixelInset, so zero
			// scale leaves pixelInset as the whole size. The position is in viewport units.
			homeScreenButton.transform.localScale = Vector3.zero;
			homeScreenButton.transform.localPosition = new Vector3(cachedParams.originX, cachedParams.originY);
			homeScreenButton.guiTexture.texture = cachedParams.texture;
			// Kept hidden until the behaviour's show animation enables it.
			homeScreenButton.guiTexture.enabled = false;
			homeScreenButton.AddComponent<TBHomeScreenButtonBehaviour>();
			homeScreenButtonScript = homeScreenButton.GetComponent<TBHomeScreenButtonBehaviour>(); 
	
			homeScreenButtonScript.TargetURL = cachedParams.targetURL;
			homeScreenButtonScript.TargetName = cachedParams.targetName;
			homeScreenButtonScript.BrowserType = cachedParams.browserType;
			homeScreenButtonScript.AnimationType = cachedParams.animationType;
			homeScreenButtonScript.ShowParentalLock = cachedParams.showParentalLock;
			homeScreenButtonScript.TargetRect = new Rect(cachedParams.textureX, cachedParams.textureY, cachedParams.textureWidth, cachedParams.textureHeight);
			homeScreenButton.guiTexture.pixelInset = homeScreenButtonScript.TargetRect;
			homeScreenButtonScript.ShowButton();
		}
		catch (Exception e)
		{
			Debug.Log("TBHomeScreenButtonLoader: Error setting button image: " + e);
		}   
	}

    string GetBundleIdFromApplicationDataPath()
    {
        string persistentDataPath = Application.persistentDataPath;
        // For example, "/data/data/com.foo.bar/files" gives startIndex 10 and endIndex 22, so
        // Substring(11, 11) returns "com.foo.bar". Null is returned when either slash is missing.
        int    startIndex         = persistentDataPath.IndexOf("/com.");
        if ( startIndex <= -1 )
			return null;
		
        int    endIndex = persistentDataPath.IndexOf("/", startIndex + 1);
        if ( endIndex <= -1 )
			return null;
	
		return persistentDataPath.Substring ( startIndex + 1, endIndex - startIndex - 1 );
    } 
    
    bool WeHaveInternetAccess()
    {
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
    
    bool ShouldShowButton()
    {
    	return shouldShowButton;
    }
    
    bool ButtonIsShowing()
    {
    	return buttonIsShowing;
    }
    
    bool ShowButtonSettingIsOn()
    {
    	// The default of 1 means the button is allowed unless the key is stored as 0 or less.
    	return PlayerPrefs.GetInt("cross_promotion_enabled", 1) > 0;
    }
    
    bool ButtonLoadingStarted()
    {
    	return loadingStarted;
    }
    
    bool ButtonFullyLoaded() 
    {
	  // Both are set together in CreateAndShowButton, so either both are null or neither is.
	  return ( homeScreenButton != null && homeScreenButtonScript != null );
    }

    bool RequestWasSuccessful( WWW www )
	{
    	// A null or empty error string counts as success.
    	return ( www.error == null || www.error.Length == 0 );
    }
    
    float GetFloatParam( Dictionary<string, object> dict, string key )
	{	
		if ( dict.ContainsKey ( key ) )
			return (float) Convert.ToDouble(dict[key]);
		else
			return 0f;
	}
	
    string GetStringParam( Dictionary<string, object> dict, string key )
	{	
		if ( dict.ContainsKey ( key ) )
			return (string) dict[key];
		else
			return null;
	}

    bool GetBooleanParamForParentalLock( Dictionary<string, object> dict, string key )
	{	
		if ( dict.ContainsKey ( key ) )
			return (bool) dict[key];
		else
			return true;
	}
}
