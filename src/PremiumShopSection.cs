/*
 * One shop section: GenerateContents initializes its entries directly for STATIC content, while
 * DYNAMIC content first calls the OnContentsGenerated hook, empty here, that subclasses override.
 */
using UnityEngine;
using Sirenix.OdinInspector;
public class PremiumShopSection : MonoBehaviour
{
	public enum ContentLayout
    {
		GRID,
		VERTICAL,
		HORIZONTAL
    }

	public enum ContentGenerationType
    {
		STATIC,
		DYNAMIC
    }

	public float sectionHeight;
	public ContentGenerationType contentGenerationType;

	public PremiumShopEntry[] entries;

	[HideInInspector]
	public ShopItemStock[] products;

	[ShowIf("isContentDynamic", true)]
	public PremiumShopEntry entryPrefab;

	/// <summary>
	/// Drives the ShowIf attribute, so entryPrefab appears in the inspector only for DYNAMIC
	/// sections.
	/// </summary>
	bool isContentDynamic => contentGenerationType == ContentGenerationType.DYNAMIC;

	public RectTransform GetRectTrans()
	{
		return GetComponent<RectTransform>();
	}

	public void GenerateContents()
	{
		if (contentGenerationType == ContentGenerationType.STATIC)
		{
			InitializeContents();
			return;
		}

		OnContentsGenerated();
		InitializeContents();
	}

	public void InitializeContents()
	{
		for (int i = 0; i < entries.Length; i++)
		{
			// Empty slots in the entries array are skipped.
			if (entries[i] != null)
			{
				entries[i].Init();
			}
		}
	}

	public virtual void OnContentsGenerated()
	{
	}
}
