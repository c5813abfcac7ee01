namespace CysaLio
{
    /// <summary>
    /// Allowed-character sets for input prompts; a typed key is matched against these strings.
    /// </summary>
    public static class CharacterMask
    {
        /// <summary>
        /// Any character on the keyboard
        /// </summary>
        public const string All = "`1234567890-=\\qwertyuiop[]asdfghjkl;'zxcvbnm,./~!@#$%^&*()_+|QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>? ";
        /// <summary>
        /// Alphabet characters only
        /// </summary>
        public const string Alpha = "qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM";
        /// <summary>
        /// Alphabet characters + space
        /// </summary>
        public const string AlphaWithSpace = "qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM ";
        /// <summary>
        /// Numbers only 
        /// </summary>
        public const string Numeric = "1234567890";
        /// <summary>
        /// Numbers only with space added
        /// </summary>
        public const string NumericWithSpace = "1234567890 ";
        /// <summary>
        /// Alphanumeric values
        /// </summary>
        public const string Alphanumeric = "qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM1234567890";
        /// <summary>
        /// Alphanumeric values plus space
        /// </summary>
        public const string AlphanumericWithSpace = "qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM1234567890 ";
        /// <summary>
        /// Characters allowed for file names
        /// </summary>
        public const string FileName = "1234567890-=\\qwertyuiop[]asdfghjkl;'zxcvbnm,.~!@#$%^&*()_+QWERTYUIOP{}ASDFGHJKL:ZXCVBNM ";
        /// <summary>
        /// Characters allowed for file names and wildcard instances
        /// </summary>
        public const string FileNameWithWildcard = "1234567890-=\\qwertyuiop[]asdfghjkl;'zxcvbnm,.~!@#$%^&*()_+QWERTYUIOP{}ASDFGHJKL:ZXCVBNM? ";
        /// <summary>
        /// Numeric list with Cancel
        /// </summary>
        public const string NumericListWithCancel = "1234567890,cC ";
        /// <summary>
        /// Numeric list with Abort
        /// </summary>
        public const string NumericListWithAbort = "1234567890,aA ";
        /// <summary>
        /// Numbers with Abort
        /// </summary>
        public const string NumericWithAbort = "1234567890aA ";
        /// <summary>
        /// Characters allowed for the YesNo prompts
        /// </summary>        
        public const string YesNo = "YyNn";
        /// <summary>
        /// Characters allowed for the Slow/Fast prompts
        /// </summary>
        public const string SlowFast = "SsFf";
        /// <summary>
        /// Characters allowed Verbose/Condensed prompts
        /// </summary>
        public const string VerboseCondensed = "VvCc";
    }

}
