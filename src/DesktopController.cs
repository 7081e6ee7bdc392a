using UnityEngine;

// Вешается на Desktop. Следит, чтобы открытой была только одна папка.
public class DesktopController : MonoBehaviour
{
    [Header("Окна папок")]
    [SerializeField] GameObject[] folderWindows;

    void Start()
    {
        // на старте все папки закрыты
        CloseFolder();
    }

    // номер папки — индекс в массиве folderWindows
    public void OpenFolder(int folderIndex)
    {
        // Closing all first keeps at most one folder open; an out-of-range index just closes
        // everything.
        CloseFolder();
        if (folderIndex >= 0 && folderIndex < folderWindows.Length)
            folderWindows[folderIndex].SetActive(true);
    }

    public void CloseFolder()
    {
        foreach (GameObject folder in folderWindows)
            if (folder != null) folder.SetActive(false);
    }
}
