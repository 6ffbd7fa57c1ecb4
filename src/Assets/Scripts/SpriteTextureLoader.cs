using UnityEngine;

// Loads its SpriteRenderer's sprite from Resources at run time.
// spritePath is an atlas path, or a folder path ending in "/"; "SUFFIX" in it stands for the texture set (sd, hd, iPadhd).
public class SpriteTextureLoader : MonoBehaviour {
	public SpriteRenderer spriteRenderer;
	public string spritePath = string.Empty;
	public string spriteName = string.Empty;
	public bool isMultiSprite;		// the atlas holds several sprites (LoadAll serves both kinds)
	public string suffix = string.Empty;

	void Awake() {
		if(!string.IsNullOrEmpty(spritePath) && !string.IsNullOrEmpty(spriteName)) {
			LoadSprite();
		}
	}

	public bool LoadSprite() {
		if(spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
		if(string.IsNullOrEmpty(suffix)) {
			suffix = Utilities.Instance.TextureSuffix();
		}
		// kept resolved: StateChange reads the texture set from the path
		spritePath = ResolvedPath();
		Sprite sprite = GetSprite(spritePath, spriteName);
		if(sprite == null) {
			return false;
		}
		spriteRenderer.sprite = sprite;
		return true;
	}

	// Puts the alpha texture that belongs to the sprite's atlas on the renderer's material, if the atlas has one.
	public void forceAlphaUpdate() {
		if(spriteRenderer == null || spriteRenderer.sprite == null) {
			return;
		}
		Texture2D alphaTexture = Resources.Load<Texture2D>(AtlasPath() + "_alpha");
		if(alphaTexture == null) {
			return;
		}
		Material material = spriteRenderer.material;
		material.SetTexture("_MainTex", spriteRenderer.sprite.texture);
		material.SetTexture("_AlphaTex", alphaTexture);
	}

	// Puts a copy of m on the renderer, keeping the sprite's texture and alpha texture.
	public void SetCustomMaterial(Material m) {
		if(spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
		if(m == null) {
			return;
		}
		Texture alphaTexture = null;
		if(spriteRenderer.sharedMaterial != null) {
			alphaTexture = spriteRenderer.sharedMaterial.GetTexture("_AlphaTex");
		}
		Material material = new Material(m);
		if(spriteRenderer.sprite != null) {
			material.mainTexture = spriteRenderer.sprite.texture;
		}
		if(alphaTexture != null) {
			material.SetTexture("_AlphaTex", alphaTexture);
		}
		spriteRenderer.sharedMaterial = material;
	}

	// path is resolved already: an atlas, or a folder ending in "/" whose sprites and atlases are searched.
	// Null when the sprite is not there.
	public static Sprite GetSprite(string path, string spriteName) {
		foreach(Sprite sprite in Resources.LoadAll<Sprite>(path)) {
			if(sprite.name == spriteName) {
				return sprite;
			}
		}
		return null;
	}

	private string ResolvedPath() {
		return spritePath.Replace("SUFFIX", suffix);
	}

	private string AtlasPath() {
		string path = ResolvedPath();
		if(path.EndsWith("/")) {
			return path + spriteName;
		}
		return path;
	}
}
