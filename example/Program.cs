// The host's part of the game, as the Unity player and its scene would do it: builds in code the scene
// that the src/ scripts expect (no scene ships), runs the engine stand-in's frames, turns typed lines
// into the player's taps and prints what the screen would show.
// Commands, one a line: tap NAME, drag DX, wait SECONDS, key escape, pause, resume.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Kept in fields because Step, Tap and Print run outside Main and need them. pieces is the BG
    /// transform whose children Step stacks, hookObject and hook are read by Print, and taps maps a
    /// tappable name to its handlers.
    /// </summary>
    static Transform pieces;
    static GameObject hookObject, hook;
    static Dictionary<string, Action> taps;

    /// <summary>
    /// SetParent keeps the world position, so localPosition is set after it to make x and y
    /// relative to the parent. The object is deactivated last, once it is already in the hierarchy.
    /// A null parent leaves it a root.
    /// </summary>
    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform);
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    static Text Label(string name, GameObject parent, float x, float y, string text = "", bool active = true)
    {
        Text t = Make(name, parent, x, y, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// A null sprite name gives an image with no sprite, which Print skips. Any other name gives a
    /// blank sprite carrying only that name, which Print shows in brackets.
    /// </summary>
    static Image Picture(string name, GameObject parent, float x, float y, string sprite, bool active = true)
    {
        Image i = Make(name, parent, x, y, active).AddComponent<Image>();
        i.sprite = sprite == null ? null : new Sprite { name = sprite };
        return i;
    }

    static Button Tappable(string name, GameObject parent, float x, float y) => Make(name, parent, x, y).AddComponent<Button>();

    /// <summary>
    /// Builds an upgrade button on the row at y -560 with three labels stacked 30 apart: name (set
    /// to the given title), then value and cost (both left empty).
    /// </summary>
    static Button Upgrade(string name, GameObject parent, float x, string title)
    {
        Button b = Tappable(name, parent, x, -560);
        Label("name", b.gameObject, 0, 30, title);
        Label("value", b.gameObject, 0, 0);
        Label("cost", b.gameObject, 0, -30);
        return b;
    }

    /// <summary>
    /// Names run from name0 to name(count-1), so Sprites("paogan", 5) gives paogan0 to paogan4.
    /// </summary>
    static Sprite[] Sprites(string name, int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();

    /// <summary>
    /// Builds a fish template under the inactive prefabs root, so none of its scripts wake while it
    /// stays there. The fish tag, the type and the 120 by 60 box are what Print and the trigger
    /// check read.
    /// </summary>
    static GameObject Fish(GameObject prefabs, string name, Type type, int score, int speed)
    {
        GameObject g = Make(name, prefabs);
        g.tag = "fish";
        fish f = g.AddComponent<fish>();
        f.fenshu = score;
        f.Speed = speed;
        f.type = type;
        g.AddComponent<Image>().sprite = new Sprite { name = name };
        g.AddComponent<BoxCollider2D>().size = new Vector2(120, 60);
        return g;
    }

    static void Main()
    {
        GameObject canvas = Make("Canvas", null);
        ((RectTransform)canvas.transform).rect = new Rect(Screen.width, Screen.height);
        butManager buttons = canvas.AddComponent<butManager>();
        AdvertManager advert = canvas.AddComponent<AdvertManager>();
        // An empty child named GameObject, reachable by the path Canvas/GameObject.
        Make("GameObject", canvas);

        // Templates, as prefabs are: outside the running scene.
        GameObject prefabs = Make("Prefabs", null, 0, 0, false);
        // The background piece template. Its rect is 1920 high, the same spacing Step uses to
        // stack pieces under BG. Its FishSpawner stays asleep while the template sits under the
        // inactive prefabs root.
        GameObject piece = Make("BGpiece", prefabs);
        piece.tag = "FishBG";
        ((RectTransform)piece.transform).rect = new Rect(Screen.width, 1920);
        piece.AddComponent<FishSpawner>().FishPrefabs = new[] {
            Fish(prefabs, "small", Type.small, 5, 120), Fish(prefabs, "middle", Type.middle, 10, 90),
            Fish(prefabs, "big", Type.big, 25, 60), Fish(prefabs, "shell", Type.shell, 15, 40) };
        // Template handed to the hook script as FishPrefab: a text, a FishDespawnTimer and an icon
        // child that has no sprite yet.
        GameObject popup = Make("FishPrefab", prefabs);
        popup.AddComponent<Text>();
        popup.AddComponent<FishDespawnTimer>();
        Picture("icon", popup, 0, 0, null);
        GameObject[] bubbles = { Make("bubbleA", prefabs), Make("bubbleB", prefabs) };
        foreach (GameObject b in bubbles) b.AddComponent<Bubble>();

        Image startBG = Picture("startBGImage", canvas, 0, 0, null);
        GameObject stratBG = Make("StratBG", canvas);
        // A screen-wide box, 20 high, tagged endSpeed and placed 600 below StratBG. The trigger
        // check pairs it with any other enabled box it overlaps.
        GameObject end = Make("endSpeed", stratBG, 0, -600);
        end.tag = "endSpeed";
        end.AddComponent<BoxCollider2D>().size = new Vector2(Screen.width, 20);
        GameObject bg = Make("BG", canvas, 0, -1);
        pieces = bg.transform;
        BGmanager manager = bg.AddComponent<BGmanager>();

        // The hook rig starts inactive, so FishHook and its box take no part in frames until
        // HookObject is activated. The box is also disabled, so even then it triggers nothing
        // until it is enabled.
        hookObject = Make("HookObject", canvas, 0, 0, false);
        hook = Make("FishHook", hookObject, -10, -750);
        hook.tag = "gou";
        Make("line", hook);
        FishHook hookScript = hook.AddComponent<FishHook>();
        BoxCollider2D hookCollider = hook.AddComponent<BoxCollider2D>();
        hookCollider.size = new Vector2(240, 120);
        hookCollider.enabled = false;
        GameObject steer = Make("HookTransform", hookObject, -10, -135);
        GameObject qipao = Make("qipaoFather", canvas);
        // Four spawn points under qipaoFather, 180 apart at y -700: x = -270, -90, 90 and 270.
        for (int i = 0; i < 4; i++) Make("spawn" + i, qipao, -270 + 180 * i, -700);

        Text money = Label("MoneyText", canvas, -200, 600, "$0");
        Text count = Label("FishCountText", canvas, 0, 600);
        Text metres = Label("MIText", canvas, 0, 500, "", false);
        Text fens = Label("fens", canvas, 0, 200, "", false);
        Image icon = Picture("FishIcon", canvas, -100, 200, null, false);
        GameObject gold = Picture("Gold", canvas, 300, 600, "gold").gameObject;
        GameObject line = Picture("jiexian", canvas, 0, 0, "jiexian", false).gameObject;
        Button cast = Tappable("butkaiguan", canvas, 0, -400);
        GameObject claimPanel = Make("ClaimPanel", canvas, 0, 0, false);
        Tappable("Claim", claimPanel, -150, -100);
        Button doubleMoney = Tappable("butDoubleMoney", claimPanel, 150, -100);
        GameObject offlinePanel = Make("OfflinePlane", canvas, 0, 0, false);
        Label("title", offlinePanel, 0, 100, "Offline earnings");
        Label("amount", offlinePanel, 0, 0);
        Tappable("OfflineClaim", offlinePanel, -150, -100);
        Button doubleOff = Tappable("butDoubleOff", offlinePanel, 150, -100);
        Button length = Upgrade("gameLength", canvas, -240, "Length");
        Button strength = Upgrade("gameStrength", canvas, 0, "Strength");
        Button offline = Upgrade("gameoffline", canvas, 240, "Offline");
        Tappable("Set", canvas, 300, 500);
        GameObject setGame = Make("SetGame", canvas, 0, 0, false);
        Toggle mute = Make("IsMute", setGame, 0, 100).AddComponent<Toggle>();
        Tappable("Return", setGame, 0, -100);
        GameObject audio = Make("Audio", canvas);
        // Each call adds a new AudioSource to the Audio object, so every field assigned from it
        // below gets its own source rather than sharing one.
        Func<AudioSource> sound = () => audio.AddComponent<AudioSource>();

        buttons.BGgameobject = piece; buttons.BGfather = bg; buttons.MoneyText = money; buttons.OfflinePlane = offlinePanel;
        buttons.FishCountText = count; buttons.gameLength = length; buttons.gameStrength = strength; buttons.gameoffline = offline;
        buttons.IsMute = mute; buttons.AudioButton = sound(); buttons.SetGame = setGame;

        advert.butDoubleMoney = doubleMoney; advert.butDoubleOff = doubleOff; advert.gameLength = length;
        advert.gameStrength = strength; advert.gameoffline = offline; advert.ClaimPanel = claimPanel; advert.Gold = gold;
        advert.OfflinePlane = offlinePanel; advert.fens = fens; advert.FishHook = hook; advert.butkaiguan = cast.gameObject;
        advert.ButtonManager = buttons;

        manager.jiexian = line; manager.butkaiguan = cast.gameObject; manager.FishHook = hook; manager.HookCollider = hookCollider;
        manager.ButtonManager = buttons; manager.fens = fens; manager.ClaimPanel = claimPanel; manager.StratBG = stratBG.transform;
        manager.paogan = Sprites("paogan", 5); manager.shouganSprites = Sprites("shougan", 6); manager.BGstart = Sprites("BGstart", 40);
        manager.startBGImage = startBG; manager.BubblePrefabs = bubbles; manager.qipaoFather = qipao.transform; manager.MIText = metres;
        manager.Gold = gold; manager.HookObject = hookObject; manager.yugouScript = hookScript; manager.StrengthText = count;
        manager.FishIcon = icon;
        manager.audioxiagan = sound(); manager.audioWaterUp = sound(); manager.AudioFishWaterDown = sound();
        manager.AudioFishxiaGan = sound(); manager.AudioFishShouGan = sound(); manager.AudioFishShouGanman = sound();
        manager.AudioFishOutWater1 = sound(); manager.AudioFishOutWater2 = sound(); manager.AudiofeiFish = sound();
        manager.AudiojieFish = sound();

        hookScript.HookTransform = steer.transform; hookScript.Buttons = buttons; hookScript.GouMoveSpeed = 3;
        hookScript.FishPrefab = popup; hookScript.ScoreText = count;

        taps = new Dictionary<string, Action> {
            ["butkaiguan"] = manager.OnClickDown,
            ["Claim"] = () => { advert.OnaddMoneyClick(); manager.OclickAddMoney(1); },
            ["butDoubleMoney"] = () => { advert.OnaddMoneydoubleClick(); manager.OclickAddMoney(2); },
            ["gameLength"] = buttons.OnClickGameLength, ["gameStrength"] = buttons.OnClickGameStrength,
            ["gameoffline"] = buttons.OnClickGameoffline,
            ["OfflineClaim"] = () => buttons.OnClickOffline(1), ["butDoubleOff"] = () => buttons.OnClickOffline(2),
            ["Set"] = buttons.OnClickSet, ["Return"] = buttons.OnClickReturn, ["IsMute"] = buttons.onToggleOnChange };

        // Load sends Awake and OnEnable to the shown behaviours. The first Step then brings Start
        // and the first Update, so the first screen is printed after one frame.
        Engine.Load();
        Step();
        Print();
        bool paused = false;
        string input;
        while (!Engine.quit && (input = Console.ReadLine()) != null)
        {
            // Words split on runs of spaces. A blank line has no words and is skipped without an
            // echo.
            string[] word = input.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (word.Length == 0) continue;
            string arg = word.Length > 1 ? word[1] : "";
            // A missing or unreadable number leaves 0. So wait with no seconds runs no frames, and
            // drag with no distance only holds and releases.
            double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out double number);
            Console.WriteLine("> " + string.Join(" ", word));
            switch (word[0])
            {
                case "tap": Tap(arg); Step(); break;
                case "drag": Drag((float)number); break;
                // Seconds become frames at the fixed delta of 1/60: wait 2 gives 2 / (1/60) = 120
                // frames, rounded so float error cannot drop one. While paused, wait runs no
                // frames at all.
                case "wait": if (!paused) Frames((int)Math.Round(number / Time.deltaTime)); break;
                // The key is down for exactly one frame: Frame clears the key-down set at its end,
                // so GetKeyDown is true only during this Step.
                case "key" when arg == "escape": Input.Press(KeyCode.Escape); Step(); Input.Release(KeyCode.Escape); break;
                // Sends OnApplicationPause with true or false to the shown behaviours. The flag
                // only stops wait; tap and drag still run frames.
                case "pause": case "resume": paused = word[0] == "pause"; Engine.Pause(paused); break;
                // continue skips the Print below, so an unknown command prints only this help.
                default: Console.WriteLine("commands: tap NAME, drag DX, wait SECONDS, key escape, pause, resume"); continue;
            }
            // No screen is printed once a script has quit the game during the command.
            if (!Engine.quit) Print();
        }
        // End of input quits as the player would, sending OnApplicationQuit, unless the game has
        // already quit.
        if (!Engine.quit) Application.Quit();
        Console.WriteLine("quit");
    }

    /// <summary>One frame; the pieces are stacked first, as the scene's layout group would.</summary>
    static void Step()
    {
        Engine.Frame();
        // Piece i sits at y = -960 - 1920 i inside BG: piece 0 at -960, piece 1 at -2880, so each
        // 1920-high piece starts where the one above ends. This runs after the frame, so pieces
        // added during it are placed before Print reads them.
        for (int i = 0; i < pieces.childCount; i++) pieces.GetChild(i).localPosition = new Vector3(0, -960 - 1920 * i, 0);
    }

    static void Frames(int count)
    {
        // Stops early if a frame quits the game.
        for (int i = 0; i < count && !Engine.quit; i++) Step();
    }

    /// <summary>A button takes a tap only while it is shown and interactable; the toggle flips.</summary>
    static void Tap(string name)
    {
        GameObject g = GameObject.Find(name);
        // Find looks only at shown objects, so a button under a hidden panel reports not shown.
        // Names missing from taps report the same.
        if (g == null || !taps.ContainsKey(name)) { Console.WriteLine(name + " is not shown"); return; }
        if (g.GetComponent<Button>() is Button b && !b.interactable) { Console.WriteLine(name + " is not interactable"); return; }
        if (g.GetComponent<Toggle>() is Toggle t) t.isOn = !t.isOn;
        taps[name]();
    }

    /// <summary>Holds the mouse, moves it dx pixels at 10 a frame, holds 40 frames more, releases.</summary>
    static void Drag(float dx)
    {
        // The drag starts from the screen centre, (360, 640).
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Input.Press(KeyCode.Mouse0);
        Step();
        // Moves are at most 10 pixels each. drag 25 gives Ceiling(2.5) = 3 moves of 8.33; drag -25
        // gives the same leftward; drag 0 gives none. The frames run total 1 + moves + 40.
        int moves = (int)Math.Ceiling(Math.Abs(dx) / 10);
        for (int i = 0; i < moves; i++) { Input.mousePosition.x += dx / moves; Step(); }
        Frames(40);
        // No frame follows the release here; the next command's frames see the button up.
        Input.Release(KeyCode.Mouse0);
    }

    /// <summary>
    /// A root and its direct children show only their own name; deeper objects show the path below
    /// the root. The value label of the Length upgrade prints as gameLength/value, not
    /// Canvas/gameLength/value.
    /// </summary>
    static string Path(GameObject g) =>
        g.transform.parent == null || g.transform.parent.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

    /// <summary>
    /// Coordinates are rounded to whole pixels.
    /// </summary>
    static string At(Vector3 p) => $"({p.x:0}, {p.y:0})";

    static void Print()
    {
        Console.WriteLine($"-- screen at {Engine.time:0.00} s");
        // One snapshot of the shown objects, parents before children, serves both the listing and
        // the counts at the end.
        List<GameObject> shown = Engine.Shown().ToList();
        foreach (GameObject g in shown)
        {
            // Fish get their own line and skip the generic text, image and button lines. A fish
            // under neither the hook nor a piece prints nothing but is still counted.
            if (g.GetComponent<fish>() is fish f)
            {
                Transform parent = f.transform.parent;
                // A fish whose parent is tagged gou is on the hook. A fish in a piece is listed
                // only within half the screen height of the centre, |y| <= 640, with the piece's
                // index among BG's children. Its heading is right when its y angle is a multiple
                // of 360 and left otherwise, such as at 180.
                if (parent.CompareTag("gou"))
                    Console.WriteLine($"fish {f.type} on the hook, turned {f.transform.eulerAngles.z:0}");
                else if (parent.CompareTag("FishBG") && Math.Abs(g.transform.position.y) <= Screen.height / 2)
                    Console.WriteLine($"fish {f.type} in piece {Enumerable.Range(0, pieces.childCount).First(i => pieces.GetChild(i) == parent)}" +
                        $" at {At(g.transform.position)} swimming {(f.transform.eulerAngles.y % 360 == 0 ? "right" : "left")}");
                continue;
            }
            if (g.GetComponent<Text>() is Text t) Console.WriteLine($"{Path(g)}: {t.text}");
            // Images with no sprite are not listed.
            if (g.GetComponent<Image>() is Image i && i.sprite != null) Console.WriteLine($"{Path(g)}: [{i.sprite.name}]");
            if (g.GetComponent<Button>() is Button b) Console.WriteLine($"button {Path(g)}: {(b.interactable ? "interactable" : "disabled")}");
            if (g.GetComponent<Toggle>() is Toggle o) Console.WriteLine($"toggle {Path(g)}: {(o.isOn ? "on" : "off")}");
        }
        // The hook's world position, shown only while the hook rig is active.
        if (hookObject.activeInHierarchy) Console.WriteLine("hook at " + At(hook.transform.position));
        // pieces counts the shown direct children of BG. fish and bubbles count every shown object
        // carrying those scripts, wherever it sits.
        Console.WriteLine($"volume: {AudioListener.volume}; pieces: {shown.Count(g => g.transform.parent == pieces)}; " +
            $"fish: {shown.Count(g => g.GetComponent<fish>() != null)}; bubbles: {shown.Count(g => g.GetComponent<Bubble>() != null)}");
    }
}
