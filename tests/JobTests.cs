/*
 * End-to-end tests drive the game through the stub engine, one scenario per test. Each test object
 * gets a fresh temporary data folder, and its constructor restarts the engine there without
 * loading a scene. A test then calls Start with a scene name, sends host commands through
 * Program.Command and reads the resulting scene objects through small lookup helpers. Calling
 * Start again simulates a new launch on the same saved data, which is how settings and score
 * tables are checked across runs. All tests share static engine, input and preference state, which
 * is why parallel test runs are switched off.
 */
using System;
using System.IO;
using System.Linq;
using Belranix.SceneLoader;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh on its own data folder, with the example's scenes.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Each test instance gets its own folder, so the prefs file and SaveData.dat of one test never
    /// reach another; Dispose deletes the folder with all its contents.
    /// </summary>
    protected readonly string data = Directory.CreateTempSubdirectory("slide-test").FullName;

    protected GameTest()
    {
        // Start(null) only resets the engine and registers scenes. This lets a test write prefs or
        // save files before its own Start loads a scene that reads them.
        Start(null);
    }

    public void Dispose()
    {
        Directory.Delete(data, true);
    }

    /// <summary>A new start of the program on the same saved data.</summary>
    protected void Start(string scene)
    {
        Engine.Reset();
        // Every Start points at the same folder, so a later Start reads what the earlier run
        // saved.
        Application.persistentDataPath = data;
        // A fixed seed makes random biome and coin choices repeat on every run, which the count
        // assertions rely on.
        UnityEngine.Random.InitState(7);
        Scenes.Register();
        if (scene != null)
        {
            Engine.Load(scene);
        }
    }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Command(command);
        }
    }

    /// <summary>
    /// Find throws if no object carries a T, because it uses First. Named gives null when no object
    /// has that name.
    /// </summary>
    protected static T Find<T>() => Engine.Objects.Select(g => g.GetComponent<T>()).First(c => c != null);
    protected static GameObject Named(string name) => Engine.Objects.FirstOrDefault(g => g.name == name);
    protected static bool Played(string clip) => AudioSource.playedOneShots.Any(c => c.name == clip);
    protected static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Counts heart objects that are shown, which can differ from the player's Health value.
    /// </summary>
    protected static int Hearts => SlidingPlayer.player.HPController.hearts.Count(h => h.activeSelf);
    protected static Transform[] Children(GameObject g) => Enumerable.Range(0, g.transform.childCount).Select(g.transform.GetChild).ToArray();

    /// <summary>A copy of one of the game scene's slide pieces, placed along the player's way.</summary>
    protected static GameObject Place(string piece, float ahead)
    {
        // The search covers the parts of every biome and takes the first part with the given name;
        // an unknown name throws. The copy is placed ahead of the player's x at height 0.
        GameObject prefab = InfiniteSlide.slide.Biomes.SelectMany(b => b.parts).First(p => p.part.name == piece).part;
        return UnityEngine.Object.Instantiate(prefab, new Vector3(SlidingPlayer.player.transform.position.x + ahead, 0, 0), Quaternion.identity);
    }
}

public class JobTests : GameTest
{
    [Fact]
    public void IntroVideoEndLoadsTheMenuAtTheFirstLaunchVolume()
    {
        Start("Intro");
        Assert.Equal(0.7f, AudioListener.volume);
        // The failsafe test in RuleTests still sees the Intro scene at 3.2 s, so reaching the menu
        // by 3.1 s here comes from the video ending.
        Engine.Run(3.1f);
        Assert.Equal("MainMenu", Scene);
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Assert.NotNull(Find<lockScreenRotation>());
    }

    [Fact]
    public void MenuOpensPanelsAfterTheDelayAndATapClosesThem()
    {
        Start("MainMenu");
        Engine.Frame();
        Assert.True(AudioManager.controller.mainMenu.isPlaying);
        Do("click Credits");
        Assert.True(Played("Click"));
        // Clicking hides the main menu at once, but the Credits panel only appears after the 0.5 s
        // delay.
        Assert.False(Named("Main Menu").activeSelf);
        Engine.Run(0.5f);
        Assert.True(Named("Credits").activeSelf);
        Assert.Equal("OpenCreditsMenu", Find<HUDController>().GetComponent<Animator>().state);
        // Stopping the audio first means the check two steps later shows that the tap itself
        // restarted the menu music.
        AudioManager.controller.StopAllAudio();
        Do("tap");
        Assert.False(Named("Credits").activeSelf);
        Assert.True(AudioManager.controller.mainMenu.isPlaying);
        Assert.True(Find<RawImage>().uvRect.x < 0);
        // After two more seconds the logo is hidden, and the Back click shows it again.
        Engine.Run(2);
        Assert.False(Named("Logo").activeSelf);
        Do("click Back");
        Assert.True(Named("Logo").activeSelf);
    }

    [Fact]
    public void SoundSettingsShowSaveMuteAndLastToTheNextStart()
    {
        Start("MainMenu");
        Assert.Equal(0.7f, AudioListener.volume);
        Start("Intro");
        // The 3.5 s wait lets the intro hand over to the menu before Sound is clicked.
        Do("wait 3.5", "click Sound", "wait 1");
        Assert.Equal(0.7f, Find<SoundLevel>().soundSlider.value);
        Do("click Volume 0.4");
        // A new launch shows the volume picked in the previous run, 0.4, both on the slider and on
        // the listener.
        Start("Intro");
        Do("wait 3.5", "click Sound", "wait 1");
        Assert.Equal(0.4f, Find<SoundLevel>().soundSlider.value);
        Assert.Equal(0.4f, AudioListener.volume);
        Do("click SoundOff");
        Assert.Equal(0f, AudioListener.volume);
        // Mute survives a restart. Turning sound back on restores the saved 0.4 rather than the
        // first-launch 0.7.
        Start("MainMenu");
        Assert.False(Find<SoundLevel>().soundSlider.interactable);
        Assert.Equal(0f, AudioListener.volume);
        Do("click SoundOn");
        Assert.True(Find<SoundLevel>().soundSlider.interactable);
        Assert.Equal(0.4f, AudioListener.volume);
    }

    [Fact]
    public void OptionsSetTheQualityAndPauseStopsTimeAndThePlayer()
    {
        Start("Game");
        Do("wait 1", "click Quality 3", "click Pause");
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Transform camera = Named("Camera").transform;
        float x = camera.position.x;
        Do("wait 1");
        Assert.Equal(x, camera.position.x);
        Do("click Resume", "wait 1");
        // While paused the camera does not move; after Resume it covers more than 5 units in one
        // second.
        Assert.True(camera.position.x > x + 5);
    }

    [Fact]
    public void TableIsWrittenOnTheFirstStartAndShowsFiveRowsBestFirst()
    {
        Start("MainMenu");
        // On a first start the saved table holds five default rows, kept in ascending order with
        // initials AAA.
        Assert.Equal(new[] { 20, 40, 60, 80, 100 }, SimpleSaveLoad.controller.savedScores.Select(s => s.score));
        Assert.Contains("\"AAA\"", File.ReadAllText(Path.Combine(data, "SaveData.dat")));
        Do("click Scores", "wait 1");
        Transform[] rows = Children(Named("High Scores"));
        Assert.Equal(new[] { "1st", "2nd", "3rd", "4th", "5th" }, rows.Select(r => r.GetComponent<Text>().text));
        // The menu shows the same rows best first, so 100 is on the row labelled 1st.
        Assert.Equal(new[] { "100", "80", "60", "40", "20" }, rows.Select(r => r.GetComponent<ScoreRowController>().ScoreField.text));
        Do("tap");
        Assert.Empty(Children(Named("High Scores")));
    }

    [Fact]
    public void RunPlaysTheCountdownBuildsBiomesSpeedsUpAndRemovesOldSections()
    {
        Start("Game");
        Engine.Frame();
        // SetIFrame is called before the two 60 s runs; the same call comes before the other long
        // runs in these tests.
        SlidingPlayer.player.SetIFrame();
        Assert.True(Played("Countdown"));
        Assert.False(AudioManager.controller.inGame.isPlaying);
        GameObject first = Named("Meadow 0");
        Engine.Run(3.1f);
        Assert.True(AudioManager.controller.inGame.isPlaying);
        Assert.True(Named("Hills A").transform.localPosition.x < 0);
        Assert.True(Named("Sky").GetComponent<MeshRenderer>().material.mainTextureOffset.x > 0);
        Engine.Run(60);
        Assert.True(InfiniteSlide.slide.level > 5);
        Assert.True(SlidingPlayer.player.movespeed > 7);
        // == is used instead of Assert.Null so the Unity-style null test for destroyed objects
        // applies; the first section survives 60 s and is gone after 120 s.
        Assert.True(first != null);
        Engine.Run(60);
        Assert.True(first == null);
    }

    [Fact]
    public void TapJumpsHoldingLiftsHigherAndLandingSnapsBack()
    {
        Start("Game");
        Engine.Run(2);
        SlidingPlayer player = SlidingPlayer.player;
        player.SetIFrame();
        // Peak records the highest local y over 120 frames after the command, so it also covers
        // the landing.
        float Peak(string command)
        {
            float peak = 0;
            Do(command);
            for (int i = 0; i < 120; i++)
            {
                Engine.Frame();
                peak = Math.Max(peak, player.transform.localPosition.y);
            }
            return peak;
        }
        float tapped = Peak("tap");
        Assert.True(tapped > 3);
        Assert.True(Played("Jump"));
        Assert.Equal("Jump", player.GetComponent<Animator>().state);
        Assert.Equal(1, player.jumpDust.emitted);
        Assert.True(player.grounded);
        // After landing, the height is back at 1.95 to three decimals.
        Assert.Equal(1.95f, player.transform.localPosition.y, 3);
        Assert.True(Peak("hold 0.3") > tapped + 0.5f);
    }

    [Fact]
    public void CoinsScoreAndTheBestFollowsTheScoreWithNoSavedScores()
    {
        Start("Game");
        // With no saved scores, the best-score text is expected to follow the current score.
        SimpleSaveLoad.controller.savedScores.Clear();
        Engine.Frame();
        SlidingPlayer.player.SetIFrame();
        Engine.Run(20);
        GameController game = GameController.controller;
        Assert.True(game.currentScore > 0);
        Assert.Equal("" + game.currentScore, game.currentScoreText.text);
        Assert.Equal("" + game.currentScore, game.highScoreText.text);
    }

    [Fact]
    public void DamageFieldHitsOnceAndTheLastHitEndsInTheGameOverTable()
    {
        Start("Game");
        Engine.Run(1);
        SlidingPlayer player = SlidingPlayer.player;
        // A speed of 0 keeps the player still, so only the spikes placed at offset 0 hit. The bird
        // is placed 300 ahead and its child at index 1 is kept for the later checks.
        player.movespeed = 0;
        GameObject flyer = Children(Place("Bird", 300))[1].gameObject;
        Place("Spikes", 0);
        Engine.Run(0.1f);
        Assert.Equal(2, player.Health);
        Assert.Equal(2, Hearts);
        Assert.Equal("Hurt", player.GetComponent<Animator>().state);
        Assert.True(Played("Hit"));
        Assert.False(Find<DamageField>().enabled);
        player.DoDamage(1);
        // A second hit right after the first leaves Health at 2, because the damage field is off
        // and the hit is ignored.
        Assert.Equal(2, player.Health);
        Engine.Run(0.5f);
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        float rising = body.velocity.y;
        player.DoDamage(1);
        Assert.Equal(1, player.Health);
        // Half a second later a hit counts again and adds 8 to the upward velocity.
        Assert.Equal(rising + 8, body.velocity.y, 3);
        Engine.Run(0.5f);
        player.DoDamage(1);
        Assert.Equal("Death", player.GetComponent<Animator>().state);
        Assert.True(AudioManager.controller.DeathSound.isPlaying);
        Assert.Equal(0, flyer.GetComponent<AudioSource>().volume);
        Assert.False(Named("Game Over").activeSelf);
        // The game-over table appears only once 1.6 s have passed after death, while the flyer is
        // already silent.
        Engine.Run(1.6f);
        Assert.True(Named("Game Over").activeSelf);
        Assert.True(AudioManager.controller.HighScore.isPlaying);
        Assert.Equal(0, flyer.GetComponent<Animator>().speed);
    }

    [Fact]
    public void BeatenRowTakesTypedInitialsAndTheMenuTableShowsThemNextStart()
    {
        Start("Game");
        Engine.Run(1);
        // Worked example: 70 against the defaults 20, 40, 60, 80 and 100 pushes out 20. Best first
        // the table becomes 100, 80, 70, 60, 40, so 70 lands on the third row, which the later
        // check reads as index 2.
        GameController.controller.currentScore = 70;
        SlidingPlayer.player.Die();
        Engine.Run(1.6f);
        ScoreRowController entry = Children(Named("Table")).Select(r => r.GetComponent<ScoreRowController>()).Single(r => r.InitialInputField.enabled);
        Assert.Equal("-Tap Here-", entry.InitialsField.text);
        Assert.Equal("70", entry.ScoreField.text);
        Assert.Equal(Color.yellow, entry.ScoreField.color);
        // Typed lowercase initials are shown uppercased, and the row is written to SaveData.dat
        // right away.
        Do("type abc");
        Assert.Equal("ABC", entry.InitialInputField.text);
        Assert.Contains("{\"Initials\":\"ABC\",\"score\":70}", File.ReadAllText(Path.Combine(data, "SaveData.dat")));
        Start("MainMenu");
        Do("click Scores", "wait 1");
        ScoreRowController third = Children(Named("High Scores"))[2].GetComponent<ScoreRowController>();
        Assert.Equal(("70", "ABC"), (third.ScoreField.text, third.InitialsField.text));
        Assert.DoesNotContain(SimpleSaveLoad.controller.savedScores, s => s.score == 20);
    }

    [Fact]
    public void ScenesChangeAndCarryTheSaveDataAndTheNewestAudioManager()
    {
        Start("MainMenu");
        SimpleSaveLoad save = SimpleSaveLoad.controller;
        AudioManager menuAudio = AudioManager.controller;
        Do("click Play", "wait 4");
        Assert.Equal("Game", Scene);
        // The save controller is the same object after the scene change, while the menu's
        // AudioManager is replaced by the game scene's one.
        Assert.Same(save, SimpleSaveLoad.controller);
        Assert.True(menuAudio == null && AudioManager.controller != null);
        GameController.controller.OnGotCoin(5);
        Do("click Restart");
        Assert.Equal("Game", Scene);
        // Restart reloads the Game scene, so the five coin points gained before it are gone.
        Assert.Equal(0, GameController.controller.currentScore);
        // A throwaway scene: a walker collider starts at x 5, away from the trigger gate at the
        // origin. Moving it onto the gate is expected to load MainMenu through the scene loader.
        Engine.Register("Gate", () =>
        {
            new GameObject("Loader").AddComponent<bl_SceneLoader>();
            GameObject gate = new GameObject("Gate");
            gate.AddComponent<BoxCollider>().isTrigger = true;
            gate.AddComponent<bl_TriggerLoad>().SceneName = "MainMenu";
            new GameObject("Walker").AddComponent<BoxCollider>().transform.position = new Vector3(5, 0, 0);
        });
        Engine.Load("Gate");
        Engine.Run(0.1f);
        Assert.Equal("Gate", Scene);
        Named("Walker").transform.position = Vector3.zero;
        Engine.Run(0.1f);
        Assert.Equal("MainMenu", Scene);
    }
}
