/*
 * Opens and closes the notebook panel by button or the Tab key. Tab does nothing while the game is
 * paused or the intro is running, and the locked flag blocks opening but never closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenNoteBook : MonoBehaviour
{
    public GameObject noteBookPanel;
    public Hints hints;
    public Sounds sounds;
    public Stats stats;
    // пока true, блокнот не открывается
    public bool locked;
    /// <summary>
    /// The panel starts hidden whatever its state in the scene.
    /// </summary>
    void Awake()
    {
        noteBookPanel.SetActive(false);
    }
    // Tab открывает и закрывает блокнот
    void Update()
    {
        if (PauseMenu.paused || Intro.playing) return;
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            if (noteBookPanel.activeSelf) onCloseClick();
            else onNoteBookClick();
        }
    }
    public void onNoteBookClick()
    {
        if (noteBookPanel != null && !locked)
        {
            noteBookPanel.SetActive(true);
            //Блокнот поверх остальных окон
            noteBookPanel.transform.SetAsLastSibling();
            // Number 5 matches the notebook entry in StoryData's hint list.
            if (hints != null) hints.Show(5);
            if (stats != null) stats.notebookOpens++;
            if (sounds != null) sounds.Play(sounds.notebook);
        }
    }
    public void onCloseClick()
    {
        if (noteBookPanel != null)
        {
            noteBookPanel.SetActive(false);
            if (sounds != null) sounds.Play(sounds.notebook);
        }
    }
}
