/*
 * Draws the weather pictures for a text screen. Six drawers paint rows 2 to 12 with ANSI art, and
 * five sixel drawers all show the same blank image. Each ANSI drawer sets a starting colour
 * through Door, then, for each row, moves to column 1 and writes one string whose ANSI SGR escapes
 * switch colours within the row. It ends by setting the Door background to black. The drawers
 * repeat the same ground rows, and the five cloudy pictures repeat one cloud outline, so changing
 * a shared layer means editing that row in every method. These methods keep no state of their own,
 * so they can be called in any order.
 */
namespace CysaLio.Weather.Helper
{
    public static partial class WeatherHelper
    {

        /// <summary>
        /// Paints a clear sky (SGR 37;44, white on blue) with a yellow sun in rows 3 to 5. Dark
        /// shading blocks sit on rows 8 to 10, then a bright green ground row and a yellow strip of
        /// upper half blocks.
        /// </summary>
        public static void DrawSunny()
        {
            Door.TextColor(Door.White);
            // Every row is positioned at column 1 before it is written, so the picture does not
            // rely on where the previous string left the cursor.
            Door.GotoXY(1, 2);
            Door.Write("\u001b[37;44m                                                                               ");
            Door.GotoXY(1, 3);
            // 33;44 draws the sun yellow on blue; the escape back to 37;44 restores the sky for
            // the rest of the row.
            Door.Write("\u001b[37;44m        \u001b[33;44m  ▄████▄  \u001b[37;44m                                                             ");
            Door.GotoXY(1, 4);
            Door.Write("\u001b[37;44m        \u001b[33;44m ■██████■ \u001b[37;44m                                                             ");
            Door.GotoXY(1, 5);
            Door.Write("\u001b[37;44m        \u001b[33;44m  ▀████▀  \u001b[37;44m                                                             ");
            Door.GotoXY(1, 6);
            Door.Write("\u001b[37;44m         \u001b[33;44m        \u001b[37;44m                                                              ");
            Door.GotoXY(1, 7);
            Door.Write("\u001b[37;44m                                                                               ");
            Door.GotoXY(1, 8);
            // 30;1;40 is bold black on black, which terminals commonly show as dark grey. Each
            // shaded segment switches back to 37;44, so the gaps between segments stay sky blue.
            Door.Write("\u001b[37;44m                                                      \u001b[30;1;40m▒░\u001b[37;44m   \u001b[30;1;40m▒░\u001b[37;44m                  ");
            Door.GotoXY(1, 9);
            Door.Write("\u001b[30;1;40m▒▒░\u001b[37;44m                                             \u001b[30;1;40m▒░\u001b[37;44m   \u001b[30;1;40m▒░▒▒▒░░░▒▒░\u001b[37;44m  \u001b[30;1;40m▒▒░\u001b[37;44m          ");
            Door.GotoXY(1, 10);
            Door.Write("\u001b[30;1;40m▒▒▒▒▒░\u001b[37;44m            \u001b[30;1;40m▒▒░░\u001b[37;44m                       \u001b[30;1;40m▒▒░░░▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒░\u001b[37;44m          ");
            Door.GotoXY(1, 11);
            // The two bottom rows carry no sky escape because they are drawn entirely in their own
            // colours: bright green on black here (32;1;40) and yellow on black on row 12 (33;40).
            Door.Write("\u001b[32;1;40m░░▒▒▒▒▒▒▒▒▒▒▒▒░░░░░░░░▒▒▒▒▒▒▒▒▒░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░▒▒▒▒▒▒▒▒▒▒░░░░");
            Door.GotoXY(1, 12);
            Door.Write("\u001b[33;40m▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀");
            // Sets the Door background back to black once the picture is done; every drawer in
            // this class ends this way.
            Door.TextBackground(Door.Black);
        }

        /// <summary>
        /// Uses the same sky, sun and ground as DrawSunny, with cloud blocks (▓) added on rows 2 to
        /// 8. The clouds sit in the same columns that DrawCloudy uses.
        /// </summary>
        public static void DrawPartlyCloudy()
        {
            Door.TextColor(Door.White);
            Door.GotoXY(1, 2);
            Door.Write("\u001b[37;44m                                    ▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓                         ");
            Door.GotoXY(1, 3);
            Door.Write("\u001b[37;44m        \u001b[33;44m  ▄████▄  \u001b[37;44m                      ▓▓▓▓▓▓ ▓▓▓▓                            ");
            Door.GotoXY(1, 4);
            Door.Write("\u001b[37;44m        \u001b[33;44m ■██████■ \u001b[37;44m                                           ▓▓▓▓▓▓ ▓▓▓▓       ");
            Door.GotoXY(1, 5);
            Door.Write("\u001b[37;44m        \u001b[33;44m  ▀████▀  \u001b[37;44m                                         ▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓  ");
            Door.GotoXY(1, 6);
            Door.Write("\u001b[37;44m         \u001b[33;44m        \u001b[37;44m     ▓▓▓ ▓▓▓▓▓▓▓▓                            ▓▓▓▓▓▓▓▓▓▓▓▓▓▓   ");
            Door.GotoXY(1, 7);
            Door.Write("\u001b[37;44m                    ▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓                                         ");
            Door.GotoXY(1, 8);
            Door.Write("\u001b[37;44m                       ▓▓▓▓▓▓▓▓▓▓▓▓▓▓                 \u001b[30;1;40m▒░\u001b[37;44m   \u001b[30;1;40m▒░\u001b[37;44m                  ");
            Door.GotoXY(1, 9);
            Door.Write("\u001b[30;1;40m▒▒░\u001b[37;44m                                             \u001b[30;1;40m▒░\u001b[37;44m   \u001b[30;1;40m▒░▒▒▒░░░▒▒░\u001b[37;44m  \u001b[30;1;40m▒▒░\u001b[37;44m          ");
            Door.GotoXY(1, 10);
            Door.Write("\u001b[30;1;40m▒▒▒▒▒░\u001b[37;44m            \u001b[30;1;40m▒▒░░\u001b[37;44m                       \u001b[30;1;40m▒▒░░░▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒░\u001b[37;44m          ");
            Door.GotoXY(1, 11);
            Door.Write("\u001b[32;1;40m░░▒▒▒▒▒▒▒▒▒▒▒▒░░░░░░░░▒▒▒▒▒▒▒▒▒░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░▒▒▒▒▒▒▒▒▒▒░░░░");
            Door.GotoXY(1, 12);
            Door.Write("\u001b[33;40m▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀");
            Door.TextBackground(Door.Black);
        }

        /// <summary>
        /// Overcast picture: the sky becomes 47;1 (bold, white background) instead of blue, with
        /// DrawPartlyCloudy's clouds minus the sun. The shading and ground rows repeat the sunny
        /// picture's, switching back to 47;1 between segments.
        /// </summary>
        public static void DrawCloudy()
        {
            Door.TextColor(Door.White);

            Door.GotoXY(1, 2);
            Door.Write("\u001b[47;1m                                    ▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓                         ");
            Door.GotoXY(1, 3);
            Door.Write("\u001b[47;1m                                        ▓▓▓▓▓▓ ▓▓▓▓                            ");
            Door.GotoXY(1, 4);
            Door.Write("\u001b[47;1m                                                             ▓▓▓▓▓▓ ▓▓▓▓       ");
            Door.GotoXY(1, 5);
            Door.Write("\u001b[47;1m                                                           ▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓  ");
            Door.GotoXY(1, 6);
            Door.Write("\u001b[47;1m                      ▓▓▓ ▓▓▓▓▓▓▓▓                            ▓▓▓▓▓▓▓▓▓▓▓▓▓▓   ");
            Door.GotoXY(1, 7);
            Door.Write("\u001b[47;1m                    ▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓                                         ");
            Door.GotoXY(1, 8);
            // 47;1 restores the white background but not the foreground, so the bold black from
            // 30;1 stays in effect. Only spaces follow here, so it is never visible.
            Door.Write("\u001b[47;1m                       ▓▓▓▓▓▓▓▓▓▓▓▓▓▓                 \u001b[30;1;40m▒░\u001b[47;1m   \u001b[30;1;40m▒░\u001b[47;1m                  ");
            Door.GotoXY(1, 9);
            Door.Write("\u001b[30;1;40m▒▒░\u001b[47;1m                                             \u001b[30;1;40m▒░\u001b[47;1m   \u001b[30;1;40m▒░▒▒▒░░░▒▒░\u001b[47;1m  \u001b[30;1;40m▒▒░\u001b[47;1m          ");
            Door.GotoXY(1, 10);
            Door.Write("\u001b[30;1;40m▒▒▒▒▒░\u001b[47;1m            \u001b[30;1;40m▒▒░░\u001b[47;1m                       \u001b[30;1;40m▒▒░░░▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒░\u001b[47;1m          ");
            Door.GotoXY(1, 11);
            Door.Write("\u001b[32;1;40m░░▒▒▒▒▒▒▒▒▒▒▒▒░░░░░░░░▒▒▒▒▒▒▒▒▒░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░▒▒▒▒▒▒▒▒▒▒░░░░");
            Door.GotoXY(1, 12);
            Door.Write("\u001b[33;40m▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀");
            Door.TextBackground(Door.Black);
        }

        /// <summary>
        /// DrawCloudy's clouds with backtick drops (and one period) falling from row 4 down to row
        /// 10 between them.
        /// </summary>
        public static void DrawCloudyRain()
        {
            Door.TextColor(Door.White);

            Door.GotoXY(1, 2);
            Door.Write("\u001b[47;1m                                    ▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓                         ");
            Door.GotoXY(1, 3);
            Door.WriteLn("\u001b[47;1m                                        ▓▓▓▓▓▓ ▓▓▓▓                            ");
            Door.GotoXY(1, 4);
            Door.Write("\u001b[47;1m                                     `     ` `               ▓▓▓▓▓▓ ▓▓▓▓       ");
            Door.GotoXY(1, 5);
            Door.Write("\u001b[47;1m                                        `  `     `         ▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓  ");
            Door.GotoXY(1, 6);
            Door.Write("\u001b[47;1m                      ▓▓▓ ▓▓▓▓▓▓▓▓          `  `    `         ▓▓▓▓▓▓▓▓▓▓▓▓▓▓   ");
            Door.GotoXY(1, 7);
            Door.Write("\u001b[47;1m                    ▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓    `  `    `             `    `   `     ");
            Door.GotoXY(1, 8);
            // A 0m reset comes before 47;1 after the shading. 47;1 alone would keep the bold black
            // of 30;1 and draw the following drops in it; the reset returns them to the terminal's
            // default colour.
            Door.Write("\u001b[47;1m                       ▓▓▓▓▓▓▓▓▓▓▓▓▓▓           .     \u001b[30;1;40m▒░\u001b[47;1m   \u001b[30;1;40m▒░\u001b[0m\u001b[47;1m       `  `  `    ");
            Door.GotoXY(1, 9);
            Door.Write("\u001b[30;1;40m▒▒░\u001b[0m\u001b[47;1m                       ` `  ` `              \u001b[30;1;40m▒░\u001b[47;1m   \u001b[30;1;40m▒░▒▒▒░░░▒▒░\u001b[47;1m  \u001b[30;1;40m▒▒░\u001b[47;1m          ");
            Door.GotoXY(1, 10);
            Door.Write("\u001b[30;1;40m▒▒▒▒▒░\u001b[47;1m            \u001b[30;1;40m▒▒░░\u001b[0m\u001b[47;1m         `  `          \u001b[30;1;40m▒▒░░░▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒░\u001b[47;1m          ");
            Door.GotoXY(1, 11);
            Door.Write("\u001b[32;1;40m░░▒▒▒▒▒▒▒▒▒▒▒▒░░░░░░░░▒▒▒▒▒▒▒▒▒░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░▒▒▒▒▒▒▒▒▒▒░░░░");
            Door.GotoXY(1, 12);
            Door.Write("\u001b[33;40m▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀");
            Door.TextBackground(Door.Black);
        }

        /// <summary>
        /// Storm picture: DrawCloudyRain's drops with bolt strokes (▐) mixed into rows 4 to 10.
        /// Unlike the other drawers, it starts by setting a light grey background rather than a
        /// white foreground. Row 2's escape sets only a bold black foreground.
        /// </summary>
        public static void DrawCloudyBolt()
        {
            Door.TextBackground(Door.LightGray);

            Door.GotoXY(1, 2);
            Door.Write("\u001b[30;1m                                    ▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓                         ");
            Door.GotoXY(1, 3);
            Door.Write("\u001b[47;1m                                        ▓▓▓▓▓▓ ▓▓▓▓                            ");
            Door.GotoXY(1, 4);
            // 30;1 switches to bold black for the bolts while the white background from the row's
            // start stays. The drops later on this row are therefore dark as well.
            Door.Write("\u001b[47;1m                                     `     `\u001b[30;1m▐ `   ▐          ▓▓▓▓▓▓ ▓▓▓▓       ");
            Door.GotoXY(1, 5);
            Door.Write("\u001b[47;1m                                        `  ` ▐     ▐       ▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓  ");
            Door.GotoXY(1, 6);
            Door.Write("\u001b[47;1m                      ▓▓▓ ▓▓▓▓▓▓▓▓          ` ▐    `▐ `       ▓▓▓▓▓▓▓▓▓▓▓▓▓▓   ");
            Door.GotoXY(1, 7);
            Door.Write("\u001b[47;1m                    ▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓    `    ▐     ▐`         `    `   `     ");
            Door.GotoXY(1, 8);
            // After the shading, 0m clears everything, then 30;1 and 47;1 restore bold black on
            // white. Drops and bolts after this point are drawn dark rather than in the default
            // colour, unlike the rain picture.
            Door.Write("\u001b[47;1m                       ▓▓▓▓▓▓▓▓▓▓▓▓▓▓           .     \u001b[30;1;40m▒░\u001b[47;1m   \u001b[30;1;40m▒░\u001b[0m\u001b[30;1m\u001b[47;1m       `  `  `    ");
            Door.GotoXY(1, 9);
            Door.Write("\u001b[30;1;40m▒▒░\u001b[0m\u001b[30;1m\u001b[47;1m                      ` ` ▐ ` `              \u001b[30;1;40m▒░\u001b[47;1m   \u001b[30;1;40m▒░▒▒▒░░░▒▒░\u001b[47;1m  \u001b[30;1;40m▒▒░\u001b[47;1m          ");
            Door.GotoXY(1, 10);
            Door.Write("\u001b[30;1;40m▒▒▒▒▒░\u001b[47;1m            \u001b[30;1;40m▒▒░░\u001b[0m\u001b[30;1m\u001b[47;1m        ▐`  `          \u001b[30;1;40m▒▒░░░▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒░\u001b[47;1m          ");
            Door.GotoXY(1, 11);
            Door.Write("\u001b[32;1;40m░░▒▒▒▒▒▒▒▒▒▒▒▒░░░░░░░░▒▒▒▒▒▒▒▒▒░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░▒▒▒▒▒▒▒▒▒▒░░░░");
            Door.GotoXY(1, 12);
            Door.Write("\u001b[33;40m▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀");
            Door.TextBackground(Door.Black);
        }

        /// <summary>
        /// Overcast picture with snow: stars (*) replace the rain drops, mostly in the same
        /// columns, and the ground shading is drawn light instead of dark.
        /// </summary>
        public static void DrawCloudySnow()
        {
            Door.TextColor(Door.White);

            Door.GotoXY(1, 2);
            Door.Write("\u001b[47;1m                                    ▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓                         ");
            Door.GotoXY(1, 3);
            Door.Write("\u001b[47;1m                                        ▓▓▓▓▓▓ ▓▓▓▓                            ");
            Door.GotoXY(1, 4);
            Door.Write("\u001b[47;1m                                           * *               ▓▓▓▓▓▓ ▓▓▓▓       ");
            Door.GotoXY(1, 5);
            Door.Write("\u001b[47;1m                                        *  *     *         ▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓  ");
            Door.GotoXY(1, 6);
            Door.Write("\u001b[47;1m                      ▓▓▓ ▓▓▓▓▓▓▓▓          *  *    *         ▓▓▓▓▓▓▓▓▓▓▓▓▓▓   ");
            Door.GotoXY(1, 7);
            Door.Write("\u001b[47;1m                    ▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓▓    *  *    *             *    *   *     ");
            Door.GotoXY(1, 8);
            // The shading uses 37;47 (white on white background); on rows 9 and 10 the leftmost
            // segments use 30;47 (black on white).
            Door.Write("\u001b[47;1m                       ▓▓▓▓▓▓▓▓▓▓▓▓▓▓           .     \u001b[37;47m▒░\u001b[47;1m   \u001b[37;47m▒░\u001b[0m\u001b[47;1m       *  *  *    ");
            Door.GotoXY(1, 9);
            Door.Write("\u001b[30;47m▒▒░\u001b[0m\u001b[47;1m                       * *  * *              \u001b[37;47m▒░\u001b[47;1m   \u001b[37;47m▒░▒▒▒░░░▒▒░\u001b[47;1m  \u001b[37;47m▒▒░\u001b[47;1m          ");
            Door.GotoXY(1, 10);
            Door.Write("\u001b[30;47m▒▒▒▒▒░            \u001b[37;47m▒▒░░\u001b[0m\u001b[47;1m         *  *          \u001b[37;47m▒▒░░░▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒▒░\u001b[47;1m          ");
            Door.GotoXY(1, 11);
            // The ground row is black shading on white instead of bright green; the yellow strip
            // on row 12 is kept as in the other pictures.
            Door.Write("\u001b[30;47m░░▒▒▒▒▒▒▒▒▒▒▒▒░░░░░░░░▒▒▒▒▒▒▒▒▒░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░░▒▒▒▒▒▒▒▒▒▒░░░░");
            Door.GotoXY(1, 12);
            Door.Write("\u001b[33;40m▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀");
            Door.TextBackground(Door.Black);
        }

        // The sixel pictures of the current-conditions screen have no art yet: each is a blank
        // (black) sixel image of the frame's inside, columns 25 to 54 on rows 3 to 11, at 8 by 16
        // pixels a cell.
        public static void DrawSunnySixel() => DrawBlankSixel();

        public static void DrawCloudySixel() => DrawBlankSixel();

        public static void DrawRainySixel() => DrawBlankSixel();

        public static void DrawStormySixel() => DrawBlankSixel();

        public static void DrawSnowySixel() => DrawBlankSixel();

        /// <summary>
        /// Builds one sixel string in a StringBuilder and hands it to Door.WriteSixel. The string
        /// holds the DCS introducer (ESC P q), the raster attributes, a colour definition, the
        /// pixel bands, then the string terminator.
        /// </summary>
        private static void DrawBlankSixel()
        {
            // Gives 240 by 144 pixels. Height must stay a multiple of 6: the loop emits whole
            // six-pixel bands, and integer division would drop any remainder.
            const int width = 30 * 8, height = 9 * 16;
            // "1;1;240;144 sets a 1:1 pixel aspect and the image size. #0;2;0;0;0 defines colour
            // register 0 in RGB mode (type 2) with 0 percent in each channel, which is black.
            var sixel = new System.Text.StringBuilder($"\u001bPq\"1;1;{width};{height}#0;2;0;0;0");
            // Sixel data covers six pixel rows per band, so 144 / 6 gives 24 bands.
            for (int band = 0; band < height / 6; band++)
            {
                // Each band selects register 0 and uses the ! repeat introducer to send '~' (all
                // six pixels set) 240 times, filling the full width. The closing '-' moves to the
                // start of the next band.
                sixel.Append($"#0!{width}~-");
            }
            // ESC \ is the string terminator that closes the DCS; without it the terminal would
            // keep reading later output as sixel data.
            sixel.Append("\u001b\\");
            // Sixel images are drawn from the cursor position, so the cursor is moved before the
            // data is sent.
            Door.GotoXY(25, 3);
            Door.WriteSixel(sixel.ToString());
        }
    }
}
