using UnityEngine;

// Правильный ответ и набор факторов обвинения.
// Создаётся один раз: Create > SO > Verdict Data.
[CreateAssetMenu(menuName = "SO/Verdict Data")]
public class VerdictData : ScriptableObject
{
    /// <summary>
    /// Index of the guilty suspect.
    /// </summary>
    public int guilty = 0; // индекс виновного подозреваемого

    [Header("Факты против виновного")]
    // название улики, ключи записей блокнота, очки
    public string[] factName;
    /// <summary>
    /// Same length as factName and factPoints. Holds the notebook entry keys that prove each fact.
    /// </summary>
    [TextArea(1, 3)] public string[] factKeys;
    public int[] factPoints;

    [Header("Пары фактов")]
    // название, два индекса фактов, очки
    public string[] pairName;
    /// <summary>
    /// pairA and pairB hold indices into the fact arrays. Keep all four pair arrays the same
    /// length.
    /// </summary>
    public int[] pairA;
    public int[] pairB;
    public int[] pairValue;

    [Header("Ложные следы")]
    public string[] falseLeads;

    [Header("Победа")]
    public int needPoints = 4;
    public bool needPair = true;
}
