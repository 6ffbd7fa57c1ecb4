using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Combining by recipe, frying, StateChange sprites and the coffee maker.
public class FoodTests {
	static TabletopSurface table;

	// A room with a counter (a table at y 0.2) and what the kitchen loads.
	static void Counter(System.Action build) {
		Scene.Room(() => {
			Scene.Kitchen("ChickenWrap@Food_1", "FishSushi@Food_1");
			table = Scene.Surface<TabletopSurface>("Table", null, 2f, 0f, 6f, 0.4f);
			build();
		});
	}

	static string[] CombinedFrom(Component item) {
		return item.GetComponent<DraggableItemData>().combinedFrom.Select(l => string.Join(",", l)).ToArray();
	}

	[Fact]
	public void DroppingChickenOnTortillasMakesAChickenWrap() {
		DraggableItem tortillas = null, chicken = null;
		Counter(() => {
			tortillas = Scene.Food("Tortillas", 2f, 0.4f);
			chicken = Scene.Food("Chicken", -3f, -2.9f);
		});
		Vector3 at = tortillas.transform.position;
		Scene.Carry(chicken, at, 0.5f);

		DraggableItem wrap = Scene.Made("ChickenWrap");
		Assert.Equal("ChickenWrap", Scene.Shows(wrap));
		Assert.Same(table.transform, wrap.transform.parent);
		Assert.Equal(at.x, wrap.transform.position.x, 2);
		Assert.Equal(new[] { "Tortillas@2,Restaurant", "Chicken@-3,Restaurant" }, CombinedFrom(wrap));
		Assert.False(chicken.gameObject.activeSelf || tortillas.gameObject.activeSelf);
		Assert.Equal(new[] { "makeFood", "puff" }, Scene.SoundsOn(wrap).OrderBy(n => n));
		Assert.Single(wrap.GetComponentsInChildren<ParticleSystem>());
		Scene.Wait(1.5f);
		Assert.True(chicken == null && tortillas == null);
	}

	[Theory]
	[InlineData("Tortillas", "Chicken", null, "ChickenWrap")]
	[InlineData("Fish", "Rice", null, "FishSushi")]
	[InlineData("Chicken", "Tortillas", "Pan", "ChickenWrap")]
	[InlineData("Chicken", "Chicken", null, null)]
	[InlineData("Chicken", "Rice", null, null)]
	[InlineData("Chicken", "Tortillas", "Board", null)]
	public void FoodCombinesByRecipeEitherWayRoundWhereItCanBeCooked(string dragged, string resting, string holder, string result) {
		DraggableItem drag = null, rest = null;
		Counter(() => {
			Transform under = holder == null ? null : Scene.Pan(holder, 2f, 0.35f, holder == "Pan").transform;
			rest = Scene.Food(resting, 2f, 0.45f, 0.8f, 0.4f, under);
			drag = Scene.Food(dragged, -3f, -2.9f);
		});
		Scene.Carry(drag, rest.transform.position, 0.5f);

		Assert.Equal(result == null, Scene.Made(result ?? dragged + resting) == null);
		Assert.Equal(result == null, drag.gameObject.activeSelf && rest.gameObject.activeSelf);
	}

	[Fact]
	public void AnIngredientMadeByCombiningHandsOnWhatItWasMadeFrom() {
		DraggableItem tortillas = null, chicken = null;
		Counter(() => {
			tortillas = Scene.Food("Tortillas", 2f, 0.4f);
			tortillas.GetComponent<DraggableItemData>().combinedFrom.Add(new List<string> { "Flour", "Store" });
			tortillas.GetComponent<DraggableItemData>().combinedFrom.Add(new List<string> { "Water", "Park" });
			chicken = Scene.Food("Chicken", -3f, -2.9f);
		});
		Scene.Carry(chicken, tortillas.transform.position, 0.5f);

		Assert.Equal(new[] { "Flour,Store", "Water,Park", "Chicken@-3,Restaurant" }, CombinedFrom(Scene.Made("ChickenWrap")));
	}

	[Fact]
	public void FoodPutInAPanIsFried() {
		ContainerSurface pan = null;
		DraggableItem chicken = null, egg = null;
		Counter(() => {
			pan = Scene.Pan("Pan", 2f, 0.35f, true);
			chicken = Scene.Food("Chicken", -3f, -2.9f);
			egg = Scene.Food("Egg_White", -5f, -2.9f, 0.4f, 0.5f);
		});
		Scene.Carry(chicken, pan.transform.position + new Vector3(-0.3f, 0.3f, 0f));
		Scene.Carry(egg, pan.transform.position + new Vector3(0.3f, 0.3f, 0f));

		Assert.Equal(new[] { "ChickenFried", "EggFried" }, new[] { Scene.Shows(chicken), Scene.Shows(egg) });
		Assert.True(chicken.isCooked && egg.isCooked);
		Assert.Same(pan.transform, egg.transform.parent);
		Assert.Equal(new Vector2(0.79f, 0.15f), egg.GetComponent<BoxCollider2D>().size);
	}

	[Fact]
	public void AnEggIsLoweredIntoThePanOnlyWhenItIsFirstCooked() {
		DraggableItem raw = null, cooked = null;
		Counter(() => {
			Transform pan = Scene.Pan("Pan", 2f, 0.35f, true).transform;
			raw = Scene.Food("Egg_Brown", 1.6f, 0.6f, 0.4f, 0.5f, pan);
			cooked = Scene.Food("Egg_White", 2.4f, 0.6f, 0.4f, 0.5f, pan);
			cooked.isCooked = true;
		});

		Assert.Equal(new[] { "EggFried", "EggFried" }, new[] { Scene.Shows(raw), Scene.Shows(cooked) });
		Assert.Equal(cooked.transform.localPosition.y - 0.2f, raw.transform.localPosition.y, 3);
	}

	[Fact]
	public void ABowlShowsItsDraggedHeldAndRestingSprites() {
		DraggableItem bowl = null;
		Counter(() => {
			foreach (string state in new[] { "Bowl_Dragged", "Bowl_Held" }) Scene.AddSprite(Scene.FoodAtlasHd, state, 0.6f, 0.5f);
			bowl = Scene.Loaded(Scene.Item("Bowl", -5f, -2.9f, 0.6f, 0.3f), 0.6f, 0.3f);
			StateChange change = bowl.gameObject.AddComponent<StateChange>();
			change.draggedStateSpriteName = "Bowl_Dragged";
			change.characterStateSpriteName = "Bowl_Held";
			Scene.Character("Mia", -2f, -3.5f);
		});
		Scene.PickUp(bowl);
		Assert.Equal("Bowl_Dragged", Scene.Shows(bowl));
		Scene.MoveTo(new Vector3(-2.6f, -2.7f, 0f));
		Scene.LetGo();
		Assert.Equal("ArmLeft", bowl.transform.parent.name);
		Assert.Equal("Bowl_Held", Scene.Shows(bowl));
		Scene.Carry(bowl, new Vector3(3f, 0.5f, 0f));
		Assert.Same(table.transform, bowl.transform.parent);
		Assert.Equal("Bowl", Scene.Shows(bowl));
	}

	[Fact]
	public void TheCoffeeMakerHumsWhileThePotStandsOnIt() {
		HeatSurface maker = null;
		DraggableItem pot = null, cup = null;
		Counter(() => {
			maker = Scene.Surface<HeatSurface>("CoffeeMaker", null, -5f, 1.5f, 1.2f, 0.3f);
			pot = Scene.Item<DraggableCoffeePot>("CoffeePot", -6f, -2.9f, 0.5f, 0.6f);
			cup = Scene.Item("Cup", -4f, -2.9f, 0.4f, 0.5f);
		});
		Scene.Carry(cup, maker.transform.position + new Vector3(0.3f, 0.5f, 0f));
		Assert.Empty(Scene.SoundsOn(maker));
		Scene.Carry(pot, maker.transform.position + new Vector3(-0.3f, 0.5f, 0f));
		Assert.Same(maker.transform, pot.transform.parent);
		Assert.Equal(new[] { "coffeeMaker" }, Scene.SoundsOn(maker));
		Scene.PickUp(pot);
		Assert.Empty(Scene.SoundsOn(maker));
		Scene.LetGo();
	}
}
