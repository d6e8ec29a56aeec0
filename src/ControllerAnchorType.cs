/// <summary>
/// How a touch's origin behaves: STATIC keeps it where the finger went down, DYNAMIC drags it
/// along so it stays within GlobalSettings.maxAnchorClamp of the finger.
/// </summary>
public enum ControllerAnchorType
{
    STATIC,
    DYNAMIC
}
