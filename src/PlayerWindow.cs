/*
 * Switches one player window between camera and interrogation modes, showing the matching UI set,
 * title and hint, and handing the chosen data to KeyMoments or Interrogation.
 */
using UnityEngine;
using TMPro;

public class PlayerWindow : MonoBehaviour
{
    public KeyMoments keyMoments;
    public Interrogation interrogation;

    public GameObject[] cameraUI;
    public GameObject[] interrogationUI;

    public TMP_Text titleText;
    public Hints hints;

    public void OpenCamera(VideoData data)
    {
        // Both components are disabled, the window is activated and the data is set before
        // re-enabling, so the target's OnEnable runs with the new data and restarts its clip.
        keyMoments.enabled = false;
        interrogation.enabled = false;

        for (int i = 0; i < cameraUI.Length; i++)
            cameraUI[i].SetActive(true);

        for (int i = 0; i < interrogationUI.Length; i++)
            interrogationUI[i].SetActive(false);

        titleText.text = data.cameraName;

        gameObject.SetActive(true);
        transform.SetAsLastSibling();

        keyMoments.data = data;
        keyMoments.enabled = true;

        if (hints != null) hints.Show(1);
    }

    public void OpenInterrogation(InterrogationData data)
    {
        keyMoments.enabled = false;
        interrogation.enabled = false;

        for (int i = 0; i < cameraUI.Length; i++)
            cameraUI[i].SetActive(false);

        for (int i = 0; i < interrogationUI.Length; i++)
            interrogationUI[i].SetActive(true);

        titleText.text = "Допрос: " + data.suspectName;

        gameObject.SetActive(true);
        transform.SetAsLastSibling();

        interrogation.data = data;
        interrogation.enabled = true;

        if (hints != null) hints.Show(3);
    }
}
