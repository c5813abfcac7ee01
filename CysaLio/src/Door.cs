using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace CysaLio
{
    /// <summary>
    /// The caller's drop file (DOOR32.SYS): the fields the doors read.
    /// </summary>
    public class DoorDropInfo
    {
        public int ComType;
        public long SocketHandle;
        public string RealName = "SysOp";
        public string Alias = "SysOp";
        public int Access = 255;
        public int Node = 1;
    }

    /// <summary>
    /// The prompt that More shows; ANSILength is the visible width of the ANSI string.
    /// </summary>
    public class DoorMorePrompt
    {
        public string ANSI = "\u001b[37;44m Press Any Key To Continue \u001b[37;40m";
        public int ANSILength = 27;
        public string ASCII = " Press Any Key To Continue ";
    }

    /// <summary>
    /// The door core: reads the command line and the drop file, talks to the caller with ANSI
    /// sequences and raises the session events. A remote caller's connection is the process's
    /// standard input and output (on Windows the drop file's socket handle); output to it goes out as
    /// CP437 bytes. Without a drop file the door is a local login on the console.
    /// </summary>
    public static class Door
    {
        public const int Black = 0;
        public const int Blue = 1;
        public const int Green = 2;
        public const int Red = 4;
        public const int LightGray = 7;
        public const int DarkGray = 8;
        public const int LightGreen = 10;
        public const int LightCyan = 11;
        public const int LightRed = 12;
        public const int LightMagenta = 13;
        public const int Yellow = 14;
        public const int White = 15;

        private const int IdleLimitSeconds = 600;
        private const int TimeUpWarningSeconds = 120;
        private const int EscapeWaitMilliseconds = 50;

        // PC colour index (blue = 1, red = 4) to ANSI colour number (red = 1, blue = 4).
        private static readonly int[] AnsiColor = { 0, 4, 2, 6, 1, 5, 3, 7 };

        private static readonly object _outputLock = new();
        private static readonly object _inputLock = new();
        private static readonly Queue<char> _input = new();
        private static readonly Queue<char> _pending = new();
        private static readonly byte[] _buffer = new byte[4096];
        private static Encoding? _cp437;
        // Waits at most the given milliseconds for input and queues it; false once the connection has closed.
        private static Func<int, bool>? _fill;
        private static bool _afterCr;
        private static volatile bool _hungUp;
        private static DateTime _lastKey = DateTime.Now;
        private static DateTime _endTime = DateTime.Now.AddMinutes(60);
        private static bool _timeUpWarned;
        private static bool _ascii;
        private static bool _started;
        private static bool _shuttingDown;

        public static event EventHandler<CommandLineParameterEventArgs>? OnCLP;
        public static event EventHandler? OnHangUp;
        public static event EventHandler? OnTimeOut;
        public static event EventHandler? OnTimeUp;
        public static event EventHandler? OnTimeUpWarning;

        public static DoorDropInfo DropInfo { get; private set; } = new();
        public static DoorMorePrompt MOREPrompt { get; } = new();
        public static bool LocalLogin { get; private set; } = true;
        public static int SecondsLeft => Math.Max(0, (int)(_endTime - DateTime.Now).TotalSeconds);
        public static string StartupPath => ProcessUtils.StartupPath;

        public static bool SlowConnection { get; private set; }
        public static bool UseMetric { get; private set; }
        public static bool UseIp { get; private set; }
        public static string IpAddress { get; private set; } = string.Empty;
        public static string LocationTitle { get; private set; } = string.Empty;
        public static string Latitude { get; private set; } = string.Empty;
        public static string Longitude { get; private set; } = string.Empty;
        public static string RadarZoomLevel { get; private set; } = string.Empty;
        public static string RadarPauseTime { get; private set; } = string.Empty;

        public static bool subHuddleMode { get; set; }
        public static bool subHandleKeys { get; set; }
        public static bool subUpdateStatus { get; set; }
        public static bool subCheckTimers { get; set; }

        /// <summary>
        /// Names the caller's character set; "IBM" (the only one the doors pass) is CP437, which
        /// remote output uses in any case.
        /// </summary>
        public static void Init(string characterSet)
        {
            LORLEDORLog.Log($"Door init, character set {characterSet}");
        }

        /// <summary>
        /// Reads the switches of the process's command line (each -letter followed by its value),
        /// raises OnCLP for each, reads the drop file given with -D and returns the option letter
        /// given with -O ("" when there is none).
        /// </summary>
        public static string Startup()
        {
            string option = string.Empty;
            string dropFile = string.Empty;
            bool localSwitch = false;
            var parameters = new List<CommandLineParameterEventArgs>();

            foreach (string arg in Environment.GetCommandLineArgs()[1..])
            {
                if (arg.Length < 2 || (arg[0] != '-' && arg[0] != '/'))
                {
                    continue;
                }
                var parameter = new CommandLineParameterEventArgs(char.ToUpperInvariant(arg[1]), arg[2..]);
                parameters.Add(parameter);
                switch (parameter.Key)
                {
                    case 'D': dropFile = parameter.Value; break;
                    case 'L': localSwitch = true; break;
                    case 'O': option = parameter.Value.ToUpperInvariant(); break;
                    case 'M': UseMetric = true; break;
                    case 'I': UseIp = true; IpAddress = parameter.Value; break;
                    case 'Z': LocationTitle = parameter.Value; break;
                    case 'G':
                        string[] coordinates = parameter.Value.Split(',', 2);
                        Latitude = coordinates[0];
                        Longitude = coordinates.Length > 1 ? coordinates[1] : string.Empty;
                        break;
                    case 'R': RadarZoomLevel = parameter.Value; break;
                    case 'P': RadarPauseTime = parameter.Value; break;
                    case 'S': SlowConnection = true; break;
                }
            }

            LORLEDORLog.Log("Door startup: " + string.Join(" ", Environment.GetCommandLineArgs()[1..]));
            if (dropFile.Length > 0)
            {
                ReadDropFile(dropFile);
            }
            LocalLogin = localSwitch || DropInfo.ComType == 0;
            StartIo();

            foreach (var parameter in parameters)
            {
                OnCLP?.Invoke(null, parameter);
            }
            return option;
        }

        private static void ReadDropFile(string path)
        {
            string[] lines = File.ReadAllLines(path);
            string Line(int number) => lines.Length >= number ? lines[number - 1].Trim() : string.Empty;
            int Number(int number, int fallback) => int.TryParse(Line(number), out int value) ? value : fallback;

            DropInfo = new DoorDropInfo
            {
                ComType = Number(1, 0),
                SocketHandle = long.TryParse(Line(2), out long handle) ? handle : 0,
                RealName = Line(6),
                Alias = Line(7),
                Access = Number(8, 0),
                Node = Number(11, 1),
            };
            _endTime = DateTime.Now.AddMinutes(Number(9, 60));
            _ascii = Line(10) == "0";
            LORLEDORLog.Log($"Drop file {path} read: {DropInfo.Alias}, node {DropInfo.Node}, {Number(9, 60)} minutes left");
        }

        /// <summary>
        /// Picks the caller's input and output once: the console keyboard for a local login on a
        /// terminal, otherwise the bytes of the caller's connection. Input is read only while a key
        /// is asked for, so a program started in between (sz) has the connection to itself.
        /// </summary>
        private static void StartIo()
        {
            lock (_outputLock)
            {
                if (_started)
                {
                    return;
                }
                _started = true;
            }

            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            _cp437 = Encoding.GetEncoding(437);
            bool windows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
            Socket? socket = !LocalLogin && windows && DropInfo.SocketHandle != 0
                ? new Socket(new SafeSocketHandle((IntPtr)DropInfo.SocketHandle, false))
                : null;
            if (!LocalLogin)
            {
                Stream output = socket != null ? new NetworkStream(socket, false) : Console.OpenStandardOutput();
                Console.SetOut(new StreamWriter(output, _cp437) { AutoFlush = true });
            }

            if (socket != null)
            {
                _fill = timeout => !socket.Poll(timeout * 1000, SelectMode.SelectRead) || Queue(socket.Receive(_buffer));
            }
            else if (LocalLogin && !Console.IsInputRedirected)
            {
                _fill = FillFromConsole;
            }
            else if (!windows)
            {
                _fill = FillFromStandardInput;
            }
            else
            {
                var blocks = new BlockingCollection<byte[]>();
                var stdin = Console.OpenStandardInput();
                new Thread(() =>
                {
                    int count;
                    while ((count = stdin.Read(_buffer, 0, _buffer.Length)) > 0)
                    {
                        blocks.Add(_buffer[..count]);
                    }
                    blocks.Add(Array.Empty<byte>());
                }) { IsBackground = true }.Start();
                _fill = timeout =>
                {
                    if (!blocks.TryTake(out byte[]? block, timeout))
                    {
                        return true;
                    }
                    block.CopyTo(_buffer, 0);
                    return Queue(block.Length);
                };
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int Fd;
            public short Events;
            public short Revents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int poll([In, Out] PollFd[] fds, uint count, int timeout);

        [DllImport("libc", SetLastError = true)]
        private static extern nint read(int fd, byte[] buffer, nint count);

        private static bool FillFromStandardInput(int timeout)
        {
            const short PollIn = 1;
            var fds = new[] { new PollFd { Fd = 0, Events = PollIn } };
            if (poll(fds, 1, timeout) <= 0)
            {
                return true;
            }
            return Queue((int)read(0, _buffer, _buffer.Length));
        }

        private static bool FillFromConsole(int timeout)
        {
            var waited = DateTime.Now;
            while (!Console.KeyAvailable)
            {
                if ((DateTime.Now - waited).TotalMilliseconds >= timeout)
                {
                    return true;
                }
                Thread.Sleep(10);
            }
            ConsoleKeyInfo info = Console.ReadKey(true);
            char key = info.Key switch
            {
                ConsoleKey.Enter => '\n',
                ConsoleKey.UpArrow => '↑',
                ConsoleKey.DownArrow => '↓',
                ConsoleKey.LeftArrow => '←',
                ConsoleKey.RightArrow => '→',
                ConsoleKey.PageUp => '⇞',
                ConsoleKey.PageDown => '⇟',
                _ => info.KeyChar,
            };
            if (key != '\0')
            {
                _input.Enqueue(key);
            }
            return true;
        }

        /// <summary>
        /// Queues the first count bytes of _buffer as CP437 characters: CR, CR LF and CR NUL are one
        /// Enter ('\n'), and so is a bare LF. False when count shows the connection has closed.
        /// </summary>
        private static bool Queue(int count)
        {
            if (count <= 0)
            {
                return false;
            }
            foreach (char c in _cp437!.GetChars(_buffer, 0, count))
            {
                if ((c == '\n' || c == '\0') && _afterCr)
                {
                    _afterCr = false;
                    continue;
                }
                _afterCr = c == '\r';
                _input.Enqueue(c == '\r' ? '\n' : c);
            }
            return true;
        }

        /// <summary>
        /// Takes the next input character, waiting at most timeout milliseconds (-1 waits for ever);
        /// null when none came or the caller has hung up.
        /// </summary>
        private static char? TakeRaw(int timeout)
        {
            if (_pending.Count > 0)
            {
                return _pending.Dequeue();
            }
            StartIo();
            var waited = DateTime.Now;
            while (_input.Count == 0 && !_hungUp)
            {
                int left = timeout < 0 ? 1000 : timeout - (int)(DateTime.Now - waited).TotalMilliseconds;
                if (left <= 0)
                {
                    break;
                }
                _hungUp = !_fill!(left);
            }
            return _input.Count > 0 ? _input.Dequeue() : null;
        }

        /// <summary>
        /// Reads one key and turns the cursor and page keys' escape sequences into the arrow
        /// characters; any other escape sequence comes through unchanged, character by character.
        /// </summary>
        private static char? NextKey(int timeout)
        {
            char? c = TakeRaw(timeout);
            if (c != '\u001b' || _pending.Count > 0)
            {
                return c;
            }

            var sequence = new List<char>();
            char? next;
            while (sequence.Count < 3 && (next = TakeRaw(EscapeWaitMilliseconds)) != null)
            {
                sequence.Add(next.Value);
                string text = new(sequence.ToArray());
                char? key = text switch
                {
                    "[A" or "OA" => '↑',
                    "[B" or "OB" => '↓',
                    "[C" or "OC" => '→',
                    "[D" or "OD" => '←',
                    "[5~" => '⇞',
                    "[6~" => '⇟',
                    _ => null,
                };
                if (key != null)
                {
                    return key;
                }
                bool prefix = text is "[" or "O" or "[5" or "[6";
                if (!prefix)
                {
                    break;
                }
            }
            foreach (char s in sequence)
            {
                _pending.Enqueue(s);
            }
            return c;
        }

        private static void HangUp()
        {
            OnHangUp?.Invoke(null, EventArgs.Empty);
            Shutdown();
        }

        /// <summary>
        /// Waits for a key. Enter comes back as '\n'; the cursor and page keys as ↑ ↓ ← → ⇞ ⇟.
        /// </summary>
        public static char? ReadKey()
        {
            char? key;
            lock (_inputLock)
            {
                key = NextKey(-1);
            }
            if (key == null)
            {
                HangUp();
            }
            _lastKey = DateTime.Now;
            return key;
        }

        /// <summary>
        /// Waits for a key when wait is true; otherwise returns a pending key or null.
        /// </summary>
        public static char? TextboxReadKey(bool wait)
        {
            return wait || KeyPressed() ? ReadKey() : null;
        }

        public static bool KeyPressed()
        {
            lock (_inputLock)
            {
                StartIo();
                if (_pending.Count == 0 && _input.Count == 0 && !_hungUp)
                {
                    _hungUp = !_fill!(0);
                }
                return _pending.Count > 0 || _input.Count > 0 || _hungUp;
            }
        }

        public static void ClearBuffers()
        {
            lock (_inputLock)
            {
                StartIo();
                _pending.Clear();
                do
                {
                    _input.Clear();
                    _hungUp |= !_fill!(0);
                }
                while (_input.Count > 0);
            }
        }

        public static string TextBox(string initial, string allowedChars, char mask, int width, int maxLength, int foreground)
            => TextBox(initial, allowedChars, mask, width, maxLength, foreground, Black);

        /// <summary>
        /// Edits a field at the cursor: keys in allowedChars are added up to maxLength, Backspace
        /// deletes, Enter returns the text (an empty field is not accepted) and Escape returns "ESC".
        /// mask, when not '\0', is shown in place of each typed character.
        /// </summary>
        public static string TextBox(string initial, string allowedChars, char mask, int width, int maxLength, int foreground, int background)
            => EditField(initial, allowedChars, mask, width, maxLength, foreground, background, false);

        /// <summary>
        /// TextBox that also accepts Enter on an empty field.
        /// </summary>
        public static string TextBoxAllowEmpty(string initial, string allowedChars, char mask, int width, int maxLength, int foreground)
            => EditField(initial, allowedChars, mask, width, maxLength, foreground, Black, true);

        private static string EditField(string initial, string allowedChars, char mask, int width, int maxLength, int foreground, int background, bool allowEmpty)
        {
            var text = new StringBuilder(initial.Length > maxLength ? initial[..maxLength] : initial);
            string Shown() => mask == '\0' ? text.ToString() : new string(mask, text.Length);

            TextColor(foreground);
            TextBackground(background);
            Write("\u001b[s" + Shown().PadRight(width) + "\u001b[u" + Shown());
            while (true)
            {
                char key = ReadKey()!.Value;
                if (key == '\u001b')
                {
                    return "ESC";
                }
                if (key == '\n')
                {
                    if (text.Length > 0 || allowEmpty)
                    {
                        return text.ToString();
                    }
                }
                else if (key == '\b' || key == '\u007f')
                {
                    if (text.Length > 0)
                    {
                        text.Length--;
                        Write("\b \b");
                    }
                }
                else if (allowedChars.Contains(key) && text.Length < maxLength)
                {
                    text.Append(key);
                    Write(mask == '\0' ? key.ToString() : mask.ToString());
                }
            }
        }

        /// <summary>
        /// Raises the pending events: OnHangUp once the connection has closed, OnTimeUpWarning and
        /// OnTimeUp from SecondsLeft, OnTimeOut after IdleLimitSeconds without a key.
        /// </summary>
        public static void CheckEvents()
        {
            if (_hungUp && _input.Count == 0)
            {
                HangUp();
            }
            if (SecondsLeft <= 0)
            {
                OnTimeUp?.Invoke(null, EventArgs.Empty);
            }
            else if (SecondsLeft <= TimeUpWarningSeconds && !_timeUpWarned)
            {
                _timeUpWarned = true;
                OnTimeUpWarning?.Invoke(null, EventArgs.Empty);
            }
            if ((DateTime.Now - _lastKey).TotalSeconds > IdleLimitSeconds)
            {
                OnTimeOut?.Invoke(null, EventArgs.Empty);
            }
        }

        public static void Shutdown() => Shutdown(0);

        /// <summary>
        /// Restores the colours, flushes the output and ends the process with level as its exit code.
        /// </summary>
        public static void Shutdown(int level)
        {
            lock (_outputLock)
            {
                if (!_shuttingDown)
                {
                    _shuttingDown = true;
                    LORLEDORLog.Log($"Door shutdown, level {level}");
                    Console.Out.Write("\u001b[0m");
                    Console.Out.Flush();
                }
            }
            Environment.Exit(level);
        }

        public static void Write(string text)
        {
            lock (_outputLock)
            {
                Console.Out.Write(text);
                Console.Out.Flush();
            }
        }

        public static void WriteLn() => Write("\r\n");

        public static void WriteLn(string text) => Write(text + "\r\n");

        /// <summary>
        /// Writes at most max characters of text, escape codes included.
        /// </summary>
        public static void WriteMax(string text, int max) => Write(text.Length > max ? text[..max] : text);

        /// <summary>
        /// Sends a sixel image or a terminal query in one piece.
        /// </summary>
        public static void WriteSixel(string text) => Write(text);

        public static void GotoXY(int x, int y) => Write($"\u001b[{y};{x}H");

        public static void ClrScr() => Write("\u001b[2J\u001b[1;1H");

        public static void ClrEol() => Write("\u001b[K");

        /// <summary>
        /// Clears to the end of the line without writing to the last column, so row 24 never scrolls.
        /// </summary>
        public static void ClrEolOn24() => ClrEol();

        /// <summary>
        /// Sets the foreground to a PC colour, 0-15 (8-15 bright).
        /// </summary>
        public static void TextColor(int color)
            => Write($"\u001b[{((color & 8) != 0 ? 1 : 22)};3{AnsiColor[color & 7]}m");

        /// <summary>
        /// Sets the background to a PC colour, 0-7.
        /// </summary>
        public static void TextBackground(int color) => Write($"\u001b[4{AnsiColor[color & 7]}m");

        /// <summary>
        /// Sets both colours from a PC attribute byte (background in the high nibble).
        /// </summary>
        public static void TextAttr(int attribute)
        {
            TextColor(attribute & 15);
            TextBackground(attribute >> 4);
        }

        public static void Msg(int x, int y, string text, int foreground, int background)
        {
            GotoXY(x, y);
            TextColor(foreground);
            TextBackground(background);
            Write(text);
        }

        public static void DrawBox(int left, int top, int right, int bottom, int foreground, int background, CrtPanel.BorderStyle style)
            => DrawBox(left, top, right, bottom, foreground, background, (int)style);

        /// <summary>
        /// Draws a frame from (left, top) to (right, bottom) in the given colours and clears its
        /// inside; style 1 draws double lines, any other value single lines.
        /// </summary>
        public static void DrawBox(int left, int top, int right, int bottom, int foreground, int background, int style = 0)
        {
            string lines = style == 1 ? "╔╗╚╝═║" : "┌┐└┘─│";
            int inside = Math.Max(0, right - left - 1);
            TextColor(foreground);
            TextBackground(background);
            var box = new StringBuilder();
            box.Append($"\u001b[{top};{left}H{lines[0]}{new string(lines[4], inside)}{lines[1]}");
            for (int row = top + 1; row < bottom; row++)
            {
                box.Append($"\u001b[{row};{left}H{lines[5]}{new string(' ', inside)}{lines[5]}");
            }
            box.Append($"\u001b[{bottom};{left}H{lines[2]}{new string(lines[4], inside)}{lines[3]}");
            Write(box.ToString());
        }

        /// <summary>
        /// Shows MOREPrompt (the ASCII one for an ASCII caller), waits for a key and clears the line.
        /// </summary>
        public static void More()
        {
            Write(_ascii ? MOREPrompt.ASCII : MOREPrompt.ANSI);
            ReadKey();
            Write("\r\u001b[K");
        }

        public static void Delay(int milliseconds) => Thread.Sleep(milliseconds);

        public static bool IsEven(int value) => value % 2 == 0;
    }
}
