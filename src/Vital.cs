/*
 * Tracks an integer resource kept between 0 and total, and raises OnVitalChange after every
 * Consume or Add, while subclasses override OnZero to react when it runs out.
 */
using UnityEngine;

public class Vital : MonoBehaviour
{
    public int current = 10;
    public int total = 10;

    public event VitalChangeHandler OnVitalChange;

    public virtual void Consume(int count)
    {
        this.current -= count;
        if (this.current < 0)
        {
            this.current = 0;
        }

        // OnZero runs on every Consume that leaves the value at zero, even when it was already
        // zero.
        if (this.current <= 0)
        {
            OnZero();
        }

        if (OnVitalChange != null)
        {
            OnVitalChange();
        }
    }

    public virtual void Add(int count)
    {
        this.current += count;
        if (this.current > this.total)
        {
            this.current = this.total;
        }


        if (OnVitalChange != null)
        {
            OnVitalChange();
        }
    }

    public float GetRate()
    {
        return (float)this.current / (float)this.total;
    }

    public virtual void OnZero()
    {

    }
}
