/*
 * Runs a scripted sequence as a stage machine that Update advances once per frame. Each stage
 * sends messages through messenger, waits for a reply, a timeout or a timer, and then moves to the
 * next stage. Alongside the stages, Update plays the light blink, sends timed live messages once
 * stage 3 is reached, and reveals a new file after a delay. Verdict reads IsDark and writes
 * verdictOpen and stopped. stopped halts the stages. verdictOpen pauses them, except for the stage
 * 11 countdown, which keeps running until timeUp is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.Universal;
using TMPro;

public class Story : MonoBehaviour
{
    public Messenger messenger;
    public Notebook notebook;
    public StoryData data;

    public GameObject[] showAfterIntro;
    public int andreiChat = 0;

    [Header("Чаты")]
    public int seniorChat = 7;
    public int strangerChat = 1;

    [Header("Новый файл")]
    public int newFileAt = 3;     // на какой улике появляется файл
    public float newFileTime = 300f;   // запасное время, если улики не закрыть
    public GameObject newFile;
    public GameObject newMark;
    public GameObject filesFolder;
    public float newFileDelay = 3f;

    [Header("Неизвестный номер и паника")]
    public float strangerTime = 540f;
    public float strangerDelay = 20f;
    public float panicDelay = 20f;

    public Light2D roomLight;
    public float lightOn = 1f;
    public float lightOff = 0.1f;
    public float darkTime = 3f;
    public OpenNoteBook openNoteBook;
    public GameObject pumpkin;
    public TMP_Text pumpkinTimerText;
    public TMP_Text verdictTimerText;
    public float deathTime = 240f;
    /// <summary>
    /// -1 means no blink. Any value of 0 or more is the number of seconds since the blink started,
    /// and IsDark stays true for that whole time.
    /// </summary>
    private float blink = -1f;

    public bool IsDark()
    {
        return blink >= 0;
    }
    public bool timeUp = false;
    public bool stopped = false;
    public bool verdictOpen = false;
    /// <summary>
    /// timer is shared by every stage and is reset to 0 on each transition that needs it. playTime
    /// counts only while stage &gt;= 3 and no verdict is open.
    /// </summary>
    int stage;
    float timer, deathLeft, silence, playTime;
    /// <summary>
    /// Allocated when stage 2 moves to 3. The live loop runs only at stage &gt;= 3, so it is never
    /// read while null.
    /// </summary>
    bool[] liveSent;
    /// <summary>
    /// -1 means idle. 0 or more is the number of non-busy seconds since stage 6 requested the file.
    /// </summary>
    float newFileWait = -1;

    public float askTimeout = 40f;

    void Start()
    {
        for (int i = 0; i < showAfterIntro.Length; i++) showAfterIntro[i].SetActive(false);
        newFile.SetActive(false);
        newMark.SetActive(false);
        roomLight.intensity = lightOn;
        pumpkin.SetActive(false);
        if (verdictTimerText != null) verdictTimerText.text = "";
    }
    /// <summary>
    /// Returns true once messenger.answer is set. Otherwise it adds time only on frames where
    /// messenger.Busy() is false, and on reaching askTimeout it cancels the ask and returns true
    /// anyway. Callers then check answer != -1 to tell a reply from a timeout. timer must be set to
    /// 0 before the Ask.
    /// </summary>
    bool AnswerOrTimeout()
    {
        if (messenger.answer != -1) return true;
        if (!messenger.Busy()) timer += Time.deltaTime;
        if (timer >= askTimeout)
        {
            messenger.CancelAsk();
            return true;
        }
        return false;
    }

    void Update()
    {
        if (blink >= 0)
        {
            blink += Time.deltaTime;
            // For the first 1.2 s the light toggles every 0.15 s: 0–0.15 off, 0.15–0.3 on, and so
            // on, giving eight half-periods. It then stays dark for darkTime seconds.
            if (blink < 1.2f)
            {
                if ((int)(blink / 0.15f) % 2 == 0) roomLight.intensity = lightOff;
                else roomLight.intensity = lightOn;
            }
            else if (blink < 1.2f + darkTime)
            {
                roomLight.intensity = lightOff;
            }
            else
            {
                // Showing the pumpkin here is what starts the stage 11 countdown, so the blink and
                // the darkness are not counted against deathLeft.
                roomLight.intensity = lightOn;
                openNoteBook.locked = false;
                pumpkin.SetActive(true);
                blink = -1;
            }
        }
        // liveDelay and liveChat are indexed with the same i as liveText, so they need at least
        // that many items. Each message is sent once, when playTime first reaches its delay.
        if (stage >= 3 && !verdictOpen)
        {
            playTime += Time.deltaTime;
            for (int i = 0; i < data.liveText.Length; i++)
                if (!liveSent[i] && playTime >= data.liveDelay[i])
                {
                    messenger.Send(data.liveChat[i], data.liveText[i]);
                    liveSent[i] = true;
                }
        }
        // The delay is counted only while the messenger is not busy, so the file appears
        // newFileDelay seconds after the queued messages finish.
        if (newFileWait >= 0 && !messenger.Busy())
        {
            newFileWait += Time.deltaTime;
            if (newFileWait >= newFileDelay)
            {
                newFile.SetActive(true);
                newMark.SetActive(true);
                newFileWait = -1;
            }
        }
        // Clears the mark as soon as the files folder is visible.
        if (newMark.activeSelf && filesFolder.activeInHierarchy) newMark.SetActive(false);
        if (stopped) return;
        // An open verdict freezes every stage except 11, so the pumpkin countdown keeps running
        // during the verdict.
        if (verdictOpen && stage != 11) return;
        int entries = notebook.entryId.Count;

        if (stage == 0)
        {
            if (Intro.playing) return;
            for (int i = 0; i < data.seniorTask.Length; i++) messenger.Send(seniorChat, data.seniorTask[i]);
            // seniorReply needs at least two items, one for each answer option.
            messenger.Ask(seniorChat, data.seniorReply[0], data.seniorReply[1]);
            stage = 1;
        }
        else if (stage == 1)
        {
            // Unlike stages 4 and 6, this wait has no timeout.
            if (messenger.answer != -1)
            {
                // An empty seniorAfter sends nothing.
                if (data.seniorAfter != "") messenger.Send(seniorChat, data.seniorAfter);
                stage = 2;
            }
        }
        else if (stage == 2)
        {
            // Holds back the intro objects and the live timeline until the senior messages have
            // finished.
            if (!messenger.Busy())
            {
                for (int i = 0; i < showAfterIntro.Length; i++) showAfterIntro[i].SetActive(true);
                liveSent = new bool[data.liveText.Length];
                timer = 0;
                stage = 3;
            }
        }
        else if (stage == 3)
        {
            timer += Time.deltaTime;
            if (timer >= data.andreiHelloDelay && !messenger.Busy())
            {
                for (int i = 0; i < data.andreiHello.Length; i++) messenger.Send(andreiChat, data.andreiHello[i]);
                messenger.Ask(andreiChat, data.andreiHelloReply[0], data.andreiHelloReply[1]);
                timer = 0;
                stage = 4;
            }
        }
        else if (stage == 4)
        {
            if (AnswerOrTimeout())
            {
                // If the ask timed out, the follow-up is skipped and the story moves on.
                if (messenger.answer != -1) messenger.Send(andreiChat, data.andreiHelloAnswer);
                stage = 5;
            }
        }
        else if (stage == 5)
        {
            // Continues at whichever comes first: newFileAt notebook entries, or playTime reaching
            // newFileTime. For example, with 3 and 300 that is the third entry or 300 s of play. A
            // newFileTime of 0 or less removes the time fallback.
            if ((entries >= newFileAt || (newFileTime > 0 && playTime >= newFileTime)) && !messenger.Busy())
            {
                for (int i = 0; i < data.andreiPumpkin.Length; i++) messenger.Send(andreiChat, data.andreiPumpkin[i]);
                messenger.Ask(andreiChat, data.andreiPumpkinReply[0], data.andreiPumpkinReply[1]);
                timer = 0;
                stage = 6;
            }
        }
        else if (stage == 6)
        {
            if (AnswerOrTimeout())
            {
                if (messenger.answer != -1) messenger.Send(andreiChat, data.andreiPumpkinAnswer);
                messenger.Send(seniorChat, data.seniorFileText);
                newFileWait = 0;
                stage = 7;
            }
        }
        else if (stage == 7)
        {
            // strangerTime is compared with total playTime, not with time spent in this stage. If
            // it has already passed, the stage moves on at once.
            if (playTime >= strangerTime)
            {
                timer = 0;
                stage = 8;
            }
        }
        else if (stage == 8)
        {
            // Stages 8 and 9 count raw time with no Busy check.
            timer += Time.deltaTime;
            if (timer >= strangerDelay)
            {
                for (int i = 0; i < data.strangerText.Length; i++) messenger.Send(strangerChat, data.strangerText[i]);
                timer = 0;
                stage = 9;
            }
        }
        else if (stage == 9)
        {
            timer += Time.deltaTime;
            if (timer >= panicDelay)
            {
                for (int i = 0; i < data.panicText.Length; i++) messenger.Send(andreiChat, data.panicText[i]);
                stage = 10;
            }
        }
        else if (stage == 10)
        {
            // Waits for the panic messages to finish, then starts the blink. The notebook panel is
            // closed before it is locked, and the countdown is reset.
            if (!messenger.Busy())
            {
                blink = 0;
                messenger.Send(andreiChat, data.panicLastText);
                for (int i = 0; i < data.seniorDark.Length; i++) messenger.Send(seniorChat, data.seniorDark[i]);
                if (openNoteBook.noteBookPanel.activeSelf) openNoteBook.onCloseClick();
                openNoteBook.locked = true;
                deathLeft = deathTime;
                stage = 11;
            }
        }
        else if (stage == 11)
        {
            // The clock runs only once the pumpkin is shown at the end of the blink.
            if (pumpkin.activeSelf) deathLeft -= Time.deltaTime;
            if (deathLeft <= 0)
            {
                deathLeft = 0;
                timeUp = true;
                // The late messages are skipped if the verdict is already open.
                if (!verdictOpen)
                {
                    messenger.Send(strangerChat, data.lateText);
                    for (int i = 0; i < data.seniorLate.Length; i++) messenger.Send(seniorChat, data.seniorLate[i]);
                }
                silence = 0;
                stage = 12;
            }
            // Also runs on the frame the clock hits 0, so the display ends at 00:00.
            ShowTimer();
        }
        else if (stage == 12)
        {
            // Final stage with no exit. It updates the status every frame with the whole minutes
            // elapsed, for example 130 s gives 2.
            silence += Time.deltaTime;
            int minutes = (int)(silence / 60f);
            if (minutes == 0) messenger.SetStatus(andreiChat, "был(а) в сети только что");
            else messenger.SetStatus(andreiChat, "был(а) в сети " + minutes + " мин. назад");
        }
    }

    void ShowTimer()
    {
        // Rounds up, so 0.3 s left shows 00:01 and 125.4 s shows 02:06.
        int s = Mathf.CeilToInt(deathLeft);
        string t = (s / 60).ToString("00") + ":" + (s % 60).ToString("00");
        pumpkinTimerText.text = t;
        if (verdictTimerText != null) verdictTimerText.text = t;
    }
}
