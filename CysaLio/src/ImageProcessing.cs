/*
 * Image helpers for terminal output built on ImageSharp and Magick.NET. ConvertSixelImage
 * downloads a picture and centre-crops it with ZoomAndCropImage. It blends the crop onto a copy of
 * a caller-supplied background, marks the centre and passes the result to ConvertToSixelNewer,
 * which goes through ResizeImageSharpToMagickImage to produce Sixel text. LoadImage instead crops
 * to at most 80×50 pixels and packs pairs of pixel rows into ANSI half-block cells, with colours
 * taken from the nearest of Color8's 16 palette entries. The other helpers re-encode images as PNG
 * or JPEG, and several resize the ImageSharp image they receive in place.
 */
using ImageMagick;
using CysaLio;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Drawing;
using SixLabors.ImageSharp.Drawing.Processing;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using System.IO;

namespace CysaLio;

public static class ImageProcessing
{
    /// <summary>
    /// Returns Sixel text. If the download or any image step throws, it writes the message at row 3
    /// through Door and returns an empty string. The caller keeps ownership of back, since only a
    /// clone is drawn on.
    /// </summary>
    public static async Task<string> ConvertSixelImage(HttpClient client, string imageUrl, Image<Rgba32> back)
    {
        string sixelText = "";
        try
        {

            byte[] imageBytes = await client.GetByteArrayAsync(imageUrl); // Ziskejte bytove pole obrazku
            // Zoom 1.0 keeps the downloaded size and only cuts a centred region of up to 512×300,
            // re-encoded as PNG.
            byte[] imageBytesNewSize = ImageProcessing.ZoomAndCropImage(imageBytes, 1.0f, 512, 300);


            // Load the images
            using (Image<Rgba32> backgroundImage = back.Clone())
            using (Image<Rgba32> overlayImage = SixLabors.ImageSharp.Image.Load<Rgba32>(imageBytesNewSize)) // Load overlay image
            {
                // The overlay is placed at the top-left corner, so on a background larger than the
                // crop the remaining area stays uncovered. BlendPercentage 0.7 draws the overlay
                // at 70% strength over the background.
                int overlayX = 0;
                int overlayY = 0;

                backgroundImage.Mutate(ctx => ctx.DrawImage(overlayImage, new Point(overlayX, overlayY), new GraphicsOptions
                {
                    ColorBlendingMode = PixelColorBlendingMode.Normal,
                    AlphaCompositionMode = PixelAlphaCompositionMode.SrcOver,
                    Antialias = true,
                    AntialiasSubpixelDepth = 32,
                    BlendPercentage = 0.7f
                }));

                // The dot sits at the background's centre, not the overlay's. With a 512×300
                // background and a full-size crop, both centres are (256, 150).
                backgroundImage.Mutate(ctx => ctx.Fill(SixLabors.ImageSharp.Color.Red, new EllipsePolygon(backgroundImage.Width / 2, backgroundImage.Height / 2, 2))); // červená tečka uprostřed

                // ReduceDpi returns a clone, disposed here, and ConvertToSixelNewer resizes that
                // clone in place to 90%.
                using (Image<Rgba32> reduced = backgroundImage.ReduceDpi(72))
                    sixelText = ImageProcessing.ConvertToSixelNewer(reduced, 0.9);

            }
        }
        catch (Exception ex)
        {
            Door.GotoXY(1, 3);
            Door.TextColor(Door.LightRed);
            Door.Write("ConvertImage() error: " + ex.Message);
        }
        return sixelText;
    }
    /// <summary>
    /// Resizes the caller's image in place by resizeFactor, truncated to whole pixels, before
    /// encoding. ImageMagick writes Sixel as text, which is read back with StreamReader's default
    /// UTF-8. Any failure is appended to ex.log in the working directory and an empty string is
    /// returned.
    /// </summary>
    public static string ConvertToSixelNewer(Image<Rgba32> image, double resizeFactor = 0.75)
    {
        string returnSixel = "";
        try
        {
            using (MagickImage magickImage = ResizeImageSharpToMagickImage(image, resizeFactor))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    magickImage.Format = MagickFormat.Sixel; // Magický formát pro Sixel
                    magickImage.Write(ms);
                    ms.Position = 0;
                    using (StreamReader reader = new StreamReader(ms))
                    {
                        returnSixel = reader.ReadToEnd();
                    }
                }
            }
        }
        catch (MagickException ex)
        {
            File.AppendAllText("ex.log", ex + Environment.NewLine);
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex + Environment.NewLine);
        }
        return returnSixel;
    }
    /// <summary>
    /// The same Sixel encoding for already encoded bytes in any format Magick.NET can read, with no
    /// resizing. Failures are logged to ex.log and give an empty string.
    /// </summary>
    public static string ConvertToSixel(Byte[] image)
    {
        string returnSixel = "";
        try
        {
            using (MagickImage magickImage = new MagickImage(image))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    magickImage.Format = MagickFormat.Sixel; // Magický formát pro Sixel
                    magickImage.Write(ms);
                    ms.Position = 0;
                    using (StreamReader reader = new StreamReader(ms))
                    {
                        returnSixel = reader.ReadToEnd();
                    }
                }
            }
        }
        catch (MagickException ex)
        {
            File.AppendAllText("ex.log", ex + Environment.NewLine);
        }
        catch (Exception ex)
        {
            File.AppendAllText("ex.log", ex + Environment.NewLine);
        }
        return returnSixel;
    }

    /// <summary>
    /// Resizes imageSharp itself, then hands it to Magick.NET through a PNG round-trip. Sizes
    /// truncate, so 0.5 on 101×51 gives 50×25. The temporary MagickImage is disposed on exit, so a
    /// copy is returned and the caller must dispose it.
    /// </summary>
    public static MagickImage ResizeImageSharpToMagickImage(Image<Rgba32> imageSharp, double resizeFactor = 0.5)
    {
        imageSharp.Mutate(x => x.Resize((int)(imageSharp.Width * resizeFactor), (int)(imageSharp.Height * resizeFactor)));
        using (MemoryStream ms = new())
        {
            imageSharp.SaveAsPng(ms);
            using (MagickImage magickImage = new MagickImage(ms.ToArray()))
            {
                return new MagickImage(magickImage);
            }
        }
    }
    /// <summary>
    /// Like ResizeImageSharpToMagickImage, but quality and JPEG compression are set on the
    /// temporary image, which is then copied into the returned one.
    /// </summary>
    public static MagickImage CompressAndResizeImageSharpToMagickImage(Image<Rgba32> imageSharp, uint quality, double resizeFactor = 0.5)
    {

        imageSharp.Mutate(x => x.Resize((int)(imageSharp.Width * resizeFactor), (int)(imageSharp.Height * resizeFactor)));

        using (MemoryStream ms = new())
        {
            imageSharp.SaveAsPng(ms);
            using (MagickImage magickImage = new MagickImage(ms.ToArray()))
            {
                // Compress the image
                magickImage.Quality = quality;
                magickImage.Settings.Compression = CompressionMethod.JPEG; // Or use other methods

                return new MagickImage(magickImage);
            }
        }
    }


    /// <summary>
    /// Resizes in place, then encodes as JPEG at quality, so the returned image carries JPEG loss
    /// and no alpha channel. The caller disposes the result.
    /// </summary>
    public static MagickImage CompressImageSharpToMagickImage(Image<Rgba32> imageSharp, int quality = 75, double resizeFactor = 0.5)
    {

        imageSharp.Mutate(x => x.Resize((int)(imageSharp.Width * resizeFactor), (int)(imageSharp.Height * resizeFactor)));

        using (MemoryStream ms = new())
        {
            imageSharp.SaveAsJpeg(ms, new JpegEncoder { Quality = quality });
            MagickImage magickImage1 = new MagickImage(ms.ToArray());

            return magickImage1;
        }
    }
    /// <summary>
    /// Lossless PNG hand-off with no resize, leaving the input's pixels as they were.
    /// </summary>
    public static MagickImage ConvertImageSharpToMagickImage(Image<Rgba32> imageSharp)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            imageSharp.SaveAsPng(memoryStream);
            return new MagickImage(memoryStream.ToArray());
        }
    }
    /// <summary>
    /// A call giving image and quality binds to this overload, which does not resize. Passing
    /// resizeFactor as well selects the next one.
    /// </summary>
    public static MagickImage CompressAndConvertImageSharpToMagickImage(Image<Rgba32> imageSharp, int quality = 75)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        {
            imageSharp.SaveAsJpeg(memoryStream, new JpegEncoder { Quality = quality });
            return new MagickImage(memoryStream.ToArray());
        }
    }
    /// <summary>
    /// Resizes the input in place before the JPEG hand-off, like CompressImageSharpToMagickImage.
    /// </summary>
    public static MagickImage CompressAndConvertImageSharpToMagickImage(Image<Rgba32> imageSharp, int quality = 75, double resizeFactor = 0.5)
    {
        imageSharp.Mutate(x => x.Resize((int)(imageSharp.Width * resizeFactor), (int)(imageSharp.Height * resizeFactor)));
        using (MemoryStream memoryStream = new MemoryStream())
        {
            imageSharp.SaveAsJpeg(memoryStream, new JpegEncoder { Quality = quality });
            return new MagickImage(memoryStream.ToArray());
        }
    }
    public static byte[] ImageToByteArray(Image<Rgba32> image)
    {
        using (var memoryStream = new System.IO.MemoryStream())
        {
            image.Save(memoryStream, new PngEncoder());
            return memoryStream.ToArray();
        }
    }
    /// <summary>
    /// Changes only the resolution metadata on a clone, so pixel width and height stay the same.
    /// The caller owns the returned clone.
    /// </summary>
    public static Image<TPixel> ReduceDpi<TPixel>(this Image<TPixel> image, int newDpi)
           where TPixel : unmanaged, SixLabors.ImageSharp.PixelFormats.IPixel<TPixel>
    {
        Image<TPixel> check = image.Clone();
        check.Metadata.HorizontalResolution = newDpi;
        check.Metadata.VerticalResolution = newDpi;
        return check;
    }
    /// <summary>
    /// Bakes JPEG artefacts into the pixels by encoding at quality and decoding again. The returned
    /// image is a fresh decode.
    /// </summary>
    public static Image<TPixel> ReduceQuality<TPixel>(this Image<TPixel> image, int quality)
        where TPixel : unmanaged, SixLabors.ImageSharp.PixelFormats.IPixel<TPixel>
    {
        Image<TPixel> outputImg = image.Clone();
        JpegEncoder jpegEncoder = new JpegEncoder
        {
            Quality = quality
        };
        using (var memoryStream = new MemoryStream())
        {
            outputImg.Save(memoryStream, jpegEncoder);
            // Rewinds so the decoder reads the encoded bytes from the start.
            memoryStream.Seek(0, SeekOrigin.Begin);
            outputImg = Image.Load<TPixel>(memoryStream);
        }
        return outputImg;
    }
    /// <summary>
    /// Scales by zoomFactor, then cuts a centred cropWidth×cropHeight window and returns PNG bytes.
    /// Example: 1024×768 at 0.5 becomes 512×384, and a 512×300 crop starts at cropX 0, cropY
    /// (384−300)/2 = 42.
    /// </summary>
    public static byte[] ZoomAndCropImage(byte[] imageBytes, float zoomFactor, int cropWidth, int cropHeight)
    {
        using (var inputStream = new MemoryStream(imageBytes))
        using (Image<Rgba32> image = SixLabors.ImageSharp.Image.Load<Rgba32>(inputStream))
        {
            int zoomedWidth = (int)(image.Width * zoomFactor);
            int zoomedHeight = (int)(image.Height * zoomFactor);
            image.Mutate(ctx => ctx.Resize(new Size(zoomedWidth, zoomedHeight)));
            int cropX = (zoomedWidth - cropWidth) / 2;
            int cropY = (zoomedHeight - cropHeight) / 2;

            // When the image is smaller than the crop, the offset would be negative, so it is
            // clamped to 0 and the size to the image. A 400×200 image with a 512×300 request stays
            // 400×200.
            cropX = Math.Max(0, cropX);
            cropY = Math.Max(0, cropY);
            cropWidth = Math.Min(cropWidth, zoomedWidth);
            cropHeight = Math.Min(cropHeight, zoomedHeight);
            image.Mutate(ctx => ctx.Crop(new Rectangle(cropX, cropY, cropWidth, cropHeight)));
            using (var outputStream = new MemoryStream())
            {
                image.Save(outputStream, new PngEncoder());
                return outputStream.ToArray();
            }
        }
    }

    /// <summary>
    /// Same steps and result as ZoomAndCropImage.
    /// </summary>
    public static byte[] ZoomAndCropImageRainbowAi(byte[] imageBytes, float zoomFactor, int cropWidth, int cropHeight)
    {
        using (var inputStream = new MemoryStream(imageBytes))
        using (Image<Rgba32> image = SixLabors.ImageSharp.Image.Load<Rgba32>(inputStream))
        {
            int zoomedWidth = (int)(image.Width * zoomFactor);
            int zoomedHeight = (int)(image.Height * zoomFactor);
            image.Mutate(ctx => ctx.Resize(new Size(zoomedWidth, zoomedHeight)));
            int cropX = (zoomedWidth - cropWidth) / 2;
            int cropY = (zoomedHeight - cropHeight) / 2;

            cropX = Math.Max(0, cropX);
            cropY = Math.Max(0, cropY);
            cropWidth = Math.Min(cropWidth, zoomedWidth);
            cropHeight = Math.Min(cropHeight, zoomedHeight);
            image.Mutate(ctx => ctx.Crop(new Rectangle(cropX, cropY, cropWidth, cropHeight)));
            using (var outputStream = new MemoryStream())
            {
                image.Save(outputStream, new PngEncoder());
                return outputStream.ToArray();
            }
        }
    }

    /// <summary>
    /// Re-encodes at the given JPEG quality without resizing, so any transparency is dropped.
    /// </summary>
    public static byte[] ReduceImageSize(byte[] imageBytes, int jpegQuality)
    {
        using (var inputImageStream = new MemoryStream(imageBytes))
        using (var image = SixLabors.ImageSharp.Image.Load<Rgba32>(inputImageStream))
        {
            var encoder = new JpegEncoder
            {
                Quality = jpegQuality,

            };

            using (var outputStream = new MemoryStream())
            {
                image.Save(outputStream, encoder);
                return outputStream.ToArray();
            }
        }
    }
    /// <summary>
    /// One terminal cell: a blank, half or full block character with a foreground and an optional
    /// background colour, so that one cell shows two stacked pixels.
    /// </summary>
    public class ANSI(char character, Color8 foreground, Color8 background)
    {
        // Defines
        // This esc character is required on a lot of terminals to stat processing ANSI colors
        public static readonly char ESC = (char)27;

        // These are the block characters used to fill in the gap
        public static readonly char FULL = '█';
        public static readonly char TOP = '▀';
        public static readonly char BOTTOM = '▄';
        public static readonly char EMPTY = ' ';

        /// <summary>
        /// The line argument is not used, and every call returns a line feed followed by a carriage
        /// return.
        /// </summary>
        public static string NewLine(int line)
        {
            return "\n\r";
        }

        // This resets the color back ot the default
        public static string Reset => $"{ESC}[0m";

        // Properties

        /// <summary>
        /// The block character ▀,▄, or █ this space holds.
        /// </summary>
        public char Character { get; private set; } = character;

        /// <summary>
        /// What foreground color to use. This is the color of the character in the terminal
        /// </summary>
        public Color8 Foreground { get; private set; } = foreground;

        /// <summary>
        /// What background color to use. This is the background of the character.
        /// </summary>
        public Color8? Background { get; private set; } = background;

        /// <summary>
        /// Color of top pixel if filled.
        /// </summary>
        public SixLabors.ImageSharp.PixelFormats.Rgba32 Top => Character == TOP ? Foreground.Color : (Background?.ColorDark ?? Foreground.Color);

        /// <summary>
        /// Color of bottom pixel if filled
        /// </summary>
        public SixLabors.ImageSharp.PixelFormats.Rgba32 Bottom => Character == BOTTOM ? Foreground.Color : (Background?.ColorDark ?? Foreground.Color);

        // Methods

        public override string ToString()
        {
            // Emits an SGR sequence made of a 1 or 0 bold flag, 3 followed by the foreground ID
            // and, if present, 4 followed by the background ID, then the character. Bright red ▀
            // on blue gives ESC[1;31;44m▀. Only the background ID is written, so a bright
            // background shows in its normal shade, matching ColorDark.
            return Foreground == null
                        ? $"{Reset}{Character}"
                        : $"{ESC}[{(Foreground.Bright ? 1 : 0)};3{Foreground.ID}{((Background == null) ? "" : $";4{Background.ID}")}m{Character}";
        }
    }
    /// <summary>
    /// The nearest entry of a 16-colour ANSI palette, stored as a base ID 0–7 plus a Bright flag.
    /// The table's first eight entries are the normal colours and the last eight their bright forms
    /// in the same order.
    /// </summary>
    public class Color8
    {
        // https://en.wikipedia.org/wiki/ANSI_escape_code
        private static readonly SixLabors.ImageSharp.PixelFormats.Rgba32[] colors = new SixLabors.ImageSharp.PixelFormats.Rgba32[]
        {
            new(0,0,0),
            new(170,0,0),
            new(0,170,0),
            new(170,85,0),
            new(0,0,170),
            new(170,0,170),
            new(0,170,170),
            new(170,170,170),

            new(85,85,85),
            new(255,85,85),
            new(85,255,85),
            new(255,255,85),
            new(85,85,255),
            new(255,85,255),
            new(85,255,255),
            new(255,255,255)
        };
        public byte ID { get; private set; }
        public bool Bright { get; private set; }
        public float Intensity { get; private set; }
        /// <summary>
        /// Color adds 8 when Bright to reach the second half of the table, while ColorDark always
        /// uses the normal shade.
        /// </summary>
        public SixLabors.ImageSharp.PixelFormats.Rgba32 Color => colors[ID + (Bright ? 8 : 0)];
        public SixLabors.ImageSharp.PixelFormats.Rgba32 ColorDark => colors[ID + 0];

        public Color8(SixLabors.ImageSharp.PixelFormats.Rgba32 color, bool limited)
        {
            ID = 0;
            // Any start above the largest possible distance, √(3·255²) ≈ 441.7, lets the first
            // palette entry win the first comparison.
            double bestDifference = 123456;
            // When limited is set, the search covers only the eight normal colours. Strict < means
            // a tie keeps the lower index. Example: (200,30,30) is about 52 from (170,0,0) and 95
            // from (255,85,85), so it gets ID 1, not bright.
            for (byte i = 0; i < (limited ? 8 : 16); i++)
            {
                var difference = ColorDifference(color, colors[i]);
                if (difference < bestDifference)
                {
                    ID = i;
                    bestDifference = difference;
                }
            }

            // Indexes 8–15 fold back to 0–7 with Bright set, so ID stays a single SGR digit.
            if (ID > 7)
            {
                ID -= 8;
                Bright = true;
            }

            // Weighted luminance is rounded to a whole 0–255 value, then scaled to 0–1, with alpha
            // ignored. Pure red gives round(53.55) = 54, and 54/255 ≈ 0.21.
            Intensity = (float)Math.Round(0.21 * color.R + 0.72 * color.G + 0.07 * color.B) / 255f;
        }

        /// <summary>
        /// Euclidean distance over R, G and B, with alpha not considered.
        /// </summary>
        protected double ColorDifference(SixLabors.ImageSharp.PixelFormats.Rgba32 color1, SixLabors.ImageSharp.PixelFormats.Rgba32 color2)
        {
            return Math.Sqrt(
                Math.Pow(color2.R - color1.R, 2) +
                Math.Pow(color2.G - color1.G, 2) +
                Math.Pow(color2.B - color1.B, 2));
        }
        /// <summary>
        /// Compares the palette slot only. This overload does not override object.Equals, so == and
        /// collections still use reference equality.
        /// </summary>
        public bool Equals(Color8 obj)
        {
            return ID == obj.ID && Bright == obj.Bright;
        }
    }
    /// <summary>
    /// Builds one cell per column for each pair of pixel rows, stored row-major so that cell (x,
    /// y/2) is at index y/2 × width + x. An image cropped to the full 80×50 yields 80×25 = 2000
    /// cells, and a smaller image yields fewer.
    /// </summary>
    public static ANSI[] LoadImage(byte[] imageData, float zoomFactor)
    {
        // Darkness threshold: a colour with Intensity at or below hueSlot/10, here 0.1, is drawn
        // as a blank cell.
        int? hueSlot = 1; // Definice hodnoty pro hueSlot
        int x2 = 80;
        int y2 = 50;
        // After zooming, the image is cut to at most 80×50 pixels, so the grid is at most 80 cells
        // wide.
        byte[] zoomedImage = ImageProcessing.ZoomAndCropImage(imageData, zoomFactor, x2, y2);
        using (Image<Rgba32> image = SixLabors.ImageSharp.Image.Load<Rgba32>(zoomedImage))
        {

            // With an odd height the last cell's lower half repeats the bottom row.
            ANSI[] padding = new ANSI[image.Width * ((image.Height + 1) / 2)];

            for (int y = 0; y < image.Height; y += 2)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    // Both halves are matched against the full 16-colour palette.
                    var upper = new Color8(image[x, y], false);
                    var lower = new Color8(image[x, Math.Min(y + 1, image.Height - 1)], false);

                    if (upper == null || lower == null)
                    {
                        padding[y / 2 * image.Width + x] = new ANSI(ANSI.EMPTY, new Color8((Rgba32)SixLabors.ImageSharp.Color.Black, false), null);
                    }
                    else
                    {
                        // When both halves fall in the same palette slot, the cell becomes one
                        // full block in that colour, or a blank if the upper pixel is dark. Only
                        // the upper intensity is tested, although the two pixels may differ in
                        // brightness.
                        if (upper.Equals(lower))
                        {
                            if (upper.Intensity <= hueSlot.GetValueOrDefault() / 10f)
                            {
                                padding[y / 2 * image.Width + x] = new ANSI(ANSI.EMPTY, new Color8((Rgba32)SixLabors.ImageSharp.Color.Black, false), null);
                            }
                            else
                            {
                                padding[y / 2 * image.Width + x] = new ANSI(ANSI.FULL, upper, null);
                            }
                        }
                        else if (upper.Intensity <= hueSlot.GetValueOrDefault() / 10f && lower.Intensity <= hueSlot.GetValueOrDefault() / 10f)
                        {
                            // Different slots but both dark: a blank cell with a black foreground
                            // and no background.
                            padding[y / 2 * image.Width + x] = new ANSI(ANSI.EMPTY, new Color8((Rgba32)SixLabors.ImageSharp.Color.Black, false), null);
                        }
                        else if (upper.Intensity >= lower.Intensity)
                        {
                            // The brighter half becomes the foreground glyph and the other half
                            // the background. For example, upper 0.6 over lower 0.3 gives ▀ on the
                            // lower colour, and equal intensities favour the upper half. The
                            // background is printed in its normal shade only.
                            padding[y / 2 * image.Width + x] = new ANSI(ANSI.TOP, upper, lower);
                        }
                        else
                        {
                            padding[y / 2 * image.Width + x] = new ANSI(ANSI.BOTTOM, lower, upper);
                        }
                    }
                }
            }
            image.Dispose();
            return padding;
        }
    }
}
