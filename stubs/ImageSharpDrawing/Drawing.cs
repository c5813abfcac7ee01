// Stand-in for the parts of SixLabors.ImageSharp.Drawing that CysaLio calls (its newer releases
// are paid and no other is served): EllipsePolygon, and Fill, Draw and DrawText on an image's
// processing context. It keeps the package's namespaces so the callers' using lines stay. Each
// shape is painted into a small image that is laid over the target; a piece wholly outside the
// target is skipped. Text is drawn from SixLabors.Fonts' glyph outlines.
using System.Numerics;
using SixLabors.Fonts;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace SixLabors.ImageSharp.Drawing
{
    /// <summary>
    /// A circle of the given radius around (x, y).
    /// </summary>
    public class EllipsePolygon
    {
        public EllipsePolygon(float x, float y, float radius)
        {
            X = x;
            Y = y;
            Radius = radius;
        }

        public float X { get; }
        public float Y { get; }
        public float Radius { get; }
    }
}

namespace SixLabors.ImageSharp.Drawing.Processing
{
    public static class DrawingExtensions
    {
        /// <summary>
        /// Fills the circle.
        /// </summary>
        public static IImageProcessingContext Fill(this IImageProcessingContext context, Color color, EllipsePolygon circle)
        {
            int left = (int)Math.Floor(circle.X - circle.Radius), top = (int)Math.Floor(circle.Y - circle.Radius);
            int size = (int)Math.Ceiling(circle.Radius * 2) + 1;
            var piece = new Image<Rgba32>(size, size);
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    // Each pixel is either fully painted or left clear, depending on its centre's
                    // distance. This stub has no anti-aliasing, unlike ImageSharp.Drawing, which
                    // anti-aliases edges by default.
                    if (Vector2.Distance(new Vector2(left + x + 0.5f, top + y + 0.5f), new Vector2(circle.X, circle.Y)) <= circle.Radius)
                    {
                        piece[x, y] = color.ToPixel<Rgba32>();
                    }
                }
            }
            return Lay(context, piece, left, top);
        }

        /// <summary>
        /// Draws the rectangle's outline, thickness pixels wide, inside its edges.
        /// </summary>
        public static IImageProcessingContext Draw(this IImageProcessingContext context, Color color, float thickness, RectangleF rectangle)
        {
            int width = (int)Math.Round(rectangle.Width), height = (int)Math.Round(rectangle.Height);
            int line = Math.Max(1, (int)Math.Round(thickness));
            if (width <= 0 || height <= 0)
            {
                return context;
            }
            var piece = new Image<Rgba32>(width, height);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // The outline lies wholly inside the rectangle here, unlike
                    // ImageSharp.Drawing, whose pen is centred on the edge. Thickness is rounded
                    // to whole pixels, at least 1.
                    if (x < line || y < line || x >= width - line || y >= height - line)
                    {
                        piece[x, y] = color.ToPixel<Rgba32>();
                    }
                }
            }
            return Lay(context, piece, (int)Math.Round(rectangle.X), (int)Math.Round(rectangle.Y));
        }

        /// <summary>
        /// Draws the text with its top left at origin.
        /// </summary>
        public static IImageProcessingContext DrawText(this IImageProcessingContext context, string text, Font font, Color color, PointF origin)
        {
            var options = new TextOptions(font) { Origin = new Vector2(origin.X, origin.Y) };
            FontRectangle bounds = TextMeasurer.MeasureBounds(text, options);
            int left = (int)Math.Floor(bounds.Left), top = (int)Math.Floor(bounds.Top);
            int width = (int)Math.Ceiling(bounds.Right) - left + 1, height = (int)Math.Ceiling(bounds.Bottom) - top + 1;
            if (width <= 1 || height <= 1)
            {
                return context;
            }
            var outlines = new Outlines();
            TextRenderer.RenderTextTo(outlines, text, options);
            var piece = new Image<Rgba32>(width, height);
            Rgba32 pixel = color.ToPixel<Rgba32>();
            // Non-zero winding scan lines through each pixel row's middle.
            for (int y = 0; y < height; y++)
            {
                float scanY = top + y + 0.5f;
                var crossings = new List<(float X, int Winding)>();
                foreach (var (a, b) in outlines.Edges)
                {
                    if ((a.Y <= scanY) != (b.Y <= scanY))
                    {
                        crossings.Add((a.X + (scanY - a.Y) / (b.Y - a.Y) * (b.X - a.X), a.Y < b.Y ? 1 : -1));
                    }
                }
                crossings.Sort((p, q) => p.X.CompareTo(q.X));
                int winding = 0;
                for (int i = 0; i < crossings.Count - 1; i++)
                {
                    winding += crossings[i].Winding;
                    if (winding == 0)
                    {
                        continue;
                    }
                    for (int x = (int)Math.Round(crossings[i].X) - left; x < (int)Math.Round(crossings[i + 1].X) - left; x++)
                    {
                        if (x >= 0 && x < width)
                        {
                            // Glyph edges are hard-edged here, unlike ImageSharp.Drawing, which
                            // anti-aliases text.
                            piece[x, y] = pixel;
                        }
                    }
                }
            }
            return Lay(context, piece, left, top);
        }

        private static IImageProcessingContext Lay(IImageProcessingContext context, Image<Rgba32> piece, int x, int y)
        {
            using (piece)
            {
                Size size = context.GetCurrentSize();
                if (x >= size.Width || y >= size.Height || x + piece.Width <= 0 || y + piece.Height <= 0)
                {
                    return context;
                }
                return context.DrawImage(piece, new Point(x, y), 1f);
            }
        }

        /// <summary>
        /// Collects the glyphs' outlines as straight edges, curves cut into eight pieces.
        /// </summary>
        private sealed class Outlines : IGlyphRenderer
        {
            private Vector2 _start;
            private Vector2 _current;

            public List<(Vector2, Vector2)> Edges { get; } = new();

            public void BeginFigure()
            {
            }

            public void MoveTo(Vector2 point) => _start = _current = point;

            public void LineTo(Vector2 point)
            {
                Edges.Add((_current, point));
                _current = point;
            }

            public void QuadraticBezierTo(Vector2 control, Vector2 point)
            {
                Vector2 from = _current;
                for (int i = 1; i <= 8; i++)
                {
                    float t = i / 8f;
                    LineTo((1 - t) * (1 - t) * from + 2 * (1 - t) * t * control + t * t * point);
                }
            }

            public void CubicBezierTo(Vector2 control1, Vector2 control2, Vector2 point)
            {
                Vector2 from = _current;
                for (int i = 1; i <= 8; i++)
                {
                    float t = i / 8f, u = 1 - t;
                    LineTo(u * u * u * from + 3 * u * u * t * control1 + 3 * u * t * t * control2 + t * t * t * point);
                }
            }

            public void EndFigure() => LineTo(_start);

            public void EndGlyph()
            {
            }

            public void EndText()
            {
            }

            public void BeginText(in FontRectangle bounds)
            {
            }

            public bool BeginGlyph(in FontRectangle bounds, in GlyphRendererParameters parameters) => true;

            public TextDecorations EnabledDecorations() => TextDecorations.None;

            public void SetDecoration(TextDecorations textDecorations, Vector2 start, Vector2 end, float thickness)
            {
            }
        }
    }
}
