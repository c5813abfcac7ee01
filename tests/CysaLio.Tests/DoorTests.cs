using System.Diagnostics;
using System.Text;
using Xunit;

namespace CysaLio.Tests;

public class DoorTests
{
    /// <summary>
    /// Starts this assembly as a door with the scenario, the switches and the caller's input, and
    /// returns its exit code and the bytes it sent.
    /// </summary>
    internal static (int ExitCode, byte[] Output) RunDoor(string scenario, byte[] input, bool closeInput, params string[] args)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        start.ArgumentList.Add(typeof(Harness).Assembly.Location);
        foreach (string arg in args)
        {
            start.ArgumentList.Add(arg);
        }
        start.Environment["DOOR_SCENARIO"] = scenario;
        using var process = Process.Start(start)!;
        var output = new MemoryStream();
        // Output is copied while the input is written, so a door that fills the pipe before
        // reading cannot deadlock the test.
        var reading = process.StandardOutput.BaseStream.CopyToAsync(output);
        process.StandardInput.BaseStream.Write(input);
        process.StandardInput.BaseStream.Flush();
        // A closed input is how a test hangs up; leaving it open keeps the caller on the line.
        if (closeInput)
        {
            process.StandardInput.Close();
        }
        Assert.True(process.WaitForExit(20000), "the door did not end");
        // The door ending does not mean the copy of its output has finished.
        reading.Wait(5000);
        return (process.ExitCode, output.ToArray());
    }

    internal static string DropFile(int minutesLeft)
    {
        string path = Path.Combine(Path.GetTempPath(), $"door32-{Guid.NewGuid():N}.sys");
        // minutesLeft goes in as the ninth line; 0 makes the time-up test, and "Caller" is the
        // name the screen test expects as the alias.
        File.WriteAllLines(path, new[] { "2", "0", "38400", "Test BBS", "1", "Real Name", "Caller", "20", minutesLeft.ToString(), "1", "3" });
        return path;
    }

    private static string Latin(byte[] bytes) => Encoding.Latin1.GetString(bytes);

    [Fact]
    public void RemoteCallerGetsAnsiAndCp437AndKeysAndTextBoxes()
    {
        // 'q', the up arrow's escape sequence, "*.txt" and Enter, "1x2" and Enter (the numeric box
        // refuses the x, giving "12"), a lone Escape for the third box, and "k" for More.
        byte[] input = Encoding.ASCII.GetBytes("q\u001b[A" + "*.txt\r\n" + "1x2\r\n" + "\u001b" + "k");
        var (exitCode, output) = RunDoor("screen", input, false, "-D" + DropFile(30), "-OF");
        string text = Latin(output);

        Assert.Equal(7, exitCode);
        Assert.Contains("\u001b[2J", text);
        Assert.Contains("\u001b[3;5H", text);
        Assert.Contains("\u001b[1;33m", text);
        Assert.Contains("\u001b[44m", text);
        // █ and ▀ go out as the CP437 bytes 0xDB and 0xDF.
        Assert.Contains("\u00db\u00df option F Caller", text);
        // The up arrow's escape sequence comes back as ↑, CP437 byte 0x18.
        Assert.Contains("key 113 \u0018", text);
        Assert.Contains("field *.txt\r\n", text);
        Assert.Contains("field 12\r\n", text);
        Assert.Contains("field ESC\r\n", text);
        Assert.Contains("Press Any Key To Continue", text);
        Assert.Contains("after more", text);
    }

    [Fact]
    public void LocalLoginWithoutArgumentsUsesTheConsole()
    {
        var (exitCode, output) = RunDoor("local", Encoding.ASCII.GetBytes("z"), true);

        Assert.Equal(0, exitCode);
        Assert.Contains("local True SysOp True █ key z", Encoding.UTF8.GetString(output));
    }

    [Fact]
    public void HangUpRaisesOnHangUp()
    {
        // Empty and closed input is a hang-up with time left.
        var (exitCode, output) = RunDoor("events", Array.Empty<byte>(), true, "-D" + DropFile(30));

        Assert.Equal(100, exitCode);
        Assert.Contains("no event", Latin(output));
        Assert.Contains("ended: Caller Dropped Carrier", Latin(output));
    }

    [Fact]
    public void MinutesRunningOutRaisesOnTimeUp()
    {
        // Input stays open, so zero minutes left is what ends the door.
        var (exitCode, output) = RunDoor("events", Array.Empty<byte>(), false, "-D" + DropFile(0));

        Assert.Equal(100, exitCode);
        Assert.Contains("ended: Ran Out Of Time", Latin(output));
    }
}
