using UnityEngine;
using Xunit;

public class LightTests {
	static Color Tint(float percentage) {
		return Color.Lerp(Color.blue, Color.white, percentage);
	}

	static SpriteRenderer Background() {
		return GameObject.Find("Background").GetComponentInChildren<SpriteRenderer>();
	}

	static void Near(Color expected, Color actual) {
		Assert.True(Mathf.Abs(expected.r - actual.r) < 0.01f && Mathf.Abs(expected.g - actual.g) < 0.01f && Mathf.Abs(expected.b - actual.b) < 0.01f,
			"expected " + expected + " got " + actual);
	}

	[Fact]
	public void TappedLampRetintsBackgroundSkyReceiversItemsAndSidewalk() {
		LightSource ceiling = null, lamp = null;
		SpriteRenderer window = null;
		DraggableItem cup = null;
		string tiles = "Graphics/Backgrounds/CharacterPicker_Backgrounds/Restaurant/hd/";
		Scene.Room(() => {
			Scene.AddClip("lampButton");
			for (int i = 1; i <= 3; i++) Scene.AddSprite(tiles + "Sidewalk_" + i, "Sidewalk_" + i, 4f, 1f);
			Scene.AddSprite(tiles + "Wall", "Wall", 6f, 5f);
			new GameObject("Sidewalk").AddComponent<Sidewalk>().transform.position = new Vector3(0f, -3.5f, 0f);
			new GameObject("Wall").AddComponent<Wall>();
			ceiling = Scene.Lamp("Ceiling", -6f, true, 5f);
			lamp = Scene.Lamp("Lamp", 4f, true, 5f);
			cup = Scene.Item("Cup", 5f, -2.8f, 0.4f, 0.4f);
			window = Scene.Sprite(null, "Window", -1f, 1f, 2f, 2f);
			window.gameObject.AddComponent<LightReceiver>();
		});
		Color sky = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0.0196078438f);

		Scene.Tap(ceiling);

		Assert.False(ceiling.isLit());
		Near(Tint(0.5f), Background().color);
		Near(sky * Tint(0.5f), Camera.main.backgroundColor);
		Near(Tint(0.5f), window.color);
		Near(Tint(0.5f), GameObject.Find("Sidewalk").GetComponentInChildren<SpriteRenderer>().color);
		Near(Tint(0.5f), GameObject.Find("Wall").GetComponentInChildren<SpriteRenderer>().color);
		float d = Vector2.Distance(cup.transform.position, lamp.transform.position);
		Near(Tint(1f - d / 5f), cup.sprite.color);
		Assert.Same(ceiling.transform, Scene.PlayingSource("lampButton").transform.parent);

		Scene.Tap(lamp);
		Near(Tint(0f), Background().color);
		Near(Tint(0f), cup.sprite.color);

		Scene.Tap(ceiling);
		Assert.True(ceiling.isLit());
		Near(Tint(0.5f), window.color);
	}

	[Fact]
	public void MovedLampRelightsWhatIsNearIt() {
		LightSource lamp = null;
		DraggableItem cup = null, book = null;
		Scene.Room(() => {
			Scene.Lamp("Ceiling", -8f, false, 5f);
			lamp = Scene.Lamp("Lamp", 4f, true, 5f, false);
			cup = Scene.Item("Cup", 5f, -2.8f, 0.4f, 0.4f);
			book = Scene.Item("Book", -4f, -2.8f, 0.4f, 0.4f);
		});
		Near(Tint(1f), cup.sprite.color);
		Near(Tint(0f), book.sprite.color);

		Scene.Drag(lamp, -3f, -2.5f);

		Assert.True(lamp.transform.position.x < -2f);
		Near(Tint(0f), cup.sprite.color);
		float d = Vector2.Distance(book.transform.position, lamp.transform.position);
		Near(Tint(2f * (1f - d / 5f)), book.sprite.color);
	}

	static TappableDoorItem Fridge() {
		GameObject go = Scene.Sprite(null, "Fridge", -5f, -1.5f, 1.5f, 2.5f).gameObject;
		go.GetComponent<SpriteRenderer>().sprite = Scene.Frames("Fridge", 4, 1.5f, 2.5f);
		go.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 2.5f);
		go.AddComponent<AnimatedSprite>().hdAnimAtlasPath = "Graphics/Animations_hd/Fridge";
		TappableDoorItem door = go.AddComponent<TappableDoorItem>();
		door.openColliderCenter = new Vector2(-1.2f, 0f);
		door.openColliderSize = new Vector2(0.9f, 2.5f);
		LightSource light = go.AddComponent<LightSource>();
		light.lightBackground = false;
		light.range = 3f;
		light.currentBrightness = 0f;
		return door;
	}

	[Fact]
	public void DoorLightFollowsTheDoor() {
		TappableDoorItem fridge = null;
		DraggableItem milk = null;
		Scene.Room(() => {
			Scene.AddClip("lampButton");
			Scene.Lamp("Ceiling", -8f, false, 5f);
			fridge = Fridge();
			milk = Scene.Item("Milk", -5f, -2.8f, 0.4f, 0.4f);
		});
		LightSource light = fridge.GetComponent<LightSource>();
		SpriteRenderer door = fridge.GetComponent<SpriteRenderer>();
		BoxCollider2D box = fridge.GetComponent<BoxCollider2D>();

		Scene.Tap(fridge);
		Assert.True(fridge.isOpen);
		Assert.True(light.isLit());
		Assert.Equal("Fridge_03", door.sprite.name);
		Assert.Equal(new Vector2(0.9f, 2.5f), box.size);
		Assert.True(milk.sprite.color.r > 0.5f);

		Scene.Tap(fridge.transform.position + new Vector3(-1.2f, 0f, 0f));
		Assert.False(fridge.isOpen);
		Assert.False(light.isLit());
		Assert.Equal("Fridge_00", door.sprite.name);
		Assert.Equal(new Vector2(1.5f, 2.5f), box.size);
		Near(Tint(0f), milk.sprite.color);

		// the light follows isOpen, whatever its brightness
		fridge.isOpen = true;
		light.toggleLight();
		light.toggleLight();
		Assert.True(light.isLit());
	}

	[Fact]
	public void TappedSunTurnsTheSkyAndRefusesMidTurn() {
		Sun sun = null;
		Scene.Room(() => {
			sun = Scene.SunInWindow(2f);
			Scene.Lamp("Lamp", -6f, true, 5f);
		});
		SunLightSource light = sun.GetComponent<SunLightSource>();
		Transform sky = sun.transform.Find("Sky");
		Transform sunBody = sky.Find("Sun"), moonBody = sky.Find("Moon");
		ToggleSun toggle = sun.GetComponent<ToggleSun>();
		Assert.Equal(1f, Scene.PlayingSource("ambienceDay").volume);
		Assert.Equal(0f, Scene.PlayingSource("ambienceNight").volume);

		Scene.Tap(sun, 0.5f);
		Assert.True(toggle.hasBeenToggled);
		Assert.True(sun.IsBusyToggling());
		float angle = sky.localEulerAngles.z;
		Assert.InRange(angle, 181f, 359f);
		Assert.InRange(light.currentBrightness, 1f, 9f);
		Assert.Equal(0f, light.GetTargetBrightness());

		Scene.Tap(sun, 0.5f);	// refused while the sky turns
		Assert.True(toggle.hasBeenToggled);
		Assert.True(sky.localEulerAngles.z < angle);

		Scene.Wait(2f);
		Assert.False(sun.IsBusyToggling());
		Assert.Equal(180f, sky.localEulerAngles.z, 1);
		Assert.False(light.isLit());
		Near(Tint(0.5f), Background().color);
		Assert.Equal(0f, Scene.PlayingSource("ambienceDay").volume, 2);
		Assert.Equal(1f, Scene.PlayingSource("ambienceNight").volume, 2);
		float sunAngle = sunBody.localEulerAngles.z, moonAngle = moonBody.localEulerAngles.z;
		Scene.Wait(0.5f);
		Assert.Equal(sunAngle, sunBody.localEulerAngles.z);
		Assert.NotEqual(moonAngle, moonBody.localEulerAngles.z);

		Scene.Tap(sun, 3f);
		Assert.False(toggle.hasBeenToggled);
		Assert.Equal(0f, sky.localEulerAngles.z, 1);
		Assert.True(light.isLit());
		Near(Tint(1f), Background().color);
		Assert.Equal(1f, Scene.PlayingSource("ambienceDay").volume, 2);
	}

	[Fact]
	public void NightIsRestoredOnLoad() {
		Sun sun = null;
		Scene.Room(() => sun = Scene.SunInWindow(1f));
		Scene.Tap(sun, 0.2f);	// leaves mid-turn and mid-fade
		SceneSwitch.Instance.StartFadeOutCustom("Restaurant", false);
		Scene.Wait(1.5f);

		sun = Object.FindObjectOfType<Sun>();
		Assert.True(sun.GetComponent<ToggleSun>().hasBeenToggled);
		Assert.Equal(180f, sun.transform.Find("Sky").localEulerAngles.z, 1);
		Assert.False(sun.IsBusyToggling());
		Assert.False(sun.GetComponent<SunLightSource>().isLit());
		Near(Tint(0f), Background().color);
		Assert.Equal(0f, Scene.PlayingSource("ambienceDay").volume, 2);
		Assert.Equal(1f, Scene.PlayingSource("ambienceNight").volume, 2);
	}

	[Fact]
	public void BlinkingLampIsFixedByATap() {
		BlinkingTappableLamp lamp = null;
		Scene.Room(() => {
			Scene.AddClip("lampButton");
			GameObject go = Scene.Sprite(null, "BrokenLamp", 0f, 2f, 1f, 1f).gameObject;
			go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
			lamp = go.AddComponent<BlinkingTappableLamp>();
			go.AddComponent<LightSource>();
		});
		LightSource light = lamp.GetComponent<LightSource>();
		bool seenLit = false, seenDark = false;
		for (int i = 0; i < 60; i++) {
			Scene.Wait(0.05f);
			seenLit |= light.isLit() && Background().color == Tint(1f);
			seenDark |= !light.isLit() && Background().color == Tint(0f);
		}
		Assert.True(seenLit && seenDark);

		Scene.Tap(lamp, 0.1f);
		Assert.True(lamp.hasBeenFixed);
		for (int i = 0; i < 20; i++) {
			Scene.Wait(0.1f);
			Assert.True(light.isLit());
		}
		Scene.Tap(lamp);
		Assert.False(light.isLit());
		Near(Tint(0f), Background().color);
	}

	// Fish combined with the rice in the pan where the radio is, off or on: the radio plays "musicTooHot" and the lights go disco.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void FishInThePanWithTheRadioStartsTheDisco(bool radioWasOn) {
		LightSource ceiling = null;
		CandleLightSource candle = null;
		DraggableItem fish = null, rice = null;
		ToggleRadio radio = null;
		Scene.Room(() => {
			foreach (string clip in new[] { "makeFood", "puff", "musicTooHot", "lampButton", "radioMusic" }) Scene.AddClip(clip);
			Scene.AddSprite("Graphics/Food/Items_hd/Food_1", "FishSushi", 1f, 0.5f);
			Scene.AddSprite("Graphics/Restaurant/Items_hd/Items_1", "Fish", 0.8f, 0.4f);
			EngineHost.CreatePrefab("Prefabs/Food/FishSushi", go => {
				go.AddComponent<SpriteRenderer>().sortingLayerName = "Items";
				go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 0.5f);
				go.AddComponent<DraggableItem>().isEdible = true;
			});
			EngineHost.CreatePrefab("Prefabs/Effects/FoodTransformParticles", go => go.AddComponent<ParticleSystem>());

			ceiling = Scene.Sprite(null, "CeilingLamp", -2f, 3f, 1f, 0.5f).gameObject.AddComponent<LightSource>();
			candle = Scene.Item<DraggableItem>("Candle", -6f, -2.4f, 0.3f, 0.8f).gameObject.AddComponent<CandleLightSource>();
			candle.gameObject.AddComponent<AnimatedSprite>();
			DraggableItem pan = Scene.Item("Pan", 3f, -2.4f, 3f, 0.4f);
			pan.gameObject.AddComponent<FryingContainerSurface>().canCookFood = true;
			rice = Scene.Item("Rice", 2.5f, -2f, 1.2f, 0.6f, pan.transform);
			rice.isEdible = true;
			radio = Scene.Item("Radio", 4f, -2f, 0.6f, 0.5f, pan.transform).gameObject.AddComponent<ToggleRadio>();
			radio.gameObject.AddComponent<SpriteTextureLoader>();
			radio.musicName = "radioMusic";
			radio.hasBeenToggled = radioWasOn;
			fish = Scene.Item("Fish", -3f, -2.8f, 0.8f, 0.4f);
			fish.isEdible = true;
		});

		Scene.Drag(fish.transform.position, rice.transform.position + new Vector3(0f, -0.2f, 0f));

		Assert.False(fish.gameObject.activeSelf || Scene.Made("FishSushi").GetComponent<SpriteRenderer>().enabled);
		Assert.True(radio.hasBeenToggled);
		Assert.Equal(new[] { "musicTooHot" }, Scene.SoundsOn(radio));
		Assert.Equal("Fish", radio.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(Color.yellow, LightManager.Instance.maxLightColor);
		Color[] disco = { Color.green, Color.magenta, Color.cyan };
		bool candleFlipped = false, ceilingLit = false, ceilingDark = false;
		bool flame = candle.GetComponent<AnimatedSprite>().hasBeenToggled;
		for (int i = 0; i < 100; i++) {
			Scene.Wait(0.1f);
			candleFlipped |= candle.GetComponent<AnimatedSprite>().hasBeenToggled != flame;
			ceilingLit |= ceiling.isLit();
			ceilingDark |= !ceiling.isLit();
		}
		Assert.True(candleFlipped && ceilingLit && ceilingDark);
		Assert.Contains(LightManager.Instance.minLightColor, disco);
		Assert.Contains(ceiling.GetComponent<SpriteRenderer>().color, disco);
	}
}
