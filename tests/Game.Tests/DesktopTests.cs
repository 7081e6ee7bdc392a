// Desktop folders and windows, the messenger, the story and the hints, driven as a player would.
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Xunit;
using static Play;

public class DesktopTests
{
    // A new game whose senior investigator has been answered, so the materials are on the desktop.
    static string Materials()
    {
        Play.Materials();
        return Play.Do("wait 2", "show");
    }

    static bool Above(string shown, string top, string below) { return shown.IndexOf(top) > shown.IndexOf(below); }
    static float Light() { return Play.Get<Light2D>("RoomLight").intensity; }

    // Frame by frame until the blackout darkens the room.
    static void WaitForDark(float seconds)
    {
        for (int i = 0; i < seconds * 50 && Light() >= 1f; i++) Play.Do("wait 0.02");
        Assert.True(Light() < 1f);
    }

    static string Timer(string shown, string name) { return shown.Substring(shown.IndexOf(name + ": ") + name.Length, 7); }

    [Fact]
    public void FoldersStartClosedAndOnlyOneIsOpen()
    {
        string shown = Materials();
        Has(shown, "[CamerasFolder]");
        Lacks(shown, "CamerasTitle", "InterrogationsTitle", "WitnessesTitle", "DossiersTitle");
        Has(Play.Do("click CamerasFolder", "show"), "[Camera1File]");
        shown = Play.Do("click WitnessesFolder", "show");
        Has(shown, "[Witness1File]");
        Lacks(shown, "Camera1File");
        Play.Get<DesktopController>("Desktop").OpenFolder(4);
        Lacks(Play.Do("show"), "WitnessesTitle", "CamerasTitle");
    }

    [Fact]
    public void WindowsRiseDragMaximizeAndClose()
    {
        Materials();
        // the player window opens over the messenger, covering all of it but a strip on the right
        Play.Do("click CamerasFolder", "click Camera1File", "click CamerasClose");
        Assert.False(Above(Play.Do("click MessengerWindow 0.02 0.5", "show"), "ChatTitle", "PlayerTitle"));
        Assert.True(Above(Play.Do("click MessengerWindow 0.97 0.5", "show"), "ChatTitle", "PlayerTitle"));
        Assert.True(Above(Play.Do("click PlayerWindow 0.005 0.5", "show"), "PlayerTitle", "ChatTitle"));
        Play.Do("click PlayerClose");

        RectTransform msg = Play.Get<RectTransform>("MessengerWindow");
        Play.Do("point MessengerTitleBar", "down", "point Desktop 0.3 0.9");
        Assert.Equal(new Vector2(576, 572), msg.anchoredPosition);
        // past the bottom-left corner it stops at the desktop's edges
        Play.Do("point Desktop 0 0", "up", "point Desktop 0.5 0.5");
        Assert.Equal(new Vector2(500, 380), msg.anchoredPosition);
        // a press on a title-bar button does not drag
        Play.Do("point MessengerMaximize", "down", "point Desktop 0.9 0.9", "up");
        Assert.Equal(new Vector2(500, 380), msg.anchoredPosition);

        Rect full = new Rect(-960, -520, 1920, 1040);
        Play.Do("click MessengerMaximize", "wait 0.1");
        Assert.InRange(msg.rect.width, 1100f, 1800f);
        Play.Do("wait 0.2");
        Assert.Equal(full, msg.rect);
        Assert.Equal(new Vector3(960, 520, 0), msg.position);
        Play.Do("click MessengerMaximize", "wait 0.3");
        Assert.Equal(new Vector2(500, 380), msg.anchoredPosition);

        Play.Get<DesktopWindow>("MessengerWindow").smooth = false;
        Play.Do("click MessengerMaximize");
        Assert.Equal(full, msg.rect);
        Lacks(Play.Do("click MessengerClose", "show"), "ChatTitle");
    }

    [Fact]
    public void AWindowLargerThanTheDesktopKeepsToItsTopLeftWhileDragged()
    {
        Materials();
        RectTransform msg = Play.Get<RectTransform>("MessengerWindow");
        msg.sizeDelta = new Vector2(2400, 1200);
        Play.Do("point MessengerTitleBar", "down");
        foreach (string to in new[] { "0.5 0.5", "0 0", "1 1", "1 0" })
        {
            Play.Do("point Desktop " + to);
            Assert.Equal(0f, msg.position.x + msg.rect.xMin);
            Assert.Equal(1080f, msg.position.y + msg.rect.yMax);
        }
        Play.Do("up");
    }

    [Fact]
    public void MessengerTypesQueuedMessagesCountsUnreadAndAsksForReplies()
    {
        Play.MainMenu();
        Lacks(Play.Do("click NewGameButton", "wait 2", "key M", "show"), "ChatTitle");
        string shown = Play.Do("key Return", "wait 2", "key Return", "wait 9", "show");
        // archive chats under the pinned one; empty ones hidden
        Assert.True(Above(shown, "Contact0Text: Андрей", "Contact7Text"));
        Assert.True(Above(shown, "Contact2Text: Скидки Тут", "Contact0Text"));
        Has(shown, "TypingText: Старший следователь печатает");
        Lacks(shown, "Contact1Text", "StatusText", "Reply0Button");

        Has(Play.Do("wait 15", "show"), "[Reply1Button]");
        shown = Play.Do("click Contact0", "show");
        Has(shown, "StatusText: в сети", "PlayerBubble(Clone): Давай");
        Lacks(shown, "Reply1Button");

        // 0.02 s a character: these 38 take 0.76 s
        shown = Play.Do("click Contact7", "click Reply1Button", "wait 0.6", "show");
        Has(shown, "PlayerBubble(Clone): Понял, займусь.", "TypingText: Старший следователь печатает");
        Lacks(shown, "Материалы уже");
        Has(Play.Do("wait 0.3", "show"), "Материалы уже");

        // the camera hint's 165 characters take 3 s, typed with no line in another chat
        shown = Play.Do("wait 2", "click CamerasFolder", "click Camera1File", "wait 2.9", "show");
        Lacks(shown, "печатает", "Contact6Text");
        Has(Play.Do("wait 0.2", "show"), "Contact6BadgeText: 1", "MessengerBadgeText: 1");
        shown = Play.Do("click PlayerClose", "click Contact6", "show");
        Has(shown, "ChatTitle: Техническая поддержка", "Вы открыли видеозапись.");
        Lacks(shown, "BadgeText");

        // M does nothing in pause, and toggles the window outside it
        Has(Play.Do("key Escape", "key M", "show"), "ChatTitle");
        Lacks(Play.Do("key Escape", "key M", "show"), "ChatTitle");
        Has(Play.Do("key M", "show"), "ChatTitle");
    }

    [Fact]
    public void StoryRunsFromTheTaskToTheLateEnd()
    {
        Has(Materials(), "PlayerBubble(Clone): Принял.", "Материалы уже", "[DossiersFolder]");
        Has(Play.Do("wait 60", "click Contact0", "click Reply0Button", "wait 2", "show"), "Слышал, тебе",
            "PlayerBubble(Clone): Уже копаюсь", "IncomingBubble(Clone): Не, спасибо.");

        // the third statement line in the notebook brings the pumpkin messages
        Play.Do("key Tab", "key Tab", "click MessengerClose", "click WitnessesFolder", "click Witness1File",
            "click StatementText 0.5 0.7", "click StatementText 0.5 0.3", "wait 6");
        Lacks(Play.Do("key M", "show"), "Кстати");
        Play.Do("key M", "click StatementText 0.5 0.1", "click WitnessClose", "click WitnessesClose", "key M", "wait 5");
        Has(Play.Do("show"), "у двери тыква стоит");
        // the new file and its mark 3 s after the messages; the mark goes with the folder open
        Has(Play.Do("click Reply0Button", "wait 4", "point NewMark", "show"), "PlayerBubble(Clone): Это не смешно.",
            "Да брось", "no active object NewMark");
        Assert.Equal("", Play.Do("wait 2", "point NewMark"));
        Has(Play.Do("click MessengerClose", "click CamerasFolder", "point NewMark", "show"),
            "NewCameraFileText: Подъезд Марины", "no active object NewMark");

        // live messages at 120 and 300 s of play (82 now), the stranger at 540 + 20, the panic 20 s on
        Has(Play.Do("click CamerasClose", "click MessengerIcon", "key Tab", "show"), "NotebookTitle");
        string[] due = { "Contact2BadgeText: 1", "Contact3BadgeText: 1", "Contact1BadgeText: 2", "стоит за дверью" };
        int[] before = { 36, 177, 256, 16 }, after = { 3, 3, 5, 3 };
        for (int i = 0; i < due.Length; i++)
        {
            Lacks(Play.Do("wait " + before[i], "show"), due[i]);
            Has(Play.Do("wait " + after[i], "show"), due[i]);
        }

        // the blackout: flicker, then dark; the notebook closed and locked
        WaitForDark(5);
        float[] light = new float[60];
        for (int i = 0; i < 60; i++) { light[i] = Light(); Play.Do("wait 0.02"); }
        Assert.Contains(1f, light);
        Assert.Equal(0.1f, Light());
        string shown = Play.Do("key Tab", "click NotebookIcon", "show");
        Has(shown, "Свет погас");
        Lacks(shown, "NotebookTitle", "PumpkinTimer");
        Play.Do("wait 2.5");
        Assert.Equal(0.1f, Light());

        // the pumpkin's 240 s, then the late messages and Andrei's last time online
        Has(Play.Do("wait 0.6", "show"), "PumpkinTimer: 04:00");
        Assert.Equal(1f, Light());
        Has(Play.Do("wait 60", "show"), "PumpkinTimer: 03:00");
        Has(Play.Do("wait 181", "show"), "PumpkinTimer: 00:00", "StatusText: был(а) в сети только что");
        Has(Play.Do("wait 120", "show"), "StatusText: был(а) в сети 2 мин. назад");
        Has(Play.Do("click Contact1", "show"), "IncomingBubble(Clone): Ты опоздал.");
        Has(Play.Do("click Contact7", "show"), "Мне нужно имя.", "Андрей не отвечает");
    }

    [Fact]
    public void AReplyTimeoutSkipsTheReplyLineButTheStoryGoesOn()
    {
        Materials();
        // Andrei asks at 60 s of play (2 s now); the ask lasts 40 s of idle messenger time
        Has(Play.Do("wait 62", "click Contact0", "wait 36", "show"), "[Reply0Button]");
        Lacks(Play.Do("wait 5", "show"), "Reply0Button", "Уже копаюсь", "Не, спасибо");
        // with no notebook entries the pumpkin messages come at 300 s of play; that ask times out too
        Lacks(Play.Do("wait 190", "show"), "Кстати");
        Has(Play.Do("wait 10", "show"), "IncomingBubble(Clone): Кстати, смешно.", "[Reply0Button]");
        string shown = Play.Do("wait 45", "show");
        Lacks(shown, "Reply0Button", "Да брось");
        Has(shown, "Contact7BadgeText: 1");
        Has(Play.Do("click Contact7", "show"), "Достали ещё");
    }

    [Fact]
    public void TheVerdictCannotOpenInTheDark()
    {
        Materials();
        // a statement line in the notebook makes the verdict usable; its confirmation is left open
        Has(Play.Do("click MessengerClose", "click WitnessesFolder", "click Witness1File", "click StatementText 0.5 0.7",
            "click WitnessClose", "click WitnessesClose", "click VerdictButton", "show"), "ConfirmText");

        // unanswered, the story runs on to the blackout at about 580 s of play
        Play.Do("wait 570");
        WaitForDark(20);
        Lacks(Play.Do("show"), "ConfirmText", "[VerdictButton]");
        Lacks(Play.Do("click VerdictButton", "show"), "ConfirmText");

        // with the light back it opens, its timer counting down with the pumpkin's
        string shown = Play.Do("wait 5", "click VerdictButton", "click ConfirmYes", "show");
        Has(shown, "VerdictTitle");
        string left = Timer(shown, "VerdictTimer");
        Assert.StartsWith(": 0", left);
        Assert.Equal(left, Timer(shown, "PumpkinTimer"));
        shown = Play.Do("wait 10", "show");
        Assert.NotEqual(left, Timer(shown, "VerdictTimer"));
        Assert.Equal(Timer(shown, "VerdictTimer"), Timer(shown, "PumpkinTimer"));
    }

    [Fact]
    public void HintsGoToTheSupportChatOnceAndEmptyOnesAreNotSent()
    {
        Materials();
        Play.Do("click CamerasFolder", "click Camera1File", "wait 1", "click ExamineButton", "click BackButton",
            "click Camera2File", "wait 1", "click ExamineButton", "click BackButton",
            "click InterrogationsFolder", "click Interrogation1File", "click Interrogation2File",
            "click WitnessesFolder", "click Witness1File", "click Witness2File");
        string[] hint = Play.Get<Hints>("Hints").data.hintText;
        string notebookHint = hint[5];
        hint[5] = "";
        Play.Do("key Tab", "key Tab", "wait 20", "click MessengerIcon");
        Lacks(Play.Do("click Contact6", "show"), "материалы находятся в блокноте");
        hint[5] = notebookHint;
        string shown = Play.Do("key Tab", "key Tab", "key Tab", "key Tab", "wait 5", "show");
        for (int i = 1; i <= 5; i++) Assert.Equal(2, shown.Split("IncomingBubble(Clone): " + hint[i] + "\n").Length);
    }
}
