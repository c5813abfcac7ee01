/*
 * Tests of the library's helpers, called in-process: dice, card and number drawing, temp names,
 * folders and zips, coordinate and image maths, registration keys, word wrap, ANSI stripping,
 * CP437 conversion, colour tokens and INI reading. FileTransferTests works differently. It starts
 * this test assembly as a door with DOOR_SCENARIO set to "send", then receives the file with rz or
 * watches the error screen. GameUtilityTests reads what Door writes by swapping the process-wide
 * Console.Out, so it runs in a collection that is not run in parallel.
 */
using System.IO.Compression;
using System.Text;
using Xunit;

namespace CysaLio.Tests;

/// <summary>
/// Console.SetOut changes one global writer, so tests in this collection must not overlap;
/// otherwise another test's console text would land in a capture.
/// </summary>
[CollectionDefinition("Console output", DisableParallelization = true)]
public class ConsoleOutputCollection
{
}

/// <summary>
/// Captures what Door writes to the console during one action (a local login writes there).
/// </summary>
[Collection("Console output")]
public class GameUtilityTests
{
    /// <summary>
    /// Console.Out is swapped for a StringWriter, the action runs, and the previous writer is
    /// restored in finally so that a throwing action does not leave the console redirected. The
    /// return value holds the raw text, escape codes included. If the action throws, the exception
    /// propagates and the captured text is lost.
    /// </summary>
    internal static string Capture(Action action)
    {
        var previous = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(previous);
        }
        return writer.ToString();
    }

    [Fact]
    public void DrawsRolledDiceCardsAndNumbers()
    {
        // roll is assigned inside the lambda, so the dice result can be checked after the capture.
        GameUtility.TDiceRoll roll = default;
        string dice = Capture(() => roll = GameUtility.RollDice(1, 1, 10, 1, 15, 1, false, false));
        string card = Capture(() => GameUtility.DrawCard(1, 1, 20, 1, 7, false, false));
        string number = Capture(() => GameUtility.DrawNumber(1, 30, 1, 14, 0, 1, 24));

        Assert.InRange(roll.Die1, 1, 6);
        Assert.InRange(roll.Die2, 1, 6);
        // The fixed first faces, then the animation frames, at both dice's places.
        Assert.Contains("\u001b[2;1H   ■   ", dice);
        // Split gives one more part than there are matches: more than 3 parts means the cursor
        // move to row 1, column 10 was written at least three times.
        Assert.True(dice.Split("\u001b[1;10H").Length > 3, "the second die was not animated");
        // These are standard SGR codes for bright white text on a blue background.
        Assert.Contains("\u001b[1;37m\u001b[44m", dice);
        Assert.Contains("A", card);
        Assert.Contains("\u001b[1;20H", card);
        // The output must hold both a cursor move to row 1, column 30 and one to row 24, column 1.
        Assert.Contains("\u001b[1;30H  █  ", number);
        Assert.Contains("\u001b[24;1H", number);
    }
}

public class LorledorFileTests
{
    [Fact]
    public void MakesTempNamesFoldersAndZips()
    {
        // The temp folder already holds taken.txt, and the generated name must not point at an
        // existing file.
        string folder = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(folder, "taken.txt"), "");

        string name = LorledorFileUtils.GetUnique83TxtName(folder);
        // The name is eight lowercase letters or digits followed by ".txt".
        Assert.Matches("^[a-z0-9]{8}\\.txt$", name);
        Assert.False(File.Exists(Path.Combine(folder, name)));
        Assert.Equal(8, LorledorFileUtils.GetUnique8FileName().Length);

        // The folder is expected under ProcessUtils.StartupPath, named by the second argument
        // only.
        string created = Path.Combine(ProcessUtils.StartupPath, "made" + LorledorFileUtils.GetUnique8FileName());
        LorledorFileUtils.CreateFolder("ignored", Path.GetFileName(created), false);
        Assert.True(Directory.Exists(created));

        string zip = Path.Combine(folder, "chat.zip");
        // The dictionary form writes each value as the text of an entry with its key as the name.
        LorledorFileUtils.CreateZip(zip, new Dictionary<string, string> { ["chat.txt"] = "hello" });
        using var archive = ZipFile.OpenRead(zip);
        using var reader = new StreamReader(archive.GetEntry("chat.txt")!.Open());
        Assert.Equal("hello", reader.ReadToEnd());
        // The list form archives each file's contents under its name.
        string files = Path.Combine(folder, "files.zip");
        File.WriteAllText(Path.Combine(folder, "log.txt"), "kept");
        LorledorFileUtils.CreateZip(files, new List<string> { Path.Combine(folder, "log.txt") });
        using var listed = ZipFile.OpenRead(files);
        Assert.Equal("kept", new StreamReader(listed.GetEntry("log.txt")!.Open()).ReadToEnd());

        // The unique name from above is now used for a real file. WriteData is expected to add a
        // newline after the text.
        string data = Path.Combine(folder, name);
        LorledorFileUtils.WriteData("line", data, false);
        Assert.Equal("line" + Environment.NewLine, File.ReadAllText(data));
        LorledorFileUtils.RemoveTempFile(data, false);
        Assert.False(File.Exists(data));
    }
}

/// <summary>
/// The door sends a file with sz over its standard output while rz (lrzsz) receives it.
/// </summary>
public class FileTransferTests
{
    /// <summary>
    /// The PATH given to the door decides whether sz can be found, because a test can pass an empty
    /// folder here. The door starts as a remote call with a drop file.
    /// </summary>
    private static DoorProcess Send(string file, string path, string method = "batch")
    {
        var environment = new Dictionary<string, string> { ["DOOR_SCENARIO"] = "send", ["SEND_FILE"] = file, ["PATH"] = path, ["SEND_METHOD"] = method };
        return new DoorProcess(AppContext.BaseDirectory, "CysaLio.Tests", true, environment, "-D" + DoorTests.DropFile(30));
    }

    [Fact]
    public void SendsAFileToTheCallerWithSz()
    {
        // A name with a space stays one argument; the stream send passes sz's output on as it comes.
        string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "weather report.txt");
        File.WriteAllText(file, "weather report");
        // Each method gets a fresh receive folder. rz must finish with 0, and the door must exit
        // with 1, the code for a file that was sent.
        foreach (string method in new[] { "batch", "one", "stream" })
        {
            string received = Directory.CreateTempSubdirectory().FullName;
            using var door = Send(file, Environment.GetEnvironmentVariable("PATH")!, method);
            Assert.Equal(0, door.ReceiveWithRz(received));

            Assert.Equal(1, door.WaitForExit());
            // The received file keeps its space in the name.
            Assert.Equal("weather report", File.ReadAllText(Path.Combine(received, "weather report.txt")));
        }
    }

    [Fact]
    public void ReportsAFailureWhenSzIsMissingOrFails()
    {
        // The file does not exist, and noSz is an empty folder used as PATH, so no sz can be found
        // there.
        string file = Path.Combine(Path.GetTempPath(), "no-such-file.txt");
        string noSz = Directory.CreateTempSubdirectory().FullName;

        // The key that ends the error message goes in only once the message shows.
        foreach (var (method, shown) in new[] { ("batch", "Program Error"), ("one", "Program Error"), ("saved", "Program Error"), ("sexyz", "Program Error") })
        {
            using var missing = Send(file, noSz, method);
            missing.Expect(shown);
            missing.Send("k");
            Assert.Equal(2, missing.WaitForExit());
        }

        // With the real PATH, sz is found but the file is missing. The error shown changes to
        // "Transfer failed", with the same exit code 2.
        using var failed = Send(file, Environment.GetEnvironmentVariable("PATH")!);
        failed.Expect("Transfer failed");
        failed.Send("k");
        Assert.Equal(2, failed.WaitForExit());
    }
}

/// <summary>
/// The ANSI radar's sums: moving the map's edge places and turning a frame into cells.
/// </summary>
public class RadarMathTests
{
    [Fact]
    public void MovesAPlaceEastByItsDistance()
    {
        // Moving 1 east changes only the longitude, by d / R / cos(lat) in degrees. Here 1 / 6371
        // ≈ 1.5696e-4 rad, cos 36.15° ≈ 0.8075, so the step is ≈ 1.9438e-4 rad ≈ 0.01114° and the
        // result is ≈ -95.97886.
        var moved = GeoCalculator.CalculateNewCoordinates(36.15, -95.99, 1, "E", "Tulsa", "", "");
        double expected = -95.99 + 1 / 6371.0 / Math.Cos(36.15 * Math.PI / 180) * 180 / Math.PI;

        Assert.Equal(36.15, moved.lat, 9);
        Assert.Equal(expected, moved.lon, 6);
    }

    [Fact]
    public void TurnsAFrameWithAnOddHeightIntoCells()
    {
        // A 4 × 3 solid red image, so the height is odd.
        using var frame = new SixLabors.ImageSharp.Image<SixLabors.ImageSharp.PixelFormats.Rgba32>(4, 3, SixLabors.ImageSharp.Color.Red);
        using var png = new MemoryStream();
        SixLabors.ImageSharp.ImageExtensions.SaveAsPng(frame, png);

        var cells = ImageProcessing.LoadImage(png.ToArray(), 1f);

        // 8 is 4 × 2: three pixel rows must give two rows of cells, so the odd row is not dropped.
        Assert.Equal(8, cells.Length);
        Assert.All(cells, cell => Assert.NotNull(cell));
    }
}

public class RegistrationTests
{
    [Fact]
    public void EmptyOrWrongKeyLeavesTheDoorUnregistered()
    {
        // The key and IV come from one seed string. The unlocker holds a key generated and
        // encrypted for the door and BBS names.
        var (key, iv) = EncryptionHelper.GenerateIV("seed");
        var unlocker = new FeatureUnlocker(RegistrationKeyGenerator.GenerateAndEncryptKey("AI-WX Weather Door", "Test BBS", key, iv), key, iv);

        // An empty key, a plain wrong key, and a stored value that is not Base64 must each give
        // false rather than throw.
        Assert.False(unlocker.CheckKeyAndUnlock(""));
        Assert.False(unlocker.CheckKeyAndUnlock("abc123"));
        Assert.False(new FeatureUnlocker("not base64!", key, iv).CheckKeyAndUnlock("abc123"));
    }
}

public class TextHelperTests
{
    [Fact]
    public void WrapsWordsWithAndWithoutEscapeCodes()
    {
        // Lines break at spaces within 10 characters. A 12-letter word has no space, so it is
        // split into 10 + 2.
        Assert.Equal(new[] { "the quick", "brown fox", "abcdefghij", "kl" }, "the quick brown fox abcdefghijkl".WordWrap(10));
        // Escape codes take no room: each line holds ten visible characters.
        Assert.Equal(new[] { "\u001b[1;33mthe quick", "brown \u001b[0mfox" }, AnsiWordWrapper.Wrap("\u001b[1;33mthe quick brown \u001b[0mfox", 10));
    }

    [Fact]
    public void StripsAnsiConvertsToCp437AndExpandsColourTokens()
    {
        // Both the colour sequences and the clear-screen sequence are removed, and the space
        // between the words stays.
        Assert.Equal("red text", AnsiStripper.StripAnsi("\u001b[31;1mred\u001b[0m \u001b[2Jtext"));
        // A block character maps to itself, a curly quote to a straight one, and an en dash to a
        // hyphen.
        Assert.Equal('▀', '▀'.ConvertToCP437());
        Assert.Equal('"', '“'.ConvertToCP437());
        Assert.Equal("-", Cp437Converter.ConvertToCP437("–"));
        // Only "^[" becomes the escape character, so the caret in "Hi^there" stays.
        Assert.Equal("\u001b[1;33mHi^there", "^[1;33mHi^there".ReplaceColorSymbolsTokens());
    }

    [Fact]
    public void ReadsIniValuesWithDefaults()
    {
        string path = Path.GetTempFileName();
        // The file has a comment line, spaces around "=", a value that is not a number, and a key
        // with an empty value.
        File.WriteAllLines(path, new[] { "; comment", "[Configuration]", "BBSName = Test BBS", "ApiTimeout=abc", "UseBaseMap=true", "Latitude=38.5", "[Registration]", "RegKey=" });
        var ini = new IniFile(path, "");

        // Section and key are looked up without regard to case, and the spaces around the value
        // are trimmed.
        Assert.Equal("Test BBS", ini.ReadString("configuration", "bbsname", "Unregistered BBS"));
        // A key that is present but empty gives "", not the default.
        Assert.Equal("", ini.ReadString("Registration", "RegKey", "abc123"));
        Assert.Equal("x", ini.ReadString("Registration", "Missing", "x"));
        // "abc" does not parse as a number, so the default 30 comes back.
        Assert.Equal(30, ini.ReadInt32("Configuration", "ApiTimeout", 30));
        Assert.True(ini.ReadBoolean("Configuration", "UseBaseMap", false));
        Assert.Equal(38.5, ini.ReadDouble("Configuration", "Latitude", 0));
        // A file that does not exist gives the default for every read.
        Assert.Equal(1.5, new IniFile(path + ".missing", "").ReadDouble("Configuration", "Latitude", 1.5));
    }
}
