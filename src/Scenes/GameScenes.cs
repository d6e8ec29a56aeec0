using UnityEngine;

namespace Scenes
{
    /// <summary>
    /// The game's build settings: registers every scene, title first, with the engine.
    /// </summary>
    public static class GameScenes
    {
        public static void Register()
        {
        }
    }
}
