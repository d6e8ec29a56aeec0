/*
 * At Start, loads each button's saved stage data and refreshes it; stages are numbered by array
 * position, element 0 being stage 1.
 */
using UnityEngine;

public class StageButtonManager : MonoBehaviour
{
	public StageButton[] stageButtons;

	void Start()
	{
		LoadStagesData();
	}

	void LoadStagesData()
	{
		for (int i = 0; i < stageButtons.Length; i++)
		{
			StageData stageData = DataManager.GetStageData(stageButtons[i].stageInfo.chapterNumber, i + 1);
			stageButtons[i].stageInfo = stageData.ToStageInfo(stageButtons[i].stageInfo);
			stageButtons[i].stageInfo.stageNumber = i + 1;
			stageButtons[i].UpdateStageButton();
		}
	}
}
