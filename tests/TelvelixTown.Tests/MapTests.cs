using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests {
	static GameObject Go(string name) {
		return GameObject.Find(name);
	}

	// A finger down and up on one screen point, while the camera may move.
	static void Tap(Vector3 at, float settle) {
		Vector2 point = Scene.ScreenPoint(at);
		EngineHost.TouchDown(1, point);
		EngineHost.Step();
		EngineHost.TouchUp(1, point);
		Scene.Wait(settle);
	}

	[Fact]
	public void TappingALocationSquashesItZoomsInAndLoadsTheRoom() {
		Scene.Town(null);
		Scene.MapLevel();
		PlayerPrefs.SetInt("hide_reset_first_time", 1);
		Scene.Visit("Map");
		// the first visit's pan from above is over
		Scene.Wait(30f);
		Transform restaurant = Go("Restaurant").transform;
		AudioSource music = Go("MapMusic").GetComponent<AudioSource>();
		float volume = music.volume;

		EngineHost.TouchDown(1, Scene.ScreenPoint(restaurant.position));
		EngineHost.Step();
		EngineHost.Step();
		Assert.True(restaurant.localScale.y < 1f);
		Tap(restaurant.position, 1.2f);
		Assert.Equal(Vector3.one, restaurant.localScale);
		Assert.True(Go("Restaurant_Door").GetComponent<AnimatedSprite>().hasBeenToggled);
		Assert.False(Camera.main.GetComponent<ShakyCamera>().enabled);
		// on its way into the building
		Assert.True(Camera.main.transform.position.z > -10f && Camera.main.transform.position.x < -0.2f);
		Assert.True(music.volume < volume);
		Assert.Null(Go("ResetButton"));

		Scene.Wait(3f);
		Assert.Equal("Restaurant", Application.loadedLevelName);
	}

	[Fact]
	public void TheMapPansDownOnTheFirstVisitAndZoomsOutOnReturnFromARoom() {
		Scene.Town(null);
		Scene.MapLevel();
		Scene.Visit("Map");
		Assert.True(Camera.main.transform.position.y > 5f);

		Scene.Visit("Restaurant");
		Scene.Leave("Map");
		Assert.True(Map.willZoomOut);
		Assert.Equal(0f, Camera.main.transform.position.y, 3);
		Assert.True(Camera.main.transform.position.z > -9.5f);
		Scene.Wait(10f);
		Assert.Equal(-10f, Camera.main.transform.position.z, 1);
		Assert.True(Camera.main.GetComponent<ShakyCamera>().enabled);
	}

	[Fact]
	public void TheStartScreenParadesTheCharactersAndThePlayButtonOpensTheMap() {
		Scene.Reset();
		Scene.StartScreen(7);
		Scene.MapLevel();
		Scene.Visit("StartScreen");
		Character[] walkers = Object.FindObjectsOfType<Character>();
		Assert.Equal(new[] { 10, 20, 30, 40, 50, 60, 70 }, walkers.Select(c => c.draggableCharacter.GetSortingOrder()).OrderBy(o => o));
		Assert.All(walkers, c => Assert.True(c.IsWalking && c.GetComponentInChildren<FollowLimb>().isOnStartMenu));
		Assert.All(walkers, c => Assert.Equal(-5.95f, c.transform.position.y, 2));
		Character last = walkers.OrderBy(c => c.transform.position.x).Last();
		Scene.Wait(1f);
		// the first to arrive waits at the left edge, each shadow under its walker
		Assert.False(last.IsWalking);
		Assert.Equal(-9.12f, last.transform.localPosition.x, 2);
		Assert.Equal(last.transform.position.x, Go("Shadow " + last.name).transform.position.x, 3);
		// every 2.5 to 3 s the next one sets out from there
		Scene.Wait(2.2f);
		Assert.Contains(walkers, c => c.IsWalking && c.transform.localPosition.x < -4f);

		Scene.Tap(Go("PlayButton").transform.position);
		Assert.Equal("Map", Application.loadedLevelName);
	}

	[Fact]
	public void TheIntroLoadsTheStartScreen() {
		Scene.Reset();
		Scene.Intro();
		Scene.StartScreen(6);
		Scene.Visit("Intro");
		Assert.Equal("Intro", Application.loadedLevelName);
		Scene.Wait(0.2f);
		Assert.Equal("StartScreen", Application.loadedLevelName);
	}

	[Fact]
	public void TheResetButtonIsHiddenAtFirstThenATapSpinsItAndResetsTheTown() {
		Scene.Town(level => Scene.Item("Apple", -3f, 1f, 0.4f, 0.4f));
		Scene.MapLevel();
		Scene.Visit("Restaurant");
		Scene.Drag(Go("Apple").transform.position, new Vector3(2f, 1f, 0f));
		Scene.Leave("Map");
		Assert.Null(Go("ResetButton"));

		Scene.Visit("Map");
		Transform reset = Go("ResetButton").transform;
		Tap(reset.position, 0.5f);
		Assert.NotEqual(0f, reset.eulerAngles.z, 0);
		Scene.Wait(1f);
		Assert.Equal(0f, Mathf.DeltaAngle(0f, reset.eulerAngles.z), 1);
		Assert.Empty(Scene.Saved().SceneDatas);
		// a second tap within 3 s does nothing, a later one spins it again
		Tap(reset.position, 0.5f);
		Assert.Equal(0f, Mathf.DeltaAngle(0f, reset.eulerAngles.z), 1);
		Scene.Wait(1.5f);
		Tap(reset.position, 0.5f);
		Assert.NotEqual(0f, reset.eulerAngles.z, 0);

		Scene.Visit("Restaurant");
		Assert.Equal(-3f, Go("Apple").transform.position.x, 2);
	}
}
