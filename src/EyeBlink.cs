/*
 * Makes a character blink by swapping one renderer's sprite between an open-eyes face and a
 * closed-eyes face at random times. Awake loads both faces once, using a path built from the
 * object's name, and schedules the first blink. Each time the scheduled time passes, Update flips
 * the state and draws the next delay from the interval range of the new state. PauseBlink stops
 * the toggling, and ResumeBlink starts it again.
 */
using UnityEngine;

public class EyeBlink : MonoBehaviour {
	public SpriteRenderer OpenEyesSpriteRenderer;

	public float OpenEyesMaxInterval = 5f;
	public float OpenEyesMinInterval = 0.5f;
	public float ClosedEyesMaxInterval = 0.2f;
	public float ClosedEyesMinInterval = 0.05f;
	Sprite ClosedEyesSprite;
	private float switchSpriteTime;
	private bool eyesAreOpen = true;
	private Sprite openEyesSprite;
	private bool pause = false;
	
	void Awake () {
		switchSpriteTime = Time.time + Random.Range(OpenEyesMinInterval, OpenEyesMaxInterval);
		LoadBlinkSprite();
	}
	
	private void LoadBlinkSprite () {
		string textureSuffix = Utilities.Instance.TextureSuffix();
		// Instantiated copies carry a "(Clone)" suffix, and stripping it lets them find the
		// prefab's assets. For example, "Cat(Clone)" looks up the sprite
		// "Character_Cat_Face_Blink".
		string characterName = gameObject.name.Replace("(Clone)", string.Empty);
		string path = "Graphics/Characters/" + characterName + "_" + textureSuffix + "/Character_" + characterName;
	
		ClosedEyesSprite = SpriteTextureLoader.GetSprite(path,"Character_"+characterName+"_Face_Blink"); 
		
		if(ClosedEyesSprite == null){//If we can't load correct sprite, load old one
			ClosedEyesSprite = Resources.Load<Sprite>(path + "_Face_Blink");
		}
		
		// The open face is loaded from assets rather than read from the renderer, so whatever
		// sprite the renderer starts with is replaced after the first blink.
		openEyesSprite = SpriteTextureLoader.GetSprite(path,"Character_"+characterName+"_Face_Default"); 
		
		if(openEyesSprite == null){//If we can't load correct sprite, load old one
			openEyesSprite = Resources.Load<Sprite>(path + "_Face_Default");
		}
	}
	
	void Update () {
		if(pause) {return;}
		
		if(Time.time > switchSpriteTime){
			if(eyesAreOpen){
				OpenEyesSpriteRenderer.sprite = ClosedEyesSprite;
				switchSpriteTime = Time.time + Random.Range(ClosedEyesMinInterval, ClosedEyesMaxInterval);
				eyesAreOpen = false;
			}else{
				OpenEyesSpriteRenderer.sprite = openEyesSprite;
				switchSpriteTime = Time.time + Random.Range(OpenEyesMinInterval, OpenEyesMaxInterval);
				eyesAreOpen = true;
			}
		}
	}
	
	public void PauseBlink () {
		pause = true;
	}
	
	public void ResumeBlink () {
		pause = false;
		// Pausing leaves whichever face is showing. After resuming, the next switch comes one
		// second later, whatever the state.
		switchSpriteTime = Time.time + 1f;
	}
}
