/// <summary>
/// The saved part of a Cats.Cat (DataManager, cats_data/{catIndex}.dat); a cat never saved is
/// locked at level 1.
/// </summary>
[System.Serializable]
public class CatData
{
    public int level = 1;
    public bool unlocked;
}
