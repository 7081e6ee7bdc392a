using UnityEngine;
using UnityEngine.Video;

// Данные для показаний свидетеля: реплики и кто их говорит.
// Создай один раз: Create > SO > WitnessData
[CreateAssetMenu(fileName = "WitnessData", menuName = "SO/WitnessData")]
public class WitnessData : ScriptableObject
{
    public string witnessName;
    public string[] lineSpeaker;
    public string[] lineText;
}
