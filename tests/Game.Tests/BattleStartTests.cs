/*
 * Loads Stage 1-1 on a save that already marks the first-stage tutorial done, then checks the
 * battle's opening state. Only the first section is active. One package is built per selected
 * character from that character's data, and only the first is shown. The first character stands at
 * the section's start point, is the camera's target, is visible on screen, has its controller
 * enabled and appears on the HUD.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Stage 1-1 played on its own (its GameManager selects Crizy and Jesterbee) on a save whose
    /// first-stage tutorial is done (a replay: no tutorial takes the controls): the stage starts
    /// and the player fights by touch. Layout: BattleScene.cs.
    /// </summary>
    public class BattleStartTests : GameTest
    {
        void LoadStage()
        {
            // Saving the done variable before the load makes the scene start as a replay, so no
            // tutorial dialogue holds the controls and the enabled checks below can pass.
            DataManager.SaveVariable(new Tutorial.Variable { name = Scenes.FirstStageTutorial.DoneVariable, value = "done" });
            Load("Stage 1-1");
            // Two frames let the loaded scene's start-up code run before anything is inspected.
            EngineHost.Frames(2);
        }

        [Fact]
        public void StageStartsWithTheFirstSelectedCharacterAtTheFirstSectionsStart()
        {
            LoadStage();

            Stage stage = Stage.instance;
            Assert.True(stage.sections[0].gameObject.activeSelf);
            Assert.False(stage.sections[1].gameObject.activeSelf);
            Assert.Same(stage.sections[0], Section.GetActiveSection());

            PlayerCharacterContainer container = PlayerCharacterContainer.instance;
            CharacterSelectData[] selected = GameManager.instance.selectedCharactersData;
            Assert.Equal(selected.Length, container.playerPackageInstances.Length);
            for (int i = 0; i < selected.Length; i++)
            {
                Player packaged = container.playerPackageInstances[i].player;
                Assert.Same(selected[i], packaged.data);
                Assert.Equal(selected[i].currentLevel, packaged.level);
                Assert.Same(selected[i].unlockableMoves, packaged.playerAction.unlockableMoves);
                // Only package 0 has its GameObject active; the others are built with their data,
                // level and moves but stay inactive.
                Assert.Equal(i == 0, container.playerPackageInstances[i].gameObject.activeSelf);
            }

            Player player = container.currentPlayer;
            Assert.Equal(0, container.packageUsedIndex);
            Assert.Same(container.playerPackageInstances[0].player, player);
            Assert.Same(player, Player.instance);
            Assert.Equal(stage.sections[0].playerStartPoint.position, player.transform.position);
            Assert.Same(player, CameraBoundsController.instance.targetCharacter);
            // Converting to screen space and checking both axes against the screen size shows the
            // player is actually in view, not only set as the camera's target.
            Vector3 onScreen = Camera.main.WorldToScreenPoint(player.transform.position);
            Assert.InRange(onScreen.x, 0f, Screen.width);
            Assert.InRange(onScreen.y, 0f, Screen.height);
            Assert.True(player.enabled);
            Assert.True(player.GetController().enabled);
            Assert.Contains("Battle Screen/HUD/Vitals/Vitals 1/HP: Image", EngineHost.DescribeScreen());
        }
    }
}
