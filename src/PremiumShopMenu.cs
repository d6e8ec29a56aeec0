/*
 * Holds the premium shop panel; Start shows or hides it per hidesOnStart, and every ShowMenu call
 * re-runs GenerateContents on each section, so entries refresh on each opening.
 */
using UnityEngine;

public class PremiumShopMenu : MonoBehaviour
{
    public static PremiumShopMenu instance;
    public GameObject panel;
    public PremiumShopSection[] sections;
    public bool hidesOnStart;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (hidesOnStart)
        {
            CloseMenu();
        }
        else
        {
            ShowMenu();
        }
    }

    /// <summary>
    /// The static methods rely on instance, set in Awake.
    /// </summary>
    public static void ShowMenu()
    {
        instance.panel.SetActive(true);
        instance.Init();
	}

    public static void CloseMenu()
    {
        instance.panel.SetActive(false);
    }

    void Init()
	{
		InitializeSections();
	}

	void InitializeSections()
	{
		for (int i = 0; i < sections.Length; i++)
		{
			sections[i].GenerateContents();
		}
	}
}
