namespace Tutorial
{
    /// <summary>
    /// What a TimeControlEvent does: set the time scale, start lowering it each frame, or stop
    /// lowering it and restore normal speed.
    /// </summary>
    public enum TimeControlType
    {
        DEFAULT,
        START_SCALE_DELTA,
        STOP_SCALE_DELTA
    }
}
