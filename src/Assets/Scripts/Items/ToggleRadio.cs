using UnityEngine;

// A radio: while it is on (hasBeenToggled) it plays musicName, looped, from itself.
public class ToggleRadio : AnimatedSprite {
    public string musicName;

    // how the music sounds while the radio is in the water
    public float underWaterVolume = 0.3f;
    public float underWaterPitch = 0.8f;

    private AudioParams music;
    private bool isUnderWater = false;

    public override void Start() {
        base.Start();
        if(hasBeenToggled) {
            PlayMusic();
        }
    }

    public override void ToggleState() {
        base.ToggleState();
        if(hasBeenToggled) {
            PlayMusic();
        } else {
            StopMusic();
        }
    }

    public void AddUnderWaterEffect() {
        isUnderWater = true;
        ApplyUnderWaterEffect();
    }

    public void RemoveUnderWaterEffect() {
        isUnderWater = false;
        ApplyUnderWaterEffect();
    }

    private void PlayMusic() {
        StopMusic();
        music = AudioParams.Create(musicName, transform, 1f, true);
        AudioManager.Play(music);
        ApplyUnderWaterEffect();
    }

    private void StopMusic() {
        if(music != null) {
            AudioManager.Stop(music);
            music = null;
        }
    }

    private void ApplyUnderWaterEffect() {
        if(music == null || music.source == null) {
            return;
        }
        music.source.volume = isUnderWater ? music.volume * underWaterVolume : music.volume;
        music.source.pitch = isUnderWater ? music.pitch * underWaterPitch : music.pitch;
    }
}
