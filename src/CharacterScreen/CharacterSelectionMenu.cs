/*
 * Shows one character model at a time from CharacterManager's character list, with next and
 * previous buttons that wrap around the list. Character instances are built only when first needed
 * and kept in playerPackages, parented under this object, with their controller actions switched
 * off so they serve only as previews. Every switch hides the current instance, changes
 * currentIndex, then shows the new one at targetPosition and refreshes the navigation buttons and
 * texts. Init must run before any navigation so that playerPackages has one slot per character.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace CharacterScreen
{
    public class CharacterSelectionMenu : MonoBehaviour
    {
        /// <summary>
        /// Can hold a value outside 0..count-1 after ShowCharacter, because every lookup reduces
        /// the index modulo the character count.
        /// </summary>
        public int currentIndex = 0;
        public Transform targetPosition;

        [TabGroup("Navigation Buttons")]
        public Button buttonNext;
        [TabGroup("Navigation Buttons")]
        public Button buttonPrevious;

        [TabGroup("Character Texts")]
        public Text textName;
        [TabGroup("Character Texts")]
        public Text textLevel;

        public PlayerPackage[] playerPackages;
        public bool disableLockedCharacters = true;

        public int charactersCount { get { return CharacterManager.instance.characters.Length; } }

        void Start()
        {
            Init();
        }

        public void Init()
        {
            // If the array already has one slot per character, it is kept, so instances built
            // earlier are reused and nothing is redrawn here.
            if (playerPackages.Length == charactersCount)
            {
                return;
            }

            // A fresh array of empty slots; the character at currentIndex is then built on demand
            // and shown.
            playerPackages = new PlayerPackage[charactersCount];
            SetCurrentCharacter(true);
        }

        public void NextCharacter()
        {
            SetCurrentCharacter(false);
            // With 4 characters, index 3 wraps to 0.
            currentIndex = (currentIndex + 1) % charactersCount;
            SetCurrentCharacter(true);
        }

        public void ShowCharacter(int index)
        {
            // Picking the index already on screen changes nothing, so the visible character is not
            // hidden and refreshed again.
            if (index == currentIndex)
            {
                return;
            }

            SetCurrentCharacter(false);
            currentIndex = index;
            SetCurrentCharacter(true);
        }

        public void PreviousCharacter()
        {
            SetCurrentCharacter(false);
            // Adding charactersCount before the modulo keeps the result non-negative: with 4
            // characters, index 0 becomes (0 + 4 - 1) % 4 = 3.
            currentIndex = (currentIndex + charactersCount - 1) % charactersCount;
            SetCurrentCharacter(true);
        }

        void SetCurrentCharacter(bool isEnabled)
        {
            Character currentCharacter = GetCurrentCharacter();
            currentCharacter.gameObject.SetActive(isEnabled);

            // Hiding only deactivates the object; position, buttons and texts are updated only for
            // the character being shown.
            if (isEnabled == false)
            {
                return;
            }

            currentCharacter.transform.position = targetPosition.position;
            SetButtons();
            SetTexts();
        }

        void SetButtons()
        {
            // When the flag is off, the buttons keep whatever interactable state they already had.
            if (this.disableLockedCharacters == false)
            {
                return;
            }

            if (buttonNext != null)
            {
                // Neighbours wrap through GetCharacterData, so with 3 characters at index 2 the
                // next button checks index 0, and at index 0 the previous button checks index 2.
                buttonNext.interactable = GetCharacterData(currentIndex + 1).isLocked == false;
            }
            if (buttonPrevious != null)
            {
                buttonPrevious.interactable = GetCharacterData(currentIndex - 1).isLocked == false;
            }
        }

        void SetTexts()
        {
            CharacterSelectData characterData = GetCharacterData(currentIndex);
            if (textName != null)
            {
                textName.text = characterData.name;
            }
            if (textLevel != null)
            {
                textLevel.text = string.Format("Level {0}/{1}", characterData.currentLevel, characterData.currentLevelCap);
            }
        }

        Character GetCurrentCharacter()
        {
            return GetCharacter(currentIndex);
        }

        Character GetCharacter(int index)
        {
            // Maps -1 to count-1 and count to 0; this holds for any index from -count upward.
            index = (index + charactersCount) % charactersCount;

            if (playerPackages[index] == null)
            {
                CreatePackage(index);
            }

            Character character = playerPackages[index].player;
            return character;
        }

        CharacterSelectData GetCharacterData(int index)
        {
            index = (index + charactersCount) % charactersCount;
            return CharacterManager.instance.characters[index];
        }

        void CreatePackage(int index)
        {
            // Builds the preview from this character's package prefab and disables jump, move,
            // dash, charge and dash attack, so the model cannot act on input.
            playerPackages[index] = Instantiate(CharacterManager.instance.characters[index].package);
            playerPackages[index].transform.parent = this.transform;
            PlayerController controller = playerPackages[index].player.GetController();
            controller.jumpEnabled = false;
            controller.moveEnabled = false;
            controller.dashEnabled = false;
            controller.chargeEnabled = false;
            controller.dashAttackEnabled = false;
        }
    }
}
