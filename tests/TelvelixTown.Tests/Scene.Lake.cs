using UnityEngine;

// A park as wide as the screen (the camera stays): "Surfaces/LakeSurface" (x -1..6, y -3.8..-0.6) by the floor
// (x -6..-1), its "BottomArea" the water's lower part (y -3.8..-2.6); the lake's effects: frames of waterlines,
// ripples and splash circles for sd and hd screens, their materials, the splash particles, the sounds.
public static partial class Scene {
	public static LakeSurface Lake() {
		GameObject.Find("Background").GetComponentInChildren<SpriteRenderer>().sprite = EngineHost.CreateSprite("Park", 10.24f, 7.68f);
		Transform floor = GameObject.Find("FloorSurfaceBottom").transform;
		floor.localPosition = new Vector3(-3.5f, -3.2f, 0f);
		floor.GetComponent<BoxCollider2D>().size = new Vector2(5f, 1.2f);

		LakeSurface lake = Surface<LakeSurface>("LakeSurface", null, 2.5f, -2.2f, 7f, 3.2f);
		GameObject bottom = new GameObject("BottomArea");
		bottom.transform.parent = lake.transform;
		bottom.transform.localPosition = Vector3.zero;
		bottom.AddComponent<PolygonCollider2D>().points = new Vector2[] {
			new Vector2(-3.5f, -1.6f), new Vector2(3.5f, -1.6f), new Vector2(3.5f, -0.4f), new Vector2(-3.5f, -0.4f)
		};

		foreach (string suffix in new string[] { "sd", "hd" }) {
			for (int i = 0; i < 3; i++) {
				foreach (string name in new string[] { "Character_WaterLine_", "Character_WaterLineSplash_", "Character_WaterLine_Drag_", "DragRipples1_" }) {
					AddSprite("Graphics/Park/Animations_" + suffix + "/Animations_3", name + "0" + i, 2.64f, 0.4f);
				}
				AddSprite("Graphics/Park/Animations_" + suffix + "/Animations_4", "Circles1_0" + i, 2f, 0.6f);
				AddSprite("Graphics/Park/Animations_" + suffix + "/Animations_4", "Circles2_0" + i, 2f, 0.6f);
			}
		}
		Material effect = new Material(Shader.Find("Sprites/LakeEffect"));
		effect.name = "LakeEffectMaterial";
		EngineHost.AddResource("Materials/LakeEffectMaterial", effect);
		EngineHost.AddResource("Shaders/Sprites-In-Lake", Shader.Find("Sprites/Sprites-In-Lake"));
		foreach (string name in new string[] { "LakeSplashParticles", "LakeSplashBigParticles", "LakeSplashParticles_Drag_toRight", "LakeSplashParticles_Drag_toLeft" }) {
			EngineHost.CreatePrefab("Prefabs/Effects/" + name, go => go.AddComponent<ParticleSystem>());
		}
		foreach (string name in new string[] { "HeavyObjectDropSplash", "LightObjectDropSplash", "CharacterDraggedThroughWater", "ObjectRemovedFromPond_2" }) {
			AddClip(name);
		}
		return lake;
	}

	// A finger takes the item at its position + grab, lets it go with the item's position at (x, y). Out of the
	// water the item snaps to its drag offset above the finger at the first of Drag's ten moves, which it does not
	// follow (DraggableItem.MoveToNewPosition); in the water it follows the finger.
	public static void DropAt(DraggableItem item, float x, float y, Vector3 grab = default(Vector3), float settle = 1.5f) {
		Vector3 from = item.transform.position + grab;
		Vector3 to = new Vector3(x, y, from.z) + grab;
		if (!item.IsInTheWater()) to = from + (to - grab - from - new Vector3(0f, item.dragOffset * Camera.main.orthographicSize * 2f / Screen.height, 0f)) / 0.9f;
		Drag(from, to, 1, settle);
	}

	// The AudioSource playing a clip of that name, or null.
	public static AudioSource LakeSound(string clipName) {
		return System.Array.Find(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip != null && s.clip.name == clipName);
	}
}
