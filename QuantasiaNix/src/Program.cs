/*
 * Runs the door program from start to end. Main hooks the log and door events, starts the door,
 * loads the TOML config, checks registration, builds the HTTP client and the timer, and may probe
 * the terminal for Sixel before showing the intro and entering the menu loop. ProgramLoop reads
 * short commands and sends them to chat, sysop, bot-to-bot or bot-info routines until Q is chosen,
 * then shuts the door down in its finally block. SixelSupport sends up to two terminal queries and
 * reads each reply back through the door's key input. Config, registration and Sixel results sit
 * in static fields shared across the partial class.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Tomlyn;
using Tomlyn.Model;
using QuantasiaNix.Utils;
using CysaLio;
using QuantasiaNix.Models;
namespace QuantasiaNix;
//
// quantasia.door
//
// This is the main door code for Quantasia.
//

internal partial class Program
{
    private static TStatusBar Status;
    
    private static string _language;

    private static System.Timers.Timer aTimer;

    /// <summary>
    /// One client is built in Main after the config loads, so its timeout follows ApiTimeout in
    /// seconds.
    /// </summary>
    private static HttpClient _client;

    private static async Task Main(string[] args)
    {
        try
        {
            _isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

            LORLEDORLog.Handler += LORLEDORLog_Handler;

            Door.MOREPrompt.ANSI = "|00 |4F                          Press Any Key To Continue                           ";
            // The length is set by hand to 79 columns rather than measured from the ANSI string,
            // which carries colour codes.
            Door.MOREPrompt.ANSILength = 79;
            Door.MOREPrompt.ASCII = "                           Press Any Key To Continue                           ";

            Door.TextBackground(Door.Black);
            Door.TextColor(Door.LightGray);
            Door.OnCLP += new EventHandler<CommandLineParameterEventArgs>(_OnCLP);
            Door.OnHangUp += new EventHandler(Door_OnHangUp);
            Door.OnTimeOut += new EventHandler(Door_OnTimeOut);
            Door.OnTimeUp += new EventHandler(Door_OnTimeUp);
            Door.OnTimeUp += new EventHandler(Door_OnTimeUp);
            Door.OnTimeUpWarning += new EventHandler(Door_OnTimeUpWarning);

            Door.Startup();

            // The config is read after Door.Startup, and _filteredConfig supplies the BBS name,
            // the API timeout and the menu limits used later.
            _config = TomlUtils.GetConfig();
            _filteredConfig = TomlUtils.GetFilteredConfig();
            _bbsName = _filteredConfig.BbsName;

            CheckRegistration();

            _client = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(_filteredConfig.ApiTimeout)
            };

            SetTimer();

            if (_config.EnableSixel)
            {
                _enableSixel = true;

                var isSupport = SixelSupport();

                // The probe also runs for local logins and draws its message, but only a remote
                // caller's result is stored; otherwise _sixelSupport keeps its current value.
                if (!Door.LocalLogin)
                {
                    _sixelSupport = isSupport;
                }
            }

            await Intro();

            await ProgramLoop();
        }
        catch (Exception ex)
        {
            Door.GotoXY(1, 23);

            // Errors are appended to ex.log in the working directory before the message is shown.
            System.IO.File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);

            DoorExtras.DoorMsg("MAIN ERROR: " + ex.Message);
            Door.ReadKey();
        }

    }

    private static async Task ProgramLoop()
    {
        try
        {
            MainMenu(false);

            try
            {
                var exitDoor = false;

                do
                {
                    string ch = Door.TextBox("", "`1234567890-=\\qwertyuiop[]asdfghjkl;'zxcvbnm,./~!@#$%^&*()_+|QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>? ", (char)0, 2, 2, 14);

                    if (ch != null)
                    {
                        // Upper-casing lets lower-case letters match the menu cases below.
                        ch = ch.ToUpper();

                        int serviceId = 0;

                        if (int.TryParse(ch, out serviceId))
                        {
                            int totalServices = _filteredConfig.Services?.Count ?? 0;

                            // Unregistered copies offer at most the first three services: with
                            // five configured, "4" is rejected.
                            if (!_isRegistered)
                            {
                                totalServices = Math.Min(totalServices, 3);
                            }

                            // A valid number becomes "CHAT" and keeps serviceId for LoadModel; 0
                            // or an out-of-range number clears the field and asks again.
                            if (serviceId >= 1 && serviceId <= totalServices)
                            {
                                ch = "CHAT";
                            }
                            else
                            {
                                Door.GotoXY(22, 24);
                                Door.Write(new string(' ', 2));
                                Door.GotoXY(22, 24);

                                continue;
                            }
                        }

                        switch (ch)
                        {
                            case "CHAT":
                                await LoadModel(serviceId);
                                break;
                            case "S":
                                // S does nothing unless the sysop editor is enabled and the user
                                // is local or has at least SysopLevel access.
                                if (_filteredConfig.SysopEditor && (Door.LocalLogin || Door.DropInfo.Access >= _filteredConfig.SysopLevel))
                                {
                                    await SysopLoop();
                                }
                                break;
                            case "L":
                                await ListServicesForBot2BotChat();
                                break;
                            case "B":
                                await BotInfoLoop();
                                break;
                            case "Q":
                                exitDoor = true;
                                break;
                        }

                        // Blanks the two input columns and parks the cursor there for the next
                        // command.
                        Door.GotoXY(22, 24);
                        Door.Write(new string(' ', 2));
                        Door.GotoXY(22, 24);
                    }

                }
                while (!exitDoor);


               ExitDoor();
            }
            catch (Exception ex)
            {
                Door.ClrScr();
                Door.GotoXY(1, 1);

                System.IO.File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);

                Door.Write("MAIN ERROR: " + ex.Message);
                Door.WriteLn("");
                Door.WriteLn("Fatal Error, to continue, hit (E)xit.");
                char? key;
                // Only E or e leaves this loop, after which the finally block still shuts the door
                // down.
                do
                {
                    key = Door.ReadKey();
                }
                while (key != 'E' && key != 'e');
                return;
            }
        }
        finally
        {
            // Runs after a normal quit and after a handled error alike.
            Door.Shutdown();
        }
    }

    private static bool SixelSupport()
    {
        Door.TextBackground(Door.Black);
        Door.ClrScr();
        Door.GotoXY(1, 1);
        Door.TextColor(Door.Yellow);
        Door.Write("Quantasia is checking your terminal software for Sixel support...");
        Thread.Sleep(1);

        Door.TextColor(Door.Black);
        Door.GotoXY(1, 2);

        Door.WriteSixel("\x1b[4c");

        // Each reply is polled 50 times at 10 ms, about half a second, one key per pass; empty
        // slots stay null and string.Join treats them as empty.
        Thread.Sleep(50);

        string[] response1 = new string[50];

        for (int i = 0; i < 50; i++)
        {
            if (Door.KeyPressed())
            {
                var key = Door.ReadKey();

                if (key.HasValue)
                {
                    response1[i] = key.ToString();
                }
            }
            Thread.Sleep(10);
        }

        _sixelResponse1 = string.Join("", response1);

        // A reply that ends in 'c' and contains '4' counts as Sixel support; clearing buffers
        // keeps the reply out of the menu input.
        if (_sixelResponse1.EndsWith("c") && _sixelResponse1.Contains("4"))
        {
            Door.ClearBuffers();
            _terminalName = "ICYTERM";
            return true;
        }

        // The second query is sent only when the first reply fails the test.
        Door.WriteSixel("\x1b[<0c");

        Thread.Sleep(50);

        string[] response2 = new string[50];

        for (int i = 0; i < 50; i++)
        {
            if (Door.KeyPressed())
            {
                var key = Door.ReadKey();

                if (key.HasValue)
                {
                    response2[i] = key.ToString();
                }
            }
            Thread.Sleep(10);
        }
         
        _sixelResponse2 = string.Join("", response2);

        if (_sixelResponse2.EndsWith("c") && _sixelResponse2.Contains("4"))
        {
            Door.ClearBuffers();
            _terminalName = "SYNCTERM";
            return true;
        }

        // Leftover reply characters are flushed before reporting no support.
        Door.ClearBuffers();
        return false; 
    }

}
