/*
 * Create builds a GameObject with this component and two AudioSources. It loads the music and two
 * effect clips from Resources, sets both volumes from the saved Sound setting and starts the
 * looping music. GameManager.instance.playerData must already exist before it is called.
 */
using UnityEngine;

/// <summary>
/// The game's two audio sources: audioSource plays the music, sounds the effects. Both start at the
/// player's saved sound setting.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioSource sounds;
    public AudioClip uiTouchClip;
    public AudioClip extendedBoxClip;

    public static SoundManager Create()
    {
        GameObject gameObject = new GameObject();
        gameObject.name = "SoundManager";
        SoundManager soundManager = gameObject.AddComponent<SoundManager>();
        soundManager.audioSource = gameObject.AddComponent<AudioSource>();
        soundManager.sounds = gameObject.AddComponent<AudioSource>();
        soundManager.audioSource.clip = Resources.Load<AudioClip>("Sounds/Music");
        soundManager.audioSource.loop = true;
        soundManager.uiTouchClip = Resources.Load<AudioClip>("Sounds/UITouch");
        soundManager.extendedBoxClip = Resources.Load<AudioClip>("Sounds/ExtendedBox");
        // Sound is 1 or 0, so it becomes full volume or silence. The music still plays when muted,
        // only at volume 0.
        soundManager.audioSource.volume = soundManager.sounds.volume = GameManager.instance.playerData.Sound;
        soundManager.audioSource.Play();
        return soundManager;
    }

    public void PlayUITouch()
    {
        // PlayOneShot lets effects overlap on one source rather than cutting each other off.
        sounds.PlayOneShot(uiTouchClip);
    }

    public void PlayExtendedBoxSound()
    {
        sounds.PlayOneShot(extendedBoxClip);
    }
}
