/*
 * Runs a weather door for a BBS session. Main loads settings, initialises the Door library, checks
 * registration, wires the hang-up and timeout events, and starts a timer that polls
 * Door.CheckEvents. When the door is started with arguments, Door.Startup supplies an option
 * letter. RunOption then resolves a location, either by IP geolocation or from latitude and
 * longitude supplied through Door, and shows one screen before closing; for S and Q it enters the
 * program loop instead. With no option, it probes the terminal for Sixel graphics, shows the intro
 * and main menu, and runs the interactive loop. Location, Sixel and registration state live in
 * static fields shared across the partial class.
 */
using CysaLio;
using CysaLio.Weather.Helper;
using CysaLio.Weather.Models;
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace wxdoor;

internal partial class Program {
  private static DateTime StartTime = DateTime.Now;
  /// <summary>
  /// Kept in a field so OnTimedEvent can stop and dispose the timer when event checking throws.
  /// </summary>
  private static System.Timers.Timer? aTimer;
  /// <summary>
  /// One HttpClient instance is shared by both geolocation calls in RunOption.
  /// </summary>
  private static HttpClient _client = new HttpClient();

  /// <summary>
  /// Order matters here: ReadIniFile runs before CheckRegistration, which reads _seedKey,
  /// _productName, _bbsName and _regKey. Any exception that escapes is shown on row 23 and appended
  /// in full to ex.log in the working directory. The door then closes with code 100.
  /// </summary>
  private static async Task Main(string[] args) {
    try {
      string option = string.Empty;

      ReadIniFile();

      Door.Init("IBM");
      LORLEDORLog.Handler += LORLEDORLog_Handler;

      CheckRegistration();

      // SGR 37;44 draws the padded prompt bar as white on blue. The closing 37;40 restores white
      // on black so following text does not inherit the blue background.
      Door.MOREPrompt.ANSI = "\u001b[37;44m" +
                         "                          Press Any Key To Continue                           " +
                         "\u001b[37;40m";

      Door.OnCLP += _OnCLP;
      Door.OnHangUp += Door_OnHangUp;
      Door.OnTimeOut += Door_OnTimeOut;
      Door.OnTimeUp += Door_OnTimeUp;

      // Door.Startup is only called when arguments exist; otherwise option stays empty and the
      // interactive path below runs.
      if (args.Length > 0) {
        option = Door.Startup();
      }

      // set the timer for key checking
      SetTimer();

      _slowConnection = Door.SlowConnection;

      // The pause override applies only on a slow connection whose RadarPauseTime parses as an
      // integer; otherwise _radarPauseTime keeps its prior value.
      if (Door.SlowConnection && int.TryParse(Door.RadarPauseTime, out int radarPauseTime)) {
        _radarPauseTime = radarPauseTime;
      }

      // The option path returns here, so the intro, main menu and Sixel probe below are never
      // reached for command-line runs.
      if (option.Length > 0) {
        await RunOption(option);
        return;
      }

      // The probe always runs when Sixel radar is enabled, but its result is stored only for
      // remote sessions; a local login keeps the current _sixelSupport value.
      if (_useSixelRadar) {
        // check for sixel support
        var _hasSixelSupport = SixelSupport();
        if (Door.LocalLogin == false) {
          _sixelSupport = _hasSixelSupport;
        }
      }

      ShowIntro();
      MainMenu();
      await ProgramLoop();
    }
    catch (Exception exception) {
      Door.Msg(1, 23, "Program Error: " + exception.Message, 12, 0);
      File.AppendAllText("ex.log", exception.ToString() + Environment.NewLine);
      CloseDoor(100);
    }
  }

  /// <summary>
  /// Works in two phases: first it fills the shared location fields and sets success, then it
  /// dispatches on the option letter. Display options check success before fetching anything.
  /// </summary>
  private static async Task RunOption(string option) {
    bool success = false;
    double lat = 0, lon = 0;

    _city = "-Z Not Defined";
    // Defaults before any lookup: the metric setting picks "CA" or "US", and a non-empty
    // LocationTitle replaces the placeholder city. A successful IP lookup overwrites both.
    _countryCode = Door.UseMetric ? "CA" : "US";

    if (String.IsNullOrEmpty(Door.LocationTitle) == false) {
      _city = Door.LocationTitle;
      _fullLocationName = "\u001b[36;1m" + Door.LocationTitle;
    }

    // IP mode chooses between the token-based IpInfoToLatLon call and IpToLatLon, based on
    // _useIpInfoAPI.
    if (Door.UseIp == true) {
      if (!string.IsNullOrEmpty(Door.IpAddress)) {
        if (_useIpInfoAPI) {
          var ipInfoModel = await ApiHelper.IpInfoToLatLon(_client, Door.IpAddress, _ipInfoAPIToken);
          if (ipInfoModel != null) {
            // A "fail" status whose message contains "invalid" shows the API status and message
            // and closes the door. Any other failure falls back to the configured default
            // coordinates and country, labelled "<bbs name>-Local Login", and counts as success.
            if (ipInfoModel.status == "fail") {
              if (ipInfoModel.message.Contains("invalid")) {
                Door.TextBackground(Door.Black);
                Door.ClrScr();
                Door.Msg(1, 12, $"Invalid ip address of: {Door.IpAddress}.", 14, 0);
                Door.Msg(1, 13, $"API message: {ipInfoModel.message}.", 7, 0);
                Door.Msg(1, 14, $"API status: {ipInfoModel.status}.", 12, 0);
                Door.ClearBuffers();
                Door.More();
                Door.TextBackground(Door.Black);
                Door.ClrScr();
                CloseDoor(0);
              }
              else {
                success = true;
                _latitude = _defaultLatitude;
                _longitude = _defaultLongitude;
                _city = _bbsName + "-Local Login";
                _admin1 = "";
                _country = "";
                _countryCode = _defaultCountryCode;
                _fullLocationName = "\u001b[36;1m" + _bbsName + "-Local Login";
              }
            }
            else {
              // loc holds "lat,lon", for example "45.5,-73.6", which splits into two parts parsed
              // separately. The coordinates are stored only if both parse, but city, region and
              // country are assigned regardless. The country value fills both _country and
              // _countryCode.
              if (string.IsNullOrEmpty(ipInfoModel.loc)) {
                success = false;
              }
              else {
                string[] loc = ipInfoModel.loc.Split(",");
                success = double.TryParse(loc[0], out lat);
                if (success) {
                  success = double.TryParse(loc[1], out lon);
                }
                if (success) {
                  _latitude = lat;
                  _longitude = lon;
                }
                _city = ipInfoModel.city;
                _admin1 = ipInfoModel.region;
                _country = ipInfoModel.country;
                _countryCode = ipInfoModel.country;
                _fullLocationName = $"\u001b[36;1m{_city}, {_admin1}, {_country}";
              }
            }
          }
          else {
            // A null model means the lookup produced nothing usable, so the user is told and the
            // door closes.
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.Msg(1, 12, $"Failed to geo-code ip address: {Door.IpAddress}.", 14, 0);
            Door.ClearBuffers();
            Door.More();
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            CloseDoor(0);
          }
        }
        else {
          // This model carries numeric lat and lon, so a non-fail reply is always treated as
          // success.
          var ipModel = await ApiHelper.IpToLatLon(_client, Door.IpAddress);
          if (ipModel != null) {
            if (ipModel.status == "fail") {
              if (ipModel.message.Contains("invalid")) {
                Door.TextBackground(Door.Black);
                Door.ClrScr();
                Door.Msg(1, 12, $"Invalid ip address of: {Door.IpAddress}.", 14, 0);
                Door.Msg(1, 13, $"API message: {ipModel.message}.", 7, 0);
                Door.Msg(1, 14, $"API status: {ipModel.status}.", 12, 0);
                Door.ClearBuffers();
                Door.More();
                Door.TextBackground(Door.Black);
                Door.ClrScr();
                CloseDoor(0);
              }
              else {
                success = true;
                _latitude = _defaultLatitude;
                _longitude = _defaultLongitude;
                _city = _bbsName + "-Local Login";
                _admin1 = "";
                _country = "";
                _countryCode = _defaultCountryCode;
                _fullLocationName = "\u001b[36;1m" + _bbsName + "-Local Login";
              }
            }
            else {
              success = true;
              _latitude = ipModel.lat;
              _longitude = ipModel.lon;
              _city = ipModel.city;
              _admin1 = ipModel.regionName;
              _country = ipModel.country;
              _countryCode = ipModel.countryCode;
              _fullLocationName = $"\u001b[36;1m{_city}, {_admin1}, {_country}";
            }
          }
          else {
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.Msg(1, 12, $"Failed to geo-code ip address: {Door.IpAddress}.", 14, 0);
            Door.ClearBuffers();
            Door.More();
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            CloseDoor(0);
          }
        }

      }
      else {
        // IP mode was requested, but no address came from the command line.
        Door.TextBackground(Door.Black);
        Door.ClrScr();
        Door.Msg(1, 12, $"ip address is not defined on command line.", 14, 0);
        Door.ClearBuffers();
        Door.More();
        Door.TextBackground(Door.Black);
        Door.ClrScr();
        CloseDoor(0);
      }
    }
    else {
      // success is true only when both strings parse. For example, Latitude "40.7" with Longitude
      // "abc" gives false, and _latitude and _longitude keep their previous values.
      success = double.TryParse(Door.Latitude, out lat);
      if (success) {
        success = double.TryParse(Door.Longitude, out lon);
      }
      if (success) {
        _latitude = lat;
        _longitude = lon;
      }
    }

    // Each display option shows its screen, clears it and calls CloseDoor(0), while S and Q enter
    // ProgramLoop instead. Only U, S, Q and R run the Sixel probe. A letter matching no branch
    // returns to Main with nothing shown.
    if (option.Equals("U")) {
      if (_useSixelRadar) {
        // check for sixel support
        var _hasSixelSupport = SixelSupport();
        if (Door.LocalLogin == false) {
          _sixelSupport = _hasSixelSupport;
        }
      }
      if (success) {
        // A latitude of exactly 0 skips the fetch, but the screen is still cleared and the door
        // closed.
        if (_latitude != 0) {
          await GetCurrentConditions(false);
        }
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      } else {
        Door.TextBackground(Door.Black);
        Door.ClrScr();
        Door.Msg(1, 12, "Invalid command line data entered, please try again.", 14,0);
        Door.ClearBuffers();
        Door.More();
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      }
      CloseDoor(0);
    }
    else if (option.Equals("S")) {
      if (_useSixelRadar) {
        // check for sixel support
        var _hasSixelSupport = SixelSupport();
        if (Door.LocalLogin == false) {
          _sixelSupport = _hasSixelSupport;
        }
      }
      // S skips the promo screens and asks for a location through GetZipCity with an empty
      // argument, ignoring the location resolved above.
      _skipPromoScreens = true;
      await GetZipCity("");
      await ProgramLoop();
    }
    else if (option.Equals("Q")) {
      if (_useSixelRadar) {
        // check for sixel support
        var _hasSixelSupport = SixelSupport();
        if (Door.LocalLogin == false) {
          _sixelSupport = _hasSixelSupport;
        }
      }
      // _countryCode may be null after an IP lookup that returns no country, hence the null check
      // here. The "A" and "E" branches compare with == for the same reason.
      if (_countryCode != null && _countryCode.Equals("US") && _autoNWSAlerts) {
        await CheckAlerts();
      }
      _skipPromoScreens = true;
      // Q skips the promo screens and goes straight to the main screen, after fetching alerts only
      // for US locations with automatic NWS alerts enabled.
      ShowMainAns(true);
      await ProgramLoop();
    }
    else if (option.Equals("F")) {
      if (success) {
        if (_latitude != 0) {
          await GetSevenDayForecast(false);
        }
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      }
      else {
        Door.TextBackground(Door.Black);
        Door.ClrScr();
        Door.Msg(1, 12, "Invalid command line data entered, please try again.", 14, 0);
        Door.ClearBuffers();
        Door.More();
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      }
      CloseDoor(0);
    }
    else if (option.Equals("A")) {
      if (success) {
        if (_latitude != 0) {
          // A shows alerts only for a US country code; any other country gets the seven-day
          // forecast. E follows the same rule with the extended forecast.
          if (_countryCode == "US") {
            await ShowAlerts(false);
          }
          else {
            await GetSevenDayForecast(false);
          }
        }
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      } else {
        Door.TextBackground(Door.Black);
        Door.ClrScr();
        Door.Msg(1, 12, "Invalid command line data entered, please try again.", 14, 0);
        Door.ClearBuffers();
        Door.More();
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      }
      CloseDoor(0);
    }
    else if (option.Equals("E")) {
      if (success) {
        if (_latitude != 0) {
          if (_countryCode == "US") {
            await GetExtendedForecast(false);
          }
          else {
            await GetSevenDayForecast(false);
          }
        }
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      } else {
        Door.TextBackground(Door.Black);
        Door.ClrScr();
        Door.Msg(1, 12, "Invalid command line data entered, please try again.", 14, 0);
        Door.ClearBuffers();
        Door.More();
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      }
      CloseDoor(0);
    }
    else if (option.Equals("T")) {
      if (success) {
        if (_latitude != 0) {
          // T and P share GetHourlyForecast and differ only in the letter passed.
          await GetHourlyForecast("T", 1, false);
        }
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      }
      else {
        Door.TextBackground(Door.Black);
        Door.ClrScr();
        Door.Msg(1, 12, "Invalid command line data entered, please try again.", 14, 0);
        Door.ClearBuffers();
        Door.More();
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      }
      CloseDoor(0);
    }
    else if (option.Equals("P")) {
      if (success) {
        if (_latitude != 0) {
          await GetHourlyForecast("P", 1, false);
        }
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      } else {
        Door.TextBackground(Door.Black);
        Door.ClrScr();
        Door.Msg(1, 12, "Invalid command line data entered, please try again.", 14, 0);
        Door.ClearBuffers();
        Door.More();
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      }
      CloseDoor(0);
    }
    else if (option.Equals("V")) {
      if (success) {
        if (_latitude != 0) {
          await PrecipAmtSevenDay(false);
        }
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      } else {
        Door.TextBackground(Door.Black);
        Door.ClrScr();
        Door.Msg(1, 12, "Invalid command line data entered, please try again.", 14, 0);
        Door.ClearBuffers();
        Door.More();
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      }
      CloseDoor(0);
    }
    else if (option.Equals("R")) {
      // R repeats the Sixel probe, then picks a renderer from _sixelSupport and the tile setting
      // ("V" or "R"). RadarZoomLevel "4" to "1" selects the argument pair and label; for example,
      // "3" with V on a Sixel terminal calls GetSixelRadar(6, 6, "Radar", false). Any other zoom
      // or tile value draws nothing.
      if (success) {
        if (_useSixelRadar) {
          // check for sixel support
          var _hasSixelSupport = SixelSupport();
          if (Door.LocalLogin == false) {
            _sixelSupport = _hasSixelSupport;
          }
        }
        if (_sixelSupport) {
          // radar
          if (_latitude != 0 && _radarTileApi.Equals("V")) {
            if (Door.RadarZoomLevel == "4") {
              await GetSixelRadar(9, 9, "Zoom", false);
            }
            else if (Door.RadarZoomLevel == "3") {
              await GetSixelRadar(6, 6, "Radar", false);
            }
            else if (Door.RadarZoomLevel == "2") {
              await GetSixelRadar(4, 4, "Wide", false);
            }
            else if (Door.RadarZoomLevel == "1") {
              await GetSixelRadar(2, 2, "Ultra", false);
            }
          }
          if (_latitude != 0 && _radarTileApi.Equals("R")) {
            if (Door.RadarZoomLevel == "4") {
              await GetRainbowAiSixelRadar(9, 10, "Zoom", false);
            }
            else if (Door.RadarZoomLevel == "3") {
              await GetRainbowAiSixelRadar(6, 7, "Radar", false);
            }
            else if (Door.RadarZoomLevel == "2") {
              await GetRainbowAiSixelRadar(4, 5, "Wide", false);
            }
            else if (Door.RadarZoomLevel == "1") {
              await GetRainbowAiSixelRadar(2, 3, "Ultra", false);
            }
          }

          Door.TextBackground(Door.Black);
          Door.ClrScr();
        }
        else {
          // radar
          if (_latitude != 0 && _radarTileApi.Equals("V")) {
            // On the non-Sixel path, zoom levels 2 and 1 make the same GetRadar call. The Rainbow
            // levels 2 and 1 also share the pair 6, 2 but differ in label.
            if (Door.RadarZoomLevel == "4") {
              await GetRadar(4, 5, "Zoom", false);
            }
            else if (Door.RadarZoomLevel == "3") {
              await GetRadar(4, 1, "Radar", false);
            }
            else if (Door.RadarZoomLevel == "2") {
              await GetRadar(3, 1, "Wide", false);
            }
            else if (Door.RadarZoomLevel == "1") {
              await GetRadar(3, 1, "Wide", false);
            }
          }
          if (_latitude != 0 && _radarTileApi.Equals("R")) {
            if (Door.RadarZoomLevel == "4") {
              await GetRainbowAiRadar(11, 7, "Zoom", false);
            }
            else if (Door.RadarZoomLevel == "3") {
              await GetRainbowAiRadar(9, 5, "Radar", false);
            }
            else if (Door.RadarZoomLevel == "2") {
              await GetRainbowAiRadar(6, 2, "Wide", false);
            }
            else if (Door.RadarZoomLevel == "1") {
              await GetRainbowAiRadar(6, 2, "Ultra", false);
            }
          }

          Door.TextBackground(Door.Black);
          Door.ClrScr();
        }
        // Both renderer branches have already cleared the screen, so this clears it a second time
        // before closing.
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      }
      else {
        Door.TextBackground(Door.Black);
        Door.ClrScr();
        Door.Msg(1, 12, "Invalid command line location data entered, please try again.", 14, 0);
        Door.ClearBuffers();
        Door.More();
        Door.TextBackground(Door.Black);
        Door.ClrScr();
      }
      CloseDoor(0);
    }
  }

  /// <summary>
  /// With AutoReset on, Elapsed fires every 30 seconds until the timer is stopped.
  /// System.Timers.Timer raises it on a thread-pool thread, so CheckEvents runs alongside the main
  /// flow rather than between its steps.
  /// </summary>
  private static void SetTimer() {
    // Create a timer with a thirty second interval.
    aTimer = new System.Timers.Timer(30000);
    // Hook up the Elapsed event for the timer. 
    aTimer.Elapsed += OnTimedEvent;
    aTimer.AutoReset = true;
    aTimer.Enabled = true;
  }

  private static void OnTimedEvent(Object source, ElapsedEventArgs e) {
    try {
      Door.CheckEvents();
    } catch(Exception ex) {
      // On failure the timer is stopped and disposed first so it cannot fire again while the door
      // shuts down with code 100.
      aTimer.Stop();
      aTimer.Dispose();
      Door.Msg(1, 23, ex.Message, 12, 0);
      CloseDoor(100);
    }
  }


  /// <summary>
  /// Derives a key and IV from _seedKey, builds the expected encrypted key from the product and BBS
  /// names, and lets FeatureUnlocker compare the user's key against it.
  /// </summary>
  private static void CheckRegistration() {
    var (keyBytes, ivBytes) = EncryptionHelper.GenerateIV(_seedKey);
    // Generate and encrypt key
    string encryptedKey = RegistrationKeyGenerator.GenerateAndEncryptKey(_productName, _bbsName, keyBytes, ivBytes);
    // Set up decryption and feature unlocking
    FeatureUnlocker featureUnlocker = new FeatureUnlocker(encryptedKey, keyBytes, ivBytes);

    // Check user key input and unlock feature status
    if (_regKey.Length > 0) {
      // An empty _regKey skips the check, leaving _isRegistered at whatever value it already had.
      _isRegistered = featureUnlocker.CheckKeyAndUnlock(_regKey);
    }
  }

  /// <summary>
  /// Sends the DA1 query ESC[c. VT-compatible terminals answer with a list such as ESC[?62;4c,
  /// where parameter 4 advertises Sixel graphics. If the first reply fails the test, a second query
  /// is sent and judged the same way. Both raw replies are kept in _sixelResponse1 and
  /// _sixelResponse2.
  /// </summary>
  private static bool SixelSupport() {
    // clear window
    Door.TextBackground(Door.Black);
    Door.ClrScr();

    Door.GotoXY(1, 1);
    Door.TextColor(Door.Yellow);
    Door.Write("Please wait, checking your terminal software for Sixel support...");
    Door.Delay(1);
    // The query is written at row 2 in black on black, so anything that appears there blends into
    // the background.
    Door.TextColor(Door.Black);
    Door.GotoXY(1, 2);
    Door.Write("\u001b[c");

    Door.Delay(50);
    var response = new string[50];
    // Polls 50 times and takes at most one character per pass, so a reply longer than 50
    // characters is cut short. Passes with no key leave a null slot, which string.Join treats as
    // empty.
    for (int i = 0; i < 50; i++) {
      if (Door.KeyPressed()) {
        char? ch = Door.ReadKey();
        if (ch != null) {
          response[i] = ch.ToString() ?? string.Empty;
        }
      }
      Door.Delay(10);
    }

    _sixelResponse1 = string.Join("", response);
    if (_sixelResponse1.EndsWith("c") && _sixelResponse1.Contains("4")) {
      Door.ClearBuffers();
      return true;
    }

    // try another code.................
    Door.Write("\u001b[<0c");
    Door.Delay(50);
    var response1 = new string[50];
    for (int i = 0; i < 50; i++) {
      if (Door.KeyPressed()) {
        char? ch = Door.ReadKey();
        if (ch != null) {
          response1[i] = ch.ToString() ?? string.Empty;
        }
      }
      Door.Delay(10);
    }

    // The second reply is judged by exactly the same end-in-"c" and contains-"4" test.
    _sixelResponse2 = string.Join("", response1);
    if (_sixelResponse2.EndsWith("c") && _sixelResponse2.Contains("4")) {
      Door.ClearBuffers();
      return true;
    }

    // Buffers are cleared on every exit so leftover reply bytes are not read later as keystrokes.
    Door.ClearBuffers();
    return false;
  }
    
}
