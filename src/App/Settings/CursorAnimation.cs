/*
 * Supplies the cursor animation's frame names as a new one-item list.
 */
namespace App.Settings {
    public static class CursorAnimation {
        
        public static System.Collections.Generic.List<string> GetFrames() {
            return new System.Collections.Generic.List<string> {
                    "cursor0_idle0"};
        }
    }
}
