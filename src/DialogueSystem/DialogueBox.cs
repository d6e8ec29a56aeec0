/*
 * Drives a single persistent on-screen dialogue box. Show fills the box's picture, speaker, text
 * and layout from a Dialogue's data, and a coroutine types the text out one character at a time.
 * OnClick first completes a line still typing. Then, if the line allows clicking, it hides the
 * box, runs end-phase events, and either moves to nextDialogue or raises the manager's end event
 * when the chain runs out. Skip does the same through skipDialogue. currentDialogue and animating
 * are shared across these paths, so each new line stops any running animation before replacing
 * currentDialogue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace DialogueSystem
{
    public class DialogueBox : MonoBehaviour
    {
        /// <summary>
        /// The line on screen. OnClick and Skip follow its nextDialogue or skipDialogue, and it is
        /// set to null when a chain ends.
        /// </summary>
        public Dialogue currentDialogue;
        /// <summary>
        /// Set by the first box to wake. Show and Hide use it and return silently while it is null.
        /// </summary>
        public static DialogueBox instance;

        #region Initializables
        #region Images
        public Image pictureBox;
        #endregion

        #region Texts
        public Text speakerText;
        public Text dialogueText;
        #endregion

        #region Dialogue Box UI Components
        public RectTransform rectTransform;
        public Image dialogueObject;
        public GameObject skipButton;
        #endregion

        #region Misc
        /// <summary>
        /// Colour given to dialogueObject when the line's data has hasTint; otherwise that image is
        /// made fully transparent.
        /// </summary>
        public Color tintColor;
        #endregion
        #endregion

        #region Booleans
        /// <summary>
        /// True while AnimateText is typing. A click or a new line then completes the text instead
        /// of advancing.
        /// </summary>
        private bool animating;
        /// <summary>
        /// Copied from each line's data in SetDialogue. When false, a click after typing has
        /// finished leaves the line in place.
        /// </summary>
        public bool isClickable = true;
        #endregion

        #region Floats/Doubles
        /// <summary>
        /// Seconds waited after each typed character. A 40-character line with no spaces or tags
        /// takes about 4 seconds at 0.1.
        /// </summary>
        public float animationSpeed = 0.1f;
        #endregion

        #region Awake
        private void Awake()
        {
            CheckInstance();
        }
        #endregion

        #region Check Instance
        /// <summary>
        /// The first box becomes the shared instance and survives scene loads. Any later copy
        /// destroys its own GameObject, so only one remains.
        /// </summary>
        private void CheckInstance()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }
        #endregion

        #region Show()
        public static void Show(Dialogue dialogue)
        {
            if (instance == null) { return; }

            instance.SetDialogue(dialogue);
        }
        #endregion

        #region Hide()
        public static void Hide()
        {
            if (instance == null) { return; }

            instance.dialogueObject.gameObject.SetActive(false);
        }
        #endregion

        #region Set Dialogue
        private void SetDialogue(Dialogue dialogue)
        {
            // Stopping the running coroutine first keeps two typing loops from writing
            // dialogueText at once. The old line is filled in fully, then replaced.
            if (animating)
            {
                SkipAnimation();
            }

            currentDialogue = dialogue;
            isClickable = dialogue.data.clickable;

            pictureBox.sprite = dialogue.data.sprite;
            speakerText.text = dialogue.data.speakerName;
            dialogueText.fontSize = dialogue.data.fontSize;
            StartCoroutine(AnimateText(dialogue.data.dialogue));

            // Placement is set after typing starts, but the box stays in the same frame's layout
            // pass, so no frame shows it at the old anchor.
            SetAnchor(dialogue.data.anchor);

            skipButton.SetActive(dialogue.data.skippable);

            dialogueObject.gameObject.SetActive(true);

            if (dialogue.data.hasTint)
            {
                dialogueObject.color = tintColor;
            }
            else
            {
                // Zero alpha hides only this image's own drawing.
                dialogueObject.color = new Color(0, 0, 0, 0);
            }

            // Start-phase events fire once the box is filled and shown; end-phase events wait for
            // OnClick.
            CheckEvent(isStart: true);
        }
        #endregion

        #region Set Anchor
        private void SetAnchor(DialogueData.DialogueAnchor anchor)
        {
            float anchorPosition = 0;
            // BOTTOM maps to 0 on the vertical axis, and any other value (TOP) maps to 1.
            if(anchor == DialogueData.DialogueAnchor.BOTTOM)
            {
                anchorPosition = 0;
            }
            else
            {
                anchorPosition = 1;
            }

            Vector2 anchorMax = new Vector2(rectTransform.anchorMax.x, anchorPosition);
            Vector2 anchorMin = new Vector2(rectTransform.anchorMin.x, anchorPosition);
            Vector2 pivot = new Vector2(rectTransform.pivot.x, anchorPosition);

            rectTransform.anchorMax = anchorMax;
            rectTransform.anchorMin = anchorMin;
            rectTransform.pivot = pivot;

            // With anchors and pivot all at 0 or all at 1, a zero anchored position puts the box
            // flush against the bottom or top edge. The x anchors are kept as they were.
            rectTransform.anchoredPosition = new Vector2(0, 0);
            dialogueObject.gameObject.SetActive(true);
        }
        #endregion

        #region On Click
        public void OnClick()
        {
            // A click during typing only completes the line, so a second click is needed to
            // advance.
            if (animating)
            {
                SkipAnimation();
                return;
            }

            /// if dialogue is not clickable, don't go to the next dialogue
            if (isClickable == false)
            {
                return;
            }

            dialogueObject.gameObject.SetActive(false);

            // After a chain has ended currentDialogue is null, so a further click only hides the
            // box.
            if (currentDialogue == null) { return; }

            // End-phase events of the line being left fire before moving on.
            CheckEvent(isStart: false);

            if (currentDialogue.nextDialogue != null)
            {
                currentDialogue = currentDialogue.nextDialogue;
                Show(currentDialogue);
            }
            else
            {
                // The chain is over. The field is cleared and the manager's end handler is called,
                // if one is assigned.
                currentDialogue = null;
                if (DialogueManager.instance != null)
                {
                    if (DialogueManager.instance.OnDialogueEndEvent != null)
                    {
                        DialogueManager.instance.OnDialogueEndEvent();
                    }
                }
            }
        }
        #endregion

        #region Skip()
        public void Skip()
        {
            dialogueObject.gameObject.SetActive(false);
            // A line still typing stops here, so its animation never reads the dialogue left behind.
            StopAllCoroutines();
            animating = false;

            if (currentDialogue.skipDialogue == null)
            {
                currentDialogue = null;
                if (DialogueManager.instance != null)
                {
                    if (DialogueManager.instance.OnDialogueEndEvent != null)
                    {
                        DialogueManager.instance.OnDialogueEndEvent();
                    }
                }
                return;
            }

            currentDialogue = currentDialogue.skipDialogue;
            Show(currentDialogue);
        }
        #endregion

        #region Check Event
        /// <summary>
        /// Runs the line's event only when its isStartDialogueEvent flag matches the phase: true
        /// when called from SetDialogue, false when called from OnClick.
        /// </summary>
        private void CheckEvent(bool isStart)
        {
            if (currentDialogue.dialogueEvent == null)
            {
                return;
            }

            if (currentDialogue.dialogueEvent.isStartDialogueEvent == isStart)
            {
                currentDialogue.dialogueEvent.ActivateEvent();
            }
        }
        #endregion

        #region Skip Animation
        private void SkipAnimation()
        {
            StopAllCoroutines();
            // Shows the whole text of the current line at once, rich text tags included.
            dialogueText.text = currentDialogue.data.dialogue;
            animating = false;
        }
        #endregion

        #region doTextAnimation
        /// <summary>
        /// Builds the shown text one character per step, waiting animationSpeed seconds after each
        /// one. Spaces get no wait, and neither do characters from a '&lt;' up to just before its
        /// '&gt;'.
        /// </summary>
        IEnumerator AnimateText(string text)
        {
            animating = true;

            int textIndex = 0;

            string texts = string.Empty;

            bool isTag = false;
            bool isTagUnclosed = false;

            while (textIndex < text.Length)
            {
                char nextChar = currentDialogue.data.dialogue[textIndex];

                texts += nextChar;

                dialogueText.text = texts;

                textIndex++;

                // isTagUnclosed flips at every '<' found outside a tag. For
                // "<color=red>Hi</color>" it turns true at the first '<' and false at the '<' of
                // "</color>".
                if (isTag == false)
                {
                    if (nextChar == '<')
                    {
                        isTag = true;

                        if (isTagUnclosed == false)
                        {
                            isTagUnclosed = true;
                        }
                        else
                        {
                            isTagUnclosed = false;
                        }
                    }
                }
                else
                {
                    if (nextChar == '>')
                    {
                        isTag = false;
                    }
                }

                // While the flag is true, "</color>" is appended to the displayed text only, so
                // the partly typed string still carries a closing tag. The texts buffer itself is
                // unchanged.
                if (isTagUnclosed == true)
                {
                    dialogueText.text += "</color>";
                }


                bool skipYield = false;

                if (nextChar == ' ')
                {
                    skipYield = true;
                }

                if (isTag == true)
                {
                    skipYield = true;
                }

                if (skipYield == false)
                {
                    yield return new WaitForSeconds(animationSpeed);
                }
            }

            // Reached only when every character has been typed. SkipAnimation and Skip clear the
            // flag themselves when they stop the coroutine.
            animating = false;
        }
        #endregion
    }
}
