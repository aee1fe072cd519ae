/*
 * Plays the scene's click, win, lose and background sources, but only while the saved sound
 * setting is on.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public static SoundManager instanse;

    public AudioSource clickSource;
    public AudioSource winSource;
    public AudioSource loseSource;
    public AudioSource backSource;

    public void Awake() {
        instanse = this;
    }

    public void clickSound() {
        playSound(clickSource);
    }

    public void winSound() {
        playSound(winSource);
    }

    public void loseSound() {
        playSound(loseSource);
    }

    public void startBackSound() {
        // The background source starts only when it is not already playing, so repeated calls
        // don't restart it; stopping ignores the setting.
        if (!backSource.isPlaying) {
            playSound(backSource);
        }
    }

    public void stopBackSound() {
        backSource.Stop();
    }

    void playSound(AudioSource source) {
        if (Saves.instance.getSoundOn()) {
            source.Play();
        }
    }
}
