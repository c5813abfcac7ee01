/*
 * Holds the door program's shared static settings and session state. It also draws a seven-day
 * precipitation amount bar chart, loads the INI settings, writes status messages and handles door
 * events. ReadIniFile fills most settings from lwsdoor.ini and builds the shared HTTP client, so
 * it must run before PrecipAmtSevenDay fetches forecast data. PrecipAmtSevenDay checks
 * registration, fetches the daily forecast for the stored coordinates and draws a dotted grid. It
 * then hands each day's doubled, rounded-up amount to the inch or millimetre plotter, which stacks
 * one block row per scale step. The hang-up and time-limit handlers post a message on row 24,
 * pause, then throw.
 */
using System.Globalization;
using CysaLio;
using CysaLio.Weather.Helper;
using CysaLio.Weather.Models;


namespace wxdoor
{
  partial class Program
  {
    private static string _version = "2.1";
    private static bool _isBeta = false;
    /// <summary>
    /// Parsed with DateTime.Parse and compared with the first forecast date only when _isBeta is
    /// true; a forecast date later than this ends the program.
    /// </summary>
    private static string _expireDate = "2026-02-01 00:01";
    private static string _language = "en";

    private static string _bbsName = string.Empty; /**** These are read in from LWSDOOR.INI file. ****/
    private static string _productName = "AI-WX Weather Door";
    private static string _regKey = string.Empty;
    private static string _seedKey = "REPLACE_WITH_SEED_KEY";
    private static bool _isRegistered = false;
    private static int _apiTimeout = 30;
    private static bool _useBaseMap = false;
    private static bool _limitBaseMap = true;
    private static string _emailAddress = string.Empty;
    private static bool _slowConnection = false;
    private static int _radarPauseTime = 1500;
    private static string _reverseGeocodingApi = string.Empty;
    private static string _bigDataCloudApiKey = string.Empty;
    private static bool _useSixelRadar = false;
    private static string _geoApifyApiKey = string.Empty;
    private static bool _autoNWSAlerts = false;
    private static int _alertCount = 0;
    private static string _bbsDomainName = string.Empty;
    private static bool _skipPromoScreens = false;
    private static string _bbsNameSuffix = string.Empty;
    private static double _defaultLatitude = 0.0;
    private static double _defaultLongitude = 0.0;
    private static string _defaultCountryCode = string.Empty;
    private static bool _useIpInfoAPI = false;
    private static string _ipInfoAPIToken = string.Empty;
    private static string _rainbowAiApiKey = string.Empty;
    private static string _radarTileApi = string.Empty;
    private static bool _soundAlertBell = false;
    private static bool _soundBell = false;
    private static bool _debugMode = false;
    /// <summary>
    /// Seven TTrends values; since TTrends is a struct, each element's arrays start as null until
    /// something assigns them.
    /// </summary>
    private static TTrends[] _trends = new TTrends[7];
    private static WeatherModel.OMHourlyForecastModel.Master? _hourlyData = null;
    private static WeatherModel.OMCurrentWeatherModel.Master? _currentData = null;
    /// <summary>
    /// Cached forecast results; PrecipAmtSevenDay keeps its own fetch in a local variable and does
    /// not fill _sevenDayData.
    /// </summary>
    private static WeatherModel.OMDailyForecastModel.Master? _sevenDayData = null;
    /// <summary>
    /// Formatted with the invariant culture when passed to the forecast API, so a machine whose
    /// locale uses a comma decimal separator still sends a point.
    /// </summary>
    private static double _latitude = 0.0;
    private static double _longitude = 0.0;
    private static string? _city = null;
    private static string? _admin1 = null;
    private static string? _admin2 = null;
    private static string? _country = null;
    private static int _population = 0;
    private static string? _countryCode = null;
    /// <summary>
    /// Shown as the location line when PrecipAmtSevenDay runs with menu false; the menu path builds
    /// the line from _city, _admin1 and _country instead.
    /// </summary>
    private static string _fullLocationName = string.Empty;
    private static bool _sixelSupport = false;
    private static string _sixelResponse1 = string.Empty;
    private static string _sixelResponse2 = string.Empty;
    private static bool _frameSixelRadar = true;
    /// <summary>
    /// Range-checked in ReadIniFile: the background must be 0–7 and the two foreground colors 0–15,
    /// otherwise the defaults are restored.
    /// </summary>
    private static int _crtFrameBackgroundColor = 7;
    private static int _crtFrameForegroundColor = 8;
    private static int _ccFrameForegroundColor = 8;
    private static bool pageOne = true;

    /// <summary>
    /// With menu true, control goes back by calling MainMenu after the final key press; with menu
    /// false the method simply returns after that key press.
    /// </summary>
    private static async Task PrecipAmtSevenDay(bool menu)
    {

      // Unregistered copies get only the notice and a key wait; no forecast is fetched.
      if (!_isRegistered)
      {
        UnregisteredNotice();
        Door.ReadKey();
        if (menu)
        {
          MainMenu();
        }
      }
      else
      {
        Door.TextBackground(Door.Black);
        Door.ClrScr();
        Door.TextColor(Door.White);
        Door.GotoXY(1, 1);
        Door.Write("Fetching precipitation amounts...");

        // The result stays in this local and is read only by the drawing code below.
        WeatherModel.OMDailyForecastModel.Master? sevenDayData = await ApiHelper.OMDailyForecast(_client, _latitude.ToString(CultureInfo.InvariantCulture), _longitude.ToString(CultureInfo.InvariantCulture), _countryCode, 7); // How many days

        // At least one weather code is required. The loop below walks weather_code.Count days and
        // indexes time and precipitation_sum by the same index, so those lists must be at least as
        // long.
        if (sevenDayData != null && sevenDayData.daily != null && sevenDayData.daily.weather_code.Count > 0)
        {


          if (_isBeta)
          {
            // DateTime.Parse uses the current culture, so both date strings must be in a format
            // that culture accepts.
            DateTime currentDataTime = DateTime.Parse(sevenDayData.daily.time[0]);
            DateTime expireTime = DateTime.Parse(_expireDate);
            if (currentDataTime > expireTime)
            {
              Door.GotoXY(1, 1);
              Door.ClrEol();
              Door.GotoXY(1, 1);
              Door.TextColor(Door.LightGreen);
              Door.Write("This beta copy has expired.");
              Door.ReadKey();
              // Shuts the door down before Environment.Exit, which ends the process without
              // returning to the caller.
              Door.Shutdown(0);
              Environment.Exit(0);
            }
          }

          Door.TextBackground(Door.Black);
          Door.ClrScr();

          Door.DrawBox(1, 3, 80, 23, 14, 0, 1);



          string? dow;

          Door.TextColor(Door.DarkGray);
          // Dots fill columns 8–79 on rows 4–21, the same rows the bars grow through from row 21
          // upward, so empty space reads as a background grid.
          int xPos = 8;
          for (int y = 4; y < 22; y++)
          {
            for (int x = 0; x < 72; x++)
            {
              Door.GotoXY(xPos + x, y);
              Door.Write(".");
            }
          }

          Door.GotoXY(1, 1);
          Door.ClrEol();
          Door.TextColor(Door.Yellow);
          Door.GotoXY(15, 1);
          Door.Write("Precipitation Amount Forecast");
          Door.GotoXY(19, 2);
          Door.TextColor(Door.LightGreen);
          if (menu)
          {
            Door.Write($"Location: \u001B[37m{_city}, {_admin1}, {_country}");
          }
          else
          {
            Door.Write("\u001B[37m" + _fullLocationName);
          }



          Door.TextColor(Door.LightGray);

          Door.GotoXY(2, 4);
          Door.Write("Amt");


          // Day names go at column 11 plus 10 per day; for example, day 6 is at column 71, one
          // column right of where its five-wide bar starts at 70.
          int x2 = 11; // Initial x offset.
          int x3 = 0; // Day x location.

          for (int x = 0; x < sevenDayData.daily.weather_code.Count; x++)
          {
            x3 = x * 10;
            string? weatherDescription = WeatherHelper.GetWeatherDesc(sevenDayData.daily.weather_code[x]);
            dow = WeatherHelper.GetDayOfWeek(sevenDayData.daily.time[x]);
            Door.TextColor(Door.LightGray);
            Door.GotoXY(x2 + x3, 22);
            Door.Write((dow == null ? "" : dow));


            // Any unit other than "mm" is treated as inches. Doubling and rounding up turns an
            // amount into half-unit steps; for example, 1.2 in becomes Math.Ceiling(2.4) = 3 rows.
            if (sevenDayData.daily_units.precipitation_sum == "mm")
            {
              PlotPrecipAmtC(Math.Ceiling(sevenDayData.daily.precipitation_sum[x] * 2), x, dow);
            }
            else
            {
              PlotPrecipAmtF(Math.Ceiling(sevenDayData.daily.precipitation_sum[x] * 2), x, dow);
            }
          }
        }
        else
        {
          Door.GotoXY(1, 1);
          Door.ClrEol();
          Door.GotoXY(1, 1);
          Door.TextColor(Door.LightGreen);
          Door.Write($"Error fetching data for location: \u001B[37m{_city}, {_admin1}, {_country}");
        }



        Door.TextColor(Door.LightCyan);
        Door.GotoXY(1, 24);
        Door.Write("Any key to continue");
        Door.GotoXY(66, 24);
        Door.Write("\u001B[30;1mAI-WX Weather");
        Door.ReadKey();
        if (menu)
        {
          MainMenu();
        }
      }
    }

    /// <summary>
    /// Draws one day's inch bar. amt is the row count, each row standing for 0.5 in, stacked upward
    /// from row 21 and five columns wide starting at column 10 + day × 10.
    /// </summary>
    private static void PlotPrecipAmtF(double amt, int day, string dow)
    {
      Double minValue = 0.0;
      int barX = 10;
      int maxHeight = 21;
      int startHeight = 21;
      int barHeightCount = 0;
      int x3 = day * 10;

      barHeightCount = (int)amt;

      Door.TextColor(Door.Blue);
      // maxHeight drops by one per drawn row, so 3 rows fill rows 21, 20 and 19.
      for (int i = 0; i < barHeightCount; i++)
      {
        Door.GotoXY(barX + x3, maxHeight);
        Door.Write("█");
        Door.GotoXY(barX + x3 + 1, maxHeight);
        Door.Write("█");
        Door.GotoXY(barX + x3 + 2, maxHeight);
        Door.Write("█");
        Door.GotoXY(barX + x3 + 3, maxHeight);
        Door.Write("█");
        Door.GotoXY(barX + x3 + 4, maxHeight);
        Door.Write("█");
        maxHeight--;
      }

      // The scale is written only when day is 0, so the seven calls draw it once; it labels rows
      // 21 down to 5 with 0 up to 8 in steps of 0.5.
      if (day == 0 && day == 0)
      {
        Door.TextColor(Door.LightGray);
        double j = minValue;
        for (int x = startHeight; x > 4; x--)
        {
          Door.GotoXY(2, x);
          Door.Write($"{j} - ");
          j += 0.5;
        }
      }

      Door.TextColor(Door.LightGray);
      Door.GotoXY(2, 22);
      Door.Write("In");
    }

    /// <summary>
    /// Draws one day's millimetre bar at the same columns as the inch plotter. amt arrives as
    /// Math.Ceiling(mm × 2), and dividing by 10 then rounding sets the row count.
    /// </summary>
    private static void PlotPrecipAmtC(double amt, int day, string dow)
    {

      Double minValue = 0.0;
      int barX = 10;
      int maxHeight = 21;
      int startHeight = 21;
      int barHeightCount = 0;
      amt = amt / 10;
      // Math.Round with no mode rounds midpoints to even. For example, 12.3 mm gives
      // Math.Ceiling(24.6) = 25, then 2.5, which rounds to 2 rows, while 17.3 mm gives 35, then
      // 3.5, which rounds to 4 rows.
      amt = Math.Round(amt);
      int x3 = day * 10;

      barHeightCount = (int)amt;

      Door.TextColor(Door.Blue);
      for (int i = 0; i < barHeightCount; i++)
      {
        Door.GotoXY(barX + x3, maxHeight);
        Door.Write("█");
        Door.GotoXY(barX + x3 + 1, maxHeight);
        Door.Write("█");
        Door.GotoXY(barX + x3 + 2, maxHeight);
        Door.Write("█");
        Door.GotoXY(barX + x3 + 3, maxHeight);
        Door.Write("█");
        Door.GotoXY(barX + x3 + 4, maxHeight);
        Door.Write("█");
        maxHeight--;
      }

      if (day == 0 && day == 0)
      {
        Door.TextColor(Door.LightGray);
        double j = minValue;
        // This scale counts up by 0.5 per row, as each row stands for 5 mm, from 0 at row 21 to 8
        // at row 5.
        for (int x = startHeight; x > 4; x--)
        {
          Door.GotoXY(2, x);
          Door.Write($"{j} - ");
          j += 0.5;
        }
      }

      Door.TextColor(Door.LightGray);
      Door.GotoXY(2, 22);
      Door.Write("Cm");
    }

    private static void CloseDoor(int level)
    {
      CysaLio.Door.Shutdown(level);
    }

    private static void LORLEDORLog_Handler(object? sender, LORLEDORLogEventArgs e)
    {
      // Appends each library log message as one line to lwsdoor.log, a relative path resolved
      // against the process's current directory.
      File.AppendAllText("lwsdoor.log", e.Message + Environment.NewLine);
    }

    private static void ReadIniFile()
    {
      // Opens lwsdoor.ini in the door's startup folder; each read below names the fallback value
      // passed to the IniFile reader.
      IniFile inidata = new(StringUtils.PathCombine(Door.StartupPath, "lwsdoor.ini"), "");
      _apiTimeout = inidata.ReadInt32("Configuration", "ApiTimeout", 30);
      _bbsName = inidata.ReadString("Configuration", "BBSName", "Unregistered BBS");
      _language = inidata.ReadString("Configuration", "Language", "en");
      _regKey = inidata.ReadString("Registration", "RegKey", "abc123");
      _useBaseMap = inidata.ReadBoolean("Configuration", "UseBaseMap", false);
      _limitBaseMap = inidata.ReadBoolean("Configuration", "LimitBaseMap", true);
      _emailAddress = inidata.ReadString("Configuration", "EmailAddress", "sysop@yourbbs.example");
      _reverseGeocodingApi = inidata.ReadString("Configuration", "ReverseGeocodingApi", "O");
      _bigDataCloudApiKey = inidata.ReadString("Configuration", "BigDataCloudApiKey", "123abc");
      _useSixelRadar = inidata.ReadBoolean("Configuration", "UseSixelRadar", false);
      _geoApifyApiKey = inidata.ReadString("Configuration", "GeoApifyApiKey", "abc123");
      _autoNWSAlerts = inidata.ReadBoolean("Configuration", "AutoNWSAlerts", false);
      _bbsDomainName = inidata.ReadString("Configuration", "BBSDomainName", "yourbbs.example");
      _bbsNameSuffix = inidata.ReadString("Configuration", "BBSNameSuffix", "Accu-Weather Center");
      _defaultLatitude = inidata.ReadDouble("Configuration", "DefaultLatitude", 0.0);
      _defaultLongitude = inidata.ReadDouble("Configuration", "DefaultLongitude", 0.0);
      _defaultCountryCode = inidata.ReadString("Configuration", "DefaultCountryCode", "US");
      _useIpInfoAPI = inidata.ReadBoolean("Configuration", "UseIpInfoAPI", false);
      _ipInfoAPIToken = inidata.ReadString("Configuration", "IpInfoAPIToken", "abc123");
      _rainbowAiApiKey = inidata.ReadString("Configuration", "RainbowAiApiKey", "abc123");
      // Set directly rather than read from the INI file.
      _radarTileApi = "R";
      _debugMode = inidata.ReadBoolean("Configuration", "DebugMode", false);
      _frameSixelRadar = inidata.ReadBoolean("Configuration", "FrameSixelRadar", true);

      // Out-of-range colors are replaced by the default, not clamped; for example, a background of
      // 9 becomes LightGray rather than 7.
      _crtFrameBackgroundColor = inidata.ReadInt32("Configuration", "CRTFrameBackgroundColor", Door.LightGray);
      if (_crtFrameBackgroundColor < 0 || _crtFrameBackgroundColor > 7)
        _crtFrameBackgroundColor = Door.LightGray;

      _crtFrameForegroundColor = inidata.ReadInt32("Configuration", "CRTFrameForegroundColor", Door.DarkGray);
      if (_crtFrameForegroundColor < 0 || _crtFrameForegroundColor > 15)
        _crtFrameForegroundColor = Door.DarkGray;

      _ccFrameForegroundColor = inidata.ReadInt32("Configuration", "CCFrameForegroundColor", Door.DarkGray);
      if (_ccFrameForegroundColor < 0 || _ccFrameForegroundColor > 15)
        _ccFrameForegroundColor = Door.DarkGray;

      _soundAlertBell = inidata.ReadBoolean("Configuration", "SoundAlertBell", false);
      // A new HttpClient is created on each call, with the timeout taken from ApiTimeout; the
      // forecast fetch uses this _client, so this method must run before it.
      _client = new HttpClient
      {
        Timeout = TimeSpan.FromSeconds(_apiTimeout) // Set timeout from INI file
      };

    }


    /// <summary>
    /// Writes at column 1 of row 24 in light red on black with one leading space; earlier, longer
    /// text on that row is not cleared first.
    /// </summary>
    private static void ChangeMsg(string Msg)
    {
      Msg = " " + Msg;
      Door.GotoXY(1, 24);
      Door.TextColor(Door.LightRed);
      Door.TextBackground(Door.Black);
      Door.Write(Msg);
    }

    /// <summary>
    /// Centres msg on row 20 and pads it through StringUtils.PadRight with a width of x + mLength.
    /// A 20-character message gets x = (80 − 20) / 2 = 30, and an empty message clears row 20
    /// instead.
    /// </summary>
    private static void ImportantMsg(string msg)
    {
      Door.TextBackground(Door.Black);
      int mLength = msg.Length;
      int x = 1;
      if (mLength > 0)
      {

        x = 80 - mLength;
        // A message of 80 characters or more gives x ≤ 0, and the halving is skipped.
        if (x > 0)
          x = x / 2;

        Door.GotoXY(x, 20);
        Door.TextColor(Door.LightCyan);
        Door.Write(StringUtils.PadRight(msg, ' ', x + mLength));
      }
      else
      {
        Door.GotoXY(1, 20);
        Door.ClrEol();
      }
    }
    /// <summary>
    /// Shows the reason, pauses 2.5 seconds so the caller can read it, then throws so the event
    /// stops the current work instead of returning to it.
    /// </summary>
    private static void Door_OnHangUp(object? sender, EventArgs e)
    {
      ChangeMsg("Caller Dropped Carrier");
      Thread.Sleep(2500);
      throw new Exception("Caller Dropped Carrier");
    }

    /// <summary>
    /// Sysop keys are accepted and ignored.
    /// </summary>
    private static void Door_OnSysOpKey(object? sender, CharEventArgs e)
    {

    }

    /// <summary>
    /// Same show, pause and throw pattern as Door_OnHangUp, used for the idle limit.
    /// </summary>
    private static void Door_OnTimeOut(object? sender, EventArgs e)
    {
      ChangeMsg("Come Back When You're Awake (Idle Limit Exceeded)");
      Thread.Sleep(2500);
      throw new Exception("Idle Limit Exceeded");
    }

    private static void Door_OnTimeOutWarning(object? sender, EventArgs e)
    {
      // Converts the seconds left to whole minutes, rounding halves away from zero; for example,
      // 90 seconds becomes 1.5 and shows as 2.
      ChangeMsg(Math.Round((double)Door.SecondsLeft / 60, 0, MidpointRounding.AwayFromZero).ToString() + " Minutes Until You're Kicked For Idling");
    }

    /// <summary>
    /// Same show, pause and throw pattern, used when the call's time runs out.
    /// </summary>
    private static void Door_OnTimeUp(object? sender, EventArgs e)
    {
      ChangeMsg("Come Back When You Have More Time (Ran Out Of Time");
      Thread.Sleep(2500);
      throw new Exception("Ran Out Of Time");
    }

    private static void Door_OnTimeUpWarning(object? sender, EventArgs e)
    {
      // Same minute rounding as the idle warning, applied to the call's remaining time.
      ChangeMsg(Math.Round((double)Door.SecondsLeft / 60, 0, MidpointRounding.AwayFromZero).ToString() + " Minutes Remaining This Call");
    }

    private static void _OnCLP(object? sender, CommandLineParameterEventArgs e)
    {
      // Only the -X parameter is acted on; any other key is ignored.
      if (e.Key == 'X')
        Door.Write("Parameter -X passed with value of: " + e.Value);
    }

    /// <summary>
    /// Groups five arrays: times, temperatures, precipitation amounts, probabilities and weekday
    /// names. Nothing here keeps their lengths equal.
    /// </summary>
    private struct TTrends
    {
      public string[] Times;
      public double[] Temps;
      public double[] PrecipAmt;
      public int[] PrecipProb;
      public string[] Dow;
    }

  }
}
