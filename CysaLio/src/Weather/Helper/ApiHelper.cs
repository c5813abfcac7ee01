/*
 * Wraps the outside web services the weather door uses into static async calls: forecast and
 * geocoding lookups, radar frame lists, radar image stitching, reverse geocoding, forecasts and
 * alerts from weather.gov, and IP lookups. Each method builds a request URL from its arguments,
 * sends it through the HttpClient the caller passes in, and deserializes the reply into a model.
 * Almost every method catches its own exceptions and returns a freshly constructed model or an
 * empty string instead of throwing, so callers must treat default-valued results as failure. The
 * forecast calls switch to imperial units only when the country code is exactly "US".
 */
using CysaLio.Weather.Models;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace CysaLio.Weather.Helper;

/// <summary>
/// Stateless apart from the HttpClient each caller supplies; the weather.gov methods briefly add a
/// User-Agent entry to that client and remove it again before returning.
/// </summary>
public static class ApiHelper
{
	/// <summary>
	/// Forward geocoding: looks up places matching a name and returns at most cnt results in the
	/// given language. On any failure or null reply, the empty model built first is returned.
	/// </summary>
	public static async Task<WeatherModel.OMGeoCodeModel.Master> OMGeoCode(HttpClient client, string name, int cnt, string language = "en")
    {
        var master = new WeatherModel.OMGeoCodeModel.Master();

        try
        {
            // Only the name is escaped; cnt is an int and language goes into the query as given.
            string geocodeApi = $"https://geocoding-api.open-meteo.com/v1/search?name={Uri.EscapeDataString(name)}&count={cnt}&language={language}&format=json";
            var response = await client.GetFromJsonAsync<WeatherModel.OMGeoCodeModel.Master>(geocodeApi);
            if (response != null)
            {
                master = response;
            }
        }
        catch (Exception ex)
        {
            // Exceptions of every kind are appended to ex.log in the working directory, so a
            // failed call leaves a trace there and the caller still gets a default model.
            File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
        }

		return master;
    }

	/// <summary>
	/// Fetches a multi-day daily forecast for the point and also keeps the raw reply text on the
	/// model. lat and lng are strings, so the caller controls their formatting; they are inserted
	/// into the URL unescaped.
	/// </summary>
	public static async Task<WeatherModel.OMDailyForecastModel.Master> OMDailyForecast(HttpClient client, string lat, string lng, string countryCode, int days = 7)
    {
        var master = new WeatherModel.OMDailyForecastModel.Master();

        try
        {
			string api;

			// Convert temperature to fahrenheit if set to US locale
			if (countryCode == "US")
			{
                api = $"https://api.open-meteo.com/v1/forecast?latitude={lat}&longitude={lng}&daily=weather_code,temperature_2m_max,temperature_2m_min,apparent_temperature_max,apparent_temperature_min,sunrise,sunset,daylight_duration,sunshine_duration,uv_index_max,uv_index_clear_sky_max,precipitation_sum,precipitation_hours,precipitation_probability_max,wind_speed_10m_max,wind_gusts_10m_max,wind_direction_10m_dominant&temperature_unit=fahrenheit&wind_speed_unit=mph&precipitation_unit=inch&timezone=auto&forecast_days={days}";
            }
            else
			{
                api = $"https://api.open-meteo.com/v1/forecast?latitude={lat}&longitude={lng}&daily=weather_code,temperature_2m_max,temperature_2m_min,apparent_temperature_max,apparent_temperature_min,sunrise,sunset,daylight_duration,sunshine_duration,uv_index_max,uv_index_clear_sky_max,precipitation_sum,precipitation_hours,precipitation_probability_max,wind_speed_10m_max,wind_gusts_10m_max,wind_direction_10m_dominant&timezone=auto&forecast_days={days}";
            }

            // EnsureSuccessStatusCode turns any non-2xx reply into an exception, which the catch
            // below logs, so only successful bodies reach the deserializer.
            var response = await client.GetAsync(api);
            response.EnsureSuccessStatusCode();

		    var hourlyResponseBody = await response.Content.ReadAsStringAsync();
		    // Parsed with Newtonsoft rather than the System.Text.Json helper used by the geocode
		    // call, so the model's attributes must suit Newtonsoft here.
		    var newResponse = JsonConvert.DeserializeObject<WeatherModel.OMDailyForecastModel.Master>(hourlyResponseBody);
            
            if (newResponse != null)
            {
                master = newResponse;
                // Keeping the exact body lets callers cache or re-parse the reply without another
                // request; it is set only when deserialization produced an object.
                master.json = hourlyResponseBody;
            }
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
        }

		return master;
    }

    /// <summary>
    /// Same request as OMDailyForecast but returns only the body text, with no parsing. Returns an
    /// empty string on failure, so callers can test with string.IsNullOrEmpty.
    /// </summary>
    public static async Task<string> OMDailyForecastJson(HttpClient client, string lat, string lng, string countryCode, int days = 7)
    {
        string json = string.Empty;

        try
        {
			string api;

			// Convert temperature to fahrenheit if set to US locale
			if (countryCode == "US")
			{
                api = $"https://api.open-meteo.com/v1/forecast?latitude={lat}&longitude={lng}&daily=weather_code,temperature_2m_max,temperature_2m_min,apparent_temperature_max,apparent_temperature_min,sunrise,sunset,daylight_duration,sunshine_duration,uv_index_max,uv_index_clear_sky_max,precipitation_sum,precipitation_hours,precipitation_probability_max,wind_speed_10m_max,wind_gusts_10m_max,wind_direction_10m_dominant&temperature_unit=fahrenheit&wind_speed_unit=mph&precipitation_unit=inch&timezone=auto&forecast_days={days}";
            }
            else
			{
                api = $"https://api.open-meteo.com/v1/forecast?latitude={lat}&longitude={lng}&daily=weather_code,temperature_2m_max,temperature_2m_min,apparent_temperature_max,apparent_temperature_min,sunrise,sunset,daylight_duration,sunshine_duration,uv_index_max,uv_index_clear_sky_max,precipitation_sum,precipitation_hours,precipitation_probability_max,wind_speed_10m_max,wind_gusts_10m_max,wind_direction_10m_dominant&timezone=auto&forecast_days={days}";
            }

            var response = await client.GetAsync(api);
            response.EnsureSuccessStatusCode();

		    json = await response.Content.ReadAsStringAsync();
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
        }

		return json;
    }

    /// <summary>
    /// Fetches current conditions for the point. Unlike the daily and hourly calls, the raw body is
    /// not stored on the returned model.
    /// </summary>
    public static async Task<WeatherModel.OMCurrentWeatherModel.Master> OMCurrentWeather(HttpClient client, string lat, string lng, string countryCode)
    {
        var master = new WeatherModel.OMCurrentWeatherModel.Master();

        try
        {
			string inputUrl;
			
            // Convert temperature to fahrenheit if set to US locale
			if (countryCode == "US")
			{
                inputUrl = $"https://api.open-meteo.com/v1/forecast?latitude={lat}&longitude={lng}&current=temperature_2m,relative_humidity_2m,apparent_temperature,is_day,precipitation,rain,showers,snowfall,weather_code,cloud_cover,pressure_msl,surface_pressure,wind_speed_10m,wind_direction_10m,wind_gusts_10m&temperature_unit=fahrenheit&wind_speed_unit=mph&precipitation_unit=inch&timezone=auto";
            }
            else
			{
                inputUrl = $"https://api.open-meteo.com/v1/forecast?latitude={lat}&longitude={lng}&current=temperature_2m,relative_humidity_2m,apparent_temperature,is_day,precipitation,rain,showers,snowfall,weather_code,cloud_cover,pressure_msl,surface_pressure,wind_speed_10m,wind_direction_10m,wind_gusts_10m&timezone=auto";
            }

            HttpResponseMessage response = await client.GetAsync(inputUrl);
            response.EnsureSuccessStatusCode();

            var hourlyResponseBody = await response.Content.ReadAsStringAsync();
            var newResponse = JsonConvert.DeserializeObject<WeatherModel.OMCurrentWeatherModel.Master>(hourlyResponseBody);
            
            if (newResponse != null)
            {
                master = newResponse;
            }
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
        }

		return master;
    }

    /// <summary>
    /// Fetches the hourly series for temperature, humidity, precipitation probability and amount.
    /// The service's default forecast length applies because no day count is sent.
    /// </summary>
    public static async Task<WeatherModel.OMHourlyForecastModel.Master> OMHourlyForecast(HttpClient client, string lat, string lng, string countryCode)
    {
        var master = new WeatherModel.OMHourlyForecastModel.Master();

        try
        {
			string api;

			// Convert temperature to fahrenheit if set to US locale
			if (countryCode == "US")
			{
                api = $"https://api.open-meteo.com/v1/forecast?latitude={lat}&longitude={lng}&hourly=temperature_2m,relative_humidity_2m,precipitation_probability,precipitation&temperature_unit=fahrenheit&wind_speed_unit=mph&precipitation_unit=inch&timezone=auto";
            }
            else {
                api = $"https://api.open-meteo.com/v1/forecast?latitude={lat}&longitude={lng}&hourly=temperature_2m,relative_humidity_2m,precipitation_probability,precipitation&timezone=auto";
            }

            HttpResponseMessage response = await client.GetAsync(api);
            response.EnsureSuccessStatusCode();

            var hourlyResponseBody = await response.Content.ReadAsStringAsync();
            var newResponse = JsonConvert.DeserializeObject<WeatherModel.OMHourlyForecastModel.Master>(hourlyResponseBody);
            
            if (newResponse != null)
            {
                master = newResponse;
                // Stores the raw body for callers, as in the daily forecast.
                master.json = hourlyResponseBody;
            }
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
        }

		return master;
    }

    /// <summary>
    /// Makes two sequential requests, today's daily summary and then current conditions, and
    /// combines them into one model. If the first request throws, the second is never sent and both
    /// parts stay at their defaults. If only the second fails, today is already filled, so a partly
    /// populated result is possible.
    /// </summary>
    public static async Task<WeatherModel.CurrentCombined> OMCurrentCombined(HttpClient client, string lat, string lng, string countryCode, int days = 1)
    {
        var master = new WeatherModel.CurrentCombined();

        try
        {
            string inputUrl;

		    // Convert temperature to fahrenheit if set to US locale
			if (countryCode == "US")
			{
                inputUrl = $"https://api.open-meteo.com/v1/forecast?latitude={lat}&longitude={lng}&daily=weather_code,temperature_2m_max,temperature_2m_min,apparent_temperature_max,apparent_temperature_min,sunrise,sunset,daylight_duration,sunshine_duration,uv_index_max,uv_index_clear_sky_max,precipitation_sum,precipitation_hours,precipitation_probability_max,wind_speed_10m_max,wind_gusts_10m_max,wind_direction_10m_dominant&temperature_unit=fahrenheit&wind_speed_unit=mph&precipitation_unit=inch&timezone=auto&forecast_days={days}";
            }
            else
		    {
                inputUrl = $"https://api.open-meteo.com/v1/forecast?latitude={lat}&longitude={lng}&daily=weather_code,temperature_2m_max,temperature_2m_min,apparent_temperature_max,apparent_temperature_min,sunrise,sunset,daylight_duration,sunshine_duration,uv_index_max,uv_index_clear_sky_max,precipitation_sum,precipitation_hours,precipitation_probability_max,wind_speed_10m_max,wind_gusts_10m_max,wind_direction_10m_dominant&timezone=auto&forecast_days={days}";
            }

            HttpResponseMessage response = await client.GetAsync(inputUrl);
            response.EnsureSuccessStatusCode();

            var responseBody = await response.Content.ReadAsStringAsync();
            var dailyForecast = JsonConvert.DeserializeObject<WeatherModel.OMDailyForecastModel.Master>(responseBody);
            
            if (dailyForecast != null)
            {
                master.today = dailyForecast;
            }

            // Convert temperature to fahrenheit if set to US locale
			if (countryCode == "US")
			{
                // inputUrl is reused for the second request; the unit switch is repeated because
                // each URL carries its own unit parameters.
                inputUrl = $"https://api.open-meteo.com/v1/forecast?latitude={lat}&longitude={lng}&current=temperature_2m,relative_humidity_2m,apparent_temperature,is_day,precipitation,rain,showers,snowfall,weather_code,cloud_cover,pressure_msl,surface_pressure,wind_speed_10m,wind_direction_10m,wind_gusts_10m&temperature_unit=fahrenheit&wind_speed_unit=mph&precipitation_unit=inch&timezone=auto";
            }
            else
			{
                inputUrl = $"https://api.open-meteo.com/v1/forecast?latitude={lat}&longitude={lng}&current=temperature_2m,relative_humidity_2m,apparent_temperature,is_day,precipitation,rain,showers,snowfall,weather_code,cloud_cover,pressure_msl,surface_pressure,wind_speed_10m,wind_direction_10m,wind_gusts_10m&timezone=auto";
            }

            HttpResponseMessage currentResponse = await client.GetAsync(inputUrl);
            currentResponse.EnsureSuccessStatusCode();

            var hourlyResponseBody = await currentResponse.Content.ReadAsStringAsync();
            var newCurrentResponse = JsonConvert.DeserializeObject<WeatherModel.OMCurrentWeatherModel.Master>(hourlyResponseBody);
            
            if (newCurrentResponse != null)
            {
                master.current = newCurrentResponse;
            }
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
        }

        return master;
    }

	/// <summary>
	/// Downloads the radar index listing the available frame times and tile paths. It needs no key,
	/// and the empty model is returned on failure.
	/// </summary>
	public static async Task<WeatherModel.Wx> GetRadarJson(HttpClient client)
    {
        var master = new WeatherModel.Wx();

        try
        {
            string tileApi = "https://api.rainviewer.com/public/weather-maps.json";
            var response = await client.GetFromJsonAsync<WeatherModel.Wx>(tileApi);
            if (response != null)
            {
                master = response;
            }
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
        }

		return master;
    }

    /// <summary>
    /// Builds up to eight stitched radar images for a point, each stored as Base64 in master.tile
    /// with its timestamp at the same index in master.time. Problems are printed to the door screen
    /// rather than logged, and the method returns the empty model if the snapshot request fails.
    /// </summary>
    public static async Task<WeatherModel.RainbowAiModel> GetRainbowAiRadar(HttpClient client, string apiKey, double latitude, double longitude, int zoom, bool debugMode, bool ansi)
    {
        var master = new WeatherModel.RainbowAiModel();
        var snapShotModel = new WeatherModel.SnapShotModel();

        // Zoom levels above 7 are requested as 7 while the original level is passed on separately.
        // Example: zoom 9 fetches level-7 tiles with 9 given as the simulated level; zoom 5 uses 5
        // for both.
        int simulatedZoomLevel = zoom;
        if (zoom > 7) {
            simulatedZoomLevel = zoom;
            zoom = 7;
        }

        RainbowTileStitcher.LatLonToTileXY(latitude, longitude, simulatedZoomLevel);
        try
        {
            // The snapshot call returns the reference time that all frame timestamps are offset
            // from; the key travels as a query parameter.
            var snapApi = "https://api.rainbow.ai/tiles/v1/snapshot?token=" + apiKey;
            var snapResponse = await client.GetFromJsonAsync<WeatherModel.SnapShotModel>(snapApi);
            snapShotModel = snapResponse;
        }
        catch (Exception ex)
        {
            // The cursor is moved to a fixed screen position before printing, so the message
            // appears in the same place whatever was drawn before.
            Door.GotoXY(1, 2);
            Door.TextColor(Door.LightRed);
            Door.WriteLn("Failed to calculate tile X/Y.");
            Door.WriteLn($"{ex.Message}");
            Door.TextColor(Door.White);
            Door.WriteLn("Check to make sure your rainbow.ai API Key is correct in lwsdoor.ini.");
            return master;
        }

        // Frames start 5400 before the snapshot value. The step is 1200 after frames 0 and 1 and
        // 600 after the rest, giving snapshot−5400, −4200, −3000, −2400, −1800, −1200, −600 and
        // finally the snapshot value itself.
        Int32 timeStamp = snapShotModel.snapshot - 5400;
        for (var i = 0; i < 8; i++)
        {
            try
            {
                var stitchedImageBytes = await RainbowTileStitcher.GetStitchedImageAsync(client, zoom, latitude, longitude, apiKey, timeStamp, 0, i, simulatedZoomLevel, debugMode, ansi);
                // Frames that return null or no bytes are skipped without adding a time, so tile
                // and time stay the same length and line up index by index.
                if (stitchedImageBytes != null && stitchedImageBytes.Length > 0)
                {
                    master.tile.Add(Convert.ToBase64String(stitchedImageBytes));
                    master.time.Add(timeStamp);
                }
            }
            catch (Exception ex)
            {
                // A failed frame is reported on screen and the loop goes on, so the result may
                // have fewer than eight frames.
                Door.TextColor(Door.LightRed);
                Door.GotoXY(1, 8);
                Door.Write($"Failed for image: {i}, time: {timeStamp}: {ex.Message}");
            }

            // The timestamp advances even after a failure, so later frames keep their planned
            // times.
            if (i < 2)
            {
                timeStamp += 1200;
            }
            else {
                timeStamp += 600;
            }
        }

        return master;
    }

	/// <summary>
	/// Reverse geocodes a point to a town name. It falls back from the first feature's name to its
	/// county, and gives an empty name if neither exists or the request fails.
	/// </summary>
	public static async Task<WeatherModel.ReverseGeocodeReturnModel> ReverseGeoCode(HttpClient client, WeatherModel.LatLonModel model)
    {
        var returnModel = new WeatherModel.ReverseGeocodeReturnModel();

		var town = string.Empty;
        
        try
        {
            // Formatting with the invariant culture keeps any numeric lat and lon values written
            // with a period as decimal separator, whatever the machine's culture.
            var api = string.Create(System.Globalization.CultureInfo.InvariantCulture, $"https://nominatim.openstreetmap.org/reverse?format=geojson&email={model.email}&layer=address&zoom=11&lat={model.lat}&lon={model.lon}");
            var response = await client.GetFromJsonAsync<WeatherModel.ReverseResultGeoJsonModel.Root>(api);
            if (response != null)
		    {
                // Only the first feature is read; an empty feature list leaves town empty and
                // Error false.
                if ((response?.features != null) && (response?.features.Count > 0))
				{
                    if (response?.features[0].properties.name != null)
                    {
					    town = response?.features[0].properties.name;
				    }
				    else
				    {
					    if (response?.features[0].properties.address.county != null)
					    {
						    town = response?.features[0].properties.address.county;
					    }
				    }
			    }
		    }
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
            returnModel.Error = true;
            returnModel.Message = ex.Message;
        }

		// Name is set on both paths, so after an exception it is empty and Error and Message
		// describe the failure.
		returnModel.Name = town;
        
        return returnModel;
    }

	/// <summary>
	/// Reverse geocodes through a second provider that needs an API key. It prefers the city,
	/// cleans it up, and falls back to the state-level subdivision when no city is returned.
	/// </summary>
	public static async Task<WeatherModel.ReverseGeocodeReturnModel> ReverseGeoCodeBigData(HttpClient client, WeatherModel.LatLonModel model)
    {
        var returnModel = new WeatherModel.ReverseGeocodeReturnModel();

		var town = string.Empty;
        
        try
        {
            var api = string.Create(System.Globalization.CultureInfo.InvariantCulture, $"https://api-bdc.net/data/reverse-geocode?latitude={model.lat}&longitude={model.lon}&localityLanguage=en&key={model.apikey}");
            var response = await client.GetFromJsonAsync<WeatherModel.BigDataCloud.Root>(api);
            
            if (response != null)
		    {
                if (response.city != null) {
                    town = response.city;
                    // Removes the "Township of" prefix text so township results read as plain town
                    // names.
                    town = StringUtils.RemoveSubstring(town, "Township of");

                    // A fixed override: a city of "Jay" in Oklahoma is reported as "Grove". It
                    // runs before the comparison below, so the replaced name is what gets
                    // compared.
                    if (town.Equals("Jay", StringComparison.InvariantCultureIgnoreCase) && response.principalSubdivision != null && response.principalSubdivision.Equals("Oklahoma", StringComparison.InvariantCultureIgnoreCase))
                    {
                        town = "Grove";
                    }
                    // When the found city equals the city already on the model, the finer-grained
                    // locality is used instead if present. Example: model.city "Tulsa" with city
                    // "Tulsa" and locality "Brookside" yields "Brookside".
                    if (town.Equals(model.city, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (response.locality != null)
                        {
                            town = response.locality;
                        }
                    }
                }
                else {
                    // Without a city, the subdivision name is used; if that is null too, town
                    // stays empty.
                    if (response.principalSubdivision != null) {
                        town = response.principalSubdivision;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
            returnModel.Error = true;
            returnModel.Message = ex.Message;
        }

		returnModel.Name = town;

        return returnModel;
    }

	/// <summary>
	/// Two-step weather.gov lookup: the points endpoint for lat,lng returns a forecast URL in
	/// properties.forecast, and that URL is fetched and parsed. Failures are not logged here, and
	/// the caller receives the initial empty root.
	/// </summary>
	public static async Task<NWS_ForecastModel.Root> NWSPointsForecast(HttpClient client, string lat, string lng, string email, string domainName)
    {
		var master = new NWS_ForecastModel.Root();
		
        ProductInfoHeaderValue? headerValue = null;

        try
        {
            var domainNameHeader = GetDomainName(domainName);
            // weather.gov asks for a User-Agent identifying the caller; the parenthesized text
            // becomes a product comment holding the site domain and contact email.
            headerValue = new System.Net.Http.Headers.ProductInfoHeaderValue($"({domainNameHeader}, {email})");
            client.DefaultRequestHeaders.UserAgent.Add(headerValue);

            // Coordinates are joined exactly as passed, so the caller decides their precision and
            // format.
            var tileApi = "https://api.weather.gov/points/" + lat + "," + lng;
            HttpResponseMessage response = await client.GetAsync(tileApi);
            response.EnsureSuccessStatusCode();

            string responseBody = await response.Content.ReadAsStringAsync();
            NWS_PointsModel.Root weatherRoot = JsonConvert.DeserializeObject<NWS_PointsModel.Root>(responseBody);
            if (weatherRoot != null)
            {
                tileApi = weatherRoot.properties.forecast;
                HttpResponseMessage radarResponse = await client.GetAsync(tileApi);
                radarResponse.EnsureSuccessStatusCode();

                var radarResponseBody = await radarResponse.Content.ReadAsStringAsync();
                master = JsonConvert.DeserializeObject<NWS_ForecastModel.Root>(radarResponseBody);
            }
        }
        catch (Exception ex)
        {
        }

		// The header is removed only if it was added, so the caller's client does not keep adding
		// a new entry on every call.
		if (headerValue != null)
		{     
            client.DefaultRequestHeaders.UserAgent.Remove(headerValue!);
        }

		return master;
    }

    /// <summary>
    /// Gets active, actual alerts for the point, up to limit entries, using its own short-lived
    /// client with a 10-second timeout. That client is disposed when the method returns.
    /// </summary>
    public static async Task<NWS_ActiveAlertsModel.Root> NWSActiveAlerts(string lat, string lng, int limit, string email, string domainName)
    {
		var master = new NWS_ActiveAlertsModel.Root();
		using var client = new HttpClient() { Timeout = TimeSpan.FromSeconds(10)};
		
        ProductInfoHeaderValue? headerValue = null;

        try
        {
            var domainNameHeader = GetDomainName(domainName);
            headerValue = new System.Net.Http.Headers.ProductInfoHeaderValue($"({domainNameHeader}, {email})");
            client.DefaultRequestHeaders.UserAgent.Add(headerValue);

            var alertApi = "https://api.weather.gov/alerts/active?status=actual&point=" + lat + "," + lng + "&limit=" + limit;
		    HttpResponseMessage alertResponse = await client.GetAsync(alertApi);
            alertResponse.EnsureSuccessStatusCode();

            string alertResponseBody = await alertResponse.Content.ReadAsStringAsync();
		    master = JsonConvert.DeserializeObject<NWS_ActiveAlertsModel.Root>(alertResponseBody);
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
        }
        
		if (headerValue != null)
		{     
            client.DefaultRequestHeaders.UserAgent.Remove(headerValue!);
        }
		
		return master;
    }

    /// <summary>
    /// Same alert query as the overload above, but sent through the caller's client, with the
    /// User-Agent entry added for the call and removed afterwards.
    /// </summary>
    public static async Task<NWS_ActiveAlertsModel.Root> NWSActiveAlerts(HttpClient client, string lat, string lng, int limit, string email, string domainName)
    {
		var master = new NWS_ActiveAlertsModel.Root();
		
        ProductInfoHeaderValue? headerValue = null;

        try
        {
            var domainNameHeader = GetDomainName(domainName);
            headerValue = new System.Net.Http.Headers.ProductInfoHeaderValue($"({domainNameHeader}, {email})");
            client.DefaultRequestHeaders.UserAgent.Add(headerValue);

            var alertApi = "https://api.weather.gov/alerts/active?status=actual&point=" + lat + "," + lng + "&limit=" + limit;
		    HttpResponseMessage alertResponse = await client.GetAsync(alertApi);
            alertResponse.EnsureSuccessStatusCode();

            string alertResponseBody = await alertResponse.Content.ReadAsStringAsync();
		    master = JsonConvert.DeserializeObject<NWS_ActiveAlertsModel.Root>(alertResponseBody);
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
        }
        
		if (headerValue != null)
		{     
            client.DefaultRequestHeaders.UserAgent.Remove(headerValue!);
        }
		
		return master;
    }

	/// <summary>
	/// Looks up location data for an IP address. The fields parameter limits the reply to the
	/// listed properties, and on an exception error and message are set on an otherwise empty
	/// model.
	/// </summary>
	public static async Task<IpModel> IpToLatLon(HttpClient client, string ip)
    {
        var returnModel = new IpModel();

        try
        {
            var api = "http://ip-api.com/json/" + ip + "?fields=status,message,country,countryCode,region,regionName,city,zip,lat,lon,timezone,isp,org,as,reverse,query";
            var response = await client.GetFromJsonAsync<IpModel>(api);
            if (response != null)
            {
                returnModel = response;
            }
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
            returnModel.error = true;
            returnModel.message = ex.Message;
        }

        return returnModel;
    }

	/// <summary>
	/// Looks up an IP through a token-based service. A reply without a loc value is treated as a
	/// failure: only the IP is copied, and status and message are set to "fail" and "private
	/// range".
	/// </summary>
	public static async Task<IpInfoModel> IpInfoToLatLon(HttpClient client, string ip, string token)
    {
        var returnModel = new IpInfoModel();

        try
        {
            var api = "https://ipinfo.io/" + ip + "?token=" + token;
            var response = await client.GetFromJsonAsync<IpInfoModel>(api);
            if (response != null)
            {
                if (string.IsNullOrEmpty(response.loc))
                {
                    returnModel.error = true;
                    returnModel.status = "fail";
                    returnModel.message = "private range";
                    returnModel.ip = response.ip;
                }
                else
                {
                    returnModel.error = false;
                    // A reply with a location is returned as the service's own object.
                    returnModel = response; 
                }
            }
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex.ToString() + Environment.NewLine);
            // Any exception, including a bad request status thrown by GetFromJsonAsync, is
            // reported as "invalid ip".
            returnModel.error = true;
            returnModel.status = "fail";
            returnModel.message = "invalid ip";
        }

        return returnModel;
    }

    #region Helpers

    /// <summary>
    /// Keeps the last two dot-separated labels of a host name. Example: "a.b.c" gives "b.c"; a name
    /// without a dot, or an empty string, is returned unchanged.
    /// </summary>
    public static string GetDomainName(string host)
    {
        var parts = host.Split('.');

        if (parts.Length >= 2)
        {
            return parts[parts.Length - 2] + "." + parts[parts.Length - 1];
        }

        return host;
    }

    #endregion
}
