/*
 * Starts a separate weather stub server process on a free loopback port and runs door scenarios
 * against it, asserting on the text the door prints. WeatherStub's constructor picks a port,
 * launches the stub with a fresh CA file path and a maps file, waits for its first output line,
 * then exposes proxy and certificate variables. Tests copy those variables into each DoorProcess
 * environment along with DOOR_SCENARIO. Disposing the stub kills its process, so each test holds
 * it in a using block for the door's whole run.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace CysaLio.Tests;

/// <summary>
/// Runs the weather stand-in (stubs/WeatherStub) on a free loopback port; Environment holds the
/// proxy and certificate settings that point a door at it.
/// </summary>
public sealed class WeatherStub : IDisposable
{
    private readonly Process _process;

    public WeatherStub()
    {
        // Binding to port 0 makes the OS choose a free port; the listener is stopped straight away
        // so the stub process can bind that same number.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string ca = Path.Combine(Directory.CreateTempSubdirectory().FullName, "ca.pem");
        // The build configuration comes from the test's own output path, for example
        // ".../bin/Debug/net10.0/" trimmed to ".../bin/Debug/net10.0", whose parent's name is
        // "Debug", so the stub is loaded from the same configuration.
        string stub = Path.Combine(DoorProcess.RepositoryRoot, "stubs", "WeatherStub", "bin", Path.GetFileName(Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd('/'))!), "net10.0", "WeatherStub.dll");
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        foreach (string arg in new[] { stub, "--port", port.ToString(), "--ca", ca, "--maps", Path.Combine(DoorProcess.RepositoryRoot, "wxdoor", "sixelmaps.txt") })
        {
            start.ArgumentList.Add(arg);
        }
        _process = Process.Start(start)!;
        // Blocks until the stub writes its first line, so no door is started before the stub has
        // got that far.
        _process.StandardOutput.ReadLine();
        // Both proxy variables send the door's HTTP and HTTPS traffic to the stub's port, and
        // SSL_CERT_FILE names the CA path given to the stub with --ca.
        Environment = new Dictionary<string, string>
        {
            ["HTTPS_PROXY"] = $"http://127.0.0.1:{port}",
            ["HTTP_PROXY"] = $"http://127.0.0.1:{port}",
            ["SSL_CERT_FILE"] = ca,
        };
    }

    public Dictionary<string, string> Environment { get; }

    public void Dispose() => _process.Kill();
}

public class WeatherLibraryTests
{
    /// <summary>
    /// Copies the stub's dictionary so that adding DOOR_SCENARIO leaves the shared one unchanged.
    /// Sends all keys up front, requires exit code 0 and returns the whole output with ANSI
    /// sequences stripped.
    /// </summary>
    private static string Run(string scenario, WeatherStub stub, string keys)
    {
        var environment = new Dictionary<string, string>(stub.Environment) { ["DOOR_SCENARIO"] = scenario };
        using var door = new DoorProcess(AppContext.BaseDirectory, "CysaLio.Tests", false, environment);
        door.Send(keys);
        Assert.Equal(0, door.WaitForExit());
        return AnsiStripper.StripAnsi(door.Raw);
    }

    [Fact]
    public void EachApiCallReturnsTheServiceDataOrTakesItsErrorPath()
    {
        using var stub = new WeatherStub();
        string text = Run("weather-api", stub, "");

        Assert.Contains("geocode 4 Missouri 159498 none True", text);
        Assert.Contains("daily 7 °F 16 True", text);
        Assert.Contains("hourly 168 168", text);
        Assert.Contains("current °F 16 today 1", text);
        Assert.Contains("nws 14 Today abroad True", text);
        Assert.Contains("alerts 2 Severe Thunderstorm Warning issued for northeast Oklahoma quiet 0", text);
        Assert.Contains("ip-api Tulsa 36.15398 private fail private range", text);
        Assert.Contains("ipinfo Miami 25.7743,-80.1937 bogon private range wrong invalid ip", text);
        Assert.Contains("radar 8 https://tilecache.rainviewer.com rainbow 8 8", text);
    }

    [Fact]
    public void RadarHelperShowsAnsiAndSixelRadarAndSixelMaps()
    {
        using var stub = new WeatherStub();
        var environment = new Dictionary<string, string>(stub.Environment) { ["DOOR_SCENARIO"] = "radar" };
        using var door = new DoorProcess(AppContext.BaseDirectory, "CysaLio.Tests", false, environment);
        door.Expect("Radar: Tulsa");
        door.Expect("+Tulsa");
        door.Expect("Any key to continue");
        door.Send("x");
        door.Expect("ansi True");
        door.Expect("The registered version adds live radar.");
        door.Send("x");
        door.Expect("sixel True");
        door.Expect("map True False");
        Assert.Equal(0, door.WaitForExit());
        // A registered copy animates all eight ANSI frames; the unregistered sixel radar shows one frame, then the map.
        Assert.Equal(8, AnsiStripper.StripAnsi(door.Raw).Split("Radar: Tulsa").Length - 1);
        // ESC P opens a DCS sequence, the form in which sixel images are sent; splitting yields
        // one more piece than there are sequences, so two images are expected.
        Assert.Equal(2, door.Raw.Split("\u001bP").Length - 1);
    }
}
