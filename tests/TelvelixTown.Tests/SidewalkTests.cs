using System.Linq;
using UnityEngine;
using Xunit;

public class SidewalkTests {
	static GameObject Go(string name) {
		return GameObject.Find(name);
	}

	// A finger on the character's body, moved by (dx, dy).
	static void Move(string name, float dx, float dy) {
		Vector3 at = Go(name).transform.position + Vector3.up;
		Scene.Drag(at, at + new Vector3(dx, dy, 0f));
	}

	static void Larder(string level) {
		Scene.Trash(3.5f);
		Scene.Edible(level == "Restaurant" ? "Tortillas" : "Chicken", 1f, -1f);
	}

	[Fact]
	public void ACharacterOnTheSidewalkTakesWhatItHoldsAndWearsToTheNextRoom() {
		Scene.Town(Larder, "Anton", null, "Beric", "Beric_Hat");
		Scene.ChickenWrap();
		Scene.Visit("Restaurant");
		Move("Beric", 0f, 1.5f);
		Transform hand = Go("Character_Beric_ArmLeft").transform;
		Scene.Drag(Go("Tortillas").transform.position, hand.position + Vector3.down * 0.5f);
		Move("Beric", 0f, -1.5f);
		Assert.Equal("SidewalkSurface", Go("Beric").transform.parent.name);

		Scene.Leave("Park");
		Assert.Equal("SidewalkSurface", Go("Beric").transform.parent.name);
		Assert.Equal("Character_Beric_Head", Go("Beric_Hat").transform.parent.name);
		Assert.Equal("Character_Beric_ArmLeft", Go("Tortillas").transform.parent.name);
		SceneData restaurant = Scene.SavedRoom("Restaurant");
		Assert.Contains("Tortillas", restaurant.RemovedTravelObjectDatas.Select(t => t.UniqueID));
		Assert.Empty(restaurant.CharactersWithItemsInScene);

		// pulled into the park, the tortillas are combined there and thrown away: they go back to the restaurant
		Move("Beric", 0f, 1.5f);
		Scene.Drag(Go("Tortillas").transform.position, Go("Chicken").transform.position + Vector3.down * 0.3f);
		Scene.Drag(Go("ChickenWrap").transform.position, Go("Trash").transform.position);
		Assert.Null(Go("ChickenWrap"));
		Scene.Leave("Restaurant");
		Assert.NotNull(Go("Tortillas"));
		Scene.Leave("Park");
		Assert.NotNull(Go("Chicken"));
		Assert.Equal("FloorSurfaceBottom", Go("Beric").transform.parent.name);
	}

	static float Tile(int i) {
		return Go("Sidewalk").transform.GetChild(i + 1).position.x;
	}

	[Fact]
	public void SwipingACharacterScrollsTheStripAndATapLeavesItWhereItIs() {
		Scene.Town(null, "Anton", null, "Beric", null, "Bo", null);
		Scene.Visit("Restaurant");
		float[] before = { Go("Anton").transform.position.x, Go("Beric").transform.position.x, Go("Bo").transform.position.x, Tile(0) };
		Scene.Tap(Go("Beric").transform.position + Vector3.up);
		Assert.Equal(Vector3.one, Go("Beric").transform.localScale);
		Move("Anton", 2f, 0f);

		float[] after = { Go("Anton").transform.position.x, Go("Beric").transform.position.x, Go("Bo").transform.position.x, Tile(0) };
		for (int i = 0; i < 3; i++) Assert.Equal(before[i] + 2f, after[i], 2);
		// a tile 4 wide moved 2, or wrapped round to the other end
		Assert.Equal(2f, Mathf.Repeat(after[3] - before[3], 4f), 2);
		Assert.All(new[] { "Anton", "Beric", "Bo" }, name => Assert.True(Go(name).GetComponent<Character>().IsOnSidewalk));
	}

	[Fact]
	public void APulledUpCharacterLeavesTheRowAndOneDroppedOnTheSidewalkJoinsIt() {
		Scene.Town(level => Scene.Item("Cup", 2f, -1f, 0.4f, 0.5f), "Anton", null, "Beric", null);
		Scene.Visit("Restaurant");
		float first = Go("Anton").transform.position.x, sidewalk = Go("Anton").transform.position.y;
		Move("Anton", 1f, 2f);
		Assert.Equal("FloorSurfaceBottom", Go("Anton").transform.parent.name);
		Assert.False(Go("Anton").GetComponent<Character>().IsOnSidewalk);
		// the next one walks up into the free place
		Character beric = Go("Beric").GetComponent<Character>();
		Scene.Wait(1f);
		Assert.False(beric.IsWalking);
		Assert.Equal(first, beric.transform.position.x, 2);

		Move("Anton", 1f, -2f);
		Assert.Equal("SidewalkSurface", Go("Anton").transform.parent.name);
		Assert.True(Go("Anton").GetComponent<Character>().IsOnSidewalk);
		Scene.Wait(2f);
		Assert.Equal(sidewalk, Go("Anton").transform.position.y, 2);
		Assert.Equal(2.5f, Mathf.Abs(Go("Anton").transform.position.x - beric.transform.position.x), 2);
		// it takes characters only
		Scene.Drag(Go("Cup").transform.position, new Vector3(2f, -3.2f, 0f));
		Assert.Equal("FloorSurfaceBottom", Go("Cup").transform.parent.name);
	}

	[Fact]
	public void ThePickerAreaTilesTheSidewalkAndTheWallAndTheyTakeTheRoomsLight() {
		Scene.Town(level => Scene.Item("Lamp", 2f, -1f, 0.4f, 1f).gameObject.AddComponent<LightSource>());
		Scene.Visit("Restaurant");
		Transform sidewalk = Go("Sidewalk").transform, wall = Go("Wall").transform;
		SpriteRenderer[] tiles = sidewalk.GetComponentsInChildren<SpriteRenderer>(), walls = wall.GetComponentsInChildren<SpriteRenderer>().Where(r => r.name != "SidewalkButton").ToArray();
		Assert.Equal(0.5f - 4.155f + 0.7f, sidewalk.position.y, 3);
		Assert.Equal(new[] { "Sidewalk_1", "Sidewalk_2", "Sidewalk_3", "Sidewalk_1" }, tiles.Select(r => r.sprite.name));
		Assert.True(tiles.Min(r => r.transform.position.x) - 2f <= -5.12f && tiles.Max(r => r.transform.position.x) + 2f >= 5.12f);
		Assert.Equal(-6.69f - 2.5f - 0.04f, wall.position.y, 3);
		Assert.Equal(new[] { -3f, 3f }, walls.Select(r => r.transform.position.x));
		Transform button = Go("SidewalkButton").transform;
		Assert.Equal(new Vector2(10.24f / 2f - 1.3f, wall.position.y + 2.45f), (Vector2)button.position);

		Scene.Tap(Go("Lamp").transform.position);
		Color dark = LightManager.Instance.bgColor;
		Assert.NotEqual(Color.white, dark);
		Assert.All(tiles.Concat(walls), r => Assert.Equal(dark, r.color));
	}

	// Tiles kept as sprites at their own paths, under other names than the atlas's, are loaded from those paths.
	[Fact]
	public void TheSidewalkLoadsTilesKeptAtTheirOwnPaths() {
		Scene.Room(() => {
			string folder = "Graphics/Backgrounds/CharacterPicker_Backgrounds/Restaurant/hd/";
			for (int i = 1; i <= 3; i++) Scene.AddSprite(folder + "Sidewalk_" + i, "Tile_" + i, 4f, 1.4f);
			new GameObject("Sidewalk").AddComponent<Sidewalk>();
		});
		Assert.Equal(new[] { "Tile_1", "Tile_2", "Tile_3", "Tile_1" }, Go("Sidewalk").GetComponentsInChildren<SpriteRenderer>().Select(r => r.sprite.name));
	}
}
