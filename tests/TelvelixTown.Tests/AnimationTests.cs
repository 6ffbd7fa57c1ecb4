using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AnimationTests {
	static readonly Vector3 Body = new Vector3(0f, 1.05f, 0f);

	static float Angle(Component c) {
		return Mathf.DeltaAngle(0f, c.transform.localEulerAngles.z);
	}

	// The eyes close for 0.05-0.2 s, every 0.5-5 s.
	[Fact]
	public void EyesBlink() {
		DraggableCharacter ann = null;
		Scene.Room(() => ann = Scene.Character("Ann", 0f, -3.4f));
		SpriteRenderer face = ann.GetComponent<EyeBlink>().OpenEyesSpriteRenderer;
		List<float> shut = new List<float>(), open = new List<float>();
		bool closed = false;
		float since = Time.time;
		while (Time.time < 30f) {
			EngineHost.Step();
			if (face.sprite.name == "Character_Ann_Face_" + (closed ? "Default" : "Blink")) {
				(closed ? shut : open).Add(Time.time - since);
				since = Time.time;
				closed = !closed;
			}
		}
		Assert.InRange(shut.Count, 5, 60);
		Assert.All(shut, t => Assert.InRange(t, 0.05f, 0.24f));
		Assert.All(open.Skip(1), t => Assert.InRange(t, 0.5f, 5.04f));
	}

	// An arm points at an item above its hand, swings round the shoulder as the body moves, and more on the start menu.
	[Fact]
	public void ArmsSwingWhenTheCharacterMovesAndMoreOnTheStartMenu() {
		DraggableCharacter ann = null, bob = null;
		DraggableItem cup = null;
		Scene.Room(() => {
			ann = Scene.Character("Ann", -4f, -3.4f);
			bob = Scene.Character("Bob", 4f, 0f);
			cup = Scene.Item("Cup", 0f, -3f, 0.4f, 0.5f);
		});
		Transform arm = ann.transform.Find("ArmRight"), shoulder = ann.transform.Find("ShoulderRight");
		// held above her hand, right of it, the cup turns her arm to the right
		Scene.PickUp(cup);
		Scene.MoveTo(arm.position + new Vector3(0.25f, -0.2f, 0f));
		Scene.Wait(0.5f);
		Assert.InRange(Angle(arm), 5f, 60f);
		Scene.LetGo();

		Scene.PickUp(ann, Body);
		Scene.MoveTo(new Vector3(1f, -1f, 0f));
		Assert.InRange(Angle(arm), -60f, -5f);
		Assert.Equal(0.4f, Vector3.Distance(shoulder.position, arm.position), 3);
		Scene.LetGo(2f);
		Assert.Equal(0f, Angle(arm), 0);

		// both walk down to the right
		bob.GetComponent<Character>().SetupForStartMenu();
		foreach (DraggableCharacter c in new[] { ann, bob }) {
			c.GetComponent<Character>().SetSidewalkPosition(c.transform.localPosition + new Vector3(3f, -3f, 0f), false);
			c.GetComponent<Character>().IsWalking = true;
		}
		Scene.Wait(0.5f);
		Assert.InRange(Angle(arm), -30f, -5f);
		Assert.InRange(Angle(bob.transform.Find("ArmRight")), 30f, 110f);
	}

	// Shaking makes suds, tinted by the light (half lit here) and drawn above; putting down stops them, gone 3.5 s later.
	[Fact]
	public void ShakenSpongeMakesSudsUntilItIsPutDown() {
		DraggableItem sponge = null;
		Scene.Room(() => {
			Scene.Lamp("Ceiling", 6f, false);
			Scene.Lamp("Lamp", -6.5f, true, 6f, false);
			sponge = Scene.Item("Sponge", -2f, -2.9f, 0.6f, 0.4f);
			sponge.gameObject.AddComponent<Emitter>();
		});
		EngineHost.CreatePrefab("Prefabs/Effects/CleaningSpongeParticels", go => go.AddComponent<ParticleSystem>().emissionRate = 0f);

		Scene.PickUp(sponge);
		Scene.MoveTo(new Vector3(0f, -1f, 0f));
		Scene.MoveTo(new Vector3(-2f, -1.5f, 0f));
		ParticleSystem suds = sponge.GetComponentInChildren<ParticleSystem>();
		Assert.InRange(suds.particleCount, 15, 30);
		Assert.InRange(suds.startColor.r, 0.35f, 0.65f);
		Assert.Equal(1f, suds.startColor.b);
		Assert.Equal(sponge.sprite.sortingOrder + 1, suds.renderer.sortingOrder);
		Scene.LetGo(3f);
		Assert.False(suds.isPlaying);
		Scene.Wait(0.6f);
		Assert.True(suds == null);
	}

	// A transform effect ends after 2.5 s; a ParticleController stops and plays its systems, drawn above the item.
	[Fact]
	public void TransformEffectsEndAfterTwoAndAHalfSecondsAndControllersToggleSystems() {
		DraggableItem pan = null;
		ParticleSystem steam = null;
		ParticleController controller = null;
		Scene.Room(() => {
			pan = Scene.Item("Pan", 0f, -2.9f);
			steam = new GameObject("Steam").AddComponent<ParticleSystem>();
			steam.transform.parent = pan.transform;
			controller = pan.gameObject.AddComponent<ParticleController>();
		});
		EngineHost.CreatePrefab("Prefabs/Effects/FoodTransformParticles", go => go.AddComponent<ParticleSystem>());
		ParticleManager.addTransformEffect(pan.gameObject, "FoodTransformParticles");
		ParticleSystem smoke = pan.transform.Find("FoodTransformParticles(Clone)").GetComponent<ParticleSystem>();
		Assert.Equal(pan.sprite.sortingOrder + 1, smoke.renderer.sortingOrder);
		Scene.Wait(2.4f);
		Assert.True(smoke != null);
		Scene.Wait(0.2f);
		Assert.True(smoke == null);

		controller.toggleParticles(false);
		Assert.False(steam.isPlaying);
		controller.toggleParticles(true);
		Assert.True(steam.isPlaying);
		Assert.Equal(pan.sprite.sortingOrder + 1, steam.renderer.sortingOrder);
	}

	// A panel turns against its parent, keeping its offset.
	[Fact]
	public void PanelTurnsAgainstItsParent() {
		Scene.Reset();
		Transform sign = new GameObject("Sign").transform, panel = new GameObject("Panel").transform;
		panel.parent = sign;
		RelativeRotation relative = panel.gameObject.AddComponent<RelativeRotation>();
		relative.relativeTransform = sign;
		relative.zRotationOffset = 5f;
		sign.localEulerAngles = new Vector3(0f, 0f, 30f);
		EngineHost.Step();
		Assert.Equal(335f, panel.localEulerAngles.z, 3);
		Assert.Equal(5f, panel.eulerAngles.z, 3);
	}

	// Dragging the room stops where the view, measured by RoomDimensions, reaches the background's edge.
	[Fact]
	public void RoomDragStopsWhereTheViewReachesTheBackgroundsEdge() {
		Scene.Room(null);
		EngineHost.TouchDown(1, new Vector2(900f, 400f));
		for (int x = 800; x >= 100; x -= 100) {
			EngineHost.TouchMove(1, new Vector2(x, 400f));
			EngineHost.Step();
		}
		EngineHost.TouchUp(1, new Vector2(100f, 400f));
		EngineHost.Step();
		Assert.Equal(10.24f - 5.12f, Camera.main.transform.position.x, 3);
		RoomDimensions room = RoomDimensions.Instance;
		Assert.Equal("Room", room.transform.parent.name);
		Assert.Equal(new Vector3(100f, 10.24f, 7.68f), new Vector3(room.PixelsPerUnit, room.CameraWidth, room.CameraHeight));
		Assert.Equal(new Vector3(-10.24f, -3.84f, 0f), room.Bounds.min);
	}

	// The debug spawner scatters 250 green and 250 yellow apples.
	[Fact]
	public void DebugSpawnerScattersTheApples() {
		Scene.Reset();
		foreach (string apple in new[] { "Apple_Green", "Apple_Yellow" }) {
			EngineHost.CreatePrefab("Prefabs/Store/Items/" + apple, go => go.transform.position = new Vector3(1f, 2f, 0f));
		}
		EngineHost.LoadScene("Debug", () => new GameObject("Spawner").AddComponent<AddRandomItems>());
		EngineHost.Step();
		Transform[] apples = Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("Apple_")).ToArray();
		Assert.Equal(new[] { 250, 250 }, new[] { apples.Count(t => t.name == "Apple_Green(Clone)"), apples.Count(t => t.name == "Apple_Yellow(Clone)") });
		Assert.All(apples, t => Assert.True(Mathf.Abs(t.position.x - 1f) <= 1f && Mathf.Abs(t.position.y - 2f) <= 1f));
	}
}
