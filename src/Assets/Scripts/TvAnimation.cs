using System.Linq;
using UnityEngine;

/// <summary>
/// Script added to the TV get's notified if a radio is toggled, if so the
/// PlayDisc function is called with a name of the disc to load.
/// The PlayDisc function takes all textures from Resources/Tv_Videos/disc_name/ folder and plays them one after one.
/// </summary>
public class TvAnimation : MonoBehaviour
{
	private const string _tvAnimationsFolder = "Tv_Videos/";
	private Texture[] _images;
	private bool _isPlaying;
	private int _currentFrame;
	private float _timeSinceLastFrame;
	/// <summary>
	/// 10 fps means one frame every 0.1 seconds.
	/// </summary>
	private float _fps = 10;
	
	/// <summary>
	/// Loads the images from the Disc name folder and changes the material in every update (fps time in seconds)
	/// </summary>
	void Update()
	{
		//if we are not playing, we don't have to do anything
		if(!_isPlaying) { return; }
		
		//Add the time passed since last frame
		_timeSinceLastFrame += Time.deltaTime;
		
		//Check if this exceeds the framerate we want. (10 => 1/10 = 0.1 seconds)
		if(_timeSinceLastFrame >= 1f / _fps)
		{
			// The renderer is shown only once a frame is drawn. The counter is reset to 0 rather
			// than reduced, so overshoot is dropped and playback can run slightly slow.
			this.renderer.enabled = true;
			//reset the time counter
			_timeSinceLastFrame = 0;
			//set the main texture
			this.renderer.material.mainTexture = _images[_currentFrame];
			
			//increase the frame and reset it if needed
			_currentFrame++;
			// Wraps to the first frame so the disc loops.
			if(_currentFrame > _images.Count() - 1)
			{
				_currentFrame = 0;
			}
		}
	}
	
	/// <summary>
	/// Plays the disc.
	/// </summary>
	/// <param name="discName">Disc name.</param>
	public void PlayDisc(string discName)
	{
		Debug.Log ("Disc Name: " + discName);
		_images = Resources.LoadAll<Texture>(_tvAnimationsFolder + discName);
		_currentFrame = 0;
		_isPlaying = true;
	}
	
	/// <summary>
	/// Stops the disc.
	/// </summary>
	public void StopDisc()
	{
		// Hidden before the early return, so the screen goes dark even when nothing was playing.
		this.renderer.enabled = false;

		//if we're not playing, then there's nothing to do
		if(!_isPlaying) { return; }
		
		//unload all resouces
		foreach(Texture image in _images)
		{
			// Releases the loaded textures. A later PlayDisc loads them again.
			Resources.UnloadAsset(image);
		}
		_images = null;
		_isPlaying = false;
	}
}
