using System;
using UnityEngine;

/// <summary>
/// Singleton of the overworld: the energy that playing and auto-looting spend. Below maxEnergy it
/// regenerates one point every regenIntervalSeconds of the device clock, also while the game is
/// closed; nextRegenTime is when the next point comes (at full energy, the time the last one came).
/// </summary>
public class EnergyManager : MonoBehaviour
{
    public static EnergyManager instance;

    public int energy;
    public int maxEnergy = 20;
    /// <summary>
    /// When false, energy is unlimited: nothing is spent.
    /// </summary>
    public bool usesEnergy = true;
    public float regenIntervalSeconds = 300f;
    public DateTime nextRegenTime;

    void Awake()
    {
        // Set first: DataManager.GetEnergy reads maxEnergy through the instance.
        instance = this;
        energy = DataManager.GetEnergy();
        nextRegenTime = DataManager.GetNextRegenTime();
        Regenerate();
    }

    void Update()
    {
        Regenerate();
    }

    public void ConsumeEnergy(int amount)
    {
        if (!usesEnergy || amount <= 0)
        {
            return;
        }

        bool wasFull = energy >= maxEnergy;
        energy = System.Math.Max(0, energy - amount);

        // Leaving full energy starts the regeneration clock; below full it is already running.
        if (wasFull && energy < maxEnergy)
        {
            DateTime now = DateTime.Now;
            DataManager.SaveLastRegenTime(now);
            nextRegenTime = now.AddSeconds(regenIntervalSeconds);
        }

        Save();
    }

    /// <summary>
    /// Gives every point whose time has come, each moving nextRegenTime on by one interval.
    /// </summary>
    void Regenerate()
    {
        if (!usesEnergy || energy >= maxEnergy)
        {
            return;
        }

        DateTime now = DateTime.Now;
        if (nextRegenTime > now)
        {
            return;
        }

        if (regenIntervalSeconds <= 0f)
        {
            energy = maxEnergy;
            nextRegenTime = now;
            DataManager.SaveLastRegenTime(now);
            Save();
            return;
        }

        while (energy < maxEnergy && nextRegenTime <= now)
        {
            energy++;
            DataManager.SaveLastRegenTime(nextRegenTime);
            if (energy < maxEnergy)
            {
                nextRegenTime = nextRegenTime.AddSeconds(regenIntervalSeconds);
            }
        }

        Save();
    }

    /// <summary>
    /// Saves the energy and shows it on the energy menu, when one is open.
    /// </summary>
    void Save()
    {
        DataManager.SaveEnergy(energy);
        DataManager.SaveNextRegenTime(nextRegenTime);
        EnergySystemMenu menu = FindObjectOfType<EnergySystemMenu>();
        if (menu != null)
        {
            menu.SetEnergyDisplay();
        }
    }
}
