using UnityEngine;
using Make = Scenes.Build;

namespace Scenes
{
    /// <summary>
    /// "Game Over Screen", added on top of a battle scene: the hidden game-over panel with its
    /// countdown, the endless kill count and the Home button.
    /// </summary>
    public static class GameOverScene
    {
        public static void Build(GameAssets assets)
        {
            GameObject root = Make.Ui("Game Over", null);
            root.AddComponent<Canvas>();
            GameOverMenu menu = root.AddComponent<GameOverMenu>();
            menu.panel = Make.Ui("Game Over Panel", root.transform);
            Make.Text("Title", menu.panel.transform, "GAME OVER");
            menu.countdownText = Make.Text("Countdown", menu.panel.transform, "6");
            menu.textEndlessKillCount = Make.Text("Kill Count", menu.panel.transform);
            menu.textEndlessKillCount.gameObject.SetActive(false);
            Make.Text("Home Text", Make.Button("Home", menu.panel.transform, menu.Home).transform, "HOME");
            menu.countdown = 6f;
            menu.isPaused = true;
        }
    }
}
