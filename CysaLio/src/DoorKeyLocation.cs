namespace CysaLio
{
    /// <summary>
    /// Indicates wether a key pressed is a local key, or a remote key
    /// </summary>
    public enum DoorKeyLocation
    {
        /// <summary>
        /// No key has been pressed
        /// </summary>
        None = 0,
        /// <summary>
        /// The local key is pressed
        /// </summary>
        Local = 1,
        /// <summary>
        /// The remote key is pressed
        /// </summary>
        Remote = 2
    }
}
