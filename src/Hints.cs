using UnityEngine;

/// <summary>
/// Реплики помощника при первом заходе на экраны рабочего стола.
/// Показываются один раз — повтор не шлёт.
/// </summary>
public class Hints : MonoBehaviour
{
    public Messenger messenger;
    public StoryData data;

    /// <summary>
    /// One flag per hint text; an index out of range, already shown or with empty text sends
    /// nothing.
    /// </summary>
    bool[] shown;

    public int chat = 6; // индекс чата помощника

    void Awake()
    {
        // Sized from the story data, so the data must be assigned before Awake.
        shown = new bool[data.hintText.Length];
    }

    public void Show(int index)
    {
        if (index < 0 || index >= data.hintText.Length) return;
        if (shown[index]) return;
        if (data.hintText[index] == "") return;

        shown[index] = true;
        messenger.Send(chat, data.hintText[index]);
    }
}
