namespace CysaLio.Weather.Models
{
    /// <summary>
    /// api.weather.gov points: properties.forecast is the address of the point's forecast.
    /// </summary>
    public class NWS_PointsModel
    {
        public class Root
        {
            public Properties properties { get; set; }
        }

        public class Properties
        {
            public string forecast { get; set; }
        }
    }

    /// <summary>
    /// api.weather.gov gridpoint forecast: the periods (Today, Tonight, ...) with their texts.
    /// </summary>
    public class NWS_ForecastModel
    {
        public class Root
        {
            public Properties properties { get; set; }
        }

        public class Properties
        {
            public DateTime generatedAt { get; set; }
            public List<Period> periods { get; set; }
        }

        public class Period
        {
            public string name { get; set; }
            public string detailedForecast { get; set; }
        }
    }

    /// <summary>
    /// api.weather.gov active alerts for a point.
    /// </summary>
    public class NWS_ActiveAlertsModel
    {
        public class Root
        {
            public List<Feature> features { get; set; }
            public DateTime updated { get; set; }
        }

        public class Feature
        {
            public Properties properties { get; set; }
        }

        public class Properties
        {
            public string headline { get; set; }
            public string description { get; set; }
        }
    }

    /// <summary>
    /// ip-api.com location of an IP address; error is set locally when the request fails.
    /// </summary>
    public class IpModel
    {
        public string status { get; set; }
        public string message { get; set; }
        public string country { get; set; }
        public string countryCode { get; set; }
        public string regionName { get; set; }
        public string city { get; set; }
        public double lat { get; set; }
        public double lon { get; set; }
        public bool error { get; set; }
    }

    /// <summary>
    /// ipinfo.io location of an IP address (loc is "lat,lon"); status, message and error are set
    /// locally.
    /// </summary>
    public class IpInfoModel
    {
        public string ip { get; set; }
        public string city { get; set; }
        public string region { get; set; }
        public string country { get; set; }
        public string loc { get; set; }
        public string status { get; set; }
        public string message { get; set; }
        public bool error { get; set; }
    }
}
