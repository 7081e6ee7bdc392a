/*
 * Keeps saved evidence as six parallel lists, one index per entry, and rebuilds the notebook page
 * from them whenever changed is set. A rebuild makes a card for each entry of the selected tab and
 * splits the cards into pages by their laid-out heights; pageChanged then shows only the cards of
 * the current page. Clicks only change the lists, indices and flags, and the cards are rebuilt and
 * shown in Update on the next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Notebook : MonoBehaviour
{
    public Button[] tabs;
    public RectTransform page;      //страница блокнота, внутри неё карточки записей
    public GameObject entryPrefab;  //шаблон карточки
    public Button prevButton;
    public Button nextButton;
    public TMP_Text pageText;       //подпись пагинации вида «1 / 4»
    public Sounds sounds;

    //параллельные списки записей
    public List<string> entryId = new List<string>();
    /// <summary>
    /// Every list must keep the same length as entryId; RemoveEntry deletes the same index from all
    /// six, and crossed refers to entries by their id string.
    /// </summary>
    public List<int> entryTab = new List<int>();
    public List<string> entrySource = new List<string>();
    public List<string> entryTime = new List<string>();
    public List<string> entryText = new List<string>();
    public List<string> entryContext = new List<string>(); //реплика следователя, к которой относится отметка

    public string investigatorName = "Следователь"; //имя следователя в репликах

    //реплика → последняя реплика следователя, сказанная раньше неё
    public string FindContext(string[] speakers, string[] texts, int index)
    {
        if (speakers[index] == investigatorName) return "";
        for (int k = index - 1; k >= 0; k--)
        {
            if (speakers[k] == investigatorName) return speakers[k] + ": «" + texts[k] + "»";
        }
        return "";
    }
    public Color contextColor = new Color(0.4f, 0.4f, 0.4f, 1f); //приглушённый цвет строки-контекста

    //зачёркнутые карточки
    public List<string> crossed = new List<string>();

    /// <summary>
    /// Selected tab; 0 shows entries from every tab.
    /// </summary>
    int current = 0;
    int pageIndex = 0;
    bool pageChanged = true;

    //сброс одной отметки: карточка исчезает со страницы
    public void RemoveEntry(int index)
    {
        entryId.RemoveAt(index);
        entryTab.RemoveAt(index);
        entrySource.RemoveAt(index);
        entryTime.RemoveAt(index);
        entryText.RemoveAt(index);
        entryContext.RemoveAt(index);
        // Later entries shift down by one index; changed makes the next Update rebuild every card,
        // so the remove listeners get the new indices.
        changed = true;
    }
    public bool changed = true; //переменная, обновляющая блокнот
    public List<GameObject> cards = new List<GameObject>(); //карточки, созданные под текущую вкладку
    public List<int> cardEntry = new List<int>();
    List<int> pageStart = new List<int>(); //первая карточка каждой страницы
    public void OnTabClick(int index)
    {
        current = index;
        pageIndex = 0;
        changed = true;
        if (sounds != null) sounds.Play(sounds.page);
    }
    public void OnPrevClick()
    {
        if (pageIndex > 0)
        {
            pageIndex--;
            pageChanged = true;
            if (sounds != null) sounds.Play(sounds.page);
        }
    }
    public void OnNextClick()
    {
        if (pageIndex < pageStart.Count - 1)
        {
            pageIndex++;
            pageChanged = true;
            if (sounds != null) sounds.Play(sounds.page);
        }
    }
    void Update()
    {
        if (changed)
        {
            changed = false;
            pageChanged = true;
            //Выбранную вкладку делаем неактивной - она как подсвеченная
            for (int i = 0; i < tabs.Length; i++) tabs[i].interactable = (i != current);
            //Убираем карточки прошлой вкладки
            for (int i = 0; i < cards.Count; i++)
            {
                // Destroy only takes effect at the end of the frame, so old cards are detached
                // first; otherwise they would still be measured by the layout rebuild below.
                cards[i].transform.SetParent(null);
                Destroy(cards[i]);
            }
            cards.Clear();
            cardEntry.Clear();
            for (int i = 0; i < entryId.Count; i++)
            {
                if (current == 0 || entryTab[i] == current)
                {
                    GameObject card = Instantiate(entryPrefab, page);
                    //Текст записи - TMP на дочернем объекте EntryText,
                    //иначе первый найденный TMP в карточке
                    TMP_Text txt = null;
                    Transform entryTextChild = card.transform.Find("EntryText");
                    if (entryTextChild != null) txt = entryTextChild.GetComponent<TMP_Text>();
                    if (txt == null) txt = card.GetComponentInChildren<TMP_Text>();
                    //Кнопка крестика - дочерняя; запись сбрасывается кликом по ней
                    Button removeBtn = card.GetComponentInChildren<Button>(true);
                    if (removeBtn != null)
                    {
                        // Per-iteration copy for the closure, so each listener removes the entry
                        // its card was built from.
                        int k = i;
                        removeBtn.onClick.AddListener(delegate { RemoveEntry(k); });
                        // Crossed-out entries keep no remove button.
                        removeBtn.gameObject.SetActive(!crossed.Contains(entryId[k]));
                    }
                    //Шапка карточки: откуда запись и время, если есть
                    string header = entrySource[i];
                    if (entryTime[i] != "") header += ", " + entryTime[i];
                    txt.text = "<b>" + header + "</b>\n";
                    if (entryContext[i] != "")
                        txt.text += "<i><size=85%><color=#" + ColorUtility.ToHtmlStringRGBA(contextColor) + ">" +
                                    entryContext[i] + "</color></size></i>\n";
                    txt.text += entryText[i];
                    if (crossed.Contains(entryId[i])) txt.text = "<s>" + txt.text + "</s>";
                    cards.Add(card);
                    cardEntry.Add(i);
                }
            }
            // Computes layout now so the preferred heights read below are current.
            LayoutRebuilder.ForceRebuildLayoutImmediate(page);
            VerticalLayoutGroup vlg = page.GetComponent<VerticalLayoutGroup>();
            float avail = page.rect.height - vlg.padding.top - vlg.padding.bottom;
            pageStart.Clear();
            // With no cards pageStart stays {0}, giving one empty page.
            pageStart.Add(0);
            float used = 0f;
            for (int i = 0; i < cards.Count; i++)
            {
                float h = LayoutUtility.GetPreferredHeight(cards[i].GetComponent<RectTransform>());
                // Cards are packed greedily, and the used > 0 test keeps at least one card per
                // page even if it is taller than the space. Example: available 500, spacing 10,
                // heights 200, 200, 150 give 200, then 410, then 570, which exceeds 500, so page 2
                // starts at card 2 and pageStart is {0, 2}.
                if (used > 0f && used + vlg.spacing + h > avail)
                {
                    pageStart.Add(i);
                    used = h;
                }
                else
                {
                    used = used > 0f ? used + vlg.spacing + h : h;
                }
            }
            // Removals can leave fewer pages, so the index is clamped to the last one.
            if (pageIndex > pageStart.Count - 1) pageIndex = pageStart.Count - 1;
        }
        if (pageChanged)
        {
            pageChanged = false;
            int from = pageStart[pageIndex];
            int to = cards.Count;
            if (pageIndex + 1 < pageStart.Count) to = pageStart[pageIndex + 1];
            for (int i = 0; i < cards.Count; i++) cards[i].SetActive(i >= from && i < to);
            pageText.text = (pageIndex + 1) + " / " + pageStart.Count;
            prevButton.interactable = (pageIndex > 0);
            nextButton.interactable = (pageIndex < pageStart.Count - 1);
        }
    }
}
