/*
 * Builds one 455x270 PNG precipitation map centred on a latitude and longitude. It converts the
 * point to fractional Web Mercator tile coordinates and works out which 256-pixel tiles the
 * centred window overlaps. Each of those tiles is downloaded and pasted at its offset on a shared
 * canvas. Unless ansi is set, it can also draw debug outlines and labels. The canvas is then
 * upscaled and centre-cropped to imitate a deeper zoom, marked at its centre and returned as PNG
 * bytes.
 */
using SixLabors.Fonts;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Drawing.Processing;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace CysaLio.Weather.Helper;

using System;
using Color = SixLabors.ImageSharp.Color;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

public static class RainbowTileStitcher
{
    /// <summary>
    /// Edge length in pixels of every fetched tile; all pixel and tile arithmetic below assumes it.
    /// </summary>
    private const int TileSize = 256;
    private const int OutputWidth = 455;
    private const int OutputHeight = 270;
    /// <summary>
    /// Format slots, in order: snapshot, offset, zoom, tile X, tile Y and token.
    /// </summary>
    private const string baseUrl = "https://api.rainbow.ai/tiles/v1/precip/{0}/{1}/{2}/{3}/{4}?color=1&coverage=0&token={5}";

    public static async Task<byte[]> GetStitchedImageAsync(HttpClient client, int zoom, double latitude, double longitude, string apiKey, int snapShot, int offSet, int layer,
        int simulatedZoomLevel, bool debugMode, bool ansi)
    {
        int tiles = 0;
        bool errorOccurred = false;
        // The fetched zoom is limited to 0..7. Clamping the simulated level to at least that zoom
        // keeps the zoom factor below at 1 or more, so the image is never shrunk.
        zoom = Math.Clamp(zoom, 0, 7);
        simulatedZoomLevel = Math.Clamp(simulatedZoomLevel, zoom, 12);
        (double x, double y) = LatLonToTileXY(latitude, longitude, zoom);
        // Tile coordinates times TileSize give the point's pixel position in the world map.
        // Subtracting half the output size centres the window on it. Example: zoom 3 at 0,0 gives
        // x=y=4, so cropLeft=1024-227.5=796.5 and cropTop=1024-135=889.
        double cropLeft = x * TileSize - OutputWidth / 2.0;
        double cropTop = y * TileSize - OutputHeight / 2.0;
        double right = cropLeft + OutputWidth;
        double bottom = cropTop + OutputHeight;
        // Tile indices are clamped to 0..2^zoom-1, so near the map edge part of the canvas stays
        // transparent instead of wrapping. In the zoom 3 example, X spans floor(796.5/256)=3 to
        // floor(1251.5/256)=4 and Y spans 3 to 4, which is four tiles.
        int tileXMin = Math.Max(0, (int)Math.Floor(cropLeft / TileSize));
        int tileXMax = Math.Min((1 << zoom) - 1, (int)Math.Floor(right / TileSize));
        int tileYMin = Math.Max(0, (int)Math.Floor(cropTop / TileSize));
        int tileYMax = Math.Min((1 << zoom) - 1, (int)Math.Floor(bottom / TileSize));
        using var canvas = new Image<Rgba32>(OutputWidth, OutputHeight);
        using var httpClient = new HttpClient();
        FontCollection fonts = new();
        // The font is loaded from the startup folder before any tile is fetched. It is needed for
        // the debug labels and the centre caption.
        string fontPath = ProcessUtils.StartupPath + Path.DirectorySeparatorChar + "OpenSans-Regular.ttf";
        var fontFamily = fonts.Add(fontPath);
        var font = fontFamily.CreateFont(12, FontStyle.Regular);

        for (int tileX = tileXMin; tileX <= tileXMax; tileX++)
        {
            for (int tileY = tileYMin; tileY <= tileYMax; tileY++)
            {
                int baseDrawX = tileX * TileSize;
                int baseDrawY = tileY * TileSize;
                // Offset of the tile's top-left corner on the canvas, usually negative for the
                // first row and column. In the example, tile X 3 lands at 768-796=-28.
                int drawX = baseDrawX - (int)Math.Floor(cropLeft);
                int drawY = baseDrawY - (int)Math.Floor(cropTop);
                string url = string.Format(baseUrl, snapShot, offSet, zoom, tileX, tileY, apiKey);
                try
                {
                    tiles++;
                    // Progress text goes to fixed screen positions: row 2 while fetching, and rows
                    // 6 to 8 for the debug messages.
                    Door.TextColor(Door.Yellow); // yellow
                    Door.GotoXY(1, 2);
                    Door.Write($"Fetching tiles for layer = \u001b[37;1m{layer}");
                    var bytes = await httpClient.GetByteArrayAsync(url);
                    using var tileImage = Image.Load<Rgba32>(bytes);
                    canvas.Mutate(ctx => { ctx.DrawImage(tileImage, new Point(drawX, drawY), 1f); });
                    if (debugMode)
                    {
                        canvas.Mutate(ctx =>
                            ctx.Draw(Color.Green, 1f, new Rectangle(drawX, drawY, TileSize,
                                TileSize)));
                    }
                }
                catch (Exception)
                {
                    // A failed download or decode only flags the error and, outside ansi mode,
                    // outlines that tile in red. The loop goes on, so the result can have gaps.
                    errorOccurred = true;
                    if (!ansi)
                    {
                        canvas.Mutate(ctx => ctx.Draw(Color.Red, 2f, new Rectangle(drawX, drawY, TileSize, TileSize)));
                    }
                }
            }
        }

        if (debugMode)
        {
            Door.TextColor(Door.White);
            Door.GotoXY(1, 6);
            Door.Write($"Requested {tiles} tiles to create layer {layer}.");
                                        
            // The full green grid is redrawn only when every tile loaded, so the red outlines of
            // failed tiles are not painted over.
            if (!errorOccurred && !ansi)
            {
                canvas.Mutate(ctx =>
                {
                    for (int tileX = tileXMin; tileX <= tileXMax; tileX++)
                    {
                        for (int tileY = tileYMin; tileY <= tileYMax; tileY++)
                        {
                            int baseDrawX = tileX * TileSize;
                            int baseDrawY = tileY * TileSize;
                            int drawX = baseDrawX - (int)Math.Floor(cropLeft);
                            int drawY = baseDrawY - (int)Math.Floor(cropTop);
                            var rect = new Rectangle(drawX, drawY, TileSize, TileSize);
                            ctx.Draw(Color.Green, 1f, rect);
                        }
                    }
                });
            }

            if (!ansi)
            {
                canvas.Mutate(ctx =>
                {
                    for (int tileX = tileXMin; tileX <= tileXMax; tileX++)
                    {
                        for (int tileY = tileYMin; tileY <= tileYMax; tileY++)
                        {
                            int baseDrawX = tileX * TileSize;
                            int baseDrawY = tileY * TileSize;
                            int drawX = baseDrawX - (int)Math.Floor(cropLeft);
                            int drawY = baseDrawY - (int)Math.Floor(cropTop);

                            string label = $"Z{zoom} X{tileX} Y{tileY}";
                            ctx.DrawText(label, font, Color.DarkCyan, new PointF(drawX + 4, drawY + 4));
                        }
                    }
                });
            }

        }

        // Example: zoom 3 with a simulated level of 5 gives factor 4. The canvas is resized to
        // 1820x1080, then cropped at (682, 405) back to 455x270, which keeps the same centre
        // point.
        int zoomFactor = (int)Math.Pow(2, simulatedZoomLevel - zoom);
        if (debugMode)
        {
            Door.TextColor(Door.White);
            Door.GotoXY(1, 7);
            Door.Write($"Processing image with zoom factor {zoomFactor} on layer {layer}.");
        }

        if (zoomFactor > 1)
        {
            canvas.Mutate(ctx => ctx.Resize(OutputWidth * zoomFactor, OutputHeight * zoomFactor,
                SixLabors.ImageSharp.Processing.KnownResamplers.Lanczos3));
            int cropX = (canvas.Width - OutputWidth) / 2;
            int cropY = (canvas.Height - OutputHeight) / 2;
            canvas.Mutate(ctx => ctx.Crop(new Rectangle(cropX, cropY, OutputWidth, OutputHeight)));
        }

        if (!ansi)
        {
            // The dot at (227,135) sits on the canvas centre, which is the requested location.
            canvas.Mutate(ctx => ctx.Fill(Color.Red, new SixLabors.ImageSharp.Drawing.EllipsePolygon(227f, 135f, 2)));
            canvas.Mutate(ctx => ctx.DrawText("AI-WX", font, Color.Black, new SixLabors.ImageSharp.PointF(10, 10)));
        }

        if (debugMode)
        {
            Door.TextColor(Door.White);
            Door.GotoXY(1, 8);
            Door.Write($"Saving layer {layer}.");
        }
        // The PNG is encoded into memory and copied out, so the caller gets a standalone byte
        // array.
        using var ms = new MemoryStream();
        await canvas.SaveAsync(ms, new PngEncoder());
        return ms.ToArray();
    }

    /// <summary>
    /// Standard Web Mercator tile formula. It returns fractional tile coordinates so that callers
    /// can locate the point inside a tile.
    /// </summary>
    public static (double xTile, double yTile) LatLonToTileXY(double lat, double lon, int zoom)
    {
        // Latitude is clamped to the Mercator limit of about ±85.05 degrees. Without the clamp,
        // tan and sec diverge near the poles and y leaves 0..2^zoom.
        lat = Math.Clamp(lat, -85.05112878, 85.05112878);
        lon = Math.Clamp(lon, -180, 180);
        double latRad = lat * Math.PI / 180.0;
        double n = Math.Pow(2, zoom);
        double xTile = (lon + 180.0) / 360.0 * n;
        double yTile = (1.0 - Math.Log(Math.Tan(latRad) + 1 / Math.Cos(latRad)) / Math.PI) / 2.0 * n;
        return (xTile, yTile);
    }

    /// <summary>
    /// Returns count times starting at start and spaced by interval; a count of zero or less gives
    /// an empty list.
    /// </summary>
    private static List<DateTime> GenerateForecastTimes(DateTime start, int count, TimeSpan interval)
    {
        var times = new List<DateTime>();
        for (int i = 0; i < count; i++)
        {
            // Multiplying the interval ticks by i offsets each entry from the start directly,
            // rather than adding intervals one after another.
            times.Add(start.Add(new TimeSpan(interval.Ticks * i)));
        }

        return times;
    }
}
