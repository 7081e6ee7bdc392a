using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

/// <summary>
/// Меню паузы: Escape останавливает игру, в настройках — те же тумблеры,
/// что в главном меню.
/// </summary>
public class PauseMenu : MonoBehaviour
{
    public GameObject pausePanel;
    public GameObject mainPanel;
    public GameObject settingsPanel;

    public Slider musicSlider;
    public Slider sfxSlider;
    public Toggle fullscreenToggle;

    // Видео, которые ставятся на паузу вместе со временем
    public VideoPlayer[] videoPlayers;

    // Открыто ли меню паузы
    public static bool paused;

    /// <summary>
    /// Remembers which videos were running so resuming does not start ones that were stopped.
    /// </summary>
    bool[] wasPlaying;

    void Awake()
    {
        paused = false;
        wasPlaying = new bool[videoPlayers.Length];
        pausePanel.SetActive(false);
    }

    void Update()
    {
        // Escape first leaves settings, then closes the menu.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!paused)
            {
                Pause();
            }
            else if (settingsPanel.activeSelf)
            {
                OnBack();
            }
            else
            {
                OnContinue();
            }
        }
    }

    void Pause()
    {
        paused = true;
        Time.timeScale = 0f;
        // Time scale zero stops gameplay timers, but audio and video keep running unless paused
        // separately.
        AudioListener.pause = true;

        // Ставим ролики на паузу и запоминаем, какие были запущены
        for (int i = 0; i < videoPlayers.Length; i++)
        {
            wasPlaying[i] = videoPlayers[i].isPlaying;
            if (wasPlaying[i]) videoPlayers[i].Pause();
        }

        pausePanel.SetActive(true);
        // Moving the panel last draws it above every desktop window.
        pausePanel.transform.SetAsLastSibling();
        mainPanel.SetActive(true);
        settingsPanel.SetActive(false);
    }

    // Кнопка "Продолжить"
    public void OnContinue()
    {
        paused = false;
        Time.timeScale = 1f;
        AudioListener.pause = false;
        for (int i = 0; i < videoPlayers.Length; i++)
        {
            if (wasPlaying[i]) videoPlayers[i].Play();
        }
        pausePanel.SetActive(false);
    }

    // Кнопка "Настройки"
    public void OnSettings()
    {
        // Sliders are refreshed without events so opening settings does not re-save or fire
        // Changed.
        musicSlider.SetValueWithoutNotify(GameAudio.MusicVolume);
        sfxSlider.SetValueWithoutNotify(GameAudio.SfxVolume);
        fullscreenToggle.SetIsOnWithoutNotify(Screen.fullScreen);

        mainPanel.SetActive(false);
        settingsPanel.SetActive(true);
    }

    // Кнопка "Назад" в панели настроек
    public void OnBack()
    {
        PlayerPrefs.Save();
        settingsPanel.SetActive(false);
        mainPanel.SetActive(true);
    }

    // Кнопка "Главное меню"
    public void OnMainMenu()
    {
        // Time scale is static and survives scene loads, so it is reset before going to the main
        // menu.
        paused = false;
        Time.timeScale = 1f;
        AudioListener.pause = false;

        PlayerPrefs.Save();
        SceneManager.LoadScene("MainMenu");
    }

    // Кнопка "Выйти из игры"
    public void OnQuit()
    {
        PlayerPrefs.Save();
        Application.Quit();
    }

    // Слайдер громкости музыки
    public void OnMusicChanged(float value)
    {
        GameAudio.MusicVolume = value;
    }

    // Слайдер громкости звуков
    public void OnSfxChanged(float value)
    {
        GameAudio.SfxVolume = value;
    }

    // Переключатель полноэкранного режима
    public void OnFullscreenChanged(bool isOn)
    {
        Screen.fullScreen = isOn;
        // Same key as the main menu uses, so the choice carries between them.
        PlayerPrefs.SetInt(MainMenu.FullscreenKey, isOn ? 1 : 0);
    }
}
