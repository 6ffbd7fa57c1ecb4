using UnityEngine;
using Xunit;

// SurfaceManager's placement rules.
public class SurfaceRulesTests {
	static Surface Below(DraggableItem item, Component surface, float lift = 0f) {
		item.transform.position = surface.transform.position + new Vector3(0f, lift, 0f);
		return SurfaceManager.Instance.SurfaceBelowItem(item);
	}

	static T Filled<T>(T surface, int items) where T : Component {
		Vector3 p = surface.transform.position;
		for (int i = 0; i < items; i++) Scene.Item(surface.name + i, p.x, p.y + 0.2f, 0.2f, 0.2f, surface.transform);
		return surface;
	}

	// Whether the item held lift above the surface's centre lands on it.
	static void Takes(bool takes, string item, string surface, float lift = 0f) {
		DraggableItem probe = GameObject.Find(item).GetComponent<DraggableItem>();
		Surface target = GameObject.Find(surface).GetComponent<Surface>();
		Assert.True(takes == (Below(probe, target, lift) == target), item + " on " + surface);
	}

	[Fact]
	public void SurfacesRefuseWhatTheyCannotHold() {
		Scene.Room(() => {
			Transform floor = GameObject.Find("FloorSurfaceBottom").transform;
			Scene.DrawnSurface<TrashCanSurface>("TrashCan", -8f, -2.5f, 1f, 1.2f, 7000);
			Scene.Surface<HookSurface>("Hook", null, -6f, 1f, 0.6f, 0.6f);
			Filled(Scene.Surface<HookSurface>("TakenHook", null, -5f, 1f, 0.6f, 0.6f), 1);
			Scene.DrawnSurface<VaseContainerSurface>("Vase", -4f, -2.3f, 0.6f, 1f, 7000);
			Filled(Scene.Item("Plate", -2f, -2.8f, 1.2f, 0.2f, floor).gameObject.AddComponent<StackableSurface>(), 1);
			Filled(Scene.Item("FullPlate", 0f, -2.8f, 1.2f, 0.2f, floor).gameObject.AddComponent<StackableSurface>(), 3);
			Filled(Scene.Surface<TraySurface>("Tray", null, 2f, 0f, 2f, 0.4f), 10);
			new GameObject("DVDPos").transform.parent = Scene.DrawnSurface<TVSurface>("TV", -2f, 1f, 1.5f, 1f, 7000).transform;
			Scene.DrawnSurface<MoneySurface>("Register", 4f, -2.4f, 1.2f, 0.8f, 7000);
			Scene.Surface<TabletopSurface>("Cupboard", null, 8f, -1f, 1f, 0.6f);
			TappableDoorItem door = Scene.Sprite(null, "Door", 8f, -1f, 1.5f, 2f).gameObject.AddComponent<TappableDoorItem>();
			door.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 2f);
			door.GetComponent<SpriteRenderer>().sortingOrder = 9000;
			door.openColliderSize = new Vector2(0.2f, 2f);
			door.openColliderCenter = new Vector2(-1f, 0f);
			Scene.Surface<TabletopSurface>("Counter", null, 6f, -1.5f, 2f, 0.6f);
			Scene.Item<DraggableAnimal>("Dog", 6f, -2.4f, 1f, 2.5f, floor).gameObject.AddComponent<BaseCharacter>();
			Scene.Item("Board", 9f, -3f, 1f, 0.2f).gameObject.AddComponent<TabletopSurface>();
			Scene.Item<DraggableHat>("Hat", -7f, -3f, 0.4f, 0.4f);
			Scene.Item<DraggableJar>("Jar", -6f, -3f, 0.4f, 0.4f);
			Scene.Item<DraggableGift>("Gift", -5f, -3f, 0.4f, 0.4f);
			Scene.Container("Box", -9f, -3f, 1f, 0.5f);
			Scene.Item("Cup", 7f, -3f, 0.4f, 0.4f);
			Scene.Item("Coat", 1f, -3f, 0.4f, 0.4f).isHangable = true;
			Scene.Item("Flower", -1f, -3f, 0.2f, 0.4f).fitsInVase = true;
			Scene.Item("Saucer", 3f, -3f, 0.4f, 0.1f).gameObject.AddComponent<StackableSurface>();
			Scene.Item<DraggableMovieDisc>("Disc", 5f, -3f, 0.4f, 0.4f);
			Scene.Item<DraggableMoney>("Coin", 8f, -3f, 0.4f, 0.4f);
		});
		Takes(false, "Cup", "Counter");
		Takes(false, "Cup", "Cupboard");
		Takes(true, "Cup", "TrashCan", 0.9f);
		foreach (string name in new[] { "Hat", "Jar", "Gift", "Box", "Board", "Dog" }) {
			Takes(false, name, "TrashCan", 0.7f + GameObject.Find(name).GetComponent<GeneralItem>().ItemSize().y * 0.5f);
		}
		Takes(false, "Cup", "Hook");
		Takes(true, "Coat", "Hook");
		Takes(false, "Coat", "TakenHook");
		Takes(false, "Cup", "Vase", 0.9f);
		Takes(true, "Flower", "Vase", 0.9f);
		Takes(true, "Cup", "Plate", 0.4f);
		Takes(false, "Cup", "FullPlate", 0.4f);
		Takes(false, "Saucer", "Plate", 0.25f);
		Takes(false, "Cup", "Tray");
		Takes(false, "Cup", "TV");
		Takes(true, "Disc", "TV");
		Takes(false, "Cup", "Register", 0.7f);
		Takes(true, "Coin", "Register", 0.7f);

		Scene.Tap(GameObject.Find("Door").transform);
		Takes(true, "Cup", "Cupboard");
	}

	[Fact]
	public void TheFrontmostOfTheSurfacesUnderAnItemIsChosen() {
		Scene.Room(() => {
			Scene.Surface<TabletopSurface>("BackTable", null, 0f, 0f, 4f, 0.6f);
			Scene.Surface<TabletopSurface>("FrontTable", null, 1f, -0.5f, 4f, 0.6f);
			Scene.DrawnSurface<ShelfSurface>("Shelf", 0f, 0.1f, 2f, 0.1f, 3);
			Scene.Item("Cup", -3f, -2.9f, 0.4f, 0.4f);
		});
		Takes(true, "Cup", "FrontTable", 0.4f);
		Takes(true, "Cup", "BackTable", 0.3f);
		GameObject.Find("Shelf").GetComponent<SpriteRenderer>().sortingOrder = 8000;
		Takes(true, "Cup", "Shelf", 0.21f);
	}

	[Fact]
	public void SlopedFloorKeepsTheItemInsideItsSlantedSides() {
		FloorSurface slope = null;
		DraggableItem cup = null;
		Scene.Room(() => {
			GameObject go = new GameObject("SlopedFloor");
			go.transform.parent = GameObject.Find("Surfaces").transform;
			go.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-3f, -2.5f), new Vector2(3f, -2.5f), new Vector2(2f, -0.5f), new Vector2(-2f, -0.5f) };
			slope = go.AddComponent<FloorSurface>();
			cup = Scene.Item("Cup", 4f, -2.9f, 0.4f, 0.4f);
		});
		Scene.Drag(cup, 2.3f, -0.6f);
		Assert.Same(slope.transform, cup.transform.parent);
		Assert.Equal(3f - (cup.GetBottomPos() + 2.5f) / 2f, cup.transform.position.x + 0.2f, 2);
		Scene.Drag(cup, -3.2f, -2f);
		Assert.Same(slope.transform, cup.transform.parent);
		Assert.Equal(-3f + (cup.GetBottomPos() + 2.5f) / 2f, cup.transform.position.x - 0.2f, 2);
	}
}
