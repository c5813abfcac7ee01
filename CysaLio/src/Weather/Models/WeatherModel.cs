namespace CysaLio.Weather.Models
{
    /// <summary>
    /// The weather services' answers, one nested class per service. Member names are the JSON
    /// keys; all are properties, since System.Text.Json reads properties only.
    /// </summary>
    public class WeatherModel
    {
        /// <summary>
        /// Open-Meteo geocoding search: results is null when nothing matches.
        /// </summary>
        public class OMGeoCodeModel
        {
            public class Master
            {
                /// <summary>
                /// Stays null, not empty, when the search finds nothing, so callers must check it
                /// before counting or indexing.
                /// </summary>
                public List<Result> results { get; set; }
            }

            public class Result
            {
                public int id { get; set; }
                public string name { get; set; }
                public string admin1 { get; set; }
                public string admin2 { get; set; }
                public string country { get; set; }
                public string country_code { get; set; }
                /// <summary>
                /// Decimal degrees: latitude runs from -90 to 90 and longitude from -180 to 180.
                /// </summary>
                public double latitude { get; set; }
                public double longitude { get; set; }
                public int population { get; set; }
            }
        }

        /// <summary>
        /// Open-Meteo forecast with daily values; json holds the raw answer.
        /// </summary>
        public class OMDailyForecastModel
        {
            public class Master
            {
                public double latitude { get; set; }
                public double longitude { get; set; }
                public string timezone { get; set; }
                public Daily daily { get; set; }
                public DailyUnits daily_units { get; set; }
                /// <summary>
                /// System.Text.Json fills this only from a key named json. With no such key it
                /// stays null unless it is assigned after deserializing.
                /// </summary>
                public string json { get; set; }
            }

            public class Daily
            {
                /// <summary>
                /// The Daily lists run in parallel: index i of every list belongs to the day in
                /// time[i]. A list whose key is absent from the answer stays null.
                /// </summary>
                public List<string> time { get; set; }
                /// <summary>
                /// WMO weather interpretation codes, as Open-Meteo reports them.
                /// </summary>
                public List<int> weather_code { get; set; }
                public List<double> temperature_2m_max { get; set; }
                public List<double> temperature_2m_min { get; set; }
                /// <summary>
                /// ISO 8601 date-times in the answer's timezone, kept as text. Nothing here parses
                /// them.
                /// </summary>
                public List<string> sunrise { get; set; }
                public List<string> sunset { get; set; }
                public List<double> uv_index_max { get; set; }
                public List<double> precipitation_sum { get; set; }
                /// <summary>
                /// This list is nullable because the answer can hold null for a day. A null in any
                /// non-nullable list, such as weather_code, makes deserialization throw a
                /// JsonException.
                /// </summary>
                public List<int?> precipitation_probability_max { get; set; }
                public List<double> wind_gusts_10m_max { get; set; }
                /// <summary>
                /// The direction the wind comes from, in degrees from 0 to 360.
                /// </summary>
                public List<int> wind_direction_10m_dominant { get; set; }
            }

            /// <summary>
            /// Unit text for the Daily lists of the same names, so values can be printed with their
            /// units.
            /// </summary>
            public class DailyUnits
            {
                public string temperature_2m_max { get; set; }
                public string temperature_2m_min { get; set; }
                public string uv_index_max { get; set; }
                public string precipitation_sum { get; set; }
                public string precipitation_probability_max { get; set; }
                public string wind_gusts_10m_max { get; set; }
            }
        }

        /// <summary>
        /// Open-Meteo forecast with the current values.
        /// </summary>
        public class OMCurrentWeatherModel
        {
            public class Master
            {
                public double latitude { get; set; }
                public double longitude { get; set; }
                public Current current { get; set; }
                public CurrentUnits current_units { get; set; }
            }

            public class Current
            {
                public string time { get; set; }
                public double temperature_2m { get; set; }
                /// <summary>
                /// Percent, from 0 to 100.
                /// </summary>
                public int relative_humidity_2m { get; set; }
                public double apparent_temperature { get; set; }
                public double precipitation { get; set; }
                public int weather_code { get; set; }
                /// <summary>
                /// Speeds, gusts and precipitation come in the units given by current_units, not in
                /// fixed ones.
                /// </summary>
                public double wind_speed_10m { get; set; }
                public int wind_direction_10m { get; set; }
                public double wind_gusts_10m { get; set; }
            }

            public class CurrentUnits
            {
                public string temperature_2m { get; set; }
                public string relative_humidity_2m { get; set; }
                public string precipitation { get; set; }
                public string wind_speed_10m { get; set; }
                public string wind_gusts_10m { get; set; }
            }
        }

        /// <summary>
        /// Open-Meteo forecast with hourly values; json holds the raw answer.
        /// </summary>
        public class OMHourlyForecastModel
        {
            public class Master
            {
                public Hourly hourly { get; set; }
                public string json { get; set; }
            }

            public class Hourly
            {
                /// <summary>
                /// These are parallel lists like Daily: index i of each is the hour in time[i].
                /// precipitation_probability is non-nullable here, so a null hour makes
                /// deserialization throw.
                /// </summary>
                public List<string> time { get; set; }
                public List<double> temperature_2m { get; set; }
                public List<int> relative_humidity_2m { get; set; }
                public List<int> precipitation_probability { get; set; }
                public List<double> precipitation { get; set; }
            }
        }

        /// <summary>
        /// Today's daily values and the current values together.
        /// </summary>
        public class CurrentCombined
        {
            public OMDailyForecastModel.Master today { get; set; }
            public OMCurrentWeatherModel.Master current { get; set; }
        }

        /// <summary>
        /// RainViewer's weather-maps.json: the tile host and the radar and satellite frames.
        /// </summary>
        public class Wx
        {
            public string version { get; set; }
            /// <summary>
            /// Unix time in seconds.
            /// </summary>
            public long generated { get; set; }
            /// <summary>
            /// Tile URLs are built by putting a frame's path after this host.
            /// </summary>
            public string host { get; set; }
            public Radar radar { get; set; }
            public Satellite satellite { get; set; }

            public class Radar
            {
                public List<Frame> past { get; set; }
                public List<Frame> nowcast { get; set; }
            }

            public class Satellite
            {
                public List<Frame> infrared { get; set; }
            }

            public class Frame
            {
                /// <summary>
                /// Unix time in seconds of the frame.
                /// </summary>
                public long time { get; set; }
                public string path { get; set; }
            }
        }

        /// <summary>
        /// rainbow.ai radar frames: each tile a base64 PNG, with its time.
        /// </summary>
        public class RainbowAiModel
        {
            /// <summary>
            /// tile[i] and time[i] describe the same frame. Both lists start empty, so frames can
            /// be added without creating the lists first.
            /// </summary>
            public List<string> tile { get; set; } = new List<string>();
            public List<int> time { get; set; } = new List<int>();
        }

        /// <summary>
        /// rainbow.ai's newest snapshot time.
        /// </summary>
        public class SnapShotModel
        {
            public int snapshot { get; set; }
        }

        public class LatLonModel
        {
            public double lat { get; set; }
            public double lon { get; set; }
            public string city { get; set; }
            public string email { get; set; }
            public string apikey { get; set; }
        }

        public class ReverseGeocodeReturnModel
        {
            public string Name { get; set; }
            public bool Error { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Nominatim reverse geocoding (format=geojson).
        /// </summary>
        public class ReverseResultGeoJsonModel
        {
            public class Root
            {
                public List<Feature> features { get; set; }
            }

            public class Feature
            {
                public Properties properties { get; set; }
            }

            public class Properties
            {
                public string name { get; set; }
                public Address address { get; set; }
            }

            public class Address
            {
                public string county { get; set; }
            }
        }

        /// <summary>
        /// BigDataCloud reverse geocoding.
        /// </summary>
        public class BigDataCloud
        {
            public class Root
            {
                public string city { get; set; }
                public string locality { get; set; }
                public string principalSubdivision { get; set; }
            }
        }
    }
}
