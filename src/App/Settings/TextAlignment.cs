/*
 * Maps the nine text alignment names to an enum with fixed integer values. Parse turns an exact
 * name into its member, and Register passes every name to GameContext.Set under the
 * "TextAlignmentEnum" key.
 */
namespace App.Settings {
    
    using a;
    
    
    public static class TextAlignment {
        
        public const string EnumName = "TextAlignmentEnum";
        
        /// <summary>
        /// Values are fixed at 0 to 8 in declaration order, so inserting or reordering members
        /// changes the number each name casts to.
        /// </summary>
        public enum Alignment {
            
            Left = 0,
            
            Justified = 1,
            
            Bottom = 2,
            
            Top = 3,
            
            TopLeft = 4,
            
            Right = 5,
            
            Center = 6,
            
            MiddleJustified = 7,
            
            MiddleLeft = 8,
        }
        
        /// <summary>
        /// String == compares ordinally and case-sensitively, so only exact member names match;
        /// "left" or " Left" reaches the throw.
        /// </summary>
        public static TextAlignment.Alignment Parse(string o) {
            if ((o == "Left")) {
                return TextAlignment.Alignment.Left;
            }
            if ((o == "Justified")) {
                return TextAlignment.Alignment.Justified;
            }
            if ((o == "Bottom")) {
                return TextAlignment.Alignment.Bottom;
            }
            if ((o == "Top")) {
                return TextAlignment.Alignment.Top;
            }
            if ((o == "TopLeft")) {
                return TextAlignment.Alignment.TopLeft;
            }
            if ((o == "Right")) {
                return TextAlignment.Alignment.Right;
            }
            if ((o == "Center")) {
                return TextAlignment.Alignment.Center;
            }
            if ((o == "MiddleJustified")) {
                return TextAlignment.Alignment.MiddleJustified;
            }
            if ((o == "MiddleLeft")) {
                return TextAlignment.Alignment.MiddleLeft;
            }
            // Null input also ends here, since concatenation renders null as empty and the message
            // becomes "wrong enum value: ".
            throw new a.NullArgumentException("wrong enum value: " + o);
        }
        
        /// <summary>
        /// Sends each name as a plain string in enum order, using the literal that EnumName also
        /// holds, without going through Parse or the enum values.
        /// </summary>
        public static void Register() {
            GameContext.Set("TextAlignmentEnum", "Left");
            GameContext.Set("TextAlignmentEnum", "Justified");
            GameContext.Set("TextAlignmentEnum", "Bottom");
            GameContext.Set("TextAlignmentEnum", "Top");
            GameContext.Set("TextAlignmentEnum", "TopLeft");
            GameContext.Set("TextAlignmentEnum", "Right");
            GameContext.Set("TextAlignmentEnum", "Center");
            GameContext.Set("TextAlignmentEnum", "MiddleJustified");
            GameContext.Set("TextAlignmentEnum", "MiddleLeft");
        }
    }
}
