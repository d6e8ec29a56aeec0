using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;

public class VictoryScreen : MonoBehaviour {
    public static VictoryScreen instance; //!< Static instance
    public GameObject panel; //!< The victory screen panel
    public Image rewardIcon; //!< The reward icon
    public Text rewardName; //!< The reward name text
    public Text rewardAmount; //!< The reward amount text
    public Text goldReward; //!< The gold reward amount text
    public Text gemReward; //!< The gem reward amount text
    public TextCountingEffect countingEffect; //!< The counting effect 
    public GameObject[] stars; //!< List of star objects
    public ClipVolumeData starClipVolumeData; //!< The audio data used for stars
    public ScreenPositionEffector starDustEffect; //!< The star dust effect object
    public int pickedUpCoins; //!< The amount of picked up coins

    private void Awake () {
        instance = this;
    }

    private void Start () {
        panel.SetActive(false);
    }

    /// <summary>
    /// Initializes the VictoryScreen
    /// </summary>
    [Button]
    public void Initialize () {
        SetRewardInfo();
        panel.SetActive(true);
        StartEffect();
        
        // Fades the "bgm" channel when the panel shows.
        AudioFadeOther.StartFade(true, 0.4f, "bgm");
    }

    /// <summary>
    /// Sets the reward info based on the current LootData
    /// </summary>
    private void SetRewardInfo () {
        var stageInfo = GameManager.GetSelectedStageInfo();
        var data = stageInfo.GetLevelInfoOfDifficulty(GameManager.instance.stageDifficulty);
        var reward = data.reward;
        var goldReward = data.goldReward;
        var gemReward = data.gemReward;

        //If stage is already completed, apply reward on the StageInfo level
        if (data.completed) {
            gemReward = 0;
            goldReward = stageInfo.autoLootGold;
            reward = stageInfo.autoLootReward;
        }
        //Set Reward Info
        this.rewardIcon.sprite = reward.inventoryItem.icon;
        this.rewardName.text = reward.inventoryItem.name;
        // Coins picked up during play are added on top of the gold reward.
        this.goldReward.text = (pickedUpCoins + goldReward).ToString();
        this.gemReward.text = gemReward.ToString();
        // Star count follows the difficulty index; star i shows when i <= difficulty, so
        // difficulty 0 shows one star.
        SetStarts((int)GameManager.instance.stageDifficulty);
        // An amount of 1 or less shows no number.
        if (reward.amount > 1) {
            this.rewardAmount.text = reward.amount.ToString();
        }
        else {
            this.rewardAmount.text = string.Empty;
        }
    }

    /// <summary>
    /// Starts the counting text effect
    /// </summary>
    private void StartEffect () {
        // Counting always starts from 0.
        countingEffect.startCount = 0;
        countingEffect.StartCountEffect();
    }

    /// <summary>
    /// Enables the star displays based on the received count
    /// </summary>
    /// <param name="count"></param>
    private void SetStarts (int count) {
        for (int i = 0; i < stars.Length; i++) {
            stars[i].SetActive(i <= count);
        }
    }

    /// <summary>
    /// Plays the clip if star at the index is active
    /// </summary>
    /// <param name="starIndex"></param>
    public void PlayStarAudio (int starIndex) {
        // Only stars shown for this difficulty play audio; a negative index throws.
        if (starIndex < stars.Length && stars[starIndex].activeSelf == true) {
            StaticAudioSource.Play(starClipVolumeData);
        }
    }

    /// <summary>
    /// Creates a dust at the star position
    /// </summary>
    /// <param name="starIndex"></param>
    public void ShowStarDust (int starIndex) {
        if (starIndex < stars.Length && stars[starIndex].activeSelf == true) {
            // The effect template is rebuilt on each call, with both points at the same star, and
            // then cloned; the clone keeps these points.
            starDustEffect.pointsArray = new ScreenPositionEffector.ReferenceScreenPoints[1];
            starDustEffect.pointsArray[0].points = new RectTransform[2];
            starDustEffect.pointsArray[0].points[0] = stars[starIndex].GetComponent<RectTransform>();
            starDustEffect.pointsArray[0].points[1] = stars[starIndex].GetComponent<RectTransform>();
            var effect = Instantiate(starDustEffect, starDustEffect.transform.parent);
            effect.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Called when the player presses a button to go back to the overworld scene
    /// </summary>
    public void BackToOverworld () {
        // The scene name must match the build settings exactly.
        SceneLoaderMain.LoadScene("Over World", LoadSceneMode.Single);
    }
}
