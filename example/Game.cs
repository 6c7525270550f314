/*
 * Builds the game's menu, planet and space scenes in code and plays them one text command at a
 * time, answering each with a line of state. Start registers a builder for each scene name and
 * steps once so that the menu gets built. Run turns a command into held input, an aim, a fire or a
 * button click, steps the engine the asked number of frames, clears the held input and returns
 * Status. The level builders share Level for the dialogue, hearts, score and game-over parts, and
 * fill each script's fields by name through Set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Button : MonoBehaviour {
    public Action onClick;
}

public static class Game {
    /// <summary>
    /// Ground objects go on this layer, and the planet scripts get the mask 1 &lt;&lt; 8 = 256 to
    /// find them.
    /// </summary>
    private const int GroundLayer = 8;

    public static void Start() {
        Engine.Reset();
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["Planet"] = Planet;
        Engine.scenes["Space"] = Space;
        SceneManager.LoadScene("Menu");
        // LoadScene only queues the name; the Finish at the end of this Step runs the Menu
        // builder, so its buttons exist before the first Run.
        Engine.Step();
    }

    public static string Run(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries), keys = { };
        // One frame by default for press, aim and fire; hold and wait overwrite it, and a zero or
        // negative count steps no frame at all but still answers with Status.
        int frames = 1;
        switch (words.FirstOrDefault()) {
            case "press" when words.Length == 2:
                // Only buttons on shown objects are found, so a button on a hidden panel answers
                // as not shown; if two shown buttons share a name, the first found wins.
                Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == words[1]);
                if (button == null) {
                    return "no button " + words[1] + " is shown";
                }
                button.onClick();
                break;
            // For example "hold A+Space 10" holds keys A and Space for 10 frames; Up and Down are
            // not key codes and drive the vertical axis instead.
            case "hold" when words.Length == 3 && int.TryParse(words[2], out frames) && (keys = words[1].Split('+')).All(k => k == "Up" || k == "Down" || Enum.IsDefined(typeof(KeyCode), k)):
                break;
            case "aim" when words.Length == 3 && int.TryParse(words[1], out int x) && int.TryParse(words[2], out int y):
                // Screen pixels: the stub camera maps (400, 300) to its own centre at 300 pixels
                // per unit, so (700, 300) aims (700 - 400) / 300 = 1 unit right of it.
                Input.mousePosition = new Vector3(x, y, 0);
                break;
            case "fire" when words.Length == 1:
                Input.mouseDown = true;
                break;
            case "wait" when words.Length == 2 && int.TryParse(words[1], out frames):
                break;
            default:
                return "unknown command: " + line;
        }
        foreach (string key in keys) {
            if (key == "Up" || key == "Down") {
                // With "Up+Down" the later word wins, giving -1.
                Input.vertical = key == "Up" ? 1 : -1;
            } else {
                Input.keys.Add(Enum.Parse<KeyCode>(key));
            }
        }
        for (int i = 0; i < frames && !Application.quitRequested; i++) {
            Engine.Step();
        }
        // Held keys and the axis last only for this command's frames, while the aim position stays
        // until the next aim.
        Input.keys.Clear();
        Input.vertical = 0;
        return Application.quitRequested ? "quit" : Status();
    }

    /// <summary>
    /// Joins with " | " the scene name, each shown Text as its name and quoted text, the shown
    /// panels, the heart counts, the cursor and every tagged object; a shown Text named Ammo
    /// holding 5 reads Ammo "5".
    /// </summary>
    public static string Status() {
        List<string> parts = new List<string> { Engine.scene };
        parts.AddRange(Object.FindObjectsOfType<Text>().Select(t => $"{t.gameObject.name} \"{t.text}\""));
        parts.AddRange(new[] { "Dialogue", "GameOver", "Win" }.Where(panel => GameObject.Find(panel) != null));
        foreach (string hearts in new[] { "Life", "AlienLife" }) {
            int shown = Engine.Shown().Count(o => o.name == hearts);
            if (shown > 0) {
                parts.Add($"{hearts} {shown}");
            }
        }
        parts.Add($"cursor {Cursor.lockState}{(Cursor.visible ? "" : " hidden")}");
        // Untagged and camera objects are left out, so ground and UI never appear, but copies of
        // the bullet templates do, under their PlayerBullet or AlienBullet tags.
        foreach (GameObject o in Engine.Shown().Where(o => o.tag != "Untagged" && o.tag != "MainCamera")) {
            Vector3 p = o.transform.position;
            string trigger = o.transform.GetComponentInChildren<Animator>()?.trigger;
            // The invariant culture keeps a decimal point whatever the locale; a player at (1.5,
            // 0.25) with no trigger reads Player (1.50, 0.25).
            parts.Add(FormattableString.Invariant($"{o.tag} ({p.x:0.00}, {p.y:0.00}){(trigger == null ? "" : " " + trigger)}"));
        }
        return string.Join(" | ", parts);
    }

    private static void Menu() {
        SceneLoader loader = new GameObject("SceneLoader").AddComponent<SceneLoader>();
        Button(null, "Play", loader.LoadPlanet);
        Button(null, "Quit", loader.QuitGame);
    }

    private static void Planet() {
        (GameObject ui, GameObject gameOver, GameObject[] hearts, _) = Level(false, "We have landed on the alien planet.", "Reach the spaceship, and mind the aliens!");
        Text ammunition = Make("Ammo", 0, 0, ui).AddComponent<Text>();
        ammunition.text = "5";
        // Main floor: its top is at -0.5 + 1 / 2 = 0 and it spans x from -9 to 13, so it runs
        // under the spikes at 2 and the spaceship at 12.
        Ground(2, -0.5f, 22, 1);
        Ground(-1.75f, 1.5f, 0.5f, 3);
        Ground(4, 2.15f, 1, 0.2f);
        Ground(8.5f, 0.525f, 3, 0.05f);

        // A box 0.3 high centred at 0.15 puts the feet at exactly y 0, the floor's top, so the
        // first physics step lands the player there instead of letting it fall.
        GameObject player = Make("Player", 0, 0.15f, null, "Player");
        Box(player, 0.16f, 0.3f);
        player.AddComponent<Rigidbody>();
        Camera camera = Make("Main Camera", 0, 0, player, "MainCamera").AddComponent<Camera>();
        camera.transform.localPosition = new Vector3(0, 0, -1.7f);
        Make("Sprite", 0, 0, player).AddComponent<Animator>();
        GameObject gun = Make("Gun", 0.16f, 0.024f, player);
        // Built as a template: Engine.Prefab in the PlayerGun setup takes it out of the scene
        // list, so it never updates or collides, and the gun works from copies.
        GameObject bullet = Make("Bullet", 0, 0, null, "PlayerBullet");
        Box(bullet, 0.05f, 0.05f);
        bullet.AddComponent<Rigidbody>().useGravity = false;
        bullet.AddComponent<PlayerGunBullet>();
        // Reflection's SetValue applies no user-defined conversion, so the mask 1 << 8 is cast to
        // LayerMask here rather than passed as an int.
        Set(player.AddComponent<PlayerController>(), ("groundCheck", Make("GroundCheck", 0, -0.15f, player).transform), ("groundLayer", (LayerMask)(1 << GroundLayer)), ("wallCheck", Make("WallCheck", 0, 0, player).transform));
        Set(player.AddComponent<PlayerHealth>(), ("lives", 3), ("gameOver", gameOver), ("hearts", hearts));
        Set(player.AddComponent<PlayerGun>(), ("cam", camera), ("bullet", Engine.Prefab(bullet)), ("gun", gun.transform), ("firePoint", Make("FirePoint", 0, 0, gun).transform), ("ammunitionText", ammunition));

        GameObject[] drops = { Engine.Prefab(Pickup("Ammunition", 0, 0)), Engine.Prefab(Pickup("Heart", 0, 0)) };
        // Both aliens sit on the platform of Ground(8.5, 0.525, 3, 0.05), whose top is 0.55: a box
        // 0.2 high centred at 0.65 has its bottom exactly there.
        foreach ((float x, bool right) in new[] { (7.8f, true), (9.2f, false) }) {
            GameObject alien = Make("Alien", x, 0.65f, null, "Alien");
            Box(alien, 0.2f, 0.2f);
            alien.AddComponent<Rigidbody>().useGravity = false;
            GameObject sprite = Make("Sprite", 0, 0, alien);
            // Facing is shown by the sprite's x scale; because the ground check is the sprite's
            // child, a scale of -1 mirrors its 0.1 offset, so the alien at 9.2 facing left checks
            // at (9.1, 0.53).
            sprite.transform.localScale = new Vector3(right ? 1 : -1, 1, 1);
            sprite.AddComponent<Animator>();
            Set(alien.AddComponent<AlienMovement>(), ("isFacingRight", right), ("groundCheck", Make("GroundCheck", 0.1f, -0.12f, sprite).transform), ("groundLayer", (LayerMask)(1 << GroundLayer)));
            Set(alien.AddComponent<AlienHealth>(), ("health", 1), ("points", 1), ("drops", drops));
        }
        Pickup("Ammunition", 0.6f, 0.15f);
        Pickup("Heart", 5.6f, 0.15f);
        Box(Make("Spikes", 2, 0.05f, null, "Spikes"), 0.2f, 0.1f).isTrigger = true;
        Box(Make("Spaceship", 12, 0.25f, null, "Spaceship"), 0.5f, 0.5f).isTrigger = true;
    }

    private static void Space() {
        (GameObject ui, GameObject gameOver, GameObject[] hearts, SceneLoader loader) = Level(true, "The alien mothership is here!", "Shoot it down!");
        GameObject camera = Make("Main Camera", 0, 0, null, "MainCamera");
        camera.transform.localPosition = new Vector3(0, 0, -1.7f);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraMovement>();
        GameObject background = Make("Background", 0, 0);
        background.AddComponent<SpriteRenderer>().bounds.size = new Vector3(1, 2, 0);
        Set(background.AddComponent<Parallax>(), ("cam", camera), ("parallaxEffect", 0.5f));
        GameObject[] assets = { Make("Moon", -5, 0.5f), Make("Asteroids", -5, -0.5f) };
        Set(Make("AssetGenerator", 2.5f, 0, camera).AddComponent<AssetGenerator>(), ("assets", assets));

        GameObject win = Make("Win", 0, 0);
        Button(win, "Menu", loader.LoadMenu);
        win.SetActive(false);

        GameObject player = Make("Player", -1, 0, null, "Player");
        Box(player, 0.3f, 0.2f);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        Set(player.AddComponent<PlayerHealth>(), ("lives", 3), ("gameOver", gameOver), ("hearts", hearts));
        Set(player.AddComponent<PlayerSpaceship>(), ("firePoint", Make("FirePoint", 0.2f, 0, player).transform), ("bullet", Shot("PlayerBullet").AddComponent<PlayerSpaceshipBullet>().gameObject));

        GameObject alien = Make("Alien", 1, 0, null, "Alien");
        Box(alien, 0.5f, 1);
        alien.AddComponent<Rigidbody2D>();
        alien.AddComponent<Animator>();
        GameObject[] alienHearts = { Make("AlienLife", 0, 0, ui), Make("AlienLife", 0, 0, ui), Make("AlienLife", 0, 0, ui) };
        Set(alien.AddComponent<AlienHealth>(), ("health", 3), ("points", 5), ("win", win), ("hearts", alienHearts));
        Set(alien.AddComponent<AlienSpaceship>(), ("firePoint", Make("FirePoint", -0.35f, 0, alien).transform), ("bullet", Shot("AlienBullet").AddComponent<AlienSpaceshipBullet>().gameObject));
    }

    /// <summary>
    /// Shared by both levels: the dialogue panel starts shown while the UI and game-over panels are
    /// hidden, and Retry reloads Space or Planet according to space; the tuple hands back the parts
    /// each level still wires.
    /// </summary>
    private static (GameObject, GameObject, GameObject[], SceneLoader) Level(bool space, params string[] sentences) {
        new GameObject("GameStatus").AddComponent<GameStatus>();
        SceneLoader loader = new GameObject("SceneLoader").AddComponent<SceneLoader>();
        GameObject dialogue = Make("Dialogue", 0, 0);
        GameObject ui = Make("UI", 0, 0);
        Make("Score", 0, 0, ui).AddComponent<Text>();
        GameObject[] hearts = { Make("Life", 0, 0, ui), Make("Life", 0, 0, ui), Make("Life", 0, 0, ui) };
        GameObject gameOver = Make("GameOver", 0, 0);
        Button(gameOver, "Retry", space ? loader.LoadSpace : loader.LoadPlanet);
        Button(gameOver, "Menu", loader.LoadMenu);
        DialogueManager manager = new GameObject("DialogueManager").AddComponent<DialogueManager>();
        Set(manager, ("dialogueText", Make("Sentence", 0, 0, dialogue).AddComponent<Text>()), ("dialogue", dialogue), ("ui", ui), ("sentences", sentences), ("fixMouse", space));
        Button(dialogue, "Next", manager.DisplayNextSentence);
        // Hiding these last means scripts under them, such as the game-over buttons, first wake
        // when the panel is shown, since building a scene runs without Awake.
        ui.SetActive(false);
        gameOver.SetActive(false);
        return (ui, gameOver, hearts, loader);
    }

    private static GameObject Make(string name, float x, float y, GameObject parent = null, string tag = "Untagged") {
        GameObject made = new GameObject(name) { tag = tag };
        made.transform.parent = parent?.transform;
        // Set after the parent, so x and y are relative to it; a null parent makes a root object
        // at world (x, y).
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    private static BoxCollider Box(GameObject owner, float width, float height) {
        BoxCollider box = owner.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 1);
        return box;
    }

    private static void Ground(float x, float y, float width, float height) {
        GameObject ground = Make("Ground", x, y);
        ground.layer = GroundLayer;
        Box(ground, width, height);
    }

    private static GameObject Pickup(string tag, float x, float y) {
        GameObject pickup = Make(tag, x, y, null, tag);
        Box(pickup, 0.2f, 0.2f).isTrigger = true;
        return pickup;
    }

    private static GameObject Shot(string tag) {
        GameObject shot = Make("Bullet", 0, 0, null, tag);
        Box(shot, 0.05f, 0.05f);
        shot.AddComponent<Rigidbody2D>();
        return Engine.Prefab(shot);
    }

    private static void Button(GameObject panel, string name, Action onClick) {
        Make(name, 0, 0, panel).AddComponent<Button>().onClick = onClick;
    }

    /// <summary>
    /// Writes fields by name as the inspector would, private ones included; a misspelt name, or a
    /// private field declared only in a base class of T, makes GetField return null and SetValue
    /// throw, and a value of another type throws too.
    /// </summary>
    private static T Set<T>(T script, params (string field, object value)[] fields) {
        foreach ((string field, object value) in fields) {
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(script, value);
        }
        return script;
    }
}
