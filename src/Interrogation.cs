/*
 * Plays an interrogation clip and, each frame, shows the subtitle of whichever line the playback
 * time falls in, letting the player add or remove that line in the notebook. OnEnable resets state
 * and restarts playback from data.clip. Update finds the current line index and keeps the panel
 * and mark button in step with it. OnMarkClick acts on the index Update last found. Notebook
 * entries live in parallel lists keyed by suspectName plus "_" plus the line index.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using TMPro;

public class Interrogation : MonoBehaviour
{
    public VideoPlayer player;
    public InterrogationData data;

    public GameObject subtitlePanel;
    public TMP_Text subtitleText;
    public Button markButton;
    public string markLabel = "Отметить реплику";
    public string unmarkLabel = "Снять отметку";

    public Notebook notebook;
    public Sounds sounds;

    /// <summary>
    /// Index of the line under the playback time, or -1 between lines; OnMarkClick uses whatever
    /// value Update set on the last frame.
    /// </summary>
    int current = -1;

    void OnEnable()
    {
        if (data == null) return;
        current = -1;
        subtitlePanel.SetActive(false);
        subtitleText.text = "";
        markButton.interactable = false;
        player.Stop();
        player.clip = data.clip;
        player.Play();
    }

    void OnDisable()
    {
        current = -1;
        subtitleText.text = "";
        subtitlePanel.SetActive(false);
    }

    void Update()
    {
        if (data == null || !player.isPrepared) return;

        float t = (float)player.time;

        current = -1;
        // The first line whose closed range from lineStart to lineEnd contains t wins, so with
        // overlapping ranges the earlier index is the one shown.
        for (int i = 0; i < data.lineStart.Length; i++)
        {
            if (current == -1 && t >= data.lineStart[i] && t <= data.lineEnd[i])
                current = i;
        }

        TMP_Text markText = markButton.GetComponentInChildren<TMP_Text>();

        if (current == -1)
        {
            // между репликами — панель скрыта, кнопка выключена
            subtitleText.text = "";
            subtitlePanel.SetActive(false);
            markButton.interactable = false;
            markText.text = markLabel;
            return;
        }

        subtitleText.text = data.lineSpeaker[current] + ": " + data.lineText[current];
        subtitlePanel.SetActive(true);

        // своя реплика не отмечается
        markButton.interactable = data.lineSpeaker[current] != notebook.investigatorName;

        // The label turns to the unmark text when this line's id is already in the notebook,
        // matching the toggle in OnMarkClick.
        if (notebook.entryId.Contains(data.suspectName + "_" + current))
            markText.text = unmarkLabel;
        else
            markText.text = markLabel;
    }

    // кнопка "Отметить реплику" — повторное нажатие снимает отметку
    public void OnMarkClick()
    {
        if (current == -1) return;
        // свои реплики не отмечаются — кнопка и так выключена, это перестраховка
        if (data.lineSpeaker[current] == notebook.investigatorName) return;

        int existing = notebook.entryId.IndexOf(data.suspectName + "_" + current);

        if (existing != -1)
        {
            notebook.RemoveEntry(existing);
            Debug.Log("Отметка снята: " + data.suspectName + ", " + data.lineSpeaker[current] + ": «" + data.lineText[current] + "»");
            return;
        }

        // Entry time is the line's start as mm:ss, e.g. lineStart 75.4 gives min 1, sec 15 and
        // "01:15".
        int min = Mathf.FloorToInt(data.lineStart[current] / 60f);
        int sec = Mathf.FloorToInt(data.lineStart[current] % 60f);
        string time = min.ToString("00") + ":" + sec.ToString("00");

        // All six lists are appended together so one index addresses the same entry in each;
        // entryTab gets 2 here, where KeyMoments stores 1 and Witness stores 3.
        notebook.entryId.Add(data.suspectName + "_" + current);
        notebook.entryTab.Add(2);
        notebook.entrySource.Add(data.suspectName);
        notebook.entryTime.Add(time);
        notebook.entryText.Add(data.lineSpeaker[current] + ": «" + data.lineText[current] + "»");
        notebook.entryContext.Add(notebook.FindContext(data.lineSpeaker, data.lineText, current));
        notebook.changed = true;

        if (sounds != null) sounds.Play(sounds.pen);

        Debug.Log("Реплика отмечена: " + data.suspectName + ", " + time + ", " + data.lineSpeaker[current] + ": «" + data.lineText[current] + "»");
    }
}
