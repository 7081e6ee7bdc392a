/*
 * Plays looping background music whose volume is the product of four factors: the inspector
 * volume, the saved music setting, a fade, and a duck factor. The fade rises from silence at scene
 * start, or falls after FadeOut. The duck factor sinks while any listed video is playing.
 */
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Фоновая музыка: на сцене она сразу звучит и плавно нарастает,
/// а пока идёт ролик, тихо отступает.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Music : MonoBehaviour
{
    public VideoPlayer[] quietDuring;
    public float volume = 0.5f;
    public float fadeTime = 2f;
    public float quietVolume = 0.15f;
    public float quietFade = 2f;

    AudioSource source;
    float fade;
    float quiet = 1f;
    float fadeOutTime;

    void Awake()
    {
        source = GetComponent<AudioSource>();
        source.loop = true;
        source.volume = 0f;
    }

    void Start()
    {
        if (source.clip != null && !source.isPlaying)
        {
            source.Play();
        }
    }

    /// <summary>
    /// A positive time makes the fade run down to zero and stay there; a time of 0 or less leaves
    /// the normal fade-in in effect.
    /// </summary>
    public void FadeOut(float time)
    {
        fadeOutTime = time;
    }

    void Update()
    {
        // Реальное время с ограничением шага — после долгого кадра громкость не прыгает
        float dt = Time.unscaledDeltaTime;
        if (dt > 0.1f) dt = 0.1f;

        if (fadeOutTime > 0f)
        {
            fade -= dt / fadeOutTime;
            if (fade < 0f) fade = 0f;
        }
        else if (fade < 1f)
        {
            fade += dt / fadeTime;
            if (fade > 1f) fade = 1f;
        }

        bool playerPlaying = false;
        for (int i = 0; i < quietDuring.Length; i++)
        {
            if (quietDuring[i] != null && quietDuring[i].isPlaying)
            {
                playerPlaying = true;
            }
        }

        float target = 1f;
        if (playerPlaying) target = quietVolume;
        // The duck factor moves at 1/quietFade per second, so with the defaults, going from 1 down
        // to 0.15 takes 0.85 × 2 = 1.7 s.
        quiet = Mathf.MoveTowards(quiet, target, dt / quietFade);

        // For example, 0.5 × 0.8 × 1 × 0.15 gives 0.06 while a video is playing.
        source.volume = volume * GameAudio.MusicVolume * fade * quiet;
    }
}
