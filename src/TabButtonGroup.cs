using UnityEngine;
using UnityEngine.UI;

/*
//  This class is the base for tab buttons which is a derivative of Toggle group.
//  Requires :  - TabButton for tabs to work.
//  Methods :   - Show selected tabs.
//              - Make all other tabs unselected.  
*/

public class TabButtonGroup : MonoBehaviour
{
    public TabButton selectedTab;
    public TabButton[] tabs;

    private void Start()
    {
        UpdateTabDisplay();
    }


    #region Register Tabs
    /// <summary>
    /// Appends to the end, so tabs appear in the order their Awake runs, which Unity does not
    /// promise.
    /// </summary>
    public void RegisterTab(TabButton tab)
    {
        /// Call it from inside TabButton Script. And provide all the tab buttons. 
        IncreaseTabsSize();
        tabs[tabs.Length - 1] = tab;
    }

    /// <summary>
    /// Grows the array when the index is past its end; an existing tab at that index is replaced.
    /// </summary>
    public void RegisterTab(TabButton tab, int preferredIndex)
    {
        /// Call it from inside TabButton Script. And provide all the tab buttons. With preferred index.
        if (tabs.Length - 1 < preferredIndex)
        {
            SetTabsSize(preferredIndex + 1);
        }

        tabs[preferredIndex] = tab;
    }

    #region Set Tabs Size
    /// <summary>
    /// Copies into a new array one longer; the old array is discarded.
    /// </summary>
    void IncreaseTabsSize()
    {
        /// Increase tabs array by one
        TabButton[] copyTabs = tabs;

        tabs = new TabButton[tabs.Length + 1];
        System.Array.Copy(copyTabs, tabs, copyTabs.Length);
    }

    void SetTabsSize(int newSize)
    {
        /// This function is called whenever you need to change the size of the Tabs.
        TabButton[] copyTabs = tabs;

        tabs = new TabButton[newSize];

        // Shrinking keeps only the first newSize tabs.
        int sizeToCopy = newSize < copyTabs.Length ? newSize : copyTabs.Length;

        System.Array.Copy(copyTabs, tabs, sizeToCopy);
    }
    #endregion
    #endregion

    public void SelectTab(TabButton tab)
    {
        selectedTab = tab;

        UpdateTabDisplay();
    }

    /// <summary>
    /// With no selected tab, every tab shows unselected.
    /// </summary>
    private void UpdateTabDisplay()
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            if (selectedTab != null && tabs[i] == selectedTab)
            {
                tabs[i].ShowSelected();
            }
            else
            {
                tabs[i].ShowUnselected();
            }
        }
    }
}
