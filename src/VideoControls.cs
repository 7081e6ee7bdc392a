/*
 * Drives a video's timeline slider, play/pause button and time label each frame once the player is
 * prepared. A mouse press on the slider starts dragging, which pauses playback and seeks to the
 * slider's value until release; otherwise the slider follows playback. KeyMoments disables this
 * component while examining.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using TMPro;

public class VideoControls : MonoBehaviour
{
    public VideoPlayer player;
    public Slider timeline;
    public Button playPauseButton;
    public Image playPauseIcon;
    public Sprite playSprite;
    public Sprite pauseSprite;
    public TMP_Text timeText;

    bool dragging;

    void OnDisable()
    {
        dragging = false;
    }

    void Update()
    {
        if (!player.isPrepared) return;

        float t = (float)player.time;
        float length = (float)player.length;

        // пробел = пауза/воспроизведение, как у кнопки. Пока открыто меню паузы — нельзя.
        if (!PauseMenu.paused && Input.GetKeyDown(KeyCode.Space)) OnPlayPauseClick();

        // Only the topmost UI hit is checked, so a press counts only when it lands on the slider
        // or one of its children.
        if (Input.GetMouseButtonDown(0) && timeline.interactable)
        {
            PointerEventData click = new PointerEventData(EventSystem.current);
            click.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(click, results);

            if (results.Count > 0 && results[0].gameObject.transform.IsChildOf(timeline.transform))
            {
                dragging = true;
                player.Pause(); // чтобы пока тянешь — видео не уезжало
            }
        }

        if (dragging)
        {
            // Slider value 0–1 maps onto frames 0 to frameCount − 1, e.g. 0.5 on a 201-frame clip
            // seeks to frame 100.
            player.frame = (long)(timeline.value * (player.frameCount - 1f));

            if (Input.GetMouseButtonUp(0))
            {
                dragging = false;
            }
        }
        else
        {
            timeline.value = t / length;
        }

        ShowIcon(player.isPlaying);

        // Times show as mm:ss with uncapped minutes, e.g. 75.4 s gives 01:15.
        int curMin = Mathf.FloorToInt(t / 60f);
        int curSec = Mathf.FloorToInt(t % 60f);
        int totMin = Mathf.FloorToInt(length / 60f);
        int totSec = Mathf.FloorToInt(length % 60f);

        timeText.text = curMin.ToString("00") + ":" + curSec.ToString("00") + " / " +
                        totMin.ToString("00") + ":" + totSec.ToString("00");
    }

    public void ShowIcon(bool playing)
    {
        if (playing)
            playPauseIcon.sprite = pauseSprite;
        else
            playPauseIcon.sprite = playSprite;
    }

    public void OnPlayPauseClick()
    {
        if (!player.isPrepared) return;

        if (player.isPlaying)
        {
            player.Pause();
        }
        else
        {
            // Within 0.2 s of the end, pressing play restarts from the first frame instead of
            // resuming at the end.
            if (player.time >= player.length - 0.2) player.frame = 0;
            player.Play();
        }
    }
}
