using UnityEngine;
using Xunit;

// Drinking at a mouth, pouring, refilling under a tap, pop cans and jars.
public class DrinkTests {
	static DraggableCharacter mia;

	// A room with Mia and the drinks build adds.
	static void Kitchen(System.Action build) {
		Scene.Room(() => {
			Scene.Kitchen();
			mia = Scene.Character("Mia", -2f, -3.5f);
			build();
		});
	}

	// The held drink's top at Mia's mouth, the finger moving a little, ten frames a move.
	static void Sip(int moves) {
		Vector3 mouth = mia.transform.Find("Head").TransformPoint(new Vector3(0f, -0.25f, 0f));
		for (int i = 0; i < moves; i++) Scene.MoveTo(mouth - new Vector3(0.02f * (i % 2), 0.25f, 0f));
	}

	[Fact]
	public void ACupHeldAtAMouthIsDrunkAServingASecondUntilItIsEmpty() {
		DrinkContainerSurface cup = null;
		Kitchen(() => cup = Scene.Drink<DrinkContainerSurface>("Cup", 0f, -2.9f, 2, true));
		Scene.PickUp(cup.GetComponent<DraggableItem>());
		Sip(1);
		Assert.Equal(1, cup.numberOfDrinkServings);
		Assert.True(cup.liquid.activeSelf);
		Assert.Equal(new[] { "CharacterDrink" }, Scene.SoundsOn(mia.transform.Find("Head")));
		Sip(4);
		Assert.Equal(0, cup.numberOfDrinkServings);
		Assert.False(cup.liquid.activeSelf);
		Sip(4);
		Assert.Equal(0, cup.numberOfDrinkServings);
		Scene.LetGo();
	}

	[Fact]
	public void AJugPoursIntoAnEmptyCupButNotIntoAFullOne() {
		DrinkContainerSurface jug = null, empty = null, full = null;
		Kitchen(() => {
			jug = Scene.Drink<DrinkContainerSurface>("Jug", -4f, -2.9f, -1, false);
			jug.liquidColor = Color.yellow;
			empty = Scene.Drink<DrinkContainerSurface>("Cup", 0f, -2.9f, 0, true);
			full = Scene.Drink<DrinkContainerSurface>("Glass", 2f, -2.9f, 1, true);
		});
		Scene.PickUp(jug.GetComponent<DraggableItem>());
		Scene.MoveTo(full.transform.position + new Vector3(0f, 0.6f, 0f));
		Assert.Equal(1, full.numberOfDrinkServings);
		Assert.Equal(Color.red, full.liquid.GetComponent<SpriteRenderer>().color);
		Scene.MoveTo(empty.transform.position + new Vector3(0f, 0.6f, 0f));
		Assert.Equal(1, empty.numberOfDrinkServings);
		Assert.Equal(Color.yellow, empty.liquid.GetComponent<SpriteRenderer>().color);
		Assert.Equal(new[] { "pourDrink" }, Scene.SoundsOn(empty));
		Assert.Single(empty.GetComponentsInChildren<ParticleSystem>());
		Assert.InRange(jug.transform.eulerAngles.z, 1f, 45f);
		Scene.LetGo();
		Assert.Equal(0f, jug.transform.eulerAngles.z, 1);
	}

	[Fact]
	public void AnEmptyCupFillsUnderTheTapOnlyOnceTheTapIsOn() {
		DrinkContainerSurface cup = null, tap = null;
		Kitchen(() => {
			cup = Scene.Drink<DrinkContainerSurface>("Cup", 0f, -2.9f, 0, true);
			GameObject wall = new GameObject("Tap");
			wall.transform.position = new Vector3(-4f, 0f, 0f);
			wall.AddComponent<SpriteRenderer>().sprite = EngineHost.CreateSprite("Tap", 0.4f, 0.3f);
			wall.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.3f);
			wall.AddComponent<AnimatedSprite>();
			wall.AddComponent<TappableDoorItem>();
			tap = wall.AddComponent<DrinkContainerSurface>();
			tap.numberOfDrinkServings = -1;
			tap.needsToBeToggled = true;
			tap.noLiquidSprite = true;
			tap.liquidColor = Color.blue;
		});
		Scene.PickUp(cup.GetComponent<DraggableItem>());
		Scene.MoveTo(new Vector3(-4f, -0.4f, 0f));
		Assert.Equal(0, cup.numberOfDrinkServings);
		Scene.Tap(tap.transform.position, 2, 0.1f);
		Assert.True(tap.GetComponent<BaseToggleSprite>().hasBeenToggled);
		Scene.MoveTo(new Vector3(-4.05f, -0.4f, 0f));
		Assert.Equal(1, cup.numberOfDrinkServings);
		Assert.Equal(Color.blue, cup.liquid.GetComponent<SpriteRenderer>().color);
		Assert.Equal(-1, tap.numberOfDrinkServings);
		Scene.LetGo();
	}

	[Fact]
	public void APopCanLooksEmptyOnceItsLastServingIsDrunk() {
		DrinkContainerSurface can = null;
		Kitchen(() => {
			can = Scene.Drink<PopDrinkContainerSurface>("Pop", 0f, -2.9f, 2, false);
			can.noLiquidSprite = true;
			Scene.AddSprite(Scene.FoodAtlasHd, "Pop_Empty", 0.4f, 0.5f);
		});
		Scene.PickUp(can.GetComponent<DraggableItem>());
		Sip(1);
		Assert.Equal(1, can.numberOfDrinkServings);
		Assert.Equal("Pop", Scene.Shows(can));
		Sip(4);
		Assert.Equal(0, can.numberOfDrinkServings);
		Assert.Equal("Pop_Empty", Scene.Shows(can));
		Scene.LetGo();
	}

	[Fact]
	public void AJarStaysOutOfTheTrashAndFillsWithLakeWater() {
		DraggableJar jar = null;
		GameObject liquid = null;
		Scene.Room(() => {
			Scene.Lake();
			Scene.DrawnSurface<TrashCanSurface>("TrashCan", -4f, -2.4f, 0.8f, 0.8f, 7000);
			jar = Scene.Item<DraggableJar>("Jar", -6f, -2.9f, 0.4f, 0.5f);
			jar.gameObject.AddComponent<JarSurface>();
			liquid = Scene.Sprite(jar.transform, "Jar_Liquid", 0f, 0f, 0.4f, 0.4f).gameObject;
			liquid.SetActive(false);
		});
		Scene.Carry(jar, new Vector3(-4f, -1.6f, 0f));
		Assert.Equal("FloorSurfaceBottom", jar.transform.parent.name);
		Scene.Carry(jar, new Vector3(3f, -1.5f, 0f), 0.3f);
		Assert.True(jar.IsInTheWater());
		Assert.True(liquid.activeSelf);
		Assert.Equal(jar.GetComponent<JarSurface>().liquidColor, liquid.GetComponent<SpriteRenderer>().color);
	}
}
