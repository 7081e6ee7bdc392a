using UnityEngine;

// Вешается рядом с AudioSource и отдаёт звуку громкость его канала. Базовая громкость
// берётся с самого источника и умножается на громкость канала.
[RequireComponent(typeof(AudioSource))]
public class AudioChannel : MonoBehaviour
{
    public enum Channel { Music, Sfx }

    [SerializeField] Channel channel = Channel.Music;

    AudioSource source;
    float baseVolume;

    /// <summary>
    /// The source volume set in the inspector is the base; channel volume only scales it and never
    /// compounds.
    /// </summary>
    void Awake()
    {
        source = GetComponent<AudioSource>();
        baseVolume = source.volume;
        Apply();
    }

    void OnEnable()
    {
        // Each enable subscribes once and each disable unsubscribes, so no duplicate handlers
        // remain.
        GameAudio.Changed += Apply;
        // при повторном включении применить текущие значения сразу
        if (source != null) Apply();
    }

    void OnDisable()
    {
        GameAudio.Changed -= Apply;
    }

    void Apply()
    {
        // Music volume 0.5 on a source at 0.8 gives 0.4.
        float level = channel == Channel.Music ? GameAudio.MusicVolume : GameAudio.SfxVolume;
        source.volume = baseVolume * level;
    }
}
