using UnityEngine;
using UnityEngine.Video;

[CreateAssetMenu(menuName = "SO/Video Data")]
public class VideoData : ScriptableObject
{
    public string cameraName;
    public VideoClip clip;

    // Отрезки с отметкой на шкале, параллельные массивы одной длины:
    // начало, конец, имя и где расположен квадрат на кадре.
    public float[] momentStart;
    public float[] momentEnd;
    public string[] momentName;
    /// <summary>
    /// Position and size of the square on the frame for each segment.
    /// </summary>
    public Vector2[] momentPos;
    public Vector2[] momentSize;
    // скрытые подсказки: подсветка на шкале есть, квадрат не рисуется до попадания в отрезок
    public bool[] momentHidden;

    [Header("Часы камеры")]
    public string date; // первая строка слева - дата камеры, фиксированная
    /// <summary>
    /// Parallel to clockTime. Each entry is a point in the clip where the clock reading is taken.
    /// </summary>
    public float[] clockAt;      // моменты времени ролика, в секундах
    public string[] clockTime;   // время, которое в этот момент показывают часы
}
