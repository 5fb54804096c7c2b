namespace App.Settings {
    
    using a;
    
    
    public static partial class ProgressbarSkin {
        
        public const string EnumName = "ProgressbarSkinEnum";
        
        /// <summary>
        /// No skin is defined, so Parse accepts no name.
        /// </summary>
        public enum Skin {
        }
        
        public static Skin Parse(string o) {
            throw new NullArgumentException("wrong enum value: " + o);
        }
        
        public static void Initialize() {
            
        }
    }
}
