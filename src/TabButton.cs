using UnityEngine;
using UnityEngine.EventSystems;

/*
//  This class is the base for tab button which is a derivative of Toggle.
//  Requires :  - TabButtonGroup to be constructed.
//  Methods :   - Show unselected tabs when clicking overide function in GroupPanel derivative
//              - Chance views when clicking
*/

public class TabButton : MonoBehaviour, IPointerClickHandler
{
    #region Initializables
    /// <summary>
    /// Toggles between its two display objects when the group selects or deselects it.
    /// </summary>
    public GameObject selectedDisplay;
    public GameObject unselectedDisplay;

    public TabButtonGroup group;
    #endregion


    #region Awake()
    /// <summary>
    /// Registering in Awake puts every tab in the group before the group's Start draws the
    /// selection. The group reference must be set in the inspector.
    /// </summary>
    private void Awake()
    {
        RegisterToGroup();
    }
    #endregion

    private void Start()
    {
        
    }

    #region Register To Group
    protected virtual void RegisterToGroup()
    {
        /// Register the button so that it saws increase the tabs array.
        group.RegisterTab(this);
    }
    #endregion

    #region On Pointer Click(Button)
    public void OnPointerClick(PointerEventData data)
    {
        OnClick();
    }
    #endregion

    #region On Click()
    protected virtual void OnClick()
    {
        group.SelectTab(this);
    }
    #endregion


    #region Show Selected/Unselected
    public void ShowSelected()
    {
        selectedDisplay.SetActive(true);
        unselectedDisplay.SetActive(false);
    }
    #endregion

    #region Show Unselected/Unselected
    public void ShowUnselected()
    {
        selectedDisplay.SetActive(false);
        unselectedDisplay.SetActive(true);
    }
    #endregion
}
