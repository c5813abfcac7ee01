/*
 * Draws the weather door's forecast screens on the caller's terminal through the Door text-screen
 * calls: a seven-day table, a paged extended text forecast, and six-day hourly bar graphs of
 * temperature and precipitation probability. Each screen fetches data through ApiHelper using the
 * shared location fields, checks a beta expiry date against the fetched data when _isBeta is set,
 * draws, waits for a key, and then calls MainMenu when its menu flag is true. GetHourlyForecast
 * fills the shared _trends array with six days of 24 hourly values and finds the temperature
 * range, then hands off to TempTrends or PrecipProbTrends. Those read _trends three days per page
 * and call PlotTemp or PlotPrecipProb once for each hour and day. WordWrap splits forecast text
 * into lines that fit the 80-column screen.
 */
using System.Globalization;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Timers;
using CysaLio;
using CysaLio.Weather.Helper;
using CysaLio.Weather.Models;
using static CysaLio.Weather.Models.WeatherModel;

namespace wxdoor
{
    internal partial class Program
    {
        /// <summary>
        /// Shows a table of the daily forecast, two screen rows per day. With menu true the
        /// location line is built from city, admin1 and country, and MainMenu is called after the
        /// key press; with menu false _fullLocationName is shown and control returns to the caller.
        /// </summary>
        static async Task GetSevenDayForecast(bool menu)
        {
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.TextColor(Door.White);
            Door.GotoXY(1, 1);
            Door.Write("Fetching 7 day forecast...");
            // Coordinates are formatted with the invariant culture, so the decimal separator is a
            // period whatever the server's locale is.
            OMDailyForecastModel.Master m = await ApiHelper.OMDailyForecast(_client, _latitude.ToString(CultureInfo.InvariantCulture), _longitude.ToString(CultureInfo.InvariantCulture), _countryCode, 7);
            // Only weather_code is counted, but the loop indexes every daily array with the same
            // i, so each of them must hold at least that many entries.
            if (m is not null && m.daily is not null && m.daily.weather_code.Count > 0)
            {
                if (_isBeta == true)
                {
                    // The first forecast date is compared with _expireDate; DateTime.Parse throws
                    // a FormatException on a string it cannot read. On expiry Door.Shutdown and
                    // then Environment.Exit end the process, so nothing after this block runs.
                    DateTime dateTime = DateTime.Parse(m.daily.time[0]);
                    DateTime expireTime = DateTime.Parse(_expireDate);

                    if (dateTime > expireTime)
                    { //expire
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
                Door.GotoXY(1, 1);
                Door.ClrEol();
                // The box covers rows 1 to 7 and holds the board name, the location and the two
                // header lines.
                Door.DrawBox(1, 1, 80, 7, Door.LightCyan, Door.Black, 1);
                Door.GotoXY(2, 2);
                Door.Write("\u001b[33;1m" + _bbsName + " " + _bbsNameSuffix);
                Door.GotoXY(2, 3);
                Door.TextColor(Door.LightGreen);
                if (menu == true)
                {
                    Door.Write($"Location: \x1b[37m{_city}, {_admin1}, {_country}");
                }
                else
                {
                    Door.Write("\u001b[37m" + _fullLocationName);
                }
                Door.GotoXY(2, 5);
                Door.TextColor(Door.White);
                // The two header lines label the two rows each day uses: the first has the
                // description, temperatures, precipitation and wind, and the second has direction,
                // sunrise, sunset and UV.
                Door.Write("DAY\x1b[33;1m  FORECAST                LOW TEMP  HIGH TEMP  PRECIP   AMOUNT      WIND");
                Door.GotoXY(2, 6);
                Door.TextColor(Door.LightCyan);
                Door.Write(" └──┤DIR  SUNRISE  SUNSET  MAX UV INDEX  ");

                // Each day takes two rows, so seven days fill rows 8 to 21 and stay clear of the
                // prompt on row 24.
                int row = 8;

                for (int i = 0; i < m.daily.weather_code.Count; i++)
                {
                    Door.TextColor(Door.White);
                    string desc = WeatherHelper.GetWeatherDesc(m.daily.weather_code[i]);
                    string dow = WeatherHelper.GetDayOfWeek(m.daily.time[i]);
                    Door.GotoXY(2, row);
                    Door.Write(dow ?? "");
                    Door.GotoXY(7, row);
                    Door.Write("\u001b[33;1m" + desc);
                    Door.GotoXY(31, row);
                    Door.Write($"{Double.Round(m.daily.temperature_2m_min[i])}{m.daily_units.temperature_2m_min}");
                    Door.GotoXY(41, row);
                    Door.Write($"{Double.Round(m.daily.temperature_2m_max[i])}{m.daily_units.temperature_2m_min}");
                    Door.GotoXY(52, row);
                    Door.Write($"{m.daily.precipitation_probability_max[i]}{m.daily_units.precipitation_probability_max}");
                    Door.GotoXY(61, row);
                    // Multiplying by 2, rounding up and halving rounds the amount up to the next
                    // half unit: 0.3 becomes 0.5, 1.2 becomes 1.5, and 0 stays 0.
                    Door.Write($"{Math.Ceiling(m.daily.precipitation_sum[i] * 2) / 2} {m.daily_units.precipitation_sum}");
                    Door.GotoXY(73, row);
                    Door.Write($"{Double.Round(m.daily.wind_gusts_10m_max[i])} {m.daily_units.wind_gusts_10m_max}");
                    row += 1;
                    Door.TextColor(Door.LightCyan);
                    Door.GotoXY(3, row);
                    Door.Write("└──┤" + WeatherHelper.WindDirection(m.daily.wind_direction_10m_dominant[i]));
                    Door.GotoXY(12, row);
                    // The ?? "" writes nothing when TimeTo24 returns null, so the column stays
                    // blank.
                    Door.Write(StringUtils.TimeTo24(m.daily.sunrise[i]) ?? "");
                    Door.GotoXY(21, row);
                    Door.Write(StringUtils.TimeTo24(m.daily.sunset[i]) ?? "");
                    Door.GotoXY(29, row);
                    // The same half-step rounding up applies here, so a UV index of 6.1 is shown
                    // as 6.5.
                    Door.Write($"{Math.Ceiling(m.daily.uv_index_max[i] * 2) / 2} {m.daily_units.uv_index_max}");
                    row += 1;
                }
            }
            else
            {
                // When menu is false this line shows only _fullLocationName, without the error
                // prefix written in the menu branch.
                Door.GotoXY(1, 1);
                Door.ClrEol();
                Door.GotoXY(1, 1);
                Door.TextColor(Door.LightGreen);
                if (menu == true)
                {
                    Door.Write($"Error fetching data for: \x1b[37;1m{_city}, {_admin1}, {_country}");
                }
                else
                {
                    Door.Write("\u001b[37;1m" + _fullLocationName);
                }
            }
            Door.TextColor(Door.LightCyan);
            Door.GotoXY(1, 24);
            Door.Write("Any key to continue");
            Door.GotoXY(66, 24);
            Door.Write("\u001b[30;1mAI-WX Weather");
            Door.ReadKey();
            if (menu == true)
            {
                MainMenu();
            }
        }

        /// <summary>
        /// Shows the periods of the National Weather Service forecast as a title line followed by
        /// the wrapped detailed text, and pauses for a key whenever the page fills. The menu flag
        /// works as in GetSevenDayForecast.
        /// </summary>
        static async Task GetExtendedForecast(bool menu)
        {
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.TextColor(Door.White);
            Door.GotoXY(1, 1);
            Door.Write("Fetching extended forecast...");
            NWS_ForecastModel.Root f = await ApiHelper.NWSPointsForecast(_client, _latitude.ToString(CultureInfo.InvariantCulture), _longitude.ToString(CultureInfo.InvariantCulture), _emailAddress, _bbsDomainName);
            if (f is not null && f.properties is not null && f.properties.periods is not null && f.properties.periods.Count > 0)
            {
                if (_isBeta == true)
                {
                    // Here the expiry check uses the forecast's generatedAt timestamp, so only
                    // _expireDate is parsed.
                    DateTime dateTime = f.properties.generatedAt;
                    DateTime expireTime = DateTime.Parse(_expireDate);

                    if (dateTime > expireTime)
                    { //expire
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
                Door.GotoXY(1, 1);
                Door.ClrEol();
                Door.GotoXY(1, 1);
                Door.Write("\u001b[33;1m" + _bbsName + " " + _bbsNameSuffix);
                Door.GotoXY(1, 2);
                Door.TextColor(Door.LightGreen);
                if (menu == true)
                {
                    Door.Write($"Location: \x1b[37m{_city}, {_admin1}, {_country}");
                }
                else
                {
                    Door.Write("\u001b[37m" + _fullLocationName);
                }
                // Row 4 is the first content row, below the board name on row 1 and the location
                // on row 2.
                int row = 4;
                for (int i = 0; i < f.properties.periods.Count; i++)
                {
                    Door.GotoXY(1, row);
                    Door.Write("\u001b[33;1m" + f.properties.periods[i].name);
                    row++;
                    string forecast = f.properties.periods[i].detailedForecast;
                    // A width of 79 keeps every wrapped line, written from column 1, inside the
                    // 80-column screen.
                    int len = 79;
                    string[] words = WordWrap(forecast, len);
                    foreach (string w in words)
                    {
                        Door.GotoXY(1, row);
                        Door.Write("\u001b[37;1m" + w);
                        row++;
                    }
                    // The check runs only after a whole period has been written. When it passes,
                    // the prompt is shown, the header is redrawn and row goes back to 4 for the
                    // next period.
                    if (row > 19)
                    {
                        Door.GotoXY(1, 24);
                        Door.TextColor(Door.LightCyan);
                        Door.Write("Any key to continue");
                        Door.GotoXY(66, 24);
                        Door.Write("\u001b[30;1mAI-WX Weather");
                        Door.ReadKey();
                        Door.ClrScr();
                        Door.GotoXY(1, 1);
                        Door.Write("\u001b[33;1m" + _bbsName + " " + _bbsNameSuffix);
                        Door.GotoXY(1, 2);
                        Door.TextColor(Door.LightGreen);
                        if (menu == true)
                        {
                            Door.Write($"Location: \x1b[37m{_city}, {_admin1}, {_country}");
                        }
                        else
                        {
                            Door.Write("\u001b[37m" + _fullLocationName);
                        }
                        row = 4;
                    }
                }
                // A row of 4 here means that the last period just caused a page break and its
                // prompt has already been shown, so a second prompt is not needed.
                if (row != 4 && row <= 19)
                {
                    Door.GotoXY(1, 24);
                    Door.Write("Any key to continue");
                    Door.GotoXY(66, 24);
                    Door.Write("\u001b[30;1mAI-WX Weather");
                    Door.ReadKey();
                }
            }
            else
            {
                Door.GotoXY(1, 1);
                Door.ClrEol();
                Door.GotoXY(1, 1);
                Door.TextColor(Door.LightGreen);
                Door.Write($"Error fetching data for: \u001b[37;1m{_city}, {_admin1}, {_country}");
                // The error path pauses through Door.More rather than the "Any key" prompt used on
                // the other screens.
                Door.More();
            }
            if (menu == true)
            {
                MainMenu();
            }
        }
        /// <summary>
        /// Greedily packs space-separated words into lines of at most maxLineLength characters.
        /// Example with a limit of 10 and "a bb ccc dddd": the checks give 2, 4 and 8 for the first
        /// three words, then 8+4+1 = 13 &gt; 10, so the result is "a bb ccc" and "dddd".
        /// </summary>
        static string[] WordWrap(string text, int maxLineLength)
        {
            List<string> lines = new List<string>();
            // The text is split on single spaces only, so two spaces in a row produce an empty
            // word, which is joined back as an extra space. A null text throws a
            // NullReferenceException.
            string[] words = text.Split(' ');
            int lineLength = 0;
            List<string> currentLine = new List<string>();

            foreach (string word in words)
            {
                // If adding the next word exceeds the max line length, start a new line
                if (lineLength + word.Length + 1 > maxLineLength)
                {
                    // The check adds 1 for a space even to the first word of a line, so a first
                    // word of maxLineLength characters or more finds currentLine empty. That adds
                    // an empty line, and the word then stands alone on a line over the limit.
                    lines.Add(string.Join(" ", currentLine));
                    currentLine.Clear();
                    lineLength = 0;
                }

                // Add space separation
                if (lineLength > 0)
                {
                    lineLength++; // For space
                }

                currentLine.Add(word);
                lineLength += word.Length;
            }

            // Add the remaining words
            if (currentLine.Count > 0)
            {
                // An empty text still splits into one empty word, so the result is a single empty
                // line, never an empty array.
                lines.Add(string.Join(" ", currentLine));
            }

            return lines.ToArray();
        }

        /// <summary>
        /// Wraps like WordWrap, and also treats each standalone "*" token as the start of a new
        /// paragraph. Example: "A B * C" gives "A B", then " ", then "* C".
        /// </summary>
        static string[] NWS_DescWordWrap(string text, int maxLineLength)
        {
            List<string> lines = new List<string>();
            string[] words = text.Split(' ');
            int lineLength = 0;
            List<string> currentLine = new List<string>();

            foreach (string word in words)
            {
                // Checking lineLength > 0 stops a leading "*" from producing a blank line first.
                // After the flush the "*" itself falls through and becomes the first word of the
                // new line.
                if (word.Equals("*") && lineLength > 0)
                {
                    lines.Add(string.Join(" ", currentLine));
                    currentLine.Clear();
                    lineLength = 0;
                    // A single space, not an empty string, marks the blank line between
                    // paragraphs.
                    lines.Add(" ");
                }
                // If adding the next word exceeds the max line length, start a new line
                if (lineLength + word.Length + 1 > maxLineLength)
                {
                    lines.Add(string.Join(" ", currentLine));
                    currentLine.Clear();
                    lineLength = 0;
                }



                // Add space separation
                if (lineLength > 0)
                {
                    lineLength++; // For space
                }

                currentLine.Add(word);
                lineLength += word.Length;
            }

            // Add the remaining words
            if (currentLine.Count > 0)
            {
                lines.Add(string.Join(" ", currentLine));
            }

            return lines.ToArray();
        }

        /// <summary>
        /// Mode "T" leads to the temperature graph and mode "P" to the precipitation-probability
        /// graph; page selects which three days are shown first. Both modes first fetch the hourly
        /// data and refill _trends.
        /// </summary>
        static async Task GetHourlyForecast(string mode, int page, bool menu)
        {
            // The precipitation graph needs _isRegistered; an unregistered caller sees the notice
            // and, with menu true, returns to MainMenu without any fetch.
            if (_isRegistered == false && mode == "P")
            {
                UnregisteredNotice();
                Door.ReadKey();
                if (menu == true)
                {
                    MainMenu();
                }
            }
            else
            {
                // count walks the flat hourly arrays across both passes. The starting extremes of
                // 150 and -150 (temperature) and 12 and -12 (precipitation) are replaced by the
                // first reading that lies inside those bounds.
                int count = 0;
                double lowestTemp = 150;
                double highestTemp = -150;
                double lowestPrecipAmt = 12;
                double highestPrecipAmt = -12;
                Door.TextBackground(Door.Black);
                Door.ClrScr();
                Door.TextColor(Door.White);
                Door.GotoXY(1, 1);
                Door.Write("Fetching Hourly Data...");
                CysaLio.Weather.Models.WeatherModel.OMHourlyForecastModel.Master om = await ApiHelper.OMHourlyForecast(_client, _latitude.ToString(CultureInfo.InvariantCulture), _longitude.ToString(CultureInfo.InvariantCulture), _countryCode);
                // Only time.Count is checked, but the loops read indices 0 to 143, so every hourly
                // array needs at least 144 hours (six days of 24). Indexing past the end throws.
                if (om is not null && om.hourly is not null && om.hourly.time.Count > 0)
                {
                    if (_isBeta == true)
                    {
                        DateTime dateTime = DateTime.Parse(om.hourly.time[0]);
                        DateTime expireTime = DateTime.Parse(_expireDate);

                        if (dateTime > expireTime)
                        { //expire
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
                    for (int i = 0; i < 6; i++)
                    {
                        for (int j = 0; j < 24; j++)
                        {
                            // The raw reading is compared with the stored value, which has already
                            // been rounded. If 10.4 is stored as 10, a later 10.2 is not below 10
                            // and the lowest stays 10.
                            if (om.hourly.temperature_2m[count] < lowestTemp)
                            {
                                lowestTemp = Double.Round(om.hourly.temperature_2m[count]);
                            }
                            if (om.hourly.temperature_2m[count] > highestTemp)
                            {
                                highestTemp = Double.Round(om.hourly.temperature_2m[count]);
                            }
                            if (om.hourly.precipitation[count] < lowestPrecipAmt)
                            {
                                lowestPrecipAmt = om.hourly.precipitation[count];
                            }
                            if (om.hourly.precipitation[count] > highestPrecipAmt)
                            {
                                highestPrecipAmt = om.hourly.precipitation[count];
                            }
                            count++;
                        }
                    }
                    // count is reset so that the second pass reads the same 144 hours from the
                    // start; day i receives hours 24i to 24i+23.
                    count = 0;
                    for (int i = 0; i < 6; i++)
                    {
                        // Every day's arrays are replaced on each fetch, so _trends never mixes
                        // hours from two calls. _trends must already hold six entries.
                        _trends[i].Times = new string[24];
                        _trends[i].Temps = new double[24];
                        _trends[i].PrecipAmt = new double[24];
                        _trends[i].PrecipProb = new int[24];
                        _trends[i].Dow = new string[24];
                        for (int j = 0; j < 24; j++)
                        {
                            // Dow[0] of each day is used later as that day's legend label in both
                            // graphs.
                            _trends[i].Times[j] = om.hourly.time[count].ToString();
                            _trends[i].Temps[j] = Double.Round(om.hourly.temperature_2m[count]);
                            _trends[i].PrecipAmt[j] = om.hourly.precipitation[count];
                            _trends[i].PrecipProb[j] = om.hourly.precipitation_probability[count];
                            _trends[i].Dow[j] = WeatherHelper.GetDayOfWeek(om.hourly.time[count].ToString());
                            count++;
                        }
                    }
                    // A mode other than "T" or "P" only refreshes _trends and returns, without
                    // drawing and without calling MainMenu.
                    if (mode == "T")
                    {
                        await TempTrends(lowestTemp, highestTemp, page, menu);
                    }
                    if (mode == "P")
                    {
                        await PrecipProbTrends(lowestPrecipAmt, highestPrecipAmt, page, menu);
                    }
                }
                else
                {
                    Door.GotoXY(1, 1);
                    Door.ClrEol();
                    Door.GotoXY(1, 1);
                    Door.TextColor(Door.LightGreen);
                    Door.Write($"Error fetching data for location: \x1b[37m{_city}, {_admin1}, {_country}");
                    Door.TextColor(Door.LightCyan);
                    Door.GotoXY(1, 24);
                    Door.Write("Any key to continue");
                    Door.GotoXY(66, 24);
                    Door.Write("\u001b[30;1mAI-WX Weather");
                    Door.ReadKey();
                    if (menu == true)
                    {
                        MainMenu();
                    }
                }
            }
        }
        /// <summary>
        /// Draws one page of the temperature graph, three days side by side with one bar per hour.
        /// Page 1 shows _trends days 0 to 2 and then calls itself for page 2, which shows days 3 to
        /// 5 and ends the chain.
        /// </summary>
        static async Task TempTrends(double lowestTemp, double highestTemp, int page, bool menu)
        {
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            // The box spans rows 3 to 23, and the dot grid inside it fills rows 4 to 21 from
            // column 8.
            Door.DrawBox(1, 3, 80, 23, Door.Yellow, Door.Black, 1);
            Door.TextColor(Door.DarkGray);
            int graphStart = 8;
            for (int row = 4; row < 22; row++)
            {
                // 72 columns are 24 hours times three columns, one column for each day on the
                // page.
                for (int col = 0; col < 72; col++)
                {
                    Door.GotoXY(graphStart + col, row);
                    Door.Write(".");
                }
            }
            Door.GotoXY(1, 1);
            Door.ClrEol();
            Door.TextColor(Door.White);
            Door.GotoXY(15, 1);
            Door.Write("Temperature Trends");
            Door.GotoXY(19, 2);
            Door.TextColor(Door.LightGreen);
            if (menu == true)
            {
                Door.Write($"Location: \x1b[37m{_city}, {_admin1}, {_country}");
            }
            else
            {
                Door.Write("\u001b[37m" + _fullLocationName);
            }
            Door.TextColor(Door.LightGray);
            Door.GotoXY(2, 4);
            Door.Write("Temp");
            string dayOfWeek1;
            string dayOfWeek2;
            string dayOfWeek3;
            // The legend colors (green, color 6 and red, in that order) match the colors PlotTemp
            // chooses for day positions 0, 1 and 2.
            if (page == 1)
            {
                dayOfWeek1 = _trends[0].Dow[0];
                dayOfWeek2 = _trends[1].Dow[0];
                dayOfWeek3 = _trends[2].Dow[0];
            }
            else
            {
                dayOfWeek1 = _trends[3].Dow[0];
                dayOfWeek2 = _trends[4].Dow[0];
                dayOfWeek3 = _trends[5].Dow[0];
            }
            Door.TextColor(Door.Green);
            Door.GotoXY(20, 3);
            Door.Write(" ■-" + dayOfWeek1 + " ");
            Door.TextColor(6);
            Door.GotoXY(30, 3);
            Door.Write(" ■-" + dayOfWeek2 + " ");
            Door.TextColor(Door.Red);
            Door.GotoXY(40, 3);
            Door.Write(" ■-" + dayOfWeek3 + " ");
            Door.TextColor(Door.LightGray);
            Door.GotoXY(3, 22);
            Door.Write("Time");
            Door.GotoXY(7, 22);
            Door.Write("│");
            // Hour labels start at columns 8, 11 and so on up to 77. Each "HH│" is three
            // characters wide and sits under that hour's three bar columns.
            int offSet = 8;
            for (int i = 0; i < 24; i++)
            {
                Door.GotoXY(offSet, 22);
                Door.Write(i.ToString("D2") + "│");
                offSet += 3;
            }
            int first;
            int last;
            if (page == 1)
            {
                first = 0;
                last = 3;
            }
            else
            {
                first = 3;
                last = 6;
            }
            // off is the day's position on the page (0 to 2), which PlotTemp uses for color and
            // column offset, while i is the index into _trends.
            int off = 0;
            for (int i = first; i < last; i++)
            {
                for (int j = 0; j < 24; j++)
                {
                    PlotTemp(off, j, _trends[i].Temps[j], lowestTemp, highestTemp);
                }
                off++;
            }
            Door.TextColor(Door.LightCyan);
            Door.GotoXY(1, 24);
            if (page == 1)
            {
                Door.Write("Any key for next three days");
                Door.GotoXY(66, 24);
                Door.Write("\u001b[30;1mAI-WX Weather");
                Door.ReadKey();
                // Page 2 gets the same lowest and highest values, so both pages draw against one
                // scale built from all six days.
                await TempTrends(lowestTemp, highestTemp, 2, menu);
            }
            else
            {
                Door.Write("Any key to continue");
                Door.GotoXY(66, 24);
                Door.Write("\u001b[30;1mAI-WX Weather");
                Door.ReadKey();
                if (menu == true)
                {
                    MainMenu();
                }
            }
        }

        /// <summary>
        /// Draws one vertical bar from row 21 upward for a day position (0 to 2) and an hour, with
        /// its height set by the distance of temp from low. A day outside 0 to 2 keeps whatever
        /// color was set before.
        /// </summary>
        static void PlotTemp(int day, int hour, double temp, double low, double high)
        {
            // Each value is rounded to the nearest even number, with .5 cases rounded away from
            // zero: 67 becomes 68 and 66 stays 66.
            temp = Math.Round(temp / 2, 0, MidpointRounding.AwayFromZero) * 2;
            low = Math.Round(low / 2, 0, MidpointRounding.AwayFromZero) * 2;
            high = Math.Round(high / 2, 0, MidpointRounding.AwayFromZero) * 2;
            double baseTemp = low;
            int graphStart = 2 + 6;
            int lowRow = 21;
            int currentRow = lowRow;
            int heightOfGraph = 0;
            if (day == 0)
            {
                Door.TextColor(Door.Green);
            }
            if (day == 1)
            {
                Door.TextColor(6);
            }
            if (day == 2)
            {
                Door.TextColor(Door.Red);
            }
            // Height works out to about one row per 5 degrees above low, rounded to an even count,
            // plus one. For low 50 and temp 68: 18/5/2 = 1.8 rounds to 2, which gives 4 and then 5
            // rows (rows 21 to 17). A gap of 25 gives 2.5, which rounds to 2 by banker's rounding,
            // and so also 5 rows.
            heightOfGraph = (int)Double.Round(Math.Round(Math.Abs(low - temp) / 5 / 2, 0, MidpointRounding.ToEven) * 2);
            int addCol = (hour * 3);
            heightOfGraph = heightOfGraph + 1;
            for (int x = 0; x < heightOfGraph; x++)
            {
                // The column is 8 + hour*3 + day; for hour 5 and day 2 that is column 25.
                Door.GotoXY(graphStart + addCol + day, currentRow);
                Door.Write("▌");
                currentRow -= 1;
            }
            // Axis labels are drawn only once per screen, on the first call, which is hour 0 of
            // day position 0.
            if (hour == 0 && day == 0)
            {
                Door.TextColor(Door.LightGray);
                // Math.Round here uses banker's rounding. For a low of 52: 52/5 = 10.4 rounds to
                // 10, giving 50, and then 45. Rows 21 up to 5 are labelled 45, 50 and so on to
                // 125.
                double lineTemp = Math.Round(baseTemp / 5) * 5;
                lineTemp = lineTemp - 5;
                for (int i = lowRow; i > 4; i--)
                {
                    // The start column depends on the number of characters, so every label's " - "
                    // ends at column 7, just left of the graph: "45 - " starts at 3, "5 - " at 4,
                    // "100 - " at 2, "-5 - " at 3 and "-15 - " at 2.
                    if (lineTemp > 99)
                    {
                        Door.GotoXY(2, i);
                    }
                    if (lineTemp < 100 && lineTemp > 9)
                    {
                        Door.GotoXY(3, i);
                    }
                    if (lineTemp < 10 && lineTemp > -1)
                    {
                        Door.GotoXY(4, i);
                    }
                    if (lineTemp < 0 && lineTemp > -10)
                    {
                        Door.GotoXY(3, i);
                    }
                    if (lineTemp < -9)
                    {
                        Door.GotoXY(2, i);
                    }
                    Door.Write($"{lineTemp} - ");
                    lineTemp += 5;
                }
            }
        }

        /// <summary>
        /// Draws one page of the precipitation-probability graph, with the same paging and bar
        /// layout as TempTrends but a grid on rows 2 to 21 and the title and legend on row 24. The
        /// scale is fixed at 0 to 100 percent, and lowest and highest are only carried on to the
        /// page 2 call.
        /// </summary>
        static async Task PrecipProbTrends(double lowest, double highest, int page, bool menu)
        {
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.DrawBox(1, 1, 80, 23, Door.Yellow, Door.Black, 1);
            Door.TextColor(Door.DarkGray);
            int graphStart = 8;
            for (int row = 2; row < 22; row++)
            {
                for (int col = 0; col < 72; col++)
                {
                    Door.GotoXY(graphStart + col, row);
                    Door.Write(".");
                }
            }
            Door.TextColor(Door.White);
            Door.GotoXY(50, 24);
            Door.Write("Precipitation Probability %");
            Door.TextColor(Door.LightGray);
            Door.GotoXY(3, 1);
            Door.Write("%");
            string dayOfWeek1;
            string dayOfWeek2;
            string dayOfWeek3;
            if (page == 1)
            {
                dayOfWeek1 = _trends[0].Dow[0];
                dayOfWeek2 = _trends[1].Dow[0];
                dayOfWeek3 = _trends[2].Dow[0];
            }
            else
            {
                dayOfWeek1 = _trends[3].Dow[0];
                dayOfWeek2 = _trends[4].Dow[0];
                dayOfWeek3 = _trends[5].Dow[0];
            }
            Door.TextColor(Door.Green);
            Door.GotoXY(22, 24);
            Door.Write("■-" + dayOfWeek1);
            Door.TextColor(6);
            Door.GotoXY(32, 24);
            Door.Write("■-" + dayOfWeek2);
            Door.TextColor(Door.Red);
            Door.GotoXY(42, 24);
            Door.Write("■-" + dayOfWeek3);
            Door.TextColor(Door.LightGray);
            Door.GotoXY(3, 22);
            Door.Write("Time");
            Door.GotoXY(7, 22);
            Door.Write("│");
            int offSet = 8;
            for (int i = 0; i < 24; i++)
            {
                Door.GotoXY(offSet, 22);
                Door.Write(i.ToString("D2") + "│");
                offSet += 3;
            }
            int first;
            int last;
            if (page == 1)
            {
                first = 0;
                last = 3;
            }
            else
            {
                first = 3;
                last = 6;
            }
            int off = 0;
            for (int i = first; i < last; i++)
            {
                for (int j = 0; j < 24; j++)
                {
                    // Probabilities are integers widened to double, and the scale passed is always
                    // 0 to 100.
                    PlotPrecipProb(off, j, _trends[i].PrecipProb[j], 0, 100);
                }
                off++;
            }
            Door.TextColor(Door.LightCyan);
            Door.GotoXY(1, 24);
            if (page == 1)
            {
                Door.Write("Any key next 3 days");
                Door.ReadKey();
                await PrecipProbTrends(lowest, highest, 2, menu);
            }
            else
            {
                Door.Write("Any key to continue");
                Door.ReadKey();
                if (menu == true)
                {
                    MainMenu();
                }
            }
        }

        /// <summary>
        /// Draws one probability bar from row 21 upward, with the same column and color rules as
        /// PlotTemp but its labels starting at low rather than five below it.
        /// </summary>
        static void PlotPrecipProb(int day, int hour, double pct, double low, double high)
        {
            pct = Math.Round(pct / 2, 0, MidpointRounding.AwayFromZero) * 2;
            low = Math.Round(low / 2, 0, MidpointRounding.AwayFromZero) * 2;
            high = Math.Round(high / 2, 0, MidpointRounding.AwayFromZero) * 2;
            double baseTemp = low;
            int graphStart = 2 + 6;
            int lowRow = 21;
            int currentRow = lowRow;
            int heightOfGraph = 0;
            if (day == 0)
            {
                Door.TextColor(Door.Green);
            }
            if (day == 1)
            {
                Door.TextColor(6);
            }
            if (day == 2)
            {
                Door.TextColor(Door.Red);
            }
            // With low 0, a 40 percent value gives 40/5/2 = 4, which becomes 8 and then 9 rows
            // (rows 21 to 13). A 15 percent value first rounds to 16, then 1.6 rounds to 2, giving
            // 5 rows. Bar tops land on rows labelled in 10 percent steps, and 100 percent reaches
            // row 1.
            heightOfGraph = (int)Double.Round(Math.Round(Math.Abs(low - pct) / 5 / 2, 0, MidpointRounding.ToEven) * 2);
            int addCol = (hour * 3);
            heightOfGraph = heightOfGraph + 1;
            for (int x = 0; x < heightOfGraph; x++)
            {
                Door.GotoXY(graphStart + addCol + day, currentRow);
                Door.Write("▌");
                currentRow -= 1;
            }
            if (hour == 0 && day == 0)
            {
                Door.TextColor(Door.LightGray);
                // Labels start at 0 on row 21 and rise by 5 on each row up to 100 on row 1, so
                // each row stands for 5 percent.
                double lineTemp = Math.Round(baseTemp / 5) * 5;
                for (int i = lowRow; i > 0; i--)
                {
                    if (lineTemp > 99)
                    {
                        Door.GotoXY(2, i);
                    }
                    if (lineTemp < 100 && lineTemp > 9)
                    {
                        Door.GotoXY(3, i);
                    }
                    if (lineTemp < 10 && lineTemp > -1)
                    {
                        Door.GotoXY(4, i);
                    }
                    if (lineTemp < 0 && lineTemp > -10)
                    {
                        Door.GotoXY(3, i);
                    }
                    if (lineTemp < -9)
                    {
                        Door.GotoXY(2, i);
                    }
                    Door.Write($"{lineTemp} - ");
                    lineTemp += 5;
                }
            }
        }
    }
}
