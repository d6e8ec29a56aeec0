/*
 * Saves and loads the player's progress as small files under Unity's persistentDataPath, with one
 * BinaryFormatter-serialized value per file, grouped into one folder per feature: stages,
 * characters, moves, daily quests, inventory, shops, energy, tutorial variables, cooldowns, cats,
 * stars and autoloot. Most records come in a Save/Get/Delete trio that builds the same file path
 * from its arguments, so each Get must cast to the type its Save wrote. When its file is absent, a
 * Get returns a default value, such as zero, null, an empty array, a default DateTime or
 * DateTime.Now, so callers can read before anything has been saved. Unlock flags are empty files,
 * and only their presence counts. DeleteAllData resets everything by emptying every folder, and
 * also removes the team file and the "Energy" PlayerPrefs key, which lie outside those folders.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Tutorial;

public class DataManager : MonoBehaviour
{
    /// <summary>
    /// One formatter is shared by every method. Its output carries the runtime type, so a Get cast
    /// must match what the paired Save wrote, for example int[] for team indexes or DateTime for
    /// start times.
    /// </summary>
    public static BinaryFormatter bf = new BinaryFormatter();


    /// <summary>
    /// This file sits directly in persistentDataPath rather than in a feature folder, so
    /// DeleteAllFilesInDirectory never reaches it. DeleteAllData removes it with a separate call
    /// for that reason.
    /// </summary>
    private static string teamCharacterIndexesPath = Application.persistentDataPath + "/team_data.dat"; //유저가 가진 캐릭터들의 인덱스 리스트를 저장

    /// <summary>
    /// This one folder holds stage records, chapter unlock flags and stage loadouts, so
    /// DeleteStagesData clears all three kinds together.
    /// </summary>
    private static string stageDataPath = Application.persistentDataPath + "/stage_data";

    /// <summary>
    /// Each character name can own two files here: "&lt;name&gt;level.dat" holds its LevelData and
    /// "&lt;name&gt;_unlock.dat" is an empty unlock flag.
    /// </summary>
    private static string characterLevelPath = Application.persistentDataPath + "/characters"; // 캐릭터 레벨 폴더 이름
    private static string moveDataPath = Application.persistentDataPath + "/moves"; // 필살기 폴더 이름
    private static string dailyQuestPath = Application.persistentDataPath + "/daily_quest"; // 데일리 퀘스트 기록 폴더
    private static string inventoryPath = Application.persistentDataPath + "/inventory"; // 인벤토리
    private static string shopPath = Application.persistentDataPath + "/shop"; // 상점 기록 폴더
    private static string premiumShopPath = Application.persistentDataPath + "/premium_shop"; // 로루 상점 기록 폴더
    private static string energyPath = Application.persistentDataPath + "/energy"; // 가챠 에너지 폴더
    private static string variablePath = Application.persistentDataPath + "/variables"; // 튜토리얼 변수 폴더
    private static string cooldownPath = Application.persistentDataPath + "/cooldown"; // 퀵루팅 조직 상점 등에 대한 쿨타임 폴더
    /// <summary>
    /// Holds the equipped-cat index array in equiped.dat next to one CatData file per cat index.
    /// </summary>
    private static string catDataPath = Application.persistentDataPath + "/cats_data";
    /// <summary>
    /// Holds one star count per chapter.
    /// </summary>
    private static string starDataPath = Application.persistentDataPath + "/stars_data";
    /// <summary>
    /// Holds the autoloot start time, the lootable index list, the unlock flag and one item index
    /// per chapter and stage, all in one folder.
    /// </summary>
    private static string autolootPath = Application.persistentDataPath + "/autoloot";

    /// <summary>
    /// With no saved file this returns a one-slot array holding 0, not an empty array like the
    /// other index getters, so callers always see at least one entry.
    /// </summary>
    public static int[] GetTeamCharacterIndexes()
    {
        int[] tmp = new int[1];

        if (File.Exists(teamCharacterIndexesPath))
        {
            var file = File.Open(teamCharacterIndexesPath, FileMode.Open);

            tmp = (int[])(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    /// <summary>
    /// File.Create truncates any existing file, so the whole array is replaced rather than merged.
    /// </summary>
    public static void SaveTeamCharacterIndexes(int[] indexes)
    {
        var file = File.Create(teamCharacterIndexesPath);

        bf.Serialize(file, indexes);
        file.Close();
    }

    public static void DeleteTeamCharacterIndexes()
    {
        File.Delete(teamCharacterIndexesPath);
    }

    /// <summary>
    /// The name is joined to "level.dat" with no separator. For example, "Kay" becomes
    /// characters/Kaylevel.dat. Names that differ only in a trailing "level" therefore cannot
    /// collide with the unlock file, which uses "_unlock.dat".
    /// </summary>
    public static void SaveCharacterLevel(string characterName, LevelData data)
    {
        if (!Directory.Exists(characterLevelPath))
        {
            Directory.CreateDirectory(characterLevelPath);
        }

        string savePath = characterLevelPath + "/" + characterName + "level.dat";

        var file = File.Create(savePath);

        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Returns null when the character has never been saved, so callers must handle null.
    /// </summary>
    public static LevelData GetCharacterLevel(string characterName)
    {
        LevelData tmp = null;

        string loadPath = characterLevelPath + "/" + characterName + "level.dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (LevelData)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    /// <summary>
    /// Unlocking writes an empty file, and only its presence is checked later. CreateDirectory does
    /// nothing when the folder already exists, so no existence test is needed first.
    /// </summary>
    public static void UnlockCharacter(string characterName)
    {
        Directory.CreateDirectory(characterLevelPath);
        string savePath = characterLevelPath + "/" + characterName + "_unlock.dat";

        var file = File.Create(savePath);

        file.Close();
    }

    /// <summary>
    /// Only checks that the file exists and never reads its contents.
    /// </summary>
    public static bool IsCharacterUnlocked(string characterName)
    {
        string loadPath = characterLevelPath + "/" + characterName + "_unlock.dat";

        if (File.Exists(loadPath))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Removes both the level record and the unlock flag for one name. Each is deleted only if
    /// present, so calling this for an unknown name does nothing.
    /// </summary>
    public static void DeleteCharacterData(string characterName)
    {
        string savePath = characterLevelPath + "/" + characterName + "level.dat";
        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }

        string tmpPath = characterLevelPath + "/" + characterName + "_unlock.dat";
        if (File.Exists(tmpPath))
        {
            File.Delete(tmpPath);
        }
    }

    /// <summary>
    /// Move unlocks are empty flag files named after the move, for example
    /// "moves/&lt;moveName&gt;.dat".
    /// </summary>
    public static void UnlockMove(string moveName)
    {
        if (!Directory.Exists(moveDataPath))
        {
            Directory.CreateDirectory(moveDataPath);
        }

        string savePath = moveDataPath + string.Format("/{0}.dat", moveName);

        var file = File.Create(savePath);

        file.Close();
    }

    /// <summary>
    /// This check creates the moves folder as a side effect, even when it only reports false.
    /// </summary>
    public static bool IsMoveUnlocked(string moveName)
    {
        if (!Directory.Exists(moveDataPath))
        {
            Directory.CreateDirectory(moveDataPath);
        }

        string savePath = moveDataPath + string.Format("/{0}.dat", moveName);

        if (File.Exists(savePath))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The folder is created first because File.Delete throws when the directory is missing. In an
    /// existing folder, deleting an absent file does nothing.
    /// </summary>
    public static void DeleteMove(string moveName)
    {
        if (!Directory.Exists(moveDataPath))
        {
            Directory.CreateDirectory(moveDataPath);
        }

        string savePath = moveDataPath + string.Format("/{0}.dat", moveName);

        File.Delete(savePath);
    }

    public static void SaveEquipedCatsIndexes(int[] indexes)
    {
        if (!Directory.Exists(catDataPath))
        {
            Directory.CreateDirectory(catDataPath);
        }

        string savePath = catDataPath + "/equiped.dat";

        var file = File.Create(savePath);

        bf.Serialize(file, indexes);
        file.Close();
    }

    /// <summary>
    /// Returns an empty array when nothing is equipped or saved.
    /// </summary>
    public static int[] GetEquipedCatsIndexes()
    {
        if (!Directory.Exists(catDataPath))
        {
            Directory.CreateDirectory(catDataPath);
        }

        string savePath = catDataPath + "/equiped.dat";

        int[] tmp = new int[0];

        if (File.Exists(savePath))
        {
            var file = File.Open(savePath, FileMode.Open);

            tmp = (int[])(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    /// <summary>
    /// Returns early when the folder was never created, so nothing is created just to delete.
    /// </summary>
    public static void DeleteEquipedCatsIndexes()
    {
        if (!Directory.Exists(catDataPath))
        {
            return;
        }

        string savePath = catDataPath + "/equiped.dat";

        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }
    }

    /// <summary>
    /// Cat files are named by index, for example index 3 becomes cats_data/3.dat. A cat with no
    /// file comes back as a freshly constructed CatData rather than null.
    /// </summary>
    public static CatData LoadCatData(int catIndex)
    {
        if (!Directory.Exists(catDataPath))
        {
            Directory.CreateDirectory(catDataPath);
        }

        string savePath = catDataPath + "/" + catIndex + ".dat";

        CatData tmp = new CatData();

        if (File.Exists(savePath))
        {
            var file = File.Open(savePath, FileMode.Open);

            tmp = (CatData)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    /// <summary>
    /// Overwrites the whole record for that index. It shares a folder with equiped.dat, and both
    /// are cleared by DeleteAllData.
    /// </summary>
    public static void SaveCatData(CatData catData, int catIndex)
    {
        if (!Directory.Exists(catDataPath))
        {
            Directory.CreateDirectory(catDataPath);
        }

        string savePath = catDataPath + "/" + catIndex + ".dat";

        var file = File.Create(savePath);

        bf.Serialize(file, catData);
        file.Close();
    }

    // 모든 데일리 퀘스트 고유 진행 데이터를 지움. 정상적인 프로세스에서는 이것을 호출할 필요가 없음. 테스트 때만 쓸 것. 이것 하나 호출하면 리워드 수령 모두 날아가니 쓰지말 것.
    public static void DeleteDailyQuestProgress()
    {
        // Nothing to delete if the folder was never created.
        if (!Directory.Exists(dailyQuestPath)) { return; }

        // The pattern matches only the per-slot progress files such as "0_progress.dat". The
        // unlock flag, indexes.dat, start.dat and unlocked.dat in the same folder survive.
        string[] files = Directory.GetFiles(dailyQuestPath, "*_progress.dat");

        for (int i = 0; i < files.Length; i++)
        {
            File.Delete(files[i]);
        }
    }

    // 데일리 퀘스트 해금. 그 이후로는 영원히 데일리 퀘스트 기능을 쓸 수 있음.
    public static void UnlockDQFeature()
    {
        if (!Directory.Exists(dailyQuestPath))
        {
            Directory.CreateDirectory(dailyQuestPath);
        }

        // An empty flag file in the daily quest folder. DeleteDailyQuestProgress leaves it, but
        // DeleteAllData removes it.
        string savePath = dailyQuestPath + "/unlock.dat";

        var file = File.Create(savePath);

        file.Close();
    }

    // 데일리 퀘스트가 해금되었는지를 검사
    public static bool IsDQFeatureUnlocked()
    {
        if (!Directory.Exists(dailyQuestPath))
        {
            Directory.CreateDirectory(dailyQuestPath);
        }

        bool tmp = false;
        string loadPath = dailyQuestPath + "/unlock.dat";

        if (File.Exists(loadPath))
        {
            tmp = true;
        }

        return tmp;
    }

    // 데일리 퀘스트 해금 데이터를 지움. 정상적인 프로세스에서는 이것을 호출할 필요가 없음. 테스트 때만 쓸 것.
    public static void DeleteDQFeatureUnlock()
    {
        // Deletes only the feature flag and leaves the quest indexes, progress and start time in
        // place.
        string savePath = dailyQuestPath + "/unlock.dat";

        File.Delete(savePath);
    }

    // 유저가 현재 획득 가능한 데일리퀘스트의 인덱스를 저장함.
    public static void SaveDailyQuestIndexes(int[] indexes)
    {
        if (!Directory.Exists(dailyQuestPath))
        {
            Directory.CreateDirectory(dailyQuestPath);
        }

        string savePath = dailyQuestPath + "/indexes.dat";

        var file = File.Create(savePath);

        bf.Serialize(file, indexes);
        file.Close();
    }

    // 유저가 현재 획득 가능한 데일리퀘스트의 인덱스를 불러옴. 별다른 처리가 없었다면 DailyQuestManager에서 불러옴.
    public static int[] GetDailyQuestIndexes()
    {
        if (!Directory.Exists(dailyQuestPath))
        {
            Directory.CreateDirectory(dailyQuestPath);
        }

        // Empty array when no quest indexes have been saved yet.
        int[] tmp = new int[0];

        string loadPath = dailyQuestPath + "/indexes.dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (int[])(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    // 획득 가능한 데일리 퀘스트 인덱스 목록을 지움.
    public static void DeleteDailyQuestRecords()
    {
        string savePath = dailyQuestPath + "/indexes.dat";

        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }
    }

    // 데일리 퀘스트 고유 진행 데이터를 불러옴. 데일리 퀘스트를 UI에 띄우거나, 퀘스트 진행상황을 UI에 띄울 때, 또 리워드 수령 여부 검사를 할 때 쓰임.
    // 획득 가능 인덱스 A에 해당하는 *데일리 퀘스트 고유 인덱스 B 데이터를 불러오고자 할 때는 DailyQuestData 클래스의 고유 인덱스 B를 넣어주는 게 아니라 획득 가능 인덱스 A를 넣어줘야 함.
    // ex) 획득 가능 인덱스[0]에 4개의 데일리 퀘스트 고유 인덱스 중 [2]가 있을 경우 DailyQuestProgressData dailyQuestProgress = GetDailyQuestProgress(0);으로 해줄 것.
    public static DailyQuestProgressData GetDailyQuestProgress(int index)
    {
        if (!Directory.Exists(dailyQuestPath))
        {
            Directory.CreateDirectory(dailyQuestPath);
        }

        // Null, not a fresh object, when no progress has been saved for that slot, so callers must
        // check before reading it.
        DailyQuestProgressData tmp = null;

        // For example, slot 0 reads daily_quest/0_progress.dat. SaveDailyQuestProgress builds the
        // same name, which is what pairs the two.
        string loadPath = dailyQuestPath + "/" + index + "_progress.dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (DailyQuestProgressData)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    // 획득 가능 인덱스 A에 해당하는 데일리 퀘스트 고유 진행 데이터를 저장함.
    public static void SaveDailyQuestProgress(int index, DailyQuestProgressData data)
    {
        if (!Directory.Exists(dailyQuestPath))
        {
            Directory.CreateDirectory(dailyQuestPath);
        }

        string savePath = dailyQuestPath + "/" + index + "_progress.dat";

        var file = File.Create(savePath);

        bf.Serialize(file, data);
        file.Close();
    }

    // 데일리 퀘스트가 처음 시작된 시간을 저장함.
    public static void SaveDailyQuestStart(System.DateTime date)
    {
        if (!Directory.Exists(dailyQuestPath))
        {
            Directory.CreateDirectory(dailyQuestPath);
        }

        string savePath = dailyQuestPath + "/start.dat";

        var file = File.Create(savePath);

        bf.Serialize(file, date);
        file.Close();
    }

    /// <summary>
    /// Missing start data yields the default DateTime, 1 January of year 1, which callers can treat
    /// as "never started".
    /// </summary>
    public static System.DateTime GetDailyQuestStart()
    {
        System.DateTime tmp = new System.DateTime();

        string loadPath = dailyQuestPath + "/start.dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (System.DateTime)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    public static void DeleteDailyQuestStart()
    {
        string savePath = dailyQuestPath + "/start.dat";

        File.Delete(savePath);
    }

    /// <summary>
    /// This reads "unlocked.dat", a list of ints, which is a different file from the "unlock.dat"
    /// feature flag. It returns an empty list when nothing is saved.
    /// </summary>
    public static System.Collections.Generic.List<int> GetUnlockedDQIndexes()
    {
        System.Collections.Generic.List<int> tmp = new System.Collections.Generic.List<int>();

        string loadPath = dailyQuestPath + "/unlocked.dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (System.Collections.Generic.List<int>)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    public static void SaveUnlockedDQIndexes(System.Collections.Generic.List<int> indexes)
    {
        // CreateDirectory does nothing when the folder exists, so the save can run before any
        // other daily quest data.
        Directory.CreateDirectory(dailyQuestPath);
        string savePath = dailyQuestPath + "/unlocked.dat";

        var file = File.Create(savePath);

        bf.Serialize(file, indexes);
        file.Close();
    }

    public static void DeleteUnlockedDQIndexes()
    {
        string savePath = dailyQuestPath + "/unlocked.dat";

        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }
    }

    /// <summary>
    /// Single-number stages are stored as "stage&lt;stage&gt;.data", for example stage 3 becomes
    /// stage3.data.
    /// </summary>
    public static void SaveStage(StageData data, int stageNumber)
    {
        if (!Directory.Exists(stageDataPath))
        {
            Directory.CreateDirectory(stageDataPath);
        }

        string savePath = stageDataPath + "/" + string.Format("stage{0}.data", stageNumber);

        var file = File.Create(savePath);

        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Chapter stages use "stage&lt;chapter&gt;-&lt;stage&gt;.data", for example chapter 2 stage 3
    /// becomes stage2-3.data. This is a separate file from the single-number stage3.data.
    /// </summary>
    public static void SaveStage(StageData data, int chapterNumber, int stageNumber)
    {
        if (!Directory.Exists(stageDataPath))
        {
            Directory.CreateDirectory(stageDataPath);
        }

        string savePath = stageDataPath + "/" + string.Format("stage{0}-{1}.data", chapterNumber, stageNumber);

        var file = File.Create(savePath);

        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Returns a new StageData when nothing is saved, so callers never get null.
    /// </summary>
    public static StageData GetStageData(int stageNumber)
    {
        StageData tmp = new StageData();

        string loadPath = stageDataPath + "/" + string.Format("stage{0}.data", stageNumber);

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (StageData)(bf.Deserialize(file));

            file.Close();
        }

        // Stage 1 is marked unlocked after loading, whatever the file says, so the first stage is
        // always playable. The change is only in the returned object and is not written back.
        if (stageNumber == 1)
        {
            tmp.unlocked = true;
        }

        return tmp;
    }

    public static StageData GetStageData(int chapterNumber, int stageNumber)
    {
        StageData tmp = new StageData();

        string loadPath = stageDataPath + "/" + string.Format("stage{0}-{1}.data", chapterNumber, stageNumber);

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (StageData)(bf.Deserialize(file));

            file.Close();
        }

        // In the chapter form, stage 1 of every chapter is reported unlocked. Whether the chapter
        // itself is open is a separate flag read by IsChapterUnlocked.
        if (stageNumber == 1)
        {
            tmp.unlocked = true;
        }

        return tmp;
    }

    /// <summary>
    /// Chapter unlocks are empty flag files such as chapter2.data in the stage folder, so
    /// DeleteStagesData also relocks every chapter.
    /// </summary>
    public static void UnlockChapter(int chapterNumber)
    {
        Directory.CreateDirectory(stageDataPath);
        string savePath = stageDataPath + "/" + string.Format("chapter{0}.data", chapterNumber);

        var file = File.Create(savePath);

        file.Close();
    }

    public static bool IsChapterUnlocked(int chapterNumber)
    {
        string loadPath = stageDataPath + "/" + string.Format("chapter{0}.data", chapterNumber);

        if (File.Exists(loadPath))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clears every file in the stage folder, including stage records, chapter flags and all
    /// loadouts.
    /// </summary>
    public static void DeleteStagesData()
    {
        DeleteAllFilesInDirectory(stageDataPath);
    }

    /// <summary>
    /// Stores one star count per chapter, for example chapter 2 becomes stars_data/star2.data. Each
    /// save overwrites the previous count.
    /// </summary>
    public static void SaveStar(int chapterNumber, int stars)
    {
        if (!Directory.Exists(starDataPath))
        {
            Directory.CreateDirectory(starDataPath);
        }

        string savePath = starDataPath + "/" + string.Format("star{0}.data", chapterNumber);

        var file = File.Create(savePath);

        bf.Serialize(file, stars);
        file.Close();
    }

    /// <summary>
    /// Returns 0 for a chapter with no saved stars.
    /// </summary>
    public static int GetStars(int chapterNumber)
    {
        int tmp = 0;

        string loadPath = starDataPath + "/" + string.Format("star{0}.data", chapterNumber);

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (int)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    public static void DeleteAllStars()
    {
        DeleteAllFilesInDirectory(starDataPath);
    }

    /// <summary>
    /// The loadout is a single character index per chapter and stage, for example chapter 1 stage 4
    /// becomes loadout1-4.data in the stage folder.
    /// </summary>
    public static void SaveLoadOut(int chapterNumber, int stageNumber, int selectedCharacterIndex)
    {
        if (!Directory.Exists(stageDataPath))
        {
            Directory.CreateDirectory(stageDataPath);
        }

        string savePath = stageDataPath + "/" + string.Format("loadout{0}-{1}.data", chapterNumber, stageNumber);

        var file = File.Create(savePath);

        // selected character save
        bf.Serialize(file, selectedCharacterIndex);
        file.Close();

    }

    /// <summary>
    /// With no saved loadout this returns 0, so index 0 is the default choice.
    /// </summary>
    public static int GetLoadOut(int chapterNumber, int stageNumber)
    {
        if (!Directory.Exists(stageDataPath))
        {
            Directory.CreateDirectory(stageDataPath);
        }

        string loadPath = stageDataPath + "/" + string.Format("loadout{0}-{1}.data", chapterNumber, stageNumber);
        int tmp = 0; // 고양이의 인덱스정보. 0이 디폴트.

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (int)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    public static void DeleteLoadOut(int chapterNumber, int stageNumber)
    {
        if (!Directory.Exists(stageDataPath))
        {
            Directory.CreateDirectory(stageDataPath);
        }

        string savePath = stageDataPath + "/" + string.Format("loadout{0}-{1}.data", chapterNumber, stageNumber);

        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }
    }

    /// <summary>
    /// Stores the absolute amount, not a change: saving 5 for item 7 makes inventory/7.dat hold 5,
    /// whatever it held before.
    /// </summary>
    public static void SaveItemRecord(int itemIndex, int amount)
    {
        if (!Directory.Exists(inventoryPath))
        {
            Directory.CreateDirectory(inventoryPath);
        }

        string savePath = inventoryPath + "/" + itemIndex + ".dat";

        var file = File.Create(savePath);

        bf.Serialize(file, amount);
        file.Close();
    }

    /// <summary>
    /// An item never saved reads as 0, the same as an item saved with 0.
    /// </summary>
    public static int GetItemRecord(int itemIndex)
    {
        int tmp = 0;

        string loadPath = inventoryPath + "/" + itemIndex + ".dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (int)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    // /shop/indexes.dat 에는 판매 인덱스 리스트가 저장됨.
    // 각 판매 항목은 /shop/[인덱스].dat 으로 저장되며, 그 안의 데이터는 구매가능한 횟수임.

    public static void SaveShopSaleIndexes(int[] indexes)
    {
        if (!Directory.Exists(shopPath))
        {
            Directory.CreateDirectory(shopPath);
        }

        // The index list shares the shop folder with the per-sale counts, restock flags and
        // start.dat. Sale files are named by integer, so they cannot clash with "indexes" or
        // "start".
        string savePath = shopPath + "/indexes.dat";

        var file = File.Create(savePath);

        bf.Serialize(file, indexes);
        file.Close();
    }

    /// <summary>
    /// Empty array when no sale list has been saved.
    /// </summary>
    public static int[] GetShopSaleIndexes()
    {
        int[] tmp = new int[0];

        string loadPath = shopPath + "/indexes.dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (int[])(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    /// <summary>
    /// For example, saleIndex 5 with 2 purchases left writes 2 to shop/5.dat, replacing any earlier
    /// count.
    /// </summary>
    public static void SaveShopAvailablePurchase(int saleIndex, int availablePurchase)
    {
        if (!Directory.Exists(shopPath))
        {
            Directory.CreateDirectory(shopPath);
        }

        string savePath = shopPath + "/" + saleIndex + ".dat";

        var file = File.Create(savePath);

        bf.Serialize(file, availablePurchase);
        file.Close();
    }

    /// <summary>
    /// A sale with no file reads as 0 purchases left.
    /// </summary>
    public static int GetShopAvailablePurchase(int saleIndex)
    {
        int tmp = 0;

        string loadPath = shopPath + "/" + saleIndex + ".dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (int)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    /// <summary>
    /// Reads a stored bool from "&lt;saleIndex&gt;_restock.dat". The result is false when the file
    /// is missing, and also when the file holds false.
    /// </summary>
    public static bool IsForcedRestocked(int saleIndex)
    {
        bool tmp = false;

        if (!Directory.Exists(shopPath))
        {
            Directory.CreateDirectory(shopPath);
        }

        string loadPath = shopPath + "/" + saleIndex + "_restock.dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (bool)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    /// <summary>
    /// Writes the bool even when it is false, so a false file still exists until
    /// DeleteForcedRestocked removes it.
    /// </summary>
    public static void SetForcedRestocked(int saleIndex, bool isRestocked)
    {
        if (!Directory.Exists(shopPath))
        {
            Directory.CreateDirectory(shopPath);
        }

        string savePath = shopPath + "/" + saleIndex + "_restock.dat";

        var file = File.Create(savePath);

        bf.Serialize(file, isRestocked);
        file.Close();
    }

    public static void DeleteForcedRestocked(int saleIndex)
    {
        if (!Directory.Exists(shopPath))
        {
            Directory.CreateDirectory(shopPath);
        }

        string savePath = shopPath + "/" + saleIndex + "_restock.dat";

        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }
    }

    // 새 상점 시작을 저장.
    public static void SaveCurrentShopStart(System.DateTime date)
    {
        if (!Directory.Exists(shopPath))
        {
            Directory.CreateDirectory(shopPath);
        }

        string savePath = shopPath + "/start.dat";

        var file = File.Create(savePath);

        bf.Serialize(file, date);
        file.Close();
    }

    /// <summary>
    /// Default DateTime, year 1, when no shop start has been saved.
    /// </summary>
    public static System.DateTime GetCurrentShopStart()
    {
        System.DateTime tmp = new System.DateTime();

        string loadPath = shopPath + "/start.dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (System.DateTime)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    /// <summary>
    /// Always stamps the current local time at the moment of the call; callers cannot pass a
    /// different time.
    /// </summary>
    public static void SaveFreeLootJarAcceptTime()
    {
        if (!Directory.Exists(premiumShopPath))
        {
            Directory.CreateDirectory(premiumShopPath);
        }

        string savePath = premiumShopPath + "/freelootjar.dat";

        var file = File.Create(savePath);

        bf.Serialize(file, System.DateTime.Now);
        file.Close();
    }

    /// <summary>
    /// A never-claimed jar reads as the default DateTime, year 1, which is earlier than any real
    /// claim time.
    /// </summary>
    public static System.DateTime GetLastFreeLootJarAcceptTime()
    {
        System.DateTime tmp = new System.DateTime();

        if (!Directory.Exists(premiumShopPath))
        {
            Directory.CreateDirectory(premiumShopPath);
        }

        string loadPath = premiumShopPath + "/freelootjar.dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (System.DateTime)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    public static void DeleteFreeLootJarAcceptTime()
    {
        if (!Directory.Exists(premiumShopPath))
        {
            Directory.CreateDirectory(premiumShopPath);
        }

        string savePath = premiumShopPath + "/freelootjar.dat";

        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }
    }

    /// <summary>
    /// The count is written both to the "Energy" PlayerPrefs key and to energy.dat, so the two
    /// copies stay equal after each save.
    /// </summary>
    public static void SaveEnergy(int count)
    {
        PlayerPrefs.SetInt("Energy", count);

        if (!Directory.Exists(energyPath))
        {
            Directory.CreateDirectory(energyPath);
        }

        string savePath = energyPath + "/energy.dat";

        var file = File.Create(savePath);

        bf.Serialize(file, count);
        file.Close();
    }

    /// <summary>
    /// EnergyManager.instance is read before the PlayerPrefs check, so it must be set whenever this
    /// runs, even when a stored value exists. The returned value comes only from the PlayerPrefs
    /// key, and falls back to maxEnergy when the key is absent.
    /// </summary>
    public static int GetEnergy()
    {
        string loadPath = energyPath + "/energy.dat";
        int tmp = EnergyManager.instance.maxEnergy;

        if (PlayerPrefs.HasKey("Energy"))
        {
            tmp = PlayerPrefs.GetInt("Energy");
        }

        return tmp;
    }

    public static void SaveLastRegenTime(System.DateTime time)
    {
        if (!Directory.Exists(energyPath))
        {
            Directory.CreateDirectory(energyPath);
        }

        string savePath = energyPath + "/last_regen.dat";

        var file = File.Create(savePath);

        bf.Serialize(file, time);
        file.Close();
    }

    /// <summary>
    /// Unlike the other time getters, a missing file yields the current time rather than year 1, so
    /// a first read sees no elapsed time since the last regeneration.
    /// </summary>
    public static System.DateTime GetLastRegenTime()
    {
        System.DateTime tmp = System.DateTime.Now;

        string loadPath = energyPath + "/last_regen.dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (System.DateTime)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    public static void SaveNextRegenTime(System.DateTime time)
    {
        if (!Directory.Exists(energyPath))
        {
            Directory.CreateDirectory(energyPath);
        }

        string savePath = energyPath + "/next_regen.dat";

        var file = File.Create(savePath);

        bf.Serialize(file, time);
        file.Close();
    }

    /// <summary>
    /// Also defaults to the current time when nothing is saved.
    /// </summary>
    public static System.DateTime GetNextRegenTime()
    {
        System.DateTime tmp = System.DateTime.Now;

        string loadPath = energyPath + "/next_regen.dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (System.DateTime)(bf.Deserialize(file));

            file.Close();
        }

        // Logs the file path to the Unity console on every call.
        Debug.Log(loadPath);

        return tmp;
    }

    /// <summary>
    /// The PlayerPrefs key must be removed as well, because GetEnergy reads only that key. The
    /// regeneration times are cleared last through DeleteEnergyCooldown.
    /// </summary>
    public static void DeleteEnergyData()
    {
        string savePath = energyPath + "/energy.dat";

        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }

        PlayerPrefs.DeleteKey("Energy");
        DeleteEnergyCooldown();
    }

    /// <summary>
    /// Removes both regeneration timestamps, each only if it exists.
    /// </summary>
    public static void DeleteEnergyCooldown()
    {
        string savePath1 = energyPath + "/last_regen.dat";


        if (File.Exists(savePath1))
        {
            File.Delete(savePath1);
        }

        string savePath2 = energyPath + "/next_regen.dat";

        if (File.Exists(savePath2))
        {
            File.Delete(savePath2);
        }
    }

    /// <summary>
    /// The folder is created first so that File.Delete does not fail on a missing directory.
    /// </summary>
    public static void DeleteLastRegenTime()
    {
        if (!Directory.Exists(energyPath))
        {
            Directory.CreateDirectory(energyPath);
        }

        string savePath = energyPath + "/last_regen.dat";

        File.Delete(savePath);
    }

    /// <summary>
    /// Each tutorial variable is one file named after variable.name, holding only its value.
    /// </summary>
    public static void SaveVariable(Tutorial.Variable variable)
    {
        if (!Directory.Exists(variablePath))
        {
            Directory.CreateDirectory(variablePath);
        }

        string savePath = variablePath + "/" + variable.name + ".dat";

        var file = File.Create(savePath);

        bf.Serialize(file, variable.value);
        file.Close();
    }

    /// <summary>
    /// When a file exists, its contents are read back as a string into the value of the variable
    /// passed in. Without a file, the variable is returned with the value it already had.
    /// </summary>
    public static Tutorial.Variable GetVariable(Tutorial.Variable variable)
    {
        Tutorial.Variable tmp = variable;

        string loadPath = variablePath + "/" + variable.name + ".dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp.value = (string)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    /// <summary>
    /// Clears every saved tutorial variable at once.
    /// </summary>
    public static void DeleteVariables()
    {
        DeleteAllFilesInDirectory(variablePath);
    }

    /// <summary>
    /// The int form names the file "quickloot&lt;stageNum&gt;.dat", for example stage 3 becomes
    /// quickloot3.dat.
    /// </summary>
    public static void SaveQuicklootEndCooldown(System.DateTime cooldownEndTime, int stageNum) // 쿨타임이 끝나는 날짜
    {
        string savePath = cooldownPath + "/quickloot" + stageNum.ToString() + ".dat";

        if (!Directory.Exists(cooldownPath))
        {
            Directory.CreateDirectory(cooldownPath);
        }

        var file = File.Create(savePath);

        bf.Serialize(file, cooldownEndTime);
        file.Close();
    }

    /// <summary>
    /// The string form appends the name directly, so passing "3" addresses the same file as the int
    /// form with 3.
    /// </summary>
    public static void SaveQuicklootEndCooldown(System.DateTime cooldownEndTime, string stageName) // 쿨타임이 끝나는 날짜
    {
        string savePath = cooldownPath + "/quickloot" + stageName + ".dat";

        if (!Directory.Exists(cooldownPath))
        {
            Directory.CreateDirectory(cooldownPath);
        }

        var file = File.Create(savePath);

        bf.Serialize(file, cooldownEndTime);
        file.Close();
    }

    /// <summary>
    /// Year 1 when no cooldown has been saved, which is earlier than any real end time.
    /// </summary>
    public static System.DateTime GetQuicklootEndCooldown(int stageNum)// 쿨타임이 끝나는 날짜
    {
        System.DateTime tmp = new System.DateTime();

        string loadPath = cooldownPath + "/quickloot" + stageNum.ToString() + ".dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (System.DateTime)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    public static System.DateTime GetQuicklootEndCooldown(string stageName)// 쿨타임이 끝나는 날짜
    {
        System.DateTime tmp = new System.DateTime();

        string loadPath = cooldownPath + "/quickloot" + stageName + ".dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (System.DateTime)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }


    /// <summary>
    /// Deletes every file in the cooldown folder, which removes the quickloot cooldowns of all
    /// stages at once.
    /// </summary>
    public static void DeleteAutoLootCoolDown()
    {
        DeleteAllFilesInDirectory(cooldownPath);
    }

    /// <summary>
    /// Default DateTime, year 1, when no autoloot start has been saved.
    /// </summary>
    public static System.DateTime GetAutolootStart()
    {
        System.DateTime tmp = new System.DateTime();

        string loadPath = autolootPath + "/start.dat";

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (System.DateTime)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    public static void SaveAutolootStart(System.DateTime start) // 획득 가능 시작 시간
    {
        if (!Directory.Exists(autolootPath))
        {
            Directory.CreateDirectory(autolootPath);
        }

        string savePath = autolootPath + "/start.dat";

        var file = File.Create(savePath);

        bf.Serialize(file, start);
        file.Close();
    }

    public static void DeleteAutoLootStart()
    {
        string savePath = autolootPath + "/start.dat";

        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }
    }

    /// <summary>
    /// Empty list when no lootable indexes have been saved.
    /// </summary>
    public static List<int> GetLootableItemIndexes()
    {
        if (!Directory.Exists(autolootPath))
        {
            Directory.CreateDirectory(autolootPath);
        }

        string loadPath = autolootPath + "/lootable_indexes.dat";

        List<int> tmp = new List<int>();

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (List<int>)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    public static void SaveLootableItemIndexes(List<int> indexes) // 획득 가능 리스트
    {
        if (!Directory.Exists(autolootPath))
        {
            Directory.CreateDirectory(autolootPath);
        }

        string savePath = autolootPath + "/lootable_indexes.dat";

        var file = File.Create(savePath);

        bf.Serialize(file, indexes);
        file.Close();
    }

    public static void DeleteLootableItemIndexes()
    {
        string savePath = autolootPath + "/lootable_indexes.dat";

        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }
    }

    /// <summary>
    /// Autoloot is unlocked exactly when this empty flag file exists.
    /// </summary>
    public static bool IsAutoLootUnlocked()
    {
        bool tmp = false;

        string loadPath = autolootPath + string.Format("/unlocked.dat");

        if (File.Exists(loadPath))
        {
            tmp = true;
        }

        return tmp;
    }

    /// <summary>
    /// CreateDirectory does nothing if the folder exists, and the created file is closed at once,
    /// leaving an empty flag.
    /// </summary>
    public static void UnlockAutoLoot()
    {
        Directory.CreateDirectory(autolootPath);
        string savePath = autolootPath + string.Format("/unlocked.dat");

        File.Create(savePath).Close();
    }

    /// <summary>
    /// Returns -1 when no item is saved for that chapter and stage. For example, chapter 2 stage 3
    /// reads autoloot/2_3.dat.
    /// </summary>
    public static int GetAutolootItemIndex(int chapter, int stage)
    {
        int tmp = -1;

        string loadPath = autolootPath + string.Format("/{0}_{1}.dat", chapter, stage);

        if (File.Exists(loadPath))
        {
            var file = File.Open(loadPath, FileMode.Open);

            tmp = (int)(bf.Deserialize(file));

            file.Close();
        }

        return tmp;
    }

    public static void SaveAutolootItemIndex(int itemIndex, int chapter, int stage)
    {
        if (!Directory.Exists(autolootPath))
        {
            Directory.CreateDirectory(autolootPath);
        }

        string savePath = autolootPath + string.Format("/{0}_{1}.dat", chapter, stage);

        var file = File.Create(savePath);

        bf.Serialize(file, itemIndex);
        file.Close();
    }

    public static void DeleteAutolootItemIndex(int chapter, int stage)
    {
        string savePath = autolootPath + string.Format("/{0}_{1}.dat", chapter, stage);

        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }
    }

    /// <summary>
    /// This empties the whole autoloot folder, not only the per-stage item files. It also removes
    /// the unlock flag, the start time and the lootable index list.
    /// </summary>
    public static void DeleteAutotlootItemIndexes()
    {
        DeleteAllFilesInDirectory(autolootPath);
    }

    /// <summary>
    /// Returns without error when the folder does not exist.
    /// </summary>
    public static void DeleteAllFilesInDirectory(string directory)
    {
        if (!Directory.Exists(directory))
        {
            return;
        }

        // GetFiles with no search option lists only files directly in the folder, so subfolders
        // and their contents are left in place.
        string[] files = Directory.GetFiles(directory);

        foreach (string file in files)
        {
            File.Delete(file);
        }
    }

    /// <summary>
    /// Empties every feature folder, including premium_shop. It then handles the two items outside
    /// them: the "Energy" PlayerPrefs key, which GetEnergy would otherwise keep returning, and the
    /// team file in the root data path.
    /// </summary>
    public static void DeleteAllData()
    {
        DeleteAllFilesInDirectory(stageDataPath);
        DeleteAllFilesInDirectory(characterLevelPath);
        DeleteAllFilesInDirectory(moveDataPath);
        DeleteAllFilesInDirectory(dailyQuestPath);
        DeleteAllFilesInDirectory(inventoryPath);
        DeleteAllFilesInDirectory(shopPath);
        DeleteAllFilesInDirectory(energyPath);
        PlayerPrefs.DeleteKey("Energy");
        DeleteAllFilesInDirectory(variablePath);
        DeleteAllFilesInDirectory(cooldownPath);
        DeleteAllFilesInDirectory(catDataPath);
        DeleteAllFilesInDirectory(starDataPath);
        DeleteAllFilesInDirectory(autolootPath);
        DeleteAllFilesInDirectory(premiumShopPath);
        DeleteTeamCharacterIndexes();
    }

}
