// The start: does the host's part and no more. It registers the game scene, built from the real
// classes as the editor's scene holds them, loads it and runs it on typed commands (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BlowTheHenDown;
using Cyteria;
using Cyteria.UISystem;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the scene recipe and the text driver; the static pointer stays empty until BuildShip runs,
/// and aim reads it, so commands assume Start has built the scene first.
/// </summary>
public static class Game
{
    /// <summary>
    /// Each layer number is used twice: as an object's layer and, shifted, as a mask, e.g.
    /// PickLayer 9 gives 1 &lt;&lt; 9 = 512 for Picker.pickMask, so both uses change together.
    /// </summary>
    public const int GroundLayer = 8, PickLayer = 9, PlaceLayer = 10;
    /// <summary>
    /// Equal to Loop.FrameTime, the stub loop's step; Run divides by it to count frames, so a
    /// different value here would make wait run more or less game time than asked.
    /// </summary>
    const float FrameTime = 0.02f;

    /// <summary>
    /// The player's pointer, which aim turns.
    /// </summary>
    public static Transform pointer;

    public static void Main()
    {
        Start();
        string line;
        // Stops when input ends or once the game calls Application.Quit, which sets hasQuit.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
            Console.WriteLine(Execute(line));
    }

    public static void Start()
    {
        // BuildShip is handed over as the recipe for build index 1, the index LoadScene then
        // names.
        SceneManager.AddToBuildList(1, "Ship", BuildShip);
        SceneManager.LoadScene(1);
        // A frame must run because Loop.Frame builds a pending scene load only at its very end,
        // after all updates.
        Application.RunFrame();
    }

    /// <summary>
    /// Runs one typed command and returns the status line: game time, hens, eggs, the menu shown.
    /// </summary>
    public static string Execute(string line)
    {
        // Runs of spaces give no empty words; a blank line gives an empty array, whose
        // FirstOrDefault is null and falls through to the help text.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait":
                Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "press":
                // press Type.Method a b gives the target {Type, Method} and the arguments {a, b}.
                Press(words[1].Split('.'), words.Skip(2).ToArray());
                break;
            case "aim":
                // Three numbers aim at that point; one word aims at the Transform nearest the
                // pointer whose name starts with it, so aim Hen takes the closest of the hens
                // BuildShip names Hen.
                Vector3 target = words.Length == 4
                    ? new Vector3(Number(words[1]), Number(words[2]), Number(words[3]))
                    : UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith(words[1]))
                        .OrderBy(t => Vector3.Distance(t.position, pointer.position)).First().position;
                // Only the pointer's rotation changes; the player does not move, and Picker holds
                // this same transform as its pointer.
                pointer.rotation = Quaternion.LookRotation(target - pointer.position, Vector3.up);
                break;
            case "click":
                // The press is queued and becomes a button-down only in the next frame, when
                // Input.NextFrame moves it across, so one frame is run for scripts to see it.
                Input.PressMouseButton(0);
                Run(FrameTime);
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(words[1]));
                Run(FrameTime);
                break;
            default:
                return "commands: wait S | press Type.Method [argument] | aim NAME | aim X Y Z | click | key K";
        }
        // Names of the Menu components FindObjectsOfType returns, joined by commas; an empty join
        // is reported as none.
        string menus = string.Join(",", UnityEngine.Object.FindObjectsOfType<Menu>().Select(menu => menu.name));
        return string.Format(CultureInfo.InvariantCulture, "time {0:F2} hens {1} eggs {2} menu {3}", Time.time,
            UnityEngine.Object.FindObjectsOfType<Chicken>().Length, UnityEngine.Object.FindObjectsOfType<Egg>().Length, menus == "" ? "none" : menus);
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Run(float seconds)
    {
        // Math.Round sends halves to the even number, so wait 0.01 gives 0.5 frames and runs none,
        // while wait 1.5 runs 75.
        for (int frame = 0; frame < Math.Round(seconds / FrameTime); frame++)
            Application.RunFrame();
    }

    /// <summary>
    /// What a menu button does: calls the public method of the scene's active component of that type.
    /// </summary>
    static void Press(string[] target, string[] arguments)
    {
        // Searches only the assembly holding GameManager and compares the simple type name, so no
        // namespace is typed.
        Type type = typeof(GameManager).Assembly.GetTypes().First(t => t.Name == target[0]);
        UnityEngine.Object component = UnityEngine.Object.FindObjectOfType(type);
        // A missing component tests false through the UnityEngine.Object conversion, and nothing
        // is called.
        if (!component)
        {
            Console.WriteLine("no active " + target[0]);
            return;
        }
        // Candidates share the name and argument count; OrderBy puts false before true, so
        // overloads with no string parameter are tried first and a string overload, which accepts
        // any text, comes last.
        foreach (MethodInfo method in type.GetMethods().Where(m => m.Name == target[1] && m.GetParameters().Length == arguments.Length)
            .OrderBy(m => m.GetParameters().Any(p => p.ParameterType == typeof(string))))
        {
            object[] values;
            try
            {
                // Every argument is converted to the first parameter's type; with no arguments the
                // lambda never runs, so a parameterless method never indexes its empty parameter
                // list.
                values = arguments.Select(a => Convert.ChangeType(a, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture)).ToArray();
            }
            catch (FormatException)
            {
                // A failed conversion moves on, e.g. argument 2 goes to an int overload while abc
                // skips it for a string one.
                continue;
            }
            try
            {
                method.Invoke(component, values);
            }
            catch (TargetInvocationException e)
            {
                // An exception from inside the called method is printed by its inner exception, as
                // Loop.Send does, and the command still returns a status line.
                Debug.LogException(e.InnerException);
            }
            // Stops after the first overload whose arguments converted, whether or not its call
            // threw; if none converts, nothing is called or printed.
            return;
        }
    }

    /// <summary>
    /// The position is set after the parent and in world coordinates, so children below repeat
    /// their parent's offset, e.g. Pointer at z -4 under Player at z -4.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, float z)
    {
        var made = new GameObject(name);
        made.transform.parent = parent;
        made.transform.position = new Vector3(x, y, z);
        return made;
    }

    static BoxCollider Box(GameObject owner, float centerY, Vector3 size, bool trigger = false)
    {
        var box = owner.AddComponent<BoxCollider>();
        box.center = new Vector3(0, centerY, 0);
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Silent placeholders of two seconds.
    /// </summary>
    static System.Collections.Generic.List<AudioClip> Clips(params string[] names) =>
        names.Select(name => AudioClip.Create(name, 88200, 1, 44100, false)).ToList();

    static T MakePickable<T>(GameObject item, float height) where T : Pickable
    {
        // Pickables go on PickLayer so Picker's pickMask finds them, and look for ground on the
        // deck and plank's layer.
        item.layer = PickLayer;
        var pickable = item.AddComponent<T>();
        pickable.groundMask = 1 << GroundLayer;
        item.AddComponent<Rigidbody>();
        // The box stands on the origin: a hen of height 0.5 gets centre 0.25, spanning y 0 to 0.5
        // over a 0.4 by 0.4 footprint.
        Box(item, height / 2, new Vector3(0.4f, height, 0.4f));
        return pickable;
    }

    static void BuildShip()
    {
        var mixer = new AudioMixer("Intro", "InGame");
        var highlight = new Material("Highlight");

        // Prefabs.
        var deadHen = GameObject.CreatePrefab("DeadHen");
        deadHen.AddComponent<AutoDestroy>();
        var explosion = GameObject.CreatePrefab("Explosion");
        var light = explosion.AddComponent<Light>();
        light.intensity = 8;
        explosion.AddComponent<Explosion>().light = light;
        var shell = GameObject.CreatePrefab("EggShell");
        for (int i = 0; i < 4; i++)
        {
            // Lays four pieces on a 2 by 2 grid: i % 2 gives x -0.05 or 0.05, and integer i / 2
            // gives z -0.05 for pieces 0 and 1 and 0.05 for 2 and 3.
            var piece = Make("ShellPiece", shell.transform, i % 2 * 0.1f - 0.05f, 0, i / 2 * 0.1f - 0.05f);
            piece.AddComponent<Rigidbody>();
            Box(piece, 0.05f, Vector3.one * 0.1f);
        }
        var hen = GameObject.CreatePrefab("Hen");
        var egg = GameObject.CreatePrefab("Egg");
        // The egg refers back to the hen prefab and the hen's Chicken to the egg, so both prefabs
        // exist before either reference is set.
        egg.AddComponent<Egg>().chickenPrefab = hen.transform;
        var spawner = egg.AddComponent<BrokenObjectSpawner>();
        spawner.breakPrefab = shell.transform;
        spawner.randomizeRotation = true;
        egg.AddComponent<MeshRenderer>();
        Box(egg, 0.15f, Vector3.one * 0.3f);
        var henPickable = MakePickable<Pickable>(hen, 0.5f);
        henPickable.meshToHighlight = hen.AddComponent<MeshRenderer>();
        henPickable.meshToHighlight.material = new Material("Feathers");
        henPickable.highlightMaterial = highlight;
        hen.AddComponent<NavMeshAgent>().speed = 2;
        var chicken = hen.AddComponent<Chicken>();
        chicken.animator = hen.AddComponent<Animator>();
        chicken.eggPrefab = egg;
        chicken.deadChickenPrefab = deadHen.transform;
        hen.AddComponent<Attract>();

        // Managers and interface.
        var flocManager = Make("FlocManager", null, 0, 0, 0).AddComponent<FlocManager>();
        flocManager.maxTimer = 120;
        flocManager.maxFlocCount = 20;
        flocManager.flocControl = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1, 1.2f));
        var attractorManager = Make("AttractorManager", null, 0, 0, 0).AddComponent<AttractorManager>();
        Make("PauseManager", null, 0, 0, 0).AddComponent<PauseManager>();
        var sceneLoader = Make("SceneLoader", null, 0, 0, 0).AddComponent<SceneLoader>();
        var screen = Make("ScreenFade", null, 0, 0, 0);
        var screenFade = screen.AddComponent<UIScreenFade>();
        screenFade.fadeImage = screen.AddComponent<Image>();
        screenFade.fadeImage.color = screenFade.fadeColor;
        var menuManager = Make("MenuManager", null, 0, 0, 0).AddComponent<MenuManager>();
        Menu MakeMenu(string name)
        {
            var menu = Make(name, menuManager.transform, 0, 0, 0);
            // Only MainMenu starts active; the other three wait for MenuManager.ShowMenu.
            menu.SetActive(name == "MainMenu");
            return menu.AddComponent<Menu>();
        }
        Menu mainMenu = MakeMenu("MainMenu"), introMenu = MakeMenu("IntroMenu"), inGameMenu = MakeMenu("InGameMenu"), endMenu = MakeMenu("EndMenu");
        var subtitles = Make("Subtitles", null, 0, 0, 0);
        var subtitleManager = subtitles.AddComponent<SubtitleManager>();
        subtitleManager.subtitleText = subtitles.AddComponent<Text>();
        var sentences = Make("Sentences", null, 0, 0, 0).AddComponent<Sentences>();
        var captain = Make("Captain", null, 0, 0, 0);
        var captainVoice = captain.AddComponent<AudioSource>();
        var speaking = captain.AddComponent<CaptnSpeaking>();
        speaking.attractorClip = Clips("quick_01");
        speaking.loadCannonClip = Clips("cannon_01", "cannon_02", "cannon_03");
        speaking.shotCannonClip = Clips("afterFire_01", "afterFire_02", "afterFire_03", "afterFire_04");
        // Range(1, 10) with format 00 gives insult_01 to insult_10.
        speaking.insultClip = Clips(Enumerable.Range(1, 10).Select(i => $"insult_{i:00}").ToArray());
        var ambient = Make("Ambient", null, 0, 0, 0);
        ambient.AddComponent<AudioSource>();
        var soundManager = ambient.AddComponent<SoundManager>();
        soundManager.randomSounds = Clips("waves", "seagull", "creak");
        soundManager.autoPlay = true;
        var badEnd = Make("BadEnd", null, 0, 0, 0).AddComponent<AudioSource>();
        badEnd.clip = Clips("bad_end")[0];

        // Blocks: main menu, intro, in game with the player, end.
        var introBlock = Make("IntroBlock", null, 0, 0, 0);
        var inGameBlock = Make("InGameBlock", null, 0, 0, 0);
        var endBlock = Make("EndBlock", null, 0, 0, 0);
        introBlock.SetActive(false);
        inGameBlock.SetActive(false);
        endBlock.SetActive(false);
        var main = mainMenu.gameObject.AddComponent<Main>();
        main.introBlock = introBlock;
        main.screenFade = screenFade;
        main.manuManager = menuManager;
        main.mainMenu = mainMenu;
        var intro = introBlock.AddComponent<IntroManager>();
        intro.audioMixer = mixer;
        intro.introPhrases = Clips("intro_01", "intro_02", "intro_03");
        intro.captnAudio = captainVoice;
        intro.screenFade = screenFade;
        intro.subtitleManager = subtitleManager;
        intro.sentences = sentences;
        intro.introMenu = introMenu;
        intro.menuManager = menuManager;
        intro.inGameBlock = inGameBlock;
        intro.sceneLoader = sceneLoader;
        var inGame = inGameBlock.AddComponent<InGame>();
        inGame.audioMixer = mixer;
        inGame.flocManager = flocManager;
        inGame.menuManager = menuManager;
        inGame.inGameMenu = inGameMenu;
        var player = Make("Player", inGameBlock.transform, 0, 0, -4);
        // Kept in the static field for aim and given to Picker below, so aim turns the very
        // pointer the picker uses.
        pointer = Make("Pointer", player.transform, 0, 1.6f, -4).transform;
        var picker = player.AddComponent<Picker>();
        picker.pointer = pointer;
        // A child of the pointer, set 0.3 to the side, 0.4 lower and 0.8 further along z than the
        // pointer at (0, 1.6, -4).
        picker.pickedPoint = Make("Hand", pointer, 0.3f, 1.2f, -3.2f).transform;
        picker.pickMask = 1 << PickLayer;
        picker.placeMask = 1 << PlaceLayer;

        // The ship: deck, plank, jump zone, attractor, hens, bomb, cannon, props.
        var ship = Make("Ship", null, 0, 0, 0).transform;
        var deck = Make("Deck", ship, 0, -0.5f, 0);
        deck.layer = GroundLayer;
        // A box 1 high centred at y -0.5 puts the deck's top at y 0, where hens, bomb and cannon
        // stand; it spans x -4 to 4 and z -8 to 8.
        Box(deck, 0, new Vector3(8, 1, 16));
        var plank = Make("Plank", ship, 5.5f, -0.05f, 0);
        plank.layer = GroundLayer;
        // Centred at x 5.5 with length 3, the plank spans x 4 to 7, out from the deck's edge at x
        // 4, with its top also at y 0.
        Box(plank, 0, new Vector3(3, 0.1f, 1));
        var jumpZone = Make("JumpZone", ship, 6.5f, 0, 0);
        // A unit trigger at x 6.5 covers x 6 to 7, the plank's outer end, from y 0 to 1.
        Box(jumpZone, 0.5f, Vector3.one, true);
        var jump = jumpZone.AddComponent<Jump>();
        jump.direction = new Vector3(1, 1, 0);
        jump.power = 4;
        var activator = Make("Activator", ship, -2, 0, 0);
        Box(activator, 1, Vector3.one * 2, true);
        activator.AddComponent<AttractorActivator>();
        AttractPoint next = null;
        // Points are made far to near so each links to the one made before: 0 to 4, 4 to 8, 8 to
        // none, and inserting each at the front lists them 0, 4, 8; a hen sent to the point at 0
        // walks on to 4 and 8, past the jump zone.
        foreach (float x in new[] { 8f, 4f, 0f })
        {
            var point = Make("AttractPoint", ship, x, 0, 0).AddComponent<AttractPoint>();
            point.nextPoint = next;
            attractorManager.attractPoints.Insert(0, point);
            next = point;
        }
        foreach (var (x, z) in new[] { (-1f, -1.8f), (0f, -1.5f), (1f, -1.8f), (-0.8f, -2.8f), (0.8f, -2.8f) })
            UnityEngine.Object.Instantiate(hen, new Vector3(x, 0, z), Quaternion.identity).name = "Hen";
        var bomb = MakePickable<Bomb>(Make("Bomb", ship, 1.8f, 0, -3.2f), 0.4f);
        bomb.explosionPrefab = explosion.transform;
        var cannonBody = Make("Cannon", ship, -2.5f, 0, -3);
        cannonBody.layer = PlaceLayer;
        // On PlaceLayer, which Picker's placeMask hits; the box spans y 0 to 1 and z -4 to -2.
        Box(cannonBody, 0.5f, new Vector3(1, 1, 2));
        cannonBody.AddComponent<AudioSource>();
        // After trigger Shot, the stub Animator sends the message Shot one second later and Clean
        // two seconds later to every ready component on the cannon, including Cannon, added on the
        // next line.
        cannonBody.AddComponent<Animator>().BindEvents("Shot", (1f, "Shot"), (2f, "Clean"));
        var cannon = cannonBody.AddComponent<Cannon>();
        // The place point sits 1.2 above the cannon at (-2.5, 0, -3); the launch point is 1
        // further along -x and 0.8 up, turned along -x, away from the plank, and tilted up by the
        // 0.3 in y.
        cannon.placePoint = Make("PlacePoint", cannonBody.transform, -2.5f, 1.2f, -3).transform;
        cannon.launchPoint = Make("LaunchPoint", cannonBody.transform, -3.5f, 0.8f, -3).transform;
        cannon.launchPoint.rotation = Quaternion.LookRotation(new Vector3(-1, 0.3f, 0), Vector3.up);
        cannon.explosionParticles = Make("Particles", cannon.launchPoint, -3.5f, 0.8f, -3);
        cannon.explosionParticles.SetActive(false);
        cannon.closeSound = Clips("cannon_close")[0];
        cannon.explosion = Clips("cannon_fire")[0];
        cannon.meshToHighlight = cannonBody.AddComponent<MeshRenderer>();
        cannon.highlightMaterial = highlight;
        var sea = Make("Sea", null, 0, -2, 0).AddComponent<Animator>();
        Make("Barrel", null, -6, -2, 3).AddComponent<Buyoancy>().amplitude = 0.3f;
        var flag = Make("Flag", ship, 0, 6, 6);
        flag.transform.rotation = Quaternion.LookRotation(Vector3.right, Vector3.up);
        flag.AddComponent<PerlinRotation>();

        // Made last, after every object whose reference it receives.
        var gameManager = Make("GameManager", null, 0, 0, 0).AddComponent<GameManager>();
        gameManager.audioMixer = mixer;
        gameManager.flocManager = flocManager;
        gameManager.screenFade = screenFade;
        gameManager.inGameBlock = inGameBlock;
        gameManager.endPosBlock = endBlock;
        gameManager.menuManager = menuManager;
        gameManager.endMenu = endMenu;
        gameManager.sea = sea;
        gameManager.sceneLoader = sceneLoader;
        gameManager.badEndClip = badEnd;
    }
}
