// Builds the two scenes of the game, "MainMenu" and "game", in code: the engine's part of loading
// a scene (objects, components, references, button wiring) done by hand for the Unity stand-in.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Video;
using UnityEngine.Rendering.Universal;
using TMPro;

/// <summary>
/// Builds each scene's objects, components and references in code. Load is the only public entry
/// point, and Program.Start installs it as the engine's scene loader. Every GameObject name given
/// here is what Program.Find and Program.Show match and print. Names reused on purpose get a
/// per-window key prefix, such as PlayerClose and WitnessClose, so each one can be addressed
/// without a #N suffix.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Shared palette. Every entry is opaque, with RGBA components in the 0..1 range; translucent
    /// colours are written inline where they are used.
    /// </summary>
    static readonly Color Dark = new Color(0.08f, 0.08f, 0.1f, 1f);
    static readonly Color Panel = new Color(0.18f, 0.19f, 0.22f, 1f);
    static readonly Color Bar = new Color(0.1f, 0.25f, 0.45f, 1f);
    static readonly Color ButtonColor = new Color(0.3f, 0.32f, 0.36f, 1f);
    static readonly Color Paper = new Color(0.95f, 0.93f, 0.86f, 1f);
    static readonly Color Red = new Color(0.8f, 0.1f, 0.1f, 1f);

    /// <summary>
    /// Builds a fresh Canvas root and fills it from the scene name. Only "MainMenu" and "game"
    /// produce content. Any other name logs a warning and still activates an empty canvas, so the
    /// engine gets a scene with no controls.
    /// </summary>
    public static void Load(string name)
    {
        GameObject canvas = new GameObject("Canvas");
        // The canvas stays inactive while it is filled. Under Unity's rules, components added
        // beneath an inactive root do not get Awake or OnEnable until it is activated, so every
        // Set call and field assignment below is in place before any script starts.
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        RectTransform rt = (RectTransform)canvas.transform;
        rt.pivot = new Vector2(0.5f, 0.5f);
        // With a 1920 by 1080 size, a centre pivot and its centre at (960, 540), the canvas's
        // lower-left corner lands at (0, 0). Child positions below can then be read as pixels on a
        // 1920 by 1080 screen.
        rt.sizeDelta = new Vector2(1920, 1080);
        rt.anchoredPosition = new Vector2(960, 540);
        if (name == "MainMenu") BuildMainMenu(canvas.transform);
        else if (name == "game") BuildGame(canvas.transform);
        else Debug.LogWarning("Unknown scene: " + name);
        // Activation comes last, after BuildMainMenu or BuildGame has assigned every reference, so
        // the scripts wake up fully wired.
        canvas.SetActive(true);
    }

    // ---------- helpers ----------

    static void Set(object target, string field, object value)
    {
        // Writes a non-public instance field by reflection, for fields the scripts do not expose
        // publicly. The name must match a field declared on the target's own runtime type. If it
        // does not, GetField returns null and SetValue throws a NullReferenceException, so
        // renaming such a field requires changing the string here too.
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    static Vector2 Vector(float x, float y) { return new Vector2(x, y); }
    /// <summary>
    /// The cast assumes the component's transform is a RectTransform. Any other transform throws an
    /// InvalidCastException here.
    /// </summary>
    static RectTransform RectOf(Component c) { return (RectTransform)c.transform; }

    // x, y: centre of the object measured from the parent's bottom-left corner
    static GameObject Make(string name, Transform parent, float x, float y, float w, float h)
    {
        // Make is the base of every helper below. It sets both anchors at the parent's lower-left
        // corner with a centre pivot, so (x, y) is the centre measured from that corner. For
        // example, a 200-wide object at x 120 spans 20 to 220 inside its parent.
        GameObject go = new GameObject(name);
        // Passing false keeps the new object's local values rather than preserving its world
        // position, so the anchoring below is relative to the parent.
        go.transform.SetParent(parent, false);
        // Anchor zeroes anchoredPosition, so the position is applied on the next line. Swapping
        // the two lines would leave every object at the parent's corner.
        Anchor((RectTransform)go.transform, Vector2.zero, Vector2.zero, Vector(0.5f, 0.5f), Vector(w, h));
        ((RectTransform)go.transform).anchoredPosition = Vector(x, y);
        return go;
    }

    static void Anchor(RectTransform rt, Vector2 min, Vector2 max, Vector2 pivot, Vector2 size)
    {
        rt.anchorMin = min;
        rt.anchorMax = max;
        rt.pivot = pivot;
        rt.anchoredPosition = Vector2.zero;
        rt.sizeDelta = size;
    }

    static void Stretch(RectTransform rt)
    {
        // Anchors at 0 and 1 with a zero sizeDelta make the rect match the parent exactly,
        // whatever size Make gave it first.
        Anchor(rt, Vector2.zero, Vector2.one, Vector(0.5f, 0.5f), Vector2.zero);
    }

    static void TopStretch(RectTransform rt, float inset, float h)
    {
        // Hangs a rect from the parent's top edge with a top-centre pivot. Under Unity's stretch
        // rules, a sizeDelta x of -inset makes it inset pixels narrower than the parent, split
        // between both sides. In the 760-wide statement view, an inset of 20 leaves a 740-wide
        // box, 100 high.
        Anchor(rt, Vector(0, 1), Vector(1, 1), Vector(0.5f, 1), Vector(-inset, h));
    }

    static RectTransform Corner(Component c, float size)
    {
        // Anchors and pivot at (1, 1) with a zero position put the square's top-right corner on
        // the parent's top-right corner, just inside it.
        Anchor(RectOf(c), Vector2.one, Vector2.one, Vector2.one, Vector(size, size));
        return RectOf(c);
    }

    static GameObject Full(string name, Transform parent)
    {
        // The zero size given to Make is replaced by Stretch, so the result always fills its
        // parent.
        GameObject go = Make(name, parent, 0, 0, 0, 0);
        Stretch((RectTransform)go.transform);
        return go;
    }

    static T MakeHolder<T>(string name, Transform parent) where T : Component
    {
        // For script-only objects: a zero-size rect at the parent's corner that exists just to
        // carry component T.
        return Make(name, parent, 0, 0, 0, 0).AddComponent<T>();
    }

    static Image MakeImage(GameObject go, Color c)
    {
        Image i = go.AddComponent<Image>();
        i.color = c;
        return i;
    }

    static Image MakeImage(string name, Transform parent, Color c, float x, float y, float w, float h)
    {
        return MakeImage(Make(name, parent, x, y, w, h), c);
    }

    static Image MakeFullImage(string name, Transform parent, Color c)
    {
        return MakeImage(Full(name, parent), c);
    }

    static TMP_Text Text(string name, Transform parent, string text, float x, float y, float w, float h)
    {
        return Text(name, parent, text, x, y, w, h, Color.white);
    }

    static TMP_Text Text(string name, Transform parent, string text, float x, float y, float w, float h, Color color)
    {
        // Text is always its own child object, sized and placed by Make, never a component added
        // to an existing object.
        TMP_Text t = Make(name, parent, x, y, w, h).AddComponent<TMP_Text>();
        t.text = text;
        t.color = color;
        t.raycastTarget = false;
        return t;
    }

    static TMP_Text FullText(string name, Transform parent, string text)
    {
        return FullText(name, parent, text, Color.white);
    }

    static TMP_Text FullText(string name, Transform parent, string text, Color color)
    {
        // The zero geometry passed to Text is discarded by Stretch, so the label fills its parent.
        TMP_Text t = Text(name, parent, text, 0, 0, 0, 0, color);
        Stretch(RectOf(t));
        return t;
    }

    static Button MakeButton(string name, Transform parent, string label, float x, float y, float w, float h, UnityAction click)
    {
        return MakeButton(name, parent, label, x, y, w, h, click, ButtonColor);
    }

    static Button MakeButton(string name, Transform parent, string label, float x, float y, float w, float h, UnityAction click, Color color)
    {
        // The button's own object carries both the background Image and the Button, so the whole w
        // by h rect is clickable.
        GameObject go = Make(name, parent, x, y, w, h);
        MakeImage(go, color);
        Button b = go.AddComponent<Button>();
        // A null label creates no caption child; the icon buttons and the red crosses use this.
        // With a label, the caption is named after the button plus "Text" and fills it.
        if (label != null) FullText(name + "Text", go.transform, label);
        // A null click registers no listener. The cross buttons on templates get their handlers
        // elsewhere, if anywhere.
        if (click != null) b.onClick.AddListener(click);
        return b;
    }

    static Slider MakeSlider(string name, Transform parent, string label, float y, UnityAction<float> changed)
    {
        // The label and the slider are siblings under the same parent, not one nested in the
        // other. Their x positions of 640 and 1100 put the label on the left and the bar on the
        // right at the same height y.
        Text(name + "Label", parent, label, 640, y, 360, 50);
        // The bar's Image doubles as the slider's graphic. Only the Slider is returned; the label
        // cannot be reached from it.
        Slider s = MakeImage(name, parent, ButtonColor, 1100, y, 500, 40).gameObject.AddComponent<Slider>();
        s.onValueChanged.AddListener(changed);
        return s;
    }

    static Toggle MakeToggle(string name, Transform parent, string label, float y, UnityAction<bool> changed)
    {
        // A 500 by 60 button-coloured block centred at x 960. Its caption is a full-size child, so
        // the whole block toggles on click.
        Toggle t = MakeImage(name, parent, ButtonColor, 960, y, 500, 60).gameObject.AddComponent<Toggle>();
        FullText(name + "Text", t.transform, label);
        t.onValueChanged.AddListener(changed);
        return t;
    }

    static void Layout(GameObject go, int padding, float spacing)
    {
        VerticalLayoutGroup g = go.AddComponent<VerticalLayoutGroup>();
        g.padding = new RectOffset(padding, padding, padding, padding);
        g.spacing = spacing;
    }

    static CanvasGroup Group(Component c, float alpha, bool blocks)
    {
        // The group is added to the component's own object. An alpha of 0 with blocks false makes
        // everything under it invisible and click-through. Program.Show also skips anything under
        // a group whose alpha is 0 or less.
        CanvasGroup g = c.gameObject.AddComponent<CanvasGroup>();
        g.alpha = alpha;
        g.blocksRaycasts = blocks;
        return g;
    }

    // A desktop window (inactive): the body rect, a title bar above it with the title, maximize and close.
    static DesktopWindow Window(string name, string key, Transform desk, string title,
        float x, float y, float w, float h, UnityAction close = null)
    {
        // The window's body is the Panel-coloured image itself. Every piece created inside uses
        // coordinates measured from the body's lower-left corner.
        DesktopWindow window = MakeImage(name, desk, Panel, x, y, w, h).gameObject.AddComponent<DesktopWindow>();
        Image bar = MakeImage(key + "TitleBar", window.transform, Bar, 0, 0, 0, 0);
        // Anchored along the body's top edge with a bottom pivot and height 40, the bar sits just
        // above the body and spans its full width.
        Anchor(RectOf(bar), Vector(0, 1), Vector(1, 1), Vector(0.5f, 0), Vector(0, 40));
        // Positions here are measured from the bar's lower-left corner. For w 960, the title's
        // centre is at 430 and its width 840, so it spans 10 to 850. The maximize button's centre
        // is at 890 and the close button's at 935, the close button reaching 953 of 960.
        Text(key + "Title", bar.transform, title, (w - 100) / 2, 20, w - 120, 36);
        MakeButton(key + "Maximize", bar.transform, "□", w - 70, 20, 36, 32, window.OnMaximize);
        // Without an explicit close action, the close button calls the window's own OnClose.
        // Folder and the notebook pass their own action instead.
        if (close == null) close = window.OnClose;
        MakeButton(key + "Close", bar.transform, "×", w - 25, 20, 36, 32, close);
        window.titleBar = RectOf(bar);
        window.gameObject.SetActive(false);
        return window;
    }

    static TMP_Text TitleOf(DesktopWindow window)
    {
        // The title bar's texts are the title and the two button captions. The title text is
        // created first, so it is the first TMP_Text found. The true argument includes inactive
        // children, because the window is inactive at this point.
        return window.titleBar.GetComponentInChildren<TMP_Text>(true);
    }

    static Sounds MakeSounds(Transform parent)
    {
        GameObject go = Make("Sounds", parent, 0, 0, 0, 0);
        AudioSource src = go.AddComponent<AudioSource>();
        src.volume = 0.8f;
        // The AudioChannel's non-public channel field is set to the effects channel by reflection.
        Set(go.AddComponent<AudioChannel>(), "channel", AudioChannel.Channel.Sfx);
        Sounds s = go.AddComponent<Sounds>();
        s.source = src;
        // Each effect is a named clip with only a length. The lengths are in seconds, following
        // AudioClip.length.
        s.click = Clip("click", 0.1f); s.pen = Clip("pen", 1f); s.notebook = Clip("notebook", 0.5f); s.page = Clip("page", 0.3f);
        s.stickerOn = Clip("sticker_on", 0.3f); s.stickerOff = Clip("sticker_off", 0.3f); s.stamp = Clip("stamp", 0.6f); s.hint = Clip("hint", 0.4f);
        return s;
    }

    static Music MakeMusic(Transform parent, string clip, VideoPlayer[] quiet)
    {
        GameObject go = Make("Music", parent, 0, 0, 0, 0);
        // A single music clip with a length of 120. The clip is set directly on the AudioSource;
        // the Music component gets only the list of players to stay quiet for.
        go.AddComponent<AudioSource>().clip = Clip(clip, 120f);
        Music m = go.AddComponent<Music>();
        m.quietDuring = quiet;
        return m;
    }

    /// <summary>
    /// These build assets from just a name and a length. Sprites carry only a name, and every video
    /// gets a frame rate of 30.
    /// </summary>
    static AudioClip Clip(string name, float length) { return new AudioClip { name = name, length = length }; }
    static Sprite Art(string name) { return new Sprite { name = name }; }
    static VideoClip Video(string name, double length) { return new VideoClip { name = name, length = length, frameRate = 30.0 }; }

    // ---------- MainMenu ----------

    static void BuildMainMenu(Transform c)
    {
        // The MainMenu script sits on an empty holder. All of its references are injected at the
        // end of this method through the non-public fields named there.
        MainMenu menu = MakeHolder<MainMenu>("MainMenu", c);

        GameObject main = MakeFullImage("MainPanel", c, Dark).gameObject;
        Text("MenuTitle", main.transform, "Тыквенный вестник", 960, 860, 1200, 120);
        MakeButton("NewGameButton", main.transform, "Начать расследование", 960, 600, 520, 80, menu.OnNewGame);
        MakeButton("SettingsButton", main.transform, "Настройки", 960, 480, 520, 80, menu.OnSettings);
        MakeButton("ExitButton", main.transform, "Выйти из игры", 960, 360, 520, 80, menu.OnExit);

        GameObject settings = MakeFullImage("SettingsPanel", c, Dark).gameObject;
        Text("SettingsTitle", settings.transform, "Настройки", 960, 860, 800, 100);
        Slider music = MakeSlider("MusicSlider", settings.transform, "Музыка", 700, menu.OnMusicVolumeChanged);
        Slider sfx = MakeSlider("SfxSlider", settings.transform, "Звуки", 600, menu.OnSfxVolumeChanged);
        Toggle full = MakeToggle("FullscreenToggle", settings.transform, "Полный экран", 480, menu.OnFullscreenChanged);
        MakeButton("BackButton", settings.transform, "Назад", 960, 340, 400, 80, menu.OnBack);
        settings.SetActive(false);

        // Menu music is given an empty player list, so there is no video to stay quiet for.
        Music tune = MakeMusic(c, "menu_theme", new VideoPlayer[0]);
        MakeSounds(c);

        // The overlay is created last, which makes it the canvas's last child and drawn over both
        // panels. It starts transparent and lets clicks pass through.
        CanvasGroup fade = Group(MakeFullImage("FadeOverlay", c, Color.black), 0f, false);

        // Each string must match a non-public field of MainMenu (see Set). The values are the
        // objects created above.
        Set(menu, "mainPanel", main);
        Set(menu, "settingsPanel", settings);
        Set(menu, "musicSlider", music);
        Set(menu, "sfxSlider", sfx);
        Set(menu, "fullscreenToggle", full);
        Set(menu, "fadeOverlay", fade);
        Set(menu, "music", tune);
    }

    // ---------- game ----------

    static void BuildGame(Transform c)
    {
        // The scene's data is built before any UI, because the contact buttons read
        // storyData.chatName[0..7]. A StoryData as created must therefore hold at least eight chat
        // names.
        StoryData storyData = ScriptableObject.CreateInstance<StoryData>();
        SuspectData[] suspects = Suspects();
        VideoData[] cams = Cameras();
        InterrogationData[] talks = Interrogations();
        WitnessData[] witnesses = Witnesses();

        // script holders without graphics
        Messenger messenger = MakeHolder<Messenger>("Messenger", c);
        Story story = MakeHolder<Story>("Story", c);
        Hints hints = MakeHolder<Hints>("Hints", c);
        Intro intro = MakeHolder<Intro>("Intro", c);
        Verdict verdict = MakeHolder<Verdict>("Verdict", c);
        OpenNoteBook openNb = MakeHolder<OpenNoteBook>("OpenNoteBook", c);
        PauseMenu pause = MakeHolder<PauseMenu>("PauseMenu", c);
        Stats stats = MakeHolder<Stats>("Stats", c); // kept active so its clock runs; its text is on the end panel
        // A Light2D component on a plain holder, handed to the story script as the room light.
        Light2D light = MakeHolder<Light2D>("RoomLight", c);
        Sounds sounds = MakeSounds(c);

        // prefabs, under an inactive holder so they never run
        GameObject prefabs = Make("Prefabs", c, 0, 0, 0, 0);
        // Templates live under an inactive holder, so they are never active in the hierarchy.
        // Program.Find, which requires activeInHierarchy, never returns them either.
        prefabs.SetActive(false);
        TMP_Text incoming = Text("IncomingBubble", prefabs.transform, "", 0, 0, 600, 40);
        TMP_Text mine = Text("PlayerBubble", prefabs.transform, "", 0, 0, 600, 40, new Color(0.7f, 0.9f, 1f, 1f));
        GameObject entry = MakeImage("EntryCard", prefabs.transform, Paper, 0, 0, 480, 80).gameObject;
        Layout(entry, 8, 0);
        // The right padding grows to 40 so that the 440-wide text fills the 480-wide card, leaving
        // a 40-pixel margin on the right for the cross.
        entry.GetComponent<VerticalLayoutGroup>().padding.right = 40;
        TMP_Text entryText = Text("EntryText", entry.transform, "", 0, 0, 440, 60, Color.black);
        // the cross sits in the card's right margin, beside the text's top corner
        Corner(MakeButton("EntryCross", entryText.transform, null, 0, 0, 28, 28, null, Red), 28).anchoredPosition = Vector(34, 0);
        // The sticker template is a yellow note with a full-size black caption and a 26-pixel red
        // remove button in its top-right corner.
        GameObject sticker = MakeImage("Sticker", prefabs.transform, new Color(1f, 0.95f, 0.5f, 1f), 0, 0, 120, 90).gameObject;
        FullText("StickerText", sticker.transform, "", Color.black);
        Corner(MakeButton("StickerRemove", sticker.transform, null, 0, 0, 26, 26, null, Red), 26);
        GameObject zone = MakeImage("Zone", prefabs.transform, new Color(1f, 1f, 0f, 0.35f), 0, 0, 100, 100).gameObject;
        GameObject mark = MakeImage("TimelineMark", prefabs.transform, new Color(1f, 0.6f, 0f, 0.8f), 0, 0, 10, 30).gameObject;

        // ----- desktop -----
        GameObject desktop = MakeFullImage("Desktop", c, new Color(0.12f, 0.3f, 0.35f, 1f)).gameObject;
        Transform desk = desktop.transform;
        DesktopController desktopController = desktop.AddComponent<DesktopController>();

        Button camIcon = MakeButton("CamerasFolder", desk, "Камеры", 90, 990, 140, 100, delegate { desktopController.OpenFolder(0); });
        Button talkIcon = MakeButton("InterrogationsFolder", desk, "Допросы", 90, 870, 140, 100, delegate { desktopController.OpenFolder(1); });
        Button witIcon = MakeButton("WitnessesFolder", desk, "Свидетели", 90, 750, 140, 100, delegate { desktopController.OpenFolder(2); });
        Button dosIcon = MakeButton("DossiersFolder", desk, "Досье", 90, 630, 140, 100, delegate { desktopController.OpenFolder(3); });
        Button msgIcon = MakeButton("MessengerIcon", desk, "Мессенджер", 90, 510, 140, 100, messenger.OnIconClick);
        MakeButton("NotebookIcon", desk, "Блокнот", 90, 390, 140, 100, openNb.onNoteBookClick);
        Button verdictIcon = MakeButton("VerdictButton", desk, "Вердикт", 90, 270, 140, 100, verdict.OnVerdictClick);
        // The red markers sit in the top-right corners of the camera and messenger icons. The
        // messenger badge carries a count text that starts at "0".
        Image newMark = MakeImage("NewMark", camIcon.transform, Red, 0, 0, 30, 30);
        Corner(newMark, 30);
        Image badge = MakeImage("MessengerBadge", msgIcon.transform, Red, 0, 0, 36, 36);
        Corner(badge, 36);
        TMP_Text badgeText = FullText("MessengerBadgeText", badge.transform, "0");
        // The pumpkin sits in the desktop's top-right area. Its timer text is centred horizontally
        // near the pumpkin's bottom edge: 60 is half of its 120 width.
        Image pumpkin = MakeImage("Pumpkin", desk, new Color(1f, 0.5f, 0f, 1f), 1830, 1000, 120, 120);
        TMP_Text pumpkinTimer = Text("PumpkinTimer", pumpkin.transform, "", 60, 15, 120, 30);

        // windows used by the folder buttons
        DesktopWindow playerDw = Window("PlayerWindow", "Player", desk, "", 1340, 520, 960, 760);
        GameObject playerGo = playerDw.gameObject;
        PlayerWindow player = playerGo.AddComponent<PlayerWindow>();
        KeyMoments moments = playerGo.AddComponent<KeyMoments>();
        Interrogation interrogation = playerGo.AddComponent<Interrogation>();
        VideoControls controls = playerGo.AddComponent<VideoControls>();
        // Both mode components start disabled, so Unity runs none of their update callbacks until
        // something enables them.
        moments.enabled = false;
        interrogation.enabled = false;

        DesktopWindow witDw = Window("WitnessWindow", "Witness", desk, "Показания", 1260, 520, 800, 700);
        Witness witness = witDw.gameObject.AddComponent<Witness>();
        DesktopWindow dosDw = Window("DossierWindow", "Dossier", desk, "Досье", 1260, 520, 800, 700);
        Dossier dossier = dosDw.gameObject.AddComponent<Dossier>();

        // folder windows along the bottom, clear of the notebook and the messenger
        string[] camLabels = { "Camera1File", "Camera2File", "NewCameraFile" };
        // Slots follow the folder indices used by the desktop icons: 0 cameras, 1 interrogations,
        // 2 witnesses, 3 dossiers.
        GameObject[] folders = new GameObject[4];
        GameObject newFile = null;
        folders[0] = Folder("CamerasWindow", "Cameras", desk, "Камеры", desktopController);
        // The loop counts (3, 3, 2, 3) match the lengths of the arrays built by Cameras,
        // Interrogations, Witnesses and Suspects. Adding a file means changing both the data and
        // the loop bound.
        for (int i = 0; i < 3; i++)
        {
            // The item is copied into a variable declared inside the loop, so each delegate
            // captures its own item. A C# for-loop index is a single shared variable, and by the
            // time any button is clicked it would read 3.
            VideoData v = cams[i];
            Button b = FileButton(camLabels[i], folders[0], i, v.cameraName, delegate { player.OpenCamera(v); });
            // The third camera file is remembered and handed to the story script as newFile.
            if (i == 2) newFile = b.gameObject;
        }
        folders[1] = Folder("InterrogationsWindow", "Interrogations", desk, "Допросы", desktopController);
        for (int i = 0; i < 3; i++)
        {
            InterrogationData d = talks[i];
            FileButton("Interrogation" + (i + 1) + "File", folders[1], i, "Допрос: " + d.suspectName, delegate { player.OpenInterrogation(d); });
        }
        folders[2] = Folder("WitnessesWindow", "Witnesses", desk, "Свидетели", desktopController);
        for (int i = 0; i < 2; i++)
        {
            WitnessData w = witnesses[i];
            FileButton("Witness" + (i + 1) + "File", folders[2], i, w.witnessName, delegate { witness.OpenWitness(w); });
        }
        folders[3] = Folder("DossiersWindow", "Dossiers", desk, "Досье", desktopController);
        for (int i = 0; i < 3; i++)
        {
            SuspectData s = suspects[i];
            FileButton("Suspect" + (i + 1) + "File", folders[3], i, s.fullName, delegate { dossier.OpenDossier(s); });
        }
        Set(desktopController, "folderWindows", folders);

        // player window: camera footage and interrogations
        Transform playerTransform = playerGo.transform;
        // The screen spans 20 to 940 across and 200 to 740 up inside the 960 by 760 window. The
        // clock sits above it, and the timeline at y 165 runs under it with the same 920 width.
        GameObject screen = MakeImage("Screen", playerTransform, Color.black, 480, 470, 920, 540).gameObject;
        VideoPlayer screenPlayer = screen.AddComponent<VideoPlayer>();
        TMP_Text clock = Text("ClockText", playerTransform, "", 180, 715, 300, 36);
        GameObject timeline = Make("Timeline", playerTransform, 480, 165, 920, 30);
        GameObject sliderGo = Full("TimelineSlider", timeline.transform);
        MakeImage(sliderGo, new Color(0.4f, 0.4f, 0.45f, 0.6f));
        Slider slider = sliderGo.AddComponent<Slider>();
        Button playPause = MakeButton("PlayPauseButton", playerTransform, null, 60, 100, 60, 60, controls.OnPlayPauseClick);
        Image playIcon = MakeFullImage("PlayPauseIcon", playPause.transform, Color.white);
        // The icon fills the play button. With raycasts off, clicks on it reach the button.
        playIcon.raycastTarget = false;
        TMP_Text timeText = Text("TimeText", playerTransform, "", 220, 100, 220, 40);
        Button examine = MakeButton("ExamineButton", playerTransform, "Изучить кадр", 560, 100, 200, 56, moments.OnExamineClick);
        Button back = MakeButton("BackButton", playerTransform, "Назад", 800, 100, 200, 56, moments.OnBackClick);
        GameObject subtitlePanel = MakeImage("SubtitlePanel", playerTransform, new Color(0f, 0f, 0f, 0.7f), 480, 250, 880, 80).gameObject;
        TMP_Text subtitle = FullText("SubtitleText", subtitlePanel.transform, "");
        // The subtitle strip overlays the lower part of the screen and starts hidden.
        subtitlePanel.SetActive(false);
        Button markButton = MakeButton("MarkButton", playerTransform, "Отметить реплику", 700, 35, 320, 50, interrogation.OnMarkClick);

        // witness window
        Transform witnessTransform = witDw.transform;
        TMP_Text witName = Text("WitnessName", witnessTransform, "", 400, 650, 760, 40);
        GameObject view = MakeImage("StatementView", witnessTransform, Paper, 400, 320, 760, 580).gameObject;
        GameObject box = Make("StatementBox", view.transform, 0, 0, 0, 0);
        TopStretch((RectTransform)box.transform, 20, 100);
        TMP_Text statement = FullText("StatementText", box.transform, "", Color.black);
        // Unlike every other label built by Text, the statement text takes pointer hits.
        statement.raycastTarget = true;

        // dossier window
        Transform dossierTransform = dosDw.transform;
        Image photo = MakeImage("Photo", dossierTransform, new Color(0.5f, 0.5f, 0.5f, 1f), 150, 510, 220, 280);
        TMP_Text dosName = Text("DossierName", dossierTransform, "", 530, 630, 480, 50);
        TMP_Text dosInfo = Text("DossierInfo", dossierTransform, "", 530, 470, 480, 260);
        TMP_Text dosNotes = Text("DossierNotes", dossierTransform, "", 400, 220, 740, 200);
        MakeButton("DossierCloseButton", dossierTransform, "Закрыть", 400, 50, 220, 56, dossier.Close);

        // messenger window
        DesktopWindow msgDw = Window("MessengerWindow", "Messenger", desk, "Мессенджер", 1370, 520, 1000, 760);
        GameObject msgWindow = msgDw.gameObject;
        // The only window activated during the build. It is still inactive in the hierarchy until
        // Load activates the canvas.
        msgWindow.SetActive(true);
        Transform messengerTransform = msgWindow.transform;
        GameObject contacts = Make("Contacts", messengerTransform, 150, 380, 280, 720);
        Layout(contacts, 0, 4);
        Button[] contactButtons = new Button[8];
        GameObject[] contactBadges = new GameObject[8];
        TMP_Text[] contactBadgeTexts = new TMP_Text[8];
        for (int i = 0; i < 8; i++)
        {
            int k = i;
            contactButtons[i] = MakeButton("Contact" + i, contacts.transform, storyData.chatName[i], 140, 680 - i * 84, 280, 80, delegate { messenger.OnContactClick(k); });
            // The badge sits at the contact button's right end: x 250 of 280, centred vertically
            // in its 80-pixel height.
            Image contactBadge = MakeImage("Contact" + i + "Badge", contactButtons[i].transform, Red, 250, 40, 36, 36);
            contactBadges[i] = contactBadge.gameObject;
            contactBadgeTexts[i] = FullText("Contact" + i + "BadgeText", contactBadge.transform, "0");
        }
        TMP_Text chatTitle = Text("ChatTitle", messengerTransform, "", 640, 710, 680, 40);
        TMP_Text status = Text("StatusText", messengerTransform, "", 640, 675, 680, 30);
        GameObject[] chatViews = new GameObject[8];
        RectTransform[] chatLists = new RectTransform[8];
        ScrollRect[] chatScrolls = new ScrollRect[8];
        for (int i = 0; i < 8; i++)
        {
            // All eight chat views share one rect and overlap exactly. Each has its own scroll
            // rect and a list that is top-anchored with zero height, laid out with padding 10 and
            // spacing 8.
            GameObject chatView = MakeImage("Chat" + i + "View", messengerTransform, Dark, 640, 390, 680, 540).gameObject;
            chatViews[i] = chatView;
            chatScrolls[i] = chatView.AddComponent<ScrollRect>();
            GameObject list = Make("Chat" + i + "List", chatView.transform, 0, 0, 0, 0);
            TopStretch((RectTransform)list.transform, 20, 0);
            Layout(list, 10, 8);
            chatLists[i] = (RectTransform)list.transform;
        }
        TMP_Text typing = Text("TypingText", messengerTransform, "", 640, 100, 680, 30);
        GameObject replyPanel = MakeImage("ReplyPanel", messengerTransform, Panel, 640, 45, 680, 70).gameObject;
        Button[] replies = new Button[2];
        for (int i = 0; i < 2; i++)
        {
            int k = i;
            // The two reply buttons are 320 wide, centred at 170 and 510 in the 680-wide panel, so
            // they span 10 to 330 and 350 to 670.
            replies[i] = MakeButton("Reply" + i + "Button", replyPanel.transform, "", 170 + i * 340, 35, 320, 56, delegate { messenger.OnReplyClick(k); });
        }

        // notebook, on the left so that the verdict cards stay free
        DesktopWindow nbDw = Window("NotebookPanel", "Notebook", desk, "Блокнот", 440, 580, 520, 640, openNb.onCloseClick);
        // The notebook's close button calls openNb.onCloseClick instead of the window's own
        // OnClose.
        GameObject nbGo = nbDw.gameObject;
        Notebook notebook = nbGo.AddComponent<Notebook>();
        string[] tabNames = { "Все", "Камеры", "Допросы", "Показания" };
        Button[] tabs = new Button[4];
        for (int i = 0; i < 4; i++)
        {
            int k = i;
            // The tabs are 110 wide on a 120 step, at x 70, 190, 310 and 430. k tells OnTabClick
            // which of the four tabs was pressed.
            tabs[i] = MakeButton("Tab" + i, nbGo.transform, tabNames[i], 70 + i * 120, 605, 110, 40, delegate { notebook.OnTabClick(k); });
        }
        GameObject page = MakeImage("Page", nbGo.transform, Paper, 260, 325, 500, 500).gameObject;
        Layout(page, 10, 10);
        Button prev = MakeButton("PrevButton", nbGo.transform, "<", 60, 35, 100, 44, notebook.OnPrevClick);
        Button next = MakeButton("NextButton", nbGo.transform, ">", 460, 35, 100, 44, notebook.OnNextClick);
        TMP_Text pageText = Text("PageText", nbGo.transform, "1 / 1", 260, 35, 200, 40);

        // verdict board
        GameObject verdictPanel = MakeFullImage("VerdictPanel", desk, new Color(0.25f, 0.18f, 0.12f, 1f)).gameObject;
        Text("VerdictTitle", verdictPanel.transform, "Перетащите улики из блокнота на подозреваемого", 1330, 1045, 800, 50);
        TMP_Text verdictTimer = Text("VerdictTimer", verdictPanel.transform, "", 1800, 1045, 200, 50);
        RectTransform[] cards = new RectTransform[3];
        RectTransform[] areas = new RectTransform[3];
        Button[] accuse = new Button[3];
        for (int i = 0; i < 3; i++)
        {
            int k = i;
            string n = "Suspect" + (i + 1);
            // The cards are 1060 wide, centred at 1330, so they span 800 to 1860. The notebook,
            // centred at 440 and 520 wide, ends at 700, leaving both visible at once. Cards sit at
            // y 870, 580 and 290 with a height of 270.
            GameObject card = MakeImage(n + "Card", verdictPanel.transform, Paper, 1330, 870 - i * 290, 1060, 270).gameObject;
            cards[i] = (RectTransform)card.transform;
            Text(n + "Name", card.transform, suspects[i].fullName, 130, 200, 240, 50, Color.black);
            areas[i] = (RectTransform)Make(n + "Stickers", card.transform, 500, 135, 440, 110).transform;
            accuse[i] = MakeButton("Accuse" + (i + 1) + "Button", card.transform, "Обвинить", 880, 135, 280, 70, delegate { verdict.OnAccuseClick(k); });
        }
        verdictPanel.SetActive(false);

        DesktopWindow help = Window("HelpPanel", "Help", desk, "Как вынести вердикт", 440, 120, 520, 180);
        Text("HelpText", help.transform, "Перетащите записи из блокнота на карточку подозреваемого и нажмите «Обвинить».", 260, 90, 480, 160);

        GameObject confirm = MakeImage("ConfirmPanel", desk, Panel, 960, 540, 640, 260).gameObject;
        Text("ConfirmText", confirm.transform, "Вынести вердикт? Материалы дела будут закрыты.", 320, 180, 580, 80);
        MakeButton("ConfirmYes", confirm.transform, "Да", 180, 60, 220, 60, verdict.OnConfirmYes);
        MakeButton("ConfirmNo", confirm.transform, "Нет", 460, 60, 220, 60, verdict.OnConfirmNo);
        confirm.SetActive(false);

        // ----- full-screen panels -----
        GameObject introPanel = MakeFullImage("IntroPanel", c, Color.black).gameObject;
        VideoPlayer introPlayer = MakeFullImage("IntroVideo", introPanel.transform, Color.black).gameObject.AddComponent<VideoPlayer>();
        introPlayer.clip = Video("intro", 20.0);

        GameObject paper = MakeFullImage("NewspaperPanel", c, Paper).gameObject;
        Text("NewspaperHeadline", paper.transform, "Третья тыква за месяц: «тыквенный убийца» снова на свободе", 960, 800, 1500, 200, Color.black);
        Text("NewspaperHint", paper.transform, "Нажмите Enter", 960, 100, 600, 50, Color.black);
        paper.SetActive(false);

        GameObject ending = MakeFullImage("EndingPanel", c, Color.black).gameObject;
        Image endingImage = MakeFullImage("EndingImage", ending.transform, Color.white);
        endingImage.preserveAspect = true;
        GameObject enterHint = Text("EnterHint", ending.transform, "Нажмите Enter", 960, 80, 600, 50).gameObject;

        GameObject endGame = MakeFullImage("EndGamePanel", c, Dark).gameObject;
        Text("EndGameTitle", endGame.transform, "Итоги расследования", 960, 950, 1000, 80);
        TMP_Text statsText = Text("StatsText", endGame.transform, "", 960, 580, 1000, 560);
        MakeButton("EndMainMenuButton", endGame.transform, "Главное меню", 760, 180, 340, 70, pause.OnMainMenu);
        MakeButton("EndQuitButton", endGame.transform, "Выйти из игры", 1160, 180, 340, 70, pause.OnQuit);

        GameObject pausePanel = MakeFullImage("PausePanel", c, new Color(0f, 0f, 0f, 0.8f)).gameObject;
        GameObject pauseMain = Full("PauseMain", pausePanel.transform);
        Text("PauseTitle", pauseMain.transform, "Пауза", 960, 860, 600, 100);
        MakeButton("ContinueButton", pauseMain.transform, "Продолжить", 960, 700, 480, 80, pause.OnContinue);
        MakeButton("PauseSettingsButton", pauseMain.transform, "Настройки", 960, 590, 480, 80, pause.OnSettings);
        MakeButton("PauseMainMenuButton", pauseMain.transform, "Главное меню", 960, 480, 480, 80, pause.OnMainMenu);
        MakeButton("PauseQuitButton", pauseMain.transform, "Выйти из игры", 960, 370, 480, 80, pause.OnQuit);
        GameObject pauseSettings = Full("PauseSettings", pausePanel.transform);
        Slider pauseMusic = MakeSlider("PauseMusicSlider", pauseSettings.transform, "Музыка", 700, pause.OnMusicChanged);
        Slider pauseSfx = MakeSlider("PauseSfxSlider", pauseSettings.transform, "Звуки", 600, pause.OnSfxChanged);
        Toggle pauseFullscreen = MakeToggle("PauseFullscreenToggle", pauseSettings.transform, "Полный экран", 480, pause.OnFullscreenChanged);
        MakeButton("PauseBackButton", pauseSettings.transform, "Назад", 960, 340, 400, 80, pause.OnBack);
        pauseSettings.SetActive(false);

        // Unlike the menu's overlay, this one starts fully black and blocking clicks. It is handed
        // to both the intro and the verdict.
        CanvasGroup fade = Group(MakeFullImage("FadeOverlay", c, Color.black), 1f, true);
        // The title group starts invisible and click-through, so Program.Show does not list the
        // case title under it.
        CanvasGroup titleGroup = Group(Full("TitleGroup", c).transform, 0f, false);
        Text("CaseTitle", titleGroup.transform, "Дело «Тыквенный вестник»", 960, 600, 1400, 120);
        TMP_Text titleSub = Text("TitleSubText", titleGroup.transform, "", 960, 480, 1400, 80);

        // The intro player and the screen player are the videos the game music stays quiet for.
        // The same array is also handed to the pause menu.
        VideoPlayer[] players = { introPlayer, screenPlayer };
        MakeMusic(c, "game_theme", players);

        // ----- wiring -----
        moments.player = screenPlayer; moments.screenRect = (RectTransform)screen.transform;
        moments.zonePrefab = zone; moments.markPrefab = mark; moments.markArea = (RectTransform)timeline.transform;
        moments.examineButton = examine; moments.backButton = back; moments.controls = controls;
        moments.notebook = notebook; moments.hints = hints; moments.sounds = sounds; moments.stats = stats;
        moments.clockText = clock;

        interrogation.player = screenPlayer; interrogation.subtitlePanel = subtitlePanel;
        interrogation.subtitleText = subtitle; interrogation.markButton = markButton;
        interrogation.notebook = notebook; interrogation.sounds = sounds;

        controls.player = screenPlayer; controls.timeline = slider; controls.playPauseButton = playPause;
        controls.playPauseIcon = playIcon; controls.playSprite = Art("play"); controls.pauseSprite = Art("pause");
        controls.timeText = timeText;

        player.keyMoments = moments; player.interrogation = interrogation;
        // Camera mode and interrogation mode each get their own list of player-window controls.
        player.cameraUI = new GameObject[] { examine.gameObject, back.gameObject, clock.gameObject };
        player.interrogationUI = new GameObject[] { markButton.gameObject };
        player.titleText = TitleOf(playerDw); player.hints = hints;

        witness.witnessName = witName; witness.witnessText = statement;
        witness.notebook = notebook; witness.hints = hints; witness.sounds = sounds;

        dossier.photo = photo; dossier.nameText = dosName; dossier.infoText = dosInfo;
        dossier.notesText = dosNotes; dossier.titleText = TitleOf(dosDw);

        messenger.window = msgWindow; messenger.data = storyData;
        messenger.chatViews = chatViews; messenger.chatLists = chatLists; messenger.chatScrolls = chatScrolls;
        // Eight slots, one per chat, all pointing at the same incoming-bubble template.
        messenger.incomingPrefab = new GameObject[8];
        for (int i = 0; i < 8; i++) messenger.incomingPrefab[i] = incoming.gameObject;
        messenger.contactButtons = contactButtons; messenger.contactBadges = contactBadges;
        messenger.contactBadgeTexts = contactBadgeTexts; messenger.playerPrefab = mine.gameObject;
        messenger.chatTitle = chatTitle; messenger.statusText = status; messenger.typingText = typing;
        messenger.replyPanel = replyPanel; messenger.replyButtons = replies;
        messenger.badge = badge.gameObject; messenger.badgeText = badgeText; messenger.sounds = sounds;

        notebook.tabs = tabs; notebook.page = (RectTransform)page.transform; notebook.entryPrefab = entry;
        notebook.prevButton = prev; notebook.nextButton = next; notebook.pageText = pageText; notebook.sounds = sounds;

        openNb.noteBookPanel = nbGo; openNb.hints = hints; openNb.sounds = sounds; openNb.stats = stats;

        stats.statsText = statsText; stats.notebook = notebook; stats.messenger = messenger; stats.cameras = cams;

        hints.messenger = messenger; hints.data = storyData;

        story.messenger = messenger; story.notebook = notebook; story.data = storyData;
        // Icons that start visible but are listed for the story script under showAfterIntro. The
        // notebook and messenger icons are not in the list.
        story.showAfterIntro = new GameObject[] { camIcon.gameObject, talkIcon.gameObject, witIcon.gameObject, dosIcon.gameObject, verdictIcon.gameObject };
        story.newFile = newFile; story.newMark = newMark.gameObject; story.filesFolder = folders[0];
        story.roomLight = light; story.openNoteBook = openNb; story.pumpkin = pumpkin.gameObject;
        story.pumpkinTimerText = pumpkinTimer; story.verdictTimerText = verdictTimer;

        intro.introPanel = introPanel; intro.introPlayer = introPlayer; intro.newspaperPanel = paper;
        intro.fadeOverlay = fade; intro.titleGroup = titleGroup; intro.messenger = messenger; intro.playVideo = true;

        pause.pausePanel = pausePanel; pause.mainPanel = pauseMain; pause.settingsPanel = pauseSettings;
        pause.musicSlider = pauseMusic; pause.sfxSlider = pauseSfx; pause.fullscreenToggle = pauseFullscreen; pause.videoPlayers = players;

        verdict.data = VerdictCase(); verdict.verdictButton = verdictIcon; verdict.confirmPanel = confirm;
        verdict.verdictPanel = verdictPanel;
        // Windows listed for the verdict script: the four folder windows, the player, witness,
        // dossier and messenger windows. The notebook and help windows are not among them.
        verdict.closeOnStart = new GameObject[] { folders[0], folders[1], folders[2], folders[3], playerGo, witDw.gameObject, dosDw.gameObject, msgWindow };
        verdict.suspectCards = cards; verdict.stickerAreas = areas; verdict.accuseButtons = accuse;
        verdict.stickerPrefab = sticker; verdict.endingPanel = ending; verdict.endingImage = endingImage;
        // Four entries for the first slides and four for the second. The second-slide entries at
        // indices 1 and 2 are null.
        verdict.slideFirst = new Sprite[] { Art("ending_caught"), Art("ending_late"), Art("ending_open"), Art("ending_wrong") };
        verdict.slideSecond = new Sprite[] { Art("ending_caught_2"), null, null, Art("ending_wrong_2") };
        // One entry per suspect index. Index 1 is null, and it is the guilty index set in
        // VerdictCase.
        verdict.wrongSlideFirst = new Sprite[] { Art("wrong_voronov"), null, Art("wrong_krylov") };
        verdict.wrongSlideSecond = new Sprite[3];
        verdict.enterHint = enterHint; verdict.endGamePanel = endGame; verdict.fadeOverlay = fade;
        verdict.titleGroup = titleGroup; verdict.titleSubText = titleSub; verdict.notebook = notebook;
        verdict.openNoteBook = openNb; verdict.helpPanel = help.gameObject; verdict.story = story;
        verdict.sounds = sounds; verdict.stats = stats;
    }

    // A folder window (bottom strip of the desktop); closing it also tells the controller.
    static GameObject Folder(string name, string key, Transform desk, string title, DesktopController desktopController)
    {
        DesktopWindow window = null;
        // The variable is declared and set to null first, so the close delegate captures it.
        // Window assigns it on return, before any click can run, so OnClose acts on this window
        // before the controller is told the folder closed.
        window = Window(name, key, desk, title, 510, 115, 660, 190, delegate { window.OnClose(); desktopController.CloseFolder(); });
        return window.gameObject;
    }

    static Button FileButton(string name, GameObject folder, int index, string label, UnityAction open)
    {
        // Buttons are 200 wide on a 210 step, centred at x 120, 330 and 540, so three files span
        // 20 to 640 of the 660-wide folder.
        return MakeButton(name, folder.transform, label, 120 + index * 210, 95, 200, 80, open);
    }

    // ---------- the case ----------

    const string Investigator = "Следователь";

    static SuspectData Suspect(string name, string[] values, string notes)
    {
        SuspectData s = ScriptableObject.CreateInstance<SuspectData>();
        s.fullName = name;
        s.fieldValue = values;
        s.notes = notes;
        // The photo is a sprite named "photo_" plus the full name.
        s.photo = Art("photo_" + name);
        return s;
    }

    static SuspectData[] Suspects()
    {
        return new SuspectData[]
        {
            Suspect("Глеб Воронов", new[] { "12.03.1986", "мужской", "184 см", "90 кг", "автосервис «Мотор»", "шрам на левой брови" },
                "Живёт в соседнем доме. Ранее судим за драку. Каждый вечер курит у подъезда жертвы."),
            Suspect("Ирина Ланская", new[] { "07.11.1991", "женский", "168 см", "", "студия йоги «Лотос»" },
                "Знакома с жертвой по студии йоги. Коллеги говорят, что в последний месяц она стала замкнутой."),
            Suspect("Степан Крылов", new[] { "23.05.1979", "мужской", "176 см", "82 кг", "такси «Быстрый путь»", "" },
                "Таксист. Его машину видели у дома жертвы вечером 31 октября.")
        };
    }

    static VideoData Camera(string name, double length, float[] start, float[] end, string[] moments,
        Vector2[] pos, bool[] hidden, float[] clockAt, string[] clockTime)
    {
        VideoData v = ScriptableObject.CreateInstance<VideoData>();
        v.cameraName = name;
        v.clip = Video(name, length);
        v.momentStart = start;
        v.momentEnd = end;
        v.momentName = moments;
        v.momentPos = pos;
        // Each moment gets a fixed size of 0.2 by 0.2, matching the 0..1 scale of the positions
        // passed in. The size array's length follows pos, so start, end, name, hidden and pos must
        // all have one entry per moment.
        v.momentSize = new Vector2[pos.Length];
        for (int i = 0; i < pos.Length; i++) v.momentSize[i] = new Vector2(0.2f, 0.2f);
        v.momentHidden = hidden;
        // All cameras share the same fixed date string. clockAt and clockTime are parallel arrays
        // of equal length.
        v.date = "31.10";
        v.clockAt = clockAt;
        v.clockTime = clockTime;
        return v;
    }

    static VideoData[] Cameras()
    {
        return new VideoData[]
        {
            Camera("Камера 1", 60, new float[] { 6, 20, 40 }, new float[] { 14, 28, 50 },
                new[] { "Мужчина в тёмной куртке курит у подъезда", "Такси останавливается у дома", "Женщина в красном шарфе входит в подъезд" },
                new[] { new Vector2(0.3f, 0.4f), new Vector2(0.75f, 0.3f), new Vector2(0.55f, 0.65f) },
                new bool[] { false, false, false }, new float[] { 0, 40 }, new[] { "21:00", "21:20" }),
            Camera("Камера 2", 60, new float[] { 6, 30, 44 }, new float[] { 14, 38, 54 },
                new[] { "Курьер с коробкой у двери", "Отражение женщины в красном шарфе в витрине", "Тыква на скамейке у подъезда" },
                new[] { new Vector2(0.25f, 0.5f), new Vector2(0.75f, 0.7f), new Vector2(0.5f, 0.25f) },
                new bool[] { false, true, false }, new float[] { 0 }, new[] { "23:59:30" }),
            Camera("Подъезд Марины", 40, new float[] { 6, 24 }, new float[] { 14, 34 },
                new[] { "Фигура в капюшоне поднимается по лестнице", "Женщина ставит тыкву у двери Марины" },
                new[] { new Vector2(0.4f, 0.6f), new Vector2(0.65f, 0.35f) },
                new bool[] { false, false }, new float[] { 0, 20 }, new[] { "23:50", "24:10" })
        };
    }

    static InterrogationData Talk(string suspect, float[] start, float[] end, string[] text)
    {
        InterrogationData d = ScriptableObject.CreateInstance<InterrogationData>();
        d.suspectName = suspect;
        // Every interrogation clip is named "interrogation_" plus the suspect's name and has
        // length 60.
        d.clip = Video("interrogation_" + suspect, 60);
        d.lineStart = start;
        d.lineEnd = end;
        d.lineText = text;
        d.lineSpeaker = new string[text.Length];
        for (int i = 0; i < text.Length; i++) d.lineSpeaker[i] = i % 2 == 0 ? Investigator : suspect;
        return d;
    }

    static InterrogationData[] Interrogations()
    {
        return new InterrogationData[]
        {
            Talk("Глеб Воронов", new float[] { 2, 8, 15, 22, 30, 37 }, new float[] { 6, 13, 20, 28, 35, 43 }, new[]
            {
                "Где вы были вечером 31 октября?",
                "Дома, смотрел футбол. Выходил только покурить.",
                "Вас видели у подъезда Марины Светловой.",
                "Я всегда курю у её подъезда, там козырёк от дождя.",
                "Вы видели кого-нибудь ещё?",
                "Какая-то женщина в шарфе пробежала мимо. Лица не видел."
            }),
            Talk("Ирина Ланская", new float[] { 2, 8, 16, 23, 31, 38 }, new float[] { 6, 14, 21, 29, 36, 44 }, new[]
            {
                "Вы знали Марину Светлову?",
                "Шапочно. Мы вместе ходили на йогу.",
                "Где вы были около полуночи 31 октября?",
                "Дома. Я рано ложусь, в одиннадцать уже спала.",
                "У вас есть красный шарф?",
                "Нет. Я вообще не ношу красное."
            }),
            // lines 2 and 3 overlap (19-20 s)
            Talk("Степан Крылов", new float[] { 2, 8, 15, 19, 28, 36 }, new float[] { 6, 13, 20, 26, 34, 42 }, new[]
            {
                "Вы были у дома жертвы той ночью?",
                "Привёз туда пассажирку около девяти.",
                "Опишите её.",
                "Молодая, в красном шарфе. Заплатила наличными.",
                "Куда вы поехали потом?",
                "Обратно в парк, смена до утра."
            })
        };
    }

    static WitnessData Statement(string name, string[] speakers, string[] text)
    {
        WitnessData w = ScriptableObject.CreateInstance<WitnessData>();
        w.witnessName = name;
        // Unlike Talk, speakers are given explicitly. The speaker and text arrays are parallel and
        // must have equal lengths (5 and 4 here).
        w.lineSpeaker = speakers;
        w.lineText = text;
        return w;
    }

    static WitnessData[] Witnesses()
    {
        return new WitnessData[]
        {
            Statement("Соседка", new[] { Investigator, "Соседка", Investigator, "Соседка", "Соседка" }, new[]
            {
                "Что вы видели вечером 31 октября?",
                "Около девяти у подъезда курил мужчина в тёмной куртке. Он там всегда курит.",
                "А позже?",
                "Потом пришла женщина в красном шарфе и поднялась к Марине.",
                "Утром у двери Марины стояла тыква. Вырезанная, со свечой."
            }),
            Statement("Курьер", new[] { Investigator, "Курьер", Investigator, "Курьер" }, new[]
            {
                "Вы доставляли заказы в этот дом ночью?",
                "Да, около полуночи, коробку на третий этаж.",
                "Заметили что-то странное?",
                "На лестнице стояла женщина и прятала под пальто что-то круглое."
            })
        };
    }

    static VerdictData VerdictCase()
    {
        VerdictData v = ScriptableObject.CreateInstance<VerdictData>();
        // guilty is a suspect index into the array built by Suspects, so 1 is the second suspect.
        v.guilty = 1;
        v.factName = new[] { "Женщина в красном шарфе у дома жертвы", "Ланская лжёт о шарфе", "Женщина ставит тыкву у двери", "Ночью Ланская не спала" };
        // Each key joins a file name used above with an index after an underscore, and several
        // keys are separated by a comma and a space. Every index fits its file: the first camera's
        // moment 2 is the last of its three, and the first suspect-named key's index 5 is the last
        // of that interrogation's six lines.
        v.factKeys = new[] { "Камера 1_2, Соседка_3", "Ирина Ланская_5", "Подъезд Марины_1, Курьер_3", "Камера 2_1, Ирина Ланская_3" };
        // Points are parallel to the facts and add up to 6 against the needPoints of 4.
        v.factPoints = new[] { 2, 1, 2, 1 };
        v.pairName = new[] { "Шарф выдаёт ложь", "Полночь у подъезда" };
        // Pairs refer to facts by index: pair 0 joins facts 0 and 1, and pair 1 joins facts 2 and
        // 3.
        v.pairA = new[] { 0, 2 };
        v.pairB = new[] { 1, 3 };
        v.pairValue = new[] { 1, 1 };
        v.falseLeads = new[] { "Камера 1_0" };
        v.needPoints = 4;
        v.needPair = true;
        return v;
    }
}
