using UnityEngine;

/// <summary>
/// 音效和背景音乐, 跟随 GameSetting 的 sound / music 开关
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    private AudioSource soundSource;
    private AudioSource musicSource;

    void Awake()
    {
        soundSource = gameObject.AddComponent<AudioSource>();
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        musicSource.clip = Resources.Load<AudioClip>("Sounds/music-bg");
    }

    public void PlaySound(string name)
    {
        if (Singleton<GameSetting>.Instance.sound != 1)
        {
            return;
        }
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + name);
        if (clip != null)
        {
            soundSource.PlayOneShot(clip);
        }
    }

    void Update()
    {
        bool on = Singleton<GameSetting>.Instance.music == 1;
        if (on && !musicSource.isPlaying && musicSource.clip != null)
        {
            musicSource.Play();
        }
        else if (!on && musicSource.isPlaying)
        {
            musicSource.Stop();
        }
    }
}
