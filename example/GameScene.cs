/*
 * Builds the game's scene in code and drives a run of it. The constructor makes an inactive
 * Prefabs holder with tagged collider pieces and two ring prefabs, and fills the pooler's two
 * pools from them. It also wires the cube's score script to labels and a bar under the canvas, and
 * points the ring manager at the cube. Frame steps the engine over the pooler, cube and ring
 * manager. Play taps the cube and steps frames; for each ring the cube crossed, Pass picks the
 * collider it touches and delivers it as a trigger.
 */
using UnityEngine;
using UnityEngine.UI;

// What the game's scene and prefabs hold, set up as plain code (blank placeholders for the art),
// and the engine's part of a run: the frames, the player's tap and clicks, and the cube's contacts.
public class GameScene {
    /// <summary>
    /// Holds the templates. It is made inactive first thing and is not among the roots Frame steps,
    /// so the scripts on the pieces and ring prefabs never run; only Instantiate clones, which have
    /// no parent, become live.
    /// </summary>
    public readonly GameObject prefabs = new GameObject("Prefabs");
    public readonly GameObject canvas = new GameObject("Canvas");
    public readonly GameObject cube = new GameObject("Cube");
    public readonly GameObject pooler = new GameObject("Object Pooler");
    public readonly GameObject ringManager = new GameObject("Ring Manager");
    public readonly GameObject actOne, actTwo;
    public readonly PlayerScoreScript score;
    public readonly PlayerCubeScript player;

    public GameScene() {
        prefabs.SetActive(false);
        GameObject piece = Piece("piece", "Untagged"), danger = Piece("danger", "Danger"), ball = Piece("bonus ball", "Untagged");
        GameObject[] passPieces = { Piece("pass A", "Pass"), Piece("pass B", "Pass") };
        // The two acts differ only in spots per arch: 4 in act one, 6 in act two.
        actOne = Ring("RingsPoolActOne", 4, new[] { piece, danger }, passPieces, ball);
        actTwo = Ring("RingsPoolActTwo", 6, new[] { piece, danger }, passPieces, ball);

        var pool = pooler.AddComponent<ObjectPoolerScript>();
        // Ten clones of each ring prefab. Each pool tag equals its prefab's name, so a spawned
        // ring's name tells which act it came from.
        pool.pools = new List<ObjectPoolerScript.Pool> {
            new ObjectPoolerScript.Pool { tag = "RingsPoolActOne", prefab = actOne, size = 10 },
            new ObjectPoolerScript.Pool { tag = "RingsPoolActTwo", prefab = actTwo, size = 10 },
        };

        player = cube.AddComponent<PlayerCubeScript>();
        score = cube.AddComponent<PlayerScoreScript>();
        score.currentDifficultyLevel = 1;
        score.optionsButton = Label(canvas, "OPTIONS");
        score.soundButton = Label(canvas, "SOUND");
        score.resetButton = Label(canvas, "RESET");
        score.highScoreText = Label(canvas, "").GetComponent<Text>();
        score.scoreText = Label(canvas, "").GetComponent<Text>();
        score.levelProgressionCont = Child(canvas, "Level Progression");
        score.LevelProgressLeftTxt = Label(score.levelProgressionCont, "").GetComponent<Text>();
        score.levelProgressionBar = Child(score.levelProgressionCont, "Progression Bar");
        score.levelProgressionBar.AddComponent<Image>();
        score.LevelProgressRightTxt = Label(score.levelProgressionCont, "").GetComponent<Text>();
        score.levelFinishedText = Label(canvas, "").GetComponent<Text>();
        score.nextLevelButton = Label(canvas, "NEXT LEVEL");
        score.restartButton = Label(canvas, "RESTART");

        var rings = ringManager.AddComponent<RingManagerScript>();
        rings.prefabSize = 32;
        rings.ammountOnScreen = 8;
        rings.startArchCounter = 2;
        rings.finishArchCounter = 2;
        rings.getPlayerCubeTrans = cube.transform;
        rings.getPlayerScoreScript = score;
    }

    private static GameObject Child(GameObject parent, string name) {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    private static GameObject Label(GameObject parent, string text) {
        var label = Child(parent, text);
        label.AddComponent<Text>().text = text;
        return label;
    }

    private GameObject Piece(string name, string tag) {
        var piece = Child(prefabs, name);
        piece.tag = tag;
        piece.AddComponent<Collider>();
        return piece;
    }

    // A ring prefab: a start ring, a finish ring and five arches; the last arch fills its spots with RotationSpotSpawnerScript.
    private GameObject Ring(string poolTag, int spots, GameObject[] piecePrefabs, GameObject[] passPiecePrefabs, GameObject bonusBall) {
        var ring = Child(prefabs, poolTag);
        var spawner = ring.AddComponent<RingSegSpawnerScript>();
        spawner.startingRing = Child(ring, "start ring");
        spawner.finishRing = Child(ring, "finish ring");
        spawner.finishRing.tag = "Finish";
        spawner.finishRing.AddComponent<Collider>();
        spawner.customPrefabList = new CustomPrefabList[5];
        for (int i = 0; i < 5; i++) {
            var arch = Child(ring, "arch " + i);
            var spawnPoints = Enumerable.Range(0, spots).Select(spot => Child(arch, "spot " + spot).transform).ToArray();
            // Arches 0 to 3 take the segment manager with normal pieces, pass pieces and the bonus
            // ball, and of these only 1 and 3 rotate (odd index); arch 4 rotates and gets pass
            // pieces only.
            if (i == 4) {
                var spotSpawner = arch.AddComponent<RotationSpotSpawnerScript>();
                spotSpawner.spawnPoints = spawnPoints;
                spotSpawner.piecePrefabs = passPiecePrefabs;
                spotSpawner.isRotatingRing = true;
            }
            else {
                var segments = arch.AddComponent<RingSegmentManagerScript>();
                segments.spawnPoints = spawnPoints;
                segments.piecePrefabs = piecePrefabs;
                segments.passPiecePrefabs = passPiecePrefabs;
                segments.bonusBallPrefab = bonusBall;
                segments.isRotatingRing = i % 2 == 1;
            }
            spawner.customPrefabList[i] = new CustomPrefabList { name = arch.name, archPrefab = arch };
        }
        // Every part starts hidden, so in a clone only the parts later activated are seen by
        // GetComponentsInChildren and by Pass.
        foreach (var part in new[] { spawner.startingRing, spawner.finishRing }.Concat(spawner.customPrefabList.Select(c => c.archPrefab))) {
            part.SetActive(false);
        }
        return ring;
    }

    /// <summary>
    /// Root order puts the pooler first, so within each pass its Awake and Start run before the
    /// ring manager's. A tenth of a second per frame means the cube falls 4 units per frame at the
    /// default fall speed of 40.
    /// </summary>
    public void Frame() => Engine.Frame(0.1f, pooler, cube, ringManager);

    // What the screen shows: the active UI under the canvas, and the sound's volume.
    public string Screen() {
        // GetComponentsInChildren skips inactive objects, so hidden buttons and labels drop out.
        // Texts come first, then bars with two decimals, then the volume, for example OPTIONS |
        // Best: 0 | volume 1.
        var shown = canvas.GetComponentsInChildren<Text>().Select(text => text.text).ToList();
        shown.AddRange(canvas.GetComponentsInChildren<Image>().Select(bar => "bar " + bar.fillAmount.ToString("0.00")));
        shown.Add("volume " + AudioListener.volume);
        return string.Join(" | ", shown);
    }

    // Taps the cube and runs frames until it is destroyed or the level is finished, telling each ring the cube passes.
    public void Play(bool crash, Action<string> show, int frames = 5000) {
        cube.SendMessage("OnMouseDown");
        for (int frame = 0; frame < frames && !player.isDestroyed && !score.isPlayerFinished; frame++) {
            float above = cube.transform.position.y;
            Frame();
            foreach (var ring in ringManager.GetComponentsInChildren<RingSegSpawnerScript>()) {
                float y = ring.transform.position.y;
                // The interval is half-open, so a ring that stays put is reported once. Example:
                // the cube falls from 0 to -4; a ring at -4 counts in this frame, while a ring at
                // 0 was counted in the frame before.
                if (y < above && y >= cube.transform.position.y) {
                    show(Pass(ring, crash));
                }
            }
        }
        // One more frame after the loop lets the behaviours' Update run once with the cube
        // finished or destroyed, before Screen is read.
        Frame();
    }

    // The physics' part: the cube meets the finish ring, else (with crash, once it has scored) a Danger piece, else the gap.
    private string Pass(RingSegSpawnerScript ring, bool crash) {
        var parts = ring.gameObject.GetComponentsInChildren<Collider>();
        // Finish wins over everything. In crash mode a Danger piece is chosen only once the score
        // is above zero, so a crash never comes before a point. Otherwise the first Pass piece is
        // met, or nothing if the ring shows none.
        var met = parts.FirstOrDefault(part => part.CompareTag("Finish"))
            ?? (crash && score.score > 0 ? parts.FirstOrDefault(part => part.CompareTag("Danger")) : null)
            ?? parts.FirstOrDefault(part => part.CompareTag("Pass"));
        string held = ring.startingRing.activeSelf ? "start ring"
            : ring.customPrefabList.FirstOrDefault(c => c.archPrefab.activeSelf)?.name ?? (ring.finishRing.activeSelf ? "finish ring" : "empty ring");
        var pieces = parts.Where(part => !part.CompareTag("Finish")).Select(part => part.gameObject.name);
        if (met != null) {
            cube.SendMessage("OnTriggerEnter", met);
        }
        return $"ring at {ring.transform.position.y}: {held} [{string.Join(", ", pieces)}], met {met?.gameObject.name ?? "nothing"}";
    }
}
