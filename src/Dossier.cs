using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Dossier : MonoBehaviour
{
    public string titlePrefix = "Досье";
    public Image photo;
    public TMP_Text nameText;   // поле ФИО
    public TMP_Text infoText;   //строки характеристик
    public TMP_Text notesText;  //заметки
    public TMP_Text titleText;  //заголовок, формируется из titlePrefix и ФИО

    //Показать карточку подозреваемого
    public void OpenDossier(SuspectData s)
    {
        gameObject.SetActive(true);
        // Moved to the end of the sibling list so it draws over the other windows.
        transform.SetAsLastSibling();
        photo.sprite = s.photo;
        photo.preserveAspect = true;
        //ФИО
        nameText.text = s.fullName;
        //Заголовок с именем
        if (titleText != null) titleText.text = titlePrefix + " - " + s.fullName;
        //Сборка строк из массивов: название и значение в паре
        string info = "";
        for (int i = 0; i < s.fieldName.Length; i++)
        {
            string v = "-";
            // A shorter fieldValue array or an empty value falls back to "-" instead of throwing.
            if (i < s.fieldValue.Length && s.fieldValue[i] != "") v = s.fieldValue[i];
            info += "<b>" + s.fieldName[i] + ":</b> " + v;
            // No line break after the last line, so no empty line is left at the end.
            if (i < s.fieldName.Length - 1) info += "\n";
        }
        infoText.text = info;
        if (notesText != null) notesText.text = s.notes;
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
}
