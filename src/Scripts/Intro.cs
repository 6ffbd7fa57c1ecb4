using UnityEngine;
using System.Collections;

public class Intro : MonoBehaviour 
{
	public Texture2D white;
	
	// Use this for initialization
	void Start () 
	{
		Application.targetFrameRate = 60;
		StartCoroutine( PlayMovie() );
	}
	
	IEnumerator PlayMovie()
	{
		yield return new WaitForSeconds( .1f );
	
		string clipName = "TelvelixTown_Low.mp4";
		if( Screen.height > 800 )
		{
			clipName = "TelvelixTown_High.mp4";
		}
		else if( Screen.height > 500 )
		{
			clipName = "TelvelixTown_Medium.mp4";
		}

		Handheld.PlayFullScreenMovie( clipName, Color.white , FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.Fill );
		
		StartCoroutine( FinishUp() );
	}
	
	IEnumerator FinishUp()
	{
		yield return new WaitForSeconds( .5f );

		string mixpanelToken = string.Empty;
		string mixpanelAppName = string.Empty;

		#if UNITY_ANDROID && !UNITY_EDITOR
			AndroidSettings.RegisterSetting( new AndroidSettings.ToggleSetting( "music_enabled", true ) );
			AndroidSettings.RegisterSetting( new AndroidSettings.ToggleSetting( "for_parents_enabled", true ) );
			AndroidSettings.RegisterSetting( new AndroidSettings.ToggleSetting( "more_apps_enabled", true ) );

			mixpanelToken = AndroidConfiguration.GetString( "mixpanel_token" , string.Empty );
			mixpanelAppName = AndroidConfiguration.GetString( "mixpanel_app_name" , string.Empty );
		#endif

		TBGrowTool.Init( mixpanelToken, SystemInfo.deviceUniqueIdentifier, mixpanelAppName );

		Application.LoadLevel( "StartScreen" );
	}

	void OnGUI()
	{
		GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height), white );	
	}
}
