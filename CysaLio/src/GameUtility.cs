/*
 * Console drawing helpers for a text-mode game. Each routine sets colors through Door.TextColor
 * and Door.TextBackground, then writes fixed-width strings row by row, calling Door.GotoXY before
 * each row. Together they build dice faces, playing cards, numbered tiles and large block digits
 * from the glyph constants declared below. One lazily created Random is shared by Random, the
 * random DrawDie and DrawCard overloads, AnimateDie and RollDice, so every random pick in the
 * class comes from the same generator. RollDice sits on top: it draws fixed starting faces, then
 * calls AnimateDie, which sleeps and redraws through the random DrawDie, and it keeps the last
 * values drawn so that the screen and the returned TDiceRoll agree. Routines leave colors and
 * cursor where their last write put them, except DrawNumber and EraseNumber, which end with a
 * GotoXY to the given park position.
 */
using System;
using System.Threading;

namespace CysaLio
{
    /// <summary>
    /// Static holder, so callers reach everything as GameUtility.Name; its only mutable state is
    /// the private generator that init creates on first use.
    /// </summary>
    public static class GameUtility
    {
        /// <summary>
        /// Result of RollDice. Because it is a struct, RollDice hands back a copy, and a caller's
        /// later changes to its fields stay in the caller's variable.
        /// </summary>
        public struct TDiceRoll
        {
            /// <summary>
            /// Face value of the first die; RollDice always sets it to 1 through 6, taken from the
            /// last face it drew.
            /// </summary>
            public int Die1;
            /// <summary>
            /// Face value of the second die: 1 through 6 after a two-dice roll, or left at 0 when
            /// RollDice runs with rollOne true.
            /// </summary>
            public int Die2;
            /// <summary>
            /// RollDice never assigns this, so it is false in every result RollDice returns unless
            /// the caller sets it afterwards.
            /// </summary>
            public bool RollOne;
            /// <summary>
            /// Nothing in this class reads or writes this or Die2Used; both start false in a new
            /// TDiceRoll.
            /// </summary>
            public bool Die1Used;
            public bool Die2Used;
        }

        /// <summary>
        /// Glyphs that the drawing routines interpolate into row strings. In this class DOT forms
        /// die pips, the half and full blocks build shadows and block digits, and DARKSHADEDBLOCK
        /// fills the lower part of tiles.
        /// </summary>
        public const char RIGHTPLAYBUTTON = '►';
        public const char LEFTPLAYBUTTON = '◄';
        public const char UPPLAYBUTTON = '▲';
        public const char DOWNPLAYBUTTON = '▼';
        public const char LEFTDOUBLEANGLE = '«';
        public const char RIGHTDOUBLEANGLE = '»';
        public const char GREEKUPPEROMEGA = 'Ω';
        public const char MATHIDENTICALTOSIGN = '≡';
        public const char MATHDIVISIONSIGN = '÷';
        public const char MATHALMOSTEQUALSIGN = '≈';
        public const char LIGHTSHADEDBLOCK = '░';
        public const char MEDIUMSHADEDBLOCK = '▒';
        public const char DARKSHADEDBLOCK = '▓';
        /// <summary>
        /// Written as code 32, the plain ASCII space. Using the constant keeps each row string a
        /// visible count of cells; for example, a die row is exactly seven SPACE or DOT items.
        /// </summary>
        public const char SPACE = (char)(32);
        public const char FULLBLOCK = '█';
        public const char LOWERHALFBLOCK = '▄';
        public const char LEFTHALFBLOCK = '▌';
        public const char RIGHTHALFBLOCK = '▐';
        public const char UPPERHALFBLOCK = '▀';
        /// <summary>
        /// Die pip. Across all six die faces a pip sits only at offset 1, 3 or 5 within the
        /// seven-cell row, which keeps the face symmetric inside its border of spaces.
        /// </summary>
        public const char DOT = '■';

        /// <summary>
        /// Box-drawing set. The tile routines use the single-stroke corners and lines for the outer
        /// border, and mixed single and double pieces inside it to trace digit strokes.
        /// </summary>
        public const char BOXSINGLEVERTICAL = '│';
        public const char BOXSINGLEVERTICALSINGLELEFT = '┤';
        public const char BOXSINGLEVERTICALDOUBLELEFT = '╡';
        public const char BOXDOUBLEVERTICALSINGLELEFT = '╢';
        public const char BOXDOUBLEDOWNSINGLELEFT = '╖';
        public const char BOXSINGLEDOWNDOUBLELEFT = '╕';
        public const char BOXDOUBLEVERTICALDOUBLELEFT = '╣';
        public const char BOXDOUBLEVERTICAL = '║';
        public const char BOXDOUBLEDOWNDOUBLELEFT = '╗';
        public const char BOXDOUBLEUPDOUBLELEFT = '╝';
        public const char BOXDOUBLEUPSINGLELEFT = '╜';
        public const char BOXSINGLEUPDOUBLELEFT = '╛';
        public const char BOXSINGLEDOWNSINGLELEFT = '┐';
        public const char BOXSINGLEUPSINGLERIGHT = '└';
        public const char BOXSINGLEHORIZONTALSINGLEUP = '┴';
        public const char BOXSINGLEHORIZONTALSINGLEDOWN = '┬';
        public const char BOXSINGLEVERTICALSINGLERIGHT = '├';
        public const char BOXSINGLEHORIZONTAL = '─';
        public const char BOXSINGLEVERTICALSINGLEHORIZONTAL = '┼';
        public const char BOXSINGLEVERTICALDOUBLERIGHT = '╞';
        public const char BOXDOUBLEVERTICALSINGLERIGHT = '╟';
        public const char BOXDOUBLEUPDOUBLERIGHT = '╚';
        public const char BOXDOUBLEDOWNDOUBLERIGHT = '╔';
        public const char BOXDOUBLEHORIZONTALDOUBLEUP = '╩';
        public const char BOXDOUBLEHORIZONTALDOUBLEDOWN = '╦';
        public const char BOXDOUBLEVERTICALDOUBLERIGHT = '╠';
        public const char BOXDOUBLEHORIZONTAL = '═';
        public const char BOXDOUBLEHORIZONTALDOUBLEVERTICAL = '╬';
        public const char BOXDOUBLEHORIZONTALSINGLEUP = '╧';
        public const char BOXSINGLEHORIZONTALDOUBLEUP = '╨';
        public const char BOXDOUBLEVERTICALSINGLEDOWN = '╤';
        public const char BOXSINGLEHORIZONTALDOUBLEDOWN = '╥';
        public const char BOXDOUBLEUPSINGLERIGHT = '╙';
        public const char BOXSINGLEUPDOUBLERIGHT = '╘';
        public const char BOXSINGLEDOWNDOUBLERIGHT = '╒';
        public const char BOXDOUBLEDOWNSINGLERIGHT = '╓';
        public const char BOXSINGLEHORIZONTALDOUBLEVERTICAL = '╫';
        public const char BOXDOUBLEHORIZONTALSINGLEVERTICAL = '╪';
        public const char BOXSINGLELEFTSINGLEUP = '┘';
        public const char BOXSINGLEDOWNSINGLERIGHT = '┌';

        /// <summary>
        /// JOKER is the center glyph for rank 15 in both DrawCard overloads. HEART, DIAMOND, CLUB
        /// and SPADE are chosen by suit number 1 to 4.
        /// </summary>
        public const char JOKER = '☻';
        public const char HEART = '♥';
        public const char DIAMOND = '♦';
        public const char CLUB = '♣';
        public const char SPADE = '♠';
        public const char SUN = '☼';
        public const char DEGREE = '°';
        public const char THICKRECT = '▬';

        // ========================================================================

        private static Random? random;

        /// <summary>
        /// Creates the shared generator the first time any random routine runs. Every later call
        /// finds it non-null and reuses the same instance, so all draws come from one sequence
        /// rather than from separately created generators.
        /// </summary>
        private static void init()
        {
            if (random == null)
                random = new Random();
        }

        /// <summary>
        /// Returns a value in the inclusive range min to max by passing max + 1 as the exclusive
        /// bound of Random.Next. For example, Random(1, 6) calls Next(1, 7) and yields 1 through 6,
        /// and Random(3, 3) always yields 3. If min is greater than max, Next throws
        /// ArgumentOutOfRangeException. max must stay below int.MaxValue, because max + 1 would
        /// wrap to int.MinValue and Next would then throw.
        /// </summary>
        public static int Random(int min, int max)
        {
            // Must run before the next line, since the generator field stays null until the first
            // call.
            init();

            // The null-forgiving operator is sound only because init has just guaranteed the field
            // is set.
            return random!.Next(min, max + 1);
        }

        /// <summary>
        /// Writes a single character whose code is the short value cast straight to char. A
        /// negative value turns into a high code unit; for example, -1 becomes 0xFFFF. Passing null
        /// for color or background skips that call, so the color already in effect is kept.
        /// </summary>
        public static void DrawAsciiXY(short ASCII, short column, short row, int? color = null, int? background = null)
        {
            // The casts only unwrap the nullable ints; the null checks are what decide whether
            // Door is called at all.
            if (color != null)
                Door.TextColor((int)color);

            if (background != null)
                Door.TextBackground((int)background);

            // Positions first so the single character lands exactly at column, row, and the cursor
            // ends just after it.
            Door.GotoXY(column, row);
            Door.Write(((char)ASCII).ToString());
        }

        /// <summary>
        /// Draws the given face in a seven-by-three area starting at column, row. The shadow pass
        /// adds an eighth column and a fourth row, so the full footprint is eight by four cells. A
        /// dienum outside 1 to 6 matches no case and draws no face, but the shadow pass below still
        /// runs.
        /// </summary>
        public static void DrawDie(int dienum, short column, short row, int color, int background, bool shadow)
        {
            // Row cursor for the face. Each ++c moves one line down, and it is reset to row before
            // the shadow pass.
            int c = row;

            Door.TextColor(color);
            Door.TextBackground(background);

            // Pip layouts follow the usual die patterns. For instance, 3 is a diagonal at offsets
            // 1, 3 and 5 on rows 0, 1 and 2, and 6 is two columns of three pips at offsets 1 and
            // 5.
            switch (dienum)
            {
                case 1:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{DOT}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    break;
                case 2:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    break;
                case 3:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{DOT}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    break;
                case 4:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    break;
                case 5:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{DOT}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    break;
                case 6:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    break;
            }

            // The shadow sits one cell right and one row down. Column+7 gets a lower half block on
            // row, then full blocks on row+1 and row+2. Row+3 gets a space at column followed by
            // seven upper half blocks over column+1 to column+7.
            if (shadow)
            {
                // Colors change only after the face is done; the face itself uses the caller's
                // colors.
                Door.TextColor(Door.DarkGray);
                Door.TextBackground(Door.Black);

                c = row;
                Door.GotoXY(column + 7, c);
                Door.Write($"{LOWERHALFBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column, ++c);
                Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}");
            }
            else
            {
                Door.TextColor(Door.Black);
                Door.TextBackground(Door.Black);

                c = row;
                Door.GotoXY(column + 7, c);
                Door.Write($"{LOWERHALFBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column, ++c);
                Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}");
            }
        }

        /// <summary>
        /// Same layout as the fixed-face overload, but it picks the face itself and returns the
        /// value it drew, so a caller can show and record one roll in a single call.
        /// </summary>
        public static int DrawDie(short column, short row, int color, int background, bool shadow)
        {
            // Random(1, 6) yields only values that have a case below, so a face is always drawn
            // here.
            int ret = Random(1, 6); int c = row;

            Door.TextColor(color);
            Door.TextBackground(background);

            switch (ret)
            {
                case 1:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{DOT}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    break;
                case 2:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    break;
                case 3:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{DOT}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    break;
                case 4:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    break;
                case 5:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{DOT}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    break;
                case 6:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{DOT}{SPACE}{SPACE}{SPACE}{DOT}{SPACE}");
                    break;
            }

            // Identical shadow and erase geometry to the fixed-face overload: the right column at
            // column+7 on rows row to row+2, and the bottom strip on row+3.
            if (shadow)
            {
                Door.TextColor(Door.DarkGray); 
                Door.TextBackground(Door.Black);

                c = row;
                Door.GotoXY(column + 7, c);
                Door.Write($"{LOWERHALFBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column, ++c);
                Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}");
            }
            else
            {
                Door.TextColor(Door.Black);
                Door.TextBackground(Door.Black);

                c = row;
                Door.GotoXY(column + 7, c);
                Door.Write($"{LOWERHALFBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column, ++c);
                Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}");
            }

            // The returned value is the one now on screen.
            return ret;
        }

        /// <summary>
        /// Redraws a random face at the same spot times times, pausing delay milliseconds before
        /// each draw, and returns the last face drawn. With the defaults of 6 and 300 it draws six
        /// faces and blocks the calling thread for about 1.8 seconds. If times is 0 or negative,
        /// nothing is drawn, nothing sleeps, and the result is 1.
        /// </summary>
        public static int AnimateDie(short column, short row, int color, int background, bool shadow, short times = 6, int delay = 300)
        {
            // Starts at 1 so the method still has a defined result when the loop body never runs.
            int ret = 1;

            for (short i = 0; i < times; ++i)
            {
                // Sleeping before each draw means the first new face appears only after one delay,
                // and no time is spent after the final face.
                Thread.Sleep(delay);
                // Calls the overload without dienum, which picks a new random face. Each pass
                // overwrites ret, so only the final face is returned.
                ret = GameUtility.DrawDie(column, row, color, background, shadow);
            }

            return ret;
        }

        /// <summary>
        /// Draws a card of the given rank and suit in a seven-wide, five-tall face at column, row.
        /// With shadow set, it adds column+7 and row+5, for an eight by six footprint. Unlike the
        /// dice routines, there is no erase branch, so with shadow off the shadow cells are left
        /// exactly as they were.
        /// </summary>
        public static void DrawCard(int card, int suitNumber, short column, short row, int background, bool shadow, bool joker)
        {
            // These defaults stay in force when suitNumber is outside 1 to 4, so such a call draws
            // a heart in foreground 0.
            char suit = HEART;
            int c = row;
            short fg = 0;

            // Hearts and diamonds share foreground 4, and clubs and spades share foreground 0. The
            // joker glyph for rank 15 also takes the color of whichever suit number was passed.
            switch (suitNumber)
            {
                case 1:
                    suit = HEART;
                    fg = 4;
                    break;
                case 2:
                    suit = DIAMOND;
                    fg = 4;
                    break;
                case 3:
                    suit = CLUB;
                    fg = 0;
                    break;
                case 4:
                    suit = SPADE;
                    fg = 0;
                    break;
            }

            // fg is a short and widens to int here. Background comes straight from the caller.
            Door.TextColor(fg);
            Door.TextBackground(background);

            // Rank mapping: 1 and 14 both show A, 2 to 10 show their number, 11 to 13 show J, Q
            // and K, and 15 shows the joker. Any other rank draws no face, but the shadow still
            // follows when requested.
            switch (card)
            {
                case 1:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}A{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{suit}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}A{SPACE}");
                    break;
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                // Rank 10 has two digits, so its top and bottom rows are eight cells wide and
                // reach column+7. When shadow is on, the shadow pass later writes over that eighth
                // cell on both rows.
                case 10:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}{card.ToString()}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{suit}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{card.ToString()}{SPACE}");
                    break;
                // Face cards repeat the number layout, with a single letter in the top-left corner
                // and the same letter mirrored at offset 5 of the bottom row.
                case 11:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}J{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{suit}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}J{SPACE}");
                    break;
                case 12:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}Q{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{suit}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}Q{SPACE}");
                    break;
                case 13:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}K{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{suit}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}K{SPACE}");
                    break;
                case 14:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}A{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{suit}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}A{SPACE}");
                    break;
                // JOKER text plus its two padding spaces makes exactly seven cells, so this face
                // fits the same width as the others.
                case 15:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}JOKER{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{JOKER}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}JOKER{SPACE}");
                    break;
            }

            // The card shadow is two rows taller than the die shadow. Column+7 gets a lower half
            // block on row and full blocks on row+1 to row+4, and the bottom strip goes on row+5.
            if (shadow)
            {
                Door.TextColor(Door.DarkGray);
                Door.TextBackground(Door.Black);

                c = row;
                Door.GotoXY(column + 7, c);
                Door.Write($"{LOWERHALFBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column, ++c);
                Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}");
            }
        }

        /// <summary>
        /// Picks a random rank and suit, draws the card, and returns only the rank; the suit is
        /// shown on screen but not given back. By default ranks run from 2 to 14, with 14 shown as
        /// A. For example, lowAce true and joker true give a range of 1 to 15.
        /// </summary>
        public static int DrawCard(short column, short row, int background, bool shadow, bool joker, bool lowAce)
        {
            char suit = HEART;
            int ret;
            int c = row;
            short fg = 0;
            // n and x are the inclusive bounds handed to Random. The defaults give 2 to 14, which
            // is thirteen ranks with ace high.
            int n = 2, x = 14;

            // With lowAce the range starts at 1. Values 1 and 14 both draw an A, so an ace shows
            // for two of the fourteen possible values, and the caller sees 1 or 14 depending on
            // which came up.
            if (lowAce)
                n = 1;

            // Raising the upper bound to 15 lets the joker face come up, as one of 14 values, or
            // one of 15 when lowAce is also set.
            if (joker)
                x = 15;

            ret = Random(n, x);

            // The suit is drawn after the rank and independently of it, so the joker still
            // consumes a suit pick that affects only its color.
            int rt = Random(1, 4);

            switch (rt)
            {
                case 1:
                    suit = HEART;
                    fg = 4;
                    break;
                case 2:
                    suit = DIAMOND;
                    fg = 4;
                    break;
                case 3:
                    suit = CLUB;
                    fg = 0;
                    break;
                case 4:
                    suit = SPADE;
                    fg = 0;
                    break;
            }

            Door.TextColor(fg);
            Door.TextBackground(background);

            // Same rendering as the fixed overload. Every value from n to x has a case, so a face
            // is always drawn here.
            switch (ret)
            {
                case 1:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}A{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{suit}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}A{SPACE}");
                    break;
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}{ret.ToString()}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{suit}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{ret.ToString()}{SPACE}");
                    break;
                case 11:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}J{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{suit}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}J{SPACE}");
                    break;
                case 12:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}Q{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{suit}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}Q{SPACE}");
                    break;
                case 13:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}K{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{suit}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}K{SPACE}");
                    break;
                case 14:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}A{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{suit}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}A{SPACE}");
                    break;
                case 15:
                    Door.GotoXY(column, row);
                    Door.Write($"{SPACE}JOKER{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{JOKER}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
                    Door.GotoXY(column, ++c);
                    Door.Write($"{SPACE}JOKER{SPACE}");
                    break;
            }

            // Same shadow geometry as the fixed overload: column+7 on row to row+4, and the bottom
            // strip on row+5. With shadow off, these cells are left untouched.
            if (shadow)
            {
                Door.TextColor(Door.DarkGray);
                Door.TextBackground(Door.Black);

                c = row;
                Door.GotoXY(column + 7, c);
                Door.Write($"{LOWERHALFBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column + 7, ++c);
                Door.Write($"{FULLBLOCK}");
                Door.GotoXY(column, ++c);
                Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}");
            }

            // The rank is returned even when it was drawn as a two-digit 10 or as the high ace 14.
            return ret;
        }

        /// <summary>
        /// Writes line back to back times times, with no separator, so ("-", 3) produces "---". A
        /// times of 0 or less writes nothing.
        /// </summary>
        public static void WriteMulti(string line, short times)
        {
            for (short i = 0; i < times; ++i)
            {
                Door.Write(line);
            }
        }

        /// <summary>
        /// Draws a numbered tile seven cells wide and nine rows tall: a top border, three digit
        /// rows, a row of lower half blocks, three rows of dark-shaded fill, and a bottom border.
        /// Only the strings "1" to "9" match a digit. Anything else, including "0", "10" or null,
        /// which a string switch matches to no case, skips the digit rows, so the rest is drawn
        /// three rows higher and the tile is six rows tall.
        /// </summary>
        public static void DrawBox(string alphanum, int column, int row, int foreground, int background, bool shadow)
        {
            // c stays fixed while r is post-incremented after each GotoXY, so every Write lands
            // one line below the previous one.
            int c = column; int r = row;

            Door.TextColor(foreground);
            Door.TextBackground(background);

            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEDOWNSINGLELEFT}");

            // Each digit occupies cells 1 to 5 between the side borders at cells 0 and 6, and is
            // traced with double-stroke corners joined by single horizontal lines.
            switch (alphanum)
            {
                case "1":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{BOXDOUBLEVERTICAL}{SPACE}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{SPACE}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "2":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "3":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEVERTICALSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "4":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEVERTICALSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "5":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "6":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEVERTICALSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "7":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{SPACE}{BOXDOUBLEVERTICAL}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "8":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEVERTICALSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEVERTICALSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "9":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEVERTICALSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
            }

            // The lower half block row closes the digit area visually before the shaded fill
            // begins on the next row.
            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEVERTICAL}{LOWERHALFBLOCK}{LOWERHALFBLOCK}{LOWERHALFBLOCK}{LOWERHALFBLOCK}{LOWERHALFBLOCK}{BOXSINGLEVERTICAL}");
            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEVERTICAL}");
            // The fill switches to Door.DarkGray and then back to foreground before the right
            // border. Without that restore, the right border and every later row would also be
            // drawn dark gray.
            Door.TextColor(Door.DarkGray);
            Door.Write($"{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}");
            Door.TextColor(foreground);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.TextColor(Door.DarkGray);
            Door.Write($"{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}");
            Door.TextColor(foreground);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.TextColor(Door.DarkGray);
            Door.Write($"{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}");
            Door.TextColor(foreground);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.GotoXY(c, r++);
            // With a matched digit this bottom border lands on row+8, which is the last of the
            // nine rows.
            Door.Write($"{BOXSINGLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLELEFTSINGLEUP}");

            // The tile shadow uses Door.DarkGray on the caller's background rather than on
            // Door.Black as the dice do. The shadow is always sized for the nine-row tile, whether
            // or not a digit was drawn.
            if (shadow)
            {
                Door.TextColor(Door.DarkGray);
                Door.TextBackground(background);

                r = row;
                Door.GotoXY(column + 7, r);
                Door.Write($"{LOWERHALFBLOCK}");
                // Eight full blocks cover rows row+1 to row+8 at column+7, and the bottom strip
                // then goes on row+9.
                for (int up = 0; up < 8; ++up)
                {
                    Door.GotoXY(column + 7, ++r);
                    Door.Write($"{FULLBLOCK}");
                }
                Door.GotoXY(column, ++r);
                Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}");
            }
        }

        /// <summary>
        /// Its body matches DrawBox line for line, so it produces the same nine-row numbered tile
        /// and the same shadow for the same arguments.
        /// </summary>
        public static void DrawBox12(string alphanum, int column, int row, int foreground, int background, bool shadow)
        {
            int c = column; int r = row;

            Door.TextColor(foreground);
            Door.TextBackground(background);

            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEDOWNSINGLELEFT}");

            switch (alphanum)
            {
                case "1":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{BOXDOUBLEVERTICAL}{SPACE}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{SPACE}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "2":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "3":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEVERTICALSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "4":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEVERTICALSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "5":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "6":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEVERTICALSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "7":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{SPACE}{BOXDOUBLEVERTICAL}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "8":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEVERTICALSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEVERTICALSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "9":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEVERTICALSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
            }

            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEVERTICAL}{LOWERHALFBLOCK}{LOWERHALFBLOCK}{LOWERHALFBLOCK}{LOWERHALFBLOCK}{LOWERHALFBLOCK}{BOXSINGLEVERTICAL}");
            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.TextColor(Door.DarkGray);
            Door.Write($"{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}");
            Door.TextColor(foreground);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.TextColor(Door.DarkGray);
            Door.Write($"{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}");
            Door.TextColor(foreground);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.TextColor(Door.DarkGray);
            Door.Write($"{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}");
            Door.TextColor(foreground);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLELEFTSINGLEUP}");

            // As in DrawBox, the shadow is Door.DarkGray on the given background, spans row to
            // row+8 at column+7, and puts its bottom strip on row+9.
            if (shadow)
            {
                Door.TextColor(Door.DarkGray);
                Door.TextBackground(background);

                r = row;
                Door.GotoXY(column + 7, r);
                Door.Write($"{LOWERHALFBLOCK}");
                for (int up = 0; up < 8; ++up)
                {
                    Door.GotoXY(column + 7, ++r);
                    Door.Write($"{FULLBLOCK}");
                }
                Door.GotoXY(column, ++r);
                Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}");
            }
        }

        /// <summary>
        /// Its body also matches DrawBox line for line. The same arguments give the same tile, the
        /// same six-row tile for an unmatched string, and the same shadow.
        /// </summary>
        public static void DrawGrid(string alphanum, int column, int row, int foreground, int background, bool shadow)
        {
            int c = column; int r = row;

            Door.TextColor(foreground);
            Door.TextBackground(background);

            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEDOWNSINGLELEFT}");

            switch (alphanum)
            {
                case "1":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{BOXDOUBLEVERTICAL}{SPACE}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{SPACE}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "2":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "3":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEVERTICALSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "4":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEVERTICALSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "5":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "6":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEVERTICALSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "7":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{SPACE}{BOXDOUBLEVERTICAL}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{SPACE}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "8":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEVERTICALSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEVERTICALSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
                case "9":
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEDOWNSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXDOUBLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXDOUBLEVERTICALSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{BOXSINGLEVERTICAL}{SPACE}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXDOUBLEUPSINGLELEFT}{SPACE}{BOXSINGLEVERTICAL}");
                    break;
            }

            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEVERTICAL}{LOWERHALFBLOCK}{LOWERHALFBLOCK}{LOWERHALFBLOCK}{LOWERHALFBLOCK}{LOWERHALFBLOCK}{BOXSINGLEVERTICAL}");
            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.TextColor(Door.DarkGray);
            Door.Write($"{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}");
            Door.TextColor(foreground);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.TextColor(Door.DarkGray);
            Door.Write($"{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}");
            Door.TextColor(foreground);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.TextColor(Door.DarkGray);
            Door.Write($"{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}");
            Door.TextColor(foreground);
            Door.Write($"{BOXSINGLEVERTICAL}");
            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLELEFTSINGLEUP}");

            // Same fixed nine-row shadow as DrawBox, drawn whether or not a digit row was written.
            if (shadow)
            {
                Door.TextColor(Door.DarkGray);
                Door.TextBackground(background);

                r = row;
                Door.GotoXY(column + 7, r);
                Door.Write($"{LOWERHALFBLOCK}");
                for (int up = 0; up < 8; ++up)
                {
                    Door.GotoXY(column + 7, ++r);
                    Door.Write($"{FULLBLOCK}");
                }
                Door.GotoXY(column, ++r);
                Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}");
            }
        }

        /// <summary>
        /// Draws a tile with no digit: a top border, one row of upper half blocks, six dark-shaded
        /// rows, and a bottom border. That makes nine rows in the same seven-cell width as DrawBox
        /// with a digit, so drawing it at the same column and row covers a numbered tile
        /// completely.
        /// </summary>
        public static void ShutBox(int column, int row, int foreground, int background, bool shadow)
        {
            int c = column; int r = row;

            Door.TextColor(foreground);
            Door.TextBackground(background);

            Door.GotoXY(c, r++);
            Door.Write($"{BOXSINGLEDOWNSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEDOWNSINGLELEFT}");
            Door.GotoXY(c, r++);
            // The upper half blocks sit where a numbered tile has its first digit row. From there
            // the shaded fill continues down, so the whole tile below the border reads as one
            // covered face.
            Door.Write($"{BOXSINGLEVERTICAL}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{BOXSINGLEVERTICAL}");

            // Six passes fill rows row+2 to row+7, restoring foreground after each fill so the
            // right border keeps the caller's color.
            for (int y = 0; y < 6; ++y)
            {
                Door.GotoXY(c, r++);
                Door.Write($"{BOXSINGLEVERTICAL}");
                Door.TextColor(Door.DarkGray);
                Door.Write($"{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}{DARKSHADEDBLOCK}");
                Door.TextColor(foreground);
                Door.Write($"{BOXSINGLEVERTICAL}");
            }

            Door.GotoXY(c, r++);
            // The bottom border lands on row+8, matching the last row of a numbered tile.
            Door.Write($"{BOXSINGLEUPSINGLERIGHT}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLEHORIZONTAL}{BOXSINGLELEFTSINGLEUP}");
            
            if (shadow)
            {
                Door.TextColor(Door.DarkGray);
                Door.TextBackground(background);

                r = row;
                Door.GotoXY(column + 7, r);
                Door.Write($"{LOWERHALFBLOCK}");
                // The @ prefix lets the keyword do serve as the loop variable. The loop writes the
                // same eight full blocks as the DrawBox shadow, on rows row+1 to row+8.
                for (int @do = 0; @do < 8; ++@do)
                {
                    Door.GotoXY(column + 7, ++r);
                    Door.Write($"{FULLBLOCK}");
                }
                Door.GotoXY(column, ++r);
                Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}");
            }
        }

        /// <summary>
        /// Draws a large five-by-three block digit for num 1 to 12, then moves the cursor to parkX,
        /// parkY. Any other num draws nothing, but the colors are still set and the cursor is still
        /// parked.
        /// </summary>
        public static void DrawNumber(int num, int column, int row, int foreground, int background, int parkX, int parkY)
        {
            int c = column; int r = row;

            Door.TextColor(foreground);
            Door.TextBackground(background);

            // Digits 1 to 9 use cells 1 to 3 and leave cells 0 and 4 blank. Upper half blocks give
            // the bottom row a half-height edge, so each glyph looks two and a half rows tall.
            switch (num)
            {
                case 1:
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{SPACE}{FULLBLOCK}{SPACE}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{SPACE}{FULLBLOCK}{SPACE}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{SPACE}{UPPERHALFBLOCK}{SPACE}{SPACE}");
                    break;
                case 2:
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{FULLBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{FULLBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{SPACE}");
                    break;
                case 3:
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{FULLBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{FULLBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{SPACE}");
                    break;
                case 4:
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{FULLBLOCK}{SPACE}{FULLBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{FULLBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{UPPERHALFBLOCK}{SPACE}");
                    break;
                case 5:
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{FULLBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{FULLBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{SPACE}");
                    break;
                case 6:
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{FULLBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{FULLBLOCK}{UPPERHALFBLOCK}{FULLBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{SPACE}");
                    break;
                case 7:
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{FULLBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{FULLBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{SPACE}{SPACE}{UPPERHALFBLOCK}{SPACE}");
                    break;
                case 8:
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{FULLBLOCK}{UPPERHALFBLOCK}{FULLBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{FULLBLOCK}{UPPERHALFBLOCK}{FULLBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{SPACE}");
                    break;
                case 9:
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{FULLBLOCK}{UPPERHALFBLOCK}{FULLBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{FULLBLOCK}{SPACE}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{SPACE}");
                    break;
                // Two-digit values use all five cells: cell 0 is the leading 1, cell 1 is the gap,
                // and cells 2 to 4 hold the second digit. For example, 12 places a 2 in cells 2 to
                // 4.
                case 10:
                    Door.GotoXY(c, r++);
                    Door.Write($"{FULLBLOCK}{SPACE}{FULLBLOCK}{UPPERHALFBLOCK}{FULLBLOCK}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{FULLBLOCK}{SPACE}{FULLBLOCK}{SPACE}{FULLBLOCK}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{UPPERHALFBLOCK}{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}");
                    break;
                case 11:
                    Door.GotoXY(c, r++);
                    Door.Write($"{FULLBLOCK}{SPACE}{SPACE}{SPACE}{FULLBLOCK}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{FULLBLOCK}{SPACE}{SPACE}{SPACE}{FULLBLOCK}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{UPPERHALFBLOCK}{SPACE}{SPACE}{SPACE}{UPPERHALFBLOCK}");
                    break;
                case 12:
                    Door.GotoXY(c, r++);
                    Door.Write($"{FULLBLOCK}{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{FULLBLOCK}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{FULLBLOCK}{SPACE}{FULLBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}");
                    Door.GotoXY(c, r++);
                    Door.Write($"{UPPERHALFBLOCK}{SPACE}{UPPERHALFBLOCK}{UPPERHALFBLOCK}{UPPERHALFBLOCK}");
                    break;
            }

            // Parking moves the cursor to a spot the caller chooses, so the next output does not
            // continue from the end of the digit.
            Door.GotoXY(parkX, parkY);
        }

        /// <summary>
        /// Blanks the same five-by-three area that DrawNumber writes, using spaces in the given
        /// background, then parks the cursor at parkX, parkY. Foreground is still set, although
        /// spaces show only the background.
        /// </summary>
        public static void EraseNumber(int column, int row, int foreground, int background, int parkX, int parkY)
        {
            int c = column; int r = row;

            Door.TextColor(foreground);
            Door.TextBackground(background);

            Door.GotoXY(c, r++);
            Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
            Door.GotoXY(c, r++);
            Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");
            Door.GotoXY(c, r++);
            Door.Write($"{SPACE}{SPACE}{SPACE}{SPACE}{SPACE}");

            // Parks the cursor exactly as DrawNumber does, so the two can alternate at the same
            // position without the cursor drifting.
            Door.GotoXY(parkX, parkY);
        }

        /// <summary>
        /// Rolls one or two dice with a short animation and returns the final faces. It draws fixed
        /// starting faces, runs two rounds of AnimateDie with 2 redraws at 100 ms each, and keeps
        /// the faces from the second round. Two dice take eight timed redraws, about 800 ms, and
        /// one die takes four, about 400 ms, all blocking the calling thread.
        /// </summary>
        public static TDiceRoll RollDice(short die1X, short die1Y, short die2X, short die2Y, int foreground, int background, bool shadow, bool rollOne)
        {
            // Die2 must start at 0 because it is the value left for one-die rolls. The three bool
            // fields start false.
            TDiceRoll diceRoll = new TDiceRoll { Die1 = 0, Die2 = 0 };

            // start with a stable display
            GameUtility.DrawDie(1, die1X, die1Y, foreground, background, shadow);

            // With rollOne, the second die is drawn once as a 6 in foreground 0 on background 0
            // with no shadow, so its shadow cells are painted Door.Black on Door.Black. It is
            // never animated afterwards.
            if (!rollOne)
                GameUtility.DrawDie(6, die2X, die2Y, foreground, background, shadow);
            else
                GameUtility.DrawDie(6, die2X, die2Y, 0, 0, false);

            // The faces from this first round are discarded and serve only as motion on screen.
            GameUtility.AnimateDie(die1X, die1Y, foreground, background, shadow, 2, 100);

            // Each die animates in turn rather than both together, so the first die finishes a
            // round before the second one starts moving.
            if (!rollOne)
                GameUtility.AnimateDie(die2X, die2Y, foreground, background, shadow, 2, 100);

            // permanent roll
            diceRoll.Die1 = GameUtility.AnimateDie(die1X, die1Y, foreground, background, shadow, 2, 100);

            // Die2 is assigned only for two-die rolls. Each die's stored value is the last face
            // AnimateDie drew, so what the player sees matches the returned numbers.
            if (!rollOne)
                diceRoll.Die2 = GameUtility.AnimateDie(die2X, die2Y, foreground, background, shadow, 2, 100);

            // The caller receives a copy of the struct, with RollOne, Die1Used and Die2Used still
            // false.
            return diceRoll;
        }

        /// <summary>
        /// Tests the lowest bit, so the result holds for negative values too under two's
        /// complement. For example, -3 &amp; 1 is 1, which gives false, while -4 and 0 give true.
        /// </summary>
        public static bool IsEven(long longValue)
        {
            return (longValue & 1) == 0;
        }

        /// <summary>
        /// Same low-bit rule for int arguments. This overload is chosen for int values instead of
        /// widening them to long.
        /// </summary>
        public static bool IsEven(int intValue)
        {
            return (intValue & 1) == 0;
        }
    }
}
