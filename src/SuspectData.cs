using UnityEngine;

//Данные для досье подозреваемого
//Создай один раз: Create > SO > SuspectData и подставь в Dossier
[CreateAssetMenu(fileName = "SuspectData", menuName = "SO/SuspectData")]
public class SuspectData : ScriptableObject
{
    public Sprite photo;
    public string fullName;
    // Названия и значения строк досье пишутся отдельными массивами:
    // в столбике каждая строка слева - её название, справа - значение.
    public string[] fieldName = { "Дата рождения", "Пол", "Рост", "Вес", "Место работы", "Особые приметы" };
    /// <summary>
    /// May be shorter than fieldName. The missing tail shows as "-".
    /// </summary>
    public string[] fieldValue;
    [TextArea(3, 10)] public string notes;
}
