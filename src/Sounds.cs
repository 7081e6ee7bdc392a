using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Звуки интерфейса: тихий щелчок по любой кнопке, шорох ручки при записи
/// в блокнот и стикеры. Компонент на рабочем столе — один на все звуки.
/// Если клипа нет, вызов ничего не делает.
/// </summary>
public class Sounds : MonoBehaviour
{
    public AudioSource source;
    public AudioClip click;
    public AudioClip pen;
    public AudioClip notebook;
    public AudioClip page;
    public AudioClip stickerOn;
    public AudioClip stickerOff;
    public AudioClip stamp;
    public AudioClip hint;

    void Start()
    {
        // Звук вешаем на каждую кнопку сцены, включая неактивные
        Button[] buttons = FindObjectsByType<Button>(FindObjectsInactive.Include);
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].onClick.AddListener(OnButtonClick);
        }
    }

    void OnButtonClick()
    {
        Play(click);
    }

    float penEnd;

    // Проигрывает переданный клип. Пустой клип — тихо, без ошибок
    public void Play(AudioClip clip)
    {
        if (clip == null) return;

        // Шорох ручки — один клип, и несколько вызовов за раз дают эхо
        if (clip == pen)
        {
            // Another pen sound is dropped until the current one ends, measured in real time so it
            // also works during pause.
            if (Time.unscaledTime < penEnd) return;
            penEnd = Time.unscaledTime + clip.length;
        }

        source.PlayOneShot(clip);
    }
}
