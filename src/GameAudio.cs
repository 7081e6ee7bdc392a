using UnityEngine;

/// <summary>
/// Настройки громкости игры. Хранится в PlayerPrefs:
/// слайдер в меню ставит ту же громкость, с которой стартует игра.
/// </summary>
public static class GameAudio
{
    /// <summary>
    /// Menu sliders and in-game sources read these same keys, so both see one volume.
    /// </summary>
    const string MusicKey = "MusicVolume";
    const string SfxKey = "SfxVolume";

    /// <summary>
    /// Null until first read; PlayerPrefs is loaded lazily and defaults to full volume.
    /// </summary>
    static float? music;
    static float? sfx;

    public static float MusicVolume
    {
        get
        {
            if (music == null) music = PlayerPrefs.GetFloat(MusicKey, 1f);
            return music.Value;
        }
        set
        {
            // Values are clamped to 0..1 before saving, and every change notifies Changed
            // subscribers.
            music = Mathf.Clamp01(value);
            PlayerPrefs.SetFloat(MusicKey, music.Value);
            if (Changed != null) Changed();
        }
    }

    public static float SfxVolume
    {
        get
        {
            if (sfx == null) sfx = PlayerPrefs.GetFloat(SfxKey, 1f);
            return sfx.Value;
        }
        set
        {
            sfx = Mathf.Clamp01(value);
            PlayerPrefs.SetFloat(SfxKey, sfx.Value);
            if (Changed != null) Changed();
        }
    }

    // Вызывается, когда громкости меняют
    public static event System.Action Changed;
}
