using UnityEngine;
using UnityEngine.Video;

// Данные для допроса и показаний.
// Создай один раз: Create > SO > InterrogationData
[CreateAssetMenu(fileName = "InterrogationData", menuName = "SO/InterrogationData")]
public class InterrogationData : ScriptableObject
{
    public string suspectName;
    public VideoClip clip;

    // Параллельные массивы: по одному элементу на реплику.
    public float[] lineStart;
    public float[] lineEnd;
    public string[] lineSpeaker;
    public string[] lineText;
}
