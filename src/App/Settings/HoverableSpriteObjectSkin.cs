namespace App.Settings {
    
    using a;
    
    
    public static partial class HoverableSpriteObjectSkin {
        
        public const string EnumName = "HoverableSpriteObjectSkinEnum";
        
        /// <summary>
        /// No skin is defined, so Parse accepts no name.
        /// </summary>
        public enum Skin {
        }
        
        /// <summary>
        /// Every input, null included, reaches the throw, so no text converts to a Skin here.
        /// </summary>
        public static Skin Parse(string o) {
            throw new NullArgumentException("wrong enum value: " + o);
        }
        
        /// <summary>
        /// Empty body; calling it changes nothing.
        /// </summary>
        public static void Initialize() {
            
        }
    }
}
