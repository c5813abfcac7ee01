namespace CysaLio
{
    /// <summary>
    /// Terminal type; the scene methods emit ANSI escapes whatever this is set to.
    /// </summary>
    public enum DoorEmulationType
    {
        /// <summary>
        /// ASCII
        /// </summary>
        ASCII = 0,
        /// <summary>
        /// ANSI
        /// </summary>
        ANSI = 1
    }
}
