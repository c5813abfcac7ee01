namespace CysaLio
{
    /// <summary>
    /// PC colour numbers for Door.TextColor and Door.TextBackground (0-7 dark, 8-15 bright).
    /// </summary>
    public static class Colors
    {
        public const int Black = 0;
        public const int Green = 2;
        public const int LightGray = 7;
        public const int LightGreen = 10;
        public const int LightRed = 12;
        public const int Yellow = 14;
        public const int White = 15;
    }
}
