/*
 * Runs the level HUD and saves progress for the player object. Start reads the level, high score
 * and two progression counters from PlayerPrefs, works out how many rings the level has, and hides
 * the in-play controls. Each frame, Update refreshes the level numbers, score and progress bar. It
 * then polls the PlayerCubeScript on the same object for the moved, finished and destroyed states,
 * swapping which buttons and texts are shown and writing results back to PlayerPrefs.
 * RingManagerScript reads currentRingsPool and eachTwoLevelCounter, and counts the pool down as it
 * spawns rings.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerScoreScript : MonoBehaviour {

    [Header("Buttons")]
    public GameObject optionsButton;
    private bool isOptionsClicked;
    public GameObject resetButton;
    public GameObject soundButton;
    /// <summary>
    /// Static, so the mute state is shared by every instance and outlives scene reloads;
    /// ButtonSoundCLick flips it.
    /// </summary>
    public static bool isSoundClicked = false;

    [Header("Level Progression")]
    public GameObject levelProgressionCont;
    public Text LevelProgressLeftTxt;
    public Text LevelProgressRightTxt;
    public GameObject levelProgressionBar;
    private Image levelProgressionBarImg;
    public int currentDifficultyLevel;
    private int nextDifficultyLevel;
    /// <summary>
    /// Rings still to spawn this level; set in Start and decremented by RingManagerScript, which
    /// switches to finish rings once it reaches 0.
    /// </summary>
    public float currentRingsPool;
    /// <summary>
    /// Denominator of the progress bar fill, set once in Start.
    /// </summary>
    private float maxRingsPool;

    [Header("Text Button")]
    public GameObject nextLevelButton;
    public GameObject restartButton;

    [Header("Text To String")]
    public Text highScoreText;
    public Text scoreText;
    public float score;

    [Header("Text")]
    public Text levelFinishedText;

    /// <summary>
    /// Level one starts with 5 rings plus the 6-ring offset.
    /// </summary>
    private int startRingCounter = 5;
    /// <summary>
    /// Extra rings added to the pool but left out of maxRingsPool, so the bar ratio stays above 1
    /// for the first 6 rings of a level.
    /// </summary>
    private int ringOffsetCounter = 6;
    public int eachLevelPrefs;
    /// <summary>
    /// RingManagerScript reads this to widen the range of arch prefabs it picks from; it grows by
    /// one every second finished level in act one.
    /// </summary>
    public int eachTwoLevelCounter;


    private PlayerCubeScript getPlayerScript;
    public bool isPlayerFinished;
    private bool isActOne;
    private bool isActTwo;

    private void Start() {
        getPlayerScript = GetComponent<PlayerCubeScript>();
        highScoreText.text = "Best: " + PlayerPrefs.GetFloat("HighScore", 0).ToString();
        // The inspector values act as fallbacks when no saved key exists yet.
        currentDifficultyLevel = PlayerPrefs.GetInt("CurrentLevel", currentDifficultyLevel);
        eachLevelPrefs = PlayerPrefs.GetInt("EachLevelPrefs", eachLevelPrefs);
        eachTwoLevelCounter = PlayerPrefs.GetInt("EachTwoLevelCounter", eachTwoLevelCounter);

        //Act Two
        if (currentDifficultyLevel == 9) {
            // Level 9 is the first level RingManagerScript draws from the act-two pool, so the
            // arch range starts over from 0 here.
            eachTwoLevelCounter = 0;
            PlayerPrefs.SetInt("EachTwoLevelCounter", 0);
        }
        // From level 17 on, the counter is pinned at 3, and isActTwo stops IsPlayerFinished from
        // advancing it further.
        if (currentDifficultyLevel >= 17) {
            isActTwo = true;
            eachTwoLevelCounter = 3;
            PlayerPrefs.SetInt("EachTwoLevelCounter", 3);
        }

        //rings count
        if (currentDifficultyLevel == 1) {
            currentRingsPool = startRingCounter + ringOffsetCounter;
        }
        // Adds 5 per level on top of whatever currentRingsPool already holds; for example, level 4
        // from a pool of 0 gives 20 rings and a maxRingsPool of 14.
        if (currentDifficultyLevel > 1 && currentDifficultyLevel <= 25) {
            for (int x = 0; x < currentDifficultyLevel; x++) {
                currentRingsPool += 5;
            }
        }
        if (currentDifficultyLevel > 25) {
            currentRingsPool = 150 + ringOffsetCounter;
        }

        //sets levels progression
        nextDifficultyLevel = currentDifficultyLevel + 1;
        levelProgressionBarImg = levelProgressionBar.GetComponent<Image>();
        // Subtracting the offset keeps the ratio above 1 until 6 rings have spawned; for example,
        // level 1 has a pool of 11, a max of 5, and a starting ratio of 11/5.
        maxRingsPool = currentRingsPool - ringOffsetCounter;

        //set active buttons
        resetButton.gameObject.SetActive(false);
        soundButton.gameObject.SetActive(false);
        levelProgressionCont.gameObject.SetActive(false);
        nextLevelButton.gameObject.SetActive(false);
        restartButton.gameObject.SetActive(false);

        //set active text
        scoreText.gameObject.SetActive(false);
        levelFinishedText.gameObject.SetActive(false);
    }

    private void Update() {
        //sets progression numbers
        LevelProgressLeftTxt.text = currentDifficultyLevel.ToString();
        LevelProgressRightTxt.text = nextDifficultyLevel.ToString();
        // Falls toward 0 as RingManagerScript counts currentRingsPool down.
        levelProgressionBarImg.fillAmount = currentRingsPool / maxRingsPool;
        scoreText.text = ((int)score).ToString();

        // All three checks run every frame, so their PlayerPrefs writes repeat for as long as the
        // state holds.
        IsPlayerMoved();
        IsPlayerFinished();
        IsPlayerDestroyed();
    }

    //Buttons Management
    private void IsPlayerMoved() {
        // Switches to the in-play layout only while the player has moved and has neither died nor
        // finished.
        if (!getPlayerScript.isDestroyed && getPlayerScript.isPlayerMoved && !isPlayerFinished) {
            optionsButton.gameObject.SetActive(false);
            resetButton.gameObject.SetActive(false);
            soundButton.gameObject.SetActive(false);
            levelProgressionCont.gameObject.SetActive(true);
            highScoreText.gameObject.SetActive(false);
            scoreText.gameObject.SetActive(true);
        }
    }

    private void IsPlayerDestroyed() {
        if (getPlayerScript.isDestroyed) {
            SetSavePlayerScore();
            restartButton.gameObject.SetActive(true);
        }
    }

    private void SetSavePlayerScore() {
        // Writes only when the score beats the stored best, so after the first write the repeated
        // per-frame calls change nothing.
        if (score > PlayerPrefs.GetFloat("HighScore", 0)) {
            PlayerPrefs.SetFloat("HighScore", score);
            highScoreText.text = "Best: " + score.ToString();
        }
        highScoreText.gameObject.SetActive(true);
    }

    private void IsPlayerFinished() {
        if (isPlayerFinished) {
            SetSavePlayerScore();
            // Uses the level loaded in Start, so each repeated frame writes the same next level
            // rather than skipping ahead.
            PlayerPrefs.SetInt("CurrentLevel", currentDifficultyLevel + 1);
            if (!isActTwo) {
                PlayerPrefs.SetInt("EachLevelPrefs", eachLevelPrefs + 1);
                // Tests the value read in Start, not the one just written. A saved 0 becomes 1;
                // the next finish sees 1, resets it to 0 and adds one to EachTwoLevelCounter, so
                // the counter rises every second level.
                if (eachLevelPrefs >= 1) {
                    PlayerPrefs.SetInt("EachLevelPrefs", 0);
                    PlayerPrefs.SetInt("EachTwoLevelCounter", eachTwoLevelCounter + 1);
                }
            }
            levelFinishedText.gameObject.SetActive(true);
            levelFinishedText.text = "YOU FINISHED: " + currentDifficultyLevel.ToString();
            nextLevelButton.gameObject.SetActive(true);
        }
    }

    public void ButtonOptionsClick() {
        // Each click flips between showing and hiding the sound and reset buttons.
        isOptionsClicked = !isOptionsClicked;
        if (isOptionsClicked == false) {
            soundButton.gameObject.SetActive(false);
            resetButton.gameObject.SetActive(false);
        }
        if (isOptionsClicked == true) {
            soundButton.gameObject.SetActive(true);
            resetButton.gameObject.SetActive(true);
        }
    }

    public void ButtonSoundCLick() {
        // Muting sets the global listener volume, which silences all audio in the scene.
        isSoundClicked = !isSoundClicked;
        if (isSoundClicked == false)
            AudioListener.volume = 1;
        if (isSoundClicked == true)
            AudioListener.volume = 0;
    }

    public void ButtonResetCLick() {
        PlayerPrefs.DeleteKey("HighScoreText");
        highScoreText.text = "Best: 0";
        PlayerPrefs.SetFloat("HighScore", score);

        // Returns the saved level and both counters to their first-level values; the scene only
        // picks them up when Start next reads them.
        PlayerPrefs.DeleteKey("CurrentLevel");
        PlayerPrefs.SetInt("CurrentLevel", 1);

        PlayerPrefs.DeleteKey("EachTwoLevelCounter");
        PlayerPrefs.SetInt("EachTwoLevelCounter", 0);

        PlayerPrefs.DeleteKey("EachLevelPrefs");
        PlayerPrefs.SetInt("EachLevelPrefs", 0);
    }
}
