// The host: does Unity's part for the game. It lays out the title (build scene 0) and the ship
// (build scene 1), loads the title, then reads typed input: "P ACTION VALUE" sets an action of
// Rewired player P, and a bare number N runs N frames and prints the view.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Parsing and printing both follow the invariant culture, so a typed value such as "0.5" and the
// two-decimal positions in View always use a dot, whatever the machine's locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
// Register has to come first, because LoadScene(0) builds the title through the builder that
// Register adds for index 0.
Scenes.Register();
SceneManager.LoadScene(0);

string line;
// Reads one command per line until input ends, when ReadLine gives null.
while ((line = Console.ReadLine()) != null)
{
    // Runs of spaces make no empty words. In a command, the first word is the player, the last
    // word is the value, and the words between are joined back with single spaces. So "1 Move
    // Vertical -1" sets "Move Vertical" of player 1 to -1. A command needs at least three words,
    // and any other line goes to the error stream.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // A single integer word, such as "30", runs that many frames and then prints the view once.
    if (words.Length == 1 && int.TryParse(words[0], out int frames))
    {
        GameLoop.Run(frames);
        Console.Write(Scenes.View());
    }
    else if (words.Length > 2 && int.TryParse(words[0], out int playerId) && float.TryParse(words[^1], out float value))
        ReInput.players.GetPlayer(playerId).SetAction(string.Join(' ', words[1..^1]), value);
    else
        Console.Error.WriteLine("not understood: " + line);
}

/// <summary>
/// The scenes, laid out in code with their fields set as Unity's inspector would.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Character objects get layer 8 in Character, and tool prefabs get layer 10 in Tool.
    /// </summary>
    public const int CharacterLayer = 8;
    public const int ToolLayer = 10;
    public const int ThrownToolLayer = 11;

    public static void Register()
    {
        SceneManager.AddScene(0, Title);
        SceneManager.AddScene(1, Ship);
        // Objects on the character layer and on layer 11 pass through each other instead of
        // colliding.
        Physics2D.IgnoreLayerCollision(CharacterLayer, ThrownToolLayer);
    }

    /// <summary>
    /// Stands in for the renderer: a line for each active object that shows something, children
    /// right after their parent.
    /// </summary>
    public static string View()
    {
        // The first line gives the frame count and the active scene's build index, followed by
        // each root object's tree in turn.
        var view = new StringBuilder($"frame {Time.frameCount}, scene {SceneManager.GetActiveScene().buildIndex}\n");
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects()) Show(root.transform, "", view);
        return view.ToString();
    }

    /// <summary>
    /// Walks a tree depth-first. An object prints a line only if it has a sprite renderer, an image
    /// or a particle system. An object with none of these prints nothing, but its children are
    /// still visited. For example, Character(0, -2) prints "Player0 (-2.00, 0.00) sprite player".
    /// </summary>
    private static void Show(Transform transform, string indent, StringBuilder view)
    {
        // An inactive object hides its whole subtree, so the aim indicator and the tentacle arms
        // print nothing until they are set active.
        if (!transform.gameObject.activeInHierarchy) return;

        var shows = "";
        var renderer = transform.GetComponent<SpriteRenderer>();
        // A renderer without a sprite still prints, with an empty name.
        if (renderer != null) shows += $" sprite {renderer.sprite?.name}{(renderer.flipX ? " flipX" : "")}";
        var image = transform.GetComponent<Image>();
        if (image != null) shows += $" fill {image.fillAmount:0.00}";
        var particles = transform.GetComponent<ParticleSystem>();
        if (particles != null) shows += $" rate {particles.emission.rateOverTime:0.0}";
        if (shows != "") view.Append($"{indent}{transform.gameObject.name} ({transform.position.x:0.00}, {transform.position.y:0.00}){shows}\n");

        // Each level of children is indented two spaces more than its parent.
        foreach (Transform child in transform) Show(child, indent + "  ", view);
    }

    private static void Title()
    {
        // The tests expect a throw press on this scene to load build scene 1.
        Make("Title", 0, 0, "title").AddComponent<quickChangeScene>();
    }

    /// <summary>
    /// The hull runs from -10 to 10 across and -5 to 5 up; the spawn boxes stand along the bottom,
    /// the engine, the leak and the oxygen recycler along the top.
    /// </summary>
    private static void Ship()
    {
        // Objects made with asset true serve as prefabs. The tests count RepairCondition and WD41
        // objects and expect none of these prefabs among them.
        var factory = Make("BubbleFactory", 0, 0).AddComponent<BubbleFactory>();
        factory.PrefabPressurValue = Bubble(eToolType.PressureValve);
        factory.PrefabTape = Bubble(eToolType.Tape);
        factory.PrefabAxe = Bubble(eToolType.Axe);
        factory.PrefabTentacleRepellant = Bubble(eToolType.TentacleRepellant);
        factory.PrefabWD41 = Bubble(eToolType.WD41);
        factory.BubbleBackground = Make("Highlight", 0, 0, "highlight", true).transform;

        // The spawn boxes stand three apart, at x -8, -5, -2, 1 and 4 along y -4.
        Tool<PressureValve>(-8);
        Tool<WD41>(-5);
        Tool<Tape>(-2);
        Tool<Axe>(1);
        Tool<TentacleRepellant>(4);

        // The walls are one unit thick and sit just outside the hull, so their inner faces lie at
        // ±5 and ±10. They are solid rather than triggers, which is why the throw test expects a
        // tool to stop between x 9 and 10.
        Wall(0, 5.5f, 22, 1);
        Wall(0, -5.5f, 22, 1);
        Wall(-10.5f, 0, 1, 12);
        Wall(10.5f, 0, 1, 12);

        // The engine takes either a PressureValve or a WD41. At damageSpeed 2, the drain test
        // expects its health to fall from 100 to about 96 over 100 frames.
        var engine = Repairable<Engine>("Engine", -8, 3, eToolType.PressureValve, eToolType.WD41);
        engine.damageSpeed = 2;
        engine.repairValue = 30;
        engine.maxParticles = 50;
        // The smoke rate follows lost health. At 40 of 100 health the test expects (1 - 0.4) * 50
        // = 30.
        engine.particles = engine.gameObject.AddComponent<ParticleSystem>();
        var oxygen = Repairable<Oxygenrecycler>("Oxygenrecycler", 8, 3, eToolType.PressureValve, eToolType.WD41);
        oxygen.damageSpeed = 2;
        oxygen.repairValue = 30;
        oxygen.maxParticles = 50;
        oxygen.particles = oxygen.gameObject.AddComponent<ParticleSystem>();
        // The leak needs only Tape. It has no particles and is not passed to the manager.
        Repairable<Waterleak>("Waterleak", 0, 3, eToolType.Tape);

        var spawner = Make("TentacleSpawnerManager", 0, 0).AddComponent<TentacleSpawnerManager>();
        // Each arm starts inactive and needs an Axe or a TentacleRepellant.
        spawner.TentacleArms = new[] { Tentacle(-9, -1), Tentacle(9, -1), Tentacle(-4, 4) };
        // With both set to 1, the tentacle test sees the first arm appear between frame 45 and
        // frame 55.
        spawner.SpawntimeMin = 6;
        spawner.SpawnTimeMax = 12;

        var manager = Make("DamageDealerManager", 0, 0).AddComponent<DamageDealerManager>();
        // The round test divides RoundTime by Time.deltaTime to get frames per round, so it is
        // counted in seconds.
        manager.RoundTime = 10;
        manager.TravelUpdateTime = 0.5f;
        manager.MaxDistanceToTravel = 6000;
        // The three bars sit at y 6, above the hull, and the manager drives their fill amounts.
        manager.progressBar = Make("Progress", -5, 6).AddComponent<Image>();
        manager.engineHpUi = Make("EngineBar", 0, 6).AddComponent<Image>();
        manager.engineO2Ui = Make("OxygenBar", 5, 6).AddComponent<Image>();
        manager.EngineEntity = engine;
        manager.o2Entity = oxygen;
        // Player 0 starts at (-2, 0) and player 1 at (2, 0).
        manager.characters = new List<CharacterMovement> { Character(0, -2), Character(1, 2) };
    }

    private static GameObject Make(string name, float x, float y, string sprite = null, bool asset = false)
    {
        var gameObject = new GameObject(name, asset);
        gameObject.transform.position = new Vector3(x, y);
        if (sprite != null) gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite(sprite);
        return gameObject;
    }

    /// <summary>
    /// Boxes are triggers unless told otherwise, and only walls pass false.
    /// </summary>
    private static BoxCollider2D Box(GameObject gameObject, float width, float height, bool isTrigger = true)
    {
        var box = gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = isTrigger;
        return box;
    }

    private static RepairCondition Bubble(eToolType toolType)
    {
        // The sprite name carries the tool type, for example "bubble Tape".
        var condition = Make("Bubble", 0, 0, "bubble " + toolType, true).AddComponent<RepairCondition>();
        condition.ToolType = toolType;
        return condition;
    }

    /// <summary>
    /// A tool prefab, and the spawn box for it along the bottom of the hull.
    /// </summary>
    private static void Tool<T>(float boxX) where T : ToolBase, new()
    {
        var name = typeof(T).Name;
        var prefab = Make(name, 0, 0, name + " outlined", true);
        prefab.layer = ToolLayer;
        var body = prefab.AddComponent<Rigidbody2D>();
        body.mass = 10;
        body.drag = 0.5f;
        Box(prefab, 0.5f, 0.5f);
        var tool = prefab.AddComponent<T>();
        tool.WithOutline = prefab.GetComponent<SpriteRenderer>().sprite;
        tool.WidthoutOutline = new Sprite(name);

        var spawnBox = Make(name + "Box", boxX, -4, "box " + name);
        Box(spawnBox, 1, 1);
        spawnBox.AddComponent<ItemSpawnBox>().ToolPrefab = tool;
    }

    private static void Wall(float x, float y, float width, float height)
    {
        Box(Make("Wall", x, y), width, height, false);
    }

    private static T Repairable<T>(string name, float x, float y, params eToolType[] tools) where T : RepairableEntityBase, new()
    {
        // The sprite name is the object name in lower case. currentHp is left at its default, and
        // Start fills it.
        var gameObject = Make(name, x, y, name.ToLowerInvariant());
        Box(gameObject, 2, 2);
        var repairable = gameObject.AddComponent<T>();
        repairable.NeededRepairTools = tools;
        repairable.maxHp = 100;
        return repairable;
    }

    private static Tentaclearm Tentacle(float x, float y)
    {
        var tentacle = Repairable<Tentaclearm>("Tentaclearm", x, y, eToolType.Axe, eToolType.TentacleRepellant);
        // Arms start inactive and show only when the spawner or a test activates them.
        tentacle.gameObject.SetActive(false);
        return tentacle;
    }

    /// <summary>
    /// TriggerCollider is the 1 by 1 trigger whose offset the movement test expects to turn toward
    /// the move direction. The aim indicator is a child that stays inactive until throw is held.
    /// </summary>
    private static CharacterMovement Character(int playerId, float x)
    {
        var gameObject = Make("Player" + playerId, x, 0, "player");
        gameObject.layer = CharacterLayer;
        gameObject.AddComponent<Rigidbody2D>().drag = 10;
        gameObject.AddComponent<Animator>();
        var character = gameObject.AddComponent<CharacterMovement>();
        character.playerID = playerId;
        character.MovementSpeed = 1500;
        character.TriggerCollider = Box(gameObject, 1, 1);
        character.aimIndicator = Make("AimIndicator", x, 0, "aim");
        character.aimIndicator.transform.parent = gameObject.transform;
        character.aimIndicator.SetActive(false);
        return character;
    }
}
