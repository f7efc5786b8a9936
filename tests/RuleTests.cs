/*
 * Rule-level tests on the same GameTest base check single behaviours of the game one at a time.
 * They cover the intro failsafe, reading a bad save file, how slide pieces move and despawn,
 * editor controls, biome choice by level, speed caps, coin rows, one-ups, hearts and how initials
 * are saved. Several tests set fields such as level or movespeed directly, then run a short span
 * of frames and read back the result.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void FailsafeLoadsTheMenuWhenTheVideoNeverEndsAndALaterLaunchKeepsTheSavedLevel()
    {
        // Prefs written before Start make this launch a later one, so the saved 0.3 is used
        // instead of the first-launch 0.7.
        PlayerPrefs.SetInt("FirstTime", 1);
        PlayerPrefs.SetFloat("VolumeLevel", 0.3f);
        Start("Intro");
        Assert.Equal(0.3f, AudioListener.volume);
        // With the video player off, the video never ends; the menu arrives between 3.2 s and 3.4
        // s, from the failsafe.
        Find<VideoPlayer>().enabled = false;
        Engine.Run(3.2f);
        Assert.Equal("Intro", Scene);
        Engine.Run(0.2f);
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void SavedTableLoadsAndAMalformedFileLeavesItAsItWas()
    {
        File.WriteAllText(Path.Combine(data, "SaveData.dat"), "{\"scores\":[{\"Initials\":\"XYZ\",\"score\":7}]}");
        Start("MainMenu");
        SimpleSaveLoad save = SimpleSaveLoad.controller;
        Assert.Equal("XYZ", save.savedScores.Single().Initials);
        File.WriteAllText(Path.Combine(data, "SaveData.dat"), "{not json");
        // Loading the malformed file keeps the list already in memory instead of clearing it.
        save.Load();
        Assert.Equal("XYZ", save.savedScores.Single().Initials);
        Assert.True(save.IsHighScore(8));
        // A score equal to the stored 7 does not count as a high score, while 8 does.
        Assert.False(save.IsHighScore(7));
    }

    [Fact]
    public void PiecesMoveCleanUpAndFireOnThePlayer()
    {
        Start("Game");
        Engine.Run(1);
        SlidingPlayer.player.SetIFrame();
        Transform rock = Children(Place("Falling Rock", 200))[1];
        Transform bird = Children(Place("Bird", 200))[1];
        GameObject sign = Place("Checkpoint", 2);
        // The 30 degree tilt is expected to be back at zero after one second.
        SlidingPlayer.player.transform.eulerAngles = new Vector3(0, 0, 30);
        Engine.Run(1);
        Assert.Equal(Vector3.zero, SlidingPlayer.player.transform.eulerAngles);
        Assert.True(Children(Children(sign)[1].gameObject)[0].gameObject.activeSelf);
        Assert.Equal("Wave", Children(sign)[1].GetComponent<Animator>().state);
        Assert.True(Played("Chime"));
        // One second after placement the rock's child sits near y 21 and the bird's near x -2.
        // After 14 more seconds the rock is destroyed.
        Assert.Equal(21, rock.localPosition.y, 1);
        Assert.Equal(-2, bird.localPosition.x, 1);
        Engine.Run(14);
        Assert.True(rock == null);
    }

    [Fact]
    public void InTheEditorTheJumpButtonJumpsAndTheAxisSpeedsUp()
    {
        Start("Game");
        // Editor mode is set before any frame runs, so the player reads the Jump button and the
        // Horizontal axis instead of touches.
        Application.isEditor = true;
        Engine.Run(2);
        SlidingPlayer.player.SetIFrame();
        Input.SetAxis("Horizontal", 1);
        Engine.Run(1);
        // With the axis at 1, the camera moves faster than the player's base speed by more than
        // 0.5.
        Assert.True(Named("Camera").GetComponent<Rigidbody2D>().velocity.x > SlidingPlayer.player.movespeed + 0.5f);
        Input.PressButton("Jump");
        Engine.Run(0.2f);
        Assert.False(SlidingPlayer.player.grounded);
        Assert.Equal("Jump", SlidingPlayer.player.GetComponent<Animator>().state);
    }

    [Fact]
    public void BiomesFollowTheLevelRangeAndAFixedSeriesKeepsItsOrder()
    {
        Start("Game");
        Engine.Frame();
        InfiniteSlide slide = InfiniteSlide.slide;
        // Build makes twenty biomes at one level and gives back the sorted, distinct names of the
        // new root objects. This shows which biomes that level allows.
        string[] Build(int level)
        {
            GameObject[] before = Engine.Objects.ToArray();
            for (int i = 0; i < 20; i++)
            {
                slide.level = level;
                slide.GenerateNewSlideBiome(6);
            }
            return Engine.Objects.Except(before).Where(g => g.transform.parent == null).Select(g => g.name).Distinct().OrderBy(n => n).ToArray();
        }
        Assert.Equal(new[] { "Meadow 0" }, Build(2));
        Assert.Equal(new[] { "Caves 0", "Meadow 0" }, Build(4));
        // At level 9 the Gauntlet biome joins; the last check expects every Gauntlet, ignoring its
        // Generator child, to list Flat, Spikes, Flat, Coin Ring, Flat in that order.
        Assert.Equal(new[] { "Gauntlet 0", "Meadow 0" }, Build(9));
        Assert.Contains(Engine.Objects.Where(g => g.name == "Meadow 0"), g => Children(g)[1].name == "Checkpoint");
        Assert.All(Engine.Objects.Where(g => g.name == "Gauntlet 0"), series => Assert.Equal(new[] { "Flat", "Spikes", "Flat", "Coin Ring", "Flat" }, Children(series).Select(t => t.name).Where(n => n != "Generator")));
    }

    [Fact]
    public void GeneratorsSpeedUpToTheCapWhichRisesFromLevelSeven()
    {
        Start("Game");
        Engine.Run(1);
        SlidingPlayer player = SlidingPlayer.player;
        player.SetIFrame();
        // Pass places one generator on the player, runs 0.1 s and returns the new speed.
        float Pass(int level, float speed)
        {
            InfiniteSlide.slide.level = level;
            player.movespeed = speed;
            Object.Instantiate(InfiniteSlide.slide.generator, player.transform.position, Quaternion.identity);
            Engine.Run(0.1f);
            return player.movespeed;
        }
        // At level 3: speed 9 rises by 0.4, but speed 10 stays at 10. At level 7, speed 10 rises
        // to 10.4; at level 8, speed 14 stays at 14.
        Assert.Equal(9.4f, Pass(3, 9), 3);
        Assert.Equal(10f, Pass(3, 10), 3);
        Assert.Equal(10.4f, Pass(7, 10), 3);
        Assert.Equal(14f, Pass(8, 14), 3);
    }

    [Fact]
    public void CoinRollsGrowWithTheLevelAndTheCirclePullsInTheWholeGroup()
    {
        Start("Game");
        Engine.Run(1);
        SlidingPlayer.player.SetIFrame();
        int[] Counts(int level, int groups)
        {
            InfiniteSlide.slide.level = level;
            CoinController[] made = Enumerable.Range(0, groups).Select(i => Children(Place("Coin Line", 500 + 10 * i))[1].GetComponent<CoinController>()).ToArray();
            Engine.Frame();
            return made.Select(c => c.transform.childCount).ToArray();
        }
        Assert.All(Counts(1, 5), n => Assert.Equal(4, n));
        Transform line = Children(Engine.Objects.Last(g => g.name == "Coin Line"))[1];
        Assert.All(Children(line.gameObject), c => Assert.Equal("Silver Coin", c.name));
        // At level 1 each line holds four silver coins one unit apart, centred on the line: -1.5,
        // -0.5, 0.5, 1.5, all at y 0.5.
        Assert.Equal(new[] { -1.5f, -0.5f, 0.5f, 1.5f }, Children(line.gameObject).Select(c => (float)System.Math.Round(c.localPosition.x, 3)));
        Assert.All(Children(line.gameObject), c => Assert.Equal(0.5f, c.localPosition.y, 3));
        int[] high = Counts(40, 20);
        Assert.Contains(8, high);
        Assert.Contains(0, high);
        // At level 40 the expected counts are 0, 4 and 8 only, with both 0 and 8 seen among the
        // twenty lines.
        Assert.DoesNotContain(high, n => n != 0 && n != 4 && n != 8);

        InfiniteSlide.slide.level = 1;
        GameObject circle = Children(Place("Coin Circle", 3))[1].gameObject;
        int score = GameController.controller.currentScore;
        Engine.Run(1);
        Assert.Empty(Children(circle));
        // The circle placed 3 ahead is emptied within a second, and the score rises by at least 8.
        Assert.True(GameController.controller.currentScore >= score + 8);
    }

    [Fact]
    public void The101stCoinGivesAOneUp()
    {
        Start("Game");
        Engine.Run(1);
        SlidingPlayer player = SlidingPlayer.player;
        player.DoDamage(1);
        for (int i = 0; i < 100; i++)
        {
            // After one damage, a hundred coins leave two hearts; the 101st coin gives the one-up
            // and a third heart.
            GameController.controller.OnGotCoin(1);
        }
        Assert.Equal(2, Hearts);
        Assert.False(Played("One Up"));
        GameController.controller.OnGotCoin(1);
        Assert.True(Played("One Up"));
        Assert.Equal(3, player.Health);
        Assert.Equal(3, Hearts);
        Assert.Contains(Children(player.gameObject), t => t.name == "One Up Effect");
    }

    [Fact]
    public void HeartsHideAndShowInOrderAndZeroHidesThemAll()
    {
        Start("Game");
        Engine.Frame();
        HeartDisplayController hearts = SlidingPlayer.player.HPController;
        hearts.TakeDamage(2);
        // TakeDamage(2) hides the first two hearts, and HealDamage(1) shows the first one again.
        // TakeDamage(0) hides every heart.
        Assert.Equal(new[] { false, false, true }, hearts.hearts.Select(h => h.activeSelf));
        hearts.HealDamage(1);
        Assert.Equal(new[] { true, false, true }, hearts.hearts.Select(h => h.activeSelf));
        hearts.TakeDamage(0);
        Assert.Equal(0, Hearts);
    }

    [Fact]
    public void AnEmptyEntrySavesZerosAndAnUntouchedRowSavesAAA()
    {
        Start("Game");
        Engine.Frame();
        GameController.controller.currentScore = 500;
        GameController.controller.SubmitScoreToHighScores("");
        new GameObject("Row").AddComponent<ScoreRowController>().SetNewScoreInitials("-Tap Here-");
        // An empty entry is saved as 000, and the untouched -Tap Here- text as AAA.
        Assert.Equal(new[] { "000", "AAA" }, SimpleSaveLoad.controller.savedScores.Where(s => s.score == 500).Select(s => s.Initials).OrderBy(i => i));
        // The two 500s push out 20 and 40, so five rows stay, in ascending order.
        Assert.Equal(new[] { 60, 80, 100, 500, 500 }, SimpleSaveLoad.controller.savedScores.Select(s => s.score));
    }

    [Fact]
    public void TheGameOverEntryFieldSubmitsItsOwnText()
    {
        Start("Game");
        Engine.Run(1);
        GameController.controller.OnGotCoin(30);
        SlidingPlayer.player.Die();
        Engine.Run(1.6f);
        UnityEngine.UI.InputField entry = Named("Entry").GetComponent<UnityEngine.UI.InputField>();
        Assert.True(entry.enabled);
        Assert.Equal("-TAP HERE-", Named("Entry").GetComponent<UnityEngine.UI.Text>().text);
        entry.text = "xyz";
        // The argument passed to onEndEdit is not used; the saved initials are the field's own
        // text, kept lowercase as xyz.
        entry.onEndEdit.Invoke("ignored");
        Assert.Contains(SimpleSaveLoad.controller.savedScores, s => s.Initials == "xyz" && s.score == 30);
    }
}
