namespace CysaLio
{
    /// <summary>
    /// PC colour numbers for Door.TextColor and Door.TextBackground (0-7 dark, 8-15 bright).
    /// </summary>
    public static class Colors
    {
        public const int Black = 0;
        public const int Green_Low = 2;
        public const int LightGray = 7;
        public const int LG_High = 10;
        public const int Green_High = 10;
        public const int LR_High = 12;
        public const int Yellow_High = 14;
        public const int White_High = 15;
    }

    public static class Color
    {
        public const int Black = 0;
    }

    public enum ColorCodes
    {
        BrightGreen = 10,
        BrightRed = 12
    }

    public static class Constants
    {
        public const int LightGray = 7;
        public const int DarkGray = 8;
        public const int Yellow = 14;
        public const int White = 15;
    }
}
