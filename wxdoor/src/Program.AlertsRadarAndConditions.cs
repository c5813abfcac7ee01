/*
 * Shows weather alerts, radar and infrared imagery, Sixel maps and current conditions on a door
 * terminal of 24 rows by 80 columns. Each method clears the screen and writes a "Fetching" line.
 * Most then await an ApiHelper call, all using the shared static location fields, and either draw
 * the result with Door calls or pass it to a RadarHelper converter. The menu flag picks the
 * header: city, admin1 and country when set, otherwise _fullLocationName. It also decides whether
 * control passes to MainMenu, or ShowMainAns for alerts, afterwards. Alerts and current conditions
 * end the process on a beta copy when a date from the response is later than _expireDate.
 */
using System.Globalization;
using CysaLio; 
using CysaLio.Weather.Models;
using CysaLio.Weather.Helper;

namespace wxdoor
{
    internal partial class Program
    {
        /// <summary>
        /// Pages through every active alert, one or more screens each. The headline goes from row 3
        /// in yellow and the description in white below it. Rows 23 and 24 are kept for the "Any
        /// key to continue" prompt.
        /// </summary>
        async static Task ShowAlerts(bool menu)
        {
            // The background is set before ClrScr so the cleared screen comes out black.
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.TextColor(Door.White);
            Door.GotoXY(1, 1);
            Door.Write("Fetching weather alerts...");
            // Coordinates are sent with the invariant culture's decimal point.
            var alerts = await ApiHelper.NWSActiveAlerts(_client, _latitude.ToString(CultureInfo.InvariantCulture), _longitude.ToString(CultureInfo.InvariantCulture), 5, _emailAddress, _bbsDomainName);

            // A null response, a null feature list and an empty list all fall to the "No Alerts
            // found" branch below, so a failed fetch looks the same to the user as a quiet day.
            if (alerts != null && alerts.features != null && alerts.features.Count > 0)
            {
                if (_isBeta)
                {
                    // The expiry test uses the response's own updated time rather than the local
                    // clock, and _expireDate is parsed with the current culture.
                    DateTime updatedDate = alerts.updated;
                    DateTime expire = DateTime.Parse(_expireDate);

                    if (updatedDate > expire)
                    {
                        Door.GotoXY(1, 1);
                        Door.ClrEol();
                        Door.GotoXY(1, 1);
                        Door.TextColor(Door.LightGreen);
                        Door.Write("This beta copy has expired.");
                        Door.ReadKey();
                        // Door.Shutdown runs before Environment.Exit so the door session is closed
                        // before the process ends. ReadKey before it keeps the message on screen
                        // until a key is pressed.
                        Door.Shutdown(0);
                        Environment.Exit(0);
                    }
                }

                // Each pass starts a fresh screen. Alert i is shown as "i + 1 of Count" in the
                // prompts, so the first alert reads "1 of N".
                for (int i = 0; i < alerts.features.Count; i++)
                {
                    Door.TextBackground(Door.Black);
                    Door.ClrScr();
                    Door.GotoXY(1, 1);
                    Door.TextColor(Door.LightGreen);

                    // The same header is rewritten after every page break below, so the two
                    // branches must stay in step with those at the page break.
                    if (menu)
                    {
                        Door.Write($"Location: \u001b[37;1m{_city}, {_admin1}, {_country}");
                    }
                    else
                    {
                        Door.Write("\u001b[37;1m" + _fullLocationName);
                    }

                    Door.TextColor(Door.Yellow);
                    // Headline lines go on consecutive rows from 3. For example, a headline that
                    // wraps to two lines fills rows 3 and 4 and leaves y at 5.
                    string[] lines = WordWrap(alerts.features[i].properties.headline, 79);
                    int y = 3;

                    foreach (var line in lines)
                    {
                        Door.GotoXY(1, y);
                        // A null entry from the wrapper is written as an empty row, so the row
                        // count still advances.
                        Door.Write(line ?? "");
                        y++;
                    }

                    // Leaves one blank row between the headline and the description. With the
                    // two-line headline above, the description starts on row 6.
                    y++;

                    // Double newlines are replaced before single ones, so a paragraph break
                    // becomes one space rather than two before NWS_DescWordWrap wraps the text to
                    // 79 columns.
                    foreach (var line in NWS_DescWordWrap(alerts.features[i].properties.description.Replace("\n\n", " ").Replace("\n", " "), 79))
                    {
                        Door.TextColor(Door.White);
                        Door.GotoXY(1, y);
                        Door.Write(line ?? "");
                        y++;

                        // After row 22 is written, y reaches 23 and the page is full. With the
                        // description starting on row 6, seventeen lines fill rows 6 to 22 before
                        // this pause.
                        if (y == 23)
                        {
                            Door.GotoXY(1, 24);
                            Door.TextBackground(Door.Black);
                            Door.ClrEol();
                            Door.GotoXY(1, 24);
                            Door.TextColor(Door.LightCyan);
                            Door.Write($"Alert \u001b[33;1m{i + 1}\u001b[36;1m of \u001b[33;1m{alerts.features.Count}\u001b[36;1m. Any key to continue");
                            // Column 66 leaves room for the 13-character tag to end at column 78.
                            // The escape sets bold black, which most terminals show as dark gray.
                            Door.GotoXY(66, 24);
                            Door.Write("\u001b[30;1mAI-WX Weather");
                            Door.ReadKey();
                            Door.TextBackground(Door.Black);
                            Door.ClrScr();
                            Door.GotoXY(1, 1);
                            Door.TextColor(Door.LightGreen);

                            if (menu)
                            {
                                Door.Write($"Location: \u001b[37;1m{_city}, {_admin1}, {_country}");
                            }
                            else
                            {
                                Door.Write("\u001b[37;1m" + _fullLocationName);
                            }

                            // Text resumes on row 3 of the new page, right under the rewritten
                            // header. Unlike the first page, no headline or blank row is drawn
                            // again.
                            y = 3;
                        }
                    }

                    // When y is still 3, a page break has just prompted and no description line
                    // has been drawn since, so a second prompt on an empty page is skipped. This
                    // happens, for example, when the description ended exactly on row 22.
                    if (y != 3)
                    {
                        Door.GotoXY(1, 24);
                        Door.TextBackground(Door.Black);
                        Door.ClrEol();
                        Door.GotoXY(1, 24);
                        Door.TextColor(Door.LightCyan);
                        Door.Write($"Alert \u001b[33;1m{i + 1}\u001b[36;1m of \u001b[33;1m{alerts.features.Count}\u001b[36;1m. Any key to continue");
                        Door.GotoXY(66, 24);
                        Door.Write("\u001b[30;1mAI-WX Weather");
                        Door.ReadKey();
                    }
                }
            }
            else
            {
                //Return no alerts found
                Door.GotoXY(1, 1);
                Door.TextBackground(Door.Black);
                Door.ClrEol();
                Door.GotoXY(1, 1);
                Door.TextColor(Door.Yellow);

                // Rows 1 and 3 are used here because ClrScr has already run before the fetch, and
                // only row 1 holds the "Fetching" text that ClrEol removes.
                if (menu)
                {
                    Door.Write($"No Alerts found for \u001b[37;1m{_city}, {_admin1}, {_country}");

                }
                else
                {
                    Door.Write("No Alerts found for \u001b[37;1m" + _fullLocationName);
                }
                Door.GotoXY(1, 3);
                Door.TextColor(Door.LightCyan);
                Door.Write("Any key to continue");
                Door.ReadKey();
            }

            // Only menu mode passes control on, to ShowMainAns with false. Otherwise the method
            // returns to its caller.
            if (menu)
            {
                ShowMainAns(false);
            }
        }

        /// <summary>
        /// Loads the radar index with ApiHelper.GetRadarJson. It needs at least one past frame,
        /// then passes the index, zoom levels, location and config fields to
        /// RadarHelper.ConvertRadar, which does the drawing.
        /// </summary>
        async static Task GetRadar(int mapZoom, int imageZoom, string desc, bool menu)
        {
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.TextColor(Door.White);
            Door.GotoXY(1, 1);
            Door.Write("Fetching radar data...");
            Door.GotoXY(1, 24);
            // Row 24 shows the BBS name in bold black while the converter works.
            Door.Write("\u001b[30;1m" + _bbsName + " " + _bbsNameSuffix);
            WeatherModel.Wx? wx = await ApiHelper.GetRadarJson(_client);

            // Count() is the LINQ extension, so this works for any enumerable type of past.
            if (wx != null && wx.radar != null && wx.radar.past.Count() > 0)
            {
                var result = await RadarHelper.ConvertRadar(_client, wx, mapZoom, _latitude, _longitude, _city, imageZoom, desc, _useBaseMap, _limitBaseMap, _emailAddress, _isBeta, _expireDate, _reverseGeocodingApi, _bigDataCloudApiKey, _isRegistered, _slowConnection, _radarPauseTime);

                // Both results of the converter lead to MainMenu in menu mode, so the flag does
                // not change the flow here. Outside menu mode the method just returns.
                if (!result)
                {
                    if (menu)
                    {
                        MainMenu();
                    }
                }
                else
                {
                    if (menu)
                    {
                        MainMenu();
                    }
                }
            }
            else
            {
                // On a failed fetch, menu mode shows the error text, waits on Door.More and
                // returns to MainMenu. Otherwise only the full location name is written on row 1,
                // with no error wording, and the method returns without waiting.
                Door.GotoXY(1, 1);
                Door.ClrEol();
                Door.GotoXY(1, 1);
                Door.TextColor(Door.LightGreen);

                if (menu)
                {
                    Door.Write($"Error fetching data for: \u001b[37;1m{_city}, {_admin1}, {_country}");
                    Door.More();
                    MainMenu();
                }
                else
                {
                    Door.Write("\u001b[37;1m" + _fullLocationName);
                }
            }
        }

        /// <summary>
        /// Same flow as GetRadar, but with a different source. The key, location, imageZoom and
        /// _debugMode go to ApiHelper.GetRainbowAiRadar, and at least one tile is needed before
        /// RadarHelper.ConvertRainbowAiRadar runs.
        /// </summary>
        async static Task GetRainbowAiRadar(int mapZoom, int imageZoom, string desc, bool menu)
        {
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.TextColor(Door.White);
            Door.GotoXY(1, 1);
            Door.Write("Fetching radar data...");
            Door.GotoXY(1, 24);
            Door.Write("\u001b[30;1m" + _bbsName + " " + _bbsNameSuffix);
            // The last argument is true here and false in GetRainbowAiSixelRadar. It is the only
            // difference between the two fetches.
            WeatherModel.RainbowAiModel? rainbowai = await ApiHelper.GetRainbowAiRadar(_client, _rainbowAiApiKey, _latitude, _longitude, imageZoom, _debugMode, true);

            if (rainbowai != null && rainbowai.tile.Count() > 0)
            {
                var result = await RadarHelper.ConvertRainbowAiRadar(_client, rainbowai, mapZoom, _latitude, _longitude, _city, imageZoom, desc, _useBaseMap, _limitBaseMap, _emailAddress, _isBeta, _expireDate, _reverseGeocodingApi, _bigDataCloudApiKey, _isRegistered, _slowConnection, _radarPauseTime);

                if (!result)
                {
                    if (menu)
                    {
                        MainMenu();
                    }
                }
                else
                {
                    if (menu)
                    {
                        MainMenu();
                    }
                }
            }
            else
            {
                // Both branches clear row 1 and switch to light green before writing. Only menu
                // mode adds the error text, the More pause and the return to MainMenu.
                if (menu)
                {
                    Door.GotoXY(1, 1);
                    Door.ClrEol();
                    Door.GotoXY(1, 1);
                    Door.TextColor(Door.LightGreen);
                    Door.Write($"Error fetching data for: \u001b[37;1m{_city}, {_admin1}, {_country}");
                    Door.More();
                    MainMenu();
                }
                else
                {
                    Door.GotoXY(1, 1);
                    Door.ClrEol();
                    Door.GotoXY(1, 1);
                    Door.TextColor(Door.LightGreen);
                    Door.Write("\u001b[37;1m" + _fullLocationName);
                }
            }
        }

        /// <summary>
        /// Fetches from the same source as GetRainbowAiRadar with its last argument false. The
        /// result goes to the Sixel converter, which takes _geoApifyApiKey and the CRT frame
        /// settings in place of the city and reverse-geocoding fields.
        /// </summary>
        async static Task GetRainbowAiSixelRadar(int mapZoom, int imageZoom, string desc, bool menu)
        {
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.TextColor(Door.White);
            Door.GotoXY(1, 1);
            Door.Write("Fetching Sixel radar data...");
            Door.GotoXY(1, 24);
            Door.Write("\u001b[30;1m" + _bbsName + " " + _bbsNameSuffix);
            WeatherModel.RainbowAiModel? rainbowai = await ApiHelper.GetRainbowAiRadar(_client, _rainbowAiApiKey, _latitude, _longitude, imageZoom, _debugMode, false);

            if (rainbowai != null && rainbowai.tile.Count() > 0)
            {
                // The frame flag and colors come from the shared fields. GetSixelInfrared takes
                // them as parameters instead.
                var result = await RadarHelper.ConvertRainbowAiSixelRadar(_client, rainbowai, mapZoom, _latitude, _longitude, imageZoom, desc, _useBaseMap, _limitBaseMap, _emailAddress, _isBeta, _expireDate, _geoApifyApiKey, _isRegistered, _slowConnection, _radarPauseTime, _frameSixelRadar, _crtFrameBackgroundColor, _crtFrameForegroundColor);

                if (!result)
                {
                    if (menu)
                    {
                        MainMenu();
                    }
                }
                else
                {
                    if (menu)
                    {
                        MainMenu();
                    }
                }
            }
            else
            {
                if (menu)
                {
                    Door.GotoXY(1, 1);
                    Door.ClrEol();
                    Door.GotoXY(1, 1);
                    Door.TextColor(Door.LightGreen);
                    Door.Write($"Error fetching data for: \u001b[37;1m{_city}, {_admin1}, {_country}");
                    Door.More();
                    MainMenu();
                }
                else
                {
                    Door.GotoXY(1, 1);
                    Door.ClrEol();
                    Door.GotoXY(1, 1);
                    Door.TextColor(Door.LightGreen);
                    Door.Write("\u001b[37;1m" + _fullLocationName);
                }
            }
        }

        /// <summary>
        /// Uses the same radar index as GetRadar, since the same check on past frames gates it, but
        /// hands it to RadarHelper.ConvertInfrared.
        /// </summary>
        async static Task GetInfrared(int mapZoom, int imageZoom, string desc, bool menu)
        {
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.TextColor(Door.White);
            Door.GotoXY(1, 1);
            Door.Write("Fetching infrared data...");
            Door.GotoXY(1, 24);
            Door.Write("\u001b[30;1m" + _bbsName + " " + _bbsNameSuffix);
            WeatherModel.Wx? wx = await ApiHelper.GetRadarJson(_client);

            if (wx != null && wx.radar != null && wx.radar.past.Count() > 0)
            {
                var result = await RadarHelper.ConvertInfrared(_client, wx, mapZoom, _latitude, _longitude, _city, imageZoom, desc, _useBaseMap, _limitBaseMap, _emailAddress, _isBeta, _expireDate, _reverseGeocodingApi, _bigDataCloudApiKey, _isRegistered, _slowConnection, _radarPauseTime);

                if (!result)
                {
                    if (menu)
                    {
                        MainMenu();
                    }
                }
                else
                {
                    if (menu)
                    {
                        MainMenu();
                    }
                }
            }
            else
            {
                Door.GotoXY(1, 1);
                Door.ClrEol();
                Door.GotoXY(1, 1);
                Door.TextColor(Door.LightGreen);

                if (menu)
                {
                    Door.Write($"Error fetching data for: \u001b[37;1m{_city}, {_admin1}, {_country}");
                    Door.More();
                    MainMenu();
                }
                else
                {
                    Door.Write("\u001b[37;1m" + _fullLocationName);
                }

            }
        }

        /// <summary>
        /// Has no JSON fetch or location check; the map string goes straight to
        /// RadarHelper.ConvertSixelMap.
        /// </summary>
        async static Task GetSixelMap(string map, bool menu)
        {
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.TextColor(Door.White);
            Door.GotoXY(1, 1);
            Door.Write("Fetching Sixel map...");
            Door.GotoXY(1, 24);
            Door.Write("\u001b[30;1m" + _bbsName + " " + _bbsNameSuffix);
            var result = await RadarHelper.ConvertSixelMap(_client, map);
            // A false result returns to the menu with no message or pause. A true result first
            // waits for a key, so the drawn image stays on screen until the user moves on.
            if (!result)
            {
                if (menu)
                {
                    MainMenu();
                }
            }
            else
            {
                Door.TextColor(Door.LightCyan);
                Door.GotoXY(1, 24);
                Door.ClrEol();
                Door.GotoXY(1, 24);
                Door.TextColor(Door.Yellow);
                // The embedded escape sets bold cyan, so the text shows in bright cyan whatever
                // TextColor was set just before.
                Door.Write("\u001b[36;1mAny key to continue");
                Door.ReadKey();
                if (menu)
                {
                    MainMenu();
                }
            }
        }

        /// <summary>
        /// Same flow as GetRadar, but it converts to Sixel with the frame fields. Unlike the other
        /// radar methods, a false result from the converter shows an error message before MainMenu
        /// in menu mode.
        /// </summary>
        async static Task GetSixelRadar(int mapZoom, int imageZoom, string desc, bool menu)
        {
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.TextColor(Door.White);
            Door.GotoXY(1, 1);
            Door.Write("Fetching Sixel radar data...");
            Door.GotoXY(1, 24);
            Door.Write("\u001b[30;1m" + _bbsName + " " + _bbsNameSuffix);
            WeatherModel.Wx? wx = await ApiHelper.GetRadarJson(_client);

            if (wx != null && wx.radar != null && wx.radar.past.Count() > 0)
            {
                var result = await RadarHelper.ConvertSixelRadar(_client, wx, mapZoom, _latitude, _longitude, _city, imageZoom, desc, _useBaseMap, _limitBaseMap, _emailAddress, _isBeta, _expireDate, _geoApifyApiKey, _isRegistered, _slowConnection, _radarPauseTime, _frameSixelRadar, _crtFrameBackgroundColor, _crtFrameForegroundColor);

                if (!result)
                {
                    if (menu)
                    {
                        // Only this converter failure, and only in menu mode, writes the error
                        // line. Outside menu mode a false result returns silently.
                        Door.GotoXY(1, 1);
                        Door.ClrEol();
                        Door.GotoXY(1, 1);
                        Door.TextColor(Door.LightGreen);
                        Door.Write($"Error fetching data for: \u001b[37;1m{_city}, {_admin1}, {_country}");
                        Door.More();
                        MainMenu();
                    }
                }
                else
                {
                    if (menu)
                    {
                        MainMenu();
                    }
                }
            }
            else
            {
                Door.GotoXY(1, 1);
                Door.ClrEol();
                Door.GotoXY(1, 1);
                Door.TextColor(Door.LightGreen);

                if (menu)
                {
                    Door.Write($"Error fetching data for: \u001b[37;1m{_city}, {_admin1}, {_country}");
                    Door.More();
                    MainMenu();
                }
                else
                {
                    Door.Write("\u001b[37;1m" + _fullLocationName);
                }
            }
        }

        /// <summary>
        /// Sixel version of GetInfrared. Whether to frame the image and its background and
        /// foreground colors come from the caller rather than from _frameSixelRadar and the CRT
        /// color fields.
        /// </summary>
        async static Task GetSixelInfrared(int mapZoom, int imageZoom, string desc, bool menu, bool frameRadar, int frameBack, int frameFore)
        {
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.TextColor(Door.White);
            Door.GotoXY(1, 1);
            Door.Write("Fetching Sixel infrared data...");
            Door.GotoXY(1, 24);
            Door.Write("\u001b[30;1m" + _bbsName + " " + _bbsNameSuffix);
            WeatherModel.Wx? wx = await ApiHelper.GetRadarJson(_client);

            if (wx != null && wx.radar != null && wx.radar.past.Count() > 0)
            {
                var result = await RadarHelper.ConvertSixelInfrared(_client, wx, mapZoom, _latitude, _longitude, imageZoom, desc, _useBaseMap, _limitBaseMap, _emailAddress, _isBeta, _expireDate, _geoApifyApiKey, _isRegistered, _slowConnection, _radarPauseTime, frameRadar, frameBack, frameFore);

                if (!result)
                {
                    if (menu)
                    {
                        MainMenu();
                    }
                }
                else
                {
                    if (menu)
                    {
                        MainMenu();
                    }
                }
            }
            else
            {
                Door.GotoXY(1, 1);
                Door.ClrEol();
                Door.GotoXY(1, 1);
                Door.TextColor(Door.LightGreen);

                if (menu)
                {
                    Door.Write($"Error fetching data for: \u001b[37;1m{_city}, {_admin1}, {_country}");
                    Door.More();
                    MainMenu();
                }
                else
                {
                    Door.Write("\u001b[37;1m" + _fullLocationName);
                }
            }
        }

        /// <summary>
        /// Fetches current and daily data in one call, then lays the values out in fixed places.
        /// Rows 13 to 22 hold the values in columns 1 and 40. Rows 2 to 12 are left for a weather
        /// picture, drawn as ASCII or Sixel based on _sixelSupport. Success and failure both end at
        /// the same prompt on row 24.
        /// </summary>
        async static Task GetCurrentConditions(bool menu)
        {
            // Gates every read of today's daily arrays, which are indexed at 0 below.
            bool dailyAvailable = false;
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.TextColor(Door.White);
            Door.GotoXY(1, 1);
            Door.Write("Fetching current conditions...");
            Door.GotoXY(1, 24);
            Door.Write("\u001b[30;1m" + _bbsName + " " + _bbsNameSuffix);
            // Coordinates are formatted with the invariant culture, so the decimal separator is a
            // point whatever the server locale.
            WeatherModel.CurrentCombined? currentc = await ApiHelper.OMCurrentCombined(_client, _latitude.ToString(CultureInfo.InvariantCulture), _longitude.ToString(CultureInfo.InvariantCulture), _countryCode, 1);

            // Every nested object read unconditionally below is checked here. The daily arrays are
            // guarded separately by dailyAvailable.
            if (currentc != null && currentc.current != null && currentc.current.current != null && currentc.today != null && currentc.today.daily != null)
            {
                if (_isBeta)
                {
                    // The observation time string from the response is parsed here. Like the
                    // alerts check, the expiry test follows the data's date, not the local clock.
                    DateTime currentDate = DateTime.Parse(currentc.current.current.time);
                    DateTime expire = DateTime.Parse(_expireDate);

                    if (currentDate > expire)
                    {
                        Door.GotoXY(1, 1);
                        Door.ClrEol();
                        Door.GotoXY(1, 1);
                        Door.TextColor(Door.LightGreen);
                        Door.Write("This beta copy has expired.");
                        Door.ReadKey();
                        Door.Shutdown(0);
                        Environment.Exit(0);
                    }
                }

                // Needs at least one weather code in today's block. Without it, the daily rows
                // (high, low, probability, expected rain, sunrise, sunset, UV) are left blank and
                // only the current values show.
                if (currentc != null && currentc.today != null && currentc.today.daily != null && currentc.today.daily.weather_code.Count > 0)
                {
                    dailyAvailable = true;
                }

                string desc = WeatherHelper.GetWeatherDesc(currentc.current.current.weather_code);

                // Clears the "Fetching" line on row 1 and the BBS name on row 24 before the header
                // is drawn. ClrScr is not used, so nothing else on the screen is touched.
                Door.GotoXY(1, 1);
                Door.ClrEol();
                Door.GotoXY(1, 24);
                Door.ClrEol();
                Door.GotoXY(1, 1);
                Door.TextColor(Door.LightGreen);

                if (menu)
                {
                    Door.Write($"Location: \u001b[37;1m{_city}, {_admin1}, {_country}");
                }
                else
                {
                    Door.Write("\u001b[37;1m" + _fullLocationName);
                }

                Door.GotoXY(1, 13);
                Door.Write("\u001b[33;1mCurrent Conditions: \u001b[37;1m" + desc);
                Door.GotoXY(1, 14);
                // Math.Round on a double uses banker's rounding: 21.5 shows as 22 and 22.5 also as
                // 22. The unit string comes from current_units as sent.
                Door.Write($"\u001b[33;1mCurrent Temperature: \u001b[37;1m{Math.Round(currentc.current.current.temperature_2m)}{currentc.current.current_units.temperature_2m}");
                Door.GotoXY(1, 15);
                Door.Write($"\u001b[33;1mRelative Humidity: \u001b[37;1m{currentc.current.current.relative_humidity_2m}{currentc.current.current_units.relative_humidity_2m}");
                Door.GotoXY(1, 16);
                string wind = WeatherHelper.WindDirection(currentc.current.current.wind_direction_10m);
                Door.Write("\u001b[33;1mWind Direction: \u001b[37;1m" + wind);
                Door.GotoXY(1, 17);
                Door.Write($"\u001b[33;1mWind Speed: \u001b[37;1m{Math.Round(currentc.current.current.wind_speed_10m)} {currentc.current.current_units.wind_speed_10m}");
                Door.GotoXY(40, 17);
                Door.Write("\u001b[33;1mTime Observed: \u001b[37;1m" + currentc.current.current.time);
                Door.GotoXY(40, 18);
                // The coordinates echoed back by the response are formatted with the current
                // culture here, unlike the invariant formatting used for the request.
                Door.Write("\u001b[33;1mLat/Lon: \u001b[37;1m" + currentc.current.latitude.ToString() + "/" + currentc.current.longitude.ToString());
                Door.GotoXY(40, 14);
                // Feels Like reuses the temperature_2m unit, since apparent temperature is shown
                // in the same scale.
                Door.Write($"\u001b[33;1mFeels Like: \u001b[37;1m{Math.Round(currentc.current.current.apparent_temperature)}{currentc.current.current_units.temperature_2m}");
                Door.GotoXY(1, 18);
                Door.Write($"\u001b[33;1mWind Gusts: \u001b[37;1m{Math.Round(currentc.current.current.wind_gusts_10m)} {currentc.current.current_units.wind_gusts_10m}");

                Door.GotoXY(1, 20);
                // Rounds up to the next half unit: 0.3 gives Ceiling(0.6) = 1, shown as 0.5; 1.2
                // gives Ceiling(2.4) = 3, shown as 1.5; 0 stays 0. The value is the current
                // block's precipitation, not the daily sum.
                Door.Write($"\u001b[36;1mPrecipitation Today: \u001b[37;1m{Math.Ceiling(currentc.current.current.precipitation * 2.0) / 2.0} {currentc.current.current_units.precipitation}");
                if (dailyAvailable)
                {
                    Door.GotoXY(40, 15);
                    // Index 0 is today's entry, since the fetch asks for one day.
                    Door.Write($"\u001b[33;1mExpected High Temperature: \u001b[37;1m{Math.Round(currentc.today.daily.temperature_2m_max[0])}{currentc.today.daily_units.temperature_2m_max}");
                    Door.GotoXY(40, 16);
                    Door.Write($"\u001b[33;1mExpected Low Temperature: \u001b[37;1m{Math.Round(currentc.today.daily.temperature_2m_min[0])}{currentc.today.daily_units.temperature_2m_min}");
                    Door.GotoXY(1, 21);
                    Door.Write($"\u001b[36;1mPrecipitation Probability: \u001b[37;1m{currentc.today.daily.precipitation_probability_max[0]} {currentc.today.daily_units.precipitation_probability_max}");
                    Door.GotoXY(1, 22);
                    Door.Write($"\u001b[36;1mPrecipitation Expected: \u001b[37;1m{Math.Ceiling(currentc.today.daily.precipitation_sum[0] * 2.0) / 2.0} {currentc.today.daily_units.precipitation_sum}");
                    Door.GotoXY(40, 20);
                    // Sunrise and sunset strings are passed through StringUtils.TimeTo24 before
                    // being shown.
                    Door.Write("\u001b[31;1mSunrise: \u001b[37;1m" + StringUtils.TimeTo24(currentc.today.daily.sunrise[0]));
                    Door.GotoXY(40, 21);
                    Door.Write("\u001b[31;1mSunset: \u001b[37;1m" + StringUtils.TimeTo24(currentc.today.daily.sunset[0]));
                    Door.GotoXY(40, 22);
                    // The UV maximum uses the same round-up to the next half as precipitation: 6.1
                    // shows as 6.5.
                    Door.Write($"\u001b[31;1mMax UV Index: \u001b[37;1m{Math.Ceiling(currentc.today.daily.uv_index_max[0] * 2.0) / 2.0} {currentc.today.daily_units.uv_index_max}");
                }

                if (_sixelSupport && _frameSixelRadar)
                {
                    // The box spans columns 24 to 55 and rows 2 to 12, the area left for the
                    // picture, and is drawn only when both Sixel support and framing are on.
                    Door.DrawBox(24, 2, 55, 12, _ccFrameForegroundColor, 0, CrtPanel.BorderStyle.Single);
                }
                // Resets the background after DrawBox, so the picture is drawn on black.
                Door.TextBackground(Door.Black);

                // The checks below are separate ifs on the category string. A category that
                // matches none of them leaves the picture area empty. In Sixel mode, partly-cloudy
                // reuses the cloudy image.
                string imgType = WeatherHelper.getImage(currentc.current.current.weather_code);

                if (imgType == "sunny")
                {
                    if (!_sixelSupport)
                    {
                        WeatherHelper.DrawSunny();
                    }
                    else
                    {
                        WeatherHelper.DrawSunnySixel();
                    }
                }
                if (imgType == "partly-cloudy")
                {
                    if (!_sixelSupport)
                    {
                        WeatherHelper.DrawPartlyCloudy();
                    }
                    else
                    {
                        WeatherHelper.DrawCloudySixel();
                    }
                }
                if (imgType == "cloudy")
                {
                    if (!_sixelSupport)
                    {
                        WeatherHelper.DrawCloudy();
                    }
                    else
                    {
                        WeatherHelper.DrawCloudySixel();
                    }

                }
                if (imgType == "cloudy-rain")
                {
                    if (!_sixelSupport)
                    {
                        WeatherHelper.DrawCloudyRain();
                    }
                    else
                    {
                        WeatherHelper.DrawRainySixel();
                    }
                }
                if (imgType == "cloudy-bolt")
                {
                    if (!_sixelSupport)
                    {
                        WeatherHelper.DrawCloudyBolt();
                    }
                    else
                    {
                        WeatherHelper.DrawStormySixel();
                    }
                }
                if (imgType == "cloudy-snow")
                {
                    if (!_sixelSupport)
                    {
                        WeatherHelper.DrawCloudySnow();
                    }
                    else
                    {
                        WeatherHelper.DrawSnowySixel();
                    }
                }
            }
            else
            {
                // A failed fetch shows the error text in menu mode, or only the location name
                // otherwise. Both then fall through to the shared prompt, so the user always
                // presses a key before leaving.
                Door.GotoXY(1, 1);
                Door.ClrEol();
                Door.GotoXY(1, 1);
                Door.TextColor(Door.LightGreen);
                if (menu)
                {
                    Door.Write($"Error fetching data for: \u001b[37;1m{_city}, {_admin1}, {_country}");
                }
                else
                {
                    Door.Write("\u001b[37;1m" + _fullLocationName);
                }
            }
            // Shared ending for both paths. The prompt and tag go on row 24, which was cleared
            // above on success and still holds the BBS name on failure.
            Door.TextColor(Door.LightCyan);
            Door.GotoXY(1, 24);
            Door.Write("Any key to continue");
            Door.GotoXY(66, 24);
            Door.Write("\u001b[30;1mAI-WX Weather");
            Door.ReadKey();
            if (menu)
            {
                MainMenu();
            }
        }
    }
}
