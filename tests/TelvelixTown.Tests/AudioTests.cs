using UnityEngine;
using Xunit;

public class AudioTests {
	// Four 2D sources (a fifth sound takes the first), 3D ones parented to the emitter; a missing clip plays nothing.
	[Fact]
	public void ManagerPlaysOnTheTwoPoolsAndFreesSourcesWhenClipsEnd() {
		DraggableItem radio = null;
		Scene.Room(() => radio = Scene.Item("Radio", 0f, -2.5f));
		Scene.AddClip("hum", 2f);
		AudioManager.Play(AudioParams.Create("hum", radio.transform));
		AudioManager.Play("noSuchClip");
		foreach (string clip in new[] { "a", "b", "c", "d", "e" }) {
			Scene.AddClip(clip, 0.5f);
			AudioManager.Play(clip);
		}
		Scene.Wait(0.1f);
		Assert.Equal(new[] { "b", "c", "d", "e" }, Scene.Clips2D());
		Assert.Equal(new[] { "hum" }, Scene.ClipsOn(radio));

		Scene.Wait(1f);
		Assert.Empty(Scene.Clips2D());
		Assert.Contains(EngineHost.UnloadedAssets, clip => clip != null && clip.name == "e");
		Assert.Equal(new[] { "hum" }, Scene.ClipsOn(radio));
		Scene.Wait(1f);
		Assert.Empty(radio.GetComponentsInChildren<AudioSource>());
		Assert.Empty(radio.GetComponents<AudioParams>());
		Assert.Equal(15 + 4, AudioManager.instance.GetComponentsInChildren<AudioSource>().Length);
	}

	// All 3D sources busy: a request takes the most important source that matters no more than it, never a looped one.
	[Fact]
	public void FullThreeDPoolGivesASourceByPriorityAndKeepsLoopedOnes() {
		DraggableItem radio = null;
		Scene.Room(() => radio = Scene.Item("Radio", 0f, -2.5f));
		for (int i = 1; i <= 14; i++) {
			Scene.AddClip("tick" + i, 5f);
			AudioManager.Play(AudioParams.Create("tick" + i, radio.transform));
		}
		Scene.AddClip("ambience", 5f);
		AudioManager.Play(AudioParams.Create("ambience", radio.transform, 1f, true));
		Scene.AddClip("late", 5f);
		Scene.AddClip("urgent", 5f);
		// 200: refused; 127: takes the last one-shot; 0: takes that one again
		foreach (var (priority, clip, gone) in new[] { (200, "late", "late"), (127, "late", "tick14"), (0, "urgent", "late") }) {
			AudioParams ap = AudioParams.Create(clip, radio.transform);
			ap.priority = priority;
			AudioManager.Play(ap);
			Scene.Wait(0.1f);
			string[] playing = Scene.ClipsOn(radio);
			Assert.Equal(15, playing.Length);
			Assert.Contains("ambience", playing);
			Assert.DoesNotContain(gone, playing);
		}
		Assert.Contains("urgent", Scene.ClipsOn(radio));
	}

	// A fade reaches its volume over its duration; fading out all clips stops them and frees their sources.
	[Fact]
	public void FadesTakeClipsToAVolumeAndFadeOutStopsThemAll() {
		DraggableItem radio = null;
		Scene.Room(() => radio = Scene.Item("Radio", 0f, -2.5f));
		Scene.AddClip("ambience", 5f);
		Scene.AddClip("hum", 5f);
		AudioParams ambience = AudioParams.Create("ambience", null, 1f, true);
		AudioManager.Play(ambience);
		AudioManager.Play(AudioParams.Create("hum", radio.transform, 0.8f, true));

		AudioManager.FadeClipToVolume(ambience, 0.2f, 1f);
		Scene.Wait(0.5f);
		Assert.InRange(ambience.source.volume, 0.5f, 0.7f);
		Scene.Wait(0.6f);
		Assert.Equal(0.2f, ambience.source.volume, 3);
		Assert.Equal(new[] { "ambience" }, Scene.Clips2D());

		AudioManager.FadeOutAndStopAllClips(0.5f);
		Scene.Wait(0.25f);
		Assert.InRange(radio.GetComponentInChildren<AudioSource>().volume, 0.3f, 0.5f);
		Scene.Wait(0.4f);
		Assert.Empty(Scene.Clips2D());
		Assert.Empty(radio.GetComponentsInChildren<AudioSource>());
	}

	// A tap plays only an item's own tap sound, a drag its own pickup sound or else the generic ones; lifting an instrument stops its tune.
	[Fact]
	public void TapAndDragPlayTheItemsEventSoundsAndLiftingAnInstrumentStopsItsTune() {
		DraggableItem pillow = null, duck = null;
		Scene.Room(() => {
			pillow = Scene.Item("Pillow", -3f, -2.9f);
			pillow.audioType = GeneralItem.AudioType.soft;
			duck = Scene.Item("Duck", 3f, -2.9f);
			duck.gameObject.AddComponent<Instrument>();
			Scene.EventSound(duck, "squeak", AudioParams.SoundEvents.pickup);
			Scene.EventSound(duck, "quack", AudioParams.SoundEvents.tap);
		});
		foreach (string clip in new[] { "pickUpSoftObject", "putDownSoftObject", "putDownHardObject", "squeak", "quack" }) {
			Scene.AddClip(clip, 10f);
		}
		Scene.Tap(pillow, 0.3f);
		Scene.Tap(duck, 0.3f);
		Assert.Empty(Scene.ClipsOn(pillow));
		Assert.Equal(new[] { "quack" }, Scene.ClipsOn(duck));

		Scene.Drag(pillow, -1f, -2.9f, 0.3f);
		Assert.Equal(new[] { "pickUpSoftObject", "putDownSoftObject" }, Scene.ClipsOn(pillow));
		Scene.Drag(duck, 1f, -2.9f, 0.3f);
		Assert.Equal(new[] { "putDownHardObject", "squeak" }, Scene.ClipsOn(duck));
	}

	// The generic pickup and drop clips by AudioType; characters get none.
	[Fact]
	public void GenericEventSoundsFollowTheAudioTypeAndSkipCharacters() {
		DraggableCharacter anna = null;
		Scene.Room(() => anna = Scene.Character("Anna", 4f, -3f));
		string[] types = { "Hard", "Light", "Soft", "Wet" };
		for (int i = 0; i < types.Length; i++) {
			string[] clips = { "pickUp" + types[i] + "Object", "putDown" + types[i] + "Object" };
			Scene.AddClip(clips[0], 3f);
			Scene.AddClip(clips[1], 3f);
			DraggableItem item = Scene.Item(types[i], 2f * i - 4f, -2.5f);
			AudioHelper.playEventSound(item.transform, AudioParams.SoundEvents.pickup, (GeneralItem.AudioType)i);
			AudioHelper.playEventSound(item.transform, AudioParams.SoundEvents.dropDown, (GeneralItem.AudioType)i);
			AudioHelper.playEventSound(anna.transform, AudioParams.SoundEvents.pickup, (GeneralItem.AudioType)i);
			Scene.Wait(0.1f);
			Assert.Equal(clips, Scene.ClipsOn(item));
		}
		Assert.Empty(Scene.ClipsOn(anna));
	}

	// Beats 0-5 squash the beat's building, 6 and 7 all, harder; the next loop starts at 0; props sway over two beats.
	[Fact]
	public void MapBuildingsSquashAndPropsSwayOnTheBeat() {
		Squash[] buildings = null;
		Transform tree = null;
		Scene.Reset();
		EngineHost.LoadScene("Map", () => {
			buildings = Scene.MapSong(6).squashes;
			tree = new GameObject("Tree").AddComponent<Sway>().transform;
		});
		for (int beat = 0; beat <= 8; beat++) {
			Scene.WaitUntil(beat * 0.5f + 0.12f);
			for (int i = 0; i < buildings.Length; i++) {
				float y = buildings[i].transform.localScale.y;
				if (beat % 8 >= 6) {
					Assert.InRange(y, 0.9f, 0.95f);
				} else {
					Assert.InRange(y, i == beat % 8 ? 0.95f : 1f, i == beat % 8 ? 0.99f : 1f);
				}
			}
			float sway = Mathf.DeltaAngle(0f, tree.localEulerAngles.z);
			Assert.InRange(beat % 2 == 0 ? sway : -sway, 1f, 2f);
		}
	}

	// Music after 0.2 s; the play button bounces on beats 2 and 6; the logo sways one way on 0 and 4, back on 2 and 6.
	[Fact]
	public void TitlePlayButtonBouncesAndLogoSwaysOnTheBeat() {
		TitleMusic music = null;
		Scene.Reset();
		EngineHost.LoadScene("StartScreen", () => music = Scene.TitleSong());
		Scene.WaitUntil(0.1f);
		Assert.False(Scene.Song().isPlaying);
		for (int beat = 1; beat <= 6; beat++) {
			Scene.WaitUntil(0.2f + beat * 0.5f + 0.12f);
			Assert.Equal(beat == 2 || beat == 6, music.playGameButton.transform.localScale.x > 1f);
			float sway = Mathf.DeltaAngle(0f, music.logo.transform.localEulerAngles.z);
			Assert.Equal(beat % 2 == 0 ? (beat % 4 == 0 ? -1 : 1) : 0, System.Math.Sign(sway));
		}
		Assert.True(Scene.Song().isPlaying);
	}

	// "music_enabled" at 0: no music and no beats on the map and the title screen.
	[Theory]
	[InlineData(0, false)]
	[InlineData(1, true)]
	public void MusicFollowsTheMusicEnabledSetting(int setting, bool plays) {
		MapMusic map = null;
		TitleMusic title = null;
		Scene.Reset();
		PlayerPrefs.SetInt("music_enabled", setting);
		EngineHost.LoadScene("Map", () => map = Scene.MapSong(1));
		Scene.Wait(0.1f);
		Assert.Equal(plays, Scene.Song().isPlaying);
		Assert.Equal(plays, map.squashes[0].transform.localScale.y < 1f);

		EngineHost.LoadScene("StartScreen", () => title = Scene.TitleSong());
		Scene.WaitUntil(1.32f);
		Assert.Equal(plays, Scene.Song().isPlaying);
		Assert.Equal(plays, title.playGameButton.transform.localScale.x > 1f);
	}

	// Fading in and out; the song resumes where it was when the map is entered again; DoReset restarts it.
	[Fact]
	public void MapMusicFadesAndResumesWhereItWasWhenTheMapIsEnteredAgain() {
		Scene.Reset();
		EngineHost.RegisterLevel("Restaurant", null);
		EngineHost.LoadScene("Map", () => {
			MapMusic music = Scene.MapSong(1, "mapMusicRemembered");
			music.gameObject.AddComponent<FadingMusic>();
			music.gameObject.AddComponent<RememberSoundTime>();
		});
		AudioSource song = Scene.Song();
		Scene.WaitUntil(1f);
		Assert.InRange(song.volume, 0.45f, 0.55f);
		Scene.WaitUntil(2.5f);
		Assert.Equal(1f, song.volume);
		song.GetComponent<FadingMusic>().FadeOut(0.5f);
		Scene.WaitUntil(3.5f);
		Assert.InRange(song.volume, 0.45f, 0.55f);
		Scene.WaitUntil(5f);
		Assert.Equal(0f, song.volume);

		Application.LoadLevel("Restaurant");
		Scene.Wait(1f);
		Application.LoadLevel("Map");
		Scene.Wait(0.1f);
		song = Scene.Song();
		Assert.InRange(song.time, 5f, 5.2f);
		Assert.InRange(song.volume, 0.01f, 0.1f);

		song.GetComponent<MapMusic>().DoReset(0.5f);
		Scene.Wait(0.3f);
		Assert.False(song.isPlaying);
		Scene.Wait(0.3f);
		Assert.InRange(song.time, 0f, 0.15f);
		Assert.True(song.isPlaying);
	}
}
