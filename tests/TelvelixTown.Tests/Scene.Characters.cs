using UnityEngine;

// Characters as the real prefabs hold them, and the furniture they use.
public static partial class Scene {
	// A character, its feet at (x, y), 1.1 wide and 2.5 tall: a root with DraggableCharacter, Character and EyeBlink;
	// Body, Head (CharacterHeadSurface) with Face_Default, ArmLeft and ArmRight (CharacterHandSurface, FollowLimb
	// round a shoulder), LegLeft, LegRight; its face sprites in its atlas. Under "Characters" or the parent given.
	public static DraggableCharacter Character(string name, float x, float y, Transform parent = null) {
		return Character<DraggableCharacter>(name, x, y, parent);
	}

	public static T Character<T>(string name, float x, float y, Transform parent = null) where T : DraggableCharacter {
		string atlas = "Graphics/Characters/" + name + "_hd/Character_" + name;
		Sprite faceDefault = AddSprite(atlas, "Character_" + name + "_Face_Default", 0.8f, 0.5f);
		AddSprite(atlas, "Character_" + name + "_Face_Blink", 0.8f, 0.5f);
		if (Resources.Load("Prefabs/Effects/EatParticles") == null) {
			// what a head shows when it eats: the particles and their crumbs
			EngineHost.CreatePrefab("Prefabs/Effects/EatParticles", particles => {
				particles.AddComponent<ParticleSystem>();
				GameObject crumbs = new GameObject("EatParticles_Crumbs");
				crumbs.transform.parent = particles.transform;
				crumbs.AddComponent<ParticleSystem>();
			});
		}

		GameObject go = new GameObject(name);
		go.transform.parent = parent != null ? parent : GameObject.Find("Characters").transform;
		go.transform.position = new Vector3(x, y, 0f);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(1.1f, 2.5f);
		box.center = new Vector2(0f, 1.25f);

		Sprite(go.transform, "LegLeft", -0.2f, 0.35f, 0.25f, 0.7f);
		Sprite(go.transform, "LegRight", 0.2f, 0.35f, 0.25f, 0.7f);
		Sprite(go.transform, "Body", 0f, 1.05f, 0.9f, 0.9f);
		SpriteRenderer head = Sprite(go.transform, "Head", 0f, 2f, 1.1f, 1f);
		head.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.1f, 1f);
		CharacterHeadSurface headSurface = head.gameObject.AddComponent<CharacterHeadSurface>();
		headSurface.hatPositionBottomEdge = new Vector3(0f, 0.5f, 0f);
		headSurface.mouthPosition = new Vector3(0f, -0.25f, 0f);
		SpriteRenderer face = Sprite(head.transform, "Face_Default", 0f, 0f, 0.8f, 0.5f);
		face.sprite = faceDefault;
		Arm(go.transform, "Left", -0.6f);
		Arm(go.transform, "Right", 0.6f);

		T character = go.AddComponent<T>();
		go.AddComponent<Character>();
		go.AddComponent<EyeBlink>().OpenEyesSpriteRenderer = face;
		go.AddComponent<DraggableItemData>().uniqueID = name;
		return character;
	}

	// An arm hangs from its shoulder; its hand, at the bottom, holds items.
	static void Arm(Transform character, string side, float x) {
		Transform shoulder = new GameObject("Shoulder" + side).transform;
		shoulder.parent = character;
		shoulder.localPosition = new Vector3(x, 1.45f, 0f);
		SpriteRenderer arm = Sprite(character, "Arm" + side, x, 1.05f, 0.3f, 0.9f);
		arm.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.9f);
		arm.gameObject.AddComponent<CharacterHandSurface>().itemPosition = new Vector3(0f, -0.4f, 0f);
		arm.gameObject.AddComponent<FollowLimb>().PivotTransform = shoulder;
	}

	// A hat that other hats can be stacked on.
	public static DraggableHat Hat(string name, float x, float y, Transform parent = null) {
		DraggableHat hat = Item<DraggableHat>(name, x, y, 0.8f, 0.4f, parent);
		hat.gameObject.AddComponent<HatSurface>();
		return hat;
	}

	// A toilet seat (1.2 wide, its top at y) and, above it, its closed lid.
	public static ToiletSeatSurface Toilet(float x, float y) {
		ToiletSeatSurface seat = DrawnSurface<ToiletSeatSurface>("ToiletSeat", x, y - 0.15f, 1.2f, 0.3f, 7900);
		GameObject lid = new GameObject("ToiletLid");
		lid.transform.position = new Vector3(x, y + 0.3f, 0f);
		seat.toiletLidCollider = lid.AddComponent<BoxCollider2D>();
		seat.toiletLidCollider.size = new Vector2(1f, 0.6f);
		lid.AddComponent<TappableToiletLid>();
		return seat;
	}
}
