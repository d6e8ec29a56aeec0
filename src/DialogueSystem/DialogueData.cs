using Sirenix.OdinInspector;
using UnityEngine;
#region Preview
#if UNITY_EDITOR
using UnityEditor;
#endif
#endregion
namespace DialogueSystem
{
    public class DialogueData : ScriptableObject
    {
        public enum DialogueAnchor
        {
            TOP,
            BOTTOM
        }

        #region Character Properties
        public string speakerName = string.Empty;
        [PreviewField]
        public Sprite sprite;
        #endregion

        #region Dialogue Text
        [TextArea]
        public string dialogue;
        #endregion

        #region Extra Properties
        #region Dialogue Screen Tint
        [FoldoutGroup("Optional Values")]
        public bool hasTint;
        #endregion

        #region Font Size
        [FoldoutGroup("Optional Values")]
        public int fontSize = 18;
        #endregion

        #region Anchor
        [FoldoutGroup("Optional Values")]
        public DialogueAnchor anchor = DialogueAnchor.BOTTOM;
        #endregion

        #region Skippable
        [FoldoutGroup("Optional Values")]
        public bool skippable = false;
        #endregion

        #region Clickable
        [FoldoutGroup("Optional Values")]
        public bool clickable = true;
        #endregion
        #endregion
    }
}
