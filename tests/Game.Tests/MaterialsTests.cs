// The case materials on the desktop: camera footage, video controls, interrogations, witness
// statements, dossiers and the notebook, driven through the example's commands.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.Universal;
using Xunit;
using static Play;

/// <summary>
/// Every test starts from Materials or Play.MainMenu. Play resets only the time scale, the audio
/// pause and the exception count, so each case rebuilds the rest of its state through commands.
/// </summary>
public class MaterialsTests
{
    // The desktop after the senior investigator's reply, when the folders are shown.
    static void Materials()
    {
        Play.Materials();
        // Guards the later clicks: the folders must be on the desktop before any test opens them.
        Has(Show(), "[CamerasFolder]");
    }

    // Runs the commands, then show.
    static string Show(params string[] commands) { return Play.Do(commands.Append("show").ToArray()); }
    /// <summary>
    /// Counts only objects active in the hierarchy, so clones that are hidden are left out, such as
    /// marks that are gone or entries on another notebook tab or page.
    /// </summary>
    static int Count(string name) { return Engine.All().Count(go => go.name == name && go.activeInHierarchy); }
    /// <summary>
    /// The tests compare the returned sprite name with asset names such as pause, play or photo_
    /// plus a suspect's name.
    /// </summary>
    static string Sprite(string name) { return Play.Get<Image>(name).sprite.name; }

    [Fact]
    public void CameraFootageMarksPlayedMomentsAndExaminedZonesGoToTheNotebook()
    {
        // Camera 1 runs 60 s. A slider value times 60 gives the position, so 0.05 is 3 s and 0.9
        // is 54 s.
        Materials();
        // scrubbed through moment 1 and past the rest: no mark
        Play.Do("click CamerasFolder", "click Camera1File", "wait 1", "point TimelineSlider 0.05 0.5", "down",
            "point TimelineSlider 0.4 0.5", "point TimelineSlider 0.9 0.5", "up", "wait 1");
        // A drag that jumps over moment 1 does not count as playing it, so no mark appears.
        Assert.Equal(0, Count("TimelineMark(Clone)"));
        // The seek to 3 s plus 8 s of play reaches 11 s. That passes moment 1, and the clock now
        // reads 21:05.
        Has(Show("point TimelineSlider 0.05 0.5", "down", "up", "click PlayPauseButton", "wait 8"),
            "PlayerTitle: Камера 1", "ClockText: 31.10  21:05");
        // Playing through the moment leaves exactly one mark on the timeline.
        Assert.Equal(1, Count("TimelineMark(Clone)"));
        float a = Play.Get<Image>("TimelineMark(Clone)").color.a;
        Play.Do("wait 0.1");
        // Two reads 0.1 s apart give different alpha values, so the mark's transparency keeps
        // changing while it is shown.
        Assert.NotEqual(a, Play.Get<Image>("TimelineMark(Clone)").color.a);

        // Outside examine mode, a right-click on the screen prints no time and position readout.
        Lacks(Play.Do("point Screen 0.1 0.9", "down right", "up right"), "Время");
        string s = Show("click ExamineButton", "wait 1");
        Has(s, "[BackButton]");
        // Examine mode hides the timeline, play and examine controls and leaves only the Back
        // button.
        Lacks(s, "[TimelineSlider", "[PlayPauseButton]", "[ExamineButton]");
        // In examine mode the right-click prints the frozen time, about 11 s from the trace above,
        // and the normalised click point.
        Assert.Matches(@"Время: 11\.\d   Позиция: 0\.10 ; 0\.90", Play.Do("point Screen 0.1 0.9", "down right", "up right"));
        // Finding the zone logs the evidence and leaves examine mode: the timeline and the examine
        // button are listed again.
        Has(Show("click Zone(Clone)"), "Улика найдена: Мужчина в тёмной куртке", "[ExamineButton]", "[TimelineSlider");
        // Once the moment's zone is found, its mark is removed.
        Assert.Equal(0, Count("TimelineMark(Clone)"));
        s = Show("click ExamineButton", "click BackButton");
        Has(s, "[PlayPauseButton]");
        // Leaving examine mode through Back restores the play button and hides Back again.
        Lacks(s, "[BackButton]");
        // The found zone becomes a notebook entry on tab 1, titled with the camera and the clock
        // time of the moment.
        Has(Show("click NotebookIcon", "click Tab1"), "EntryText: <b>Камера 1, 21:05</b>\nМужчина в тёмной куртке курит у подъезда");

        // Camera 2 hides its second moment: two marks once the whole clip has played
        Play.Do("click Camera2File", "wait 61");
        // Waiting 61 s covers the whole 60 s clip, so both moments of camera 2 get marked, the
        // hidden one included.
        Assert.Equal(2, Count("TimelineMark(Clone)"));
    }

    [Fact]
    public void VideoControlsPlayPauseSeekAndRestartAtTheEnd()
    {
        Materials();
        // Two seconds of a 60 s clip give a slider value of 2/60, about 0.033, which prints as
        // 0.03.
        Has(Show("click CamerasFolder", "click Camera1File", "wait 2"), "TimeText: 00:02 / 01:00", "[TimelineSlider 0.03]");
        // While the video plays, the icon shows pause, the action the button would take.
        Assert.Equal("pause", Sprite("PlayPauseIcon"));
        // The click pauses the video, so one more second of waiting leaves it at 00:02.
        Has(Show("click PlayPauseButton", "wait 1"), "TimeText: 00:02 / 01:00");
        Assert.Equal("play", Sprite("PlayPauseIcon"));
        // Space resumes playback, so one second later the time is 00:03.
        Has(Show("key Space", "wait 1"), "TimeText: 00:03 / 01:00");
        // Space does nothing under the pause menu
        Has(Show("key Space", "key Escape", "key Space", "key Escape", "wait 1"), "TimeText: 00:03 / 01:00");
        // The drag ends at 0.5, so the slider reports 0.50. The video is still paused, so the
        // second of waiting does not move it past that point.
        Has(Show("point TimelineSlider 0.2 0.5", "down", "point TimelineSlider 0.5 0.5", "up", "wait 1"),
            "TimeText: 00:29 / 01:00", "[TimelineSlider 0.50]");
        // Seeking to the very end and pressing play starts again from 0, giving 00:01 after one
        // second.
        Has(Show("point TimelineSlider 1 0.5", "down", "up", "click PlayPauseButton", "wait 1"), "TimeText: 00:01 / 01:00");
    }

    [Fact]
    public void InterrogationShowsSubtitlesAndMarksTheSuspectsLines()
    {
        Materials();
        // Four seconds in, the investigator's question is the current subtitle.
        string s = Show("click InterrogationsFolder", "click Interrogation1File", "wait 4");
        Has(s, "PlayerTitle: Допрос: Глеб Воронов", "SubtitleText: Следователь: Где вы были вечером 31 октября?");
        // During the investigator's line the mark button is hidden, and clicking it logs no mark.
        Lacks(s + Play.Do("click MarkButton"), "[MarkButton]", "Реплика отмечена");
        // At 7 s no line is spoken, so no subtitle is listed.
        Lacks(Show("wait 3"), "SubtitleText");

        // At 10 s the suspect's line is shown. Marking it logs 00:08, where the line starts, and
        // the button text switches to the unmark label.
        Has(Show("wait 3", "click MarkButton"), "SubtitleText: Глеб Воронов: Дома, смотрел футбол. Выходил только покурить.",
            "Реплика отмечена: Глеб Воронов, 00:08,", "MarkButtonText: Снять отметку");
        // The tab 2 entry quotes the preceding question in small grey italics above the marked
        // line.
        Has(Show("click NotebookIcon", "click Tab2"), "EntryText: <b>Глеб Воронов, 00:08</b>\n<i><size=85%><color=#666666FF>" +
            "Следователь: «Где вы были вечером 31 октября?»</color></size></i>\nГлеб Воронов: «Дома,");
        s = Show("click MarkButton");
        Has(s, "Отметка снята", "MarkButtonText: Отметить реплику");
        // Unmarking removes the entry from the open notebook at once.
        Lacks(s, "EntryText");

        // lines 2 and 3 of the third interrogation overlap: the earlier one is shown
        Has(Show("click Interrogation3File", "wait 19.5"), "SubtitleText: Следователь: Опишите её.");
    }

    [Fact]
    public void WitnessStatementHighlightsAndMarksLines()
    {
        Materials();
        // The click at 0.9 hits band 0, the investigator's line.
        string s = Show("click WitnessesFolder", "click Witness1File", "point StatementText 0.5 0.9", "wait 0.1", "click StatementText 0.5 0.9");
        Has(s, "WitnessName: Соседка", "StatementText: <link=\"0\"><b>Следователь:</b> Что вы видели");
        // The investigator's lines get neither the hover highlight nor a mark.
        Lacks(s, "<mark", "Показание отмечено");

        // Hovering a witness line gives it the translucent grey highlight.
        Has(Show("point StatementText 0.5 0.7"), "<link=\"1\"><mark=#80808040><b>Соседка:");
        // Clicking the hovered line marks it. The colour switches to yellow and the mark is logged
        // with the witness's name and the quote.
        Has(Show("click StatementText 0.5 0.7"), "Показание отмечено: Соседка, Соседка: «Около девяти", "<link=\"1\"><mark=#FFE60080><b>Соседка:");
        // A marked line keeps its yellow while another line, band 4 at 0.1, takes the grey hover
        // highlight.
        Has(Show("point StatementText 0.5 0.1"), "<link=\"1\"><mark=#FFE60080>", "<link=\"4\"><mark=#80808040>");
        Has(Show("click NotebookIcon", "click Tab3"),
            "EntryText: <b>Соседка</b>\n<i><size=85%><color=#666666FF>Следователь: «Что вы видели");
        s = Show("click StatementText 0.5 0.7");
        // Clicking a marked line again unmarks it. The pointer is still on it, so it falls back to
        // the grey hover highlight.
        Has(s, "Пометка снята: Соседка", "<link=\"1\"><mark=#80808040>");
        Lacks(s, "EntryText");

        // a statement opens at its top
        RectTransform box = Play.Get<RectTransform>("StatementBox");
        // Scrolls the statement box down by 150 so that the reset can be checked.
        box.anchoredPosition = new Vector2(0, 150);
        Has(Show("click Witness2File"), "WitnessName: Курьер");
        // Opening a different statement puts the box's y back to 0.
        Assert.Equal(0f, box.anchoredPosition.y);
    }

    [Fact]
    public void DossierShowsTheSuspectsCardAndCloses()
    {
        Materials();
        // Fields with no value are shown as "-" in the dossier text.
        Has(Show("click DossiersFolder", "click Suspect2File"), "DossierTitle: Досье - Ирина Ланская", "DossierName: Ирина Ланская",
            "DossierInfo: <b>Дата рождения:</b> 07.11.1991\n<b>Пол:</b> женский\n<b>Рост:</b> 168 см\n<b>Вес:</b> -\n" +
            "<b>Место работы:</b> студия йоги «Лотос»\n<b>Особые приметы:</b> -\nDossierNotes: Знакома");
        // The photo sprite name is "photo_" followed by the suspect's name.
        Assert.Equal("photo_Ирина Ланская", Sprite("Photo"));
        Lacks(Show("click DossierCloseButton"), "DossierName");
    }

    // Five witness lines (tab 3), one interrogation line (tab 2); the notebook left open.
    static void MarkSix()
    {
        Play.Do("click WitnessesFolder", "click Witness1File", "click StatementText 0.5 0.7",
            "click StatementText 0.5 0.3", "click StatementText 0.5 0.1", "click Witness2File", "click StatementText 0.5 0.6",
            "click StatementText 0.5 0.1", "click WitnessClose", "click InterrogationsFolder", "click Interrogation1File",
            "wait 10", "click MarkButton", "click PlayerClose", "key Tab", "wait 0.1");
    }

    [Fact]
    public void NotebookOpensOnTabAndIconAndShowsItsTabsAndPages()
    {
        Play.MainMenu();
        // Two seconds after a new game the intro is running, and Tab does not open the notebook.
        Lacks(Show("click NewGameButton", "wait 2", "key Tab"), "NotebookTitle");
        Materials();
        Stats stats = Play.Get<Stats>("Stats");
        // An empty notebook still has one page.
        Has(Show("key Tab"), "PageText: 1 / 1");
        // A second Tab closes the notebook. Under the pause menu, opened and closed by the two
        // Escapes, Tab is ignored.
        Lacks(Show("key Tab") + Show("key Escape", "key Tab", "key Escape"), "NotebookTitle");
        string s = Show("click CamerasFolder", "click Camera1File", "click NotebookIcon");
        // A notebook opened over the player is listed after the player's title.
        Assert.True(s.IndexOf("NotebookTitle") > s.IndexOf("PlayerTitle"));
        // The two opens counted are the Tab press and the icon click. The Tab under the pause menu
        // is not counted.
        Assert.Equal(2, stats.notebookOpens);
        Lacks(Show("click NotebookClose"), "NotebookTitle");

        MarkSix();
        // The tab that opens by default holds all six entries: five fit on page 1, and page 2
        // holds the interrogation entry.
        Has(Show(), "PageText: 1 / 2");
        Assert.Equal(5, Count("EntryText"));
        Has(Show("click NextButton"), "PageText: 2 / 2", "EntryText: <b>Глеб Воронов, 00:08</b>");
        Has(Show("click PrevButton"), "PageText: 1 / 2");
        Has(Show("click Tab2"), "PageText: 1 / 1");
        Assert.Equal(1, Count("EntryText"));
        Has(Show("click Tab1"), "PageText: 1 / 1");
        // No camera entries were made, so tab 1 is empty but still shows one page.
        Assert.Equal(0, Count("EntryText"));
        Play.Do("click Tab3", "click EntryCross");
        Assert.Equal(4, Count("EntryText"));
        // One removed of six leaves five ids, while tab 3 now shows four witness entries.
        Assert.Equal(5, Play.Get<Notebook>("NotebookPanel").entryId.Count);

        // pinned in the verdict: struck through, no cross
        Has(Show("click Tab0", "click VerdictButton", "click ConfirmYes", "point EntryCard(Clone)#1 0.3 0.5", "down",
            "point Suspect2Card", "up", "wait 0.1"), "EntryText: <s><b>Соседка</b>");
        // Every card but the pinned one keeps its removal cross.
        Assert.Equal(Count("EntryCard(Clone)") - 1, Count("EntryCross"));
    }

    [Fact]
    public void NotebookIsLockedWhileTheLightIsOut()
    {
        Materials();
        Light2D light = Play.Get<Light2D>("RoomLight");
        // Advances in one-second steps for up to 800 s until the room light first dims.
        for (int i = 0; i < 800 && light.intensity == 1f; i++) Play.Do("wait 1");
        Assert.True(light.intensity < 1f);
        // Tab is ignored while the light is out.
        Lacks(Show("key Tab"), "NotebookTitle");
        // Five seconds later the light is back and Tab opens the notebook again.
        Has(Show("wait 5", "key Tab"), "NotebookTitle");
    }

    [Fact]
    public void CameraClockFollowsAnchorsThenRealTimeAndWrapsPastMidnight()
    {
        Materials();
        // after the last anchor (40 s, 21:20) real time, not the segment's rate
        Has(Show("click CamerasFolder", "click Camera1File", "wait 55"), "ClockText: 31.10  21:20");
        // a single anchor, 23:59:30, runs on past midnight
        Has(Show("click Camera2File", "wait 35"), "ClockText: 31.10  00:00");
        // anchors 0 s 23:50 and 20 s 24:10 (the file the story reveals)
        Has(Show("click PlayerClose", "wait 400", "click CamerasFolder", "click NewCameraFile", "wait 5"), "ClockText: 31.10  23:55");
        // 5 + 7 = 12 s of a 20 s segment that spans 20 minutes adds 12 minutes to 23:50, giving
        // 00:02.
        Has(Show("wait 7"), "ClockText: 31.10  00:02");
        // At 30 s the clip is 10 s past the last anchor at 00:10. Real time adds only seconds, so
        // the minute stays 00:10.
        Has(Show("wait 18"), "ClockText: 31.10  00:10");
    }

    [Fact]
    public void NotebookPagesKeepTallCardsAloneAndThePageInRange()
    {
        Materials();
        MarkSix();
        // MarkSix leaves six entries on two pages, and Next moves to page 2.
        Has(Show("click NextButton"), "PageText: 2 / 2");
        // Removing the only card on page 2 drops the count to one page and brings the view back
        // into range at page 1.
        Has(Show("click EntryCross", "wait 0.1"), "PageText: 1 / 1");
        Assert.Equal(5, Count("EntryText"));
        // a page lower than any card: each card gets a page alone
        Play.Get<RectTransform>("Page").sizeDelta = new Vector2(500, 60);
        // Page height 60 is below any card's height, so the five witness cards take five pages.
        Has(Show("click Tab3"), "PageText: 1 / 5");
        Assert.Equal(1, Count("EntryText"));
        // Four Next clicks reach page 5 of 5, one card still showing.
        Has(Show("click NextButton", "click NextButton", "click NextButton", "click NextButton"), "PageText: 5 / 5");
        Assert.Equal(1, Count("EntryText"));
    }

    [Fact]
    public void ExamineShowsOnlyTheCurrentMomentsZonesNotYetFound()
    {
        Materials();
        // At 3 s the first moment has not been reached, so no zone is active.
        Has(Play.Do("click CamerasFolder", "click Camera1File", "wait 3", "click ExamineButton", "point Zone(Clone)"), "no active object Zone(Clone)");
        // Back and 7 more seconds of play bring the video to 10 s, where the moment's zone can be
        // found.
        Has(Play.Do("click BackButton", "click PlayPauseButton", "wait 7", "click ExamineButton", "click Zone(Clone)"), "Улика найдена");
        // After reopening the file at 10 s, the zone already found is not offered again.
        Has(Play.Do("click Camera1File", "wait 10", "click ExamineButton", "point Zone(Clone)"), "no active object Zone(Clone)");
    }
}
