/*
 * Runs the wxdoor program end to end against a WeatherStub, driving its menus by sending keys and
 * waiting for expected text through DoorProcess. Start copies the door's build output into a
 * folder and writes the repository's lwsdoor.ini there, rewritten first if the caller supplies an
 * edit. It then launches the door with the stub's proxy environment, and remote runs also get a
 * drop file argument. Each test creates its own stub, and because using declarations are disposed
 * in reverse order, the door is disposed before the stub's process is killed.
 */
using Xunit;

namespace CysaLio.Tests;

/// <summary>
/// The weather door, run from a copy of its build output with the shipped lwsdoor.ini, against the
/// weather stand-in.
/// </summary>
public class WxDoorTests
{
    /// <summary>
    /// A place given as latitude and longitude with a decimal point; the tests pair it with -ZTulsa
    /// and then expect Tulsa on screen.
    /// </summary>
    private const string Tulsa = "-G36.15398,-95.99277";

    internal static DoorProcess Start(WeatherStub stub, bool remote, Func<string, string>? editIni, params string[] args)
    {
        // Writing the ini into this folder keeps each test's settings apart from the build output
        // that other tests start from.
        string folder = DoorProcess.CopyOf("wxdoor", "wxdoor");
        string ini = File.ReadAllText(Path.Combine(DoorProcess.RepositoryRoot, "wxdoor", "lwsdoor.ini"));
        // A null editIni keeps the shipped ini unchanged; callers use the edit to rewrite settings
        // such as UseIpInfoAPI before the door reads the file.
        File.WriteAllText(Path.Combine(folder, "lwsdoor.ini"), editIni?.Invoke(ini) ?? ini);
        // Only remote runs get the -D drop file argument, appended after the caller's arguments;
        // local runs pass the arguments as given.
        return new DoorProcess(folder, "wxdoor", remote, stub.Environment, remote ? args.Append("-D" + DoorTests.DropFile(30)).ToArray() : args);
    }

    /// <summary>
    /// Leaves an "any key" screen and waits for the main menu.
    /// </summary>
    private static void BackToMenu(DoorProcess door)
    {
        door.Send("x");
        door.Expect("(Q) uit to BBS");
    }

    [Fact]
    public void StartsWithoutArgumentsAndSearchesForNoneSeveralOrOnePlace()
    {
        using var stub = new WeatherStub();
        // A host whose decimal separator is a comma still sends the place's coordinates with a point.
        stub.Environment["LC_ALL"] = "de_DE.UTF-8";
        using var door = Start(stub, false, null);
        door.Expect("AI-WX Weather Door v2.1");
        door.Expect("This door is UNREGISTERED");
        door.Send("x");
        door.Expect("(S)earch For City Or Postal Code");

        door.Send("S");
        door.Expect("Enter a City Name or Postal Code:");
        door.Send("Nowhereville\r");
        door.Expect("Your search did not return any results.");
        door.Send("x");
        door.Expect("Enter a City Name or Postal Code:");
        // ESC backs out of the search prompt to the main menu without running a search.
        door.Send("\u001b");
        door.Expect("(S)earch For City Or Postal Code");

        // Twenty results a page; M shows the next page, and a number picks a place.
        door.Send("S");
        door.Expect("Enter a City Name or Postal Code:");
        door.Send("San\r");
        door.Expect("Your search returned multiple results.");
        door.Expect("19. San Dimas");
        door.Expect("(M)ore:");
        door.Send("M\r");
        door.Expect("20. San Pablo");
        door.Expect("Enter your selection:");
        // A number typed at the selection prompt picks that result, and the location line confirms
        // which place was taken.
        door.Send("21\r");
        door.Expect("Location: San Carlos, California, United States");

        // One result is taken at once, and its alerts are checked.
        door.Send("S");
        door.Expect("Enter a City Name or Postal Code:");
        door.Send("Tulsa\r");
        door.Expect("Checking for Weather Alerts...");
        door.Expect("Location: Tulsa, Oklahoma, United States");
        door.Expect("(!) You Have Alerts! (2 items)");

        // Quitting shows the unregistered notice and credits, which wait for one more key before
        // the door exits with code 0.
        door.Send("Q");
        door.Expect("This door is UNREGISTERED");
        door.Expect("Credits...");
        door.Send("x");
        Assert.Equal(0, door.WaitForExit());
    }

    [Fact]
    public void ShowsConditionsForecastsTrendsAndTheUnregisteredNotice()
    {
        using var stub = new WeatherStub();
        // With -OQ and a place on the command line, the door opens at the main menu for that place
        // without asking for a search.
        using var door = Start(stub, false, null, "-OQ", Tulsa, "-ZTulsa");
        door.Expect("Tulsa");
        door.Expect("(Q) uit to BBS");

        door.Send("C");
        door.Expect("Current Conditions:");
        door.Expect("Current Temperature:");
        door.Expect("Sunrise:");
        BackToMenu(door);
        door.Send("F");
        door.Expect("DAY  FORECAST");
        door.Expect("└──┤");
        BackToMenu(door);
        door.Send("X");
        door.Expect("Today");
        door.Expect("Chance of precipitation is");
        // PressUntil keeps sending keys until the menu text appears, instead of relying on a fixed
        // number of forecast pages.
        door.PressUntil("(Q) uit to BBS");

        door.Send("T");
        door.Expect("Temperature Trends");
        door.Expect("Any key for next three days");
        door.Send("x");
        door.Expect("Any key to continue");
        BackToMenu(door);
        // P and A lead to the same unregistered notice and radar screen, each ending at the
        // any-key prompt.
        foreach (string key in new[] { "P", "A" })
        {
            door.Send(key);
            door.Expect("Unregistered shareware evaluation copy of AI-WX Weather Door.");
            door.Expect("+ Tulsa");
            door.Expect("Any key to continue");
            BackToMenu(door);
        }
        door.Send("Q");
        Assert.Equal(0, door.WaitForExit());
    }

    [Fact]
    public void ShowsAlertsForAUsPlaceWithAndWithoutAlerts()
    {
        using var stub = new WeatherStub();
        using var door = Start(stub, false, null, "-OQ", Tulsa, "-ZTulsa");
        // Tulsa's two alerts are paged one per key press, and each page names its position, such
        // as "Alert 1 of 2.".
        door.Expect("(!) You Have Alerts! (2 items)");
        door.Send("!");
        door.Expect("Severe Thunderstorm Warning issued for northeast Oklahoma");
        door.Expect("Alert 1 of 2.");
        door.Send("x");
        door.Expect("Flood Watch in effect through this evening");
        door.Expect("Alert 2 of 2.");
        BackToMenu(door);

        door.Send("S");
        door.Expect("Enter a City Name or Postal Code:");
        door.Send("Springfield, Illinois\r");
        door.Expect("Location: Springfield, Illinois, United States");
        door.Expect("(V) iew Alerts");
        door.Send("V");
        door.Expect("No Alerts found for");
        BackToMenu(door);

        // Outside the US there are no NWS forecasts or alerts, so X and V are not offered.
        door.Send("S");
        door.Expect("Enter a City Name or Postal Code:");
        door.Send("London\r");
        door.Expect("Location: London, England, United Kingdom");
        door.Expect("(Q) uit to BBS");
        // The output is cut to what follows the last London location line, so the earlier Tulsa
        // and Springfield menus, which offered X and V, cannot make DoesNotContain pass by
        // mistake.
        string menu = AnsiStripper.StripAnsi(door.Raw);
        menu = menu[menu.LastIndexOf("Location: London")..];
        Assert.DoesNotContain("(X) Expanded", menu);
        Assert.DoesNotContain("(V) iew Alerts", menu);
        door.Send("Q");
        Assert.Equal(0, door.WaitForExit());
    }

    [Fact]
    public void ShowsTheAnsiRadarLiveZoomedAndWide()
    {
        using var stub = new WeatherStub();
        using var door = Start(stub, false, null, "-OQ", Tulsa, "-ZTulsa");
        door.Expect("(Q) uit to BBS");
        // The three radar views share one screen layout, with a title naming the view, the place
        // marker and the registration notice.
        foreach (var (key, title) in new[] { ("L", "Radar: Tulsa"), ("Z", "Zoom: Tulsa"), ("W", "Wide: Tulsa") })
        {
            door.Send(key);
            door.Expect(title);
            door.Expect("+Tulsa");
            door.Expect("The registered version adds live radar.");
            BackToMenu(door);
        }
        door.Send("Q");
        Assert.Equal(0, door.WaitForExit());
    }

    [Fact]
    public void GivesASixelTerminalSixelRadarMapsAndPictures()
    {
        using var stub = new WeatherStub();
        // A remote run gets the drop file argument, and the door then checks the terminal before
        // it shows the menu.
        using var door = Start(stub, true, null, "-OQ", Tulsa, "-ZTulsa");
        door.Expect("checking");
        // A device attributes reply whose parameter 4 reports sixel support, which makes the door
        // offer the SIXEL page.
        door.Send("\u001b[?62;4c");
        door.Expect("(+) SIXEL Weather Page");
        door.Send("+");
        door.Expect("(-)");
        // Split length is one more than the number of ESC P sequences; comparing it afterwards
        // requires at least five new images across the five screens.
        int sixels = door.Raw.Split("\u001bP").Length;
        foreach (string key in new[] { "1", "2", "3", "4", "O" })
        {
            door.Send(key);
            door.Expect("Any key to continue");
            door.Send("x");
            door.Expect("(-)");
        }
        Assert.True(door.Raw.Split("\u001bP").Length >= sixels + 5, "a sixel screen sent no image");
        door.Send("-");
        door.Expect("(C) urrent Conditions");
        int before = door.Raw.Split("\u001bP").Length;
        door.Send("C");
        door.Expect("Current Conditions:");
        door.Expect("Any key to continue");
        // The picture's frame and its sixel image.
        Assert.Contains("┌", door.Raw);
        Assert.True(door.Raw.Split("\u001bP").Length > before, "no sixel picture");
        BackToMenu(door);
        door.Send("Q");
        Assert.Equal(0, door.WaitForExit());
    }

    [Fact]
    public void RunsEachCommandLineOptionForAPlace()
    {
        using var stub = new WeatherStub();
        // Each option runs in a new door process against the one shared stub; P and V both end at
        // the unregistered notice.
        foreach (var (option, shown) in new[]
        {
            ("U", "Current Conditions:"), ("F", "DAY  FORECAST"), ("A", "Alert 1 of 2."), ("E", "Chance of precipitation is"),
            ("T", "Temperature Trends"), ("P", "Unregistered shareware evaluation copy"), ("V", "Unregistered shareware evaluation copy"), ("R", "Radar: Tulsa"),
        })
        {
            // PressUntilExit keeps sending keys through whatever screens the option shows until
            // the door exits, and the exit code must be 0.
            using var door = Start(stub, false, null, "-O" + option, Tulsa, "-ZTulsa", "-R3");
            door.Expect(shown);
            Assert.Equal(0, door.PressUntilExit());
        }

        using var search = Start(stub, false, null, "-OS", Tulsa);
        search.Expect("Enter a City Name or Postal Code:");
        search.Send("Tulsa\r");
        search.Expect("(Q) uit to BBS");
        search.Send("Q");
        Assert.Equal(0, search.WaitForExit());
    }

    [Fact]
    public void FindsThePlaceFromTheCallersIpOrRejectsBadLocationData()
    {
        using var stub = new WeatherStub();
        foreach (var (args, useIpInfo, shown) in new[]
        {
            (new[] { "-I8.8.8.8" }, false, "Tulsa, Oklahoma, United States"),
            (new[] { "-I192.168.1.5" }, false, "My BBS-Local Login"),
            (new[] { "-I1.1.1.1" }, true, "Miami, Florida, US"),
            (new[] { "-I10.0.0.7" }, true, "My BBS-Local Login"),
            (new[] { "-Gnorth,west" }, false, "Invalid command line data entered, please try again."),
        })
        {
            // Each case sets UseIpInfoAPI in the ini, switching which IP lookup the door uses.
            // Private addresses fall back to the local-login name, and a non-numeric -G value gets
            // the invalid data message.
            using var door = Start(stub, false, ini => ini.Replace("UseIpInfoAPI=false", $"UseIpInfoAPI={useIpInfo}"), args.Prepend("-OF").ToArray());
            door.Expect(shown);
            Assert.Equal(0, door.PressUntilExit());
        }

        // A place with no country gets the 7-day forecast for option A.
        using var atSea = Start(stub, false, ini => ini.Replace("UseIpInfoAPI=false", "UseIpInfoAPI=true"), "-OA", "-I192.0.2.44");
        atSea.Expect("DAY  FORECAST");
        Assert.Equal(0, atSea.PressUntilExit());
    }
}
