// Does the part of Unity, the scenes and the player: builds scenes with blank art, runs
// frames, and turns typed lines into keys, clicks and contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Reads commands from standard input one line at a time and advances simulated time in frames of
/// 0.02 seconds, until input ends or a script requests quit. Start must install Build as the scene
/// builder before the first LoadScene, so the menu's objects exist when the first frame calls their
/// Start. Run either holds keys for one frame, waits a number of frames, or sends a message to
/// named objects and then runs one frame. Build and its helpers create objects by reflection,
/// giving each script's public component fields new child objects. A line that throws has its
/// message printed, and reading goes on.
/// </summary>
public static class Example
{
    const float FrameLength = 0.02f;

    public static void Main()
    {
        Start();
        // quitRequested is tested before reading, so a line that makes a script quit ends the loop
        // without waiting for another line.
        for (string line; !Application.quitRequested && (line = Console.ReadLine()) != null;)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // Script methods run through reflection, so their exceptions arrive wrapped;
                // GetBaseException gives the script's own message.
                Console.Error.WriteLine(e.GetBaseException().Message);
            }
        }
    }

    public static void Start()
    {
        // Set before LoadScene, or the menu scene would be built with no objects.
        SceneManager.buildScene = Build;
        SceneManager.LoadScene("Main Menu");
        // The first frame runs Start on the menu's scripts.
        Time.Frame(FrameLength);
    }

    // A click or a contact is followed by one frame, as the game runs on.
    public static void Run(string line)
    {
        // At most three parts, so the last keeps its spaces: "Game LoadLevel Character Select"
        // gives Game, LoadLevel and "Character Select".
        var words = line.Split(' ', 3);
        switch (words[0])
        {
            case "keys":
                // Keys are held for this one frame only; a bare "keys" holds none, which releases
                // them so the next press counts as new. An unknown key name makes Enum.Parse
                // throw.
                Time.Frame(FrameLength, line.Split(' ').Skip(1).Select(Enum.Parse<KeyCode>).ToArray());
                return;
            case "wait":
                // Seconds become a whole number of frames: "wait 1" runs 50 frames and "wait 0.6"
                // runs 30. No extra frame follows, since it returns.
                for (var n = Math.Round(float.Parse(words[1]) / FrameLength); n > 0; n--)
                {
                    Time.Frame(FrameLength);
                }
                return;
            case "show":
                // Covers the object and every descendant, and shows only the fields each
                // component's own class declares.
                foreach (var c in Find(words[1]).transform.GetComponentsInChildren<Component>())
                {
                    var fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    Console.WriteLine($"{c.name} {c.GetType().Name}: " + string.Join(", ", fields.Select(f => f.Name + " = " + Text(f.GetValue(c)))));
                }
                return;
            case "touch":
                // Both sides get the contact, each naming the other, as a physics collision would.
                Find(words[1]).SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = Find(words[2]) });
                Find(words[2]).SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = Find(words[1]) });
                break;
            case "land":
            case "leave":
                // Trigger messages are sent with no collider argument.
                Find(words[1]).SendMessage(words[0] == "land" ? "OnTriggerEnter2D" : "OnTriggerExit2D");
                break;
            default:
                // "Name Method rest" calls Method on each script of that object, passing the rest
                // as one string, or null if none; it throws if no script has the method.
                Find(words[0]).SendMessage(words[1], words.Length > 2 ? words[2] : null);
                break;
        }
        Time.Frame(FrameLength);
    }

    /// <summary>
    /// GameObject.Find gives null for an unknown or inactive name; this turns that into an error
    /// naming the object.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no object " + name);

    /// <summary>
    /// Collections print as a bracketed list, while a string is kept whole although it is
    /// enumerable; null prints as empty text.
    /// </summary>
    static string Text(object value) => value is IEnumerable list && value is not string ? "[" + string.Join(", ", list.Cast<object>()) + "]" : value + "";

    /// <summary>
    /// A scene name matched by none of the cases builds nothing.
    /// </summary>
    static void Build(string scene)
    {
        if (scene == "Main Menu")
        {
            var game = Script<Game>("Game", typeof(AudioSource));
            game.mainMenuMusic = new() { name = "Menu Music" };
            game.inGameMusic = new() { name = "Game Music" };
            game.possibleBodies = Sprites("Body");
            game.possibleFaces = Sprites("Face");
            game.possibleJumpFaces = Sprites("Jump Face");
            var music = game.GetComponent<AudioSource>();
            music.clip = game.mainMenuMusic;
            music.Play();
        }
        // Objects are numbered from 1, so the player with index 0 is Player1.
        for (var i = 0; i < Game.playerCount; i++)
        {
            if (scene == "Character Select")
            {
                var select = Script<CharacterSelect>("Select" + (i + 1));
                select.playerId = i;
                select.colorList = new() { new(1, 0, 0), new(0, 1, 0), new(0, 0, 1) };
            }
            if (scene == "Level")
            {
                var player = Script<Player>("Player" + (i + 1), typeof(Rigidbody2D), typeof(Collider2D), typeof(Animator));
                player.gameObject.tag = "Player";
                player.playerId = i;
                player.landingPoof = new GameObject("Poof");
                player.slippyMat = new() { name = "Slippy" };
                Child(player, "Head");
                Child(player, "Outline", typeof(SpriteRenderer), typeof(IgnoreColorChange));
                // The second player gets the arrow keys; others keep the script's own key fields.
                if (i == 1)
                {
                    (player.leftButton, player.rightButton, player.jumpButton) = (KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow);
                }
            }
        }
        if (scene == "Level")
        {
            // The crown starts with no parent.
            Child(null, "Crown", typeof(Crown), typeof(Rigidbody2D), typeof(Collider2D));
            // victoryText already exists here because Script made a child for it.
            var victory = Script<Victory>("Victory");
            victory.victoryText.text = "Player {id} wins!";
            // Inactive, it is skipped by GameObject.Find and by frames until something activates
            // it.
            victory.gameObject.SetActive(false);
        }
    }

    static GameObject Child(Component parent, string name, params Type[] components)
    {
        var child = new GameObject(name);
        // A null parent makes a root object.
        child.transform.parent = parent?.transform;
        Array.ForEach(components, type => child.AddComponent(type));
        return child;
    }

    // T's fields for an image, renderer or text get a child named after them.
    static T Script<T>(string name, params Type[] others) where T : Component
    {
        // T is added ahead of the others, so GetComponent<T> returns the script itself.
        var script = Child(null, name, others.Prepend(typeof(T)).ToArray()).GetComponent<T>();
        // Fields whose type is one of the others are left unset here, such as Game's audio source,
        // which is on the object itself; IsSubclassOf excludes fields typed exactly Component.
        foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.FieldType.IsSubclassOf(typeof(Component)) && !others.Contains(f.FieldType)))
        {
            field.SetValue(script, Child(script, field.Name).AddComponent(field.FieldType));
        }
        return script;
    }

    /// <summary>
    /// Three sprites, such as Body1 to Body3, each with its own texture of the same name.
    /// </summary>
    static List<Sprite> Sprites(string name) => Enumerable.Range(1, 3).Select(i => new Sprite { name = name + i, texture = new() { name = name + i } }).ToList();
}
