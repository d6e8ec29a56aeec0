/*
 * Shows the player's energy and a countdown to the next regeneration. It caches EnergyManager's
 * next regen time. Once that time passes, it refreshes the energy text and reads the time again.
 * The countdown panel is hidden when no future regen is pending or when energy is full.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class EnergySystemMenu : MonoBehaviour
{
	public Text regenCountdownText;
    public Text energyText;
    public GameObject countdownPanel;
    private DateTime nextRegen;

    void Start()
    {
    	SetEnergyDisplay();

    	GetNextRegen();
    }

    void Update()
    {
    	SetRegenCountdown();
    }

    public void SetEnergyDisplay()
    {
    	if (EnergyManager.instance.usesEnergy)
    	{
    		energyText.text = string.Format("{0}/{1}", EnergyManager.instance.energy, EnergyManager.instance.maxEnergy);
    	}
    	else
    	{
    		energyText.text = "UNLI";
    	}
    }

    private void SetRegenCountdown()
    {
    	// The energy text is refreshed only here and at Start, so it updates when a cached regen
    	// time goes by.
    	if (IsRegenOver())
    	{
    		SetEnergyDisplay();
	    	GetNextRegen();

	    	// If the freshly read time is still in the past, no regen is scheduled ahead, so there
	    	// is nothing to count down.
	    	if (IsRegenOver())
	    	{
	    		countdownPanel.SetActive(false);
	    		return;
	    	}
    	}

    	// At full energy the panel is hidden and no countdown runs.
    	if (EnergyManager.instance.energy >= EnergyManager.instance.maxEnergy)
    	{
    		countdownPanel.SetActive(false);
    		return;
    	}

    	DisplayCountdown();
    }

    private void GetNextRegen()
    {
    	nextRegen = EnergyManager.instance.nextRegenTime;
    }

    private bool IsRegenOver()
    {
    	if (nextRegen < DateTime.Now)
    	{
    		return true;
    	}

    	return false;
    }

    private void DisplayCountdown()
    {
    	countdownPanel.SetActive(true);
    	// The cast truncates, so 125.8 seconds becomes 125 and shows as 2:05.
    	int secondsLeft = (int)(nextRegen - DateTime.Now).TotalSeconds;

    	int minutes = secondsLeft / 60;
    	int seconds = secondsLeft % 60;

    	regenCountdownText.text = string.Format("{0}:{1:00}", minutes, seconds);
    }
}
