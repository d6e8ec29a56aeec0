using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Both tests load the title scene, wait three seconds, then check which scene the title moved
    /// to.
    /// </summary>
    public class StartTests : GameTest
    {
        [Fact]
        public void AFreshSaveGoesFromTheTitleToTheFirstStage()
        {
            Load("Title");
            Assert.Equal("BEAT 'EM UP", EngineHost.FindActive("Canvas/Name").GetComponent<UnityEngine.UI.Text>().text);
            // Scene checks run only after this three-second wait.
            EngineHost.Wait(3f);
            Assert.Equal("Stage 1-1", SceneManager.GetActiveScene().name);
            // With no "First Play" value set, the game starts on easy with Crizy as the first
            // selected character.
            Assert.Equal(StageInfo.Difficulty.EASY, GameManager.instance.stageDifficulty);
            Assert.Equal("Crizy", GameManager.instance.selectedCharactersData[0].name);
        }

        [Fact]
        public void AfterTheFirstPlayTheTitleOpensTheOverworld()
        {
            // Set before loading, so the title reads this value and opens the overworld instead of
            // Stage 1-1.
            PlayerPrefs.SetInt("First Play", 1);
            Load("Title");
            EngineHost.Wait(3f);
            Assert.Equal("Over World", SceneManager.GetActiveScene().name);
            Assert.NotNull(EngineHost.FindActive("Map/Chapter1/Pin1-1"));
            // After the scene change there must be exactly one GameManager.
            Assert.Single(Object.FindObjectsOfType<GameManager>());
        }
    }
}
