/*
 * Times the investigation and, when Show is called, stops the clock and writes a summary into
 * statsText. The summary comes from the notebook's entries, the camera data and the messenger's
 * unread count, under labels set in the inspector.
 */
using UnityEngine;
using TMPro;

public class Stats : MonoBehaviour
{
    public TMP_Text statsText;
    public Notebook notebook;
    public Messenger messenger;
    public VideoData[] cameras;

    [Header("Подписи")]
    public string timeLabel = "Время расследования";
    public string notebookLabel = "Записей в блокноте";
    public string camerasLabel = "Улик с камер";
    public string interrogationsLabel = "Реплик с допросов";
    public string witnessesLabel = "Фраз из показаний";
    public string accusedLabel = "Улик в обвинении";
    public string opensLabel = "Блокнот открыт";
    public string examinesLabel = "Стоп-кадров";
    public string unreadLabel = "Непрочитанных сообщений";

    /// <summary>
    /// These counters are reported as they stand; this class only reads them.
    /// </summary>
    public int notebookOpens = 0;
    public int examines = 0;

    float time;
    bool counting = true;

    void Update()
    {
        // Uses scaled time, so the clock stands still during the intro and whenever the time scale
        // is 0.
        if (counting && !Intro.playing)
        {
            time += Time.deltaTime;
        }
    }

    public void Show(int accusedStickers)
    {
        // Stops the clock permanently; nothing in this class starts it again.
        counting = false;

        int total = 0;
        for (int i = 0; i < cameras.Length; i++)
        {
            // Sums every camera moment that can be found, which becomes the denominator of the
            // camera line.
            total += cameras[i].momentName.Length;
        }

        int cams = 0;
        int interrogations = 0;
        int witnesses = 0;
        // Entries are sorted by tab: 1 for cameras, 2 for interrogations, 3 for witnesses. Entries
        // with any other tab value are left out of these three counts.
        for (int i = 0; i < notebook.entryTab.Count; i++)
        {
            if (notebook.entryTab[i] == 1)
            {
                cams += 1;
            }
            else if (notebook.entryTab[i] == 2)
            {
                interrogations += 1;
            }
            else if (notebook.entryTab[i] == 3)
            {
                witnesses += 1;
            }
        }

        statsText.text =
            timeLabel + ": " + FormatTime(time) + "\n" +
            notebookLabel + ": " + notebook.entryId.Count + "\n" +
            camerasLabel + ": " + cams + " из " + total + "\n" +
            interrogationsLabel + ": " + interrogations + "\n" +
            witnessesLabel + ": " + witnesses + "\n" +
            accusedLabel + ": " + accusedStickers + "\n" +
            "\n" +
            opensLabel + ": " + notebookOpens + "\n" +
            examinesLabel + ": " + examines + "\n" +
            unreadLabel + ": " + messenger.UnreadCount();
    }

    static string FormatTime(float time)
    {
        // Truncates to whole seconds and prints minutes:seconds with at least two digits each:
        // 754.9 becomes 754 and then "12:34", while 6000 s prints "100:00".
        int seconds = (int)time;
        return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }
}
