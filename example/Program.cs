// Does Unity's part: builds the bar scene and its assets as the editor would, runs the frames and turns
// typed commands into the player's mouse and keyboard, printing what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

// Builds scene 0 and runs its first frame, so every Start has run before the first screen is
// printed.
Bar.Start();
Console.Write("click, wait SECONDS, hover left|right|none, name TEXT, item whiskey|lemon|rose|coin|bread, confirm, check\n" + Bar.Screen());
// Reads commands until standard input ends; each one prints the screen it leaves.
for (string line; (line = Console.ReadLine()) != null;)
    Console.Write(Bar.Do(line));

public static class Bar
{
    /// <summary>
    /// A frame of 0.02 s makes 50 frames a second for wait; PanelDown is the y the interaction
    /// panel is built at.
    /// </summary>
    private const float FrameTime = 0.02f, PanelDown = -300;

    public static List<Item> Items;
    public static ValidatorItemsInDoalogues Validator;
    private static Dialogue _girl, _player;
    private static InputField _nameField;
    private static RectTransform _panel, _icon, _slider, _camera;
    private static TextMeshProUGUI _sentence;
    private static CameraBorder _left, _right;

    /// <summary>
    /// The panel counts as shown only in the player's turn and only once something has moved it
    /// above its starting y of -300.
    /// </summary>
    private static bool PanelShown => PhaseManager.Singleton.IsPlayerTurn && _panel.anchoredPosition.y > PanelDown;

    public static void Start()
    {
        // Build is handed to the engine first, so a later SceneManager.LoadScene rebuilds the bar
        // through it; the zero-length frame then runs every Start, PhaseManager's included,
        // without letting time pass.
        Engine.BuildScene = Build;
        Build(0);
        Engine.Frame(0);
    }

    // Scene 0, the bar: every object is activated once all the serialized fields are filled.
    private static void Build(int buildIndex)
    {
        var made = new List<GameObject>();
        // Each object starts inactive, so AddComponent calls neither Awake nor OnEnable yet and
        // the fields can be filled before those run.
        T Add<T>(string name) where T : Component, new()
        {
            made.Add(new GameObject(name));
            made[^1].SetActive(false);
            return made[^1].AddComponent<T>();
        }
        Dialogue Box(string name, bool isPlayer)
        {
            // A box starts at alpha 0, which keeps it off Screen until something raises its alpha.
            var box = Add<Dialogue>(name);
            var group = box.gameObject.AddComponent<CanvasGroup>();
            group.alpha = 0;
            Fill(box, "_text", box.gameObject.AddComponent<Text>(), "_canvasGroup", group, "_isPlayer", isPlayer, "_nextButton", new GameObject("next"));
            return box;
        }

        var load = Add<CanvasGroup>("load screen");
        Fill(load.gameObject.AddComponent<LoadScreen>(), "_canvasGroup", load);
        // Phase one lasts 5 s here. The phases object is made before the items, so on activation
        // its Awake sets PhaseManager.Singleton before the items' OnEnable subscribes to its
        // events.
        Fill(Add<PhaseManager>("phases"), "_phaseOneDuration", 5f);
        Add<PlayerInputManager>("input");
        _girl = Box("girl", false);
        _player = Box("you", true);
        // The name field starts disabled; Screen and the name command use it only once something
        // enables it.
        _nameField = _player.gameObject.AddComponent<InputField>();
        _nameField.enabled = false;
        Fill(_player, "_input", _nameField);
        // Each item's object, Item component and sprite share one name, which the item command and
        // Screen look up; the order whiskey, lemon, rose, coin, bread gives the indices 0 to 4
        // that Config grades by.
        Items = new[] { "whiskey", "lemon", "rose", "coin", "bread" }.Select(name =>
        {
            Add<Image>(name).sprite = new Sprite { name = name };
            return made[^1].AddComponent<Item>();
        }).ToList();

        _panel = Add<RectTransform>("interaction");
        _panel.anchoredPosition = new Vector2(0, PanelDown);
        var panel = _panel.gameObject;
        _sentence = panel.AddComponent<TextMeshProUGUI>();
        _icon = Add<RectTransform>("icon");
        _icon.gameObject.AddComponent<Image>();
        _slider = Add<RectTransform>("slider");
        Fill(panel.AddComponent<InteractionDialogue>(), "_rectTransform", _panel, "_icon", _icon, "_slider", _slider, "_text", _sentence, "_volume", panel.AddComponent<Volume>());

        _camera = Add<RectTransform>("camera");
        _left = Add<CameraBorder>("left border");
        _right = Add<CameraBorder>("right border");
        // The camera gets a bound of 200 and a speed of 100, plus the two borders whose hover
        // flags the hover command sets.
        Fill(_camera.gameObject.AddComponent<GameCamera>(), "_rectTransform", _camera, "_bounds", 200f, "_speed", 100f, "_leftBorder", _left, "_rightBorder", _right);

        // Select passes each string with its index, which becomes k in Config; inside a string, |
        // splits lines and a leading > marks the player's.
        var configs = new[]
        {
            "Hi, I'm Mia. And you are?|>[input]|Nice to meet you, [name].", "Welcome back, [name]!",
            "Rough day at work.", "It's raining again.", "My cat ran away.", "I got promoted!", "My last night in town."
        }.Select(Config).ToList();
        // The first two configs go to FirstDialog and the other five to Dialogs.
        Validator = new ValidatorItemsInDoalogues { FirstDialog = configs.Take(2).ToList(), Dialogs = configs.Skip(2).ToList() };
        // The validator gets its own copy of the item list.
        Fill(Validator, "_allUsingItems", Items.ToList());
        Fill(Add<DialogueManager>("dialogues"), "_girlBarDialogue", _girl, "_playerDialogue", _player, "_dialogs", Validator);
        // Activation follows creation order: each object runs Awake then OnEnable for its
        // components before the next object starts.
        made.ForEach(gameObject => gameObject.SetActive(true));
    }

    // Config k grades every item, each one grade further along than config k - 1.
    private static DialogueConfig Config(string starting, int k)
    {
        var config = new DialogueConfig { name = "config " + k };
        // For k = 1 this grades golden lemon, rotten rose, silver coin, bronze bread and wood
        // whiskey; the modulo wraps, so for k = 4 Graded(1) is whiskey.
        List<Item> Graded(int grade) => new List<Item> { Items[(k + grade) % Items.Count] };
        Fill(config, "_startingConversation", Lines(starting), "_converstationBeforeItem", Lines("What do you bring me?|>Let me see."),
            "_interactableSentence", "Bring me [something] for that.", "_goldenItem", Graded(0)[0], "_rootenItem", Graded(1)[0],
            "_silverItems", Graded(2), "_bronzeItems", Graded(3), "_woodItems", Graded(4),
            "_goldenResponse", "Perfect!", "_silverResponse", "Good choice.", "_bronzeResponse", "Thanks.", "_woodResponse", "Not really.",
            "_rootenResponse", "Ugh, take it away!", "_nothingResponse", new List<string> { "Nothing?", "Empty hands, then." }, "_endingConversation", Lines("See you, [name]."));
        return config;
    }

    // A line starting with > is the player's.
    private static List<DialogueLineInfo> Lines(string lines) =>
        lines.Split('|').Select(line => new DialogueLineInfo(line.TrimStart('>'), line.StartsWith('>'))).ToList();

    // Serialized fields, as the editor fills them: pairs of name and value.
    public static void Fill(object target, params object[] fieldsAndValues)
    {
        // A private field declared in a base class is not found. A missing name makes GetField
        // return null, so SetValue throws NullReferenceException; a value of the wrong type throws
        // ArgumentException.
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
            target.GetType().GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, fieldsAndValues[i + 1]);
    }

    // One command, then its frames; returns the screen.
    public static string Do(string command)
    {
        // A split limit of 2 keeps the spaces inside the argument, as in "name Mary Ann". An empty
        // line gives the word "" and falls to default.
        var words = command.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click": Engine.Click(); break;
            case "wait":
                // The loop runs one frame fewer than the rounded count, because the frame after
                // the switch adds the last: wait 0.5 gives 25 frames, 24 here plus one. A missing
                // or unparsable number throws FormatException.
                for (int frames = (int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) / FrameTime); frames > 1; frames--) Engine.Frame(FrameTime);
                break;
            case "hover":
                // Both borders are cleared first, so at most one is hovered; "none" or any other
                // word leaves both off.
                _left.OnPointerExit(null);
                _right.OnPointerExit(null);
                (argument == "left" ? _left : argument == "right" ? _right : null)?.OnPointerEnter(null);
                break;
            // While the field is disabled, this case fails its when clause and the command falls
            // to default.
            case "name" when _nameField.enabled:
                _nameField.text = argument;
                _player.SendInput();
                break;
            // An unknown item name does nothing, but the frame still runs.
            case "item": Items.Find(item => item.name == argument)?.OnPointerClick(null); break;
            case "confirm" when PanelShown: InteractionDialogue.Singleton.Confirm(); break;
            case "check": Validator.CheckAllItems(); break;
            // Unknown commands return without running a frame.
            default: return "nothing happens\n";
        }
        // Click only sets a flag: this frame's Updates read it through Input.GetMouseButtonDown,
        // and the end of the frame clears it.
        Engine.Frame(FrameTime);
        return Screen();
    }

    public static string Screen()
    {
        // Only boxes with alpha above 0 are printed, each as its object name and its text.
        var screen = string.Concat(new[] { _girl, _player }.Where(box => box.GetComponent<CanvasGroup>().alpha > 0).Select(box => $"{box.name}: {box.GetComponent<Text>().text}\n"));
        if (_nameField.enabled) screen += $"name field: {_nameField.text}_\n";
        if (PanelShown)
            screen += $"sentence: {_sentence.text} ({-_slider.anchoredPosition.x / 100:0.0} s left)"
                + (_icon.gameObject.activeSelf ? $", {_icon.GetComponent<Image>().sprite.name} at x {_icon.anchoredPosition.x}\n" : "\n");
        screen += $"camera x: {_camera.anchoredPosition.x:0.#}\n";
        var load = LoadScreen.Singleton.GetComponent<CanvasGroup>();
        // The load screen appears only while its object is active and its alpha is above 0, with
        // two decimals, so 0.333 prints as 0.33.
        return load.gameObject.activeSelf && load.alpha > 0 ? screen + $"load screen: {load.alpha:0.##}\n" : screen;
    }
}
