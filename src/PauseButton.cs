using UnityEngine;

public class PauseButton : MonoBehaviour {
    /// <summary>
    /// Static, so the flag is shared across scenes and every PauseButton.
    /// </summary>
    public static bool isPaused = false; //!< Bool flag for clearing paused state

    /// <summary>
    /// Pauses the game
    /// </summary>
    public void Pause () {
        isPaused = true;
        // A time scale of 0 also freezes deltaTime-based timers and coroutines that wait on scaled
        // time.
        Time.timeScale = 0;
    }

    /// <summary>
    /// Resumes the game
    /// </summary>
    public void Resume () {
        isPaused = false;
        Time.timeScale = 1;
    }
}
