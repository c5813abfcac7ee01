using System;
using System.IO;

namespace CysaLio.ReturnModels
{
    /// <summary>
    /// The outcome of an operation: success and, on failure, why.
    /// </summary>
    public class GenericReturnModel
    {
        public bool success { get; set; }
        public string message { get; set; } = string.Empty;
    }
}

namespace CysaLio
{
    public static class Log
    {
        /// <summary>
        /// Hands the message, with where it came from, to the door's log (LORLEDORLog).
        /// </summary>
        public static void Write(string source, string message) => LORLEDORLog.Log($"{source}: {message}");
    }

    public static class DownloadsFolder
    {
        /// <summary>
        /// The user's Downloads folder (XDG_DOWNLOAD_DIR where set), created if missing.
        /// </summary>
        public static string GetPath()
        {
            string? path = Environment.GetEnvironmentVariable("XDG_DOWNLOAD_DIR");
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
            }
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
