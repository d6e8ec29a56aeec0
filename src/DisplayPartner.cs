/// <summary>
/// An entry of FakeUIDisplayDuplicator.displayPartners. FakeUIDisplayDuplicator.Duplicate reads
/// nothing from it yet, so it holds nothing.
/// </summary>
[System.Serializable]
public class DisplayPartner
{
}
