/*
 * Builds the game's whole scene as objects in code, wiring each component's fields by direct
 * assignment or, for private fields, through Field. Build makes every root through the local Root,
 * which starts each root inactive and records it. BuildMatrix, BackgroundSets and BuildDialogs
 * each fill in one part of the scene. Templates and dialog prefabs are made with no parent and
 * handed to Resources.Add or Resources.Asset, so they stay out of that roots list. Activation
 * comes last: Unity wakes a component only when its object becomes active, so each manager's
 * Awake, and with it MonoSingleton.Init, sees its fields already set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the Unity editor's main scene and prefab files hold: every object, its
/// components and the fields the game reads, with blank placeholder sprites named after their art.
/// The scene is built inactive, then activated, as Unity loads a scene.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Each name becomes an AudioClip's name. SoundManager.OnPlaySound looks clips up by name and
    /// does nothing for a name it cannot find. "music" must stay last, because the music source
    /// takes clips.Last().
    /// </summary>
    static readonly string[] Clips = { "ting", "button", "star3", "victory", "wind", "touch", "special", "chicken", "pig1", "pig2", "pig3", "pig4", "music" };
    /// <summary>
    /// Each name becomes a sprite named "flag_" plus that name. They go into RankDialog.sprFlags in
    /// this order.
    /// </summary>
    static readonly string[] Flags = { "vietnam", "usa", "thailand", "singapore", "korea", "chile", "estonia", "indo", "israel", "japan", "sweeden", "china", "denmark", "phillipine", "other" };

    public static void Build()
    {
        List<GameObject> roots = new List<GameObject>();
        // Starting each root inactive keeps its Awake from running while fields are still unset.
        // Only objects made here are in roots, so only they are switched on at the end.
        GameObject Root(string name)
        {
            GameObject g = new GameObject(name);
            g.SetActive(false);
            roots.Add(g);
            return g;
        }

        GameObject camera = Root("Main Camera");
        // Camera.main finds the camera by this tag. The z of -10 puts the camera in front of the
        // world objects below, which all sit at z 0.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();

        // The canvas: background, the pool and its text, the dialog root, then the flash screen on top.
        GameObject canvas = Root("Canvas");
        canvas.AddComponent<Canvas>();
        // The background is made without a sprite. It and the six background sprites are handed to
        // BackgroundManager further down.
        Image background = Img(canvas.transform, "Background", null);
        Image pool = Img(canvas.transform, "Pool", Spr("pool"));
        // The pool starts empty. GameController gets this image as imgFillPool and its child text
        // as txtFillPool.
        pool.fillAmount = 0;
        Text poolText = Txt(pool.transform, "Time", "");
        Transform dialogs = Ui("Dialogs", canvas.transform).transform;
        GameObject flash = Img(canvas.transform, "Flash", Spr("flash_screen")).gameObject;

        GameObject gui = Root("GUIManager");
        GUIManager guiManager = gui.AddComponent<GUIManager>();
        guiManager.transfDialog = dialogs;
        guiManager.durationPopup = 0.3f;

        // The matrix is built before the dialogs because BuildDialogs copies its row and column
        // counts into the designer.
        PipeMatrix matrix = BuildMatrix(Root("PipeMatrix"));

        GameObject gameObject = Root("GameController");
        GameController game = gameObject.AddComponent<GameController>();
        game.delayStart = 1;
        game.flashScreen = flash;
        game.imgFillPool = pool;
        game.txtFillPool = poolText;
        // These start and end pairs are plain Transforms in GameController's local space.
        // GameController sits at the origin, so local equals world here. The dropper pair shares x
        // -0.5 with the valve, and the watering pair shares x 0.5 with the funnel.
        game.transDropper = At("Dropper", gameObject.transform, -0.5f, 5.5f);
        game.transDropperEnd = At("DropperEnd", gameObject.transform, -0.5f, 4.6f);
        game.drip = Prop("Drip", gameObject.transform, "drip", 0, 0);
        // The drip template starts hidden.
        game.drip.SetActive(false);
        game.rateDrip = 1;
        game.timeMoveDrip = 0.5f;
        game.transWatering = At("Watering", gameObject.transform, 0.5f, -4.5f);
        game.transWateringEnd = At("WateringEnd", gameObject.transform, 0.5f, -6f);
        game.countWater = 5;
        game.delayWater = 0.2f;
        game.transDrop = At("Drops", gameObject.transform, 0, 0);

        Root("GameDataController").AddComponent<GameDataController>();

        GameObject backgrounds = Root("BackgroundManager");
        BackgroundManager backgroundManager = backgrounds.AddComponent<BackgroundManager>();
        backgroundManager.m_ImgBackground = background;
        // Range(1, 6) yields background_1 through background_6, so index 0 holds background_1.
        // That makes six sprites, matching the six background sets and the six BuySet backgrounds.
        backgroundManager.m_SprBackground = Enumerable.Range(1, 6).Select(i => Spr("background_" + i)).ToArray();
        backgroundManager.backgroundSets = BackgroundSets();

        GameObject sound = Root("SoundManager");
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        soundManager.sourceSound = sound.AddComponent<AudioSource>();
        // The music gets its own AudioSource on a plain child object, so one-shot sounds on the
        // root source and the looping music stay on separate sources.
        soundManager.sourceMusic = Ui("Music", sound.transform, false).AddComponent<AudioSource>();
        soundManager.clips = Clips.Select(name => new AudioClip { name = name }).ToArray();
        soundManager.sourceMusic.clip = soundManager.clips.Last();

        AdManager ads = Root("AdManager").AddComponent<AdManager>();
        // Both platforms get new AdmobID objects with nothing set on them here.
        ads.admobAndroid = new AdManager.AdmobID();
        ads.admobIOS = new AdManager.AdmobID();
        Root("InputManager").AddComponent<InputManager>();
        // The address comes from the MORE_GAMES_URL environment variable. When that variable is
        // unset, an empty string is used.
        Root("MoreGameCache").AddComponent<MoreGameCache>().urlAPIAndroid = Environment.GetEnvironmentVariable("MORE_GAMES_URL") ?? "";
        // FBManager.ShareLink escapes this link and appends it to Facebook's sharer address.
        Root("FBManager").AddComponent<FBManager>().linkShare = "https://example.com/pipe-puzzle";

        // The debug screen is added to the canvas after Flash, so it is the canvas's last child.
        GameObject debug = Ui("DebugScreen", canvas.transform);
        DebugScreen debugScreen = debug.AddComponent<DebugScreen>();
        debugScreen.scroll = debug.AddComponent<ScrollRect>();
        debugScreen.content = Ui("Content", debug.transform).transform;
        // The line template has no parent and is passed through Resources.Asset. debugScreen.txt
        // holds the Text on it, not a Text placed in the scene.
        debugScreen.txt = Resources.Asset(Ui("Line", null)).AddComponent<Text>();

        // The dialogs need the finished matrix, so this step runs after BuildMatrix.
        BuildDialogs(matrix);
        // Unity runs Awake as soon as an inactive object is activated, so the roots wake in the
        // order they were created. For example, SoundManager.Init calls sourceMusic.Play or Stop,
        // which works only because sourceMusic was assigned above.
        foreach (GameObject root in roots) root.SetActive(true);
    }

    #region helpers
    /// <summary>
    /// Creates a blank texture of size by size pixels, with a full-texture rect and a centred
    /// pivot. Only the name tells the sprites apart. Most sprites use 100; the dialog frame uses
    /// 600.
    /// </summary>
    static Sprite Spr(string name, int size = 100)
    {
        Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(size, size), new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// A RectTransform is added for UI objects; rect false gives a plain Transform for world
    /// objects. SetParent with false keeps the local values, so the child starts at local zero.
    /// With a null parent the object stays a root, but it is not in Build's roots list.
    /// </summary>
    static GameObject Ui(string name, Transform parent, bool rect = true)
    {
        GameObject g = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// Creates an empty marker point with a plain Transform at (x, y, 0) in the parent's space.
    /// </summary>
    static Transform At(string name, Transform parent, float x, float y)
    {
        Transform t = Ui(name, parent, false).transform;
        t.localPosition = new Vector3(x, y, 0);
        return t;
    }

    static GameObject Prop(string name, Transform parent, string sprite, float x, float y)
    {
        Transform t = At(name, parent, x, y);
        // A null name gives a renderer with no sprite. The pipes, valve, wheel and funnel use
        // this, since their sprites come from the matrix's arrays.
        t.gameObject.AddComponent<SpriteRenderer>().sprite = sprite == null ? null : Spr(sprite);
        return t.gameObject;
    }

    static Image Img(Transform parent, string name, Sprite sprite)
    {
        Image image = Ui(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    static Text Txt(Transform parent, string name, string text)
    {
        Text label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Sets a field through reflection by name, private fields included, and returns the target so
    /// calls can be chained. GetField only finds public fields or fields declared on the runtime
    /// type itself, not private fields of a base class. A name it cannot find returns null, so
    /// SetValue throws.
    /// </summary>
    static T Field<T>(T target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }

    /// <summary>A button whose click is a persistent call of the target's method, as the editor sets it.</summary>
    static Button Btn(Transform parent, string name, UnityEngine.Object target, string method, object argument = null)
    {
        // The sprite name is "btn_" plus the lowercased name, so "FacebookShare" gives
        // "btn_facebookshare". With a null target no listener is added, as for the message box
        // buttons.
        Button button = Img(parent, name, Spr("btn_" + name.ToLower())).gameObject.AddComponent<Button>();
        if (target != null) button.onClick.AddPersistentListener(target, method, argument);
        return button;
    }

    static Toggle Tog(Transform parent, string name)
    {
        // The sprite name works the same way: "Sound" gives "toggle_sound". No listener is added
        // to the toggle here.
        return Img(parent, name, Spr("toggle_" + name.ToLower())).gameObject.AddComponent<Toggle>();
    }


    /// <summary>A dialog prefab: its component on the root and its panel, registered under its path.</summary>
    static T Dialog<T>(string path, string name) where T : BaseDialog
    {
        // The prefab root has no parent and gets a RectTransform. Its Panel child holds a
        // 600-pixel Frame image, created first so that later panel children draw over it.
        GameObject root = Resources.Add(path, Ui(name, null));
        T dialog = root.AddComponent<T>();
        dialog.panel = Ui("Panel", root.transform).transform;
        Img(dialog.panel, "Frame", Spr("dialog_frame", 600));
        return dialog;
    }
    #endregion

    static PipeMatrix BuildMatrix(GameObject g)
    {
        PipeMatrix matrix = g.AddComponent<PipeMatrix>();
        // Eight rows by six columns. BuildDialogs copies these same numbers into DialogDesigner.
        matrix._rows = 8;
        matrix._columns = 6;
        // If cells sit one unit apart, columns 0 to 5 run from x -2.5 to 2.5. Then the start
        // column 2 lands at x -0.5, the valve's x, and the end column 3 at x 0.5, the funnel's x.
        Field(matrix, "_upperLeft", At("UpperLeft", g.transform, -2.5f, 4));
        Field(matrix, "_pipeBackground", Resources.Asset(Prop("Cell", null, "cell_background", 0, 0)).GetComponent<SpriteRenderer>());
        // Creates a pipe template with an empty SpriteRenderer, a BoxCollider2D and a Pipe whose
        // private _type is set. Field returns the Pipe, so the template can be stored directly.
        Pipe Prefab(string name, Pipe.PipeType type)
        {
            GameObject pipe = Resources.Asset(Prop(name, null, null, 0, 0));
            pipe.AddComponent<BoxCollider2D>();
            return Field(pipe.AddComponent<Pipe>(), "_type", type);
        }
        matrix.m_StraightPipe = Prefab("StraightPipe", Pipe.PipeType.Straight);
        matrix.m_RoundPipe = Prefab("RoundPipe", Pipe.PipeType.Round);
        // Returns four sprites, name_1 through name_4, for each kind. That is as many as the four
        // pipe sets BuySet offers.
        Sprite[] Set(string name) => Enumerable.Range(1, 4).Select(i => Spr(name + "_" + i)).ToArray();
        matrix.m_SprsStraight = Set("pipe_straight");
        matrix.m_SprsRound = Set("pipe_round");
        matrix.m_SprVavle = Set("valve");
        matrix.m_SprFunnel = Set("funnel");
        matrix.m_SprWheel = Set("wheel");
        matrix.m_Start_Y = 1;
        matrix.m_Start_X = 2;
        matrix.m_End_Y = 7;
        matrix.m_End_X = 3;
        matrix.m_RenderValve = Prop("Valve", g.transform, null, -0.5f, 5).GetComponent<SpriteRenderer>();
        matrix.m_RenderWheel = Prop("Wheel", g.transform, null, -0.5f, 5.2f).GetComponent<SpriteRenderer>();
        matrix.m_RenderFunnel = Prop("Funnel", g.transform, null, 0.5f, -4).GetComponent<SpriteRenderer>();
        // Sixteen strings of six characters each: one character per column, in two groups of
        // eight, the row count.
        matrix.m_dataFaked = new[] { "111111", "111111", "111111", "111111", "222222", "222222", "222222", "222222",
            "000000", "111111", "222222", "333333", "000000", "111111", "222222", "333333" };
        return matrix;
    }

    static List<BackgroundObject> BackgroundSets()
    {
        // Creates a plain root named BGSet plus i, passed through Resources.Asset, with component
        // T added.
        T Set<T>(int i) where T : BackgroundObject => Resources.Asset(Ui("BGSet" + i, null, false)).AddComponent<T>();
        BGSet1 set1 = Set<BGSet1>(1);
        set1.m_Plant = Prop("Plant", set1.transform, "plant", 0, -5);
        set1.m_ScaleTo = 1;
        set1.m_Duration = 1;
        // The flower starts on flower_1, the first of its four sprites.
        Flower flower = Prop("Flower", set1.transform, "flower_1", 2, -5).AddComponent<Flower>();
        flower.sprites = Enumerable.Range(1, 4).Select(i => Spr("flower_" + i)).ToArray();
        flower.scaleTimeFill = 0.5f;

        BGSet2 set2 = Set<BGSet2>(2);
        set2.m_ImgFill = Img(set2.transform, "Milk", Spr("milk"));
        // The milk fill starts empty, and the baby starts on baby_sad. sprBabyHappy is kept as the
        // other face.
        set2.m_ImgFill.fillAmount = 0;
        set2.renderBaby = Prop("Baby", set2.transform, "baby_sad", 0, -5).GetComponent<SpriteRenderer>();
        set2.sprBabyHappy = Spr("baby_happy");
        set2.m_Duration = 1;

        BGSet3 set3 = Set<BGSet3>(3);
        set3.m_Plant = Prop("Tree", set3.transform, "tree", 0, -5);
        set3.m_ScaleTo = 1;
        set3.m_Duration = 1;

        BGSet4 set4 = Set<BGSet4>(4);
        set4.m_Chicken = Prop("Chicken", set4.transform, "chicken", -2, -5);
        // The dung starts at the chicken's spot (-2, -5). Its end point is (2, -5), turned 90
        // degrees, just below the think bubble at (2, -4).
        set4.m_Shit = Prop("Dung", set4.transform, "dung", -2, -5);
        set4.m_Think = Prop("Think", set4.transform, "pig_think", 2, -4);
        // The think bubble starts hidden.
        set4.m_Think.SetActive(false);
        set4.m_DurationThink = 1;
        set4.m_TransEndShit = At("DungEnd", set4.transform, 2, -5);
        set4.m_TransEndShit.localRotation = Quaternion.Euler(0, 0, 90);
        set4.m_DelayShit = 0.5f;
        set4.m_DurationShitFly = 1;

        BGSet5 set5 = Set<BGSet5>(5);
        set5.m_SprTarget = Prop("Tank", set5.transform, "tank_empty", 0, -5).GetComponent<SpriteRenderer>();
        set5.m_SprFull = Spr("tank_full");
        set5.m_DelayChangeSprite = 0.5f;

        BGSet6 set6 = Set<BGSet6>(6);
        set6.particleWin = Prop("ParticleWin", set6.transform, "particle_win", 0, -5);
        set6.particleWin.SetActive(false);
        // The list runs in order BGSet1 to BGSet6, so index i lines up with background_(i+1) in
        // BackgroundManager.
        return new List<BackgroundObject> { set1, set2, set3, set4, set5, set6 };
    }

    static void BuildDialogs(PipeMatrix matrix)
    {
        DialogHome home = Dialog<DialogHome>("Dialog/Home", "Home");
        Txt(home.panel, "Title", "Pipe Puzzle");
        // Each button calls home's "OnClick" plus its name, so "Play" calls OnClickPlay and uses
        // sprite btn_play.
        foreach (string click in new[] { "Play", "Rank", "Setting", "MoreGame" })
            Btn(home.panel, click, home, "OnClick" + click);

        DialogLevelSelect select = Dialog<DialogLevelSelect>("Dialog/SelectLevel", "SelectLevel");
        select.txtStarsTotal = Txt(select.panel, "StarsTotal", "0");
        select.transPopulate = Ui("Levels", select.panel).transform;
        Transform template = Ui("Template", select.panel).transform;
        // The template is moved to local x 2000 instead of being deactivated. Its item holds the
        // button, name, three star images and lock that a level entry uses.
        template.localPosition = new Vector3(2000, 0, 0);
        select.template_ItemLevel = Ui("Item", template);
        select.template_ItemLevel.AddComponent<Image>().sprite = Spr("level_item");
        select.template_btn = select.template_ItemLevel.AddComponent<Button>();
        select.template_txtNameLevel = Txt(select.template_ItemLevel.transform, "Name", "");
        // stars_1 to stars_3 become template_stars[0] to [2].
        select.template_stars = Enumerable.Range(1, 3).Select(i => Img(select.template_ItemLevel.transform, "Stars" + i, Spr("stars_" + i)).gameObject).ToArray();
        select.template_lock = Img(select.template_ItemLevel.transform, "Lock", Spr("lock")).gameObject;
        Btn(select.panel, "Home", select, "OnClickHome");

        RankDialog rank = Dialog<RankDialog>("Dialog/Ranking", "Ranking");
        rank.sprFlags = Flags.Select(f => Spr("flag_" + f)).ToArray();
        rank.maxScoreOf10 = 60;
        TabLayout tabs = rank.panel.gameObject.AddComponent<TabLayout>();
        tabs.imgTitle = Img(rank.panel, "TabTitle", Spr("title_world"));
        tabs.sprTitles = new[] { Spr("title_world"), Spr("title_friends") };
        tabs.sprTabs = new[] { Spr("tab_world"), Spr("tab_friends") };
        tabs.sprTabsActive = new[] { Spr("tab_world_active"), Spr("tab_friends_active") };
        // The persistent arguments 0 and 1 pick entries in the two-element sprTitles, sprTabs,
        // sprTabsActive and panels arrays.
        tabs.tabs = new[] { Btn(rank.panel, "TabWorld", tabs, "OnTabSelected", 0), Btn(rank.panel, "TabFriends", tabs, "OnTabSelected", 1) };
        // The starting state matches tab 0 being selected: World gets its active sprite, Friends
        // its normal one, and the Friends panel is hidden. The World panel is also
        // rank.transContent.
        tabs.tabs[0].image.sprite = tabs.sprTabsActive[0];
        tabs.tabs[1].image.sprite = tabs.sprTabs[1];
        tabs.panels = new[] { Ui("World", rank.panel).transform, Ui("Friends", rank.panel).transform };
        tabs.panels[1].gameObject.SetActive(false);
        rank.transContent = tabs.panels[0];
        // The ranking row template has no parent. ItemRank finds all its parts on this one object
        // and its children.
        GameObject row = Resources.Asset(Ui("Row", null));
        ItemRank item = row.AddComponent<ItemRank>();
        item.imgBack = row.AddComponent<Image>();
        item.txtRank = Txt(row.transform, "Rank", "");
        item.imgAvatar = Img(row.transform, "Flag", null);
        item.txtName = Txt(row.transform, "Name", "");
        item.txtScore = Txt(row.transform, "Score", "");
        rank.preItem = row;
        Btn(rank.panel, "Close", rank, "OnCloseDialog");

        DialogSetting setting = Dialog<DialogSetting>("Dialog/Setting", "Setting");
        setting.togSoundFX = Tog(setting.panel, "Sound");
        setting.togMusicBG = Tog(setting.panel, "Music");
        Btn(setting.panel, "FacebookShare", setting, "OnClickFacebookShare");
        Btn(setting.panel, "Close", setting, "OnCloseDialog");

        DialogBuySet buy = Dialog<DialogBuySet>("Dialog/BuySet", "BuySet");
        buy.imgBackground = Img(buy.panel, "Preview", null);
        buy.sprBackgrounds = Enumerable.Range(1, 6).Select(i => Spr("preview_background_" + i)).ToArray();
        // Creates six buttons, Background0 to Background5, passing their own index. Each has a
        // Lock child, so locksBackground[i] belongs to the button that sends i. The four pipe
        // buttons follow the same pattern.
        buy.locksBackground = Enumerable.Range(0, 6).Select(i => Img(Btn(buy.panel, "Background" + i, buy, "OnClickBackgroundSet", i).transform, "Lock", Spr("lock")).gameObject).ToArray();
        buy.locksPipe = Enumerable.Range(0, 4).Select(i => Img(Btn(buy.panel, "Pipe" + i, buy, "OnClickPipeSet", i).transform, "Lock", Spr("lock")).gameObject).ToArray();
        Btn(buy.panel, "Back", buy, "OnClickBack");
        Btn(buy.panel, "Play", buy, "OnClickPlay");
        buy.m_Loading = Ui("Loading", buy.panel);
        Txt(buy.m_Loading.transform, "Text", "Loading video...");
        Btn(buy.m_Loading.transform, "CloseWait", buy, "OnClickCloseWait");
        // The loading overlay starts hidden. Its CloseWait button stays inside it.
        buy.m_Loading.SetActive(false);

        DialogMore more = Dialog<DialogMore>("Dialog/More", "More");
        // The cast works because Ui gives a RectTransform by default. The layout group stacks
        // children 10 units apart, with the Loading object as the first child.
        more.scrollRect = (RectTransform)Ui("Content", more.panel).transform;
        more.scrollRect.gameObject.AddComponent<VerticalLayoutGroup>().spacing = 10;
        more.transLoading = Ui("Loading", more.scrollRect).transform;
        more.txtLoading = Txt(more.transLoading, "Text", "Loading");
        Transform moreTemplate = Ui("Template", more.panel).transform;
        moreTemplate.localPosition = new Vector3(2000, 0, 0);
        GameObject game = Ui("Game", moreTemplate);
        ((RectTransform)game.transform).sizeDelta = new Vector2(600, 120);
        more.imgBackItem = game.AddComponent<Image>();
        more.imgBackItem.sprite = Spr("row_back");
        more.templateItem = game.AddComponent<ItemMore>();
        // The template item is given its dialog as host. The Download button below calls this
        // ItemMore's OnClick.
        more.templateItem.host = more;
        more.titleItem = Txt(game.transform, "Title", "");
        more.imgItem = Img(game.transform, "Icon", null);
        more.descItem = Txt(game.transform, "Description", "");
        Btn(game.transform, "Download", more.templateItem, "OnClick");
        Btn(more.panel, "Close", more, "OnCloseDialog");

        DialogPlay play = Dialog<DialogPlay>("Dialog/Play", "Play");
        play.timeScale = 0.5f;
        play.duration = 5;
        play.btnHelp = Btn(play.panel, "Help", play, "OnClickHelp");
        play.btnPause = Btn(play.panel, "Pause", play, "OnClickPause");

        DialogPaused paused = Dialog<DialogPaused>("Dialog/Paused", "Paused");
        paused.togSoundFX = Tog(paused.panel, "Sound");
        paused.togMusicBG = Tog(paused.panel, "Music");
        Btn(paused.panel, "Restart", paused, "OnClickRestart");
        Btn(paused.panel, "Home", paused, "OnClickHome");
        Btn(paused.panel, "Close", paused, "OnCloseDialog");

        DialogWin win = Dialog<DialogWin>("Dialog/Win", "Win");
        win.txtLevelTitle = Txt(win.panel, "Level", "");
        win.pnStar = Ui("Stars", win.panel).transform;
        win.durationAnimation = 0.3f;
        win.delayAnimation = 0.2f;
        win.offset = new Vector3(120, 0, 0);
        // The star prefabs have no parent and go through Resources.Asset. The 120-unit x offset is
        // stored in offset.
        win.preStar = Resources.Asset(Img(null, "Star", Spr("star")).gameObject);
        win.preStar3 = Resources.Asset(Img(null, "Stars3", Spr("stars_3")).gameObject);
        foreach (string click in new[] { "Replay", "Continue", "Home" })
            Btn(win.panel, click, win, "OnClick" + click);

        DialogLose lose = Dialog<DialogLose>("Dialog/Lose", "Lose");
        lose.txtLevelTitle = Txt(lose.panel, "Level", "");
        Btn(lose.panel, "Replay", lose, "OnClickReplay");
        Btn(lose.panel, "Home", lose, "OnClickHome");

        // The same message box is built twice, once under each path. Its three buttons get no
        // persistent listener here.
        foreach (string path in new[] { "Dialog/MessageBox", "GUI/MessageBox" })
        {
            GameObject box = Resources.Add(path, Ui("MessageBox", null));
            MessageBox message = box.AddComponent<MessageBox>();
            message.panel = Img(box.transform, "Panel", Spr("message_box")).transform;
            message.txtTitle = Txt(message.panel, "Title", "");
            message.txtContent = Txt(message.panel, "Content", "");
            message.btnOk = Btn(message.panel, "OK", null, null);
            message.btnLeft = Btn(message.panel, "No", null, null);
            message.btnRight = Btn(message.panel, "Yes", null, null);
        }

        GameObject notificationRoot = Resources.Add("GUI/Notification", Ui("Notification", null));
        Notification notification = notificationRoot.AddComponent<Notification>();
        notification.panel = Img(notificationRoot.transform, "Panel", Spr("notification")).transform;
        // The notification panel sits 150 units above its root's centre.
        notification.panel.localPosition = new Vector3(0, 150, 0);
        notification.txtContent = Txt(notification.panel, "Content", "");

        DialogDesigner designer = Dialog<DialogDesigner>("Dialog/Designer", "Designer");
        // The designer's grid size is copied from the matrix, so both stay 8 by 6.
        designer._rows = matrix._rows;
        designer._columns = matrix._columns;
        GameObject cell = Resources.Asset(Img(null, "Cell", Spr("cell")).gameObject);
        ((RectTransform)cell.transform).sizeDelta = new Vector2(100, 100);
        designer.preCell = cell.AddComponent<CellHelper>();
        designer.inputLevel = Img(designer.panel, "Level", Spr("input")).gameObject.AddComponent<InputField>();
        // Ending an edit calls the designer's EndInputLevel, and the time field calls
        // EndInputLevelTime, through persistent listeners.
        designer.inputLevel.onEndEdit.AddPersistentListener(designer, "EndInputLevel");
        designer.inputTime = Img(designer.panel, "Time", Spr("input")).gameObject.AddComponent<InputField>();
        designer.inputTime.onEndEdit.AddPersistentListener(designer, "EndInputLevelTime");
        Btn(designer.panel, "RandomRotation", designer, "OnClickRandomRotation");
        Btn(designer.panel, "Save", designer, "SaveData");
        Btn(designer.panel, "Close", designer, "OnCloseDialog");
    }
}
