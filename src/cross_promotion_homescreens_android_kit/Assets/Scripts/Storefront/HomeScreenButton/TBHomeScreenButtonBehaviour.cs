/*
 * Sits on the button object built by TBHomeScreenButton and holds the target, browser, animation
 * and parental-lock settings pushed into it. ShowButton and HideButton pick an animation by the
 * AnimationType string: "fadeIn" fades alpha, "slideUp" slides the pixelInset, and any other value
 * toggles the GUITexture at once. A click (OnMouseUp) logs an analytics event, then either calls
 * into the Android activity or opens TargetURL according to BrowserType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TBHomeScreenButtonBehaviour : MonoBehaviour
{
    string animationType;
    string targetURL = string.Empty;
    string targetName = string.Empty;
    string browserType = string.Empty;
    /// <summary>
    /// Defaults to the lock path; TBHomeScreenButton overwrites it from the server value.
    /// </summary>
    bool showParentalLock = true;
    Rect targetRect;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    public string TargetURL
    {
		get { return this.targetURL; }
		set { this.targetURL = value; }	
    }

    public string TargetName
    {
		get { return this.targetName; }
		set { this.targetName = value; }	
    }

    public string BrowserType
    {
		get { return this.browserType; }
		set { this.browserType = value; }	
    }

    public string AnimationType
    {
		get { return this.animationType; }
		set { this.animationType = value; }	
    }

    public bool ShowParentalLock
    {
		get { return this.showParentalLock; }
		set { this.showParentalLock = value; }	
    }

    public Rect TargetRect
    {
		get { return this.targetRect; }
		set { this.targetRect = value; }	
    }
    
    void OnMouseUp()
    {
	    string eventName = "X-Promo - Clicks Home Screen Icon";
		Dictionary<string, object> param = new Dictionary<string, object>() {
			{"name", TargetName}
		};
		TBGrowTool.TrackEvent(eventName, param);
		
        // The choice comes only from ShowParentalLock; BrowserType matters only on the no-lock
        // path.
        if (ShowParentalLock)
        	OpenInBrowserUsingParentalLock(TargetURL, BrowserType);
        else
        	OpenInBrowserNoParentalLock(TargetURL, BrowserType);
    }
    
    void OnMouseDown()
    {
    }

    public void ShowButton() 
    { 
		PlayShowAnimation();	
	}
	
    public void HideButton() 
    { 
		PlayHideAnimation();	
	}
	
    /// <summary>
    /// Calls the current Unity Android activity's showPrompt with no arguments, so url and
    /// browserType are not passed to it.
    /// </summary>
    void OpenInBrowserUsingParentalLock(string url, string browserType)
    {
		print("点击显示隐私政策");
		//调用android 的showPrompt方法
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            currentActivity.Call("showPrompt");
        }
    }

    void OpenInBrowserNoParentalLock(string url, string browserType)
    {
        // Only "external" and "inApp" open anything; any other browser type does nothing.
        if (browserType.Equals("external"))                            
            Application.OpenURL(url);
        else if (browserType.Equals("inApp"))
            AndroidBrowser.OpenStorefrontURL(url);
    }

	void PlayShowAnimation()
	{
		string eventName = "Storefront - Impression";
		Dictionary<string, object> param = new Dictionary<string, object>() {
			{"name", TargetName}, {"animation", AnimationType}
		};
		// An impression is logged on every show, whichever animation follows.
		TBGrowTool.TrackEvent(eventName, param);
		
		if (AnimationType.Equals("fadeIn"))
		{
			StartCoroutine(FadeInGUITexture(gameObject.guiTexture));
		}
		else if (AnimationType.Equals("slideUp"))
		{
			StartCoroutine(SlideUpGUITexture(gameObject.guiTexture, TargetRect));
		}
		else // defaults to no animation 
			gameObject.guiTexture.enabled = true;
	}
	
	void PlayHideAnimation()
	{
		if (AnimationType.Equals("fadeIn"))
		{
			StartCoroutine(FadeOutGUITexture(gameObject.guiTexture));
		}

		else if (AnimationType.Equals("slideUp"))
		{
			StartCoroutine(SlideDownGUITexture(gameObject.guiTexture, TargetRect));
		}

		else // defaults to no animation 
			gameObject.guiTexture.enabled = false;
	}
		
	IEnumerator FadeInGUITexture(GUITexture texture)
	{	
    	float alpha = 0.0f;

    	Color c = texture.color;
    	c.a = alpha;
    	texture.color = c;
    	texture.enabled = true;
		yield return new WaitForEndOfFrame();
		
    	while ( alpha < 1.0f && texture != null)
    	{
    		c = texture.color;
    		c.a = alpha;
    		texture.color = c;
    		// Alpha rises by 1 per second of frame time. The loop exits once alpha reaches 1, so
    		// the last value written is just below 1, for example about 0.983 at 60 fps.
    		alpha += 1.0f * Time.deltaTime;
			yield return new WaitForEndOfFrame();
    	}
	}

	IEnumerator FadeOutGUITexture(GUITexture texture)
	{	
    	float alpha = 1.0f;

    	while ( alpha > 0.0f && texture != null)
    	{
    		Color c = texture.color;
    		c.a = alpha;
    		texture.color = c;
    		alpha -= 1.0f * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
    	// Disables the texture once the alpha has fallen to 0 or below.
    	texture.enabled = false;
	}
	
	IEnumerator SlideUpGUITexture(GUITexture texture, Rect rect)
	{	
    	texture.enabled = true;
		float time = 0.0f;
		float seconds = 0.55f;
		
    	while ( time <= 1.0f && texture != null)
    	{
    		time += (Time.deltaTime / seconds);
			// Ease-out curve t = 2·time − time² over 0.55 s; for example, time 0.5 gives t 0.75,
			// so the slide slows near its end.
			float t = -1f * time * (time - 2.0f);
			// Starts at y = -rect.height, with the art just below the object's position, and moves
			// toward the target y.
			float y = Mathf.Lerp(-rect.height, rect.y, t);
			texture.pixelInset = new Rect(rect.x, y, rect.width, rect.height);
			yield return new WaitForEndOfFrame();
		}
	}
	
	IEnumerator SlideDownGUITexture(GUITexture texture, Rect rect)
	{	
		float time = 0.0f;
		float seconds = 0.40f;
		
    	while ( time <= 1.0f && texture != null)
    	{
    		time += (Time.deltaTime / seconds);
			// Ease-in curve over 0.40 s; time 0.5 gives t 0.25. Mathf.Lerp clamps t above 1, so
			// the final step lands at -rect.height.
			float t = time * time;
			float y = Mathf.Lerp(rect.y, -rect.height, t);
			texture.pixelInset = new Rect(rect.x, y, rect.width, rect.height);
			yield return new WaitForEndOfFrame();
		}
    	// Disabled after the slide so the button stops drawing.
    	texture.enabled = false;
	}
}
