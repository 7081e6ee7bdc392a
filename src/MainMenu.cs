using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Главное меню: новое расследование, настройки, выход.
/// </summary>
public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Seconds for both the black fade and the music fade when starting a game.
    /// </summary>
    [SerializeField] float fadeTime = 1.5f;

    [Header("Панели")]
    [SerializeField] GameObject mainPanel;
    [SerializeField] GameObject settingsPanel;

    [Header("Настройки")]
    [SerializeField] Slider musicSlider;
    [SerializeField] Slider sfxSlider;
    [SerializeField] Toggle fullscreenToggle;

    [Header("Переход в игру")]
    [SerializeField] CanvasGroup fadeOverlay;
    [SerializeField] Music music;

    bool starting;
    float fadeTimer;

    const string GameSceneName = "game";
    public const string FullscreenKey = "Fullscreen";

    void Start()
    {
        // Стартуем с той громкости, что сохранена
        musicSlider.SetValueWithoutNotify(GameAudio.MusicVolume);
        sfxSlider.SetValueWithoutNotify(GameAudio.SfxVolume);

        // Without a saved choice the current screen mode becomes the default.
        bool fullscreen = PlayerPrefs.GetInt(FullscreenKey, Screen.fullScreen ? 1 : 0) == 1;
        fullscreenToggle.SetIsOnWithoutNotify(fullscreen);
        // The saved mode is applied at menu start so the game opens in the chosen mode.
        Screen.fullScreen = fullscreen;

        ShowMain();
    }

    // Кнопка "Начать расследование"
    public void OnNewGame()
    {
        // Repeated clicks during the fade would otherwise restart it.
        if (starting) return;

        // Сохраняем настройки перед стартом игры
        PlayerPrefs.Save();

        // Without an overlay the scene loads at once with no fade.
        if (fadeOverlay == null)
        {
            SceneManager.LoadScene(GameSceneName);
            return;
        }

        // Музыка затихает, картинка гаснет и переходим в игру
        starting = true;
        fadeTimer = 0f;

        fadeOverlay.alpha = 0f;
        fadeOverlay.blocksRaycasts = true;
        // Moving the overlay last draws it above the menu, and blocking raycasts stops further
        // clicks during the fade.
        fadeOverlay.transform.SetAsLastSibling();

        if (music != null) music.FadeOut(fadeTime);
    }

    // fade идёт в реальном времени, даже если время остановлено
    void Update()
    {
        if (!starting) return;

        fadeTimer += Time.unscaledDeltaTime;
        // Alpha rises linearly; with 1.5 s it is 0.5 at 0.75 s.
        fadeOverlay.alpha = fadeTimer / fadeTime;

        if (fadeTimer >= fadeTime)
        {
            fadeOverlay.alpha = 1f;
            starting = false;
            SceneManager.LoadScene(GameSceneName);
        }
    }

    // Кнопка "Настройки"
    public void OnSettings()
    {
        mainPanel.SetActive(false);
        settingsPanel.SetActive(true);
    }

    // Кнопка "Выйти из игры"
    public void OnExit()
    {
        Application.Quit();
    }

    // Слайдер громкости музыки
    public void OnMusicVolumeChanged(float value)
    {
        GameAudio.MusicVolume = value;
    }

    // Слайдер громкости звуков
    public void OnSfxVolumeChanged(float value)
    {
        GameAudio.SfxVolume = value;
    }

    // Переключатель полноэкранного режима
    public void OnFullscreenChanged(bool isOn)
    {
        Screen.fullScreen = isOn;
        PlayerPrefs.SetInt(FullscreenKey, isOn ? 1 : 0);
    }

    // Кнопка "Назад" в панели настроек
    public void OnBack()
    {
        PlayerPrefs.Save();
        ShowMain();
    }

    void ShowMain()
    {
        settingsPanel.SetActive(false);
        mainPanel.SetActive(true);
    }
}
