using CysaLio.Weather.Models;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace CysaLio.Weather.Helper;

/// <summary>
/// Shows radar, satellite and map images on the caller's screen: as ANSI blocks (ImageProcessing.LoadImage)
/// or as sixel (ImageProcessing's sixel conversion). Radar frames are shown one after the other
/// with the pause between them, labelled with the place, then the caller presses a key. An
/// unregistered copy shows the newest frame only: live (animated) radar is for registered copies.
/// A beta copy whose data is newer than expireDate stops, as the door's other screens do.
/// </summary>
public static class RadarHelper
{
    private const string SixelMapsFile = "sixelmaps.txt";

    // Base maps already fetched, by address, kept when limitBaseMap asks to spare the map service.
    private static readonly Dictionary<string, byte[]> BaseMaps = new();

    /// <summary>
    /// ANSI radar from the rainbow.ai frames that ApiHelper.GetRainbowAiRadar stitched at zoom
    /// imageZoom. The ANSI radar has no base map: useBaseMap and limitBaseMap concern the sixel radar.
    /// </summary>
    public static async Task<bool> ConvertRainbowAiRadar(HttpClient client, WeatherModel.RainbowAiModel radar, int mapZoom, double latitude, double longitude, string city, int imageZoom, string desc,
        bool useBaseMap, bool limitBaseMap, string email, bool isBeta, string expireDate, string reverseGeocodingApi, string bigDataCloudApiKey, bool isRegistered, bool slowConnection, int radarPauseTime)
    {
        if (radar.tile.Count == 0 || Expired(isBeta, expireDate, radar.time[0]))
        {
            return false;
        }
        var frames = Frames(radar.tile, isRegistered, slowConnection).Select(Convert.FromBase64String).ToList();
        var times = Frames(radar.time.Select(t => (long)t).ToList(), isRegistered, slowConnection);
        // The stitched frames are shown whole; their zoom is imageZoom.
        return await ShowAnsi(client, frames, times, imageZoom, 1, latitude, longitude, city, desc, email, reverseGeocodingApi, bigDataCloudApiKey, isRegistered, radarPauseTime);
    }

    /// <summary>
    /// ANSI radar from RainViewer's past radar frames: each frame's image of the place at map zoom
    /// mapZoom, enlarged imageZoom times.
    /// </summary>
    public static async Task<bool> ConvertRadar(HttpClient client, WeatherModel.Wx wx, int mapZoom, double latitude, double longitude, string city, int imageZoom, string desc,
        bool useBaseMap, bool limitBaseMap, string email, bool isBeta, string expireDate, string reverseGeocodingApi, string bigDataCloudApiKey, bool isRegistered, bool slowConnection, int radarPauseTime)
        => await ConvertRainViewer(client, wx, wx.radar?.past, 2, mapZoom, latitude, longitude, city, imageZoom, desc, email, isBeta, expireDate, reverseGeocodingApi, bigDataCloudApiKey, isRegistered, slowConnection, radarPauseTime);

    /// <summary>
    /// ConvertRadar for RainViewer's infrared satellite frames.
    /// </summary>
    public static async Task<bool> ConvertInfrared(HttpClient client, WeatherModel.Wx wx, int mapZoom, double latitude, double longitude, string city, int imageZoom, string desc,
        bool useBaseMap, bool limitBaseMap, string email, bool isBeta, string expireDate, string reverseGeocodingApi, string bigDataCloudApiKey, bool isRegistered, bool slowConnection, int radarPauseTime)
        => await ConvertRainViewer(client, wx, wx.satellite?.infrared, 0, mapZoom, latitude, longitude, city, imageZoom, desc, email, isBeta, expireDate, reverseGeocodingApi, bigDataCloudApiKey, isRegistered, slowConnection, radarPauseTime);

    /// <summary>
    /// Sixel radar from the rainbow.ai frames (stitched with their centre dot and label). With
    /// useBaseMap the frames lie over a Geoapify map of the place at mapZoom.
    /// </summary>
    public static async Task<bool> ConvertRainbowAiSixelRadar(HttpClient client, WeatherModel.RainbowAiModel radar, int mapZoom, double latitude, double longitude, int imageZoom, string desc,
        bool useBaseMap, bool limitBaseMap, string email, bool isBeta, string expireDate, string geoApifyApiKey, bool isRegistered, bool slowConnection, int radarPauseTime, bool frameSixelRadar, int frameBackground, int frameForeground)
    {
        if (radar.tile.Count == 0 || Expired(isBeta, expireDate, radar.time[0]))
        {
            return false;
        }
        using var baseMap = await BaseMap(client, useBaseMap, limitBaseMap, geoApifyApiKey, latitude, longitude, mapZoom, 455, 270);
        var sixels = new List<string>();
        foreach (string tile in Frames(radar.tile, isRegistered, slowConnection))
        {
            using var frame = Image.Load<Rgba32>(Convert.FromBase64String(tile));
            using var picture = baseMap.Clone(ctx => ctx.DrawImage(frame, new Point(0, 0), 1f));
            sixels.Add(ImageProcessing.ConvertToSixelNewer(picture, 1.0));
        }
        var times = Frames(radar.time.Select(t => (long)t).ToList(), isRegistered, slowConnection);
        return ShowSixel(sixels, times, desc, isRegistered, radarPauseTime, frameSixelRadar, frameBackground, frameForeground);
    }

    /// <summary>
    /// Sixel radar from RainViewer's past radar frames, over the base map (or black).
    /// </summary>
    public static async Task<bool> ConvertSixelRadar(HttpClient client, WeatherModel.Wx wx, int mapZoom, double latitude, double longitude, string city, int imageZoom, string desc,
        bool useBaseMap, bool limitBaseMap, string email, bool isBeta, string expireDate, string geoApifyApiKey, bool isRegistered, bool slowConnection, int radarPauseTime, bool frameSixelRadar, int frameBackground, int frameForeground)
        => await ConvertSixelRainViewer(client, wx, wx.radar?.past, 2, mapZoom, latitude, longitude, imageZoom, $"{desc}: {city}", useBaseMap, limitBaseMap, isBeta, expireDate, geoApifyApiKey, isRegistered, slowConnection, radarPauseTime, frameSixelRadar, frameBackground, frameForeground);

    /// <summary>
    /// ConvertSixelRadar for RainViewer's infrared satellite frames.
    /// </summary>
    public static async Task<bool> ConvertSixelInfrared(HttpClient client, WeatherModel.Wx wx, int mapZoom, double latitude, double longitude, int imageZoom, string desc,
        bool useBaseMap, bool limitBaseMap, string email, bool isBeta, string expireDate, string geoApifyApiKey, bool isRegistered, bool slowConnection, int radarPauseTime, bool frameSixelRadar, int frameBackground, int frameForeground)
        => await ConvertSixelRainViewer(client, wx, wx.satellite?.infrared, 0, mapZoom, latitude, longitude, imageZoom, desc, useBaseMap, limitBaseMap, isBeta, expireDate, geoApifyApiKey, isRegistered, slowConnection, radarPauseTime, frameSixelRadar, frameBackground, frameForeground);

    /// <summary>
    /// Shows the map that sixelmaps.txt (beside the program) names for the key, as sixel. False when
    /// the key has no address or the image cannot be had.
    /// </summary>
    public static async Task<bool> ConvertSixelMap(HttpClient client, string key)
    {
        string path = StringUtils.PathCombine(ProcessUtils.StartupPath, SixelMapsFile);
        string? address = File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0 && l[0] != ';')
                .Select(l => l.Split(' ', 2, StringSplitOptions.TrimEntries)).FirstOrDefault(p => p.Length == 2 && p[0] == key)?[1]
            : null;
        if (string.IsNullOrEmpty(address))
        {
            return false;
        }
        try
        {
            using var image = Image.Load<Rgba32>(await client.GetByteArrayAsync(address));
            string sixel = ImageProcessing.ConvertToSixelNewer(image, 1.0);
            if (sixel.Length == 0)
            {
                return false;
            }
            Door.GotoXY(1, 2);
            Door.WriteSixel(sixel);
            return true;
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex + Environment.NewLine);
            return false;
        }
    }

    /// <summary>
    /// The address of RainViewer's image of the place: host + frame path / size / zoom / lat / lon / colour scheme / options.
    /// </summary>
    private static string RainViewerImage(WeatherModel.Wx wx, WeatherModel.Wx.Frame frame, int zoom, double latitude, double longitude, int colorScheme)
        => FormattableString.Invariant($"{wx.host}{frame.path}/512/{zoom}/{latitude:0.####}/{longitude:0.####}/{colorScheme}/1_1.png");

    private static async Task<bool> ConvertRainViewer(HttpClient client, WeatherModel.Wx wx, List<WeatherModel.Wx.Frame>? frames, int colorScheme, int mapZoom, double latitude, double longitude, string city, int imageZoom, string desc,
        string email, bool isBeta, string expireDate, string reverseGeocodingApi, string bigDataCloudApiKey, bool isRegistered, bool slowConnection, int radarPauseTime)
    {
        if (frames == null || frames.Count == 0 || Expired(isBeta, expireDate, frames[0].time))
        {
            return false;
        }
        var images = new List<byte[]>();
        var times = new List<long>();
        foreach (var frame in Frames(frames, isRegistered, slowConnection))
        {
            try
            {
                images.Add(await client.GetByteArrayAsync(RainViewerImage(wx, frame, mapZoom, latitude, longitude, colorScheme)));
                times.Add(frame.time);
            }
            catch (Exception ex)
            {
                File.AppendAllText("ex.log", ex + Environment.NewLine);
            }
        }
        return images.Count > 0 && await ShowAnsi(client, images, times, mapZoom, imageZoom, latitude, longitude, city, desc, email, reverseGeocodingApi, bigDataCloudApiKey, isRegistered, radarPauseTime);
    }

    private static async Task<bool> ConvertSixelRainViewer(HttpClient client, WeatherModel.Wx wx, List<WeatherModel.Wx.Frame>? frames, int colorScheme, int mapZoom, double latitude, double longitude, int imageZoom, string desc,
        bool useBaseMap, bool limitBaseMap, bool isBeta, string expireDate, string geoApifyApiKey, bool isRegistered, bool slowConnection, int radarPauseTime, bool frameSixelRadar, int frameBackground, int frameForeground)
    {
        if (frames == null || frames.Count == 0 || Expired(isBeta, expireDate, frames[0].time))
        {
            return false;
        }
        using var baseMap = await BaseMap(client, useBaseMap, limitBaseMap, geoApifyApiKey, latitude, longitude, mapZoom, 512, 300);
        var sixels = new List<string>();
        var times = new List<long>();
        foreach (var frame in Frames(frames, isRegistered, slowConnection))
        {
            string sixel = await ImageProcessing.ConvertSixelImage(client, RainViewerImage(wx, frame, imageZoom, latitude, longitude, colorScheme), baseMap);
            if (sixel.Length > 0)
            {
                sixels.Add(sixel);
                times.Add(frame.time);
            }
        }
        return sixels.Count > 0 && ShowSixel(sixels, times, desc, isRegistered, radarPauseTime, frameSixelRadar, frameBackground, frameForeground);
    }

    /// <summary>
    /// The frames to show: the newest only when unregistered, every other one on a slow connection
    /// (always ending on the newest), else all.
    /// </summary>
    private static List<T> Frames<T>(IList<T> frames, bool isRegistered, bool slowConnection)
    {
        if (!isRegistered)
        {
            return new List<T> { frames[^1] };
        }
        return slowConnection ? frames.Where((_, i) => (frames.Count - 1 - i) % 2 == 0).ToList() : frames.ToList();
    }

    /// <summary>
    /// The door's beta rule: a beta copy stops once its data is newer than expireDate.
    /// </summary>
    private static bool Expired(bool isBeta, string expireDate, long dataTime)
    {
        if (!isBeta || DateTimeOffset.FromUnixTimeSeconds(dataTime).UtcDateTime <= DateTime.Parse(expireDate))
        {
            return false;
        }
        Door.GotoXY(1, 1);
        Door.ClrEol();
        Door.GotoXY(1, 1);
        Door.TextColor(Door.LightGreen);
        Door.Write("This beta copy has expired.");
        Door.ReadKey();
        Door.Shutdown(0);
        return true;
    }

    /// <summary>
    /// The Geoapify map of the place, or black where there is none (useBaseMap off, no key, or the
    /// map could not be had).
    /// </summary>
    private static async Task<Image<Rgba32>> BaseMap(HttpClient client, bool useBaseMap, bool limitBaseMap, string geoApifyApiKey, double latitude, double longitude, int zoom, int width, int height)
    {
        var black = new Image<Rgba32>(width, height, new Rgba32(0, 0, 0, 255));
        if (!useBaseMap || string.IsNullOrEmpty(geoApifyApiKey))
        {
            return black;
        }
        string address = FormattableString.Invariant($"https://maps.geoapify.com/v1/staticmap?style=osm-bright&width={width}&height={height}&center=lonlat:{longitude:0.####},{latitude:0.####}&zoom={zoom}&apiKey={geoApifyApiKey}");
        try
        {
            if (!limitBaseMap || !BaseMaps.TryGetValue(address, out byte[]? bytes))
            {
                bytes = await client.GetByteArrayAsync(address);
                if (limitBaseMap)
                {
                    BaseMaps[address] = bytes;
                }
            }
            var map = Image.Load<Rgba32>(bytes);
            map.Mutate(ctx => ctx.Resize(width, height));
            black.Dispose();
            return map;
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex + Environment.NewLine);
            return black;
        }
    }

    /// <summary>
    /// Shows the frames as ANSI blocks, 80 columns by 23 rows under a title row: the place marked
    /// with + in the middle, the towns at the view's edges named through reverse geocoding
    /// ("B" BigDataCloud, otherwise Nominatim).
    /// </summary>
    private static async Task<bool> ShowAnsi(HttpClient client, List<byte[]> frames, List<long> times, int tileZoom, int imageZoom, double latitude, double longitude, string city, string desc,
        string email, string reverseGeocodingApi, string bigDataCloudApiKey, bool isRegistered, int radarPauseTime)
    {
        var screens = new List<string>();
        double fit = 0;
        foreach (byte[] frame in frames)
        {
            using var image = Image.Load<Rgba32>(frame);
            // The whole width is shown at imageZoom 1; a higher imageZoom enlarges the middle. The
            // small excess keeps the scaled height at 50 pixels or more, which LoadImage needs.
            fit = Math.Max(80.0 / image.Width, 50.0 / image.Height) * imageZoom + 0.001;
            var cells = ImageProcessing.LoadImage(frame, (float)fit);
            var screen = new System.Text.StringBuilder();
            for (int row = 0; row < 23 && (row + 1) * 80 <= cells.Length; row++)
            {
                screen.Append($"\u001b[{row + 2};1H");
                screen.Append(string.Concat(cells.Skip(row * 80).Take(80).Select(c => c.ToString())));
                screen.Append(ImageProcessing.ANSI.Reset);
            }
            screens.Add(screen.ToString());
        }

        // Half the view's width in km, from the metres a pixel covers at this zoom.
        double kmPerPixel = 40075.016686 * Math.Cos(latitude * Math.PI / 180) / (256 * Math.Pow(2, tileZoom));
        int edgeKm = (int)Math.Round(kmPerPixel * 40 / fit * 0.8);
        var towns = new Dictionary<string, string>();
        foreach (string direction in new[] { "N", "S", "E", "W" })
        {
            var point = GeoCalculator.CalculateNewCoordinates(latitude, longitude, Math.Max(1, edgeKm), direction, city, email, bigDataCloudApiKey);
            var town = reverseGeocodingApi == "B" ? await ApiHelper.ReverseGeoCodeBigData(client, point) : await ApiHelper.ReverseGeoCode(client, point);
            towns[direction] = town.Name ?? string.Empty;
        }

        for (int i = 0; i < screens.Count; i++)
        {
            Door.TextBackground(Door.Black);
            Door.ClrScr();
            Door.Write(screens[i]);
            Door.GotoXY(1, 1);
            Door.Write($"\u001b[0;33;1m{desc}: \u001b[37;1m{city}  \u001b[36;1m{Time(times[i])}");
            Door.GotoXY(Math.Max(1, 40 - towns["N"].Length / 2), 3);
            Door.Write("\u001b[0;37;1m" + towns["N"]);
            Door.GotoXY(Math.Max(1, 40 - towns["S"].Length / 2), 23);
            Door.Write(towns["S"]);
            Door.GotoXY(2, 13);
            Door.Write(towns["W"]);
            Door.GotoXY(Math.Max(1, 80 - towns["E"].Length), 13);
            Door.Write(towns["E"]);
            Door.GotoXY(40, 13);
            Door.Write("\u001b[31;1m+\u001b[37;1m" + city);
            if (i < screens.Count - 1)
            {
                Door.Delay(radarPauseTime);
            }
        }
        return End(isRegistered);
    }

    /// <summary>
    /// Shows the sixel frames under a title row, in a CRT-coloured frame when frameSixelRadar is set.
    /// </summary>
    private static bool ShowSixel(List<string> sixels, List<long> times, string desc, bool isRegistered, int radarPauseTime, bool frameSixelRadar, int frameBackground, int frameForeground)
    {
        if (sixels.Count == 0 || sixels.Any(s => s.Length == 0))
        {
            return false;
        }
        Door.TextBackground(Door.Black);
        Door.ClrScr();
        if (frameSixelRadar)
        {
            Door.DrawBox(1, 2, 60, 21, frameForeground, frameBackground, CrtPanel.BorderStyle.Single);
            Door.TextBackground(Door.Black);
        }
        for (int i = 0; i < sixels.Count; i++)
        {
            Door.GotoXY(1, 1);
            Door.Write($"\u001b[0;33;1m{desc}  \u001b[36;1m{Time(times[i])}\u001b[K");
            Door.GotoXY(2, 3);
            Door.WriteSixel(sixels[i]);
            if (i < sixels.Count - 1)
            {
                Door.Delay(radarPauseTime);
            }
        }
        return End(isRegistered);
    }

    private static string Time(long unixTime) => DateTimeOffset.FromUnixTimeSeconds(unixTime).ToLocalTime().ToString("yyyy-MM-dd HH:mm");

    private static bool End(bool isRegistered)
    {
        Door.GotoXY(1, 24);
        Door.ClrEol();
        if (!isRegistered)
        {
            Door.Write("\u001b[0;31;1mThe registered version adds live radar.  ");
        }
        Door.Write("\u001b[36;1mAny key to continue");
        Door.ReadKey();
        return true;
    }
}
