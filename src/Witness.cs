/*
 * Shows a witness's statement as rich text and lets the player hover over and click lines to add
 * or remove them in the notebook. Each line is wrapped in a TMP link whose id is its index, so the
 * link under the pointer gives the line. Marked lines and the hovered line get a highlight colour.
 * Update rebuilds the text only when the redraw flag is set: on opening, on a hover change, on a
 * click, or when the notebook's entry count changes.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using TMPro;

public class Witness : MonoBehaviour
{
    public TMP_Text witnessName;
    public TMP_Text witnessText;

    public Notebook notebook;
    public Hints hints;
    public Sounds sounds;

    public Color hoverColor = new Color(0.5f, 0.5f, 0.5f, 0.25f);
    public Color markColor = new Color(1f, 0.9f, 0f, 0.5f);

    WitnessData data;
    int hovered = -1;
    bool redraw = true;
    /// <summary>
    /// Starts at -1, so the first Update sees a difference and draws; comparing counts also catches
    /// entries removed elsewhere.
    /// </summary>
    int lastCount = -1;

    public void OpenWitness(WitnessData w)
    {
        data = w;
        hovered = -1;
        redraw = true;

        gameObject.SetActive(true);
        transform.SetAsLastSibling();

        // к началу показания, а не откуда закрыли
        RectTransform box = (RectTransform)witnessText.transform.parent;
        box.anchoredPosition = new Vector2(box.anchoredPosition.x, 0);

        if (hints != null) hints.Show(4);
    }

    void Update()
    {
        if (data == null) return;

        int h = -1;

        // Hover is read only when no redraw is pending, e.g. it is skipped on the first frame
        // after OpenWitness, before the text holds the new witness's links.
        if (!redraw)
        {
            PointerEventData hover = new PointerEventData(EventSystem.current);
            hover.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(hover, results);

            if (results.Count > 0 && results[0].gameObject == witnessText.gameObject)
            {
                Camera eventCamera = witnessText.canvas.rootCanvas.worldCamera;
                int linkIndex = TMP_TextUtilities.FindIntersectingLink(witnessText, Input.mousePosition, eventCamera);

                if (linkIndex != -1)
                {
                    // Link ids are the line indices written into the text, so parsing one gives
                    // the index into lineSpeaker and lineText.
                    h = int.Parse(witnessText.textInfo.linkInfo[linkIndex].GetLinkID());

                    // свои реплики не отмечаются даже подсветкой
                    if (data.lineSpeaker[h] == notebook.investigatorName) h = -1;
                }
            }
        }

        if (h != hovered)
        {
            hovered = h;
            redraw = true;
        }

        // записи в блокноте изменились — перерисовать отметки
        if (notebook.entryId.Count != lastCount)
        {
            lastCount = notebook.entryId.Count;
            redraw = true;
        }

        if (Input.GetMouseButtonDown(0) && hovered != -1)
        {
            // Uses the same id scheme as the other sources, witnessName plus "_" plus the index;
            // entryTab gets 3 for witness lines.
            string markId = data.witnessName + "_" + hovered;
            int existing = notebook.entryId.IndexOf(markId);

            if (existing == -1)
            {
                notebook.entryId.Add(markId);
                notebook.entryTab.Add(3);
                notebook.entrySource.Add(data.witnessName);
                notebook.entryTime.Add(""); // свидетели без видеофиксации: время не проставляется
                notebook.entryText.Add(data.lineSpeaker[hovered] + ": «" + data.lineText[hovered] + "»");
                notebook.entryContext.Add(notebook.FindContext(data.lineSpeaker, data.lineText, hovered));

                if (sounds != null) sounds.Play(sounds.pen);

                Debug.Log("Показание отмечено: " + data.witnessName + ", " + data.lineSpeaker[hovered] + ": «" + data.lineText[hovered] + "»");
            }
            else
            {
                // повторный клик по той же реплике снимает отметку
                notebook.RemoveEntry(existing);
                Debug.Log("Пометка снята: " + data.witnessName + ", " + data.lineSpeaker[hovered] + ": «" + data.lineText[hovered] + "»");
            }

            notebook.changed = true;
            redraw = true;
        }

        if (redraw)
        {
            redraw = false;

            witnessName.text = data.witnessName;

            // Colours become RRGGBBAA hex strings for the highlight tags.
            string hColor = ColorUtility.ToHtmlStringRGBA(hoverColor);
            string mColor = ColorUtility.ToHtmlStringRGBA(markColor);
            string show = "";

            for (int i = 0; i < data.lineText.Length; i++)
            {
                string line = "<b>" + data.lineSpeaker[i] + ":</b> " + data.lineText[i];

                // A marked line keeps the mark colour even under the pointer; the hover colour
                // shows only on unmarked lines.
                if (notebook.entryId.Contains(data.witnessName + "_" + i))
                    line = "<mark=#" + mColor + ">" + line + "</mark>";
                else if (i == hovered)
                    line = "<mark=#" + hColor + ">" + line + "</mark>";

                show = show + "<link=\"" + i + "\">" + line + "</link>";
                if (i < data.lineText.Length - 1) show += "\n\n";
            }

            witnessText.text = show;

            // высота коробки по тексту — для прокрутки
            RectTransform box = (RectTransform)witnessText.transform.parent;
            // The rebuilt text's preferredHeight sets the parent box height, so the scroll area
            // fits the whole statement.
            box.sizeDelta = new Vector2(box.sizeDelta.x, witnessText.preferredHeight);
        }
    }
}
