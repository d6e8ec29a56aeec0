/*
 * Counts hits down from maxDurability: each OnHit lowers durability and fires the "hit" trigger,
 * or "break" at zero; OnBreak removes the jar and shows its rewards.
 */
using UnityEngine;
using UnityEngine.UI;

public class BreakableLootJarDisplay : MonoBehaviour
{
	public int durability;
	public Animator animator;
	public int maxDurability = 10;
	void Start()
	{
		durability = maxDurability;
	}

	public void OnHit()
	{
		durability--;
		if (durability <= 0)
		{
			animator.SetTrigger("break");
		}
		else
		{
			animator.SetTrigger("hit");
		}
	}

	public void OnBreak()
    {
		Destroy(this.gameObject);
		LootJarUI.instance.DisplayRewards();
    }
}
