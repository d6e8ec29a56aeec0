/*
 * Registers every scene as a builder lambda with EngineHost, along with shared resources. All the
 * lambdas from one Register call capture the same GameAssets instance, so every scene built from
 * them reads one data set.
 */
using UnityEngine;

namespace Scenes
{
    /// <summary>
    /// The game's build settings: registers every scene, title first (build index 0), and the
    /// resources, with one fresh set of data assets per call.
    /// </summary>
    public static class GameScenes
    {
        public static void Register()
        {
            GameAssets assets = new GameAssets();
            EngineHost.RegisterScene("Title", () => TitleScene.Build(assets));
            EngineHost.RegisterScene("Over World", () => OverworldScene.Build(assets));
            EngineHost.RegisterScene("Stage Screen", () => StageScreenScene.Build(assets));
            EngineHost.RegisterScene("Game Over Screen", () => GameOverScene.Build(assets));
            EngineHost.RegisterScene(BattleScene.HudSceneName, () => BattleScene.BuildHud(assets));
            EngineHost.RegisterScene("Clean Scene", () => { });
            // Each chapter adds one battle scene per stage.
            foreach (ChapterInfo chapter in assets.chapters)
            {
                foreach (StageInfo stage in chapter.stages)
                {
                    // The foreach variable is fresh in each pass, so every lambda keeps its own
                    // stage. The scene is registered under the easy level's name, which medium and
                    // hard share.
                    EngineHost.RegisterScene(stage.easyLevel.stageSceneName, () => BattleScene.Build(assets, stage));
                }
            }
            EngineHost.RegisterScene(BattleScene.EndlessSceneName, () => BattleScene.BuildEndless(assets));
            EngineHost.RegisterResource("Fade Effect", assets.prefabs.fadeEffect);
            WeaknessTriangle triangle = ScriptableObject.CreateInstance<WeaknessTriangle>();
            triangle.powerIcon = Build.Sprite("power");
            triangle.speedIcon = Build.Sprite("speed");
            triangle.techIcon = Build.Sprite("tech");
            triangle.powerColor = new Color(0.91f, 0.30f, 0.24f);
            triangle.speedColor = new Color(0.20f, 0.60f, 0.86f);
            triangle.techColor = new Color(0.18f, 0.80f, 0.44f);
            // Stored under WeaknessTriangle.RESOURCE_PATH, with a colour and icon for each
            // element.
            EngineHost.RegisterResource(WeaknessTriangle.RESOURCE_PATH, triangle);
        }
    }
}
