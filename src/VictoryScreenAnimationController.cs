using UnityEngine;

public class VictoryScreenAnimationController : MonoBehaviour {
    /// <summary>
    /// The the target star index to play the audio
    /// </summary>
    /// <param name="starIndex"></param>
    public void PlayStarAudio (int starIndex) {
        VictoryScreen.instance.PlayStarAudio(starIndex);
    }

    /// <summary>
    /// The the target star index to create a dust at
    /// </summary>
    /// <param name="starIndex"></param>
    public void CreateDust (int starIndex) {
        VictoryScreen.instance.ShowStarDust(starIndex);
    }
}
