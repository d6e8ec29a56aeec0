/*
 * A difficulty tab that can be locked: SetUnlock toggles the optional locked and unlocked visuals,
 * and clicks act only when unlocked, setting GameManager's difficulty and refreshing
 * StageInfoMenu.
 */
using UnityEngine;

public class StageDifficultyButton : TabButton {

	public StageInfo.Difficulty difficulty;
	public bool isUnlocked;
	public GameObject unlockedObject;
    public GameObject lockedObject;

    public void SetUnlock(bool isUnlocked)
    {
        if(isUnlocked)
        {
            Unlock();
        }
        else
        {
            Lock();
        }
    }

    void Unlock()
    {
        isUnlocked = true;
        SetDisplay();
    }

    void Lock()
    {
        isUnlocked = false;
		SetDisplay();
    }

	void SetDisplay()
    {
        // Either object may be left unassigned.
        if(unlockedObject != null)
            unlockedObject.SetActive(isUnlocked);
        if(lockedObject != null)
			lockedObject.SetActive(!isUnlocked);
    }

    protected override void RegisterToGroup()
    {
        // Registered at the difficulty's integer value, which StageInfoMenu.SetSelectedTab uses to
        // look tabs up.
        group.RegisterTab(this, (int)difficulty);
    }

    protected override void OnClick()
    {
        if(isUnlocked)
        {
            base.OnClick();
            GameManager.instance.stageDifficulty = difficulty;
            StageInfoMenu.StageDifficultyChanged();
        }
        else
        {
            // Locked tabs only log; selection and difficulty stay unchanged.
            Debug.Log("Locked. Finish the previous difficulty 1st");
        }
    }
}
