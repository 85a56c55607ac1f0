using UnityEngine;

/// <summary>
/// Plays the game's sounds unless the player has switched sound off.
/// </summary>
public class AudioMgr : UnitySingleton<AudioMgr>
{
    public bool isAudioCanPlay = true;
    private AudioSource audioSource;

    protected override void Awake()
    {
        base.Awake();
        audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayAudio(AudioType type)
    {
        if (!isAudioCanPlay)
        {
            return;
        }
        audioSource.PlayOneShot(Resources.Load<AudioClip>("Audio/" + type));
    }
}
