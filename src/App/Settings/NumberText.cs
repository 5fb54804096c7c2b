/*
 * Turns an integer into display text from a lookup table built on the first call. Keys 1 to 50 and
 * 71 to 100 give their own digits, while 51 to 70 restart at "1" to "20". Any key outside the
 * table falls back to the number's ToString form. The bg flag picks a second table that gets no
 * entries in this class, so with bg set the plain number comes back.
 */
namespace App.Settings {
    using System;
    using System.Collections.Generic;

    public static class NumberText {
        /// <summary>
        /// Stays null until the first ToText call fills it with the 100 entries below, and is then
        /// reused on every later call.
        /// </summary>
        private static Dictionary<int, string> counter;
        /// <summary>
        /// Table consulted when bg is true; it starts empty and nothing in this class adds to it.
        /// </summary>
        private static Dictionary<int, string> counterBg = new Dictionary<int, string>();

        /// <summary>
        /// Picks the table by bg and returns its text for index, or index.ToString() when that
        /// table lacks the key; for example ToText(55) gives "5", ToText(101) gives "101" and
        /// ToText(55, true) gives "55".
        /// </summary>
        public static string ToText(int index, bool bg = false) {
            if( counter == null) {
                counter = new Dictionary<int, string>();
                counter.Add(1, "1");
                counter.Add(2, "2");
                counter.Add(3, "3");
                counter.Add(4, "4");
                counter.Add(5, "5");
                counter.Add(6, "6");
                counter.Add(7, "7");
                counter.Add(8, "8");
                counter.Add(9, "9");
                counter.Add(10, "10");
                counter.Add(11, "11");
                counter.Add(12, "12");
                counter.Add(13, "13");
                counter.Add(14, "14");
                counter.Add(15, "15");
                counter.Add(16, "16");
                counter.Add(17, "17");
                counter.Add(18, "18");
                counter.Add(19, "19");
                counter.Add(20, "20");
                counter.Add(21, "21");
                counter.Add(22, "22");
                counter.Add(23, "23");
                counter.Add(24, "24");
                counter.Add(25, "25");
                counter.Add(26, "26");
                counter.Add(27, "27");
                counter.Add(28, "28");
                counter.Add(29, "29");
                counter.Add(30, "30");
                counter.Add(31, "31");
                counter.Add(32, "32");
                counter.Add(33, "33");
                counter.Add(34, "34");
                counter.Add(35, "35");
                counter.Add(36, "36");
                counter.Add(37, "37");
                counter.Add(38, "38");
                counter.Add(39, "39");
                counter.Add(40, "40");
                counter.Add(41, "41");
                counter.Add(42, "42");
                counter.Add(43, "43");
                counter.Add(44, "44");
                counter.Add(45, "45");
                counter.Add(46, "46");
                counter.Add(47, "47");
                counter.Add(48, "48");
                counter.Add(49, "49");
                counter.Add(50, "50");
                // Keys 51 through 70 restart the count, so key 51 maps to "1" and key 70 to "20".
                counter.Add(51, "1");
                counter.Add(52, "2");
                counter.Add(53, "3");
                counter.Add(54, "4");
                counter.Add(55, "5");
                counter.Add(56, "6");
                counter.Add(57, "7");
                counter.Add(58, "8");
                counter.Add(59, "9");
                counter.Add(60, "10");
                counter.Add(61, "11");
                counter.Add(62, "12");
                counter.Add(63, "13");
                counter.Add(64, "14");
                counter.Add(65, "15");
                counter.Add(66, "16");
                counter.Add(67, "17");
                counter.Add(68, "18");
                counter.Add(69, "19");
                counter.Add(70, "20");
                // From key 71 on, each key maps back to its own digits again.
                counter.Add(71, "71");
                counter.Add(72, "72");
                counter.Add(73, "73");
                counter.Add(74, "74");
                counter.Add(75, "75");
                counter.Add(76, "76");
                counter.Add(77, "77");
                counter.Add(78, "78");
                counter.Add(79, "79");
                counter.Add(80, "80");
                counter.Add(81, "81");
                counter.Add(82, "82");
                counter.Add(83, "83");
                counter.Add(84, "84");
                counter.Add(85, "85");
                counter.Add(86, "86");
                counter.Add(87, "87");
                counter.Add(88, "88");
                counter.Add(89, "89");
                counter.Add(90, "90");
                counter.Add(91, "91");
                counter.Add(92, "92");
                counter.Add(93, "93");
                counter.Add(94, "94");
                counter.Add(95, "95");
                counter.Add(96, "96");
                counter.Add(97, "97");
                counter.Add(98, "98");
                counter.Add(99, "99");
                counter.Add(100, "100");
            }
            // Makes sure a table exists before the bg lookup below reads from it.
            if (counterBg == null) {
                counterBg = new Dictionary<int, string>();
            }

            // Default result, kept whenever the chosen table lacks index, which covers zero,
            // negatives and anything above 100.
            String result = index.ToString();
            if (bg && counterBg.ContainsKey(index)) {
                // ContainsKey has just confirmed the key, so this lookup succeeds and overwrites
                // result.
                counterBg.TryGetValue(index, out result);
            }
            else if (!bg && counter.ContainsKey(index)) {
               // Same pattern for the main table: a hit replaces the ToString default with the
               // mapped text.
               counter.TryGetValue(index, out result);
            }
            return result;
        }
    }
}
