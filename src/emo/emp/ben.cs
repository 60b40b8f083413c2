/*
 * Holds 374 text values packed end to end as UTF-8 bytes in one shared buffer, and hands each one
 * out through its own parameterless accessor. Every accessor pairs a fixed cache slot with a fixed
 * byte offset and byte length. On the first call the slot is null, so the accessor decodes that
 * byte range, stores the string in the slot and returns it. Later calls return the stored string
 * without touching the buffer. Both static arrays must be assigned before any accessor runs: the
 * byte buffer must hold at least 8452 bytes and the cache at least 374 slots.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace aua
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal partial class ben
    {
        /// <summary>
        /// Shared source buffer for every accessor. Each accessor reads its own contiguous byte
        /// range, and the ranges follow one another with no gaps. The last range ends at byte 8452
        /// (8427 + 25), so a shorter array makes the later accessors throw when they decode.
        /// </summary>
        internal static byte[] emc;

        /// <summary>
        /// Cache of decoded strings, indexed by accessor slot 0 through 373. A null entry means
        /// that slot has not been decoded yet. Once filled, a slot is read back and never
        /// rewritten, because the accessors only decode when the slot is null.
        /// </summary>
        internal static string[] emd;

        /// <summary>
        /// Decodes count bytes starting at offset in the shared buffer, writes the result into slot
        /// index, and returns it. Every accessor calls it only when its slot is still null, so each
        /// slot is normally decoded once per process.
        /// </summary>
        private static string DecodeString(int index, int offset, int count)
        {
            string value;

            // The count is a byte count, not a character count: a multi-byte UTF-8 sequence yields
            // fewer characters than bytes. A range that cuts a sequence in half decodes the broken
            // part as replacement characters. If offset plus count runs past the end of the
            // buffer, GetString throws ArgumentOutOfRangeException. A null buffer makes it throw
            // ArgumentNullException.
            value = Encoding.UTF8.GetString(emc, offset, count);
            // The store happens only after decoding succeeds, so a throwing decode leaves the slot
            // null and the next call tries again. Two threads calling the same accessor at once
            // may both decode and both store. The strings have equal content but can be different
            // instances.
            emd[index] = value;
            // Returns the same instance that was just cached, so the first caller and later
            // callers get equal strings.
            return value;
        }

        /// <summary>
        /// Pattern shared by every accessor below: read the slot, and if it is null fall back to
        /// DecodeString with this accessor's fixed slot, offset and length. If the cache array
        /// itself is null, the slot read throws NullReferenceException before any decoding happens.
        /// </summary>
        public static string A()
        {
            // Slot 0 covers bytes 0 to 100 (101 bytes), so the next range starts at 101. Each
            // offset equals the previous offset plus the previous length. Changing one length
            // therefore means shifting the buffer contents and every later offset together.
            return emd[0] ?? DecodeString(0, 0, 101);
        }

        public static string a()
        {
            // Worked check of the chaining rule: 101 + 314 = 415, which is exactly where slot 2
            // starts. At 314 bytes, this is one of the longer ranges.
            return emd[1] ?? DecodeString(1, 101, 314);
        }

        public static string B()
        {
            // Starts at 415 and takes 96 bytes, ending at 511, where slot 3 begins.
            return emd[2] ?? DecodeString(2, 415, 96);
        }

        public static string b()
        {
            // 511 + 129 = 640, the start of slot 4. A 129-byte range yields at most 129
            // characters, and fewer if any byte sequences are multi-byte.
            return emd[3] ?? DecodeString(3, 511, 129);
        }

        public static string C()
        {
            // Slot 4 reads bytes 640 to 653. Slot 5 picks up at 654.
            return emd[4] ?? DecodeString(4, 640, 14);
        }

        public static string c()
        {
            return emd[5] ?? DecodeString(5, 654, 21);
        }

        public static string D()
        {
            // 675 + 17 = 692, matching the offset used by slot 7.
            return emd[6] ?? DecodeString(6, 675, 17);
        }

        public static string d()
        {
            return emd[7] ?? DecodeString(7, 692, 13);
        }

        public static string E()
        {
            // At 162 bytes this range runs from 705 to 866, and slot 9 begins at 867.
            return emd[8] ?? DecodeString(8, 705, 162);
        }

        public static string e()
        {
            return emd[9] ?? DecodeString(9, 867, 34);
        }

        public static string F()
        {
            // A 2-byte range (901 and 902) decodes to one or two characters, depending on whether
            // the two bytes form a single UTF-8 sequence.
            return emd[10] ?? DecodeString(10, 901, 2);
        }

        public static string f()
        {
            return emd[11] ?? DecodeString(11, 903, 13);
        }

        public static string G()
        {
            return emd[12] ?? DecodeString(12, 916, 12);
        }

        public static string g()
        {
            return emd[13] ?? DecodeString(13, 928, 8);
        }

        public static string H()
        {
            return emd[14] ?? DecodeString(14, 936, 9);
        }

        public static string h()
        {
            // 945 + 42 = 987, the offset passed by slot 16.
            return emd[15] ?? DecodeString(15, 945, 42);
        }

        public static string I()
        {
            return emd[16] ?? DecodeString(16, 987, 23);
        }

        public static string i()
        {
            // Slots 17 and 18 both use 6-byte ranges, back to back at 1010 and 1016. They are
            // separate slots, so each is cached on its own even if the bytes happened to match.
            return emd[17] ?? DecodeString(17, 1010, 6);
        }

        public static string J()
        {
            return emd[18] ?? DecodeString(18, 1016, 6);
        }

        public static string j()
        {
            return emd[19] ?? DecodeString(19, 1022, 11);
        }

        public static string K()
        {
            return emd[20] ?? DecodeString(20, 1033, 14);
        }

        public static string k()
        {
            return emd[21] ?? DecodeString(21, 1047, 17);
        }

        public static string L()
        {
            return emd[22] ?? DecodeString(22, 1064, 12);
        }

        public static string l()
        {
            return emd[23] ?? DecodeString(23, 1076, 17);
        }

        public static string M()
        {
            return emd[24] ?? DecodeString(24, 1093, 17);
        }

        public static string m()
        {
            return emd[25] ?? DecodeString(25, 1110, 13);
        }

        public static string N()
        {
            return emd[26] ?? DecodeString(26, 1123, 10);
        }

        public static string n()
        {
            // Takes 76 bytes from 1133, ending at 1208. Slot 28 therefore starts at 1209.
            return emd[27] ?? DecodeString(27, 1133, 76);
        }

        public static string O()
        {
            return emd[28] ?? DecodeString(28, 1209, 5);
        }

        public static string o()
        {
            return emd[29] ?? DecodeString(29, 1214, 8);
        }

        public static string P()
        {
            // 1222 + 78 = 1300, where slot 31 starts. That slot in turn ends at 1353, just before
            // slot 32 at 1354.
            return emd[30] ?? DecodeString(30, 1222, 78);
        }

        public static string p()
        {
            return emd[31] ?? DecodeString(31, 1300, 54);
        }

        public static string Q()
        {
            // 86 bytes from 1354 end at 1439, and slot 33 begins at 1440.
            return emd[32] ?? DecodeString(32, 1354, 86);
        }

        public static string q()
        {
            return emd[33] ?? DecodeString(33, 1440, 47);
        }

        public static string R()
        {
            return emd[34] ?? DecodeString(34, 1487, 44);
        }

        public static string r()
        {
            return emd[35] ?? DecodeString(35, 1531, 18);
        }

        public static string S()
        {
            return emd[36] ?? DecodeString(36, 1549, 10);
        }

        public static string s()
        {
            return emd[37] ?? DecodeString(37, 1559, 10);
        }

        public static string T()
        {
            return emd[38] ?? DecodeString(38, 1569, 29);
        }

        public static string t()
        {
            return emd[39] ?? DecodeString(39, 1598, 51);
        }

        public static string U()
        {
            // A single byte at 1649. Decoding one byte always gives exactly one character, which
            // is the replacement character if the byte does not stand alone in UTF-8. Slot 41
            // continues at 1650.
            return emd[40] ?? DecodeString(40, 1649, 1);
        }

        public static string u()
        {
            return emd[41] ?? DecodeString(41, 1650, 47);
        }

        public static string V()
        {
            return emd[42] ?? DecodeString(42, 1697, 59);
        }

        public static string v()
        {
            return emd[43] ?? DecodeString(43, 1756, 10);
        }

        public static string W()
        {
            return emd[44] ?? DecodeString(44, 1766, 39);
        }

        public static string w()
        {
            return emd[45] ?? DecodeString(45, 1805, 31);
        }

        public static string X()
        {
            return emd[46] ?? DecodeString(46, 1836, 11);
        }

        public static string x()
        {
            return emd[47] ?? DecodeString(47, 1847, 11);
        }

        public static string Y()
        {
            return emd[48] ?? DecodeString(48, 1858, 45);
        }

        public static string y()
        {
            return emd[49] ?? DecodeString(49, 1903, 42);
        }

        public static string Z()
        {
            // 1945 + 58 = 2003, the offset of slot 51.
            return emd[50] ?? DecodeString(50, 1945, 58);
        }

        public static string z()
        {
            return emd[51] ?? DecodeString(51, 2003, 14);
        }

        public static string aA()
        {
            // Another one-byte range, at 2017. Slot 53 starts right after it, at 2018.
            return emd[52] ?? DecodeString(52, 2017, 1);
        }

        public static string aa()
        {
            return emd[53] ?? DecodeString(53, 2018, 14);
        }

        public static string aB()
        {
            return emd[54] ?? DecodeString(54, 2032, 16);
        }

        public static string ab()
        {
            // Four bytes at 2048 to 2051. Slot 56 begins at 2052.
            return emd[55] ?? DecodeString(55, 2048, 4);
        }

        public static string aC()
        {
            return emd[56] ?? DecodeString(56, 2052, 48);
        }

        public static string ac()
        {
            return emd[57] ?? DecodeString(57, 2100, 58);
        }

        public static string aD()
        {
            // One byte at 2158, followed immediately by slot 59 at 2159.
            return emd[58] ?? DecodeString(58, 2158, 1);
        }

        public static string ad()
        {
            return emd[59] ?? DecodeString(59, 2159, 15);
        }

        public static string aE()
        {
            return emd[60] ?? DecodeString(60, 2174, 48);
        }

        public static string ae()
        {
            return emd[61] ?? DecodeString(61, 2222, 64);
        }

        public static string aF()
        {
            return emd[62] ?? DecodeString(62, 2286, 79);
        }

        public static string af()
        {
            // 2365 + 126 = 2491, where slot 64 starts. This is one of the larger ranges in the
            // buffer.
            return emd[63] ?? DecodeString(63, 2365, 126);
        }

        public static string aG()
        {
            return emd[64] ?? DecodeString(64, 2491, 39);
        }

        public static string ag()
        {
            return emd[65] ?? DecodeString(65, 2530, 28);
        }

        public static string aH()
        {
            return emd[66] ?? DecodeString(66, 2558, 21);
        }

        public static string ah()
        {
            return emd[67] ?? DecodeString(67, 2579, 23);
        }

        public static string aI()
        {
            return emd[68] ?? DecodeString(68, 2602, 26);
        }

        public static string ai()
        {
            // The largest range in the table: 242 bytes from 2628 to 2869. Slot 70 starts at 2870.
            return emd[69] ?? DecodeString(69, 2628, 242);
        }

        public static string aJ()
        {
            return emd[70] ?? DecodeString(70, 2870, 10);
        }

        public static string aj()
        {
            return emd[71] ?? DecodeString(71, 2880, 6);
        }

        public static string aK()
        {
            return emd[72] ?? DecodeString(72, 2886, 23);
        }

        public static string ak()
        {
            return emd[73] ?? DecodeString(73, 2909, 41);
        }

        public static string aL()
        {
            return emd[74] ?? DecodeString(74, 2950, 17);
        }

        public static string al()
        {
            return emd[75] ?? DecodeString(75, 2967, 6);
        }

        public static string aM()
        {
            return emd[76] ?? DecodeString(76, 2973, 7);
        }

        public static string am()
        {
            return emd[77] ?? DecodeString(77, 2980, 6);
        }

        public static string aN()
        {
            return emd[78] ?? DecodeString(78, 2986, 8);
        }

        public static string an()
        {
            return emd[79] ?? DecodeString(79, 2994, 11);
        }

        public static string aO()
        {
            return emd[80] ?? DecodeString(80, 3005, 10);
        }

        public static string ao()
        {
            return emd[81] ?? DecodeString(81, 3015, 39);
        }

        public static string aP()
        {
            return emd[82] ?? DecodeString(82, 3054, 9);
        }

        public static string ap()
        {
            return emd[83] ?? DecodeString(83, 3063, 13);
        }

        public static string aQ()
        {
            return emd[84] ?? DecodeString(84, 3076, 11);
        }

        public static string aq()
        {
            // One byte at 3087. Slot 86 follows at 3088.
            return emd[85] ?? DecodeString(85, 3087, 1);
        }

        public static string aR()
        {
            return emd[86] ?? DecodeString(86, 3088, 5);
        }

        public static string ar()
        {
            return emd[87] ?? DecodeString(87, 3093, 51);
        }

        public static string aS()
        {
            return emd[88] ?? DecodeString(88, 3144, 29);
        }

        /// <summary>
        /// The @ prefix is needed because as is a C# keyword. Callers refer to this accessor with
        /// the same prefix, and it behaves exactly like the others.
        /// </summary>
        public static string @as()
        {
            return emd[89] ?? DecodeString(89, 3173, 8);
        }

        public static string aT()
        {
            return emd[90] ?? DecodeString(90, 3181, 9);
        }

        public static string at()
        {
            return emd[91] ?? DecodeString(91, 3190, 13);
        }

        public static string aU()
        {
            // One byte at 3203, then slot 93 at 3204.
            return emd[92] ?? DecodeString(92, 3203, 1);
        }

        public static string au()
        {
            return emd[93] ?? DecodeString(93, 3204, 5);
        }

        public static string aV()
        {
            return emd[94] ?? DecodeString(94, 3209, 33);
        }

        public static string av()
        {
            return emd[95] ?? DecodeString(95, 3242, 30);
        }

        public static string aW()
        {
            return emd[96] ?? DecodeString(96, 3272, 43);
        }

        public static string aw()
        {
            return emd[97] ?? DecodeString(97, 3315, 44);
        }

        public static string aX()
        {
            return emd[98] ?? DecodeString(98, 3359, 22);
        }

        public static string ax()
        {
            return emd[99] ?? DecodeString(99, 3381, 40);
        }

        public static string aY()
        {
            // 3421 + 71 = 3492, the offset of slot 101.
            return emd[100] ?? DecodeString(100, 3421, 71);
        }

        public static string ay()
        {
            return emd[101] ?? DecodeString(101, 3492, 25);
        }

        public static string aZ()
        {
            return emd[102] ?? DecodeString(102, 3517, 43);
        }

        public static string az()
        {
            return emd[103] ?? DecodeString(103, 3560, 74);
        }

        public static string BA()
        {
            // 65 bytes from 3634 end at 3698. Slot 105 starts at 3699.
            return emd[104] ?? DecodeString(104, 3634, 65);
        }

        public static string Ba()
        {
            return emd[105] ?? DecodeString(105, 3699, 39);
        }

        public static string BB()
        {
            return emd[106] ?? DecodeString(106, 3738, 66);
        }

        public static string Bb()
        {
            return emd[107] ?? DecodeString(107, 3804, 72);
        }

        public static string BC()
        {
            return emd[108] ?? DecodeString(108, 3876, 24);
        }

        public static string Bc()
        {
            // Five bytes at 3900 to 3904, then slot 110 at 3905.
            return emd[109] ?? DecodeString(109, 3900, 5);
        }

        public static string BD()
        {
            return emd[110] ?? DecodeString(110, 3905, 12);
        }

        public static string Bd()
        {
            return emd[111] ?? DecodeString(111, 3917, 12);
        }

        public static string BE()
        {
            return emd[112] ?? DecodeString(112, 3929, 21);
        }

        public static string Be()
        {
            return emd[113] ?? DecodeString(113, 3950, 43);
        }

        public static string BF()
        {
            return emd[114] ?? DecodeString(114, 3993, 4);
        }

        public static string Bf()
        {
            return emd[115] ?? DecodeString(115, 3997, 12);
        }

        public static string BG()
        {
            // A zero-length range. GetString returns an empty string, which is non-null, so it is
            // cached like any other value and later calls skip decoding. Because the length is 0,
            // offset 4009 is shared with the next slot without overlapping any bytes.
            return emd[116] ?? DecodeString(116, 4009, 0);
        }

        public static string Bg()
        {
            // Starts at the same offset, 4009, as the zero-length slot before it. The previous
            // range consumed no bytes, and 4009 + 13 = 4022 leads on to slot 118.
            return emd[117] ?? DecodeString(117, 4009, 13);
        }

        public static string BH()
        {
            return emd[118] ?? DecodeString(118, 4022, 4);
        }

        public static string Bh()
        {
            return emd[119] ?? DecodeString(119, 4026, 29);
        }

        public static string BI()
        {
            return emd[120] ?? DecodeString(120, 4055, 19);
        }

        public static string Bi()
        {
            return emd[121] ?? DecodeString(121, 4074, 10);
        }

        public static string BJ()
        {
            // Two bytes at 4084 and 4085, then slot 123 at 4086.
            return emd[122] ?? DecodeString(122, 4084, 2);
        }

        public static string Bj()
        {
            return emd[123] ?? DecodeString(123, 4086, 67);
        }

        public static string BK()
        {
            return emd[124] ?? DecodeString(124, 4153, 33);
        }

        public static string Bk()
        {
            return emd[125] ?? DecodeString(125, 4186, 43);
        }

        public static string BL()
        {
            return emd[126] ?? DecodeString(126, 4229, 5);
        }

        public static string Bl()
        {
            return emd[127] ?? DecodeString(127, 4234, 45);
        }

        public static string BM()
        {
            return emd[128] ?? DecodeString(128, 4279, 39);
        }

        public static string Bm()
        {
            // 105 bytes from 4318 end at 4422, and slot 130 begins at 4423.
            return emd[129] ?? DecodeString(129, 4318, 105);
        }

        public static string BN()
        {
            return emd[130] ?? DecodeString(130, 4423, 60);
        }

        public static string Bn()
        {
            return emd[131] ?? DecodeString(131, 4483, 54);
        }

        public static string BO()
        {
            return emd[132] ?? DecodeString(132, 4537, 31);
        }

        public static string Bo()
        {
            return emd[133] ?? DecodeString(133, 4568, 25);
        }

        public static string BP()
        {
            return emd[134] ?? DecodeString(134, 4593, 27);
        }

        public static string Bp()
        {
            return emd[135] ?? DecodeString(135, 4620, 36);
        }

        public static string BQ()
        {
            // 4656 + 58 = 4714, the offset of slot 137.
            return emd[136] ?? DecodeString(136, 4656, 58);
        }

        public static string Bq()
        {
            return emd[137] ?? DecodeString(137, 4714, 42);
        }

        public static string BR()
        {
            return emd[138] ?? DecodeString(138, 4756, 53);
        }

        public static string Br()
        {
            return emd[139] ?? DecodeString(139, 4809, 46);
        }

        public static string BS()
        {
            return emd[140] ?? DecodeString(140, 4855, 38);
        }

        public static string Bs()
        {
            return emd[141] ?? DecodeString(141, 4893, 65);
        }

        public static string BT()
        {
            return emd[142] ?? DecodeString(142, 4958, 56);
        }

        public static string Bt()
        {
            // 5014 + 60 = 5074. Slot 144 reads only 4 bytes there, ending at 5077.
            return emd[143] ?? DecodeString(143, 5014, 60);
        }

        public static string BU()
        {
            return emd[144] ?? DecodeString(144, 5074, 4);
        }

        public static string Bu()
        {
            return emd[145] ?? DecodeString(145, 5078, 12);
        }

        public static string BV()
        {
            return emd[146] ?? DecodeString(146, 5090, 8);
        }

        public static string Bv()
        {
            // Two bytes, 5098 and 5099. Slot 148 starts at 5100.
            return emd[147] ?? DecodeString(147, 5098, 2);
        }

        public static string BW()
        {
            return emd[148] ?? DecodeString(148, 5100, 5);
        }

        public static string Bw()
        {
            return emd[149] ?? DecodeString(149, 5105, 6);
        }

        public static string BX()
        {
            return emd[150] ?? DecodeString(150, 5111, 14);
        }

        public static string Bx()
        {
            return emd[151] ?? DecodeString(151, 5125, 15);
        }

        public static string BY()
        {
            return emd[152] ?? DecodeString(152, 5140, 18);
        }

        public static string By()
        {
            // Three bytes at 5158 to 5160, then a two-byte range at 5161 for slot 154.
            return emd[153] ?? DecodeString(153, 5158, 3);
        }

        public static string BZ()
        {
            return emd[154] ?? DecodeString(154, 5161, 2);
        }

        public static string Bz()
        {
            return emd[155] ?? DecodeString(155, 5163, 15);
        }

        public static string bA()
        {
            return emd[156] ?? DecodeString(156, 5178, 3);
        }

        public static string ba()
        {
            return emd[157] ?? DecodeString(157, 5181, 17);
        }

        public static string bB()
        {
            // One byte at 5198. Slot 159 starts at 5199.
            return emd[158] ?? DecodeString(158, 5198, 1);
        }

        public static string bb()
        {
            return emd[159] ?? DecodeString(159, 5199, 21);
        }

        public static string bC()
        {
            return emd[160] ?? DecodeString(160, 5220, 29);
        }

        public static string bc()
        {
            return emd[161] ?? DecodeString(161, 5249, 1);
        }

        public static string bD()
        {
            return emd[162] ?? DecodeString(162, 5250, 7);
        }

        public static string bd()
        {
            return emd[163] ?? DecodeString(163, 5257, 2);
        }

        public static string bE()
        {
            // 5259 + 58 = 5317, where the one-byte slot 165 sits.
            return emd[164] ?? DecodeString(164, 5259, 58);
        }

        public static string be()
        {
            return emd[165] ?? DecodeString(165, 5317, 1);
        }

        public static string bF()
        {
            return emd[166] ?? DecodeString(166, 5318, 10);
        }

        public static string bf()
        {
            // 70 bytes from 5328 end at 5397. Slots 168 and 169 then take 1 and 2 bytes at 5398
            // and 5399.
            return emd[167] ?? DecodeString(167, 5328, 70);
        }

        public static string bG()
        {
            return emd[168] ?? DecodeString(168, 5398, 1);
        }

        public static string bg()
        {
            return emd[169] ?? DecodeString(169, 5399, 2);
        }

        public static string bH()
        {
            return emd[170] ?? DecodeString(170, 5401, 11);
        }

        public static string bh()
        {
            return emd[171] ?? DecodeString(171, 5412, 2);
        }

        public static string bI()
        {
            return emd[172] ?? DecodeString(172, 5414, 5);
        }

        public static string bi()
        {
            return emd[173] ?? DecodeString(173, 5419, 14);
        }

        public static string bJ()
        {
            // One byte at 5433, then slot 175 at 5434.
            return emd[174] ?? DecodeString(174, 5433, 1);
        }

        public static string bj()
        {
            return emd[175] ?? DecodeString(175, 5434, 5);
        }

        public static string bK()
        {
            return emd[176] ?? DecodeString(176, 5439, 13);
        }

        public static string bk()
        {
            return emd[177] ?? DecodeString(177, 5452, 18);
        }

        public static string bL()
        {
            return emd[178] ?? DecodeString(178, 5470, 13);
        }

        public static string bl()
        {
            return emd[179] ?? DecodeString(179, 5483, 16);
        }

        public static string bM()
        {
            return emd[180] ?? DecodeString(180, 5499, 2);
        }

        public static string bm()
        {
            // One byte at 5501, directly after the 2-byte slot 180 at 5499 and 5500.
            return emd[181] ?? DecodeString(181, 5501, 1);
        }

        public static string bN()
        {
            return emd[182] ?? DecodeString(182, 5502, 9);
        }

        public static string bn()
        {
            return emd[183] ?? DecodeString(183, 5511, 17);
        }

        public static string bO()
        {
            return emd[184] ?? DecodeString(184, 5528, 19);
        }

        public static string bo()
        {
            return emd[185] ?? DecodeString(185, 5547, 31);
        }

        public static string bP()
        {
            return emd[186] ?? DecodeString(186, 5578, 31);
        }

        public static string bp()
        {
            // One byte at 5609. Slot 188 begins at 5610.
            return emd[187] ?? DecodeString(187, 5609, 1);
        }

        public static string bQ()
        {
            return emd[188] ?? DecodeString(188, 5610, 10);
        }

        public static string bq()
        {
            return emd[189] ?? DecodeString(189, 5620, 5);
        }

        public static string bR()
        {
            return emd[190] ?? DecodeString(190, 5625, 14);
        }

        public static string br()
        {
            return emd[191] ?? DecodeString(191, 5639, 19);
        }

        public static string bS()
        {
            return emd[192] ?? DecodeString(192, 5658, 25);
        }

        public static string bs()
        {
            return emd[193] ?? DecodeString(193, 5683, 17);
        }

        public static string bT()
        {
            return emd[194] ?? DecodeString(194, 5700, 10);
        }

        public static string bt()
        {
            return emd[195] ?? DecodeString(195, 5710, 8);
        }

        public static string bU()
        {
            // 5718 + 21 = 5739, the offset of slot 197.
            return emd[196] ?? DecodeString(196, 5718, 21);
        }

        public static string bu()
        {
            return emd[197] ?? DecodeString(197, 5739, 6);
        }

        public static string bV()
        {
            return emd[198] ?? DecodeString(198, 5745, 13);
        }

        public static string bv()
        {
            return emd[199] ?? DecodeString(199, 5758, 9);
        }

        public static string bW()
        {
            return emd[200] ?? DecodeString(200, 5767, 18);
        }

        public static string bw()
        {
            return emd[201] ?? DecodeString(201, 5785, 12);
        }

        public static string bX()
        {
            return emd[202] ?? DecodeString(202, 5797, 10);
        }

        public static string bx()
        {
            return emd[203] ?? DecodeString(203, 5807, 7);
        }

        public static string bY()
        {
            return emd[204] ?? DecodeString(204, 5814, 17);
        }

        public static string by()
        {
            return emd[205] ?? DecodeString(205, 5831, 11);
        }

        public static string bZ()
        {
            return emd[206] ?? DecodeString(206, 5842, 19);
        }

        public static string bz()
        {
            // 22 bytes from 5861 end at 5882. Slot 208 starts at 5883.
            return emd[207] ?? DecodeString(207, 5861, 22);
        }

        public static string CA()
        {
            return emd[208] ?? DecodeString(208, 5883, 14);
        }

        public static string Ca()
        {
            return emd[209] ?? DecodeString(209, 5897, 27);
        }

        public static string CB()
        {
            return emd[210] ?? DecodeString(210, 5924, 9);
        }

        public static string Cb()
        {
            return emd[211] ?? DecodeString(211, 5933, 11);
        }

        public static string CC()
        {
            return emd[212] ?? DecodeString(212, 5944, 6);
        }

        public static string Cc()
        {
            return emd[213] ?? DecodeString(213, 5950, 12);
        }

        public static string CD()
        {
            return emd[214] ?? DecodeString(214, 5962, 8);
        }

        public static string Cd()
        {
            return emd[215] ?? DecodeString(215, 5970, 12);
        }

        public static string CE()
        {
            return emd[216] ?? DecodeString(216, 5982, 10);
        }

        public static string Ce()
        {
            return emd[217] ?? DecodeString(217, 5992, 12);
        }

        public static string CF()
        {
            return emd[218] ?? DecodeString(218, 6004, 23);
        }

        public static string Cf()
        {
            return emd[219] ?? DecodeString(219, 6027, 5);
        }

        public static string CG()
        {
            return emd[220] ?? DecodeString(220, 6032, 8);
        }

        public static string Cg()
        {
            return emd[221] ?? DecodeString(221, 6040, 6);
        }

        public static string CH()
        {
            return emd[222] ?? DecodeString(222, 6046, 9);
        }

        public static string Ch()
        {
            // 6055 + 38 = 6093, where slot 224 reads 5 bytes.
            return emd[223] ?? DecodeString(223, 6055, 38);
        }

        public static string CI()
        {
            return emd[224] ?? DecodeString(224, 6093, 5);
        }

        public static string Ci()
        {
            return emd[225] ?? DecodeString(225, 6098, 5);
        }

        public static string CJ()
        {
            // One byte at 6103, then slot 227 at 6104.
            return emd[226] ?? DecodeString(226, 6103, 1);
        }

        public static string Cj()
        {
            return emd[227] ?? DecodeString(227, 6104, 7);
        }

        public static string CK()
        {
            return emd[228] ?? DecodeString(228, 6111, 13);
        }

        public static string Ck()
        {
            return emd[229] ?? DecodeString(229, 6124, 15);
        }

        public static string CL()
        {
            // 62 bytes from 6139 end at 6200, and slot 231 starts at 6201.
            return emd[230] ?? DecodeString(230, 6139, 62);
        }

        public static string Cl()
        {
            return emd[231] ?? DecodeString(231, 6201, 10);
        }

        public static string CM()
        {
            return emd[232] ?? DecodeString(232, 6211, 19);
        }

        public static string Cm()
        {
            return emd[233] ?? DecodeString(233, 6230, 18);
        }

        public static string CN()
        {
            return emd[234] ?? DecodeString(234, 6248, 17);
        }

        public static string Cn()
        {
            return emd[235] ?? DecodeString(235, 6265, 3);
        }

        public static string CO()
        {
            return emd[236] ?? DecodeString(236, 6268, 14);
        }

        public static string Co()
        {
            return emd[237] ?? DecodeString(237, 6282, 15);
        }

        public static string CP()
        {
            return emd[238] ?? DecodeString(238, 6297, 26);
        }

        public static string Cp()
        {
            // 6323 + 73 = 6396, the offset of slot 240.
            return emd[239] ?? DecodeString(239, 6323, 73);
        }

        public static string CQ()
        {
            return emd[240] ?? DecodeString(240, 6396, 33);
        }

        public static string Cq()
        {
            return emd[241] ?? DecodeString(241, 6429, 12);
        }

        public static string CR()
        {
            return emd[242] ?? DecodeString(242, 6441, 5);
        }

        public static string Cr()
        {
            return emd[243] ?? DecodeString(243, 6446, 21);
        }

        public static string CS()
        {
            return emd[244] ?? DecodeString(244, 6467, 12);
        }

        public static string Cs()
        {
            return emd[245] ?? DecodeString(245, 6479, 12);
        }

        public static string CT()
        {
            return emd[246] ?? DecodeString(246, 6491, 11);
        }

        public static string Ct()
        {
            return emd[247] ?? DecodeString(247, 6502, 5);
        }

        public static string CU()
        {
            // Two bytes at 6507 and 6508. Slot 249 starts at 6509.
            return emd[248] ?? DecodeString(248, 6507, 2);
        }

        public static string Cu()
        {
            return emd[249] ?? DecodeString(249, 6509, 26);
        }

        public static string CV()
        {
            return emd[250] ?? DecodeString(250, 6535, 5);
        }

        public static string Cv()
        {
            return emd[251] ?? DecodeString(251, 6540, 3);
        }

        public static string CW()
        {
            return emd[252] ?? DecodeString(252, 6543, 10);
        }

        public static string Cw()
        {
            return emd[253] ?? DecodeString(253, 6553, 13);
        }

        public static string CX()
        {
            return emd[254] ?? DecodeString(254, 6566, 8);
        }

        public static string Cx()
        {
            return emd[255] ?? DecodeString(255, 6574, 2);
        }

        public static string CY()
        {
            return emd[256] ?? DecodeString(256, 6576, 2);
        }

        public static string Cy()
        {
            // Slots 257 and 258 each hold one byte, at 6578 and 6579, so slot 259 starts at 6580.
            return emd[257] ?? DecodeString(257, 6578, 1);
        }

        public static string CZ()
        {
            return emd[258] ?? DecodeString(258, 6579, 1);
        }

        public static string Cz()
        {
            return emd[259] ?? DecodeString(259, 6580, 16);
        }

        public static string cA()
        {
            return emd[260] ?? DecodeString(260, 6596, 23);
        }

        public static string ca()
        {
            return emd[261] ?? DecodeString(261, 6619, 5);
        }

        public static string cB()
        {
            return emd[262] ?? DecodeString(262, 6624, 7);
        }

        public static string cb()
        {
            return emd[263] ?? DecodeString(263, 6631, 19);
        }

        public static string cC()
        {
            return emd[264] ?? DecodeString(264, 6650, 21);
        }

        public static string cc()
        {
            return emd[265] ?? DecodeString(265, 6671, 5);
        }

        public static string cD()
        {
            return emd[266] ?? DecodeString(266, 6676, 10);
        }

        public static string cd()
        {
            return emd[267] ?? DecodeString(267, 6686, 19);
        }

        public static string cE()
        {
            return emd[268] ?? DecodeString(268, 6705, 5);
        }

        public static string ce()
        {
            return emd[269] ?? DecodeString(269, 6710, 14);
        }

        public static string cF()
        {
            return emd[270] ?? DecodeString(270, 6724, 5);
        }

        public static string cf()
        {
            return emd[271] ?? DecodeString(271, 6729, 2);
        }

        public static string cG()
        {
            // Slots 272 and 273 are single bytes at 6731 and 6732. Slot 274 then reads 3 bytes
            // from 6733.
            return emd[272] ?? DecodeString(272, 6731, 1);
        }

        public static string cg()
        {
            return emd[273] ?? DecodeString(273, 6732, 1);
        }

        public static string cH()
        {
            return emd[274] ?? DecodeString(274, 6733, 3);
        }

        public static string ch()
        {
            return emd[275] ?? DecodeString(275, 6736, 3);
        }

        public static string cI()
        {
            return emd[276] ?? DecodeString(276, 6739, 10);
        }

        public static string ci()
        {
            return emd[277] ?? DecodeString(277, 6749, 1);
        }

        public static string cJ()
        {
            return emd[278] ?? DecodeString(278, 6750, 2);
        }

        public static string cj()
        {
            return emd[279] ?? DecodeString(279, 6752, 6);
        }

        public static string cK()
        {
            return emd[280] ?? DecodeString(280, 6758, 5);
        }

        public static string ck()
        {
            // One byte at 6763, then 12 bytes for slot 282 from 6764.
            return emd[281] ?? DecodeString(281, 6763, 1);
        }

        public static string cL()
        {
            return emd[282] ?? DecodeString(282, 6764, 12);
        }

        public static string cl()
        {
            return emd[283] ?? DecodeString(283, 6776, 15);
        }

        public static string cM()
        {
            return emd[284] ?? DecodeString(284, 6791, 3);
        }

        public static string cm()
        {
            return emd[285] ?? DecodeString(285, 6794, 11);
        }

        public static string cN()
        {
            return emd[286] ?? DecodeString(286, 6805, 21);
        }

        public static string cn()
        {
            return emd[287] ?? DecodeString(287, 6826, 20);
        }

        public static string cO()
        {
            return emd[288] ?? DecodeString(288, 6846, 12);
        }

        public static string co()
        {
            return emd[289] ?? DecodeString(289, 6858, 22);
        }

        public static string cP()
        {
            return emd[290] ?? DecodeString(290, 6880, 37);
        }

        public static string cp()
        {
            return emd[291] ?? DecodeString(291, 6917, 25);
        }

        public static string cQ()
        {
            return emd[292] ?? DecodeString(292, 6942, 16);
        }

        public static string cq()
        {
            return emd[293] ?? DecodeString(293, 6958, 9);
        }

        public static string cR()
        {
            return emd[294] ?? DecodeString(294, 6967, 11);
        }

        public static string cr()
        {
            return emd[295] ?? DecodeString(295, 6978, 3);
        }

        public static string cS()
        {
            return emd[296] ?? DecodeString(296, 6981, 18);
        }

        public static string cs()
        {
            return emd[297] ?? DecodeString(297, 6999, 6);
        }

        public static string cT()
        {
            // 7005 + 61 = 7066, the offset of slot 299.
            return emd[298] ?? DecodeString(298, 7005, 61);
        }

        public static string ct()
        {
            return emd[299] ?? DecodeString(299, 7066, 35);
        }

        public static string cU()
        {
            return emd[300] ?? DecodeString(300, 7101, 5);
        }

        public static string cu()
        {
            return emd[301] ?? DecodeString(301, 7106, 38);
        }

        public static string cV()
        {
            return emd[302] ?? DecodeString(302, 7144, 14);
        }

        public static string cv()
        {
            return emd[303] ?? DecodeString(303, 7158, 14);
        }

        public static string cW()
        {
            return emd[304] ?? DecodeString(304, 7172, 9);
        }

        public static string cw()
        {
            // 68 bytes from 7181 end at 7248. Slot 306 starts at 7249.
            return emd[305] ?? DecodeString(305, 7181, 68);
        }

        public static string cX()
        {
            return emd[306] ?? DecodeString(306, 7249, 38);
        }

        public static string cx()
        {
            // 7287 + 84 = 7371, where slot 308 begins.
            return emd[307] ?? DecodeString(307, 7287, 84);
        }

        public static string cY()
        {
            return emd[308] ?? DecodeString(308, 7371, 38);
        }

        public static string cy()
        {
            return emd[309] ?? DecodeString(309, 7409, 17);
        }

        public static string cZ()
        {
            return emd[310] ?? DecodeString(310, 7426, 3);
        }

        public static string cz()
        {
            return emd[311] ?? DecodeString(311, 7429, 7);
        }

        public static string DA()
        {
            return emd[312] ?? DecodeString(312, 7436, 14);
        }

        public static string Da()
        {
            // 126 bytes from 7450 end at 7575. Slot 314 starts at 7576.
            return emd[313] ?? DecodeString(313, 7450, 126);
        }

        public static string DB()
        {
            return emd[314] ?? DecodeString(314, 7576, 8);
        }

        public static string Db()
        {
            return emd[315] ?? DecodeString(315, 7584, 58);
        }

        public static string DC()
        {
            return emd[316] ?? DecodeString(316, 7642, 57);
        }

        public static string Dc()
        {
            return emd[317] ?? DecodeString(317, 7699, 55);
        }

        public static string DD()
        {
            // 7754 + 75 = 7829, the offset of slot 319.
            return emd[318] ?? DecodeString(318, 7754, 75);
        }

        public static string Dd()
        {
            return emd[319] ?? DecodeString(319, 7829, 23);
        }

        public static string DE()
        {
            return emd[320] ?? DecodeString(320, 7852, 27);
        }

        public static string De()
        {
            return emd[321] ?? DecodeString(321, 7879, 51);
        }

        public static string DF()
        {
            return emd[322] ?? DecodeString(322, 7930, 9);
        }

        public static string Df()
        {
            return emd[323] ?? DecodeString(323, 7939, 5);
        }

        public static string DG()
        {
            return emd[324] ?? DecodeString(324, 7944, 32);
        }

        public static string Dg()
        {
            return emd[325] ?? DecodeString(325, 7976, 5);
        }

        public static string DH()
        {
            return emd[326] ?? DecodeString(326, 7981, 6);
        }

        public static string Dh()
        {
            return emd[327] ?? DecodeString(327, 7987, 15);
        }

        public static string DI()
        {
            return emd[328] ?? DecodeString(328, 8002, 6);
        }

        public static string Di()
        {
            return emd[329] ?? DecodeString(329, 8008, 6);
        }

        public static string DJ()
        {
            return emd[330] ?? DecodeString(330, 8014, 6);
        }

        public static string Dj()
        {
            return emd[331] ?? DecodeString(331, 8020, 5);
        }

        public static string DK()
        {
            return emd[332] ?? DecodeString(332, 8025, 6);
        }

        public static string Dk()
        {
            return emd[333] ?? DecodeString(333, 8031, 5);
        }

        public static string DL()
        {
            return emd[334] ?? DecodeString(334, 8036, 20);
        }

        public static string Dl()
        {
            return emd[335] ?? DecodeString(335, 8056, 16);
        }

        public static string DM()
        {
            return emd[336] ?? DecodeString(336, 8072, 7);
        }

        public static string Dm()
        {
            return emd[337] ?? DecodeString(337, 8079, 14);
        }

        public static string DN()
        {
            return emd[338] ?? DecodeString(338, 8093, 4);
        }

        public static string Dn()
        {
            return emd[339] ?? DecodeString(339, 8097, 3);
        }

        public static string DO()
        {
            // Two bytes at 8100 and 8101. Slot 341 reads 3 bytes from 8102.
            return emd[340] ?? DecodeString(340, 8100, 2);
        }

        public static string Do()
        {
            return emd[341] ?? DecodeString(341, 8102, 3);
        }

        public static string DP()
        {
            return emd[342] ?? DecodeString(342, 8105, 4);
        }

        public static string Dp()
        {
            return emd[343] ?? DecodeString(343, 8109, 5);
        }

        public static string DQ()
        {
            return emd[344] ?? DecodeString(344, 8114, 4);
        }

        public static string Dq()
        {
            return emd[345] ?? DecodeString(345, 8118, 5);
        }

        public static string DR()
        {
            return emd[346] ?? DecodeString(346, 8123, 4);
        }

        public static string Dr()
        {
            return emd[347] ?? DecodeString(347, 8127, 4);
        }

        public static string DS()
        {
            return emd[348] ?? DecodeString(348, 8131, 5);
        }

        public static string Ds()
        {
            // 8136 + 23 = 8159, where slot 350 starts.
            return emd[349] ?? DecodeString(349, 8136, 23);
        }

        public static string DT()
        {
            return emd[350] ?? DecodeString(350, 8159, 22);
        }

        public static string Dt()
        {
            return emd[351] ?? DecodeString(351, 8181, 23);
        }

        public static string DU()
        {
            return emd[352] ?? DecodeString(352, 8204, 13);
        }

        public static string Du()
        {
            return emd[353] ?? DecodeString(353, 8217, 9);
        }

        public static string DV()
        {
            return emd[354] ?? DecodeString(354, 8226, 10);
        }

        public static string Dv()
        {
            return emd[355] ?? DecodeString(355, 8236, 7);
        }

        public static string DW()
        {
            return emd[356] ?? DecodeString(356, 8243, 8);
        }

        public static string Dw()
        {
            return emd[357] ?? DecodeString(357, 8251, 11);
        }

        public static string DX()
        {
            return emd[358] ?? DecodeString(358, 8262, 8);
        }

        public static string Dx()
        {
            return emd[359] ?? DecodeString(359, 8270, 11);
        }

        public static string DY()
        {
            return emd[360] ?? DecodeString(360, 8281, 4);
        }

        public static string Dy()
        {
            // 33 bytes from 8285 end at 8317. Slot 362 starts at 8318.
            return emd[361] ?? DecodeString(361, 8285, 33);
        }

        public static string DZ()
        {
            return emd[362] ?? DecodeString(362, 8318, 21);
        }

        public static string Dz()
        {
            return emd[363] ?? DecodeString(363, 8339, 22);
        }

        public static string dA()
        {
            return emd[364] ?? DecodeString(364, 8361, 5);
        }

        public static string da()
        {
            // Two bytes at 8366 and 8367, then 9 bytes for slot 366 from 8368.
            return emd[365] ?? DecodeString(365, 8366, 2);
        }

        public static string dB()
        {
            return emd[366] ?? DecodeString(366, 8368, 9);
        }

        public static string db()
        {
            return emd[367] ?? DecodeString(367, 8377, 2);
        }

        public static string dC()
        {
            return emd[368] ?? DecodeString(368, 8379, 11);
        }

        public static string dc()
        {
            return emd[369] ?? DecodeString(369, 8390, 10);
        }

        public static string dD()
        {
            return emd[370] ?? DecodeString(370, 8400, 12);
        }

        public static string dd()
        {
            return emd[371] ?? DecodeString(371, 8412, 14);
        }

        public static string dE()
        {
            // One byte at 8426. The final slot starts right after it, at 8427.
            return emd[372] ?? DecodeString(372, 8426, 1);
        }

        public static string de()
        {
            // The last slot, 373, reads 25 bytes from 8427. That makes 8452 the minimum buffer
            // length and 374 the minimum cache length for every accessor to succeed.
            return emd[373] ?? DecodeString(373, 8427, 25);
        }
    }
}
