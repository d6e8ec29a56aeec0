using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test gets an emptied save folder (one per test run: DataManager keeps its paths for the
    /// whole run, as the game does), an empty engine with the game's scenes registered as the host
    /// registers them, a fixed random seed (the enemies' choices do not depend on the tests run
    /// before), and fails when the game printed an error.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected static readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
            if (Directory.Exists(dataPath)) { Directory.Delete(dataPath, true); }
            Directory.CreateDirectory(dataPath);
            EngineHost.Reset();
            UnityEngine.Random.InitState(1);
            Scenes.GameScenes.Register();
        }

        /// <summary>Loads a scene the way the game does and runs its first frame.</summary>
        protected void Load(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
            EngineHost.Frame();
        }

        /// <summary>A restart of the game: the engine starts empty, the save folder stays.</summary>
        protected void Restart()
        {
            EngineHost.Reset();
            Scenes.GameScenes.Register();
        }

        public void Dispose()
        {
            int errors = EngineHost.ErrorCount;
            EngineHost.Reset();
            Assert.Equal(0, errors);
        }
    }
}
