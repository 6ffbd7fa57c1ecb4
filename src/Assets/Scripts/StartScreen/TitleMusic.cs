/*
 * Plays title-screen music 0.2 seconds after Start when AudioManager allows music, and drives the
 * play button and the logo from the beat count.
 */
using UnityEngine;
using System.Collections;

public class TitleMusic : MusicBeats
{
    public PlayGame playGameButton;
    public BeatSway logo;

    void Awake()
    {
        if (!AudioManager.AllowedToPlayMusic())
        {
            audio.Stop();
            audio.enabled = false;
        }        
    }

    public override void Start()
    {
        base.Start();
        StartCoroutine("StartMusicWithDelay");
    }

    IEnumerator StartMusicWithDelay()
    {
        yield return new WaitForSeconds(0.2f);

        if (audio && AudioManager.AllowedToPlayMusic())
        {
            audio.Play();
        }

        yield return null;
    }
        
    protected override void Beat(int beat)
    {
        if (beat == 2 || beat == 6)
        {
            playGameButton.Bounce();
        }
        // Even beats sway the logo, and multiples of 4 count as beat one: beat 4 gives Sway(true),
        // while beat 2 gives Sway(false) plus a button bounce.
        if (beat % 2 == 0) {
            bool isBeatOne = beat % 4 == 0;
            logo.Sway(isBeatOne);
        } 
    }
}
