/*
 * Builds a horizontal row of identical wall sprites wide enough to span the camera, tints them
 * from the light manager, and places a button near the right edge. The sprite renderers are
 * created lazily, by either the Height getter or Start, whichever runs first; each path checks the
 * list is empty first, so the row is built once. Setup subscribes to lighting events, and later
 * enables resubscribe only once renderers exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class Wall : MonoBehaviour 
{
		private Sprite wallSprite;
		/// <summary>
		/// Filled once by SetupSpriteRenderers; an empty list means the row has not been built yet.
		/// </summary>
		private List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();

		public float Height
		{
			get
			{
				if (spriteRenderers.Count == 0)
				{
					SetupSpriteRenderers();
				}

				// All tiles share one sprite, so the first renderer's sprite height stands for the
				// whole wall.
				return spriteRenderers[0].sprite.bounds.size.y;
			}
		}

		private void Start()
		{
			if (spriteRenderers.Count == 0)
			{
				SetupSpriteRenderers();
			}
			SetupButton();
		}

		private void OnEnable()
		{
			if (spriteRenderers.Count > 0)
			{
				Events.Instance.AddListener<LightingEvent>(OnLightingChanged);
			}
		}

		private void OnDisable()
		{
			Events.Instance.RemoveListener<LightingEvent>(OnLightingChanged);
		}

		private void LoadSprite()
		{
			// The SUFFIX placeholder is swapped for the texture suffix on the next line, so the
			// folder depends on the loaded level and the device's texture set.
			string path = "Graphics/Backgrounds/CharacterPicker_Backgrounds/" + Application.loadedLevelName + "/SUFFIX/";
			path = path.Replace("SUFFIX", Utilities.Instance.TextureSuffix());
			
			Sprite sprite = SpriteTextureLoader.GetSprite(path, "Wall");
			if (sprite == null)
			{
				// Used as a fallback when the texture loader returns no sprite.
				sprite = Resources.Load<Sprite>(path + "Wall");
			}
			wallSprite = sprite;
		}
		
		public virtual void OnLightingChanged(LightingEvent e)
		{
			if(LightManager.Instance != null && spriteRenderers.Count > 0)
			{
				// A single tint is sampled at the first tile's position and applied to every tile,
				// so the row is lit uniformly.
				Color lightingColor = LightManager.Instance.getTintForSprite(spriteRenderers[0].transform.position, true);
				foreach(SpriteRenderer sr in spriteRenderers)
				{
					sr.color = lightingColor;
				}
			}
		}
		
		private void SetupSpriteRenderers()
		{
			Events.Instance.AddListener<LightingEvent>(OnLightingChanged);
			LoadSprite();
			// Example: camera width 10 and sprite width 4 give CeilToInt(2.5) = 3 tiles, so the
			// row slightly overshoots rather than leaving a gap.
			int wallsNeeded = Mathf.CeilToInt(RoomDimensions.Instance.CameraWidth / wallSprite.bounds.size.x);
			// Starts left of centre so the row is centred on this object; with 3 tiles of width 4:
			// x = -2 × 2 = -4, giving tiles at -4, 0 and 4.
			float x = -wallSprite.bounds.extents.x * (wallsNeeded - 1);

			for (var i = 0; i < wallsNeeded; i++)
			{
				SpriteRenderer spriteRenderer = this.AddChild<SpriteRenderer>();
				spriteRenderer.sprite = wallSprite;
				Vector3 localPosition = spriteRenderer.transform.localPosition;
				localPosition.x = x;
				spriteRenderer.transform.localPosition = localPosition;
				spriteRenderer.name = "SpriteRenderer" + i;
				spriteRenderer.gameObject.isStatic = true;
				spriteRenderer.sortingLayerName = "Wall";
				spriteRenderer.sortingOrder = 0;
				spriteRenderers.Add(spriteRenderer);

				x += wallSprite.bounds.size.x;
			}
		}

		private void SetupButton()
		{
			GameObject wrapper = new GameObject();
			wrapper.transform.parent = transform;
			
			SidewalkButton button = this.AddChild<SidewalkButton>();
			// The wrapper sits 1.3 units in from the right camera edge, and the button is raised
			// 2.45 units inside it.
			wrapper.transform.localPosition = new Vector3(RoomDimensions.Instance.CameraWidth * 0.5f - 1.3f, 0, 0);
			button.transform.parent = wrapper.transform;
			button.transform.localPosition = new Vector3(0, 2.45f, 0);
		}
}
