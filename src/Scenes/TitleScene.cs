/*
 * Builds the title scene: kept managers and music, then a title object whose Animator entry clip
 * fires OnTitleAnimationDone, plus the game's name text and an editor camera.
 */
using UnityEngine;
using Make = Scenes.Build;

namespace Scenes
{
    /// <summary>
    /// Build index 0: the title plays its animation, whose last event starts the game.
    /// </summary>
    public static class TitleScene
    {
        public static void Build(GameAssets assets)
        {
            Managers.AddKept(assets);

            Make.Music("title theme", 60f);

            GameObject title = Make.Object("Title");
            // The clip's event reaches only scripts on the Animator's own object, so
            // TitleScreenManager must sit on this object.
            title.AddComponent<TitleScreenManager>();
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "Title" };
            controller.entryClip = Make.Clip("title", 1f, Make.Event(1f, "OnTitleAnimationDone"));
            title.AddComponent<Animator>().runtimeAnimatorController = controller;

            Make.Text("Name", OverworldScene.Canvas(), "BEAT 'EM UP");
            Make.Object("Editor Camera").AddComponent<DestroyOnLoad>();
        }
    }
}
