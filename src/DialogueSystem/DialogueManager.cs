using UnityEngine;
#region Preview
#if UNITY_EDITOR
using UnityEditor;
#endif
#endregion
namespace DialogueSystem
{
    public class DialogueManager : MonoBehaviour
    {
        public static DialogueManager instance;

        public Dialogue currentDialogue;
        public ConditionalDialogue[] sceneStartDialogues;
        public ConditionalDialogue[] stageEndDialogues;

        // Use automatic event (Get notified when Dialogue ended)
        public DialogueEndHandler OnDialogueEndEvent;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            CheckStartDialogues();
        }

        public void CheckStartDialogues()
        {
            for (int i = 0; i < sceneStartDialogues.Length; i++)
            {
                if (sceneStartDialogues[i].condition == null || sceneStartDialogues[i].condition.IsConditionSatisfied()== true)
                {
                    currentDialogue = sceneStartDialogues[i].dialogue;
                    DialogueBox.Show(currentDialogue);

                     
                    return;
                }
            }

            // Look at the condition which satisfies the requirements
            //      - If (condition is not set (defaults true)), play dialogue.
            //      - If (condition is satisfies requirements), play dialogue.
            //      - If (condition is not satisfied), check next condition.
        }

        public bool TryStageEndDialogues()
        {
            for (int i = 0; i < stageEndDialogues.Length; i++)
            {
                if (stageEndDialogues[i].condition == null || stageEndDialogues[i].condition.IsConditionSatisfied() == true)
                {
                    currentDialogue = stageEndDialogues[i].dialogue;
                    DialogueBox.Show(currentDialogue);

                    return true;
                }
            }

            return false;
        }
    }
}
