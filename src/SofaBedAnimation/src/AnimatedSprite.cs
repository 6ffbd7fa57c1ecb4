using UnityEngine;
using System.Collections.Generic;

// A sprite that plays its frames toward its other state when toggled: from the first frame to the last when
// toggled on, back when toggled off. With loop, toggling starts or stops a looping animation instead.
// The frames are the atlas sprites named like the current sprite's numbering: Name_00, Name_01, ...
public class AnimatedSprite : BaseToggleSprite {
	public string sdAnimAtlasPath = string.Empty;
	public string hdAnimAtlasPath = string.Empty;
	public string iPadhdAnimAtlasPath = string.Empty;
	public string animAtlasPath = string.Empty;
	public bool loop = false;
	public float fps = 15f;

	protected SpriteRenderer spriteRenderer;

	private List<Sprite> frames = new List<Sprite>();
	private bool hasLoadedSprites = false;
	private int currentFrame = 0;
	private int direction = 0;	// 1 forward, -1 backward, 0 stopped
	private float frameTime = 0f;

	private void Awake() {
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	private void Update() {
		if(direction == 0) {
			return;
		}
		if(frames.Count == 0) {
			if(!loop) {
				direction = 0;
			}
			return;
		}
		frameTime += Time.deltaTime;
		float frameLength = 1f / fps;
		while(frameTime >= frameLength && direction != 0) {
			frameTime -= frameLength;
			int nextFrame = currentFrame + direction;
			if(nextFrame < 0 || nextFrame >= frames.Count) {
				if(loop) {
					nextFrame = direction > 0 ? 0 : frames.Count - 1;
				} else {
					direction = 0;
					break;
				}
			}
			currentFrame = nextFrame;
		}
		ShowFrame(currentFrame);
	}

	public override void ToggleState() {
		if(!hasLoadedSprites) {
			LoadSprites();
		}
		frameTime = 0f;
		if(loop) {
			direction = IsPlaying() ? 0 : 1;
			hasBeenToggled = IsPlaying();
			return;
		}
		hasBeenToggled = !hasBeenToggled;
		if(!IsPlaying()) {
			currentFrame = hasBeenToggled ? 0 : frames.Count - 1;
		}
		direction = frames.Count > 0 ? (hasBeenToggled ? 1 : -1) : 0;
		ShowFrame(currentFrame);
	}

	// A state set before Start: the loop plays, or the toggled end frame shows.
	protected override void ShowState() {
		if(!hasBeenToggled || IsPlaying()) {
			return;
		}
		if(!hasLoadedSprites) {
			LoadSprites();
		}
		if(loop) {
			direction = 1;
		} else {
			ShowFrame(frames.Count - 1);
		}
	}

	public bool IsPlaying() {
		return direction != 0;
	}

	public void LoadSprites() {
		hasLoadedSprites = true;
		frames.Clear();
		string baseName = FrameBaseName();
		string atlasPath = AtlasPath();
		if(baseName == null || string.IsNullOrEmpty(atlasPath)) {
			return;
		}

		SortedDictionary<int, Sprite> numberedFrames = new SortedDictionary<int, Sprite>();
		foreach(Sprite sprite in Resources.LoadAll<Sprite>(atlasPath.TrimEnd('/'))) {
			if(sprite.name.Length > baseName.Length && sprite.name.StartsWith(baseName) && IsNumber(sprite.name.Substring(baseName.Length))) {
				numberedFrames[int.Parse(sprite.name.Substring(baseName.Length))] = sprite;
			}
		}
		frames.AddRange(numberedFrames.Values);

		currentFrame = 0;
		if(spriteRenderer != null && spriteRenderer.sprite != null) {
			currentFrame = Mathf.Max(0, frames.IndexOf(spriteRenderer.sprite));
		}
	}

	public void RewindToBeginning() {
		currentFrame = 0;
		frameTime = 0f;
		ShowFrame(0);
	}

	private void ShowFrame(int frame) {
		if(frames.Count == 0 || spriteRenderer == null) {
			return;
		}
		currentFrame = Mathf.Min(Mathf.Max(frame, 0), frames.Count - 1);
		spriteRenderer.sprite = frames[currentFrame];
	}

	// "Name_00" → "Name_"; a name without a number gets its frames as Name_00, Name_01, ...
	private string FrameBaseName() {
		string name = null;
		if(spriteRenderer != null && spriteRenderer.sprite != null) {
			name = spriteRenderer.sprite.name;
		} else if(GetComponent<SpriteTextureLoader>() != null && !string.IsNullOrEmpty(GetComponent<SpriteTextureLoader>().spriteName)) {
			name = GetComponent<SpriteTextureLoader>().spriteName;
		}
		if(name == null) {
			return null;
		}
		int underscore = name.LastIndexOf('_');
		if(underscore >= 0 && IsNumber(name.Substring(underscore + 1))) {
			return name.Substring(0, underscore + 1);
		}
		return name + "_";
	}

	// animAtlasPath, else the path for the device's texture set, else the atlas the sprite was loaded from.
	private string AtlasPath() {
		if(!string.IsNullOrEmpty(animAtlasPath)) {
			return animAtlasPath;
		}
		string suffix = Utilities.Instance.TextureSuffix();
		string path = suffix == "sd" ? sdAnimAtlasPath : (suffix == "hd" ? hdAnimAtlasPath : iPadhdAnimAtlasPath);
		if(string.IsNullOrEmpty(path) && GetComponent<SpriteTextureLoader>() != null) {
			path = Utilities.Instance.SetDefaultSuffixInPath(GetComponent<SpriteTextureLoader>().spritePath);
		}
		return path;
	}

	private static bool IsNumber(string s) {
		if(s.Length == 0) {
			return false;
		}
		foreach(char c in s) {
			if(c < '0' || c > '9') {
				return false;
			}
		}
		return true;
	}
}
