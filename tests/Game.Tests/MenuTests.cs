// Main menu, settings, quit, intro, pause menu, music and sounds, driven through the example's commands.
using System.IO;
using UnityEngine;
using UnityEngine.Video;
using Xunit;
using static Play;

/// <summary>
/// These tests set GameAudio volumes, PlayerPrefs, Screen.fullScreen and the time scale themselves
/// before starting, so the expected numbers do not depend on an earlier test.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Each test deletes this file right before an action and then reads it back. That shows the
    /// action itself saved the settings.
    /// </summary>
    const string Prefs = "playerprefs.txt";

    // New investigation from the main menu, up to the frame the game scene has loaded (its Start not yet run).
    static void ToGame()
    {
        Play.Do("click NewGameButton");
        for (int i = 0; i < 200 && Program.Find("Intro") == null; i++) Play.Do("wait 0.02");
    }

    static float Volume(string name) { return Play.Get<AudioSource>(name).volume; }
    static float Overlay() { return Play.Get<CanvasGroup>("FadeOverlay").alpha; }

    [Fact]
    public void NewInvestigationFadesTheMenuAndMusicOutInRealTimeIgnoringClicksThenLoadsTheGame()
    {
        GameAudio.MusicVolume = 1f;
        Play.MainMenu();
        Play.Do("wait 2");
        // Two seconds in, the fade-in has finished: base 0.5 × music setting 1.
        Assert.Equal(0.5f, Volume("Music"), 2);
        Time.timeScale = 0f; // the fade runs in real time
        try
        {
            Play.Do("click NewGameButton", "wait 0.74");
            // 0.74 s into the fade the overlay is about half dark and the music about halfway down
            // from 0.5.
            Assert.InRange(Overlay(), 0.45f, 0.55f);
            Assert.InRange(Volume("Music"), 0.2f, 0.3f);
            // A click during the fade prints nothing, not even the click sound.
            Assert.Equal("", Play.Do("click SettingsButton"));
            Assert.DoesNotContain("SettingsTitle", Play.Do("show"));
            // 0.8 s more (1.54 s in all, in real time) is enough for the game scene to load.
            string game = Play.Do("wait 0.8", "show");
            Assert.DoesNotContain("MenuTitle", game);
            Assert.Contains("[NotebookIcon]", game);
        }
        finally { Time.timeScale = 1f; }
    }

    [Fact]
    public void SettingsSlidersAndFullscreenAreSavedAndSharedByBothMenus()
    {
        GameAudio.MusicVolume = 1f;
        GameAudio.SfxVolume = 1f;
        PlayerPrefs.SetInt("Fullscreen", 1);
        Play.MainMenu();
        string opened = Play.Do("click SettingsButton", "show");
        Assert.Contains("[MusicSlider 1.00]", opened);
        Assert.Contains("[SfxSlider 1.00]", opened);
        Assert.Contains("[FullscreenToggle on]", opened);
        Assert.DoesNotContain("[NewGameButton]", opened);

        // Sets music to 0.25 and sound effects to 0.5, and turns fullscreen off, which was on
        // before.
        Play.Do("click MusicSlider 0.25 0.5", "click SfxSlider 0.5 0.5", "click FullscreenToggle", "wait 2.5");
        Assert.Equal(0.4f, Volume("Sounds"), 3); // 0.5 on the 0.8 source
        // 0.25 × the music source's base 0.5 = 0.125.
        Assert.Equal(0.125f, Volume("Music"), 3);
        Assert.False(Screen.fullScreen);
        File.Delete(Prefs);
        // Leaving the settings panel is what writes the prefs file read below.
        string back = Play.Do("click BackButton", "show");
        Assert.Contains("[NewGameButton]", back);
        Assert.DoesNotContain("SettingsTitle", back);
        string saved = File.ReadAllText(Prefs);
        Assert.Contains("MusicVolume=0.25", saved);
        Assert.Contains("SfxVolume=0.5", saved);
        Assert.Contains("Fullscreen=0", saved);

        Play.Desktop();
        string pause = Play.Do("key Escape", "click PauseSettingsButton", "show");
        // The pause menu's sliders and toggle show the values saved from the main menu.
        Assert.Contains("[PauseMusicSlider 0.25]", pause);
        Assert.Contains("[PauseSfxSlider 0.50]", pause);
        Assert.Contains("[PauseFullscreenToggle off]", pause);
        Play.Do("click PauseSfxSlider 0.25 0.5", "click PauseFullscreenToggle");
        // 0.25 × the 0.8 source = 0.2.
        Assert.Equal(0.2f, Volume("Sounds"), 3);
        Assert.True(Screen.fullScreen);
        File.Delete(Prefs);
        Assert.Contains("[ContinueButton]", Play.Do("click PauseBackButton", "show"));
        Assert.Contains("Fullscreen=1", File.ReadAllText(Prefs));

        Screen.fullScreen = false; // the saved mode is applied at menu start
        string menu = Play.Do("click PauseMainMenuButton", "wait 0.1", "click SettingsButton", "show");
        // Going to the main menu reapplies the saved Fullscreen=1.
        Assert.True(Screen.fullScreen);
        Assert.Contains("[FullscreenToggle on]", menu);
        Assert.Contains("[SfxSlider 0.25]", menu);
    }

    [Fact]
    public void QuitFromEitherMenuSavesAndEndsTheRun()
    {
        Play.MainMenu();
        Play.Do("click ExitButton");
        Assert.True(Engine.quit);

        Play.Desktop();
        Play.Do("key Escape", "click PauseSettingsButton", "click PauseMusicSlider 0.6 0.5", "click PauseBackButton");
        File.Delete(Prefs);
        // Quitting from the pause menu saves again, because the file deleted after the settings
        // were closed is written anew.
        Play.Do("click PauseQuitButton");
        Assert.True(Engine.quit);
        Assert.Contains("MusicVolume=0.6", File.ReadAllText(Prefs));
    }

    [Fact]
    public void IntroRunsVideoNewspaperAndCaseTitleThenOpensTheMessengerAndKeysWaitForIt()
    {
        Play.MainMenu();
        ToGame();
        // At 1.5 s the intro video is still playing, and the newspaper has not appeared.
        Play.Do("wait 1.5");
        Assert.True(Play.Get<VideoPlayer>("IntroVideo").isPlaying);
        Assert.DoesNotContain("NewspaperHeadline", Play.Do("show"));
        // Return skips the video. While the newspaper shows, Tab and M open neither the notebook
        // nor the messenger.
        string paper = Play.Do("key Return", "wait 2.1", "key Tab", "key M", "show");
        Assert.Contains("NewspaperHeadline: Третья тыква", paper);
        Assert.DoesNotContain("MessengerTitle", paper);
        Assert.DoesNotContain("NotebookTitle", paper);
        // A second Return moves on from the newspaper to the case title.
        string title = Play.Do("key Return", "wait 2.1", "show");
        Assert.Contains("CaseTitle: Дело «Тыквенный вестник»", title);
        Assert.DoesNotContain("NewspaperHeadline", title);
        // After the title, the game opens the chat with the senior investigator.
        string game = Play.Do("wait 4.1", "show");
        Assert.Contains("ChatTitle: Старший следователь", game);
        Assert.DoesNotContain("CaseTitle", game);
        Assert.DoesNotContain("MessengerTitle", Play.Do("key M", "show"));

        Play.MainMenu();
        ToGame();
        // The field is set before Intro's Start has run, so the video is skipped and the newspaper
        // appears within 1.1 s.
        Play.Get<Intro>("Intro").playVideo = false;
        Assert.Contains("NewspaperHeadline", Play.Do("wait 1.1", "show"));
    }

    [Fact]
    public void PauseStopsTimeAudioAndVideoEscapeLeavesSettingsThenContinuesAndMainMenuRestoresTime()
    {
        Play.MainMenu();
        ToGame();
        Play.Do("wait 1.5");
        VideoPlayer intro = Play.Get<VideoPlayer>("IntroVideo");
        Assert.Contains("[ContinueButton]", Play.Do("key Escape", "show"));
        // The video time read here must be unchanged after a second of pause.
        double t = intro.time;
        Play.Do("wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        Assert.False(intro.isPlaying);
        Assert.Equal(t, intro.time);

        // Escape from the pause settings goes back to the pause menu, not out of the pause.
        string left = Play.Do("click PauseSettingsButton", "key Escape", "show");
        Assert.Contains("[ContinueButton]", left);
        Assert.DoesNotContain("PauseMusicSliderLabel", left);
        Assert.Equal(0f, Time.timeScale);
        // Escape on the pause menu continues: time, audio and the intro video resume.
        Assert.DoesNotContain("[ContinueButton]", Play.Do("key Escape", "show"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.True(intro.isPlaying);

        // Leaving for the main menu from the pause menu restores the time scale and unpauses
        // audio.
        string menu = Play.Do("key Escape", "click PauseMainMenuButton", "wait 0.1", "show");
        Assert.Contains("MenuTitle: Тыквенный вестник", menu);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void MusicFadesInFromSilenceScaledByVolumeAndTheMusicSetting()
    {
        GameAudio.MusicVolume = 0.8f;
        Play.MainMenu();
        // The music starts from silence.
        Assert.Equal(0f, Volume("Music"));
        Play.Do("wait 1");
        Assert.True(Play.Get<AudioSource>("Music").isPlaying);
        Assert.Equal(0.2f, Volume("Music"), 2); // 0.5 x 0.8 x half faded in
        Play.Do("wait 1.5");
        // After 2.5 s the fade-in is complete: 0.5 × 0.8 = 0.4.
        Assert.Equal(0.4f, Volume("Music"), 3);
    }

    [Fact]
    public void EveryButtonClicksInactiveOnesIncludedAndThePenIsNotRepeatedWhileItPlays()
    {
        Play.MainMenu();
        // Even a button that hides itself on click gets its click sound.
        Assert.Contains("(sound: click)", Play.Do("click SettingsButton"));
        Assert.Contains("(sound: click)", Play.Do("click BackButton"));

        Play.Materials();
        Play.Do("click WitnessesFolder", "click Witness1File", "wait 0.5");
        string two = Play.Do("click StatementText 0.5 0.7", "click StatementText 0.5 0.3");
        // Both marks are logged, but the pen sound plays once, because it is still playing at the
        // second click.
        Assert.Equal(2, Count(two, "Показание отмечено"));
        Assert.Equal(1, Count(two, "(sound: pen)"));
        // One second later the pen sound has ended, so the next mark plays it again.
        Assert.Contains("(sound: pen)", Play.Do("wait 1", "click StatementText 0.5 0.1"));
    }

    [Fact]
    public void EnterInTheHalfDarkFadeInShortensTheFadeToTheNewspaper()
    {
        Play.MainMenu();
        ToGame();
        Play.Do("wait 0.5");
        // Half a second after the scene loads, the fade-in is still half dark.
        Assert.InRange(Overlay(), 0.45f, 0.55f);
        // Return during that fade reaches the newspaper within 0.6 s.
        Assert.Contains("NewspaperHeadline", Play.Do("key Return", "wait 0.6", "show"));

        Play.MainMenu(); // during the video the screen is clear: the whole fade
        ToGame();
        Play.Do("wait 1.5");
        // With the screen already clear, Return starts a full fade.
        Assert.Equal(0f, Overlay());
        Assert.DoesNotContain("NewspaperHeadline", Play.Do("key Return", "wait 0.6", "show"));
        // A full fade takes longer than 0.6 s but ends within 1.1 s.
        Assert.Contains("NewspaperHeadline", Play.Do("wait 0.5", "show"));
    }

    [Fact]
    public void AVideoPausedBeforeThePauseMenuStaysPausedAfterContinue()
    {
        Play.Materials();
        Play.Do("click CamerasFolder", "click Camera1File", "wait 1");
        // The video is paused before Escape. Opening and closing the pause menu does not resume
        // it, so the time stays at 00:01.
        Play.Do("click PlayPauseButton", "key Escape", "key Escape", "wait 1");
        Assert.False(Play.Get<VideoPlayer>("Screen").isPlaying);
        Assert.Contains("TimeText: 00:01 / 01:00", Play.Do("show"));
    }

    [Fact]
    public void MusicDucksWhileAListedVideoPlaysAndComesBackAfter()
    {
        GameAudio.MusicVolume = 1f;
        Play.MainMenu();
        ToGame();
        Play.Do("wait 4");
        Assert.Equal(0.075f, Volume("Music"), 3); // 0.5 x 1 x 1 x quiet 0.15
        Play.Do("key Return", "wait 4");
        // After Return skips the intro video, the music comes back to its full 0.5 within 4 s.
        Assert.Equal(0.5f, Volume("Music"), 3);
    }
}
