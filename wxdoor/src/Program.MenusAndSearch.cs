/*
 * Draws the door's text menus and runs the location search that fills the shared location fields
 * (_city, _admin1, _admin2, _country, _latitude, _longitude, _population, _countryCode). MainMenu
 * picks a screen from _latitude: zero shows the introduction, anything else shows the main menu.
 * The two main menu pages, ShowMainAns and ShowMainAnsSixel, each hand off to the other depending
 * on pageOne, so the caller only flips that flag and redraws. GetZipCity reads a search, geocodes
 * it and, when there are several matches, narrows them with ParseResults or a paged pick list. It
 * then refreshes the alert state through CheckAlerts and redraws through MainMenu. The menu
 * screens only draw; none of them reads a key.
 */
using System.Globalization;

namespace wxdoor
{
    using CysaLio;
    using CysaLio.Weather.Helper;
    using System;
    using System.Threading.Tasks;
    using static CysaLio.Weather.Models.WeatherModel;

    internal partial class Program
    {
        #region Menu

        /// <summary>
        /// Draws the screen that fits the current state; it reads no input and returns once drawing
        /// is done, which lets GetZipCity end by calling it.
        /// </summary>
        private static void MainMenu()
        {
            // A zero latitude is treated as no location chosen yet, so the user gets the
            // introduction and its search prompt instead of a weather menu.
            if (_latitude == 0) IntroductionMenu();
            else ShowMainAns();
        }

        /// <summary>
        /// The opening screen: the door's name and version, the board and the registration state,
        /// then a key.
        /// </summary>
        private static void ShowIntro()
        {
            // Clears to a black screen so none of the earlier output shows behind the fixed rows
            // that follow.
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.GotoXY(1, 2);
            Door.Write("\x1b[33;1m" + _productName + " \x1b[37;1mv" + _version);
            Door.GotoXY(1, 4);
            Door.Write("\x1b[36;1mRunning on \x1b[37;1m" + _bbsName);
            Door.GotoXY(1, 5);
            // The registered line names the board itself; the unregistered line says only that the
            // door is unregistered.
            if (_isRegistered)
                Door.Write("\x1b[36;1mThis door is registered to: \x1b[33;1m" + _bbsName);
            else
                Door.Write("\x1b[36;1mThis door is \x1b[33;1mUNREGISTERED");
            Door.GotoXY(1, 24);
            // Waits on the bottom row, below row 5, the last row with text.
            Door.More();
        }

        /// <summary>
        /// First-run screen; rows 20 and 22 name the S and Q keys, which the caller reads and acts
        /// on.
        /// </summary>
        private static void IntroductionMenu()
        {
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.GotoXY(1, 2);
            Door.TextColor(Door.Yellow);
            // Greets the caller by the alias taken from the drop file data in Door.DropInfo.
            Door.Write("\x1b[37;1mWelcome \x1b[33;1m" + Door.DropInfo.Alias + " \x1b[37;1mto the \x1b[33;1mAI-WX Weather door.");

            Door.GotoXY(1, 4);
            Door.Write("\x1b[36;1mThe AI-WX Weather door collects its weather data from sources across");
            Door.GotoXY(1, 5);
            Door.Write("the globe and displays the data here in graphical form. As the name");
            Door.GotoXY(1, 6);
            Door.Write("implies, these various weather sources use artifical intelligence to");
            Door.GotoXY(1, 7);
            Door.Write("predict weather patterns based on data collected over a period of time.");

            Door.GotoXY(1, 9);
            Door.Write("\x1b[37;1mYou can begin your AI weather journey be entering a City's name or");
            Door.GotoXY(1, 10);
            Door.Write("Postal Code below. Please keep in mind that when searching for a City by name,");
            Door.GotoXY(1, 11);
            Door.Write("you can optionally enter additional criteria such as State or Province or");
            Door.GotoXY(1, 12);
            Door.Write("Region etc. This will help to narrow down the returned results. Be sure to");
            Door.GotoXY(1, 13);
            Door.Write("separate the City's name and any additional criteria by a comma and then hit");
            Door.GotoXY(1, 14);
            Door.Write("ENTER. A list of locations matching your search criteria will then be displayed.");
            Door.GotoXY(1, 16);
            Door.Write("\x1b[33;1mPlease enjoy the AI-WX Weather door, the power of AI awaits...");

            Door.GotoXY(1, 18);
            Door.Write("\x1b[36;1mMake your selection below.");

            Door.GotoXY(1, 20);
            Door.Write("\x1b[33;1m(\x1b[37mS\x1b[33;1m)earch For City Or Postal Code");
            Door.GotoXY(1, 22);
            Door.Write("\x1b[37;1m(\x1b[33;1mQ\x1b[37;1m)uit to BBS");
        }

        /// <summary>
        /// Text page of the main menu. Rows are placed by absolute position, so the order of writes
        /// only matters where two items share a row.
        /// </summary>
        private static void ShowMainAns(bool commandLine=false)
        {
            // When pageOne is false, the second page is drawn instead. ShowMainAnsSixel sends
            // control back only when pageOne is true, so the two calls cannot bounce back and
            // forth.
            if (!pageOne)
            {
                ShowMainAnsSixel(commandLine);
                return;
            }

            Door.TextBackground(Door.Black);
            Door.ClrScr();

            Door.GotoXY(1, 1);
            Door.Write("\x1b[33;1m" + _bbsName + " " + _bbsNameSuffix);

            Door.GotoXY(1, 2);
            Door.TextColor(Door.LightGreen);

            // A search fills the separate city, region, country and population fields. Otherwise
            // _fullLocationName is shown as one string.
            if (!commandLine)
                Door.Write($"Location: \x1b[37m{_city}, {_admin1}, {_country}. \x1b[36mPop:\x1b[37m {_population}");
            else
                Door.Write("Location: \x1b[37m" + _fullLocationName);

            Door.GotoXY(1, 4);
            Door.Write("\x1b[37;1m(\x1b[33;1mC\x1b[37;1m) urrent Conditions");
            Door.GotoXY(1, 5);
            Door.Write("\x1b[35;1m(\x1b[33;1mF\x1b[35;1m) orecast 7 Day Summary");
            // The expanded forecast item is added only for a US location; otherwise row 6 stays
            // blank.
            if (_countryCode == "US")
            {
                Door.GotoXY(1, 6);
                Door.Write("\x1b[35;1m(\x1b[33;1mX\x1b[35;1m) Expanded 7 Day Forecast (US)");
            }
            Door.GotoXY(1, 8);
            Door.Write("\x1b[34;1m(\x1b[33;1mT\x1b[34;1m) emperature Trends");
            Door.GotoXY(1, 9);
            Door.Write("\x1b[36;1m(\x1b[33;1mP\x1b[36;1m) recipitation Probability Trends");
            Door.GotoXY(1, 10);
            Door.Write("\x1b[32;1m(\x1b[33;1mA\x1b[32;1m) mount Of Precipitation Forecast");
            Door.GotoXY(1, 12);
            Door.Write("\x1b[37;1m(\x1b[33;1mZ\x1b[37;1m) oomed Live Radar Animation");
            Door.GotoXY(1, 13);
            Door.Write("\x1b[37;1m(\x1b[33;1mL\x1b[37;1m) ive Radar Animation");
            Door.GotoXY(1, 14);
            Door.Write("\x1b[37;1m(\x1b[33;1mW\x1b[37;1m) ide Live Radar Animation");
            // Row 7 is shared. For US locations it first gets the View Alerts item.
            if (_countryCode == "US")
            {
                Door.GotoXY(1, 7);
                Door.Write("\x1b[31;1m(\x1b[33;1mV\x1b[31;1m)\x1b[31;1m iew Alerts");
            }

            // This block runs after the View Alerts write on purpose: with pending alerts its line
            // replaces row 7, and the order of the two writes decides which one stays on screen.
            if (_alertCount > 0)
            {
                Door.GotoXY(1, 7);
                Door.Write($"\x1b[31;1m(\x1b[33;1m!\x1b[31;1m)\x1b[31;1m You Have Alerts! (\x1b[33;1m{_alertCount} items\x1b[31;1m)\x1b[0m");
                // The marker is written only once per alert check. Clearing _soundBell keeps later
                // redraws of this menu from repeating it until CheckAlerts sets it again.
                if (_soundBell)
                {
                    Door.Write("•");
                    _soundBell = false;
                }
            }

            // The entry to the second page appears only when the terminal has been flagged as
            // SIXEL-capable. Without it the caller cannot reach that page from here.
            if (_sixelSupport)
            {
                Door.GotoXY(1, 20);
                Door.Write("\x1b[33;1m(\x1b[37m+\x1b[33;1m) SIXEL Weather Page");
            }

            Door.GotoXY(1, 22);
            Door.Write("\x1b[33;1m(\x1b[37mS\x1b[33;1m) earch Different City/Postal Code");
            Door.GotoXY(1, 23);
            Door.Write("\x1b[37;1m(\x1b[33;1mQ\x1b[37;1m) uit to BBS");
        }

        /// <summary>
        /// Second page of the main menu, listing map and radar images by single-key options.
        /// </summary>
        private static void ShowMainAnsSixel(bool commandLine = false)
        {
            // Mirror of the check in ShowMainAns: with pageOne set, the text page is drawn
            // instead.
            if (pageOne)
            {
                ShowMainAns(commandLine);
                return;
            }

            Door.TextBackground(Door.Black);
            Door.ClrScr();

            Door.GotoXY(1, 1);
            Door.Write("\x1b[33;1m" + _bbsName + " " + _bbsNameSuffix);

            Door.GotoXY(1, 2);
            Door.TextColor(Door.LightGreen);

            if (!commandLine)
                Door.Write($"Location: \x1b[37m{_city}, {_admin1}, {_country}. \x1b[36mPop:\x1b[37m {_population}");
            else
                Door.Write("Location: \x1b[37m" + _fullLocationName);

            // Without SIXEL support this page shows only the header and the back, search and quit
            // rows.
            if (_sixelSupport)
            {
                Door.GotoXY(1, 4);
                Door.Write("\x1b[37;1m(\x1b[33;1m1\x1b[37;1m) Zoomed Live Radar (SIXEL)");
                Door.GotoXY(1, 5);
                Door.Write("\x1b[37;1m(\x1b[33;1m2\x1b[37;1m) Live Radar Animation (SIXEL)");
                Door.GotoXY(1, 6);
                Door.Write("\x1b[37;1m(\x1b[33;1m3\x1b[37;1m) Wide Live Radar (SIXEL)");
                Door.GotoXY(1, 7);
                Door.Write("\x1b[37;1m(\x1b[33;1m4\x1b[37;1m) Ultra-Wide Live Radar (SIXEL)");
                Door.GotoXY(1, 8);
                Door.Write("\x1b[34;1m(\x1b[33;1mO\x1b[34;1m) World Temperature Map");
                Door.GotoXY(1, 9);
                Door.Write("\x1b[34;1m(\x1b[33;1mR\x1b[34;1m) World Ocean Map");
                Door.GotoXY(1, 10);
                Door.Write("\x1b[36;1m(\x1b[33;1m@\x1b[36;1m) US Satellite Map");
                Door.GotoXY(1, 11);
                Door.Write("\x1b[36;1m(\x1b[33;1m#\x1b[36;1m) Asia Satellite Map");
                Door.GotoXY(1, 12);
                Door.Write("\x1b[36;1m(\x1b[33;1m$\x1b[36;1m) Mexico Satellite Map");
                Door.GotoXY(1, 13);
                Door.Write("\x1b[36;1m(\x1b[33;1m%\x1b[36;1m) Caribbean Satellite Map");
                Door.GotoXY(1, 14);
                Door.Write("\x1b[36;1m(\x1b[33;1m^\x1b[36;1m) Europe Satellite Map");
                Door.GotoXY(1, 15);
                Door.Write("\x1b[37;1m(\x1b[33;1m&\x1b[37;1m) South America Satellite Map");
                Door.GotoXY(1, 16);
                Door.Write("\x1b[37;1m(\x1b[33;1m*\x1b[37;1m) Africa Satellite Map");
                Door.GotoXY(1, 17);
                Door.Write("\x1b[37;1m(\x1b[33;1m[\x1b[37;1m) Australia Satellite Map");
                Door.GotoXY(1, 18);
                Door.Write("\x1b[35;1m(\x1b[33;1m]\x1b[35;1m) Atlantic Ocean Satellite Map");
                Door.GotoXY(1, 19);
                Door.Write("\x1b[35;1m(\x1b[33;1m~\x1b[35;1m) Pacific Ocean Satellite Map");
            }

            // US-only maps go in a second column at x = 40, rows 4 through 23. The left-hand rows
            // 21 to 23 hold items of at most 36 characters, so they end before column 40 and the
            // two columns do not overlap.
            if (_countryCode == "US" && _sixelSupport)
            {
                Door.GotoXY(40, 4);
                Door.Write("\x1b[32;1m(\x1b[33;1m5\x1b[32;1m) US Current Conditions Map");
                Door.GotoXY(40, 5);
                Door.Write("\x1b[32;1m(\x1b[33;1m6\x1b[32;1m) US Current Wind Gusts Map");
                Door.GotoXY(40, 6);
                Door.Write("\x1b[32;1m(\x1b[33;1m7\x1b[32;1m) US Precipitation Amount Map");
                Door.GotoXY(40, 7);
                Door.Write("\x1b[32;1m(\x1b[33;1m8\x1b[32;1m) US Severe Weather Alerts Map");
                Door.GotoXY(40, 8);
                Door.Write("\x1b[32;1m(\x1b[33;1m9\x1b[32;1m) US Thunderstorm Forecast Map");
                Door.GotoXY(40, 9);
                Door.Write("\x1b[32;1m(\x1b[33;1mI\x1b[32;1m) US Current Temperature Map");
                Door.GotoXY(40, 10);
                Door.Write("\x1b[32;1m(\x1b[33;1mM\x1b[32;1m) US Doppler Radar Map");
                Door.GotoXY(40, 11);
                Door.Write("\x1b[32;1m(\x1b[33;1mD\x1b[32;1m) US 24 Hour Temp Change Map");
                Door.GotoXY(40, 12);
                Door.Write("\x1b[32;1m(\x1b[33;1mB\x1b[32;1m) US Forecast Map");
                Door.GotoXY(40, 13);
                Door.Write("\x1b[32;1m(\x1b[33;1mG\x1b[32;1m) US High Temperature Map");
                Door.GotoXY(40, 14);
                Door.Write("\x1b[32;1m(\x1b[33;1mH\x1b[32;1m) US Precipitation Percentage Map");
                Door.GotoXY(40, 15);
                Door.Write("\x1b[32;1m(\x1b[33;1mJ\x1b[32;1m) US Predominant Weather Map");
                Door.GotoXY(40, 16);
                Door.Write("\x1b[32;1m(\x1b[33;1mK\x1b[32;1m) US Satellite Map");
                Door.GotoXY(40, 17);
                Door.Write("\x1b[32;1m(\x1b[33;1mN\x1b[32;1m) US Composite Map");
                Door.GotoXY(40, 18);
                Door.Write("\x1b[32;1m(\x1b[33;1mU\x1b[32;1m) US Daytime Temps Map");
                Door.GotoXY(40, 19);
                Door.Write("\x1b[32;1m(\x1b[33;1mY\x1b[32;1m) US Nighttime Temps Map");
                Door.GotoXY(40, 20);
                Door.Write("\x1b[32;1m(\x1b[33;1m?\x1b[32;1m) US 48 Hour Rain/Snow Map");
                Door.GotoXY(40, 21);
                Door.Write("\x1b[32;1m(\x1b[33;1m=\x1b[32;1m) US Dew Point Map");
                Door.GotoXY(40, 22);
                Door.Write("\x1b[32;1m(\x1b[33;1m<\x1b[32;1m) US Wind Chill Map");
                Door.GotoXY(40, 23);
                Door.Write("\x1b[32;1m(\x1b[33;1m>\x1b[32;1m) US Heat Index Map");
            }

            Door.GotoXY(1, 21);
            Door.Write("\x1b[33;1m(\x1b[37m-\x1b[33;1m) Back To Main Menu Page");
            Door.GotoXY(1, 22);
            Door.Write("\x1b[33;1m(\x1b[37mS\x1b[33;1m) earch Different City/Postal Code");
            Door.GotoXY(1, 23);
            Door.Write("\x1b[37;1m(\x1b[33;1mQ\x1b[37;1m) uit to BBS");
        }

        /// <summary>
        /// Draws a shareware notice with a short animation. It blocks for about three seconds: six
        /// frames with a 500 ms pause after each. The last line invites a key, but this method does
        /// not read one.
        /// </summary>
        private static void UnregisteredNotice()
        {
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.TextColor(Door.LightGray);
            Door.GotoXY(1, 1);
            Door.Write("Unregistered shareware evaluation copy of AI-WX Weather Door.");

            Door.GotoXY(1, 3);
            Door.Write("Please ask your SysOp to register this door.");

            Door.GotoXY(1, 5);
            Door.Write("Registration costs less than a fancy cup of coffee.");

            Door.GotoXY(1, 7);
            Door.TextColor(Door.Yellow);
            Door.Write("The registered version includes many more weather trends plus live radar!");

            Door.GotoXY(1, 9);
            Door.TextColor(Door.White);
            Door.Write("Registration information can be found at\x1b[33;1m https://www.weatherdoor.example");
            Door.GotoXY(1, 11);
            Door.TextColor(Door.White);
            Door.Write("Or by emailing Example Devs at\x1b[33;1m register@weatherdoor.example");

            // Holds the gap before the "+ city" marker. It shrinks by one space per frame while
            // the art moves one column right, so the marker stays at a fixed screen column.
            string spaces = "      ";
            // Each pass redraws the whole picture starting at column 1 + x, which slides it one
            // column to the right per frame.
            for (int x = 0; x < 6; x++)
            {
                Door.GotoXY(1 + x, 13);
                Door.Write("\x1b[32;1m       ██\x1b[32m███████\x1b[31;1m█████████████   ");

                Door.GotoXY(1 + x, 14);
                Door.Write("\x1b[32;1m      ██\x1b[32m██████████\x1b[31;1m███████████▀▀   ");

                Door.GotoXY(1 + x, 15);
                Door.Write("\x1b[32;1m     ██\x1b[32m██████████\x1b[31;1m██████████     ");

                Door.GotoXY(1 + x, 16);
                // Marker column per frame: (1 + x) + prefix + gap length. For x = 0 that is 1 +
                // prefix + 6; for x = 1 it is 2 + prefix + 5. The sum is the same in every frame.
                Door.Write("\x1b[32;1m     █\x1b[32m██████████\x1b[31;1m█████████ \x1b[33;1m" + spaces + "+ " + _city + " ");

                Door.GotoXY(1 + x, 17);
                Door.Write("\x1b[32;1m     █\x1b[32m███████████\x1b[31;1m████████     ");

                Door.GotoXY(1 + x, 18);
                Door.Write("\x1b[32;1m      █\x1b[32m███████████\x1b[31;1m██████████       ▄▄█");

                Door.GotoXY(1 + x, 19);
                Door.Write("\x1b[32;1m       ██\x1b[32m██████████\x1b[31;1m▀▀▀████████▄▄████▀▀ ");

                Door.GotoXY(1 + x, 20);
                Door.Write("\x1b[32;1m          ███\x1b[32m██████████\x1b[31;1m▀███████▀▀     ");

                Door.GotoXY(1 + x, 21);
                Door.Write("\x1b[32;1m             ███\x1b[32m█████████\x1b[31;1m▀▀▀▀▀     ");

                Door.GotoXY(1 + x, 22);
                Door.Write("\x1b[32;1m                 ▀▀▀▀▀                      ");

                // Sets the gap for the next frame. The empty value set when x is 5 is never drawn,
                // because the loop ends.
                if (x == 0) spaces = "     ";
                if (x == 1) spaces = "    ";
                if (x == 2) spaces = "   ";
                if (x == 3) spaces = "  ";
                if (x == 4) spaces = " ";
                if (x == 5) spaces = "";

                // Blocks the thread between frames so the movement can be seen.
                System.Threading.Thread.Sleep(500);
            }
            Door.TextColor(Door.LightCyan);
            Door.GotoXY(1, 24);
            Door.Write("Any key to continue");
        }

        #endregion Menu

        #region Utility

        /// <summary>
        /// Asks for a city or postal code, geocodes it and stores the chosen place in the shared
        /// location fields. On no results it asks again, with the failed text filled in, by
        /// awaiting itself. x is the screen row offset of the pick list and index is the chosen
        /// result, 0 unless the user picks another.
        /// </summary>
        private static async Task GetZipCity(string prevSearch="")
        {
            int x = 0;
            int index = 0;
            string choice = null;
            Door.TextBackground(Door.Black);
            Door.ClrScr();

            Door.GotoXY(1, 1);
            Door.Write("\x1b[33;1m" + _bbsName + " " + _bbsNameSuffix);

            Door.TextColor(Door.LightGray);
            Door.GotoXY(1, 5);
            Door.Write("Or hit ESC to return to Menu");

            Door.TextColor(Door.White);
            Door.GotoXY(1, 3);
            Door.Write("Enter a City Name or Postal Code: ");

            // The text box accepts only the listed printable characters. The literal "ESC" is
            // compared as the box's result when the user backs out.
            string zipCity = Door.TextBox(prevSearch, 
                "`1234567890-=\\qwertyuiop[]asdfghjkl;'zxcvbnm,./~!@#$%^&*()_+|QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>? ", 
                '\0', 40, 40, 14, 0);

            // Backing out returns to whichever menu matches the current state, which is still the
            // introduction if no location was ever set.
            if (zipCity == "ESC") MainMenu();
            else
            {
                string city = string.Empty;
                string state = string.Empty;

                // Only the first two comma-separated parts are used. For "Springfield, Illinois,
                // US", city is "Springfield" and state is " Illinois", with its leading space
                // removed at the ParseResults call. The city part is not trimmed.
                if (zipCity.Contains(','))
                {
                    string[] arg1 = zipCity.Split(',');
                    city = arg1[0];
                    state = arg1[1];
                }
                else city = zipCity;

                Door.GotoXY(1, 5);
                Door.ClrEol();
                Door.GotoXY(1, 5);
                Door.TextColor(Door.LightGreen);
                Door.Write("Geocoding " + zipCity + ", please wait...");

                // Only the city part is sent to the geocoder. The state part is used afterwards,
                // on this side, to pick among the results.
                var search = await ApiHelper.OMGeoCode(_client, city, 100, _language);
                if (search != null && search.results != null && search.results.Count > 0)
                {
                    // A single result is taken as is; with several, a given state may select one
                    // directly before the list is shown.
                    if (search.results.Count > 1)
                    {
                        int ndx = -1;
                        // ParseResults writes the location fields itself when it matches. ndx
                        // stays -1 when there is no state or no match, and either case shows the
                        // list.
                        if (state != string.Empty) ndx = ParseResults(search, city, state.TrimStart());
                        
                        if (ndx == -1)
                        {
                            // Clears the header, prompt and status rows before the list is drawn
                            // from row 1.
                            Door.GotoXY(1, 1);
                            Door.ClrEol();
                            Door.GotoXY(1, 3);
                            Door.ClrEol();
                            Door.GotoXY(1, 5);
                            Door.ClrEol();
                            Door.GotoXY(1, 1);
                            Door.TextColor(Door.White);
                            Door.Write("Your search returned multiple results.");
                            // Results are listed from row 3 in pages of twenty. Checkpoints at
                            // indexes 19, 39, 59, 79 and 99 pause for a choice. Example with 25
                            // results: items 0 to 19 fill rows 3 to 22, the user presses M, and
                            // items 20 to 24 are drawn from row 3 again.
                            for (int y = 0;  y < search.results.Count; y++)
                            {
                                // Alternates colours by index parity so adjacent rows are easier
                                // to tell apart.
                                if (GameUtility.IsEven(y)) Door.TextColor(6);
                                else Door.TextColor(Door.Yellow);

                                Door.GotoXY(1, x + 3);
                                Door.Write($"{y}. {search.results[y].name}, {search.results[y].admin1}, \x1b[37m{search.results[y].country}");

                                // At a checkpoint x is not increased. Either the page is reset
                                // with x = 0, or the loop ends.
                                if (y == 19 || y == 39 || y == 59 || y == 79 || y == 99)
                                {
                                    Door.GotoXY(1, x + 4);
                                    Door.TextColor(Door.White);
                                    Door.GotoXY(1, 24);

                                    // If the checkpoint is also the last result, no "More" prompt
                                    // is shown. choice stays null, so the number-only prompt below
                                    // handles it.
                                    if (y == search.results.Count - 1) break;

                                    Door.Write("Enter your selection, ESC or (\x1b[36mM\x1b[37m)ore: ");
                                    // This box also accepts letters, so M can ask for more. Any
                                    // other entry, number or not, ends the listing with that value
                                    // in choice.
                                    choice = Door.TextBox("", "qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM1234567890", '\0', 2, 2, 11, 0);

                                    // More: clears the screen and resets the row offset so the
                                    // next twenty results start again at row 3.
                                    if (choice == "m" || choice == "M")
                                    {
                                        choice = null;
                                        Door.ClrScr();
                                        Door.GotoXY(1, 1);
                                        Door.TextColor(Door.White);
                                        Door.Write("Your search returned multiple results.");
                                        Door.TextColor(Door.Yellow);
                                        x = 0;
                                    }
                                    else break;
                                }
                                else x++;
                            }

                            if (choice != "ESC")
                            {
                                // choice is still null when the list ended without a pause, or
                                // when it paused on the last item. A digit-only prompt is shown in
                                // that case.
                                if (choice == null)
                                {
                                    Door.TextColor(Door.White);
                                    Door.GotoXY(1, 24);
                                    Door.Write("Enter your selection: ");
                                    choice = Door.TextBox("", "1234567890", '\0', 2, 2, 11, 0);
                                }

                                // Input that does not parse as a number leaves every location
                                // field unchanged, so the previous location, if any, stays in
                                // effect and the menu below shows it.
                                if (choice != "ESC" && int.TryParse(choice, out int numIndex))
                                {
                                    index = numIndex;
                                    // Entries past the end fall back to the first result. The
                                    // earlier prompts accept no minus sign, so a negative number
                                    // cannot appear.
                                    if (index > search.results.Count - 1) index = 0;

                                    _city = search.results[index].name;
                                    _admin1 = search.results[index].admin1;
                                    _admin2 = search.results[index].admin2;
                                    _country = search.results[index].country;
                                    _latitude = search.results[index].latitude;
                                    _longitude = search.results[index].longitude;
                                    _population = search.results[index].population;
                                    _countryCode = search.results[index].country_code.ToUpper();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Single result: index is still 0 here, so the only entry is taken.
                        _city = search.results[index].name;
                        _admin1 = search.results[index].admin1;
                        _admin2 = search.results[index].admin2;
                        _country = search.results[index].country;
                        _latitude = search.results[index].latitude;
                        _longitude = search.results[index].longitude;
                        _population = search.results[index].population;
                        _countryCode = search.results[index].country_code.ToUpper();
                    }

                    // Alerts are fetched only for US locations, and only when automatic alerts are
                    // on. In every other case the count is reset, so a count left from an earlier
                    // location does not show on the menu.
                    if (_countryCode is not null && _countryCode.Equals("US") && _autoNWSAlerts)
                    {
                        await CheckAlerts();
                    }
                    else
                    {
                        _alertCount = 0;
                    }

                    // Redraws the main menu for the new location. If the user backed out of the
                    // list, the old location or the introduction is shown.
                    MainMenu();
                }
                else
                {
                    Door.GotoXY(1, 1);
                    Door.ClrEol();
                    Door.GotoXY(1, 3);
                    Door.ClrEol();
                    Door.GotoXY(1, 5);
                    Door.ClrEol();
                    Door.GotoXY(1, 1);
                    Door.TextColor(Door.White);
                    Door.Write("Your search did not return any results. Any key to try again.");
                    Door.ReadKey();
                    // Tries again with the failed text filled in so the user can edit it. Each
                    // retry adds one more level of awaited recursion.
                    await GetZipCity(zipCity);
                }
            }
        }

        /// <summary>
        /// Looks for the first result whose name equals city, ignoring case, and whose admin1
        /// starts with state, ignoring case. For example, "Portland" with "Or" matches admin1
        /// "Oregon". On a match it writes all the location fields and returns that index; it
        /// returns -1 when nothing matches.
        /// </summary>
        private static int ParseResults(CysaLio.Weather.Models.WeatherModel.OMGeoCodeModel.Master search, string city, string state)
        {
            int ndx = -1;
            for (int x = 0; x < search.results.Count; x++)
            {
                // Results with a null name or admin1 are skipped rather than compared.
                if (search.results[x].name is not null && search.results[x].admin1 is not null && search.results[x].name.Equals(city, StringComparison.InvariantCultureIgnoreCase) &&
                    search.results[x].admin1.StartsWith(state, StringComparison.InvariantCultureIgnoreCase))
                {
                    _city = search.results[x].name;
                    _admin1 = search.results[x].admin1;
                    _admin2 = search.results[x].admin2;
                    _country = search.results[x].country;
                    _latitude = search.results[x].latitude;
                    _longitude = search.results[x].longitude;
                    _population = search.results[x].population;
                    _countryCode = search.results[x].country_code.ToUpper();
                    // The first match wins; later entries with the same name and region are never
                    // considered.
                    ndx = x;
                    break;
                }
            }

            return ndx;
        }

        /// <summary>
        /// Asks the weather alert service for active alerts at the current coordinates and stores
        /// how many there are.
        /// </summary>
        private static async Task CheckAlerts()
        {
            // Reset first, so an empty, null or failed response leaves the count at zero instead
            // of the old location's count.
            _alertCount = 0;
            Door.TextBackground(Door.Black);
            Door.ClrScr();

            Door.GotoXY(1, 1);
            Door.Write("\x1b[31;5;1mChecking for Weather Alerts...\x1b[0m");

            // Coordinates are formatted with the invariant culture so the decimal separator is
            // always a period, e.g. 45.5 and not "45,5" under a locale that uses commas.
            var alerts = await ApiHelper.NWSActiveAlerts(
                _latitude.ToString(CultureInfo.InvariantCulture), _longitude.ToString(CultureInfo.InvariantCulture), 5, _emailAddress, _bbsDomainName);

            if (alerts is not null && alerts.features is not null && alerts.features.Count > 0)
            {
                _alertCount = alerts.features.Count;
                // Arms the one-time marker on the main menu only when the alert bell option is on;
                // otherwise _soundBell is set to false.
                _soundBell = _soundAlertBell;
            }
        }
        #endregion Utility
    }
}
