/*
 * Holds the messenger texts for the game as a ScriptableObject asset: chat names, archived
 * messages present at start, delayed messages, and texts for story events and hints. The field
 * initializers are only what a newly created asset gets; values saved in the asset and edited in
 * the Inspector replace them. Several groups are parallel arrays that must be kept at equal
 * length.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "SO/Story Data")]
public class StoryData : ScriptableObject
{
    /// <summary>
    /// Values in archiveChat and liveChat are indices into this array, as are the chat numbers in
    /// the later headers; there are eight chats, 0 to 7.
    /// </summary>
    [Header("Мессенджер")]
    public string[] chatName = { "Андрей", "Неизвестный номер", "Скидки Тут", "Мама", "Брат", "Отдел - рабочий", "Техническая поддержка", "Старший следователь" };

    [Header("Архив: старые переписки, уже есть при старте")]
    public int[] archiveChat = { 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5 };
    public bool[] archiveFromMe = { false, false, false, false, false, true, false, false, true, false, false, false, true, false, false, false, false, false, true };
    [TextArea(1, 4)] public string[] archiveText =
    {
        "Только до 31 октября! Скидка 50% на всё к Хэллоуину.",
        "Вы давно не заходили! Ваш персональный бонус: 300 баллов.",
        "Тыквы от фермерских хозяйств - с доставкой до двери. Закажите прямо сейчас!",
        "Напоминаем: бонусы сгорят через 3 дня.",
        "Ты покушал(а)?",
        "Да, мам",
        "Опять работаешь допоздна? Береги глаза.",
        "В субботу приедешь? Папа хочет шкаф передвинуть.",
        "Постараюсь",
        "Видела в новостях, у вас там опять что-то с тыквами. Ты осторожнее.",
        "Люблю тебя.",
        "Верни зарядку",
        "Какую зарядку",
        "Ты знаешь какую",
        "Короче, жду до пятницы",
        "Коллеги, напоминаю: отчёты до конца недели.",
        "Андрей, вы снова не отметились на планёрке.",
        "Кто взял ключ от архива - верните, пожалуйста.",
        "Не я"
    };

    [Header("Живые сообщения: приходят во время игры (секунды после знакомства)")]
    public int[] liveChat = { 2, 3 };
    public float[] liveDelay = { 120f, 300f };
    [TextArea(1, 4)] public string[] liveText = 
    { 
        "Последний шанс! Скидка 50% действует до полуночи.",
        "Ты как там? Не забудь поесть."
    };

    [Header("Старший следователь (чат 7, закреплён сверху)")]
    [TextArea(1, 4)] public string[] seniorTask =
    {
        "Доброе утро.",
        "На сегодня тебе передали материалы по последним убийствам.",
        "Схема одна и та же: за несколько часов до смерти у двери жертвы появляется тыква. Кто её оставляет - пока неизвестно.",
        "Мы отобрали трёх человек, которые попали на камеры возле мест преступлений. Допросы и показания свидетелей тоже здесь.",
        "Посмотри материалы и сверь показания с записями. Всё важное отмечай - оно попадёт в блокнот.",
        "К концу дня выбери того, кто, по-твоему, оставляет тыквы, и приложи доказательства."
    };
    public string[] seniorReply =
    {
        "Принял. Приступаю.",
        "Понял, займусь."
    };
    [TextArea(1, 4)] public string seniorAfter = "Материалы уже у тебя на рабочем столе.";
    [TextArea(1, 4)] public string[] seniorDark =
    {
        "Андрей написал в отдел, что у него в подъезде отключили свет.",
        "Мне нужно имя. Быстрее."
    };
    [TextArea(1, 4)] public string[] seniorLate =
    {
        "Андрей не отвечает на звонки."
    };

    [Header("Андрей: старая переписка (чат 0)")]
    public bool[] andreiArchiveFromMe = { false, true, false, false, true, false };
    [TextArea(1, 4)] public string[] andreiArchiveText =
    {
        "Кофе будешь?",
        "Давай",
        "Возьму тебе с корицей, как в прошлый раз",
        "Прикрой на планёрке, я опаздываю",
        "Опять?",
        "Последний раз, честно"
    };

    [Header("Андрей: по ходу игры")]
    public float andreiHelloDelay = 60f;
    [TextArea(1, 4)] public string[] andreiHello =
    {
        "Слышал, тебе тыквенное дело дали. Не завидую."
    };
    public string[] andreiHelloReply =
    {
        "Уже копаюсь",
        "Сам бы взял, раз такой умный"
    };
    [TextArea(1, 4)] public string andreiHelloAnswer = "Не, спасибо. Если что - я на связи, у меня сегодня тишина.";
    [TextArea(1, 4)] public string[] andreiPumpkin =
    {
        "Кстати, смешно.",
        "Заехал домой на обед, а у двери тыква стоит. Соседские дети, наверное, Хэллоуин же."
    };
    public string[] andreiPumpkinReply =
    {
        "Это не смешно. Не трогай её",
        "Ты дело вообще читал?"
    };
    [TextArea(1, 4)] public string andreiPumpkinAnswer = "Да брось, ты накручиваешь.";

    [TextArea(1, 4)] public string seniorFileText = "Достали ещё одну запись - камера в подъезде Марины. Положил в папку с камерами.";

    [Header("События")]
    [TextArea(1, 4)] public string[] strangerText = 
    {
        "Хватит смотреть.",
        "Тыквы любят тех, кто не лезет не в своё дело."
    };
    [TextArea(1, 4)] public string[] panicText =
    {
        "Кто-то стоит за дверью.",
        "Не звонит. Просто стоит."
    };
    [TextArea(1, 4)] public string panicLastText = "Свет погас во всём подъезде. Пожалуйста, быстрее.";
    [TextArea(1, 4)] public string lateText = "Ты опоздал.";

    /// <summary>
    /// Seven entries: indices 1 to 5 carry the texts named in the header, while 0 and 6 are empty
    /// and so are never sent, keeping the hint number equal to the array index.
    /// </summary>
    [Header("Подсказки (1 камера, 2 изучить кадр, 3 допрос, 4 показания, 5 блокнот; пустые не отправляются)")]
    [TextArea(2, 6)] public string[] hintText =
    {
        "",
        "Здравствуйте! Вы открыли видеозапись. Подсвеченные участки на шкале времени отмечают подозрительные моменты. Установите ползунок на участок и нажмите «Изучить кадр».",
        "Кадр остановлен. Найдите на изображении подозрительную деталь и нажмите на неё - она будет сохранена в блокнот. Кнопка «Назад» возобновит просмотр.",
        "Вы открыли запись допроса. Чтобы сохранить реплику, нажмите «Отметить реплику», пока она звучит. Повторное нажатие снимет отметку.",
        "Вы открыли протокол показаний. Нажмите на фразу, чтобы сохранить её в блокнот. Повторное нажатие снимет отметку.",
        "Все сохранённые материалы находятся в блокноте. Вкладки сортируют записи по источнику, стрелки переключают страницы. Клавиша Tab открывает и закрывает блокнот.",
        ""
    };
}
