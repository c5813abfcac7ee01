/*
 * Converts numeric weather condition codes into display text, icon class names and image names,
 * and formats temperatures, wind bearings and dates for display. Each method takes one raw value
 * and returns a string or number, reading and writing no fields, so the methods can be called in
 * any order. The three code lookups recognise the same set of codes. A code added to one of them
 * must also be added to the other two, or it falls to that method's default value.
 */
using System;

namespace CysaLio.Weather.Helper
{
    public static partial class WeatherHelper
    {
        #region Methods

        /// <summary>
        /// Maps a condition code to a label through one switch. Codes outside the listed set,
        /// including negatives, take the default label instead of throwing, so every call returns a
        /// non-empty string.
        /// </summary>
        public static string GetWeatherDesc(int code)
        {
            // The switch has a default case, so this starting value is overwritten on every path
            // and is never the value returned.
            string result = "";

            switch (code)
            {
                case 0:
                    result = "Clear Skies";
                    break;
                case 1:
                    result = "Mainly Clear";
                    break;
                case 2:
                    result = "Partly Cloudy";
                    break;
                case 3:
                    result = "Overcast";
                    break;
                case 45:
                    result = "Foggy";
                    break;
                case 48:
                    result = "Heavy Fog";
                    break;
                case 51:
                    result = "Light Drizzle";
                    break;
                case 53:
                    result = "Moderate Drizzle";
                    break;
                case 55:
                    result = "Heavy Drizzle";
                    break;
                case 56:
                    result = "Light Freezing Drizzle";
                    break;
                case 57:
                    result = "Heavy Freezing Drizzle";
                    break;
                case 61:
                    result = "Light Rain";
                    break;
                case 63:
                    result = "Moderate Rain";
                    break;
                case 65:
                    result = "Heavy Rain";
                    break;
                case 66:
                    result = "Light Freezing Rain";
                    break;
                case 67:
                    result = "Heavy Freezing Rain";
                    break;
                case 71:
                    result = "Light Snow Fall";
                    break;
                case 73:
                    result = "Moderate Snow Fall";
                    break;
                case 75:
                    result = "Heavy Snow Fall";
                    break;
                case 77:
                    result = "Snow Grains";
                    break;
                // Codes 80 and 81 return the same text as 61 and 63. getWeatherFont and getImage
                // also give them the same values, so no result from this class can tell the two
                // groups apart.
                case 80:
                    result = "Light Rain";
                    break;
                case 81:
                    result = "Moderate Rain";
                    break;
                // 82 is the only code with the flooding label and its own icon,
                // fa-cloud-showers-water, yet getImage treats it like every other rain code.
                case 82:
                    result = "Heavy Rain/Flooding";
                    break;
                case 85:
                    result = "Light Snow Showers";
                    break;
                case 86:
                    result = "Heavy Snow Showers";
                    break;
                case 95:
                    result = "Thunderstorms";
                    break;
                case 96:
                    result = "Thunderstorms/Hail";
                    break;
                case 99:
                    result = "Heavy T-Storms/Hail";
                    break;
                default:
                    result = "Unknown Conditions";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns an icon class name for the same code set as GetWeatherDesc. Several codes share
        /// a name: 0 and 1 both give fa-sun. Unrecognised codes get fa-circle-question, so they
        /// show a distinct icon.
        /// </summary>
        public static string getWeatherFont(int code)
        {
            string result = "";

            switch (code)
            {
                case 0:
                    result = "fa-sun";
                    break;
                case 1:
                    result = "fa-sun";
                    break;
                case 2:
                    result = "fa-cloud-sun";
                    break;
                case 3:
                    result = "fa-cloud";
                    break;
                case 45:
                    result = "fa-smog";
                    break;
                case 48:
                    result = "fa-smog";
                    break;
                case 51:
                    result = "fa-cloud-rain";
                    break;
                case 53:
                    result = "fa-cloud-rain";
                    break;
                case 55:
                    result = "fa-cloud-rain";
                    break;
                // Freezing drizzle (56, 57) and freezing rain (66, 67) map to the snowflake icon
                // rather than the rain icon, so they display like the snow codes.
                case 56:
                    result = "fa-snowflake";
                    break;
                case 57:
                    result = "fa-snowflake";
                    break;
                case 61:
                    result = "fa-cloud-rain";
                    break;
                case 63:
                    result = "fa-cloud-rain";
                    break;
                case 65:
                    result = "fa-cloud-rain";
                    break;
                case 66:
                    result = "fa-snowflake";
                    break;
                case 67:
                    result = "fa-snowflake";
                    break;
                case 71:
                    result = "fa-snowflake";
                    break;
                case 73:
                    result = "fa-snowflake";
                    break;
                case 75:
                    result = "fa-snowflake";
                    break;
                case 77:
                    result = "fa-snowflake";
                    break;
                case 80:
                    result = "fa-cloud-rain";
                    break;
                case 81:
                    result = "fa-cloud-rain";
                    break;
                case 82:
                    result = "fa-cloud-showers-water";
                    break;
                case 85:
                    result = "fa-snowflake";
                    break;
                case 86:
                    result = "fa-snowflake";
                    break;
                case 95:
                    result = "fa-cloud-bolt";
                    break;
                case 96:
                    result = "fa-cloud-bolt";
                    break;
                case 99:
                    result = "fa-cloud-bolt";
                    break;
                default:
                    result = "fa-circle-question";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns a bare image name with no path or extension, grouped more coarsely than the icon
        /// names.
        /// </summary>
        public static string getImage(int code)
        {
            string result = "";

            switch (code)
            {
                case 0:
                    result = "sunny";
                    break;
                case 1:
                    result = "sunny";
                    break;
                case 2:
                    result = "partly-cloudy";
                    break;
                case 3:
                    result = "cloudy";
                    break;
                // The fog codes 45 and 48 have no image of their own and reuse the overcast image
                // "cloudy".
                case 45:
                    result = "cloudy";
                    break;
                case 48:
                    result = "cloudy";
                    break;
                case 51:
                    result = "cloudy-rain";
                    break;
                case 53:
                    result = "cloudy-rain";
                    break;
                case 55:
                    result = "cloudy-rain";
                    break;
                case 56:
                    result = "cloudy-snow";
                    break;
                case 57:
                    result = "cloudy-snow";
                    break;
                case 61:
                    result = "cloudy-rain";
                    break;
                case 63:
                    result = "cloudy-rain";
                    break;
                case 65:
                    result = "cloudy-rain";
                    break;
                case 66:
                    result = "cloudy-snow";
                    break;
                case 67:
                    result = "cloudy-snow";
                    break;
                case 71:
                    result = "cloudy-snow";
                    break;
                case 73:
                    result = "cloudy-snow";
                    break;
                case 75:
                    result = "cloudy-snow";
                    break;
                case 77:
                    result = "cloudy-snow";
                    break;
                case 80:
                    result = "cloudy-rain";
                    break;
                case 81:
                    result = "cloudy-rain";
                    break;
                case 82:
                    result = "cloudy-rain";
                    break;
                case 85:
                    result = "cloudy-snow";
                    break;
                case 86:
                    result = "cloudy-snow";
                    break;
                case 95:
                    result = "cloudy-bolt";
                    break;
                case 96:
                    result = "cloudy-bolt";
                    break;
                case 99:
                    result = "cloudy-bolt";
                    break;
                // Unlike the other two lookups, an unrecognised code here gives "cloudy", the same
                // value as codes 3, 45 and 48, so the result cannot show that the code was
                // unknown.
                default:
                    result = "cloudy";
                    break;
            }

            return result;
        }

        /// <summary>
        /// c is a double, so c * 9 is computed in floating point and dividing by 5 keeps the
        /// fraction. For example, 21 gives 189 / 5 = 37.8, plus 32 = 69.8.
        /// </summary>
        public static double CtoF(double c)
        {
            return c * 9 / 5 + 32;
        }

        /// <summary>
        /// Converts a bearing in degrees to one of 16 compass points, each 22.5 degrees wide and
        /// centred on its heading.
        /// </summary>
        public static string WindDirection(int num)
        {
            // Dividing the int by 22.5 yields a double, and rounding picks the nearest sector: 100
            // / 22.5 = 4.44 rounds to 4, which gives "E". An exact half such as 11.25 needs a
            // non-integer bearing, so the rounding rule for midpoints never applies.
            double round = Math.Round(num / 22.5);
            string[] array = { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" };
            // The modulo folds the top of the circle back onto north: 350 / 22.5 = 15.56 rounds to
            // 16, and 16 % 16 = 0 gives "N", as does 360. Larger bearings wrap the same way: 400
            // gives 17.78, which rounds to 18, index 2, "NE".
            return array[(int)round % array.Length];
        }

        /// <summary>
        /// Parses a date string and returns a three-letter upper-case day name. DateTime.Parse uses
        /// the current culture's formats and throws on null or unparseable text, so the input
        /// format must suit the culture the program runs under.
        /// </summary>
        public static string GetDayOfWeek(string dt)
        {
            DateTime myDate = DateTime.Parse(dt);
            var x =  myDate.DayOfWeek;
            // DayOfWeek numbers Sunday as 0 through Saturday as 6. The seven cases therefore cover
            // every value, and daystr is never returned empty once parsing succeeds.
            int day = (int)x;
            string daystr = "";
            switch (day)
            {
                case 0:
                    daystr = "SUN";
                    break;
                case 1:
                    daystr = "MON";
                    break;
                case 2:
                    daystr = "TUE";
                    break;
                case 3:
                    daystr = "WED";
                    break;
                case 4:
                    daystr = "THU";
                    break;
                case 5:
                    daystr = "FRI";
                    break;
                case 6:
                    daystr = "SAT";
                    break;

            }
            return daystr;
        }

        #endregion
    }
}
