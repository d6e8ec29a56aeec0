using StageScreen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/*
//  This class is used to enable and disable the Game Over UI.
//  It also runs a countdown on the Game Over panel.
*/

public class GameOverMenu : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so only the most recently awakened menu is reachable.
    /// </summary>
    public static GameOverMenu instance;

    [Header("Fields")]
    public Text textEndlessKillCount;

    [Header("UI Components")]
    // References to components in the Game Over panel
    public Text countdownText; 
    public GameObject panel;      

    [Header("Timer Properties")]
    public float countdown = 6f;
    public bool hidesOnStart = true;
    private float countdownTimer;
    public bool isPaused = false;
    private static bool showWhenLoaded;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (!isPaused)
        {
            UpdateCountdown();
        }
    }

    private void Start()
    {
        if (hidesOnStart)
        {
            Hide();
        }

        if (showWhenLoaded)
        {
            showWhenLoaded = false;
            Show();
        }
    }

    public static void CreateInstance()
    {
        SceneLoaderMain.LoadScene("Game Over Screen", LoadSceneMode.Additive);
    }

    /// <summary>
    /// With no menu loaded yet, this loads the Game Over scene, whose menu shows itself on Start.
    /// </summary>
    public static void Show()
    {
        if (instance == null)
        {
            showWhenLoaded = true;
            CreateInstance();
            return;
        }

        // Starts fading the "bgm" tagged audio at 0.4 speed while the game-over panel is up.
        AudioFadeOther.StartFade(start: true, fadeSpeed: 0.4f, tag: "bgm");

        instance.panel.SetActive(true);
        instance.StartCountdown();
        instance.SetDisplay();
    }

    /// <summary>
    /// The kill count label is only filled and shown when an endless spawner exists; otherwise it
    /// keeps its inspector state.
    /// </summary>
    private void SetDisplay()
    {
        /// Get kill count if in endless mode
        if (EndlessSpawner.instance != null)
        {
            int killCount = EndlessSpawner.instance.killCount;
            textEndlessKillCount.text = "x " + killCount.ToString();
            textEndlessKillCount.gameObject.SetActive(true);
        }
    }

    public static void Hide()
    {
        if (instance == null)
        {
            return;
        }
        
        instance.panel.SetActive(false);
    }

    /// Start the countdown timer
    private void StartCountdown()
    {
        countdownTimer = countdown;
        isPaused = false;
    }
    
    /// Pause the countdown timer
    public void PauseCountdown()
    {
        isPaused = true;
    }
    
    /// Resume the countdown timer
    public void ResumeCountdown()
    {
        isPaused = false;
    }

    /// Update the countdown timer and its display
    private void UpdateCountdown()
    {
        // The timer stops at zero, so the display ends at "0" and OnCountdownZero fires once.
        countdownTimer = Mathf.Max(0f, countdownTimer - Time.deltaTime);
        // "{0:0}" rounds to a whole number: 5.6 shows as "6".
        countdownText.text = string.Format("{0:0}", countdownTimer);
        if (countdownTimer <= 0f)
        {
            PauseCountdown();
            OnCountdownZero();
        }
    }

    /// Called when the countdown reaches zero
    private void OnCountdownZero()
    {
    }

    public void Home()
    {
        SceneLoaderMain.LoadScene("Over World", LoadSceneMode.Single);
    }
}
