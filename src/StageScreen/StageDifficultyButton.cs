/*
 * Passes a click to the difficulty menu with the difficulty set on this button in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StageScreen
{
    public class StageDifficultyButton : MonoBehaviour
    {
        public StageDifficultyMenu stageDifficultyMenu;
        public StageInfo.Difficulty difficulty;

        public void OnClick()
        {
            stageDifficultyMenu.SetSelectedDifficultyButton(difficulty);
        }
    }
}
