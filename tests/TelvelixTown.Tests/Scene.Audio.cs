using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Sound: what AudioManager's sources play, and the music of the map and the title screen.
public static partial class Scene {
	// The clips playing now on the sources under c (an emitter holds the 3D sources it plays on), in order.
	public static string[] ClipsOn(Component c) {
		return SortedClips(c.GetComponentsInChildren<AudioSource>());
	}

	// The clips playing now on AudioManager's own 2D sources, in order.
	public static string[] Clips2D() {
		return SortedClips(AudioManager.instance.GetComponents<AudioSource>());
	}

	static string[] SortedClips(IEnumerable<AudioSource> sources) {
		return sources.Where(s => s.isPlaying).Select(s => s.clip.name).OrderBy(n => n).ToArray();
	}

	// An item's own sound for an event, as the scenes hold it: AudioParams on the item.
	public static void EventSound(Component item, string clip, AudioParams.SoundEvents soundEvent) {
		AudioParams ap = item.gameObject.AddComponent<AudioParams>();
		ap.clipName = clip;
		ap.soundEvent = soundEvent;
	}

	// A song on its own object, as the map and the title screen hold their music: an AudioSource with the clip,
	// which the beat counter T starts itself; 16 s of 4 loops of 8 beats make half-second beats.
	public static T Song<T>(string clip) where T : MusicBeats {
		GameObject go = new GameObject("Music");
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = EngineHost.CreateClip(clip, 16f);
		source.playOnAwake = false;
		source.loop = true;
		return go.AddComponent<T>();
	}

	// The map's buildings, each with its Squash, and the map music.
	public static MapMusic MapSong(int buildings, string clip = "mapMusic") {
		MapMusic music = Song<MapMusic>(clip);
		music.squashes = new Squash[buildings];
		for (int i = 0; i < buildings; i++) {
			music.squashes[i] = new GameObject("Building" + i).AddComponent<Squash>();
		}
		return music;
	}

	// The title screen's play button and logo, and the title music.
	public static TitleMusic TitleSong() {
		TitleMusic music = Song<TitleMusic>("titleMusic");
		music.playGameButton = new GameObject("PlayButton").AddComponent<PlayGame>();
		music.logo = new GameObject("Logo").AddComponent<BeatSway>();
		return music;
	}

	// The source the song plays on.
	public static AudioSource Song() {
		return Object.FindObjectOfType<MusicBeats>().audio;
	}

	// Frames until that much engine time has passed since the level was loaded.
	public static void WaitUntil(float time) {
		EngineHost.Run(time - Time.timeSinceLevelLoad);
	}
}
