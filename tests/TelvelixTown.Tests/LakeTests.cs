using System.Linq;
using UnityEngine;
using Xunit;

// The lake: items dropped in splash and float or sink, are dragged through the water and out.
public class LakeTests {
	LakeSurface lake;

	void Park(System.Action build) {
		Scene.Room(() => { lake = Scene.Lake(); build(); });
	}

	static GameObject[] Named(string name) {
		return Object.FindObjectsOfType<GameObject>().Where(go => go.name == name).ToArray();
	}

	static string SpriteName(GameObject go) {
		Sprite sprite = go.GetComponent<SpriteRenderer>().sprite;
		return sprite != null ? sprite.name : null;
	}

	static string Material(Component c) {
		return c.GetComponent<SpriteRenderer>().sharedMaterial.name;
	}

	// The lowest and highest y and angle of the item over some seconds
	static float[] Motion(Component item, float seconds) {
		float[] r = { 99f, -99f, 99f, -99f };
		for (float t = 0f; t < seconds; t += EngineHost.FrameTime, EngineHost.Step()) {
			float y = item.transform.position.y, angle = Mathf.DeltaAngle(0f, item.transform.eulerAngles.z);
			r = new float[] { Mathf.Min(r[0], y), Mathf.Max(r[1], y), Mathf.Min(r[2], angle), Mathf.Max(r[3], angle) };
		}
		return r;
	}

	DraggableItem Item(string name, float x, float y, float width, float height, bool sinks = false, bool inLake = false) {
		DraggableItem item = Scene.Item(name, x, y, width, height, inLake ? lake.transform : null);
		item.shouldSink = sinks;
		return item;
	}

	[Fact]
	public void ItemsDroppedInTheLakeSplashAndTakeOnTheWater() {
		DraggableItem ball = null, cup = null, radio = null;
		DraggableJar jar = null;
		Park(() => {
			ball = Item("Ball", -1.5f, -2.9f, 0.6f, 0.6f);
			// An empty cup that sinks: the lake fills it
			cup = Item("Cup", -2.3f, -2.9f, 0.4f, 0.3f, true);
			cup.gameObject.AddComponent<SpriteTextureLoader>().spritePath = "Park/";
			cup.gameObject.AddComponent<DrinkContainerSurface>().isRefillable = true;
			Scene.AddSprite("Park/Cup_Liquid", "Cup_Liquid", 0.4f, 0.3f);
			Scene.AddClip("pourDrink");
			EngineHost.CreatePrefab("Prefabs/Effects/LiquidParticles", go => go.AddComponent<ParticleSystem>());
			radio = Item("Radio", -3.2f, -2.9f, 0.6f, 0.4f);
			Scene.AddClip("RadioMusic", 30f);
			ToggleRadio toggle = radio.gameObject.AddComponent<ToggleRadio>();
			toggle.musicName = "RadioMusic";
			toggle.hasBeenToggled = true;
			jar = Scene.Item<DraggableJar>("Jar", -4f, -2.9f, 0.4f, 0.6f);
			jar.gameObject.AddComponent<JarSurface>();
			Scene.Sprite(jar.transform, "Liquid", 0f, -0.1f, 0.35f, 0.4f).gameObject.SetActive(false);
		});

		// From high above the water the splash is big
		Scene.DropAt(ball, 0f, 3.5f, default(Vector3), 0.3f);
		Assert.Same(lake.transform, ball.transform.parent);
		Assert.True(ball.IsInTheWater());
		Assert.Equal("Sprites/Sprites-In-Lake", Material(ball));
		GameObject waterLine = ball.GetWaterLine();
		Assert.StartsWith("Character_WaterLine_0", SpriteName(waterLine));
		Assert.Equal("LakeEffectMaterial", Material(waterLine.transform));
		Assert.NotNull(waterLine.GetComponent<LightReceiver>());
		Assert.NotNull(waterLine.transform.Find("LakeSplashBigParticles(Clone)"));
		foreach (string circles in new string[] { "Circles1", "Circles2" }) {
			GameObject effect = Assert.Single(Named(circles));
			Assert.StartsWith(circles + "_0", SpriteName(effect));
			Assert.Equal("LakeEffectMaterial", Material(effect.transform));
			Assert.NotNull(effect.GetComponent<LightReceiver>());
			Assert.Equal(waterLine.transform.position.x, effect.transform.position.x, 2);
		}
		Assert.NotNull(Scene.LakeSound("LightObjectDropSplash"));
		Scene.Wait(3f);
		Assert.Empty(Named("Circles1"));

		Scene.DropAt(cup, 1f, 0f, default(Vector3), 0.3f);
		Assert.True(cup.IsInTheWater());
		Assert.NotNull(cup.GetWaterLine().transform.Find("LakeSplashParticles(Clone)"));
		Assert.NotNull(Scene.LakeSound("HeavyObjectDropSplash"));
		DrinkContainerSurface drink = cup.GetComponent<DrinkContainerSurface>();
		Assert.Equal(1, drink.numberOfDrinkServings);
		Assert.Equal(new Color(0.4f, 0.84f, 0.8f, 0.8f), drink.liquid.GetComponent<SpriteRenderer>().color);

		// The radio is muffled while it is in the water, the jar scoops up lake water
		AudioSource music = Scene.LakeSound("RadioMusic");
		Scene.DropAt(radio, 2f, 0f);
		Assert.Equal(0.3f, music.volume, 3);
		Assert.Equal(0.8f, music.pitch, 3);
		Scene.DropAt(jar, 3f, 0f);
		GameObject liquid = jar.transform.Find("Liquid").gameObject;
		Assert.True(liquid.activeSelf);
		Assert.Equal(jar.GetComponent<JarSurface>().liquidColor, liquid.GetComponent<SpriteRenderer>().color);
		Scene.DropAt(radio, -3f, -2.5f);
		Assert.Equal(1f, music.volume, 3);
		Assert.Equal(1f, music.pitch, 3);
	}

	// A container that should sink still floats while it holds a stack (or a container or an animal)
	[Theory]
	[InlineData(false, null, false)]
	[InlineData(true, null, true)]
	[InlineData(true, "Apple", true)]
	[InlineData(true, "Plate", false)]
	public void ItemsFloatOrSinkToTheBottom(bool shouldSink, string content, bool sinks) {
		DraggableContainer bucket = null;
		DraggableItem inside = null;
		Park(() => {
			bucket = Scene.Container("Bucket", -4f, -2.9f, 1f, 0.6f);
			bucket.shouldSink = shouldSink;
			if (content != null) inside = Item(content, -2f, -2.9f, 0.4f, 0.4f);
			if (content == "Plate") inside.gameObject.AddComponent<StackableSurface>();
		});
		if (inside != null) {
			Scene.DropAt(inside, -4f, -2.2f);
			Assert.Same(bucket.transform, inside.transform.parent);
		}

		Scene.DropAt(bucket, 1f, 1f);
		Assert.Equal(sinks, bucket.ItemIsOnBottomOfLake());
		float[] motion = Motion(bucket, 4f);
		if (sinks) {
			// Half its height above the bottom, 2.5 below where it met the water, and still
			Assert.Equal(-3.1f + 0.3f, motion[0], 2);
			Assert.Equal(motion[0], motion[1], 3);
		} else {
			// Bobbing and rocking at the water's edge
			Assert.InRange(motion[0], -0.75f, -0.65f);
			Assert.Equal(-0.6f, motion[1], 2);
			Assert.Equal(4f, motion[3] - motion[2], 1);
		}
	}

	// Let go above the lake an item comes down on its far edge, let go over its edge it is moved in
	[Theory]
	[InlineData(2f, 1f, 2f, -0.6f)]
	[InlineData(2f, -1.5f, 2f, -1.5f)]
	[InlineData(-0.9f, -1.5f, -0.7f, -1.5f)]
	public void TheLakeKeepsDroppedItemsWithinIt(float x, float y, float landX, float landY) {
		DraggableItem ball = null;
		Park(() => ball = Item("Ball", -3f, -2.9f, 0.6f, 0.5f));
		Scene.DropAt(ball, x, y);
		Assert.Same(lake.transform, ball.transform.parent);
		float[] motion = Motion(ball, 2.5f);
		Assert.Equal(landX, ball.transform.position.x, 2);
		Assert.Equal(landY, motion[1], 2);
	}

	// A finger on the item, moved by dx a frame for that many frames
	static void Move(Component item, ref Vector3 finger, float dx, int frames) {
		if (frames == 0) {
			finger = item.transform.position;
			EngineHost.TouchDown(1, Scene.ScreenPoint(finger));
			EngineHost.Run(0.3f);
		}
		for (int i = 0; i < frames; i++) {
			finger += new Vector3(dx, 0f, 0f);
			EngineHost.TouchMove(1, Scene.ScreenPoint(finger));
			EngineHost.Step();
		}
	}

	[Fact]
	public void DraggingThroughTheWaterTiltsTheItemAndLeavesRipples() {
		DraggableItem duck = null;
		Park(() => duck = Item("Duck", -1.5f, -2.9f, 0.6f, 0.5f));
		Scene.DropAt(duck, 0f, -1.5f);
		Scene.Wait(3f);
		Vector3 finger = Vector3.zero;
		Move(duck, ref finger, 0f, 0);
		AudioSource drag = Scene.LakeSound("CharacterDraggedThroughWater");
		Assert.Equal(0.1f, drag.volume, 3);

		// Fast to the right: ripples and spray every third frame, the drag waterline mirrored, louder with speed
		Move(duck, ref finger, 0.35f, 10);
		Assert.Same(lake.transform, duck.transform.parent);
		Assert.Equal(345f, duck.transform.eulerAngles.z, 1);
		Assert.Equal(4, Named("Ripple1").Length);
		GameObject waterLine = duck.GetWaterLine();
		Assert.Equal(4, waterLine.GetComponentsInChildren<ParticleSystem>().Count(p => p.name == "LakeSplashParticles_Drag_toRight(Clone)"));
		Assert.StartsWith("Character_WaterLine_Drag_0", SpriteName(waterLine));
		Assert.True(waterLine.transform.localScale.x < 0f);
		Assert.Equal(0.245f, drag.volume, 3);

		Move(duck, ref finger, -0.35f, 10);
		Assert.Equal(15f, duck.transform.eulerAngles.z, 1);
		Assert.NotNull(waterLine.transform.Find("LakeSplashParticles_Drag_toLeft(Clone)"));
		Assert.True(waterLine.transform.localScale.x > 0f);

		// Let go in the water: upright, floating again, the sound fades
		EngineHost.TouchUp(1, Scene.ScreenPoint(finger));
		EngineHost.Step();
		Assert.InRange(Mathf.DeltaAngle(0f, duck.transform.eulerAngles.z), -0.5f, 0.5f);
		float[] motion = Motion(duck, 4f);
		Assert.True(motion[1] - motion[0] > 0.05f && motion[3] - motion[2] > 3.5f);
		Assert.Null(Scene.LakeSound("CharacterDraggedThroughWater"));
	}

	// A floating item leaves when its waterline or bottom leaves the lake, a sunken one when it leaves the BottomArea
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void DraggingOutOfTheWaterSplashesAndLetsTheItemGo(bool sinks) {
		DraggableItem item = null;
		Park(() => item = Item("Duck", -1.5f, -2.9f, 0.6f, 0.5f, sinks));
		Scene.DropAt(item, 1f, -1f);
		Scene.Wait(3f);
		Vector3 finger = Vector3.zero;
		Move(item, ref finger, 0f, 0);
		Move(item, ref finger, -0.1f, 12);
		Assert.True(item.IsInTheWater());

		Move(item, ref finger, -0.1f, 10);
		Assert.False(item.IsInTheWater());
		Assert.Equal("LooseItems", item.transform.parent.name);
		Assert.Equal("Sprites-Default", Material(item));
		Assert.Equal(0f, item.transform.eulerAngles.z);
		Assert.NotNull(Scene.LakeSound("ObjectRemovedFromPond_2"));
		Assert.Single(Named("Circles1"));
		GameObject splash = Assert.Single(Named("WaterLine"));
		Assert.Same(lake.transform, splash.transform.parent);
		Assert.Equal(sinks ? null : "Character_WaterLineSplash", SpriteName(splash)?.Substring(0, 25));

		// Now it is dragged as anywhere else, and lands on the floor
		Move(item, ref finger, -0.1f, 10);
		EngineHost.TouchUp(1, Scene.ScreenPoint(finger));
		Scene.Wait(2f);
		Assert.Equal("FloorSurfaceBottom", item.transform.parent.name);
		Assert.Null(item.GetWaterLine());
		Assert.Empty(Named("WaterLine"));
	}

	// The waterline is as wide as the item, but 0.8 to 3 times its own 2.64
	[Theory]
	[InlineData(0.6f, 0.8f)]
	[InlineData(4f, 4f / 2.64f)]
	[InlineData(8.5f, 3f)]
	public void TheWaterlineCoversTheItem(float width, float scale) {
		DraggableItem plank = null;
		Park(() => plank = Item("Plank", 2.5f, -1.5f, width, 0.3f, false, true));
		Scene.Wait(1f);
		Transform waterLine = plank.GetWaterLine().transform;
		Assert.Equal(scale, waterLine.localScale.x, 3);
		Assert.Equal(2.5f, waterLine.position.x, 1);
		Assert.Equal(-1.5f - 0.09f + 0.18f, waterLine.position.y, 1);
	}

	[Fact]
	public void ItemsOnFloatingCarriersAreInTheWaterWithThem() {
		DraggableCharacter ann = null;
		DraggableItem apple = null, plate = null;
		DraggableContainer bucket = null;
		Park(() => {
			ann = Scene.Character("Ann", -4.3f, -3.3f);
			apple = Item("Apple", -1.3f, -2.9f, 0.4f, 0.4f);
			bucket = Scene.Container("Bucket", -2.2f, -2.9f, 1f, 0.6f);
			bucket.shouldSink = true;
			plate = Item("Plate", -3.2f, -2.9f, 0.5f, 0.2f);
			plate.gameObject.AddComponent<StackableSurface>();
		});

		// An item given to a character floating in the lake is in the water with her
		Scene.DropAt(ann, 1f, -0.5f, Vector3.up);
		Assert.True(ann.IsInTheWater());
		Transform hand = ann.transform.Find("ArmLeft");
		Scene.DropAt(apple, hand.position.x, hand.position.y - 0.2f);
		Assert.Same(hand, apple.transform.parent);
		Assert.Equal("Sprites/Sprites-In-Lake", Material(apple));
		float level = ann.transform.Find("Body").GetComponent<SpriteRenderer>().sharedMaterial.GetFloat("_WaterLevel");
		Assert.Equal(level, apple.sprite.sharedMaterial.GetFloat("_WaterLevel"), 3);
		Assert.True(ann.GetWaterLine().transform.position.x < ann.transform.position.x - 0.05f);

		// Taken back to the floor it is dry again
		Scene.DropAt(apple, -1.3f, -2.5f);
		Assert.Equal("FloorSurfaceBottom", apple.transform.parent.name);
		Assert.Equal("Sprites-Default", Material(apple));

		// A bucket floats on its stack; when the stack leaves it drops back into the lake, and sinks
		Scene.DropAt(plate, -2.2f, -2.45f);
		Scene.DropAt(bucket, 3f, 0f);
		Assert.Same(bucket.transform, plate.transform.parent);
		Assert.False(bucket.ItemIsOnBottomOfLake());
		Scene.DropAt(plate, -4f, -2.5f, new Vector3(0f, 0.07f, 0f));
		Assert.Equal("FloorSurfaceBottom", plate.transform.parent.name);
		Assert.True(bucket.ItemIsOnBottomOfLake());
		Assert.Same(lake.transform, bucket.transform.parent);
		Assert.Equal(-2.8f, bucket.transform.position.y, 2);
	}

	// The water levels of the item's own sprites (not its waterline)
	static float[] WaterLevels(Component item) {
		return item.GetComponentsInChildren<SpriteRenderer>().Where(r => r.name != "WaterLine").Select(r => r.sharedMaterial.GetFloat("_WaterLevel")).Distinct().ToArray();
	}

	[Fact]
	public void TheWaterLevelClipsEverySpriteOfTheItem() {
		DraggableCharacter ann = null;
		Park(() => ann = Scene.Character("Ann", 1f, -2.5f, lake.transform));
		float level = Assert.Single(WaterLevels(ann));
		Assert.InRange(level, -0.6f, -0.1f);

		// Dragged deeper into the water, she sinks further in
		Scene.Drag(ann.transform.position + Vector3.up, ann.transform.position + new Vector3(0f, 0.5f, 0f));
		Assert.True(ann.IsInTheWater());
		Assert.Equal(level - 0.5f / 3.84f, Assert.Single(WaterLevels(ann)), 3);
	}

	// Items in the lake when the scene loads are in the water without a splash, and start floating after a short
	// delay; a low-end device leaves out floating and ripples
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ItemsInTheLakeAtLoadFloatUnlessTheDeviceIsLowEnd(bool lowEnd) {
		DraggableItem duck = null, stone = null;
		Park(() => {
			if (lowEnd) EngineHost.SetScreen(Scene.ScreenWidth, 600, 132f);
			duck = Item("Duck", 0f, -1.5f, 0.6f, 0.5f, false, true);
			stone = Item("Stone", 1f, -2.9f, 0.4f, 0.3f, true, true);
		});
		Assert.True(duck.IsInTheWater() && stone.IsInTheWater());
		Assert.Equal("Sprites/Sprites-In-Lake", Material(duck));
		Assert.Equal("Sprites/Sprites-In-Lake", Material(stone));
		Assert.Empty(Named("Circles1"));
		Assert.True(stone.sprite.sharedMaterial.GetFloat("_WaterLevel") > 0.9f);

		float[] motion = Motion(duck, 2f);
		Assert.Equal(lowEnd, motion[1] - motion[0] < 0.001f);
		motion = Motion(stone, 2f);
		Assert.Equal(motion[0], motion[1], 3);

		Vector3 finger = Vector3.zero;
		Move(duck, ref finger, 0f, 0);
		Move(duck, ref finger, 0.35f, 10);
		Assert.Equal(lowEnd ? 0 : 4, Named("Ripple1").Length);
	}
}
