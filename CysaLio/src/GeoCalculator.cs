/*
 * Moves a latitude/longitude point a whole number of kilometres in a compass direction on a sphere
 * of radius 6371 km, and compares latitudes or longitudes. Both move methods convert degrees to
 * radians, shift latitude by the arc angle and longitude by that angle divided by the cosine of
 * the starting latitude, then convert back. The fuller version also accepts diagonals, copies
 * city, email and apikey onto the result and rounds it. The comparison helpers stand apart from
 * the move methods.
 */
using CysaLio.Weather.Models;

namespace CysaLio {
    public class GeoCalculator
    {
        public static WeatherModel.LatLonModel CalculateNewCoordinates(double latitude, double longitude, int kilometers, string direction, string city, string email, string apikey)
        {
            WeatherModel.LatLonModel latLonModel = new WeatherModel.LatLonModel();
            // Convert degrees to radians
            double latRad = DegreeToRadian(latitude);
            double lonRad = DegreeToRadian(longitude);

            // Convert kilometers to radians
            double kmRad = kilometers / 6371.0;

            // Both start at the input, so a move along one axis leaves the other unchanged. The
            // arc angle is distance over the radius: 10 km gives 10 / 6371 ≈ 0.00157 rad, about
            // 0.0899°.
            double newLatRad = latRad;
            double newLonRad = lonRad;
            latLonModel.city = city;
            latLonModel.email = email;
            latLonModel.apikey = apikey;

            // ToUpper makes the direction case-insensitive. A null direction throws before any
            // case is matched, and any unlisted string reaches the default and throws
            // ArgumentException.
            switch (direction.ToUpper())
            {
                case "N":
                    newLatRad = latRad + kmRad;
                    break;
                case "S":
                    newLatRad = latRad - kmRad;
                    break;
                case "E":
                    // East-west steps are divided by cos(latitude) because a degree of longitude
                    // shrinks toward the poles: 10 km east at 60° moves about 0.0899° / 0.5 ≈
                    // 0.18°. Near ±90° the cosine approaches zero and the step grows very large.
                    newLonRad = lonRad + kmRad / Math.Cos(latRad);
                    break;
                case "W":
                    newLonRad = lonRad - kmRad / Math.Cos(latRad);
                    break;
                // Diagonals apply the full step on both axes, so 10 km NW moves about 0.0899°
                // north and 0.0899°/cos(latitude) west.
                case "NW":
                    newLatRad = latRad + kmRad;
                    newLonRad = lonRad - kmRad / Math.Cos(latRad);
                    break;
                case "SW":
                    newLatRad = latRad - kmRad;
                    newLonRad = lonRad - kmRad / Math.Cos(latRad);
                    break;
                case "NE":
                    newLatRad = latRad + kmRad;
                    newLonRad = lonRad + kmRad / Math.Cos(latRad);
                    break;
                case "SE":
                    newLatRad = latRad - kmRad;
                    newLonRad = lonRad + kmRad / Math.Cos(latRad);
                    break;
                default:
                    throw new ArgumentException("Invalid direction. Use 'N', 'S', 'E', or 'W'.");
            }

            // Convert new coordinates back to degrees

            double newLat = RadianToDegree(newLatRad);
            // Results are neither wrapped nor clamped, so a move past a pole or across ±180°
            // longitude returns the raw value.
            double newLon = RadianToDegree(newLonRad);
            // Both keep 9 decimals, so repeated moves do not drift.
            latLonModel.lat = Math.Round(newLat, 9);
            latLonModel.lon = Math.Round(newLon, 9);
            return latLonModel;
        }


        /// <summary>
        /// Radian conversion scales both values by the same positive constant, so this matches a
        /// direct degree comparison: true only when nLatitude is strictly greater, false on
        /// equality or NaN.
        /// </summary>
        public static bool CalculateGreaterLat(double cLatitude, double nLatitude)
        {
            // Convert degrees to radians
            double cLatRad = DegreeToRadian(cLatitude);
            double nLatRad = DegreeToRadian(nLatitude);

            if (nLatRad > cLatRad)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same rule for longitudes with no wrap-around, so 179 counts as greater than -179.
        /// </summary>
        public static bool CalculateGreaterLon(double cLongitude, double nLongitude)
        {
            // Convert degrees to radians
            double cLonRad = DegreeToRadian(cLongitude);
            double nLonRad = DegreeToRadian(nLongitude);

            if (nLonRad > cLonRad)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cardinal directions only; city, email and apikey stay unset and the coordinates are not
        /// rounded.
        /// </summary>
        public static WeatherModel.LatLonModel CalculateNewCoordinatesSimple(double latitude, double longitude, int kilometers, string direction)
        {
            WeatherModel.LatLonModel latLonModel = new WeatherModel.LatLonModel();
            // Convert degrees to radians
            double latRad = DegreeToRadian(latitude);
            double lonRad = DegreeToRadian(longitude);

            // Convert kilometers to radians
            double kmRad = kilometers / 6371.0;

            double newLatRad = latRad;
            double newLonRad = lonRad;

            switch (direction.ToUpper())
            {
                case "N":
                    newLatRad = latRad + kmRad;
                    break;
                case "S":
                    newLatRad = latRad - kmRad;
                    break;
                case "E":
                    newLonRad = lonRad + kmRad / Math.Cos(latRad);
                    break;
                case "W":
                    newLonRad = lonRad - kmRad / Math.Cos(latRad);
                    break;
                default:
                    throw new ArgumentException("Invalid direction. Use 'N', 'S', 'E', or 'W'.");
            }

            // Convert new coordinates back to degrees
            double newLat = RadianToDegree(newLatRad);
            double newLon = RadianToDegree(newLonRad);
            latLonModel.lat = newLat;
            latLonModel.lon = newLon;
            return latLonModel;
        }

        private static double DegreeToRadian(double degree)
        {
            return degree * (Math.PI / 180.0);
        }

        private static double RadianToDegree(double radian)
        {
            return radian * (180.0 / Math.PI);
        }
    }
}
