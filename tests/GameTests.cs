/*
 * Checks the game end to end on a GameScene: the start state read from saved prefs, the option,
 * sound and reset buttons, the fall, how rings are spawned and passed, and what a finish or a
 * Danger contact saves. Saved prefs live in one file and several values are static, so the
 * constructor clears them before each test and parallel runs are turned off. Start writes the
 * level prefs before the scene exists and runs one frame, so the scripts' Start reads them.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
    private readonly List<string> passedRings = new List<string>();

    public GameTests() {
        PlayerPrefs.DeleteAll();
        PlayerScoreScript.isSoundClicked = false;
        AudioListener.volume = 1;
    }

    private static GameScene Start(int level = 1, int eachLevelPrefs = 0, int eachTwoLevelCounter = 0) {
        PlayerPrefs.SetInt("CurrentLevel", level);
        PlayerPrefs.SetInt("EachLevelPrefs", eachLevelPrefs);
        PlayerPrefs.SetInt("EachTwoLevelCounter", eachTwoLevelCounter);
        var scene = new GameScene();
        scene.Frame();
        return scene;
    }

    [Theory]
    [InlineData(1, 11)]
    [InlineData(3, 15)]
    [InlineData(30, 156)]
    public void StartReadsTheSavedLevelAndSizesTheRingPool(int level, int ringsPool) {
        var scene = Start(level);
        Assert.Equal(ringsPool - 1, scene.score.currentRingsPool); // the first frame spawns one ring
        // Of the buttons, only OPTIONS is active at start, and the best score comes from the
        // cleared prefs.
        Assert.Equal("OPTIONS | Best: 0 | volume 1", scene.Screen());
    }

    [Fact]
    public void OptionsShowsThenHidesSoundAndReset() {
        var scene = Start();
        scene.score.ButtonOptionsClick();
        Assert.Equal("OPTIONS | SOUND | RESET | Best: 0 | volume 1", scene.Screen());
        scene.score.ButtonOptionsClick();
        Assert.Equal("OPTIONS | Best: 0 | volume 1", scene.Screen());
    }

    [Fact]
    public void SoundMutesThenUnmutes() {
        var scene = Start();
        scene.score.ButtonSoundCLick();
        Assert.Equal(0, AudioListener.volume);
        scene.score.ButtonSoundCLick();
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void ResetStartsOverFromLevelOne() {
        PlayerPrefs.SetFloat("HighScore", 7);
        var scene = Start(5, 1, 2);
        scene.score.ButtonResetCLick();
        Assert.Equal(new[] { 1, 0, 0 }, new[] { "CurrentLevel", "EachLevelPrefs", "EachTwoLevelCounter" }.Select(key => PlayerPrefs.GetInt(key, -1)));
        Assert.Equal(0, PlayerPrefs.GetFloat("HighScore", -1));
        Assert.Equal("OPTIONS | Best: 0 | volume 1", scene.Screen());
    }

    [Fact]
    public void TapStartsTheFallAndShowsTheProgression() {
        var scene = Start();
        scene.cube.SendMessage("OnMouseDown");
        scene.Frame();
        Assert.True(scene.cube.transform.position.y < 0);
        // After the tap the menu and best score are hidden; the texts read score 0 and levels 1
        // and 2, then the full bar follows.
        Assert.Equal("0 | 1 | 2 | bar 1.00 | volume 1", scene.Screen());
    }

    [Fact]
    public void TowerSpawnsStartRingsThenArchesThenFinishRings() {
        var scene = Start(3, 0, 1);
        scene.Play(false, passedRings.Add);
        // Group 1 is start, arch or finish; group 2 is the arch index, or ring for start ring and
        // finish ring.
        var held = passedRings.Select(line => Regex.Match(line, @": (\w+) (\d|ring)").Groups).ToList();
        var expected = new[] { "start", "start" }.Concat(Enumerable.Repeat("arch", 13)).Append("finish");
        Assert.Equal(expected, held.Select(groups => groups[1].Value));
        var arches = held.Where(groups => groups[1].Value == "arch").Select(groups => int.Parse(groups[2].Value)).ToList();
        // Only arches 0 to 2 appear in this tower, and the same index never appears twice in a
        // row.
        Assert.All(arches, index => Assert.InRange(index, 0, 2));
        Assert.All(arches.Zip(arches.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
        // Two spawned rings show a finish ring when the run ends.
        Assert.Equal(2, scene.ringManager.GetComponentsInChildren<RingSegSpawnerScript>().Count(ring => ring.finishRing.activeSelf));
        Assert.Contains("bar 0.00", scene.Screen());
    }

    [Theory]
    [InlineData(8, "RingsPoolActOne")]
    [InlineData(9, "RingsPoolActTwo")]
    public void RingsComeFromTheActsPool(int level, string pool) {
        var scene = Start(level);
        // One ring exists after the first frame, and its name is the pool tag because Instantiate
        // here keeps names.
        Assert.Equal(pool, scene.ringManager.GetComponentsInChildren<RingSegSpawnerScript>().Single().gameObject.name);
    }

    [Fact]
    public void ArchesHoldAPieceOnEverySpotAndOnePassPiece() {
        var scene = new GameScene();
        // Clones the arch templates directly, outside any ring, and activates them since the
        // templates were saved inactive.
        var arches = scene.actOne.GetComponent<RingSegSpawnerScript>().customPrefabList.Select(item => MonoBehaviour.Instantiate(item.archPrefab)).ToArray();
        foreach (var arch in arches) {
            arch.SetActive(true);
        }
        Engine.Frame(0.1f, arches);
        foreach (var arch in arches) {
            // Every collider but the bonus ball is a piece; in act one, each of the four spots
            // must hold exactly one.
            var pieces = arch.GetComponentsInChildren<Collider>().Where(piece => piece.gameObject.name != "bonus ball").ToArray();
            Assert.Equal(4, pieces.Select(piece => piece.transform.parent).Distinct().Count());
            Assert.Equal(4, pieces.Length);
        }
        // Arches 0 to 3 hold one Pass piece each; arch 4 is not checked here.
        Assert.All(arches.Take(4), arch => Assert.Single(arch.GetComponentsInChildren<Collider>(), piece => piece.CompareTag("Pass")));
    }

    [Fact]
    public void PassingAGapScoresOne() {
        var scene = Start();
        // 24 frames let the cube fall 96 units, which the test expects to cross exactly one gap.
        scene.Play(false, passedRings.Add, 24);
        Assert.Equal(1, scene.score.score);
        Assert.Equal("1", scene.score.scoreText.text);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(50)]
    public void DangerPieceEndsTheRunAndKeepsTheBestScore(float highScore) {
        PlayerPrefs.SetFloat("HighScore", highScore);
        var scene = Start();
        scene.Play(true, passedRings.Add);
        // The saved best is the higher of the old best and this run's score: 50 stays when the run
        // scores less, and 0 is replaced.
        float best = Math.Max(highScore, scene.score.score);
        Assert.True(scene.player.isDestroyed && scene.score.score > 0);
        Assert.Equal(best, PlayerPrefs.GetFloat("HighScore"));
        Assert.StartsWith("Best: " + best, scene.Screen());
        Assert.Contains("RESTART", scene.Screen());
    }

    [Theory]
    [InlineData(1, 0, 0, 1, 0)]
    [InlineData(2, 1, 0, 0, 1)]
    [InlineData(9, 0, 4, 1, 0)]
    [InlineData(17, 1, 4, 1, 3)]
    public void FinishRingSavesTheNextLevel(int level, int eachLevelPrefs, int eachTwoLevelCounter, int nextEachLevelPrefs, int nextEachTwoLevelCounter) {
        // Each row gives the saved level and counters, then the counters expected after the finish
        // ring.
        var scene = Start(level, eachLevelPrefs, eachTwoLevelCounter);
        scene.Play(false, passedRings.Add);
        Assert.Equal(level + 1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(nextEachLevelPrefs, PlayerPrefs.GetInt("EachLevelPrefs"));
        Assert.Equal(nextEachTwoLevelCounter, PlayerPrefs.GetInt("EachTwoLevelCounter"));
        Assert.Contains("YOU FINISHED: " + level + " | NEXT LEVEL", scene.Screen());
    }
}
