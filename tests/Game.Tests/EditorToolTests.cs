/*
 * Loads an empty scene before each test, builds the tool under test on new GameObjects and sets
 * its fields by hand. It then calls an inspector method or lets a frame run, and checks the
 * computed values. The cinematic and formulator cases check the curve points and level values
 * produced from given inputs. The debug case loads Stage 1-2 to move and knock up the real player,
 * and the JSON and rect cases check a round trip and a screen-fitted size.
 */
using Cinematics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The editor and display helpers: what their inspector buttons and Start compute.
    /// </summary>
    public class EditorToolTests : GameTest
    {
        public EditorToolTests()
        {
            // xUnit creates a new instance for each test, so every test starts from a freshly
            // loaded Clean Scene.
            Load("Clean Scene");
        }

        static T Add<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        [Fact]
        public void CinematicCurveFollowsTargetsByPriority()
        {
            CinematicController controller = Add<CinematicController>("Cinematic");
            float[] priorities = { 0.9f, 0.1f, 0.5f };
            controller.targets = new Target[3];
            for (int i = 0; i < 3; i++)
            {
                controller.targets[i] = Add<Target>("Target" + i);
                controller.targets[i].priority = priorities[i];
                // Each target sits at ten times its priority, so the rounded curve x values show
                // the ordering: 1, 5, 9 means the points run from lowest to highest priority.
                controller.targets[i].transform.position = new Vector3(priorities[i] * 10, 0, 0);
            }

            controller.GenerateCurve();

            Assert.Equal(new[] { 1f, 5f, 9f }, System.Array.ConvertAll(controller.curve.points, p => Mathf.Round(p.x)));
            // With evenly spaced points at x 1, 5 and 9, a quarter of the way along the curve
            // gives x 3.
            Assert.Equal(3f, controller.curve.GetPosition(0.25f).x, 3);
        }

        [Fact]
        public void FormulatorMapsTheCurveOntoTheLevelRangeAndTheDisplayListsIt()
        {
            Formulator formulator = Add<Formulator>("Formulator");
            formulator.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            FormulatorDisplay display = Add<FormulatorDisplay>("Display");
            display.formulator = formulator;
            display.txtValues = Add<Text>("Values");

            // Expects 30 values with level 15, at index 14, mapped exactly to 200. Index 0 is
            // level 1, as the display's first line "1 -" shows.
            formulator.SetCurveY(15, 200);
            // The frame lets the display write the formulator's values into its Text.
            EngineHost.Frame();

            Assert.Equal(30, formulator.curveValues.Count);
            Assert.Equal(45, formulator.curveValues[0]);
            Assert.Equal(200, formulator.curveValues[14]);
            Assert.Equal(909, formulator.curveValues[29]);
            Assert.StartsWith("1 -\t 45\n2 -\t ", display.txtValues.text);
        }

        [Fact]
        public void DebugToolsWalkThePlayerOnKeyOneAndKnockItUpAlongTheCurve()
        {
            DataManager.SaveVariable(new Tutorial.Variable { name = Scenes.FirstStageTutorial.DoneVariable, value = "done" });
            Load("Stage 1-2");
            EngineHost.Frames(2);
            Player player = PlayerCharacterContainer.instance.currentPlayer;

            TargetMovementDestinationSetter setter = Object.FindObjectOfType<TargetMovementDestinationSetter>();
            // Before the key press the controlled movement is away from the target point in x.
            // Pressing 1 and waiting two seconds brings it to the target, equal to one decimal
            // place.
            Assert.NotEqual(setter.targetPoint.position.x, setter.controlledMovement.transform.position.x, 1);
            EngineHost.PressKey(KeyCode.Alpha1);
            EngineHost.Wait(2);
            Assert.Equal(setter.targetPoint.position.x, setter.controlledMovement.transform.position.x, 1);

            BezeirCurveTester tester = Add<BezeirCurveTester>("Curve Tester");
            tester.action = player.playerAction;
            tester.points = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                tester.points[i] = new GameObject("Point" + i).transform;
                tester.points[i].position = new Vector3(i, i == 1 ? 2 : 0, 0);
            }
            // The tester's three points run from x 0 to x 2 with the middle one raised. With a
            // fresh points asset and a half-second knock-up, the tester must end near x 2 a second
            // after Play, with the player airborne soon after it starts.
            tester.curve = new BezeirCurve { data = ScriptableObject.CreateInstance<BezeirCurvePointsData>(), knockUpDuration = 0.5f };
            tester.speed = 2;
            // The frame lets the new tester initialise before Play is called.
            EngineHost.Frame();
            tester.Play();
            EngineHost.Frames(2);
            Assert.True(player.movement.isAirborne);
            EngineHost.Wait(1);
            Assert.Equal(2f, tester.transform.position.x, 1);
        }

        [Fact]
        public void JsonTesterRoundTripsThroughJsonUtility()
        {
            JsonTester writer = Add<JsonTester>("Writer");
            writer.isToJson = true;
            EngineHost.Frame();

            JsonTester reader = Add<JsonTester>("Reader");
            // The reader gets the writer's string, and its frame parses it back into tj, whose
            // fields must match the values the writer serialised.
            reader.jsonString = writer.jsonString;
            EngineHost.Frame();

            Assert.Equal(32, reader.tj.id);
            Assert.Equal("awe 2", reader.tj.innerClasses[1].option);
            Assert.Equal(1, reader.tj.innerClasses[1].innerId);
        }

        [Fact]
        public void DynamicRectSizeSizesItsRectForTheScreen()
        {
            CanvasScaler scaler = Add<CanvasScaler>("Canvas");
            scaler.referenceResolution = new Vector2(800, 600);
            scaler.matchWidthOrHeight = 0.5f;
            GameObject panel = new GameObject("Panel", typeof(RectTransform));
            DynamicRectSize sizer = panel.AddComponent<DynamicRectSize>();
            sizer.scaler = scaler;

            // The frame lets the sizer set the panel's sizeDelta from the scaler's reference
            // resolution, its match value and the host screen.
            EngineHost.Frame();

            Vector2 size = panel.GetComponent<RectTransform>().sizeDelta;
            Assert.Equal(1111.1f, size.x, 1);
            Assert.Equal(468.75f, size.y, 2);
        }
    }
}
