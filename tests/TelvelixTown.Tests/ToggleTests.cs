using UnityEngine;
using Xunit;

public class ToggleTests {
	static string Frame(Component c) {
		return c.GetComponent<SpriteRenderer>().sprite.name;
	}

	[Fact]
	public void DiscsPlayOnTheTvWhichTogglesOnAndOff() {
		TVSurface tv = null;
		DraggableMovieDisc cartoon = null, nature = null;
		Scene.Room(() => {
			Scene.AddClip("lampButton");
			tv = Scene.TV(2f, "Cartoon", "Nature");
			cartoon = Scene.Item<DraggableMovieDisc>("Cartoon", -2f, -2.9f, 0.5f, 0.1f);
			cartoon.movieName = "Cartoon";
			nature = Scene.Item<DraggableMovieDisc>("Nature", -4f, -2.9f, 0.5f, 0.1f);
			nature.movieName = "Nature";
		});
		ToggleTV toggle = tv.GetComponent<ToggleTV>();
		LightSource light = tv.GetComponent<LightSource>();
		SpriteRenderer screen = tv.transform.Find("Screen").GetComponent<SpriteRenderer>();
		Assert.False(screen.enabled);

		Scene.Tap(tv);	// no disc: static
		Assert.True(toggle.hasBeenToggled);
		Assert.StartsWith("static", screen.material.mainTexture.name);
		Scene.Tap(tv);
		Assert.False(toggle.hasBeenToggled);
		Assert.False(screen.enabled);

		Scene.Drag(cartoon, tv.transform.position.x, tv.transform.position.y);
		Assert.True(toggle.hasBeenToggled);
		Assert.True(light.isLit());
		Assert.Same(tv.transform, cartoon.transform.parent);
		Assert.False(cartoon.GetComponent<SpriteRenderer>().enabled);
		Assert.Same(cartoon, tv.currentMovie);
		Assert.Equal("Cartoon", tv.audio.clip.name);
		Assert.True(tv.audio.isPlaying && tv.audio.loop);
		string frame = screen.material.mainTexture.name;
		Assert.StartsWith("Cartoon", frame);
		Scene.Wait(0.1f);
		Assert.NotEqual(frame, screen.material.mainTexture.name);

		Scene.Drag(nature, tv.transform.position.x, tv.transform.position.y);
		Assert.Same(tv.discStackSurface.transform, cartoon.transform.parent);
		Assert.Contains(cartoon, tv.discStackSurface.ItemsOnSurface.ToArray());
		Assert.True(cartoon.GetComponent<SpriteRenderer>().enabled && cartoon.GetComponent<BoxCollider2D>().enabled);
		Assert.Same(nature, tv.currentMovie);
		Assert.Equal("Nature", tv.audio.clip.name);
		Assert.StartsWith("Nature", screen.material.mainTexture.name);

		Scene.Tap(tv);
		Assert.False(toggle.hasBeenToggled);
		Assert.False(tv.audio.isPlaying);
		Assert.False(screen.enabled);
		Assert.True(nature.GetComponent<SpriteRenderer>().enabled);

		Scene.Tap(tv);
		Assert.True(toggle.hasBeenToggled);
		Assert.True(tv.audio.isPlaying);
		Assert.Equal("Nature", tv.audio.clip.name);
		Assert.Same(tv.transform, nature.transform.parent);
		Assert.False(nature.GetComponent<SpriteRenderer>().enabled);
		Assert.DoesNotContain(nature, tv.discStackSurface.ItemsOnSurface.ToArray());
	}

	[Fact]
	public void RadioPlaysWhileOnAndIsMuffledInTheLake() {
		ToggleRadio radio = null;
		Scene.Room(() => {
			Scene.Lake();
			Scene.AddClip("radioSong", 5f);
			radio = Scene.Item("Radio", -3f, -2.3f, 0.6f, 0.5f).gameObject.AddComponent<ToggleRadio>();
			radio.musicName = "radioSong";
		});
		Scene.Tap(radio);
		Assert.True(radio.hasBeenToggled);
		AudioSource music = Scene.PlayingSource("radioSong");
		Assert.Same(radio.transform, music.transform.parent);
		Assert.True(music.loop);
		Assert.Equal(1f, music.volume);

		Scene.DropAt(radio.GetComponent<DraggableItem>(), 2f, -1.5f);
		Assert.True(radio.GetComponent<DraggableItem>().IsInTheWater());
		Assert.True(music.isPlaying && music.volume < 1f && music.pitch < 1f);
		Scene.DropAt(radio.GetComponent<DraggableItem>(), -3f, -2.3f);
		Assert.False(radio.GetComponent<DraggableItem>().IsInTheWater());
		Assert.True(music.isPlaying && music.volume == 1f && music.pitch == 1f);

		Scene.Tap(radio);
		Assert.False(radio.hasBeenToggled);
		Assert.Null(Scene.PlayingSource("radioSong"));
	}

	[Fact]
	public void AnimatedSpritesPlayOnceOrLoopAndKeepTheirStateOverALoad() {
		AnimatedSprite register = null, siren = null;
		Scene.Room(() => {
			new GameObject("SceneSwitch").AddComponent<SceneSwitch>();
			register = Scene.Animated<AnimatedSprite>("Register", -3f, -2.4f, 1f, 1f, 4);
			siren = Scene.Animated<AnimatedSprite>("Siren", 3f, -2.4f, 0.5f, 0.5f, 3);
			siren.loop = true;
		});
		Scene.Tap(siren, 0.1f);
		System.Collections.Generic.HashSet<string> seen = new System.Collections.Generic.HashSet<string>();
		for (int i = 0; i < 20; i++) { Scene.Wait(0.05f); seen.Add(Frame(siren)); }
		Assert.Equal(3, seen.Count);
		Assert.True(siren.hasBeenToggled && siren.IsPlaying());

		Scene.Tap(register, 1f);
		SceneSwitch.Instance.StartFadeOutCustom("Restaurant", false);
		Scene.Wait(1.5f);
		register = GameObject.Find("Register").GetComponent<AnimatedSprite>();
		siren = GameObject.Find("Siren").GetComponent<AnimatedSprite>();
		Assert.True(register.hasBeenToggled);
		Assert.Equal("Register_03", Frame(register));
		Assert.True(siren.hasBeenToggled && siren.IsPlaying());

		Scene.Tap(siren, 0.5f);
		Assert.False(siren.hasBeenToggled || siren.IsPlaying());
	}

	[Fact]
	public void SofaBedUnfoldsUnlessOccupied() {
		AnimatedSofaBedSprite sofa = null;
		DraggableAnimal cat = null;
		Scene.Room(() => {
			sofa = Scene.Animated<AnimatedSofaBedSprite>("SofaBed", 0f, -2.1f, 3f, 1f, 4);
			sofa.gameObject.AddComponent<SofaSurface>();
			cat = Scene.Item<DraggableAnimal>("Cat", -6f, -2.8f, 0.6f, 0.4f);
		});
		Scene.Tap(sofa.transform.position + new Vector3(1f, 0f, 0f));
		Assert.True(sofa.hasBeenToggled);
		Assert.Equal("SofaBed_03", Frame(sofa));
		Assert.NotNull(sofa.GetComponent<BedSurface>());
		Assert.Null(sofa.GetComponent<SofaSurface>());

		Scene.Tap(sofa.transform.position + new Vector3(1f, 0f, 0f));
		Assert.False(sofa.hasBeenToggled);
		Assert.Equal("SofaBed_00", Frame(sofa));
		Assert.Null(sofa.GetComponent<BedSurface>());
		Assert.Equal(1.5f, sofa.GetComponent<SofaSurface>().CharacterOffsetY);

		Scene.Drag(cat, -0.5f, -1.8f);
		Assert.Same(sofa.transform, cat.transform.parent);
		Scene.Tap(sofa.transform.position + new Vector3(1.2f, 0f, 0f));
		Assert.False(sofa.hasBeenToggled);
		Assert.NotNull(sofa.GetComponent<SofaSurface>());
	}
}
