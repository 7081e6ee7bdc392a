/*
 * Runs the accusation phase and the ending. Confirming the verdict sets started and
 * story.verdictOpen. Update then lets the player drag a notebook entry onto a suspect card, where
 * it becomes a sticker, and click a sticker's button to remove it. Placed and removed entries are
 * recorded in notebook.crossed. Three parallel lists describe the stickers by shared index.
 * OnAccuseClick scores the stickers on the accused suspect against VerdictData, picks an ending
 * from 0 to 3, and sets endingStep = 1. UpdateEnding then steps through fades, one or two slides,
 * an optional title and the end game panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;

public class Verdict : MonoBehaviour
{
    public int minEvidence = 1;    // сколько записей нужно, чтобы начать вердикт
    public int maxStickers = 5;    // сколько улик можно положить на одного
    public float stickerGap = 10f; // промежуток между стикерами в строке
    public VerdictData data;
    public Button verdictButton;
    public GameObject confirmPanel;
    public GameObject verdictPanel;
    public GameObject[] closeOnStart;
    public RectTransform[] suspectCards;
    public RectTransform[] stickerAreas;
    public Button[] accuseButtons;
    public GameObject stickerPrefab;
    public GameObject endingPanel;

    [Header("Концовки картинками")]
    public Image endingImage;    // картинка концовки
    public Sprite[] slideFirst;  // первый слайд по концовкам
    public Sprite[] slideSecond; // второй слайд по концовкам
    public Sprite[] wrongSlideFirst; // первый слайд при ошибке, по подозреваемому
    public Sprite[] wrongSlideSecond;
    /// <summary>
    /// Auto-advance is used only when this is above 0. Otherwise the player must press Enter.
    /// </summary>
    public float slideTime = 0f; // через сколько само листает
    public GameObject enterHint;
    public float endingDelay = 1.5f;
    public float fadeTime = 1f;

    public GameObject endGamePanel;
    public CanvasGroup fadeOverlay;
    public CanvasGroup titleGroup;
    public TMP_Text titleSubText;
    /// <summary>
    /// Indexed by ending. 0 is the guilty suspect proven in time, 1 is the same after story.timeUp,
    /// 2 is the guilty suspect without enough points, and 3 is the wrong suspect. Four items are
    /// needed.
    /// </summary>
    public string[] endingTitle = { "Дело закрыто", "Дело закрыто. Слишком поздно", "Расследование продолжается", "Вы ошиблись" };
    public float titleTime = 2.5f;
    public Notebook notebook;
    public OpenNoteBook openNoteBook;
    public GameObject helpPanel;
    public Story story;
    public Sounds sounds;
    public Stats stats;

    bool started, finished;
    /// <summary>
    /// stickerId, stickerSuspect and stickerObject share indexes: entry i in each describes one
    /// sticker. They must always be added to and removed from together.
    /// </summary>
    List<string> stickerId = new List<string>();
    List<int> stickerSuspect = new List<int>();
    List<GameObject> stickerObject = new List<GameObject>();
    /// <summary>
    /// An index into the sticker lists, or -1. It is recomputed every frame by HoverSticker.
    /// </summary>
    int hoveredSticker = -1;
    GameObject dragged;
    int draggedEntry = -1;
    int accused = -1;
    /// <summary>
    /// -1 when no slide is shown, 0 for the first slide, 1 for the second.
    /// </summary>
    int slide = -1;

    void Start()
    {
        endingPanel.SetActive(false);
        endGamePanel.SetActive(false);
        // Layout groups are turned off because LayoutStickers sets each sticker's position itself.
        for (int i = 0; i < stickerAreas.Length; i++)
        {
            HorizontalLayoutGroup layoutGroup = stickerAreas[i].GetComponent<HorizontalLayoutGroup>();
            if (layoutGroup != null) layoutGroup.enabled = false;
        }
        // Without an assigned image, an Image stretched to fill endingPanel is created so that
        // Slide results can still be shown.
        if (endingImage == null)
        {
            GameObject go = new GameObject("EndingImage", typeof(RectTransform), typeof(Image));
            go.transform.SetParent(endingPanel.transform, false);
            RectTransform rt = go.GetComponent<RectTransform>();
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
            endingImage = go.GetComponent<Image>();
            endingImage.preserveAspect = true;
        }
        endingImage.gameObject.SetActive(false);
        if (enterHint != null) enterHint.SetActive(false);
    }

    bool IsDark()
    {
        // With no Story, darkness is never reported.
        return story != null && story.IsDark();
    }

    public void OnVerdictClick()
    {
        // These checks match the ones used for verdictButton.interactable in Update.
        if (started) return;
        if (notebook.entryId.Count < minEvidence) return;
        if (IsDark()) return;
        confirmPanel.SetActive(true);
        confirmPanel.transform.SetAsLastSibling();
    }

    public void OnConfirmNo()
    {
        confirmPanel.SetActive(false);
    }

    public void OnConfirmYes()
    {
        confirmPanel.SetActive(false);
        // Checks again, because darkness may have begun while the confirm panel was open.
        if (IsDark()) return;
        started = true;
        if (story != null) story.verdictOpen = true;
        if (sounds != null) sounds.Play(sounds.stamp);
        for (int i = 0; i < closeOnStart.Length; i++) closeOnStart[i].SetActive(false);
        verdictPanel.SetActive(true);
        verdictPanel.transform.SetAsLastSibling();
        openNoteBook.onNoteBookClick();
        helpPanel.SetActive(true);
        helpPanel.transform.SetAsLastSibling();
    }

    void Update()
    {
        // Recomputed every frame, so the button tracks new notebook entries and the blink.
        verdictButton.interactable = !started && notebook.entryId.Count >= minEvidence && !IsDark();
        if (IsDark() && confirmPanel.activeSelf) confirmPanel.SetActive(false);
        // A suspect can be accused only after at least one sticker is on them. All accuse buttons
        // are disabled once finished.
        for (int i = 0; i < accuseButtons.Length; i++)
            accuseButtons[i].interactable = !finished && stickerSuspect.Contains(i);
        // Runs before the started/finished checks so the ending sequence keeps advancing after the
        // accusation.
        UpdateEnding();
        if (started)
        {
            HoverSticker();
            LayoutStickers();
        }
        if (!started || finished) return;
        if (Input.GetMouseButtonDown(0))
        {
            PointerEventData ped = new PointerEventData(EventSystem.current);
            ped.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(ped, results);
            // Only the topmost raycast hit is used for both removal and drag start.
            if (results.Count > 0)
            {
                Transform hit = results[0].gameObject.transform;
                // Iterates backwards because RemoveAt shifts later indexes. Removing from all
                // three lists keeps them aligned, and uncrossing the id lets the entry be dragged
                // again.
                for (int i = stickerObject.Count - 1; i >= 0; i--)
                {
                    Button removeButton = stickerObject[i].GetComponentInChildren<Button>();
                    if (removeButton != null && hit.IsChildOf(removeButton.transform))
                    {
                        notebook.crossed.Remove(stickerId[i]);
                        if (sounds != null) sounds.Play(sounds.stickerOff);
                        notebook.changed = true;
                        Destroy(stickerObject[i]);
                        stickerId.RemoveAt(i);
                        stickerSuspect.RemoveAt(i);
                        stickerObject.RemoveAt(i);
                    }
                }
                for (int i = 0; i < notebook.cards.Count; i++)
                {
                    // A press that lands on a Button inside a card does not start a drag.
                    Button owner = results[0].gameObject.GetComponentInParent<Button>();
                    bool onDelete = owner != null && owner.transform.IsChildOf(notebook.cards[i].transform);
                    // Only one drag can exist at a time, and hidden cards are ignored.
                    if (dragged == null && !onDelete && notebook.cards[i].activeInHierarchy && hit.IsChildOf(notebook.cards[i].transform))
                    {
                        int entry = notebook.cardEntry[i];
                        // An entry already on a sticker is in crossed, so it cannot be placed a
                        // second time.
                        if (!notebook.crossed.Contains(notebook.entryId[entry]))
                        {
                            draggedEntry = entry;
                            // The preview goes under the panel's parent and last in order so it
                            // draws above the panel. It does not block raycasts, so the drop
                            // raycast finds what lies under it.
                            dragged = Instantiate(stickerPrefab, verdictPanel.transform.parent);
                            dragged.transform.SetAsLastSibling();
                            dragged.AddComponent<CanvasGroup>().blocksRaycasts = false;
                            Button removeButton = dragged.GetComponentInChildren<Button>();
                            if (removeButton != null) removeButton.gameObject.SetActive(false);
                            string head = notebook.entrySource[entry];
                            // The bold header is the source, followed by ", time" only when a time
                            // is present.
                            if (notebook.entryTime[entry] != "") head += ", " + notebook.entryTime[entry];
                            dragged.GetComponentInChildren<TMP_Text>().text = "<b>" + head + "</b>\n" + notebook.entryText[entry];
                        }
                    }
                }
            }
        }
        if (dragged != null)
        {
            Camera cam = verdictPanel.GetComponentInParent<Canvas>().rootCanvas.worldCamera;
            Vector3 wp;
            // Converts the mouse position into a world point in the preview parent's plane, using
            // the root canvas camera.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(
                (RectTransform)dragged.transform.parent, Input.mousePosition, cam, out wp);
            dragged.transform.position = wp;
            if (Input.GetMouseButtonUp(0))
            {
                PointerEventData ped = new PointerEventData(EventSystem.current);
                ped.position = Input.mousePosition;
                List<RaycastResult> results = new List<RaycastResult>();
                EventSystem.current.RaycastAll(ped, results);
                int target = -1;
                // target stays -1 unless the topmost hit lies inside a suspect card.
                for (int i = 0; i < suspectCards.Length; i++)
                {
                    if (results.Count > 0)
                    {
                        if (results[0].gameObject.transform.IsChildOf(suspectCards[i]))
                        {
                            target = i;
                        }
                    }
                }
                int onTarget = 0;
                for (int i = 0; i < stickerSuspect.Count; i++)
                    if (stickerSuspect[i] == target) onTarget++;
                // With maxStickers 5, a sixth drop on the same suspect is refused. A refused or
                // missed drop only destroys the preview, and nothing is crossed.
                if (target != -1 && onTarget < maxStickers)
                {
                    GameObject go = Instantiate(stickerPrefab, stickerAreas[target]);
                    go.GetComponentInChildren<TMP_Text>().text = dragged.GetComponentInChildren<TMP_Text>().text;
                    string sid = notebook.entryId[draggedEntry];
                    stickerId.Add(sid);
                    stickerSuspect.Add(target);
                    stickerObject.Add(go);
                    notebook.crossed.Add(sid);
                    notebook.changed = true;
                    if (sounds != null) sounds.Play(sounds.stickerOn);
                }
                // The preview is removed whether or not a sticker was placed.
                Destroy(dragged);
                dragged = null;
                draggedEntry = -1;
            }
        }
    }

    void HoverSticker()
    {
        hoveredSticker = -1;
        // No hover is reported while dragging.
        if (dragged != null) return;
        PointerEventData ped = new PointerEventData(EventSystem.current);
        ped.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(ped, results);
        if (results.Count == 0) return;
        for (int i = 0; i < stickerObject.Count; i++)
        {
            // If stickers are nested, the last match wins.
            if (results[0].gameObject.transform.IsChildOf(stickerObject[i].transform)) hoveredSticker = i;
        }
    }

    /// <summary>
    /// Lays out each suspect's stickers left to right in placement order, using the first sticker's
    /// width for all of them. If they do not fit, they are squeezed to overlap so the last one ends
    /// at the area's edge. Example: width 100, gap 10, area 300 and four stickers give 3*110+100 =
    /// 430 &gt; 300, so step = (300-100)/3 ≈ 66.7.
    /// </summary>
    void LayoutStickers()
    {
        for (int i = 0; i < stickerAreas.Length; i++)
        {
            List<RectTransform> list = new List<RectTransform>();
            int rise = -1; // стикер наведённый мышкой, его показываем поверх остальных
            for (int j = 0; j < stickerObject.Count; j++)
            {
                if (stickerSuspect[j] == i)
                {
                    // rise is a position in this area's list, not in stickerObject.
                    if (j == hoveredSticker) rise = list.Count;
                    list.Add((RectTransform)stickerObject[j].transform);
                }
            }
            if (list.Count == 0) continue;
            float width = list[0].rect.width;
            float area = stickerAreas[i].rect.width;
            float step = width + stickerGap; // обычные стикеры — с промежутком
            if (list.Count > 1 && (list.Count - 1) * step + width > area)
                step = (area - width) / (list.Count - 1); // не влезают — сдвигаются
            for (int k = 0; k < list.Count; k++)
            {
                list[k].anchorMin = new Vector2(0f, 1f);
                list[k].anchorMax = new Vector2(0f, 1f);
                list[k].pivot = new Vector2(0f, 1f);
                list[k].anchoredPosition = new Vector2(k * step, 0f);
                list[k].SetSiblingIndex(k); // добавленный позже стикер рисуется выше
            }
            // The hovered sticker is drawn on top of the others.
            if (rise != -1) list[rise].SetAsLastSibling();
        }
    }

    public void OnAccuseClick(int index)
    {
        if (!started || finished) return;
        if (!stickerSuspect.Contains(index)) return;
        finished = true;
        // Stops the story stages so nothing more happens behind the ending.
        if (story != null) story.stopped = true;
        if (dragged != null)
        {
            Destroy(dragged);
            dragged = null;
        }

        accused = index;
        int ending;
        // The wrong suspect always gets ending 3, whatever the stickers are.
        if (index != data.guilty)
        {
            ending = 3;
        }
        else
        {
            // have[f] marks fact f as proven. factKeys[f] is a comma-separated list of entry ids,
            // trimmed before comparison, and any one of them proves the fact. factKeys and
            // factPoints are indexed up to factName.Length.
            bool[] have = new bool[data.factName.Length];
            int leads = 0;
            for (int i = 0; i < stickerId.Count; i++)
            {
                if (stickerSuspect[i] != index) continue;
                for (int f = 0; f < data.factKeys.Length; f++)
                {
                    string[] keys = data.factKeys[f].Split(',');
                    for (int k = 0; k < keys.Length; k++)
                        if (stickerId[i] == keys[k].Trim()) have[f] = true;
                }
                // Counts each sticker once per matching falseLeads item. Only stickers on the
                // accused suspect are scored.
                for (int s = 0; s < data.falseLeads.Length; s++)
                    if (stickerId[i] == data.falseLeads[s]) leads++;
            }
            int points = 0;
            for (int f = 0; f < have.Length; f++)
                if (have[f]) points += data.factPoints[f];
            int pairs = 0;
            // pairA and pairB hold fact indexes, and a pair scores only when both facts are
            // proven.
            for (int p = 0; p < data.pairA.Length; p++)
                if (have[data.pairA[p]] && have[data.pairB[p]])
                {
                    points += data.pairValue[p];
                    pairs++;
                    Debug.Log("Пара собрана: " + data.pairName[p]);
                }
            points -= leads; // ложный след снижает уверенность
            Debug.Log("Очки обвинения: " + points + ", пар: " + pairs + ", ложных следов: " + leads);
            // Example: facts worth 2 and 2, a pair bonus of 1 and one false lead give 4. With
            // needPoints 5 that is ending 2. needPair additionally requires at least one pair.
            if (points >= data.needPoints && (!data.needPair || pairs > 0))
                ending = (story != null && story.timeUp) ? 1 : 0;
            else
                ending = 2;
        }
        endingIndex = ending;
        Debug.Log("Вердикт: концовка " + ending);
        if (stats != null)
        {
            // fits counts the stickers placed on the accused suspect.
            int fits = 0;
            for (int i = 0; i < stickerSuspect.Count; i++)
                if (stickerSuspect[i] == index) fits++;
            stats.Show(fits);
        }
        // UpdateEnding starts the sequence on the next frame.
        endingTimer = 0f;
        endingStep = 1;
    }

    /// <summary>
    /// Order of steps: 1 delay, 2 fade to black, 4 fade in a slide, 5 wait for Enter or slideTime,
    /// 11 fade to the second slide, 6 fade out the slides, 8/9/10 title in, hold and out, 7 fade in
    /// the end game panel, 0 idle.
    /// </summary>
    int endingStep = 0;
    float endingTimer;
    int endingIndex;

    Sprite Slide(bool first)
    {
        // Picks the first or second slide set. For ending 3, a slide for the accused suspect takes
        // priority when present. Returns null if the arrays are too short.
        Sprite[] common = first ? slideFirst : slideSecond;
        Sprite[] wrong = first ? wrongSlideFirst : wrongSlideSecond;
        if (endingIndex == 3 && accused >= 0 && accused < wrong.Length && wrong[accused] != null)
            return wrong[accused];
        return endingIndex < common.Length ? common[endingIndex] : null;
    }
    /// <summary>
    /// Leaves the overlay black and on top, so step 7 can fade it out over the end game panel.
    /// </summary>
    void ShowEndGame()
    {
        endGamePanel.SetActive(true);
        endGamePanel.transform.SetAsLastSibling();
        fadeOverlay.transform.SetAsLastSibling();
        endingTimer = 0f;
        endingStep = 7;
    }

    void UpdateEnding()
    {
        if (endingStep == 1)
        {
            endingTimer += Time.deltaTime;
            if (endingTimer >= endingDelay)
            {
                fadeOverlay.transform.SetAsLastSibling();
                fadeOverlay.blocksRaycasts = true;
                endingTimer = 0f;
                endingStep = 2;
            }
        }
        else if (endingStep == 2)
        {
            endingTimer += Time.deltaTime;
            // Alpha rises from 0 to 1 over fadeTime.
            fadeOverlay.alpha = endingTimer / fadeTime;
            if (endingTimer >= fadeTime)
            {
                fadeOverlay.alpha = 1f;
                endingPanel.SetActive(true);
                endingPanel.transform.SetAsLastSibling();
                fadeOverlay.transform.SetAsLastSibling();
                Sprite first = Slide(true);
                if (first != null)
                {
                    slide = 0;
                    endingImage.sprite = first;
                    endingImage.gameObject.SetActive(true);
                    endingImage.transform.SetAsLastSibling();
                    endingTimer = 0f;
                    endingStep = 4;
                }
                else
                {
                    Debug.LogWarning("У концовки " + endingIndex + " нет картинки");
                    // Already black, so endingTimer = fadeTime lets step 6 finish on its next
                    // frame without another fade.
                    endingTimer = fadeTime;
                    endingStep = 6;
                }
            }
        }
        else if (endingStep == 4)
        {
            endingTimer += Time.deltaTime;
            fadeOverlay.alpha = 1f - endingTimer / fadeTime;
            if (endingTimer >= fadeTime)
            {
                fadeOverlay.alpha = 0f;
                fadeOverlay.blocksRaycasts = false;
                endingTimer = 0f;
                endingStep = 5;
                if (enterHint != null) { enterHint.SetActive(true); enterHint.transform.SetAsLastSibling(); }
            }
        }
        else if (endingStep == 5)
        {
            endingTimer += Time.deltaTime;
            // Enter is ignored while the pause menu is open.
            bool submit = !PauseMenu.paused && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter));
            if ((slideTime > 0f && endingTimer >= slideTime) || submit)
            {
                if (enterHint != null) enterHint.SetActive(false);
                endingTimer = 0f;
                // The second slide is shown only after the first, and only if it exists.
                if (slide == 0 && Slide(false) != null)
                {
                    endingStep = 11;
                }
                else
                {
                    endingStep = 6;
                }
            }
        }
        else if (endingStep == 11)
        {
            fadeOverlay.blocksRaycasts = true;
            endingTimer += Time.deltaTime;
            fadeOverlay.alpha = endingTimer / fadeTime;
            if (endingTimer >= fadeTime)
            {
                fadeOverlay.alpha = 1f;
                endingImage.sprite = Slide(false);
                slide = 1;
                endingTimer = 0f;
                endingStep = 4;
            }
        }
        else if (endingStep == 6)
        {
            fadeOverlay.blocksRaycasts = true;
            endingTimer += Time.deltaTime;
            fadeOverlay.alpha = endingTimer / fadeTime;
            if (endingTimer >= fadeTime)
            {
                fadeOverlay.alpha = 1f;
                endingPanel.SetActive(false);
                endingImage.gameObject.SetActive(false);
                slide = -1;
                endingTimer = 0f;
                if (titleGroup != null)
                {
                    // The title text is indexed by ending. titleSubText must be set whenever
                    // titleGroup is.
                    titleSubText.text = endingTitle[endingIndex];
                    titleGroup.alpha = 0f;
                    titleGroup.transform.SetAsLastSibling();
                    endingStep = 8;
                }
                else
                {
                    // With no title group, the end game panel follows the slides directly.
                    ShowEndGame();
                }
            }
        }
        else if (endingStep == 8)
        {
            endingTimer += Time.deltaTime;
            titleGroup.alpha = endingTimer / fadeTime;
            if (endingTimer >= fadeTime)
            {
                titleGroup.alpha = 1f;
                endingTimer = 0f;
                endingStep = 9;
            }
        }
        else if (endingStep == 9)
        {
            endingTimer += Time.deltaTime;
            if (endingTimer >= titleTime)
            {
                endingTimer = 0f;
                endingStep = 10;
            }
        }
        else if (endingStep == 10)
        {
            endingTimer += Time.deltaTime;
            titleGroup.alpha = 1f - endingTimer / fadeTime;
            if (endingTimer >= fadeTime)
            {
                titleGroup.alpha = 0f;
                ShowEndGame();
            }
        }
        else if (endingStep == 7)
        {
            endingTimer += Time.deltaTime;
            // Fades the overlay from black to clear to reveal the end game panel, then returns to
            // idle.
            fadeOverlay.alpha = 1f - endingTimer / fadeTime;
            if (endingTimer >= fadeTime)
            {
                fadeOverlay.alpha = 0f;
                fadeOverlay.blocksRaycasts = false;
                endingStep = 0;
            }
        }
    }
}
