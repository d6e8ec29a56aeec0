/*
 * Links a dialogue's data to the next dialogue, to a skip target that the inspector shows only
 * when the data is skippable, and to an event.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Assertions;

namespace DialogueSystem
{
    public class Dialogue : MonoBehaviour
    {
        public DialogueData data;

        public Dialogue nextDialogue;

        [ShowIf("skippable")]
        public Dialogue skipDialogue;

        public DialogueEvent dialogueEvent;

        private bool skippable {
            get {
                if(data != null) {
                    return data.skippable;
                }
                return false;
            }
        }
    }
}
