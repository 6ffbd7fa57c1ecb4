using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests {
	static readonly string[] Scenes = { "Park", "Restaurant", "FamilyHome", "HavannasRoom", "PoliceStation", "Store", "ParkWithLake" };

	static GameObject Go(string name) {
		return GameObject.Find(name);
	}

	static void Near(Vector3 expected, Vector3 actual) {
		Assert.Equal(expected.x, actual.x, 2);
		Assert.Equal(expected.y, actual.y, 2);
	}

	static void Diner(string level) {
		if (level != "Restaurant") return;
		Scene.Surface<TabletopSurface>("Table", null, 3f, 0f, 3f, 0.4f);
		Scene.Item("Cup", 3f, 0.8f, 0.4f, 0.5f);
		Scene.Item("Apple", -3f, 1f, 0.4f, 0.4f);
	}

	[Fact]
	public void FirstRunMakesTheTownAndPutsTheTravellersOnTheSidewalk() {
		Scene.Town(Diner, "Anton", null, "Beric", "Beric_Hat");
		Scene.Visit("Restaurant");

		PersistentData saved = Scene.Saved();
		Assert.True(saved.HasBeenInitialized);
		Assert.Equal(Scenes, saved.SceneDatas.Select(s => s.SceneName));
		Assert.Equal(new[] { "Apple", "Cup" }, Scene.SavedRoom("Restaurant").DraggableObjectsInScene.Select(t => t.UniqueID).OrderBy(id => id));
		Assert.Equal(24 + 13, saved.ObjectsOnSidewalk.Count);
		foreach (string name in new[] { "Anton", "Beric" }) {
			Assert.Equal("SidewalkSurface", Go(name).transform.parent.name);
			Assert.True(Go(name).GetComponent<Character>().IsOnSidewalk);
		}
		Assert.Equal("Character_Beric_Head", Go("Beric_Hat").transform.parent.name);
		Assert.Contains(Go("Beric_Hat"), Go("Beric").GetComponent<Character>().Hats);
	}

	[Fact]
	public void LooseItemsSettleOntoTheSurfaceBelowAndTinyOnesGrowToAFingertip() {
		TabletopSurface table = null;
		Scene.Room(() => {
			table = Scene.Surface<TabletopSurface>("Table", null, 3f, 0f, 3f, 0.4f);
			Scene.Item("Cup", 3f, 1.5f, 0.4f, 0.5f);
			Scene.Item("Apple", -3f, 1f, 0.4f, 0.4f);
			Scene.Item("Pea", -1f, 2f, 0.1f, 0.1f);
		});
		Assert.Same(table.transform, Go("Cup").transform.parent);
		Assert.Equal(table.TopEdge(), Go("Cup").GetComponent<DraggableItem>().GetBottomPos(), 2);
		Assert.Equal("FloorSurfaceBottom", Go("Apple").transform.parent.name);
		Assert.Equal("FloorSurfaceBottom", Go("Pea").transform.parent.name);
		// 0.3 inch at 132 dpi, 100 pixels a unit
		Assert.Equal(0.396f, Go("Pea").GetComponent<BoxCollider2D>().size.x, 3);
	}

	static void Kitchen(string level) {
		if (level != "Restaurant") return;
		Scene.Surface<TabletopSurface>("Table", null, 3f, 0f, 3f, 0.4f);
		Scene.Item("Cup", -3f, -1f, 0.4f, 0.5f);
		Scene.Item("Steak", -4f, -1f, 0.6f, 0.3f);
		Scene.Item("Soda", -2f, -1f, 0.3f, 0.6f).gameObject.AddComponent<DrinkContainerSurface>().numberOfDrinkServings = 3;
		Scene.Item<DraggableGift>("Gift", 0f, -1f, 0.6f, 0.6f);
		Scene.Item("Lamp", 1f, -1f, 0.4f, 1f).gameObject.AddComponent<FadableLightSource>().lightBackground = false;
		TappableDoorItem fridge = Scene.Fixture<TappableDoorItem>("Fridge", -4.5f, 1.5f, 1.5f, 2.5f);
		fridge.gameObject.AddComponent<AnimatedSprite>();
		fridge.openColliderSize = new Vector2(0.5f, 2.5f);
		Scene.Fixture<BlinkingTappableLamp>("BrokenLamp", 4.5f, 2.5f, 0.6f, 0.6f).gameObject.AddComponent<LightSource>().lightBackground = false;
	}

	static void PullUp(string name) {
		Vector3 at = Go(name).transform.position + Vector3.up;
		Scene.Drag(at, at + Vector3.up * 1.5f);
	}

	[Fact]
	public void LeavingSavesEveryFieldAndComingBackRestoresIt() {
		Scene.Town(Kitchen, "Anton", null, "Beric", null);
		Scene.Visit("Restaurant");
		Scene.Drag(Go("Cup").transform.position, new Vector3(3f, 0.6f, 0f));
		Scene.Tap(Go("Fridge").transform.position);
		Scene.Tap(Go("BrokenLamp").transform.position);
		PullUp("Anton");
		PullUp("Beric");
		Go("Anton").GetComponent<Character>().isSleeping = true;
		Go("Beric").GetComponent<Character>().isSittingDown = true;
		Go("Steak").GetComponent<GeneralItem>().isCooked = true;
		DrinkContainerSurface soda = Go("Soda").GetComponent<DrinkContainerSurface>();
		soda.numberOfDrinkServings = 1;
		soda.liquidColor = Color.red;
		Go("Gift").GetComponent<DraggableGift>().hasBeenUnwrapped = true;
		Scene.Drag(new Vector3(2f, 2f, 0f), new Vector3(0f, 2f, 0f));
		float cameraX = Camera.main.transform.position.x;
		Vector3 cup = Go("Cup").transform.position;
		Vector3 anton = Go("Anton").transform.position;
		// the lamp is still fading out when the room is left: its target is saved
		Scene.Tap(Go("Lamp").transform.position, 1, 0.1f);
		Assert.NotEqual(0f, Go("Lamp").GetComponent<LightSource>().currentBrightness);

		Scene.Leave("Park");
		Scene.Leave("Restaurant");

		Assert.Equal(cameraX, Camera.main.transform.position.x);
		Assert.Equal("Table", Go("Cup").transform.parent.name);
		Near(cup, Go("Cup").transform.position);
		Assert.Equal(0f, Go("Lamp").GetComponent<LightSource>().currentBrightness);
		Assert.True(Go("Fridge").GetComponent<AnimatedSprite>().hasBeenToggled);
		Assert.True(Go("Fridge").GetComponent<TappableDoorItem>().isOpen);
		Assert.Equal(new Vector2(0.5f, 2.5f), Go("Fridge").GetComponent<BoxCollider2D>().size);
		Assert.True(Go("BrokenLamp").GetComponent<BlinkingTappableLamp>().hasBeenFixed);
		Assert.True(Go("Steak").GetComponent<GeneralItem>().isCooked);
		Assert.Equal(1, Go("Soda").GetComponent<DrinkContainerSurface>().numberOfDrinkServings);
		Assert.Equal(Color.red, Go("Soda").GetComponent<DrinkContainerSurface>().liquidColor);
		// an opened gift's wrapping is gone
		Assert.Null(Go("Gift"));
		Assert.Equal("FloorSurfaceBottom", Go("Anton").transform.parent.name);
		Near(anton, Go("Anton").transform.position);
		Assert.True(Go("Anton").GetComponent<Character>().isSleeping);
		Assert.Equal(90f, Go("Anton").transform.eulerAngles.z, 1);
		Assert.True(Go("Beric").GetComponent<Character>().isSittingDown);
	}

	[Fact]
	public void QuittingSavesTheRoom() {
		Scene.Town(Diner);
		Scene.Visit("Restaurant");
		Scene.Drag(Go("Apple").transform.position, new Vector3(2.5f, 0.6f, 0f));
		EngineHost.Quit();

		Scene.Visit("Restaurant");
		Assert.Equal("Table", Go("Apple").transform.parent.name);
	}

	// The shipped save: Restaurant seen from x = 2 without its apple, and only Anton on the sidewalk.
	static PersistentData Original() {
		PersistentData original = new PersistentData { HasBeenInitialized = true };
		foreach (string name in Scenes) original.SceneDatas.Add(new SceneData { SceneName = name });
		original.SceneDatas[1].SceneHasBeenInitialized = true;
		original.SceneDatas[1].CameraPosition = 2f;
		original.SceneDatas[1].RemovedTravelObjectDatas.Add(new TravelObjectData { UniqueID = "Apple" });
		original.ObjectsOnSidewalk.Add(new TravelObjectData { Name = "Anton", UniqueID = "Character_Anton", PrefabPath = "Prefabs/Characters/Anton", Parent = "SidewalkSurface" });
		return original;
	}

	[Theory]
	[InlineData(null)]
	[InlineData("version 7")]
	[InlineData("<PersistentData VersionNumber=")]
	public void WithoutAGoodSaveTheTownStartsFromTheOriginalSave(string file) {
		Scene.Town(Diner, "Anton", null, "Beric", null);
		Scene.Original(Original());
		if (file == "version 7") new PersistentData { VersionNumber = 7f }.Save(Scene.SaveFile);
		else if (file != null) File.WriteAllText(Scene.SaveFile, file);
		Scene.Visit("Restaurant");

		Assert.Equal(2f, Camera.main.transform.position.x);
		Assert.Null(Go("Apple"));
		Assert.NotNull(Go("Anton"));
		Assert.Null(Go("Beric"));
	}

	[Fact]
	public void ASaveThatFailsToLoadIsClearedAndTheRoomReloaded() {
		Scene.Town(Diner, "Anton", null);
		Scene.Visit("Restaurant");
		Scene.Drag(Go("Apple").transform.position, new Vector3(2.5f, 0.6f, 0f));
		Scene.Leave("Park");
		PersistentData saved = Scene.Saved();
		saved.SceneDatas[1].DraggableObjectsInScene.Find(t => t.UniqueID == "Apple").CombinedFrom.Add("Tortillas");
		saved.Save(Scene.SaveFile);

		Scene.Visit("Restaurant");
		Assert.Equal("FloorSurfaceBottom", Go("Apple").transform.parent.name);
		Assert.Single(Object.FindObjectsOfType<TravelObjectsHandler>());
		Assert.Empty(Scene.SavedRoom("Restaurant").DraggableObjectsInScene.Find(t => t.UniqueID == "Apple").CombinedFrom);
	}

	// A room's first visit saves all that its characters hold, also past an item the save lists as thrown away.
	[Fact]
	public void AFirstVisitSavesEveryItemACharacterHolds() {
		Scene.Town(level => {
			if (level != "Restaurant") return;
			Transform waiter = Scene.Character("Waiter", 2f, -1.2f).transform;
			Scene.Item("Pen", 1.4f, -0.4f, 0.2f, 0.2f, waiter.Find("ArmLeft"));
			Scene.Item("Cup", 2.6f, -0.4f, 0.2f, 0.2f, waiter.Find("ArmRight"));
		});
		PersistentData original = new PersistentData { HasBeenInitialized = true };
		foreach (string name in Scenes) original.SceneDatas.Add(new SceneData { SceneName = name });
		original.SceneDatas[1].RemovedTravelObjectDatas.Add(new TravelObjectData { UniqueID = "Pen" });
		Scene.Original(original);
		Scene.Visit("Restaurant");

		Assert.Equal(new[] { "Cup", "Waiter" }, Scene.SavedRoom("Restaurant").CharactersWithItemsInScene.Select(t => t.UniqueID).OrderBy(id => id));
	}

	static void Cafe(string level) {
		Scene.Trash(3.5f);
		if (level != "Restaurant") return;
		Scene.Edible("Tortillas", -2f, -1f);
		Scene.Edible("Chicken", 0f, -1f);
		Scene.Item("Cup", 1.5f, -1f, 0.4f, 0.5f);
		Scene.Item<DraggableGift>("Gift", 2.5f, -1f, 0.6f, 0.6f);
	}

	[Fact]
	public void CombinedFoodStaysAndThrowingItAwayBringsBackItsIngredients() {
		Scene.Town(Cafe);
		Scene.ChickenWrap();
		Scene.Visit("Restaurant");
		Scene.Drag(Go("Chicken").transform.position, Go("Tortillas").transform.position + Vector3.down * 0.3f);
		Scene.Leave("Park");
		Scene.Leave("Restaurant");

		Assert.Null(Go("Tortillas"));
		Assert.Null(Go("Chicken"));
		TravelObjectData wrap = Scene.SavedRoom("Restaurant").AddedTravelObjectDatas.Single();
		Assert.Equal(new[] { "Prefabs/Food/ChickenWrap", "Graphics/Food/Items_SUFFIX/Food_1", "Restaurant" }, new[] { wrap.PrefabPath, wrap.TexturePath, wrap.OriginalScene });
		Assert.Equal(new[] { "Tortillas", "Restaurant", "Chicken", "Restaurant" }, wrap.CombinedFrom);
		Assert.Equal("FloorSurfaceBottom", Go("ChickenWrap").transform.parent.name);

		Scene.Drag(Go("ChickenWrap").transform.position, Go("Trash").transform.position);
		Scene.Leave("Park");
		Scene.Leave("Restaurant");
		Assert.Null(Go("ChickenWrap"));
		Assert.NotNull(Go("Tortillas"));
		Assert.NotNull(Go("Chicken"));
	}

	[Fact]
	public void AGiftWrappedInPlayIsThereAfterAReloadWithItsPresentInside() {
		Scene.Town(level => {
			Scene.Surface<GiftTableSurface>("GiftTable", null, -3f, 0f, 3f, 0.4f);
			Scene.Item("Cup", 2f, -1f, 0.4f, 0.5f);
		});
		foreach (string present in new[] { "Present_Yellow", "Present_PolkaDot", "Present_Green" }) {
			EngineHost.CreatePrefab("Prefabs/Store/Items/" + present, go => {
				go.AddComponent<SpriteRenderer>().sprite = EngineHost.CreateSprite(present, 0.6f, 0.6f);
				go.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
				go.AddComponent<DraggableGift>();
			});
		}
		EngineHost.CreatePrefab("Prefabs/Effects/FoodTransformParticles", go => go.AddComponent<ParticleSystem>());
		Scene.Visit("Restaurant");
		Scene.Drag(Go("Cup").transform.position, new Vector3(-3f, 0.3f, 0f));
		DraggableGift gift = Object.FindObjectOfType<DraggableGift>();
		Assert.Same(gift.transform, Go("Cup").transform.parent);
		Scene.Leave("Park");
		Scene.Leave("Restaurant");

		gift = Object.FindObjectOfType<DraggableGift>();
		Assert.Equal("GiftTable", gift.transform.parent.name);
		Assert.Same(gift.transform, Go("Cup").transform.parent);
		Assert.False(Go("Cup").GetComponent<SpriteRenderer>().enabled);
	}

	[Fact]
	public void AThrownAwayItemComesBackToItsPlaceButAnOpenedGiftDoesNot() {
		Scene.Town(Cafe);
		Scene.AddSprite("Graphics/Store/Items_hd/Items_4", "Gift_Open", 0.6f, 0.3f);
		Scene.Visit("Restaurant");
		Vector3 cup = Go("Cup").transform.position;
		Scene.Tap(Go("Gift").transform.position);
		Scene.Drag(Go("Gift").transform.position, Go("Trash").transform.position);
		Scene.Drag(cup, Go("Trash").transform.position);
		Assert.Null(Go("Cup"));
		Scene.Leave("Park");
		Scene.Leave("Restaurant");

		Near(cup, Go("Cup").transform.position);
		Assert.Null(Go("Gift"));
		Assert.Equal(new[] { "Gift" }, Scene.SavedRoom("Restaurant").RemovedTravelObjectDatas.Select(t => t.UniqueID));
	}
}
