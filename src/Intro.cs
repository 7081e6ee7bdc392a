/*
 * Runs the opening sequence as a frame-by-frame state machine in Update. The intro video plays
 * under a fading black overlay, then the newspaper page appears, then the case title is shown over
 * full black, and finally the overlay lifts and messenger.OnIconClick is called. The step field
 * selects the current phase, and timer measures progress within a timed phase. The static playing
 * flag stays true from Awake until the last fade ends, so other scripts can check it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

//Интро: затемнение, воспроизведение видео, переход к газете, название дела, старт игры
public class Intro : MonoBehaviour
{
    public GameObject introPanel;      //панель с видео и титром
    public VideoPlayer introPlayer;    //плеер интро
    public GameObject newspaperPanel;  //страница газеты
    public CanvasGroup fadeOverlay;    //чёрная плашка затемнения
    public CanvasGroup titleGroup;     //название дела для газеты
    public Messenger messenger;        //мессенджер открывается после интро
    public bool playVideo;     //показывать видео, если нет - сразу газета

    public float fadeTime = 1f;
    public float titleTime = 2f;       //сколько висит название на экране

    //true, пока идёт интро или газета
    public static bool playing;

    //0 - загрузка видео, 1 затемнение, 2 видео идёт, 3 переход к газете, 4 в газету
    //5 газета, 6 переход к названию, 7 название растёт, 8 название держится
    //9 название уходит, 10 выход из затемнения, 11 игра идёт
    int step;
    /// <summary>
    /// Seconds into the current timed phase; fades divide it by fadeTime to get the alpha.
    /// </summary>
    float timer;

    void Awake()
    {
        // Set in Awake so the flag is already true before any component's first Update.
        playing = true;
    }
    void Start()
    {
        introPanel.SetActive(true);
        introPanel.transform.SetAsLastSibling();
        newspaperPanel.SetActive(false);
        fadeOverlay.alpha = 1f;
        fadeOverlay.blocksRaycasts = true;
        // Sibling order ends panel, overlay, title, so the title draws above the black overlay.
        fadeOverlay.transform.SetAsLastSibling();
        titleGroup.alpha = 0f;
        titleGroup.blocksRaycasts = false;
        titleGroup.transform.SetAsLastSibling();
        // Without video it jumps to step 4 with the overlay still black, so the newspaper fades in
        // as it would after the video.
        if (!playVideo)
        {
            introPlayer.Stop();
            introPlayer.clip = null;
            introPanel.SetActive(false);
            newspaperPanel.SetActive(true);
            newspaperPanel.transform.SetAsLastSibling();
            fadeOverlay.transform.SetAsLastSibling();
            titleGroup.transform.SetAsLastSibling();
            timer = 0f;
            step = 4;
        }
        else
        {
            introPlayer.isLooping = false;
            introPlayer.loopPointReached += OnIntroFinished;
            // Preparation runs in the background; step 0 polls isPrepared and only then starts
            // playback and the fade-in.
            introPlayer.Prepare();
        }
    }
    void OnIntroFinished(VideoPlayer player)
    {
        // After an Enter skip the step is already 3, so the clip ending does not restart the
        // fade-out.
        if (step == 2)
        {
            timer = 0f;
            step = 3;
        }
    }
    //Enter пропускает видео и переводит к газете
    bool EnterPressed()
    {
        return !PauseMenu.paused &&
               (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter));
    }
    void Update()
    {
        if (step == 1 || step == 2)
        {
            if (EnterPressed())
            {
                // Starting from the current alpha avoids a jump: with fadeTime 1 and the overlay
                // at 0.7 mid fade-in, timer becomes 0.7 and the fade-out rises on from 0.7. The
                // chain below runs step 3 in this same frame.
                timer = fadeOverlay.alpha * fadeTime;
                step = 3;
            }
        }
        //Ждём, пока видео подготовится, и запускаем его
        if (step == 0)
        {
            if (introPlayer.isPrepared)
            {
                introPlayer.Play();
                timer = 0f;
                step = 1;
            }
        }
        else if (step == 1)
        {
            timer += Time.deltaTime;
            fadeOverlay.alpha = 1f - timer / fadeTime;
            if (timer >= fadeTime)
            {
                fadeOverlay.alpha = 0f;
                step = 2;
            }
        }
        else if (step == 3)
        {
            timer += Time.deltaTime;
            fadeOverlay.alpha = timer / fadeTime;
            if (timer >= fadeTime)
            {
                fadeOverlay.alpha = 1f;
                // The swap happens under full black; sibling order is restored so the newspaper
                // stays beneath overlay and title.
                introPanel.SetActive(false);
                newspaperPanel.SetActive(true);
                newspaperPanel.transform.SetAsLastSibling();
                fadeOverlay.transform.SetAsLastSibling();
                titleGroup.transform.SetAsLastSibling();
                timer = 0f;
                step = 4;
            }
        }
        else if (step == 4)
        {
            timer += Time.deltaTime;
            fadeOverlay.alpha = 1f - timer / fadeTime;
            if (timer >= fadeTime)
            {
                fadeOverlay.alpha = 0f;
                step = 5;
            }
        }
        else if (step == 5)
        {
            if (EnterPressed())
            {
                timer = 0f;
                step = 6;
            }
        }
        else if (step == 6)
        {
            timer += Time.deltaTime;
            fadeOverlay.alpha = timer / fadeTime;
            if (timer >= fadeTime)
            {
                fadeOverlay.alpha = 1f;
                // The title then fades in above the still black overlay.
                newspaperPanel.SetActive(false);
                timer = 0f;
                step = 7;
            }
        }
        else if (step == 7)
        {
            timer += Time.deltaTime;
            titleGroup.alpha = timer / fadeTime;
            if (timer >= fadeTime)
            {
                titleGroup.alpha = 1f;
                timer = 0f;
                step = 8;
            }
        }
        else if (step == 8)
        {
            timer += Time.deltaTime;
            if (timer >= titleTime)
            {
                timer = 0f;
                step = 9;
            }
        }
        else if (step == 9)
        {
            timer += Time.deltaTime;
            titleGroup.alpha = 1f - timer / fadeTime;
            if (timer >= fadeTime)
            {
                titleGroup.alpha = 0f;
                timer = 0f;
                step = 10;
            }
        }
        else if (step == 10)
        {
            timer += Time.deltaTime;
            fadeOverlay.alpha = 1f - timer / fadeTime;
            if (timer >= fadeTime)
            {
                fadeOverlay.alpha = 0f;
                // Clicks reach the UI below only from here on.
                fadeOverlay.blocksRaycasts = false;
                playing = false;
                messenger.OnIconClick();
                // Step 11 has no branch, so Update then does nothing.
                step = 11;
            }
        }
    }
}
