/*
 * Registers one builder per scene index with the engine; each builder creates the objects, adds
 * components and wires inspector fields and UI callbacks by hand. Make, Button, Text and Body
 * build the recurring shapes, and bodies marked as prefabs leave the live object list so only
 * their clones take part. Inspector writes private serialized fields by reflection. Find and
 * Screen read the live objects, so the host can act on a control by name and print what is
 * visible.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Builds the three scenes in plain code, as loading their scene files would: objects and
/// inspector fields only. The stand-in wakes them once a builder returns.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // The key is the index SceneManager.LoadScene receives; an index with no entry fails when
        // the engine looks it up.
        Engine.scenes[0] = Menu;
        Engine.scenes[1] = Play;
        Engine.scenes[2] = Dropdowns;
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        // A null parent leaves the object at the root, while a child is found and shown only while
        // its parent is active too.
        g.transform.parent = parent?.transform;
        // This runs before any component is added, so hiding an object here wakes or disables no
        // script.
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// onClick is assigned rather than added to, so each button runs only the one action given,
    /// which the host's click command invokes.
    /// </summary>
    static GameObject Button(string name, System.Action onClick, GameObject parent = null, bool active = true)
    {
        var g = Make(name, parent, active);
        g.AddComponent<Button>().onClick = onClick;
        return g;
    }

    static GameObject Text(string name, string text, bool active = true)
    {
        var g = Make(name, null, active);
        g.AddComponent<TextMeshProUGUI>().text = text;
        return g;
    }

    /// <summary>
    /// Builds a tagged box whose collider size is in world units. With prefab set, the box is taken
    /// off the live list, so it is neither simulated nor listed and is only cloned.
    /// </summary>
    static GameObject Body(string name, string tag, float x, float y, float width, float height, bool prefab = false)
    {
        var g = Make(name);
        g.tag = tag;
        g.transform.position = new Vector3(x, y, 0);
        g.AddComponent<Collider2D>().size = new Vector2(width, height);
        g.AddComponent<SpriteRenderer>();
        return prefab ? Engine.Prefab(g) : g;
    }

    static void Menu()
    {
        var menu = Make("Menu").AddComponent<Menu_Manager>();
        // Only these two parameters are exposed; SetFloat with any other name returns false and
        // changes nothing.
        menu.audioMixer = new AudioMixer("MusicVolume", "SFXVolume");
        menu.Principale = Make("Main");
        Button("Start", menu.StartGame, menu.Principale);
        Button("Options", menu.Options, menu.Principale);
        Button("Quit", menu.Quit, menu.Principale);
        // The panel starts hidden, and its sliders and Save/Load buttons are children, so Find and
        // Screen skip them until it is shown.
        menu.Option = Make("Options panel", null, false);
        menu.musicSlider = Make("Music", menu.Option).AddComponent<Slider>();
        // The slider calls this only when its value actually changes, so setting the same value
        // twice calls it once.
        menu.musicSlider.onValueChanged = menu.OptionsMusic;
        menu.SFXSlider = Make("SFX", menu.Option).AddComponent<Slider>();
        menu.SFXSlider.onValueChanged = menu.OptionsSFX;
        Button("Save", menu.SaveVolume, menu.Option);
        Button("Load", menu.LoadVolume, menu.Option);
        // Return is a hidden root object, not a child of the options panel, so showing the panel
        // does not show it.
        menu.ReturnButton = Button("Return", menu.Return, null, false);
    }

    static void Play()
    {
        // With the default orthographic size 5 and aspect 16/9, the view spans x ±8.89 and y ±5.
        // The side walls' inner faces at ±(9.4 − 0.5) = ±8.9 and the top wall's at 5.5 − 0.5 = 5
        // sit at those edges.
        var camera = Make("Main Camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);

        var game = Make("Game").AddComponent<Game>();
        game.scoreText = Text("Score", "Score: 0").GetComponent<TMP_Text>();
        game.Lives = Text("LIFE", "LIFE: 5").GetComponent<TMP_Text>();
        game.HighScoreText = Text("High Score", "High Score: 0").GetComponent<TMP_Text>();
        // These start inactive, so Screen lists them only after a script activates them.
        game.Text_Gameover = Text("Game Over", "GAME OVER", false);
        game.Text_Win = Text("Win", "YOU WIN", false);
        game.GamePause = Text("Pause", "PAUSE", false);
        game.button_Retry = Button("Retry", game.retry, null, false);
        game.MainMenu = Button("Main Menu", game.returnMainMenu, null, false);
        game.Quit = Button("Quit", game.returnQuit, null, false);

        var pad = Body("Pad", "player", 0, -4, 2, 0.4f);
        // The pad is kinematic, so the physics step neither moves it nor pushes it; it only acts
        // as an obstacle for moving bodies.
        pad.AddComponent<Rigidbody2D>().isKinematic = true;
        pad.AddComponent<PlayerMouvement>().padPlayer = pad;
        game.Player = pad;

        // The ball's bottom at −3.2 − 0.15 = −3.35 sits 0.45 above the pad's top at −4 + 0.2 =
        // −3.8. Gravity scale 0 and zero velocity keep it still until its velocity is set.
        var ball = Body("Ball", "Balle", 0, -3.2f, 0.3f, 0.3f);
        ball.AddComponent<Rigidbody2D>().gravityScale = 0;
        var balle = ball.AddComponent<BalleManager>();
        balle.ball = ball;
        balle.padplayer = pad.transform;
        game.ball = ball;

        // The walls have no Rigidbody2D, so nothing moves them; a moving body that overlaps one is
        // pushed back out and bounced.
        Body("Left wall", "Untagged", -9.4f, 0, 1, 20);
        Body("Right wall", "Untagged", 9.4f, 0, 1, 20);
        Body("Top wall", "Untagged", 0, 5.5f, 20, 1);
        // The zone lies at y −9, well below the view's bottom edge at −5. As a trigger, it sends
        // OnTriggerEnter2D to both sides instead of pushing the ball back.
        var zone = Body("Death zone", "Untagged", 0, -9, 30, 1);
        zone.GetComponent<Collider2D>().isTrigger = true;
        zone.AddComponent<DeathZone>();

        var bricks = Make("Bricks").AddComponent<BriqueManager>();
        bricks.colonnes = 9;
        bricks.briqueConfiguration = new BriqueData { types = new List<BriqueData.BriqueTypes>() };
        // Each tuple holds name, points and life for one brick type; for example, a red brick is
        // worth 50 points and has life 4.
        var kinds = new[] { ("Green", 10, 1), ("Yellow", 20, 2), ("Orange", 30, 3), ("Red", 50, 4) };
        foreach (var (name, points, life) in kinds)
        {
            // Brick prefabs carry the Brique tag that Screen counts, but they are off the live
            // list, so only spawned clones count as bricks left.
            var prefab = Body(name + " brick", "Brique", 0, 0, 1.5f, 0.5f, true);
            prefab.AddComponent<BriqueVie>();
            // Each colour has a random hue, saturation 0.5–1 and brightness 0.7–1, drawn when the
            // scene is built, so colours differ on every load.
            bricks.briqueConfiguration.types.Add(new BriqueData.BriqueTypes { name = name, Points = points, Life = life, prefab = prefab, color = Random.ColorHSV(0f, 1f, 0.5f, 1f, 0.7f, 1f) });
        }
        // This brick is tagged Untagged, so it never counts toward bricks left.
        bricks.briqueIndestructible = Body("Indestructible brick", "Untagged", 0, 0, 1.5f, 0.5f, true);

        var powerUps = Make("Power-ups").AddComponent<PowerUpManager>();
        // Builds one pickup prefab per PowerUpType value, in the order Enum.GetValues returns
        // them.
        powerUps.powerUpPrefabs = System.Enum.GetValues<bonus.PowerUpType>().Select(type =>
        {
            var prefab = Body(type + " pickup", "Untagged", 0, 0, 0.5f, 0.5f, true);
            // As a trigger, a pickup passes through what it touches, and gravity scale 0.05 gives
            // a slow fall of 9.81 × 0.05 ≈ 0.49 units/s².
            prefab.GetComponent<Collider2D>().isTrigger = true;
            prefab.AddComponent<Rigidbody2D>().gravityScale = 0.05f;
            prefab.AddComponent<bonus>().powerUpType = type;
            return prefab;
        }).ToArray();

        var audio = Make("Audio").AddComponent<Audio>();
        // Only the music plays through an AudioSource on this object; the shoot and brick sounds
        // are given as bare clips.
        audio.backgroundMusic = audio.gameObject.AddComponent<AudioSource>();
        // Clip names are what gets printed when a sound plays, such as "[sound] brick".
        audio.backgroundMusic.clip = new AudioClip { name = "music" };
        audio.shootSound = new AudioClip { name = "shoot" };
        audio.brickDestroyedSound = new AudioClip { name = "brick" };
    }

    static void Dropdowns()
    {
        var sample = Make("Dropdown sample").AddComponent<DropdownSample>();
        // The sample's fields are private, so they are set by name. A misspelt name makes GetField
        // return null and SetValue throw a NullReferenceException.
        Inspector(sample, "text", Text("Text", "").GetComponent<TextMeshProUGUI>());
        Inspector(sample, "dropdownWithoutPlaceholder", Make("Dropdown").AddComponent<TMP_Dropdown>());
        var withPlaceholder = Make("Dropdown with placeholder").AddComponent<TMP_Dropdown>();
        // This dropdown starts at −1 instead of the default 0, set before the sample script is
        // woken.
        withPlaceholder.value = -1;
        Inspector(sample, "dropdownWithPlaceholder", withPlaceholder);
        Button("Button", sample.OnButtonClick);
    }

    /// <summary>Sets a [SerializeField] private field, as the inspector does.</summary>
    static void Inspector(object script, string field, object value)
    {
        // This finds only instance, non-public fields declared on the script's own type; a private
        // field of a base class is not found.
        script.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(script, value);
    }

    /// <summary>The component T on the active object of that name, or null.</summary>
    public static T Find<T>(string name) => Engine.objects.Where(g => g.activeInHierarchy && g.name == name)
        .Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

    /// <summary>What is on screen, one line an item.</summary>
    public static IEnumerable<string> Screen()
    {
        // The snapshot excludes inactive objects and children of hidden parents, and the panel
        // check uses the same set. One object can yield several lines.
        var live = Engine.objects.Where(g => g.activeInHierarchy).ToList();
        foreach (var g in live)
        {
            // Line breaks become spaces so that each item stays on one output line.
            if (g.GetComponent<TMP_Text>() is TMP_Text t) yield return $"text {g.name}: {t.text?.Replace("\n", " ")}";
            if (g.GetComponent<Button>() != null) yield return $"button [{g.name}]";
            if (g.GetComponent<Slider>() is Slider s) yield return $"slider {g.name} = {s.value}";
            if (g.GetComponent<TMP_Dropdown>() is TMP_Dropdown d) yield return $"dropdown {g.name} = {d.value}";
            // An object is a panel when any active object is its child. For example, "Main" with
            // Start, Options and Quit prints "panel Main", while the hidden options panel prints
            // nothing.
            if (live.Any(c => c.transform.parent == g.transform)) yield return $"panel {g.name}";
        }
        // These lines appear only while their scripts sit on active objects, so the menu and
        // dropdown scenes print none of them.
        if (Object.FindObjectOfType<BriqueManager>() is BriqueManager bricks)
            yield return $"level {bricks.lvlNumber}, bricks left {GameObject.FindGameObjectsWithTag("Brique").Length}";
        if (Object.FindObjectOfType<PlayerMouvement>() is PlayerMouvement pad)
            yield return $"pad x = {pad.transform.position.x:0.00}";
        if (Object.FindObjectOfType<BalleManager>() is BalleManager balle)
            yield return $"ball at {(Vector2)balle.transform.position}, velocity {balle.GetComponent<Rigidbody2D>().velocity}";
        // Pickups come from the same snapshot, so the prefabs, which are off the object list, are
        // never listed.
        foreach (var pickup in live.Select(g => g.GetComponent<bonus>()).Where(b => b != null))
            yield return $"pickup {pickup.powerUpType} at {(Vector2)pickup.transform.position}";
    }
}
