// The start: builds in code the one scene that Unity would load, wires every field that the
// scripts read (private [SerializeField] fields by name, as Unity's loader does), and runs it
// with the typed commands of the engine's stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the whole air hockey scene in code: one controller object carrying the game's scripts,
/// the table, walls, puck, two paddles, sparks, camera and a canvas of panels. It then fills each
/// script's fields with references to those objects. Engine.Load is called last so that the Awake
/// and Start it sends find every field already set. Text objects are gathered by name while the
/// canvas is built and then copied into the InterfaceText labels. Main reads the arguments, builds
/// the scene and hands standard input to Engine.Run.
/// </summary>
public class Scene
{
    /// <summary>
    /// Layer number that is named "Floor" and given to the table.
    /// </summary>
    public const int FloorLayer = 8;
    /// <summary>
    /// Half extents, because the table is scaled by twice BoardSize: 12 and 24 give a 24 by 48
    /// table. PoolSize.x is the width of each goal mouth, the gap the end walls leave open around x
    /// = 0.
    /// </summary>
    public static readonly Vector2 BoardSize = new Vector2(12, 24), PoolSize = new Vector2(8, 3);

    public GameController gc;
    public UIController ui;
    public AirHockCon ahc;
    public AudioController audio;
    public GraphicCon graphic;
    public Bot bot;
    public Rigidbody puck;
    /// <summary>
    /// Index 0 is the player's paddle at z -20 and index 1 is the enemy's at z 20, which the bot
    /// drives. Every array built from paddles keeps this order.
    /// </summary>
    public StuffCon[] paddles = new StuffCon[2];
    public PartCon sparks;
    public MGPanelController mg;
    /// <summary>
    /// Filled by AddText and AddButton under the object's name, and read at the end of BuildCanvas;
    /// a later object with the same name replaces the earlier entry.
    /// </summary>
    readonly Dictionary<string, Text> texts = new Dictionary<string, Text>();

    public static int Main(string[] args)
    {
        string data = null, server = null;
        // Arguments come in flag and value pairs, so the loop steps by two; "--data /tmp/x" sets
        // data.
        for (int i = 0; i < args.Length; i += 2)
        {
            // The i + 1 check turns a flag with no value, like an unknown flag, into the usage
            // error and exit code 2.
            if (i + 1 < args.Length && args[i] == "--data") data = args[i + 1];
            else if (i + 1 < args.Length && args[i] == "--games-server") server = args[i + 1];
            else
            {
                Console.Error.WriteLine("usage: start [--data DIR] [--games-server URL]");
                return 2;
            }
        }
        // The instance is not kept; Run then reads commands until quit, end of input or
        // Application.Quit.
        new Scene(data, server);
        Engine.Run(Console.In);
        return 0;
    }

    /// <summary>Builds the scene over the data folder (default: a Unity player's on Linux) and loads it.</summary>
    public Scene(string dataPath, string gamesServer)
    {
        // These are set before Reset because the default data folder is built from them:
        // ~/.config/unity3d/DefaultCompany/Air Hockey.
        Application.companyName = "DefaultCompany";
        Application.productName = "Air Hockey";
        Application.version = "1.0";
        // Reset must come before any object is made: it clears the engine's object and coroutine
        // lists and loads PlayerPrefs from the data folder.
        Engine.Reset(dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
            ".config", "unity3d", Application.companyName, Application.productName));
        LayerMask.SetLayerName(FloorLayer, "Floor");

        // Every controller script sits on this one object; the GetComponent calls below fetch them
        // for wiring.
        var control = new GameObject("GameController", typeof(GameController), typeof(GraphicCon), typeof(AudioController),
            typeof(Market), typeof(AirHockCon), typeof(PlayerInput), typeof(Bot));
        gc = control.GetComponent<GameController>();
        graphic = control.GetComponent<GraphicCon>();
        audio = control.GetComponent<AudioController>();
        ahc = control.GetComponent<AirHockCon>();
        bot = control.GetComponent<Bot>();
        var input = control.GetComponent<PlayerInput>();

        // Centred at y 0.5 with height 1, so its top face is at y 1, where the puck and paddles
        // are placed.
        GameObject table = World("Table", new Vector3(0, 0.5f, 0), new Vector3(2 * BoardSize.x, 1, 2 * BoardSize.y), typeof(BoxCollider), typeof(Renderer), typeof(BoardCon));
        table.layer = FloorLayer;
        BuildWalls();
        GameObject puckObject = World("Puck", new Vector3(0, 1, 0), new Vector3(2, 1, 2), typeof(Rigidbody), typeof(SphereCollider), typeof(Renderer), typeof(BallCon));
        puck = puckObject.GetComponent<Rigidbody>();
        var board = table.GetComponent<BoardCon>();
        // Paddle 0 gets the playerStuff tag, Actor.Player and a spawn at (0, -20); paddle 1 gets
        // the enemyStuff tag, Actor.Enemy and (0, 20).
        for (int i = 0; i < 2; i++)
        {
            GameObject pad = World("Player" + (i + 1), new Vector3(0, 1, i == 0 ? -20 : 20), new Vector3(3, 1, 3), typeof(Rigidbody), typeof(SphereCollider), typeof(Renderer), typeof(StuffCon));
            pad.tag = i == 0 ? "playerStuff" : "enemyStuff";
            // Kinematic, so the physics step does not push the paddles; they move only when a
            // script moves them.
            pad.GetComponent<Rigidbody>().isKinematic = true;
            paddles[i] = pad.GetComponent<StuffCon>();
            paddles[i].myRigidbody = pad.GetComponent<Rigidbody>();
            paddles[i].myTransform = pad.transform;
            paddles[i].board = board;
            paddles[i].myActor = i == 0 ? Actor.Player : Actor.Enemy;
            paddles[i].spawnBordPos = new Vector2(0, i == 0 ? -20 : 20);
        }
        // Two particle systems as children, named for 90 and 270.
        sparks = new GameObject("Sparks", typeof(PartCon)).GetComponent<PartCon>();
        sparks.partTransform = sparks.transform;
        sparks.myPart_90 = Child(sparks.transform, "Spark90", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        sparks.myPart_270 = Child(sparks.transform, "Spark270", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        // An empty object whose transform is handed to ahc.cameraRot.
        var cameraRot = new GameObject("CameraRot");
        // The MainCamera tag is the one Unity's Camera.main looks for.
        World("Main Camera", new Vector3(0, 30, 0), Vector3.one, typeof(Camera)).tag = "MainCamera";

        // The game's scripts on the table, the puck and the controller.
        board.ball = puckObject.transform;
        board.ahc = ahc;
        board.gc = gc;
        board.sparks = sparks;
        board.boardsize = BoardSize;
        board.poolSize = PoolSize;
        board.lulSize = new Vector2(1, 1);
        // Same order as paddles: the player's transform first.
        board.player = paddles.Select(p => p.transform).ToArray();
        puckObject.GetComponent<BallCon>().board = board;
        input.board = board;
        input.player = paddles;
        ahc.ballRig = puck;
        ahc.gc = gc;
        ahc.playerInput = input;
        ahc.board = board;
        ahc.botCon = bot;
        // Puck spawn points on the board plane: the centre, then 12 toward the player's end
        // (negative z) and 12 toward the enemy's end.
        ahc.ballZeroSpawnPos = new Vector2(0, 0);
        ahc.ballPlayerSpawnPos = new Vector2(0, -12);
        ahc.ballEnemySpawnPos = new Vector2(0, 12);
        ahc.playersStuffs = paddles;
        ahc.cameraRot = cameraRot.transform;
        bot.ahc = ahc;
        bot.myStuff = paddles[1];
        bot.enemyStuff = paddles[0];
        // The enemy's goal sits at the positive end, z = BoardSize.y = 24; its width is the goal
        // mouth, PoolSize.x = 8.
        bot.myPoolCenter = new Vector2(0, BoardSize.y);
        bot.myPoolSize = PoolSize.x;
        gc.gCon = graphic;
        gc.audioCon = audio;
        gc.obj = ahc;
        gc.market = control.GetComponent<Market>();
        audio.gc = gc;
        // Two separate sources, so sounds and music can play at the same time.
        audio.sourceSound = control.AddComponent<AudioSource>();
        audio.sourceMusic = control.AddComponent<AudioSource>();
        // Every public AudioClip field gets a clip named after the field. The constructor's second
        // argument is 120 for the field named music and 1 for the rest.
        foreach (FieldInfo clip in typeof(AudioController).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            clip.SetValue(audio, new AudioClip(clip.Name, clip.Name == "music" ? 120 : 1));
        graphic.gc = gc;
        graphic.boardRenderer = table.GetComponent<Renderer>();
        graphic.pukRenderer = puckObject.GetComponent<Renderer>();
        graphic.padRenderer = paddles.Select(p => p.GetComponent<Renderer>()).ToArray();
        // Materials gives Skins entries named after the art and an index, e.g. board0, board1,
        // board2.
        graphic.boardMaterialsList = Materials("board");
        graphic.pukMaterialsList = Materials("puck");
        graphic.padMaterialsList = Materials("paddle");

        // The canvas comes after the controller wiring because UIController and the pickers are
        // handed gc, graphic and ui.
        BuildCanvas(gamesServer);
        Engine.Load();
    }

    /// <summary>
    /// The side walls sit at x ±17, 10 thick, so their inner faces are at ±12 and their outer faces
    /// at ±22, with a length of 48 + 40 = 88. Each end wall is 12 + 10 − 4 = 18 wide and centred at
    /// x ±13, so it spans 4 to 22. At z ±29 and 10 deep, its inner face is at ±24. This leaves the
    /// goal mouth open from x −4 to 4.
    /// </summary>
    void BuildWalls()
    {
        // Side walls, then the end walls on each side of the goal mouths.
        foreach (int side in new[] { -1, 1 })
        {
            World("Wall", new Vector3(side * (BoardSize.x + 5), 1, 0), new Vector3(10, 2, 2 * BoardSize.y + 40), typeof(BoxCollider));
            float width = BoardSize.x + 10 - PoolSize.x / 2;
            foreach (int end in new[] { -1, 1 })
                World("Wall", new Vector3(side * (PoolSize.x / 2 + width / 2), 1, end * (BoardSize.y + 5)), new Vector3(width, 2, 10), typeof(BoxCollider));
        }
    }

    /// <summary>
    /// Panels are children of the canvas; only the two effect panels and startPanel begin active.
    /// Button and slider callbacks go straight to UIController methods.
    /// </summary>
    void BuildCanvas(string gamesServer)
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(UIController), typeof(MGPanelController));
        ui = canvas.GetComponent<UIController>();
        mg = canvas.GetComponent<MGPanelController>();
        gc.uiCon = ui;
        ahc.uiCon = ui;
        ui.gc = gc;
        ui.graphic = graphic;
        ui.readyColor = new Color(1, 0.92f, 0.016f);
        ui.effectPanels = new[] { "upEffect", "dwEffect" }.Select(n => (RectTransform)Panel(canvas, n, true).transform).ToArray();
        AddText(ui.effectPanels[0], "gmUpPlayerGoal");
        AddText(ui.effectPanels[1], "gmDwPlayerGoal");

        GameObject start = ui.startPanel = Panel(canvas, "startPanel", true);
        AddButton(start, "mmSingle", ui.ClickOnPlaySingle);
        AddButton(start, "mmWithFriend", ui.ClickOnPlayWithFriend);
        AddButton(start, "mmOptions", ui.ClickOnOptionsOpen);
        AddButton(start, "mmMoreGames", ui.ClickOnMGPanel);

        GameObject heavi = ui.heaviPanel = Panel(canvas, "heaviPanel");
        AddText(heavi.transform, "playerLevel");
        // Each difficulty button passes its level, 1 to 3, the same range as the botPower slider.
        AddButton(heavi, "plEsay", () => ui.ChooseHeaviBot(1));
        AddButton(heavi, "plNormal", () => ui.ChooseHeaviBot(2));
        AddButton(heavi, "plHard", () => ui.ChooseHeaviBot(3));

        GameObject game = ui.gamePanel = Panel(canvas, "gamePanel");
        ui.curCount = AddText(game.transform, "curCount");
        AddText(game.transform, "gmWhite");
        AddText(game.transform, "gmBlack");
        AddButton(game, "gmOptions", ui.ClickOnOptionsOpen);
        AddButton(game, "gmToMenu", ui.ClickOnQuitToMenu);
        // The label is set here, so the button shows "Restart" at once; the other buttons start
        // with an empty label.
        AddButton(game, "Restart", ui.Restart, "Restart");

        GameObject vic = ui.vicPanel = Panel(canvas, "vicPanel");
        ui.vicText = AddText(vic.transform, "vicText");
        AddText(vic.transform, "gmVicWhite");
        AddText(vic.transform, "gmVicBlack");
        AddButton(vic, "gmPlayAgain", ui.PlayAgain);
        AddButton(vic, "gmQuite", ui.Quit);

        GameObject options = ui.optionsPanel = Panel(canvas, "optionsPanel");
        // A child of the canvas, not of the options panel, and inactive at first.
        ui.zaslon = Panel(canvas, "zaslon");
        AddText(options.transform, "opSoundVolume");
        ui.volumeSounds = AddSlider(options, "volumeSounds", 0, 1, false, ui.SliderChangeSound);
        AddText(options.transform, "opMusicVolume");
        ui.volumeMusic = AddSlider(options, "volumeMusic", 0, 1, false, ui.SliderChangeMusic);
        AddText(options.transform, "opPlayBy");
        ui.playByWhite = AddSlider(options, "playByWhite", 0, 1, true, ui.SliderChangePlayBy);
        AddText(options.transform, "opRotateCamera");
        ui.rotCam = AddSlider(options, "rotCam", 0, 1, true, ui.SliderChangeRotCam);
        AddText(options.transform, "opEnemyPower");
        // Whole numbers from 1 to 3, matching the levels of ChooseHeaviBot.
        ui.botPower = AddSlider(options, "botPower", 1, 3, true, ui.SliderChangeBotPow);
        AddButton(options, "opLanguage", ui.ClickonChangeLanguage);
        ui.boardsListElement = Picker(options, "board", GraphicElement.Board);
        ui.ballsListElement = Picker(options, "puck", GraphicElement.Puk);
        ui.player_1_ListElement = Picker(options, "paddle1", GraphicElement.Player_1);
        ui.player_2_ListElement = Picker(options, "paddle2", GraphicElement.Player_2);
        AddButton(options, "opClose", ui.ClickOnOptionsClose);

        GameObject games = ui.mgPanel = Panel(canvas, "mgPanel");
        AddButton(games, "mgClose", ui.ClickOnOptionsClose);
        GameObject list = UIObject(games.transform, "gamesList");
        mg.elementsTransform = list.transform;
        // The prefab gets a null parent, so it stays outside the canvas and the column layout, and
        // it is deactivated.
        mg.elementsList = new List<MGElement> { Element(list.transform, "MGElement0"), Element(list.transform, "MGElement1") };
        mg.elementPref = Element(null, "MGElement");
        mg.elementPref.gameObject.SetActive(false);
        mg.testRawImage = UIObject(games.transform, "testRawImage", typeof(RawImage)).GetComponent<RawImage>();
        mg.testConsoleText = AddText(games.transform, "testConsoleText");
        AddButton(games, "StartTest", mg.StartTest, "StartTest");
        AddButton(games, "TestClearCache", mg.TestClearCache, "TestClearCache");
        // serverURL keeps its own value unless the flag was given; Set accepts it only because the
        // field is public or marked [SerializeField].
        if (gamesServer != null) Set(mg, "serverURL", gamesServer);

        // Each label of the InterfaceText is the text of that name.
        object link = ui.linkUi;
        // Each InterfaceText field must match a text or button name made above; a field with no
        // match makes the dictionary lookup throw KeyNotFoundException.
        foreach (FieldInfo f in typeof(InterfaceText).GetFields()) f.SetValue(link, texts[f.Name]);
        ui.linkUi = (InterfaceText)link;
    }

    static GameObject World(string name, Vector3 position, Vector3 scale, params Type[] components)
    {
        var o = new GameObject(name, components);
        o.transform.position = position;
        o.transform.localScale = scale;
        return o;
    }

    static GameObject Child(Transform parent, string name, params Type[] components)
    {
        var o = new GameObject(name, components);
        // Passing false keeps the object's local position and scale as they are, relative to the
        // new parent.
        o.transform.SetParent(parent, false);
        return o;
    }

    /// <summary>A UI object below the parent, laid out in a column.</summary>
    static GameObject UIObject(Transform parent, string name, params Type[] components)
    {
        // The row is read before the child is added. The first child sits at y 500 and each later
        // one 100 lower, so startPanel's four buttons land at 500, 400, 300 and 200. Children made
        // with Child also count: a picker's two images push its Left button to row 2.
        int row = parent.childCount;
        GameObject o = Child(parent, name, components.Append(typeof(RectTransform)).ToArray());
        ((RectTransform)o.transform).anchoredPosition = new Vector2(0, 500 - 100 * row);
        return o;
    }

    static GameObject Panel(GameObject canvas, string name, bool active = false)
    {
        GameObject o = Child(canvas.transform, name, typeof(RectTransform));
        o.SetActive(active);
        return o;
    }

    Text AddText(Transform parent, string name)
    {
        return texts[name] = UIObject(parent, name, typeof(Text)).GetComponent<Text>();
    }

    Button AddButton(GameObject parent, string name, UnityAction onClick, string label = "")
    {
        var button = UIObject(parent.transform, name, typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(onClick);
        // The label is a child with the button's own name, and it is the Text recorded under that
        // name for InterfaceText.
        texts[name] = Child(button.transform, name, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        texts[name].text = label;
        return button;
    }

    static Slider AddSlider(GameObject parent, string name, float min, float max, bool whole, UnityAction onChange)
    {
        var slider = UIObject(parent.transform, name, typeof(Slider)).GetComponent<Slider>();
        slider.minValue = min;
        slider.maxValue = max;
        slider.wholeNumbers = whole;
        // The new value is dropped, because the UnityAction takes no argument.
        slider.onValueChanged.AddListener(v => onChange());
        return slider;
    }

    /// <summary>A skin picker: two Images that slide, left and right buttons, and its blank sprites.</summary>
    ListElements Picker(GameObject parent, string name, GraphicElement element)
    {
        var eli = UIObject(parent.transform, name, typeof(ElementsListUi)).GetComponent<ElementsListUi>();
        eli.uiCon = ui;
        eli.myElement = element;
        Image[] images = Enumerable.Range(0, 2).Select(i => Child(eli.transform, name + "Image" + i, typeof(RectTransform), typeof(Image)).GetComponent<Image>()).ToArray();
        // elementsImage and elementsRect are set with Set, which throws unless the field is public
        // or marked [SerializeField].
        Set(eli, "elementsImage", images);
        Set(eli, "elementsRect", images.Select(i => (RectTransform)i.transform).ToArray());
        AddButton(eli.gameObject, name + "Left", eli.ClickLeft, "<");
        AddButton(eli.gameObject, name + "Right", eli.ClickRight, ">");
        // TrimEnd makes paddle1 and paddle2 share the sprite names paddle0 to paddle2, matching
        // Materials("paddle"); board gives board0 to board2.
        return new ListElements { eli = eli, elements = Enumerable.Range(0, Skins).Select(i => Blank(name.TrimEnd('1', '2') + i)).ToList() };
    }

    MGElement Element(Transform list, string name)
    {
        // A null list makes a free object without RectTransform layout, used for the prefab.
        GameObject o = list == null ? new GameObject(name, typeof(RectTransform), typeof(Button), typeof(MGElement)) : UIObject(list, name, typeof(Button), typeof(MGElement));
        var element = o.GetComponent<MGElement>();
        element.myObject = o;
        element.mainButton = o.GetComponent<Button>();
        element.mainButton.onClick.AddListener(element.ClickOnMe);
        element.mainFace = Child(o.transform, "mainFace", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        element.mainText = Child(o.transform, "mainText", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        return element;
    }

    /// <summary>
    /// Number of materials per art and of blank sprites per picker.
    /// </summary>
    const int Skins = 3;

    static List<Material> Materials(string art) => Enumerable.Range(0, Skins).Select(i => new Material(art + i)).ToList();

    /// <summary>
    /// A 64 by 64 texture covered by the full rect, with the pivot at its centre.
    /// </summary>
    static Sprite Blank(string name) => Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));

    /// <summary>Sets a serialized field by name, a private one with [SerializeField] too, as Unity's scene loader does.</summary>
    static void Set(object target, string name, object value)
    {
        // Only instance fields are searched; static fields are not considered.
        FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (!field.IsPublic && !field.IsDefined(typeof(SerializeField))) throw new ArgumentException(name + " is not serialized");
        field.SetValue(target, value);
    }
}
