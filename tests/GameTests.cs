using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// The single step after LoadScene lets the load take effect before the test looks for objects,
    /// as a Unity scene loaded this way is ready on the next frame.
    /// </summary>
    static void Load(int scene)
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Engine.Step();
    }
    /// <summary>
    /// Converts seconds to frames at 60 per second, rounding: Wait(0.5f) runs 30 steps and
    /// Wait(1.1f) runs 66.
    /// </summary>
    static void Wait(float seconds) => Engine.Step((int)System.Math.Round(seconds * 60));
    /// <summary>
    /// Pressing and releasing in separate steps keeps the key held for exactly one frame, so the
    /// game sees it go down and then come up.
    /// </summary>
    static void Tap(KeyCode key)
    {
        Engine.Press(key);
        Engine.Step();
        Engine.Release(key);
        Engine.Step();
    }
    /// <summary>
    /// Calls the named button's click handler directly, then steps once so whatever it started is
    /// processed.
    /// </summary>
    static void Click(string button)
    {
        Scenes.Find<Button>(button).onClick();
        Engine.Step();
    }
    /// <summary>
    /// A name counts as shown when Scenes.Find returns a Transform for it; the menu tests compare
    /// these flags for panels that swap.
    /// </summary>
    static bool Shown(string name) => Scenes.Find<Transform>(name) != null;
    static string Text(string name) => Scenes.Find<TMP_Text>(name).text;
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    static GameObject[] Bricks() => GameObject.FindGameObjectsWithTag("Brique");
    static Rigidbody2D Ball() => Find<BalleManager>().GetComponent<Rigidbody2D>();
    static void Near(float expected, float actual, float tolerance = 0.01f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);
    /// <summary>
    /// Row counts 0.75-unit steps down from the given top row's y, and Column counts 1.6-unit steps
    /// right from x = -4.5; a brick at (1.9, 3) with top 4.5 is row (4.5 - 3) / 0.75 = 2 and column
    /// (1.9 + 4.5) / 1.6 = 4, the brick the hit tests aim at.
    /// </summary>
    static int Row(GameObject g, float top) => (int)System.Math.Round((top - g.transform.position.y) / 0.75f);
    static int Column(GameObject g) => (int)System.Math.Round((g.transform.position.x + 4.5f) / 1.6f);

    /// <summary>Sets the launched ball moving at this velocity from there and steps until it bounces.</summary>
    static void Throw(float x, float y, float velocityY)
    {
        Ball().position = new Vector2(x, y);
        Ball().velocity = new Vector2(0, velocityY);
        // The product of the two vertical speeds stops being positive once the ball's vertical
        // velocity changes sign or reaches zero; if nothing is hit, the loop gives up after 30
        // steps, half a second.
        for (int i = 0; i < 30 && Ball().velocity.y * velocityY > 0; i++) Engine.Step();
    }

    [Fact]
    public void MenuSwapsPanelsStartsTheGameAndQuits()
    {
        Load(0);
        Click("Options");
        Assert.Equal((false, true, true), (Shown("Main"), Shown("Options panel"), Shown("Return")));
        Click("Return");
        Assert.Equal((true, false, false), (Shown("Main"), Shown("Options panel"), Shown("Return")));
        // Quit only sets the engine's quit flag, so the menu is loaded again from scratch before
        // Start is checked.
        Click("Quit");
        Assert.True(Engine.quit);
        Load(0);
        Click("Start");
        Assert.NotNull(Find<Game>());
    }

    [Fact]
    public void VolumeSlidersSetTheMixerAndSaveAndLoadThroughPlayerPrefs()
    {
        Load(0);
        var mixer = Find<Menu_Manager>().audioMixer;
        Click("Options");
        Scenes.Find<Slider>("SFX").value = 5;
        // Load replaces the unsaved 5 on the SFX slider with 0.
        Click("Load");
        Assert.Equal(0, Scenes.Find<Slider>("SFX").value);
        Scenes.Find<Slider>("Music").value = -20;
        Scenes.Find<Slider>("SFX").value = -5;
        Click("Save");
        // Moving the slider after Save changes the mixer at once, so MusicVolume reads 0 until
        // Load restores the saved -20 to both the mixer and the slider.
        Scenes.Find<Slider>("Music").value = 0;
        mixer.GetFloat("MusicVolume", out float music);
        Assert.Equal(0, music);
        Click("Load");
        mixer.GetFloat("MusicVolume", out music);
        mixer.GetFloat("SFXVolume", out float sfx);
        Assert.Equal((-20f, -5f, -20f), (music, sfx, Scenes.Find<Slider>("Music").value));
    }

    [Fact]
    public void PadMovesAtSpeedAndStopsAtTheBoundary()
    {
        Load(1);
        var pad = Find<PlayerMouvement>().transform;
        Engine.Press(KeyCode.RightArrow);
        Wait(0.5f);
        // Half a second at speed 5 from x = 0 gives about 2.5; the 0.11 tolerance covers one frame
        // either way (5 / 60 is about 0.083).
        Near(2.5f, pad.position.x, 0.11f);
        Wait(2);
        Engine.Release(KeyCode.RightArrow);
        // Two more seconds would carry the pad to about 12.5, so it ends pinned at the boundary
        // 7.11, and single taps of D or RightArrow must not push it past that.
        Tap(KeyCode.D);
        Tap(KeyCode.RightArrow);
        Near(7.11f, pad.position.x);
        Engine.Press(KeyCode.LeftArrow);
        Wait(0.5f);
        Engine.Release(KeyCode.LeftArrow);
        // Half a second left moves it 2.5 to 4.61; the further half second after release checks
        // that it stops instead of drifting.
        Wait(0.5f);
        Near(4.61f, pad.position.x, 0.11f);
    }

    [Fact]
    public void BallFollowsThePadThenLaunchesUpwardAtLaunchSpeed()
    {
        Load(1);
        var ball = Find<BalleManager>().transform;
        Engine.Press(KeyCode.LeftArrow);
        Wait(0.5f);
        var pad = Find<PlayerMouvement>().transform.position;
        // Before launch the ball rides 0.8 above the pad, checked here after the pad has moved
        // left.
        Assert.Equal((pad.x, pad.y + 0.8f), (ball.position.x, ball.position.y));
        Tap(KeyCode.Space);
        Wait(0.5f);
        Near(5, Ball().velocity.magnitude);
        Assert.True(Ball().velocity.y > 0);
    }

    [Fact]
    public void PadHitAngleFollowsTheImpactAndFlatPathsGetTheMinimumVerticalSpeed()
    {
        Load(1);
        Tap(KeyCode.Space);
        var pad = Find<PlayerMouvement>().gameObject;
        // Dropping the ball onto the pad 0.5 right of where the pad starts must send it along
        // (0.5, 1.1) scaled to speed 5, about (2.07, 4.55), compared exactly.
        Throw(0.5f, -3.6f, -5);
        var expected = new Vector2(0.5f, 1.1f).normalized * 5;
        Assert.Equal((expected.x, expected.y), (Ball().velocity.x, Ball().velocity.y));
        // Three frames after the hit the pad is knocked off y = -4 and tinted away from white;
        // half a second later it is back in place.
        Engine.Step(3);
        Assert.NotEqual(-4f, pad.transform.position.y);
        Assert.NotEqual(Color.white, pad.GetComponent<SpriteRenderer>().color);
        Wait(0.5f);
        Near(-4, pad.transform.position.y, 0.001f);

        Ball().position = Vector2.zero;
        // A purely horizontal path at speed 5 must gain a vertical speed of 2 within three frames.
        Ball().velocity = new Vector2(-5, 0);
        Engine.Step(3);
        Near(2, Ball().velocity.y);
    }

    [Fact]
    public void FallCostsALifeAndBlinksThePadTopExitCostsNoneLastLifeEndsTheGame()
    {
        Load(1);
        var game = Find<Game>();
        var pad = game.Player;
        Tap(KeyCode.Space);
        // y = -7.6 lies below the play area: one step costs a life (5 to 4) and hides the pad, and
        // a second later the pad returns with the ball back at -3.2, 0.8 above the pad at -4.
        Ball().position = new Vector2(0, -7.6f);
        Engine.Step();
        Assert.Equal((4, false), (game.lives, pad.activeInHierarchy));
        Wait(1);
        Assert.Equal((true, -3.2f, "LIFE: 4"), (pad.activeInHierarchy, Ball().position.y, Text("LIFE")));

        Tap(KeyCode.Space);
        // No pickups: the flight spans the first spawn.
        Object.Destroy(Find<PowerUpManager>().gameObject);
        Wait(1.1f);
        Assert.True(Ball().position.y > 0);
        // Leaving through the top at y = 10.5 puts the ball back on the pad without costing a
        // life.
        Ball().position = new Vector2(0, 10.5f);
        Engine.Step(2);
        Assert.Equal((4, -3.2f), (game.lives, Ball().position.y));

        // With one life left, a fall ends the game, shows Game Over and Retry, and destroys both
        // the pad and the ball.
        game.lives = 1;
        Tap(KeyCode.Space);
        Ball().position = new Vector2(0, -7.6f);
        Engine.Step();
        Assert.True(Shown("Game Over") && Shown("Retry"));
        Assert.True(game.Player == null && game.ball == null);
    }

    [Fact]
    public void LevelsLayTheirRowsAndCellsAndEachClearedLevelBringsTheNextThenTheWin()
    {
        Load(1);
        var manager = Find<BriqueManager>();
        // Maps each level to the brick-type index of each row counted from the top, so level 2's
        // row 0 uses types[3]; level 3's rows are counted from y = 3.5 instead of 4.5.
        var rows = new Dictionary<int, int[]> { [1] = new[] { 2, 1, 0 }, [2] = new[] { 3, 2, 1, 1, 0 }, [3] = new[] { 3, 2, 1 } };
        for (int level = 1; level <= 3; level++)
        {
            // Levels 1 to 3 hold 27, 45 and 22 bricks, each on the 1.6-unit column grid with the
            // life and colour of its row's type.
            Assert.Equal((level, level == 2 ? 45 : level == 1 ? 27 : 22), (manager.lvlNumber, Bricks().Length));
            foreach (var brick in Bricks())
            {
                var type = manager.briqueConfiguration.types[rows[level][Row(brick, level == 3 ? 3.5f : 4.5f)]];
                Near(-4.5f + Column(brick) * 1.6f, brick.transform.position.x);
                Assert.Equal((type.Life, type.color), (brick.GetComponent<BriqueVie>().brickvie, brick.GetComponent<SpriteRenderer>().color));
            }
            // Destroying every brick and waiting 1.1 seconds brings the next level, and after the
            // third, the win screen.
            foreach (var brick in Bricks()) Object.Destroy(brick);
            Wait(1.1f);
        }
        // Indestructible cells outlive the destroy loop because Bricks() does not return them, so
        // they are found by name and must sit at exactly these (row, column) pairs of level 3.
        var cells = Engine.objects.Where(g => g.name.StartsWith("Indestructible")).Select(g => (Row(g, 3.5f), Column(g)));
        Assert.Equal(new[] { (1, 2), (1, 6), (2, 1), (2, 4), (2, 7) }, cells.OrderBy(c => c));
        Assert.True(Shown("Win") && Shown("Retry") && Shown("Main Menu"));
    }

    [Fact]
    public void HitTakesALifeAndPunchesThenTheLastHitShrinksScoresAndRemoves()
    {
        Load(1);
        Tap(KeyCode.Space);
        var brick = Bricks().First(b => Row(b, 4.5f) == 2 && Column(b) == 4);
        // With its life set to 2, the first hit leaves 1 and punches the brick off y = 3; within
        // 0.4 seconds it settles back.
        brick.GetComponent<BriqueVie>().brickvie = 2;
        Throw(1.9f, 2.4f, 5);
        Assert.Equal(1, brick.GetComponent<BriqueVie>().brickvie);
        Assert.NotEqual(3f, brick.transform.position.y);
        Wait(0.4f);
        Near(3, brick.transform.position.y, 0.001f);
        // The second hit starts the shrink, but the score stays 0 until the brick is removed a
        // second later, leaving 26 of the 27 bricks and adding 10 points.
        Throw(1.9f, 2.4f, 5);
        Assert.True(brick.transform.localScale.x < 1);
        Assert.Equal("Score: 0", Text("Score"));
        Wait(1);
        Assert.Equal((true, 26, "Score: 10"), (brick == null, Bricks().Length, Text("Score")));
    }

    [Fact]
    public void HighScoreFollowsTheScoreAndOutlivesTheScene()
    {
        Load(1);
        // The high score follows the score and is saved under highScore; reloading the scene
        // resets the score but shows the high score again.
        Find<Game>().AddScore(40);
        Engine.Step();
        Assert.Equal(("Score: 40", "High Score: 40", 40), (Text("Score"), Text("High Score"), PlayerPrefs.GetInt("highScore")));
        SceneManager.LoadScene(1);
        Engine.Step(2);
        Assert.Equal(("Score: 0", "High Score: 40"), (Text("Score"), Text("High Score")));
    }

    [Fact]
    public void EscapePausesRefusesLaunchAndResumes()
    {
        Load(1);
        // Escape sets timeScale to 0 and shows the Pause panel; Space then leaves the ball still,
        // and a second Escape undoes both.
        Tap(KeyCode.Escape);
        Assert.Equal((true, true, 0f), (Find<Game>().isPaused, Shown("Pause"), Time.timeScale));
        Tap(KeyCode.Space);
        Assert.Equal(Vector2.zero, Ball().velocity);
        Tap(KeyCode.Escape);
        Assert.Equal((false, false, 1f), (Find<Game>().isPaused, Shown("Pause"), Time.timeScale));
    }

    [Fact]
    public void EndScreensRetryGoToTheMenuAndQuit()
    {
        Load(1);
        Find<Game>().lives = 1;
        Tap(KeyCode.Space);
        Ball().position = new Vector2(0, -7.6f);
        Engine.Step();
        // The brick destroyed after Game Over shows that Retry rebuilds a full level of 27 bricks
        // with 5 lives; the extra step gives the reloaded scene its first frame.
        Object.Destroy(Bricks()[0]);
        Click("Retry");
        Engine.Step();
        Assert.Equal((5, 27, false), (Find<Game>().lives, Bricks().Length, Shown("Game Over")));
        // Win followed by Main Menu must load the menu with timeScale back at 1; on the game-over
        // screen, Quit sets the quit flag.
        Find<Game>().Win();
        Click("Main Menu");
        Assert.Equal((true, 1f), (Find<Menu_Manager>() != null, Time.timeScale));
        Load(1);
        Find<Game>().GameOver();
        Click("Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void PickupsSpawnOnTimeAndTheBallAppliesEachForItsDuration()
    {
        Load(1);
        var manager = Find<PowerUpManager>();
        // The pad takes the ball past x = 6, out of reach of the spawned pickups.
        Engine.Press(KeyCode.RightArrow);
        var firstSeen = new Dictionary<bonus, int>();
        // Records the first frame each pickup is seen: 120 and 420 mean a spawn at 2 seconds and
        // another 5 seconds later.
        for (int frame = 1; frame <= 430; frame++)
        {
            Engine.Step();
            foreach (var pickup in Engine.objects.Select(g => g.GetComponent<bonus>()).Where(b => b != null)) firstSeen.TryAdd(pickup, frame);
        }
        Assert.Equal(new[] { 120, 420 }, firstSeen.Values);
        // Spawned pickups stay within |x| <= 6 and at or below y = 3.
        Assert.All(firstSeen.Keys, p => Assert.True(Mathf.Abs(p.transform.position.x) <= 6 && p.transform.position.y <= 3));
        Object.Destroy(manager.gameObject);
        foreach (var pickup in firstSeen.Keys) Object.Destroy(pickup.gameObject);

        var pad = Find<PlayerMouvement>();
        var balle = Find<BalleManager>();
        var game = Find<Game>();
        // This pickup sits on the pad and must survive every batch, so touching the pad alone does
        // not collect it.
        var untouched = Object.Instantiate(manager.powerUpPrefabs[(int)bonus.PowerUpType.ExtraLife], pad.transform.position, Quaternion.identity);
        for (int batch = 0; batch < 2; batch++)
        {
            foreach (var prefab in manager.powerUpPrefabs) Object.Instantiate(prefab, balle.transform.position, Quaternion.identity);
            Engine.Step(2);
            Assert.True(untouched != null);
            Wait(3);
        }
        // Each batch lays every pickup on the ball. After the second batch, speed 10, pad scale 2,
        // ball scale 2 and launch speed 7.5 show that repeats do not stack, while the two extra
        // lives give 5 + 2 = 7.
        Assert.Equal((10f, 2f, 7, 2f, 7.5f), (pad.speed, pad.transform.localScale.x, game.lives, balle.transform.localScale.x, balle.launchSpeed));
        Wait(2.1f);
        // 5.1 seconds after the second batch, everything but the lives is back to its base value.
        Assert.Equal((5f, 1f, 7, 1f, 5f), (pad.speed, pad.transform.localScale.x, game.lives, balle.transform.localScale.x, balle.launchSpeed));
    }

    [Fact]
    public void DeathZoneDestroysWhatEntersIt()
    {
        Load(1);
        // (3, -8.3) lies inside the death zone, which must destroy the pickup within half a
        // second.
        var pickup = Object.Instantiate(Find<PowerUpManager>().powerUpPrefabs[0], new Vector3(3, -8.3f, 0), Quaternion.identity);
        Wait(0.5f);
        Assert.True(pickup == null);
    }

    [Fact]
    public void MusicStartsThenLaunchAndDestroyedBrickPlayTheirClips()
    {
        Load(1);
        Tap(KeyCode.Space);
        Throw(1.9f, 2.4f, 5);
        // Engine.played lists clip names in play order: music on load, shoot on launch, brick when
        // the thrown ball hits the brick.
        Assert.Equal(new[] { "music", "shoot", "brick" }, Engine.played);
    }

    [Fact]
    public void DropdownSampleShowsBothIndicesOrAnError()
    {
        Load(2);
        // With both dropdowns at their starting values the button writes the error; after choosing
        // 1 and 2 it writes both indices.
        Click("Button");
        Assert.Equal("Error: Please make a selection", Text("Text"));
        Scenes.Find<TMP_Dropdown>("Dropdown").value = 1;
        Scenes.Find<TMP_Dropdown>("Dropdown with placeholder").value = 2;
        Click("Button");
        Assert.Equal("Selected values:\n1 - 2", Text("Text"));
    }
}
