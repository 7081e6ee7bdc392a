// The verdict board, its endings and the statistics screen, driven as a player would.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// Cards are numbered by their order in the notebook, and Pin refers to them as EntryCard(Clone)#n.
/// </summary>
public class VerdictTests
{
    // Marks statement lines: file 1 Соседка (5 lines), 2 Курьер (4 lines); line i is the i-th band.
    static void Witness(int file, int lines, params int[] marked)
    {
        Play.Do("click WitnessesFolder", "click Witness" + file + "File");
        foreach (int i in marked) Play.Do("click StatementText 0.5 " + (1 - (i + 0.5) / lines).ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Twenty-five seconds into interrogation 2, a line by the suspect named in the helper is
    /// marked.
    /// </summary>
    static void Lanskaya3() { Play.Do("click InterrogationsFolder", "click Interrogation2File", "wait 25", "click MarkButton"); }
    /// <summary>
    /// Eight seconds of camera 1 reach moment 0, whose zone is then found.
    /// </summary>
    static void Camera1Moment0() { Play.Do("click CamerasFolder", "click Camera1File", "wait 8", "click ExamineButton", "click Zone(Clone)"); }
    /// <summary>
    /// Confirms the verdict dialog and waits one second for the board.
    /// </summary>
    static void Board() { Play.Do("click VerdictButton", "click ConfirmYes", "wait 1"); }
    static string Pin(int card, string target)
    {
        // Drags the card onto the target and returns the log, which includes any sound printed.
        return Play.Do("point EntryCard(Clone)#" + card, "down", "point " + target, "up", "wait 0.1");
    }
    /// <summary>
    /// Returns null when no line starts with the prefix.
    /// </summary>
    static string Line(string text, string start) { return text.Split('\n').FirstOrDefault(l => l.StartsWith(start)); }

    [Fact]
    public void VerdictButtonNeedsEvidenceAndTheBoardPinsAndFreesStickers()
    {
        Play.Materials();
        string shown = Play.Do("click VerdictButton", "show");
        // With no notebook evidence the verdict button is hidden, and clicking it opens no confirm
        // dialog.
        Assert.DoesNotContain("[VerdictButton]", shown);
        Assert.DoesNotContain("ConfirmText", shown);
        Witness(2, 4, 3);
        // The No answer closes the dialog without opening the board.
        Assert.DoesNotContain("ConfirmText", Play.Do("click VerdictButton", "click ConfirmNo", "show"));
        Assert.Contains("ConfirmText", Play.Do("click VerdictButton", "show"));
        shown = Play.Do("click ConfirmYes", "wait 1", "show");
        Assert.Contains("VerdictTitle", shown);
        Assert.Contains("NotebookTitle", shown);
        Assert.Contains("HelpText", shown);
        Assert.DoesNotContain("WitnessTitle", shown);
        Assert.DoesNotContain("MessengerTitle", shown);
        Assert.DoesNotContain("[VerdictButton]", shown);
        // No accuse button is shown until a sticker is pinned.
        Assert.DoesNotContain("[Accuse", shown);
        // the story is frozen: no messages come in while the board is open
        string badge = Line(Play.Do("wait 5", "show"), "MessengerBadgeText"); // after the notebook's hint
        // After 150 s more the badge line is unchanged.
        Assert.Equal(badge, Line(Play.Do("wait 150", "show"), "MessengerBadgeText"));

        // A drop on an empty part of the board pins nothing.
        Assert.DoesNotContain("StickerText", Pin(1, "VerdictPanel 0.1 0.1") + Play.Do("show"));
        Assert.Contains("(sound: sticker_on)", Pin(1, "Suspect2Card"));
        shown = Play.Do("show");
        Assert.Contains("StickerText: <b>Курьер</b>", shown);
        Assert.Contains("EntryText: <s><b>Курьер", shown);
        Assert.DoesNotContain("[EntryCross]", shown);
        Assert.Contains("[Accuse2Button]", shown);
        // Only the suspect holding a sticker gets an accuse button. The pinned entry is struck
        // through and loses its cross.
        Assert.DoesNotContain("[Accuse1Button]", shown);

        shown = Play.Do("click StickerRemove", "wait 0.1", "show");
        Assert.DoesNotContain("StickerText", shown);
        Assert.Contains("EntryText: <b>Курьер", shown);
        Assert.Contains("[EntryCross]", shown);
        // Removing the sticker restores the entry and its cross, and takes suspect 2's accuse
        // button away.
        Assert.DoesNotContain("[Accuse2Button]", shown);
    }

    [Fact]
    public void BlackoutBlocksTheVerdictAndTheDeathCountdownRunsOnTheBoard()
    {
        Play.Materials();
        Witness(2, 4, 3);
        Story story = Play.Get<Story>("Story");
        // Waits up to 900 s, one second at a time, until the blackout starts.
        for (int i = 0; i < 900 && !story.IsDark(); i++) Play.Do("wait 1");
        string shown = Play.Do("click VerdictButton", "show");
        Assert.DoesNotContain("[VerdictButton]", shown);
        // During the blackout the verdict button is hidden and cannot be used.
        Assert.DoesNotContain("ConfirmText", shown);
        Play.Do("wait 5");
        // Five seconds later the button is back.
        Assert.Contains("[VerdictButton]", Play.Do("show"));
        Board();
        shown = Play.Do("wait 5", "show");
        // Five seconds after the board opens, the countdown shows 03 or 04 minutes.
        Assert.Matches("VerdictTimer: 0[34]:", shown);
        string badge = Line(shown, "MessengerBadgeText");
        shown = Play.Do("wait 250", "show");
        Assert.Contains("VerdictTimer: 00:00", shown);
        // After 250 s more the countdown reaches 00:00, and no messages arrive meanwhile.
        Assert.Equal(badge, Line(shown, "MessengerBadgeText"));
    }

    [Fact]
    public void GuiltyWithAPairGivesEnding0ThroughBothSlidesByEnterToTheEndPanel()
    {
        Play.Materials();
        Witness(2, 4, 3);
        Lanskaya3();
        Board();
        Pin(1, "Suspect2Card");
        Pin(2, "Suspect2Card");
        Play.Get<Verdict>("Verdict").slideTime = 0f;
        string log = Play.Do("click Accuse2Button");
        Assert.Contains("Пара собрана: Полночь у подъезда", log);
        // The courier's line plus the suspect's own line form a pair, scoring 4 points with no
        // false leads.
        Assert.Contains("Очки обвинения: 4, пар: 1, ложных следов: 0", log);
        Assert.Contains("Вердикт: концовка 0", log);
        // The first slide does not appear at once: the image is absent at the click and shown 2.6
        // s later.
        Assert.Null(Program.Find("EndingImage"));
        Play.Do("wait 2.6");
        Assert.Equal("ending_caught", Play.Get<Image>("EndingImage").sprite.name);
        Assert.Contains("EnterHint", Play.Do("wait 1", "show"));
        Play.Do("wait 5");
        // With slideTime 0 a slide stays until Return, even after 5 s.
        Assert.Equal("ending_caught", Play.Get<Image>("EndingImage").sprite.name);
        Assert.Contains("EnterHint", Play.Do("key Return", "wait 2.1", "show"));
        Assert.Equal("ending_caught_2", Play.Get<Image>("EndingImage").sprite.name);
        Assert.Contains("TitleSubText: Дело закрыто", Play.Do("key Return", "wait 2.1", "show"));
        // The second Return leaves the slides for the closing title.
        Assert.Null(Program.Find("EndingImage"));
        string shown = Play.Do("wait 5", "show");
        Assert.Contains("EndGameTitle: Итоги расследования", shown);
        Assert.Contains("[EndMainMenuButton]", shown);
        Assert.Contains("[EndQuitButton]", shown);
    }

    [Fact]
    public void PointsEnoughWithoutAPairGiveEnding2()
    {
        Play.Materials();
        // Two witness lines and no interrogation line: 4 points and no pair.
        Witness(1, 5, 3);
        Witness(2, 4, 3);
        Board();
        Pin(1, "Suspect2Card");
        Pin(2, "Suspect2Card");
        string log = Play.Do("click Accuse2Button");
        Assert.Contains("Очки обвинения: 4, пар: 0, ложных следов: 0", log);
        Assert.Contains("Вердикт: концовка 2", log);
    }

    [Theory]
    [InlineData(1, true, "Дело закрыто. Слишком поздно", "ending_late")]
    [InlineData(2, false, "Расследование продолжается", "ending_open")]
    [InlineData(3, false, "Вы ошиблись", "wrong_voronov ending_wrong_2")]
    public void TheOtherEndingsWithTheirSlidesTurnedBySlideTime(int ending, bool late, string title, string slides)
    {
        Play.Materials();
        Witness(2, 4, 3);
        Lanskaya3();
        if (ending == 2) Camera1Moment0(); // a false lead costs a point
        // Waiting 900 s first makes the verdict late.
        if (late) Play.Do("wait 900");
        Board();
        string suspect = ending == 3 ? "1" : "2";
        // Ending 2 also pins the third card, the camera entry, as the false lead. The other
        // endings pin two cards.
        for (int card = 1; card <= (ending == 2 ? 3 : 2); card++) Pin(card, "Suspect" + suspect + "Card");
        // With slideTime 1 the slides turn by themselves, without Return.
        Play.Get<Verdict>("Verdict").slideTime = 1f;
        string log = Play.Do("click Accuse" + suspect + "Button");
        Assert.Contains("Вердикт: концовка " + ending, log);
        // The same pair scores 3 here, one point below the 4 of the first ending test.
        if (ending == 2) Assert.Contains("Очки обвинения: 3, пар: 1, ложных следов: 1", log);
        List<string> seen = new List<string>();
        string shown = "";
        // Samples every 0.1 s, up to 20 s, and records each new sprite name in order until the end
        // panel appears.
        for (int i = 0; i < 200 && Program.Find("EndGamePanel") == null; i++)
        {
            shown += Play.Do("wait 0.1", "show");
            GameObject image = Program.Find("EndingImage");
            string sprite = image != null ? image.GetComponent<Image>().sprite.name : null;
            if (sprite != null && !seen.Contains(sprite)) seen.Add(sprite);
        }
        Assert.Equal(slides, string.Join(" ", seen));
        Assert.Contains("TitleSubText: " + title + "\n", shown);
        Assert.Contains("EndGameTitle", Play.Do("wait 1.1", "show"));
    }

    [Fact]
    public void StatsCountTheInvestigationFromTheIntrosEnd()
    {
        Play.MainMenu();
        Play.Do("click NewGameButton", "wait 2", "key Return", "wait 2", "key Return");
        for (int i = 0; i < 500 && Intro.playing; i++) Play.Do("wait 0.02");
        Assert.False(Intro.playing);
        // The expected investigation time is measured from the moment the intro stops playing.
        float start = Time.time;
        Play.Reply();
        Camera1Moment0();
        Lanskaya3();
        Witness(2, 4, 3);
        Play.Do("click NotebookIcon", "click NotebookClose", "key Tab", "key Tab");
        Board();
        Pin(1, "Suspect1Card");
        Pin(2, "Suspect2Card");
        // Only cards 2 and 3 are on suspect 2, so the accusation counts 2 items of evidence.
        Pin(3, "Suspect2Card");
        string badge = Line(Play.Do("show"), "MessengerBadgeText: ");
        // Twenty characters strip "MessengerBadgeText: ", leaving the number. With no badge the
        // count is 0.
        string unread = badge != null ? badge.Substring(20) : "0";
        Play.Do("click Accuse2Button");
        // Whole seconds become mm:ss, so 75 s gives 01:15.
        int t = (int)(Time.time - start);
        string stats = Play.Do("wait 4", "key Return", "wait 3", "key Return", "wait 7", "show");
        Assert.Contains(
            "StatsText: Время расследования: " + (t / 60).ToString("00") + ":" + (t % 60).ToString("00") + "\n" +
            "Записей в блокноте: 3\nУлик с камер: 1 из 8\nРеплик с допросов: 1\nФраз из показаний: 1\n" +
            "Улик в обвинении: 2\n\nБлокнот открыт: 3\nСтоп-кадров: 1\nНепрочитанных сообщений: " + unread + "\n", stats);
    }

    [Fact]
    public void AFullSuspectRejectsADropAndItsStickersOverlapInARowWithTheHoveredOnTop()
    {
        Play.Materials();
        Witness(1, 5, 1, 3, 4);
        Witness(2, 4, 1, 3);
        Camera1Moment0();
        Board();
        // Five of the six cards go onto suspect 1.
        for (int card = 1; card <= 5; card++) Pin(card, "Suspect1Card");
        string log = Play.Do("click NextButton") + Pin(1, "Suspect1Card");
        string shown = Play.Do("show");
        // A sixth drop onto a full suspect is rejected: no sound, still five stickers, and the
        // camera entry stays unstruck.
        Assert.DoesNotContain("sticker_on", log);
        Assert.Equal(5, Count(shown, "StickerText"));
        Assert.Contains("EntryText: <b>Камера 1", shown);

        Play.Do("point VerdictTitle", "wait 0.1");
        float[] x = Enumerable.Range(1, 5).Select(k => Play.Get<RectTransform>("Sticker(Clone)#" + k).anchoredPosition.x).ToArray();
        Assert.Equal(new float[] { 0, 80, 160, 240, 320 }, x); // 120 wide in 440: a step of 80, overlapping
        GameObject second = Program.Find("Sticker(Clone)#2");
        Play.Do("point Sticker(Clone)#2 0.3 0.5", "wait 0.1");
        // The hovered sticker moves to the last sibling slot, drawn on top, so the #5 lookup now
        // finds it.
        Assert.Same(second, Program.Find("Sticker(Clone)#5"));
        Play.Do("point VerdictTitle", "wait 0.1");
        // Once the pointer leaves, the sticker goes back to its place in the row.
        Assert.Same(second, Program.Find("Sticker(Clone)#2"));
    }

    [Fact]
    public void AnEntryAlreadyPinnedCannotBeDraggedAgain()
    {
        Play.Materials();
        Witness(2, 4, 3);
        Board();
        Pin(1, "Suspect2Card");
        string during = Play.Do("point EntryCard(Clone)#1", "down", "point Suspect1Card", "show");
        // Dragging a card that is already pinned creates no second sticker, even mid-drag.
        Assert.Equal(1, Count(during, "StickerText"));
        string shown = Play.Do("up", "wait 0.1", "show");
        Assert.Equal(1, Count(shown, "StickerText"));
        Assert.Contains("[Accuse2Button]", shown);
        // After the drop, the sticker stays with suspect 2 and no accuse button appears for
        // suspect 1.
        Assert.DoesNotContain("[Accuse1Button]", shown);
    }
}
