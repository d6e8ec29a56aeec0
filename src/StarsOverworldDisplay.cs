using UnityEngine;
using UnityEngine.UI;

public class StarsOverworldDisplay : MonoBehaviour
{
    public Text textStarsCount;

    // Start is called before the first frame update
    void Start()
    {
        // Requires the stage screen's menu instance to exist before this Start runs.
        textStarsCount.text = StageScreen.StageScreenMenu.instance.GetTotalStars().ToString();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
