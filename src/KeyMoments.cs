/*
 * Plays a camera recording, draws timeline marks for its key moments and lets the player pause,
 * reveal clickable zones over the frame and log found evidence to the notebook. OnEnable builds
 * one hidden zone per moment and restarts the clip. Update builds the timeline marks once the
 * video length is known, tracks which moments were watched, and in examine mode turns a click on a
 * zone into a notebook entry. OnExamineClick and OnBackClick switch examine mode on and off.
 * Evidence ids are cameraName plus "_" plus the moment index.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class KeyMoments : MonoBehaviour
{
    public VideoPlayer player;
    public VideoData data;

    public RectTransform screenRect;
    public GameObject zonePrefab;
    public GameObject markPrefab;
    public RectTransform markArea;
    public Button examineButton;
    public Button backButton;
    public VideoControls controls;
    public Notebook notebook;
    public Hints hints;
    public Sounds sounds;
    public Stats stats;
    public TMP_Text clockText;

    /// <summary>
    /// Zones and marks are indexed like data's moment arrays; a mark slot stays null for a hidden
    /// moment.
    /// </summary>
    GameObject[] zones = new GameObject[0];
    RectTransform[] zoneRects = new RectTransform[0];
    Image[] marks = new Image[0];
    Color markColor;
    /// <summary>
    /// marksMade defers mark creation to Update, when player.length is available; examining is true
    /// between OnExamineClick and OnBackClick.
    /// </summary>
    bool marksMade;
    bool examining;
    /// <summary>
    /// Ids of moments played through at least once; OnDisable does not clear it, so it lasts for
    /// the component's lifetime across clips.
    /// </summary>
    List<string> seen = new List<string>();

    void OnEnable()
    {
        if (data == null) return;

        // в обзоре зоны только создаются — скрытыми
        int count = data.momentStart.Length;
        zones = new GameObject[count];
        zoneRects = new RectTransform[count];

        for (int i = 0; i < count; i++)
        {
            zones[i] = Instantiate(zonePrefab, screenRect);
            zoneRects[i] = zones[i].GetComponent<RectTransform>();
            // Moment position and size are 0–1 fractions of screenRect, so pos (0.5, 0.5) with
            // size (0.2, 0.1) anchors the zone from (0.4, 0.45) to (0.6, 0.55), and zero offsets
            // make it fill exactly that area.
            zoneRects[i].anchorMin = data.momentPos[i] - data.momentSize[i] / 2f;
            zoneRects[i].anchorMax = data.momentPos[i] + data.momentSize[i] / 2f;
            zoneRects[i].offsetMin = Vector2.zero;
            zoneRects[i].offsetMax = Vector2.zero;
            zones[i].SetActive(false);
        }

        marksMade = false;
        examining = false;

        if (clockText != null)
        {
            clockText.text = "";
            clockText.raycastTarget = false; // часы не должны перехватывать клики
        }

        examineButton.gameObject.SetActive(true);
        backButton.gameObject.SetActive(false);

        player.Stop();
        player.clip = data.clip;
        player.Play();
    }

    void OnDisable()
    {
        for (int i = 0; i < zones.Length; i++) Destroy(zones[i]);

        for (int i = 0; i < marks.Length; i++)
            if (marks[i] != null) Destroy(marks[i].gameObject);

        zones = new GameObject[0];
        zoneRects = new RectTransform[0];
        marks = new Image[0];
        marksMade = false;

        // If the component is disabled mid-examination, OnBackClick never runs, so the video
        // controls are restored here instead.
        if (examining)
        {
            examining = false;
            controls.enabled = true;
            controls.timeline.interactable = true;
            controls.playPauseButton.interactable = true;
        }
    }

    void Update()
    {
        if (data == null || !player.isPrepared) return;

        float t = (float)player.time;
        float length = (float)player.length;

        if (clockText != null)
        {
            clockText.text = data.date + "  " + Clock(t, false);
        }

        // метки и их подсвечивание
        if (!marksMade)
        {
            marks = new Image[data.momentStart.Length];
            markColor = markPrefab.GetComponent<Image>().color;
            for (int i = 0; i < data.momentStart.Length; i++)
            {
                if (data.momentHidden != null && i < data.momentHidden.Length && data.momentHidden[i]) continue;

                GameObject m = Instantiate(markPrefab, markArea);
                m.transform.SetAsFirstSibling(); // метка — ниже слайдера, чтобы его тянуть
                RectTransform mr = m.GetComponent<RectTransform>();
                // Anchors are moment times divided by clip length, e.g. a 30–40 s moment in a 200
                // s clip spans 0.15–0.2 of markArea's width.
                mr.anchorMin = new Vector2(data.momentStart[i] / length, 0f);
                mr.anchorMax = new Vector2(data.momentEnd[i] / length, 1f);
                mr.offsetMin = Vector2.zero;
                mr.offsetMax = Vector2.zero;
                marks[i] = m.GetComponent<Image>();
            }
            marksMade = true;
        }

        for (int i = 0; i < marks.Length; i++)
        {
            if (marks[i] == null) continue;

            string markId = data.cameraName + "_" + i;

            // метка появляется, когда момент уже проигран
            bool inside = t >= data.momentStart[i] && t <= data.momentEnd[i];
            // A moment counts as seen only while the video is playing through it, so scrubbing the
            // paused timeline over it does not reveal its mark.
            if (inside && player.isPlaying && !seen.Contains(markId))
                seen.Add(markId);

            // метка исчезает, когда улика уже в блокноте
            bool show = seen.Contains(markId) && !notebook.entryId.Contains(markId);
            marks[i].gameObject.SetActive(show);

            Color c = markColor;
            // пульсирует, пока момент на экране
            if (inside) c.a = markColor.a * Mathf.PingPong(Time.time * 2f, 1f);
            marks[i].color = c;
        }

        // RMB: вывести в лог время и положение курсора на кадре
        if (Input.GetMouseButtonDown(1) && !player.isPlaying)
        {
            Vector2 click;
            Camera eventCamera = screenRect.GetComponentInParent<Canvas>().rootCanvas.worldCamera;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                screenRect, Input.mousePosition, eventCamera, out click);

            // The local click point becomes the same 0–1 fractions of screenRect that momentPos
            // uses; a click at the frame's centre logs 0.50 ; 0.50.
            float x = (click.x - screenRect.rect.xMin) / screenRect.rect.width;
            float y = (click.y - screenRect.rect.yMin) / screenRect.rect.height;

            string timeText = t.ToString("0.0", CultureInfo.InvariantCulture);
            string posText = x.ToString("0.00", CultureInfo.InvariantCulture)
                           + " ; " + y.ToString("0.00", CultureInfo.InvariantCulture);

            Debug.Log("Время: " + timeText + "   Позиция: " + posText);
        }

        // после "проверить": зоны слушают клик
        if (examining && Input.GetMouseButtonDown(0))
        {
            PointerEventData click = new PointerEventData(EventSystem.current);
            click.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(click, results);

            bool found = false;

            for (int i = 0; i < zones.Length; i++)
            {
                // Only the topmost raycast hit counts, and only if it is the zone or one of its
                // children and the zone is still shown.
                if (results.Count > 0 && zones[i].activeSelf && results[0].gameObject.transform.IsChildOf(zones[i].transform))
                {
                    zones[i].SetActive(false);

                    notebook.entryId.Add(data.cameraName + "_" + i);
                    notebook.entryTab.Add(1);
                    notebook.entrySource.Add(data.cameraName);
                    notebook.entryTime.Add(Clock(t, false));
                    notebook.entryText.Add(data.momentName[i]);
                    notebook.entryContext.Add("");
                    notebook.changed = true;

                    if (sounds != null) sounds.Play(sounds.pen);

                    Debug.Log("Улика найдена: " + data.momentName[i]);
                    found = true;
                }
            }

            // A hit ends examine mode through OnBackClick, which hides every zone; playback stays
            // paused.
            if (found) OnBackClick();
        }
    }

    // время видео -> часы на записи
    string Clock(float t, bool seconds)
    {
        float s;

        // Without clock keyframes, the recording clock equals video time. Before the first
        // keyframe, or with just one, it runs from clockTime[0] at real speed, e.g. t 3 with
        // clockAt[0] 5 gives clockTime[0] minus 2 s.
        if (data.clockAt == null || data.clockAt.Length == 0)
        {
            s = t;
        }
        else if (t <= data.clockAt[0] || data.clockAt.Length == 1)
        {
            s = ToSeconds(data.clockTime[0]) + (t - data.clockAt[0]);
        }
        else
        {
            // Otherwise the first segment whose end keyframe is at or after t is picked,
            // defaulting to the last one, and clock times are interpolated linearly. With clockAt
            // {0, 100} and clockTime {"12:00", "12:10"}, t 50 gives 12:05 and t 150 gives 12:10
            // plus 50 s.
            int seg = data.clockAt.Length - 2;
            for (int i = 0; i < data.clockAt.Length - 1; i++)
            {
                if (t <= data.clockAt[i + 1]) { seg = i; break; }
            }

            float a = ToSeconds(data.clockTime[seg]);
            float b = ToSeconds(data.clockTime[seg + 1]);
            float f = (t - data.clockAt[seg]) / (data.clockAt[seg + 1] - data.clockAt[seg]);

            // после последнего отсчёта часы идут реальным временем
            if (f > 1f) s = b + (t - data.clockAt[seg + 1]);
            else        s = a + (b - a) * f;
        }

        int total = Mathf.FloorToInt(s);
        int hour = total / 3600 % 24;
        int min = total / 60 % 60;

        string text = hour.ToString("00") + ":" + min.ToString("00");
        if (seconds) text += ":" + (total % 60).ToString("00");

        return text;
    }

    float ToSeconds(string time)
    {
        // Each part shifts the total by 60; a two-part value is read as hours and minutes and
        // scaled to seconds, so "12:30" gives 45000 while "12:30:15" gives 45015.
        string[] parts = time.Split(':');
        float s = 0f;
        for (int i = 0; i < parts.Length; i++) s = s * 60f + float.Parse(parts[i]);
        if (parts.Length == 2) s *= 60f;
        return s;
    }

    // кнопка "проверить": зоны вырастают, видео замирает
    public void OnExamineClick()
    {
        if (data == null || !player.isPrepared) return;

        float t = (float)player.time;

        examining = true;
        player.Pause();

        // Disabling VideoControls stops its Update, so space and timeline dragging are ignored
        // while examining; the icon shows the play sprite since playback is paused.
        controls.enabled = false;
        controls.timeline.interactable = false;
        controls.playPauseButton.interactable = false;
        controls.ShowIcon(false);

        examineButton.gameObject.SetActive(false);
        backButton.gameObject.SetActive(true);

        if (hints != null) hints.Show(2);

        if (stats != null) stats.examines++;

        // подсвечиваются только зоны текущего момента и только не найденных улик
        for (int i = 0; i < zones.Length; i++)
        {
            // Zones not shown here stay hidden, so a moment that is already found or not on screen
            // cannot be clicked.
            bool inside = t >= data.momentStart[i] && t <= data.momentEnd[i];
            bool found = notebook.entryId.Contains(data.cameraName + "_" + i);
            if (inside && !found) zones[i].SetActive(true);
        }
    }

    // кнопка "назад" из режима проверки: зоны исчезают, управление видео возвращается
    public void OnBackClick()
    {
        examining = false;

        // Every zone is hidden even if none was clicked; the next OnExamineClick picks them again
        // by the time at that moment.
        for (int i = 0; i < zones.Length; i++)
            zones[i].SetActive(false);

        controls.enabled = true;
        controls.timeline.interactable = true;
        controls.playPauseButton.interactable = true;

        examineButton.gameObject.SetActive(true);
        backButton.gameObject.SetActive(false);
    }
}
