using System;

namespace CysaLio
{
    /// <summary>
    /// One command-line switch: -Key followed by Value.
    /// </summary>
    public class CommandLineParameterEventArgs : EventArgs
    {
        public CommandLineParameterEventArgs(char key, string value)
        {
            Key = key;
            Value = value;
        }

        public char Key { get; }
        public string Value { get; }
    }

    /// <summary>
    /// A key pressed on the sysop's keyboard.
    /// </summary>
    public class CharEventArgs : EventArgs
    {
        public CharEventArgs(char character)
        {
            Character = character;
        }

        public char Character { get; }
    }

    public class LORLEDORLogEventArgs : EventArgs
    {
        public LORLEDORLogEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    /// <summary>
    /// The door's log: each message goes to the Handler subscribers, which write it where they like.
    /// </summary>
    public static class LORLEDORLog
    {
        public static event EventHandler<LORLEDORLogEventArgs>? Handler;

        public static void Log(string message)
        {
            Handler?.Invoke(null, new LORLEDORLogEventArgs($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}"));
        }
    }

    /// <summary>
    /// Screen panels; BorderStyle is the frame that Door.DrawBox draws.
    /// </summary>
    public static class CrtPanel
    {
        public enum BorderStyle
        {
            Single = 0,
            Double = 1
        }
    }

    public static class ProcessUtils
    {
        /// <summary>
        /// The folder that holds the program itself.
        /// </summary>
        public static string StartupPath { get; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
    }
}
