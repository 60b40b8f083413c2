/*
 * Serves a fixed table of text by number. The static constructor writes each emt entry's UTF-8
 * bytes into the shared buffer emc at that entry's offset. Each accessor then reads one range of
 * emc back through eme, giving its emd slot, the start offset and a byte count. A non-null emd
 * slot is returned as it is, skipping the read. Consecutive accessors lie end to end in emc: dF
 * covers 8452 to 8454 and df starts at 8455. The trailing comment on each emt entry names the
 * accessor that shares its offset.
 */
using System.Text;

namespace aua;

internal partial class ben
{
	/// <summary>
	/// Runs once, before the first access to the class; static field initializers, emt among them,
	/// run before this body, so the loop finds the table already filled.
	/// </summary>
	static ben()
	{
		// 4791 slots that all start null, which the ?? in every accessor relies on; the highest
		// slot used below, 4630, fits.
		emd = new string[4791];
		// The buffer has 122676 bytes, and the highest emt offset shown, 118023, plus its bytes
		// must fit, or GetBytes throws ArgumentException; bytes that no entry covers stay zero.
		emc = new byte[122676];
		// Entries are written in table order; an entry with empty text writes nothing and shares
		// its offset with the next entry, as at 4009.
		foreach (var (offset, text) in emt)
		{
			// This GetBytes overload takes a character count (text.Length) and writes as many
			// bytes as the UTF-8 form needs, so the accessor counts must be byte lengths, not
			// character lengths.
			Encoding.UTF8.GetBytes(text, 0, text.Length, emc, offset);
		}
	}

	/// <summary>
	/// Forwards the slot, the start offset in emc and the byte count to DecodeString.
	/// </summary>
	private static string eme(int index, int offset, int count) => DecodeString(index, offset, count);

	/// <summary>
	/// Slot 374 covers bytes 8452 to 8454 (3 bytes); its emt entry at 8452 is marked dF, and df
	/// starts at 8452 + 3 = 8455.
	/// </summary>
	public static string dF() => emd[374] ?? eme(374, 8452, 3);
	/// <summary>
	/// df and dF are separate methods because C# names are case-sensitive; the 34 bytes of slot 375
	/// end at 8488, and dG starts at 8489.
	/// </summary>
	public static string df() => emd[375] ?? eme(375, 8455, 34);
	public static string dG() => emd[376] ?? eme(376, 8489, 7);
	public static string dg() => emd[377] ?? eme(377, 8496, 3);
	/// <summary>
	/// Slot 378 covers 31 bytes from 8499 to 8529, and dh starts at 8530.
	/// </summary>
	public static string dH() => emd[378] ?? eme(378, 8499, 31);
	public static string dh() => emd[379] ?? eme(379, 8530, 30);
	/// <summary>
	/// Slot 380 is a single byte at 8560, and di starts at 8561.
	/// </summary>
	public static string dI() => emd[380] ?? eme(380, 8560, 1);
	public static string di() => emd[381] ?? eme(381, 8561, 27);
	public static string dJ() => emd[382] ?? eme(382, 8588, 3);
	public static string dj() => emd[383] ?? eme(383, 8591, 26);
	public static string dK() => emd[384] ?? eme(384, 8617, 7);
	public static string dk() => emd[385] ?? eme(385, 8624, 3);
	/// <summary>
	/// Slot 386 covers 56 bytes from 8627 to 8682, and dl starts at 8683.
	/// </summary>
	public static string dL() => emd[386] ?? eme(386, 8627, 56);
	public static string dl() => emd[387] ?? eme(387, 8683, 3);
	public static string dM() => emd[388] ?? eme(388, 8686, 37);
	public static string dm() => emd[389] ?? eme(389, 8723, 9);
	public static string dN() => emd[390] ?? eme(390, 8732, 3);
	public static string dn() => emd[391] ?? eme(391, 8735, 22);
	public static string dO() => emd[392] ?? eme(392, 8757, 30);
	/// <summary>
	/// do is a C# keyword, so the method name needs the @ escape; slot 393 is one byte at 8787, and
	/// dP starts at 8788.
	/// </summary>
	public static string @do() => emd[393] ?? eme(393, 8787, 1);
	public static string dP() => emd[394] ?? eme(394, 8788, 24);
	public static string dp() => emd[395] ?? eme(395, 8812, 3);
	/// <summary>
	/// Slot 396 covers 63 bytes from 8815 to 8877, and dq starts at 8878.
	/// </summary>
	public static string dQ() => emd[396] ?? eme(396, 8815, 63);
	public static string dq() => emd[397] ?? eme(397, 8878, 3);
	public static string dR() => emd[398] ?? eme(398, 8881, 54);
	public static string dr() => emd[399] ?? eme(399, 8935, 3);
	/// <summary>
	/// Slot 400 covers 56 bytes from 8938 to 8993, and ds starts at 8994.
	/// </summary>
	public static string dS() => emd[400] ?? eme(400, 8938, 56);
	public static string ds() => emd[401] ?? eme(401, 8994, 10);
	public static string dT() => emd[402] ?? eme(402, 9004, 21);
	public static string dt() => emd[403] ?? eme(403, 9025, 14);
	/// <summary>
	/// Slot 404 covers 62 bytes from 9039 to 9100, and du starts at 9101.
	/// </summary>
	public static string dU() => emd[404] ?? eme(404, 9039, 62);
	public static string du() => emd[405] ?? eme(405, 9101, 37);
	public static string dV() => emd[406] ?? eme(406, 9138, 17);
	public static string dv() => emd[407] ?? eme(407, 9155, 39);
	public static string dW() => emd[408] ?? eme(408, 9194, 1);
	/// <summary>
	/// Slot 409 covers 63 bytes from 9195 to 9257, and dX starts at 9258.
	/// </summary>
	public static string dw() => emd[409] ?? eme(409, 9195, 63);
	public static string dX() => emd[410] ?? eme(410, 9258, 1);
	public static string dx() => emd[411] ?? eme(411, 9259, 34);
	/// <summary>
	/// Slot 412 reads its own 7 bytes, 9293 to 9299; emt writes the same text again here as at dG's
	/// 8489, so the two accessors never share bytes.
	/// </summary>
	public static string dY() => emd[412] ?? eme(412, 9293, 7);
	public static string dy() => emd[413] ?? eme(413, 9300, 1);
	public static string dZ() => emd[414] ?? eme(414, 9301, 23);
	public static string dz() => emd[415] ?? eme(415, 9324, 1);
	/// <summary>
	/// The names roll from dz on to EA while the slots simply go on, 415 to 416; 38 bytes from 9325
	/// to 9362, and Ea starts at 9363.
	/// </summary>
	public static string EA() => emd[416] ?? eme(416, 9325, 38);
	public static string Ea() => emd[417] ?? eme(417, 9363, 31);
	public static string EB() => emd[418] ?? eme(418, 9394, 1);
	public static string Eb() => emd[419] ?? eme(419, 9395, 34);
	/// <summary>
	/// Slot 420 covers two bytes, 9429 and 9430, and Ec starts at 9431.
	/// </summary>
	public static string EC() => emd[420] ?? eme(420, 9429, 2);
	public static string Ec() => emd[421] ?? eme(421, 9431, 50);
	public static string ED() => emd[422] ?? eme(422, 9481, 2);
	public static string Ed() => emd[423] ?? eme(423, 9483, 54);
	public static string EE() => emd[424] ?? eme(424, 9537, 2);
	public static string Ee() => emd[425] ?? eme(425, 9539, 43);
	/// <summary>
	/// Slot 426 covers 10 bytes from 9582 to 9591, and Ef starts at 9592.
	/// </summary>
	public static string EF() => emd[426] ?? eme(426, 9582, 10);
	public static string Ef() => emd[427] ?? eme(427, 9592, 24);
	public static string EG() => emd[428] ?? eme(428, 9616, 34);
	public static string Eg() => emd[429] ?? eme(429, 9650, 49);
	public static string EH() => emd[430] ?? eme(430, 9699, 32);
	public static string Eh() => emd[431] ?? eme(431, 9731, 45);
	/// <summary>
	/// Slot 432 has a third separate copy of dG's text, 7 bytes from 9776 to 9782; Ei starts at
	/// 9783.
	/// </summary>
	public static string EI() => emd[432] ?? eme(432, 9776, 7);
	public static string Ei() => emd[433] ?? eme(433, 9783, 44);
	public static string EJ() => emd[434] ?? eme(434, 9827, 31);
	public static string Ej() => emd[435] ?? eme(435, 9858, 7);
	public static string EK() => emd[436] ?? eme(436, 9865, 39);
	public static string Ek() => emd[437] ?? eme(437, 9904, 6);
	public static string EL() => emd[438] ?? eme(438, 9910, 3);
	public static string El() => emd[439] ?? eme(439, 9913, 59);
	public static string EM() => emd[440] ?? eme(440, 9972, 22);
	public static string Em() => emd[441] ?? eme(441, 9994, 46);
	/// <summary>
	/// Slot 442 covers 60 bytes from 10040 to 10099, and En starts at 10100.
	/// </summary>
	public static string EN() => emd[442] ?? eme(442, 10040, 60);
	public static string En() => emd[443] ?? eme(443, 10100, 46);
	public static string EO() => emd[444] ?? eme(444, 10146, 28);
	public static string Eo() => emd[445] ?? eme(445, 10174, 3);
	public static string EP() => emd[446] ?? eme(446, 10177, 49);
	public static string Ep() => emd[447] ?? eme(447, 10226, 9);
	/// <summary>
	/// Slot 448 covers 14 bytes from 10235 to 10248, and Eq starts at 10249.
	/// </summary>
	public static string EQ() => emd[448] ?? eme(448, 10235, 14);
	public static string Eq() => emd[449] ?? eme(449, 10249, 32);
	public static string ER() => emd[450] ?? eme(450, 10281, 7);
	public static string Er() => emd[451] ?? eme(451, 10288, 33);
	public static string ES() => emd[452] ?? eme(452, 10321, 30);
	public static string Es() => emd[453] ?? eme(453, 10351, 10);
	public static string ET() => emd[454] ?? eme(454, 10361, 21);
	public static string Et() => emd[455] ?? eme(455, 10382, 32);
	public static string EU() => emd[456] ?? eme(456, 10414, 41);
	public static string Eu() => emd[457] ?? eme(457, 10455, 6);
	public static string EV() => emd[458] ?? eme(458, 10461, 34);
	public static string Ev() => emd[459] ?? eme(459, 10495, 17);
	/// <summary>
	/// Slot 460 covers 44 bytes from 10512 to 10555, and Ew starts at 10556.
	/// </summary>
	public static string EW() => emd[460] ?? eme(460, 10512, 44);
	public static string Ew() => emd[461] ?? eme(461, 10556, 17);
	public static string EX() => emd[462] ?? eme(462, 10573, 53);
	public static string Ex() => emd[463] ?? eme(463, 10626, 3);
	public static string EY() => emd[464] ?? eme(464, 10629, 44);
	public static string Ey() => emd[465] ?? eme(465, 10673, 3);
	public static string EZ() => emd[466] ?? eme(466, 10676, 51);
	public static string Ez() => emd[467] ?? eme(467, 10727, 3);
	/// <summary>
	/// The names roll from Ez on to lower-case eA; slot 468 covers 37 bytes from 10730 to 10766,
	/// and ea starts at 10767.
	/// </summary>
	public static string eA() => emd[468] ?? eme(468, 10730, 37);
	public static string ea() => emd[469] ?? eme(469, 10767, 3);
	public static string eB() => emd[470] ?? eme(470, 10770, 47);
	/// <summary>
	/// Slot 471 covers 4 bytes from 10817 to 10820, and eC starts at 10821.
	/// </summary>
	public static string eb() => emd[471] ?? eme(471, 10817, 4);
	public static string eC() => emd[472] ?? eme(472, 10821, 40);
	public static string ec() => emd[473] ?? eme(473, 10861, 4);
	public static string eD() => emd[474] ?? eme(474, 10865, 31);
	public static string ed() => emd[475] ?? eme(475, 10896, 4);
	public static string eE() => emd[476] ?? eme(476, 10900, 44);
	/// <summary>
	/// Slot 477 covers 20 bytes from 10944 to 10963, and eF starts at 10964.
	/// </summary>
	public static string ee() => emd[477] ?? eme(477, 10944, 20);
	public static string eF() => emd[478] ?? eme(478, 10964, 47);
	/// <summary>
	/// Slot 479 covers 50 bytes from 11011 to 11060, and eG starts at 11061.
	/// </summary>
	public static string ef() => emd[479] ?? eme(479, 11011, 50);
	public static string eG() => emd[480] ?? eme(480, 11061, 10);
	public static string eg() => emd[481] ?? eme(481, 11071, 9);
	public static string eH() => emd[482] ?? eme(482, 11080, 23);
	public static string eh() => emd[483] ?? eme(483, 11103, 40);
	public static string eI() => emd[484] ?? eme(484, 11143, 3);
	public static string ei() => emd[485] ?? eme(485, 11146, 45);
	public static string eJ() => emd[486] ?? eme(486, 11191, 3);
	public static string ej() => emd[487] ?? eme(487, 11194, 49);
	public static string eK() => emd[488] ?? eme(488, 11243, 3);
	public static string ek() => emd[489] ?? eme(489, 11246, 51);
	public static string eL() => emd[490] ?? eme(490, 11297, 3);
	public static string el() => emd[491] ?? eme(491, 11300, 48);
	public static string eM() => emd[492] ?? eme(492, 11348, 3);
	public static string em() => emd[493] ?? eme(493, 11351, 38);
	public static string eN() => emd[494] ?? eme(494, 11389, 3);
	public static string en() => emd[495] ?? eme(495, 11392, 53);
	public static string eO() => emd[496] ?? eme(496, 11445, 3);
	public static string eo() => emd[497] ?? eme(497, 11448, 40);
	public static string eP() => emd[498] ?? eme(498, 11488, 4);
	public static string ep() => emd[499] ?? eme(499, 11492, 36);
	/// <summary>
	/// Slot 500 covers 15 bytes from 11528 to 11542, and eq starts at 11543.
	/// </summary>
	public static string eQ() => emd[500] ?? eme(500, 11528, 15);
	public static string eq() => emd[501] ?? eme(501, 11543, 46);
	public static string eR() => emd[502] ?? eme(502, 11589, 21);
	public static string er() => emd[503] ?? eme(503, 11610, 7);
	public static string eS() => emd[504] ?? eme(504, 11617, 30);
	public static string es() => emd[505] ?? eme(505, 11647, 42);
	public static string eT() => emd[506] ?? eme(506, 11689, 45);
	public static string et() => emd[507] ?? eme(507, 11734, 43);
	public static string eU() => emd[508] ?? eme(508, 11777, 26);
	public static string eu() => emd[509] ?? eme(509, 11803, 53);
	/// <summary>
	/// Slot 510 is the longest range in this run, 71 bytes from 11856 to 11926; ev starts at 11927.
	/// </summary>
	public static string eV() => emd[510] ?? eme(510, 11856, 71);
	public static string ev() => emd[511] ?? eme(511, 11927, 47);
	public static string eW() => emd[512] ?? eme(512, 11974, 3);
	public static string ew() => emd[513] ?? eme(513, 11977, 49);
	public static string eX() => emd[514] ?? eme(514, 12026, 9);
	public static string ex() => emd[515] ?? eme(515, 12035, 27);
	public static string eY() => emd[516] ?? eme(516, 12062, 13);
	public static string ey() => emd[517] ?? eme(517, 12075, 22);
	/// <summary>
	/// Slot 518 covers 54 bytes from 12097 to 12150, and ez starts at 12151.
	/// </summary>
	public static string eZ() => emd[518] ?? eme(518, 12097, 54);
	public static string ez() => emd[519] ?? eme(519, 12151, 40);
	/// <summary>
	/// Slot 520 covers 8 bytes from 12191 to 12198, and Fa starts at 12199.
	/// </summary>
	public static string FA() => emd[520] ?? eme(520, 12191, 8);
	public static string Fa() => emd[521] ?? eme(521, 12199, 35);
	public static string FB() => emd[522] ?? eme(522, 12234, 30);
	public static string Fb() => emd[523] ?? eme(523, 12264, 29);
	public static string FC() => emd[524] ?? eme(524, 12293, 21);
	public static string Fc() => emd[525] ?? eme(525, 12314, 36);
	public static string FD() => emd[526] ?? eme(526, 12350, 33);
	public static string Fd() => emd[527] ?? eme(527, 12383, 50);
	public static string FE() => emd[528] ?? eme(528, 12433, 37);
	public static string Fe() => emd[529] ?? eme(529, 12470, 10);
	public static string FF() => emd[530] ?? eme(530, 12480, 31);
	/// <summary>
	/// Slot 531 covers 57 bytes from 12511 to 12567, and FG starts at 12568.
	/// </summary>
	public static string Ff() => emd[531] ?? eme(531, 12511, 57);
	public static string FG() => emd[532] ?? eme(532, 12568, 16);
	public static string Fg() => emd[533] ?? eme(533, 12584, 45);
	public static string FH() => emd[534] ?? eme(534, 12629, 47);
	public static string Fh() => emd[535] ?? eme(535, 12676, 39);
	public static string FI() => emd[536] ?? eme(536, 12715, 41);
	public static string Fi() => emd[537] ?? eme(537, 12756, 38);
	public static string FJ() => emd[538] ?? eme(538, 12794, 9);
	public static string Fj() => emd[539] ?? eme(539, 12803, 30);
	public static string FK() => emd[540] ?? eme(540, 12833, 32);
	public static string Fk() => emd[541] ?? eme(541, 12865, 49);
	/// <summary>
	/// Slot 542 covers 53 bytes from 12914 to 12966, and Fl starts at 12967.
	/// </summary>
	public static string FL() => emd[542] ?? eme(542, 12914, 53);
	public static string Fl() => emd[543] ?? eme(543, 12967, 26);
	public static string FM() => emd[544] ?? eme(544, 12993, 6);
	public static string Fm() => emd[545] ?? eme(545, 12999, 12);
	/// <summary>
	/// Slot 546 covers 59 bytes from 13011 to 13069, and Fn starts at 13070.
	/// </summary>
	public static string FN() => emd[546] ?? eme(546, 13011, 59);
	public static string Fn() => emd[547] ?? eme(547, 13070, 33);
	public static string FO() => emd[548] ?? eme(548, 13103, 48);
	public static string Fo() => emd[549] ?? eme(549, 13151, 27);
	public static string FP() => emd[550] ?? eme(550, 13178, 36);
	public static string Fp() => emd[551] ?? eme(551, 13214, 44);
	public static string FQ() => emd[552] ?? eme(552, 13258, 20);
	public static string Fq() => emd[553] ?? eme(553, 13278, 46);
	public static string FR() => emd[554] ?? eme(554, 13324, 48);
	public static string Fr() => emd[555] ?? eme(555, 13372, 33);
	public static string FS() => emd[556] ?? eme(556, 13405, 43);
	public static string Fs() => emd[557] ?? eme(557, 13448, 3);
	/// <summary>
	/// Slot 558 covers 50 bytes from 13451 to 13500, and Ft starts at 13501.
	/// </summary>
	public static string FT() => emd[558] ?? eme(558, 13451, 50);
	public static string Ft() => emd[559] ?? eme(559, 13501, 3);
	public static string FU() => emd[560] ?? eme(560, 13504, 44);
	public static string Fu() => emd[561] ?? eme(561, 13548, 12);
	public static string FV() => emd[562] ?? eme(562, 13560, 6);
	public static string Fv() => emd[563] ?? eme(563, 13566, 20);
	public static string FW() => emd[564] ?? eme(564, 13586, 14);
	public static string Fw() => emd[565] ?? eme(565, 13600, 30);
	public static string FX() => emd[566] ?? eme(566, 13630, 42);
	public static string Fx() => emd[567] ?? eme(567, 13672, 21);
	public static string FY() => emd[568] ?? eme(568, 13693, 12);
	public static string Fy() => emd[569] ?? eme(569, 13705, 21);
	public static string FZ() => emd[570] ?? eme(570, 13726, 35);
	public static string Fz() => emd[571] ?? eme(571, 13761, 15);
	/// <summary>
	/// Slot 572 covers 21 bytes from 13776 to 13796, and fa starts at 13797.
	/// </summary>
	public static string fA() => emd[572] ?? eme(572, 13776, 21);
	public static string fa() => emd[573] ?? eme(573, 13797, 46);
	public static string fB() => emd[574] ?? eme(574, 13843, 11);
	public static string fb() => emd[575] ?? eme(575, 13854, 40);
	public static string fC() => emd[576] ?? eme(576, 13894, 29);
	public static string fc() => emd[577] ?? eme(577, 13923, 25);
	public static string fD() => emd[578] ?? eme(578, 13948, 17);
	public static string fd() => emd[579] ?? eme(579, 13965, 27);
	public static string fE() => emd[580] ?? eme(580, 13992, 17);
	public static string fe() => emd[581] ?? eme(581, 14009, 36);
	public static string fF() => emd[582] ?? eme(582, 14045, 10);
	public static string ff() => emd[583] ?? eme(583, 14055, 43);
	public static string fG() => emd[584] ?? eme(584, 14098, 8);
	public static string fg() => emd[585] ?? eme(585, 14106, 3);
	public static string fH() => emd[586] ?? eme(586, 14109, 42);
	public static string fh() => emd[587] ?? eme(587, 14151, 9);
	public static string fI() => emd[588] ?? eme(588, 14160, 3);
	public static string fi() => emd[589] ?? eme(589, 14163, 23);
	public static string fJ() => emd[590] ?? eme(590, 14186, 12);
	public static string fj() => emd[591] ?? eme(591, 14198, 3);
	/// <summary>
	/// Slot 592 covers 56 bytes from 14201 to 14256, and fk starts at 14257.
	/// </summary>
	public static string fK() => emd[592] ?? eme(592, 14201, 56);
	public static string fk() => emd[593] ?? eme(593, 14257, 10);
	public static string fL() => emd[594] ?? eme(594, 14267, 4);
	public static string fl() => emd[595] ?? eme(595, 14271, 43);
	public static string fM() => emd[596] ?? eme(596, 14314, 4);
	public static string fm() => emd[597] ?? eme(597, 14318, 40);
	public static string fN() => emd[598] ?? eme(598, 14358, 4);
	public static string fn() => emd[599] ?? eme(599, 14362, 47);
	public static string fO() => emd[600] ?? eme(600, 14409, 21);
	public static string fo() => emd[601] ?? eme(601, 14430, 31);
	public static string fP() => emd[602] ?? eme(602, 14461, 3);
	public static string fp() => emd[603] ?? eme(603, 14464, 39);
	public static string fQ() => emd[604] ?? eme(604, 14503, 7);
	public static string fq() => emd[605] ?? eme(605, 14510, 14);
	public static string fR() => emd[606] ?? eme(606, 14524, 16);
	public static string fr() => emd[607] ?? eme(607, 14540, 49);
	/// <summary>
	/// Slot 608 covers 64 bytes from 14589 to 14652, and fs starts at 14653.
	/// </summary>
	public static string fS() => emd[608] ?? eme(608, 14589, 64);
	public static string fs() => emd[609] ?? eme(609, 14653, 24);
	public static string fT() => emd[610] ?? eme(610, 14677, 30);
	public static string ft() => emd[611] ?? eme(611, 14707, 16);
	public static string fU() => emd[612] ?? eme(612, 14723, 21);
	public static string fu() => emd[613] ?? eme(613, 14744, 15);
	public static string fV() => emd[614] ?? eme(614, 14759, 30);
	public static string fv() => emd[615] ?? eme(615, 14789, 9);
	/// <summary>
	/// Slot 616 covers 68 bytes from 14798 to 14865, and fw starts at 14866.
	/// </summary>
	public static string fW() => emd[616] ?? eme(616, 14798, 68);
	public static string fw() => emd[617] ?? eme(617, 14866, 37);
	public static string fX() => emd[618] ?? eme(618, 14903, 42);
	public static string fx() => emd[619] ?? eme(619, 14945, 47);
	public static string fY() => emd[620] ?? eme(620, 14992, 27);
	public static string fy() => emd[621] ?? eme(621, 15019, 40);
	public static string fZ() => emd[622] ?? eme(622, 15059, 8);
	public static string fz() => emd[623] ?? eme(623, 15067, 53);
	/// <summary>
	/// Slot 624 covers 8 bytes from 15120 to 15127, and Ga starts at 15128.
	/// </summary>
	public static string GA() => emd[624] ?? eme(624, 15120, 8);
	public static string Ga() => emd[625] ?? eme(625, 15128, 3);
	public static string GB() => emd[626] ?? eme(626, 15131, 45);
	public static string Gb() => emd[627] ?? eme(627, 15176, 3);
	public static string GC() => emd[628] ?? eme(628, 15179, 34);
	public static string Gc() => emd[629] ?? eme(629, 15213, 3);
	public static string GD() => emd[630] ?? eme(630, 15216, 36);
	public static string Gd() => emd[631] ?? eme(631, 15252, 3);
	public static string GE() => emd[632] ?? eme(632, 15255, 36);
	public static string Ge() => emd[633] ?? eme(633, 15291, 3);
	public static string GF() => emd[634] ?? eme(634, 15294, 33);
	public static string Gf() => emd[635] ?? eme(635, 15327, 3);
	public static string GG() => emd[636] ?? eme(636, 15330, 38);
	public static string Gg() => emd[637] ?? eme(637, 15368, 3);
	public static string GH() => emd[638] ?? eme(638, 15371, 41);
	public static string Gh() => emd[639] ?? eme(639, 15412, 12);
	public static string GI() => emd[640] ?? eme(640, 15424, 13);
	public static string Gi() => emd[641] ?? eme(641, 15437, 14);
	public static string GJ() => emd[642] ?? eme(642, 15451, 14);
	public static string Gj() => emd[643] ?? eme(643, 15465, 38);
	public static string GK() => emd[644] ?? eme(644, 15503, 34);
	public static string Gk() => emd[645] ?? eme(645, 15537, 38);
	/// <summary>
	/// Slot 646 covers 55 bytes from 15575 to 15629, and Gl starts at 15630.
	/// </summary>
	public static string GL() => emd[646] ?? eme(646, 15575, 55);
	public static string Gl() => emd[647] ?? eme(647, 15630, 33);
	public static string GM() => emd[648] ?? eme(648, 15663, 27);
	public static string Gm() => emd[649] ?? eme(649, 15690, 34);
	public static string GN() => emd[650] ?? eme(650, 15724, 30);
	public static string Gn() => emd[651] ?? eme(651, 15754, 48);
	public static string GO() => emd[652] ?? eme(652, 15802, 24);
	public static string Go() => emd[653] ?? eme(653, 15826, 20);
	public static string GP() => emd[654] ?? eme(654, 15846, 11);
	public static string Gp() => emd[655] ?? eme(655, 15857, 42);
	public static string GQ() => emd[656] ?? eme(656, 15899, 52);
	public static string Gq() => emd[657] ?? eme(657, 15951, 43);
	public static string GR() => emd[658] ?? eme(658, 15994, 31);
	public static string Gr() => emd[659] ?? eme(659, 16025, 33);
	public static string GS() => emd[660] ?? eme(660, 16058, 10);
	public static string Gs() => emd[661] ?? eme(661, 16068, 19);
	public static string GT() => emd[662] ?? eme(662, 16087, 27);
	public static string Gt() => emd[663] ?? eme(663, 16114, 33);
	public static string GU() => emd[664] ?? eme(664, 16147, 16);
	public static string Gu() => emd[665] ?? eme(665, 16163, 44);
	/// <summary>
	/// Slot 666 covers 63 bytes from 16207 to 16269, and Gv starts at 16270.
	/// </summary>
	public static string GV() => emd[666] ?? eme(666, 16207, 63);
	public static string Gv() => emd[667] ?? eme(667, 16270, 3);
	public static string GW() => emd[668] ?? eme(668, 16273, 35);
	public static string Gw() => emd[669] ?? eme(669, 16308, 9);
	public static string GX() => emd[670] ?? eme(670, 16317, 6);
	public static string Gx() => emd[671] ?? eme(671, 16323, 17);
	public static string GY() => emd[672] ?? eme(672, 16340, 16);
	public static string Gy() => emd[673] ?? eme(673, 16356, 32);
	public static string GZ() => emd[674] ?? eme(674, 16388, 35);
	public static string Gz() => emd[675] ?? eme(675, 16423, 29);
	/// <summary>
	/// Slot 676 covers 28 bytes from 16452 to 16479, and ga starts at 16480.
	/// </summary>
	public static string gA() => emd[676] ?? eme(676, 16452, 28);
	public static string ga() => emd[677] ?? eme(677, 16480, 45);
	public static string gB() => emd[678] ?? eme(678, 16525, 32);
	public static string gb() => emd[679] ?? eme(679, 16557, 11);
	public static string gC() => emd[680] ?? eme(680, 16568, 35);
	public static string gc() => emd[681] ?? eme(681, 16603, 29);
	public static string gD() => emd[682] ?? eme(682, 16632, 6);
	/// <summary>
	/// Slot 683 covers 60 bytes from 16638 to 16697, and gE starts at 16698.
	/// </summary>
	public static string gd() => emd[683] ?? eme(683, 16638, 60);
	public static string gE() => emd[684] ?? eme(684, 16698, 51);
	public static string ge() => emd[685] ?? eme(685, 16749, 11);
	public static string gF() => emd[686] ?? eme(686, 16760, 37);
	public static string gf() => emd[687] ?? eme(687, 16797, 29);
	public static string gG() => emd[688] ?? eme(688, 16826, 43);
	public static string gg() => emd[689] ?? eme(689, 16869, 44);
	public static string gH() => emd[690] ?? eme(690, 16913, 29);
	public static string gh() => emd[691] ?? eme(691, 16942, 39);
	public static string gI() => emd[692] ?? eme(692, 16981, 8);
	public static string gi() => emd[693] ?? eme(693, 16989, 32);
	public static string gJ() => emd[694] ?? eme(694, 17021, 13);
	public static string gj() => emd[695] ?? eme(695, 17034, 26);
	public static string gK() => emd[696] ?? eme(696, 17060, 22);
	public static string gk() => emd[697] ?? eme(697, 17082, 47);
	public static string gL() => emd[698] ?? eme(698, 17129, 7);
	public static string gl() => emd[699] ?? eme(699, 17136, 11);
	public static string gM() => emd[700] ?? eme(700, 17147, 45);
	/// <summary>
	/// Slot 701 covers 65 bytes from 17192 to 17256, and gN starts at 17257.
	/// </summary>
	public static string gm() => emd[701] ?? eme(701, 17192, 65);
	public static string gN() => emd[702] ?? eme(702, 17257, 50);
	public static string gn() => emd[703] ?? eme(703, 17307, 39);
	public static string gO() => emd[704] ?? eme(704, 17346, 50);
	public static string go() => emd[705] ?? eme(705, 17396, 36);
	public static string gP() => emd[706] ?? eme(706, 17432, 24);
	public static string gp() => emd[707] ?? eme(707, 17456, 16);
	public static string gQ() => emd[708] ?? eme(708, 17472, 40);
	public static string gq() => emd[709] ?? eme(709, 17512, 21);
	public static string gR() => emd[710] ?? eme(710, 17533, 6);
	public static string gr() => emd[711] ?? eme(711, 17539, 31);
	public static string gS() => emd[712] ?? eme(712, 17570, 33);
	public static string gs() => emd[713] ?? eme(713, 17603, 46);
	public static string gT() => emd[714] ?? eme(714, 17649, 29);
	public static string gt() => emd[715] ?? eme(715, 17678, 27);
	public static string gU() => emd[716] ?? eme(716, 17705, 7);
	public static string gu() => emd[717] ?? eme(717, 17712, 3);
	public static string gV() => emd[718] ?? eme(718, 17715, 39);
	public static string gv() => emd[719] ?? eme(719, 17754, 14);
	public static string gW() => emd[720] ?? eme(720, 17768, 41);
	public static string gw() => emd[721] ?? eme(721, 17809, 27);
	/// <summary>
	/// Slot 722 covers 56 bytes from 17836 to 17891, and gx starts at 17892.
	/// </summary>
	public static string gX() => emd[722] ?? eme(722, 17836, 56);
	public static string gx() => emd[723] ?? eme(723, 17892, 3);
	public static string gY() => emd[724] ?? eme(724, 17895, 22);
	public static string gy() => emd[725] ?? eme(725, 17917, 3);
	public static string gZ() => emd[726] ?? eme(726, 17920, 36);
	public static string gz() => emd[727] ?? eme(727, 17956, 5);
	/// <summary>
	/// Slot 728 covers 20 bytes from 17961 to 17980, and Ha starts at 17981.
	/// </summary>
	public static string HA() => emd[728] ?? eme(728, 17961, 20);
	public static string Ha() => emd[729] ?? eme(729, 17981, 16);
	public static string HB() => emd[730] ?? eme(730, 17997, 39);
	public static string Hb() => emd[731] ?? eme(731, 18036, 45);
	/// <summary>
	/// Slot 732 covers 54 bytes from 18081 to 18134, and Hc starts at 18135.
	/// </summary>
	public static string HC() => emd[732] ?? eme(732, 18081, 54);
	public static string Hc() => emd[733] ?? eme(733, 18135, 41);
	public static string HD() => emd[734] ?? eme(734, 18176, 21);
	public static string Hd() => emd[735] ?? eme(735, 18197, 38);
	public static string HE() => emd[736] ?? eme(736, 18235, 11);
	public static string He() => emd[737] ?? eme(737, 18246, 39);
	public static string HF() => emd[738] ?? eme(738, 18285, 52);
	public static string Hf() => emd[739] ?? eme(739, 18337, 37);
	/// <summary>
	/// Slot 740 covers 54 bytes from 18374 to 18427, and Hg starts at 18428.
	/// </summary>
	public static string HG() => emd[740] ?? eme(740, 18374, 54);
	public static string Hg() => emd[741] ?? eme(741, 18428, 23);
	public static string HH() => emd[742] ?? eme(742, 18451, 44);
	public static string Hh() => emd[743] ?? eme(743, 18495, 49);
	public static string HI() => emd[744] ?? eme(744, 18544, 28);
	/// <summary>
	/// Slot 745 covers 3 bytes from 18572 to 18574; HJ, slot 746, takes the next 3 bytes from
	/// 18575.
	/// </summary>
	public static string Hi() => emd[745] ?? eme(745, 18572, 3);
	public static string HJ() => emd[746] ?? eme(746, 18575, 3);
	public static string Hj() => emd[747] ?? eme(747, 18578, 20);
	public static string HK() => emd[748] ?? eme(748, 18598, 12);
	public static string Hk() => emd[749] ?? eme(749, 18610, 17);
	public static string HL() => emd[750] ?? eme(750, 18627, 14);
	public static string Hl() => emd[751] ?? eme(751, 18641, 34);
	public static string HM() => emd[752] ?? eme(752, 18675, 35);
	public static string Hm() => emd[753] ?? eme(753, 18710, 49);
	public static string HN() => emd[754] ?? eme(754, 18759, 41);
	public static string Hn() => emd[755] ?? eme(755, 18800, 36);
	public static string HO() => emd[756] ?? eme(756, 18836, 17);
	public static string Ho() => emd[757] ?? eme(757, 18853, 36);
	public static string HP() => emd[758] ?? eme(758, 18889, 27);
	public static string Hp() => emd[759] ?? eme(759, 18916, 20);
	public static string HQ() => emd[760] ?? eme(760, 18936, 22);
	public static string Hq() => emd[761] ?? eme(761, 18958, 32);
	public static string HR() => emd[762] ?? eme(762, 18990, 47);
	public static string Hr() => emd[763] ?? eme(763, 19037, 14);
	public static string HS() => emd[764] ?? eme(764, 19051, 28);
	public static string Hs() => emd[765] ?? eme(765, 19079, 15);
	public static string HT() => emd[766] ?? eme(766, 19094, 7);
	public static string Ht() => emd[767] ?? eme(767, 19101, 20);
	public static string HU() => emd[768] ?? eme(768, 19121, 7);
	public static string Hu() => emd[769] ?? eme(769, 19128, 40);
	public static string HV() => emd[770] ?? eme(770, 19168, 40);
	public static string Hv() => emd[771] ?? eme(771, 19208, 35);
	public static string HW() => emd[772] ?? eme(772, 19243, 34);
	public static string Hw() => emd[773] ?? eme(773, 19277, 49);
	public static string HX() => emd[774] ?? eme(774, 19326, 22);
	public static string Hx() => emd[775] ?? eme(775, 19348, 23);
	public static string HY() => emd[776] ?? eme(776, 19371, 39);
	public static string Hy() => emd[777] ?? eme(777, 19410, 32);
	public static string HZ() => emd[778] ?? eme(778, 19442, 23);
	public static string Hz() => emd[779] ?? eme(779, 19465, 28);
	/// <summary>
	/// Slot 780 covers 34 bytes from 19493 to 19526, and ha starts at 19527.
	/// </summary>
	public static string hA() => emd[780] ?? eme(780, 19493, 34);
	public static string ha() => emd[781] ?? eme(781, 19527, 32);
	public static string hB() => emd[782] ?? eme(782, 19559, 32);
	public static string hb() => emd[783] ?? eme(783, 19591, 12);
	public static string hC() => emd[784] ?? eme(784, 19603, 19);
	public static string hc() => emd[785] ?? eme(785, 19622, 37);
	public static string hD() => emd[786] ?? eme(786, 19659, 41);
	public static string hd() => emd[787] ?? eme(787, 19700, 31);
	public static string hE() => emd[788] ?? eme(788, 19731, 39);
	public static string he() => emd[789] ?? eme(789, 19770, 45);
	public static string hF() => emd[790] ?? eme(790, 19815, 32);
	public static string hf() => emd[791] ?? eme(791, 19847, 29);
	public static string hG() => emd[792] ?? eme(792, 19876, 6);
	public static string hg() => emd[793] ?? eme(793, 19882, 18);
	/// <summary>
	/// Slot 794 covers 52 bytes from 19900 to 19951, and hh starts at 19952.
	/// </summary>
	public static string hH() => emd[794] ?? eme(794, 19900, 52);
	public static string hh() => emd[795] ?? eme(795, 19952, 29);
	public static string hI() => emd[796] ?? eme(796, 19981, 6);
	public static string hi() => emd[797] ?? eme(797, 19987, 40);
	public static string hJ() => emd[798] ?? eme(798, 20027, 46);
	public static string hj() => emd[799] ?? eme(799, 20073, 24);
	public static string hK() => emd[800] ?? eme(800, 20097, 32);
	public static string hk() => emd[801] ?? eme(801, 20129, 46);
	public static string hL() => emd[802] ?? eme(802, 20175, 40);
	public static string hl() => emd[803] ?? eme(803, 20215, 8);
	public static string hM() => emd[804] ?? eme(804, 20223, 38);
	public static string hm() => emd[805] ?? eme(805, 20261, 33);
	public static string hN() => emd[806] ?? eme(806, 20294, 11);
	public static string hn() => emd[807] ?? eme(807, 20305, 44);
	public static string hO() => emd[808] ?? eme(808, 20349, 27);
	/// <summary>
	/// Slot 809 covers 52 bytes from 20376 to 20427, and hP starts at 20428.
	/// </summary>
	public static string ho() => emd[809] ?? eme(809, 20376, 52);
	public static string hP() => emd[810] ?? eme(810, 20428, 18);
	public static string hp() => emd[811] ?? eme(811, 20446, 31);
	public static string hQ() => emd[812] ?? eme(812, 20477, 46);
	public static string hq() => emd[813] ?? eme(813, 20523, 31);
	public static string hR() => emd[814] ?? eme(814, 20554, 32);
	/// <summary>
	/// Slot 815 covers 46 bytes from 20586 to 20631; the next accessor starts at 20632 but at slot
	/// 852.
	/// </summary>
	public static string hr() => emd[815] ?? eme(815, 20586, 46);
	/// <summary>
	/// The slot jumps from 815 to 852 while the bytes go on without a gap (20586 + 46 = 20632);
	/// this range is one byte.
	/// </summary>
	public static string IK() => emd[852] ?? eme(852, 20632, 1);
	/// <summary>
	/// The slot jumps again, from 852 to 923; the bytes start at 20632 + 1 = 20633 and run 8 bytes.
	/// </summary>
	public static string it() => emd[923] ?? eme(923, 20633, 8);
	public static string iU() => emd[924] ?? eme(924, 20641, 5);
	public static string iu() => emd[925] ?? eme(925, 20646, 4);
	public static string iV() => emd[926] ?? eme(926, 20650, 7);
	public static string iv() => emd[927] ?? eme(927, 20657, 5);
	public static string iW() => emd[928] ?? eme(928, 20662, 3);
	public static string iw() => emd[929] ?? eme(929, 20665, 8);
	public static string iX() => emd[930] ?? eme(930, 20673, 7);
	public static string ix() => emd[931] ?? eme(931, 20680, 7);
	public static string iY() => emd[932] ?? eme(932, 20687, 8);
	public static string iy() => emd[933] ?? eme(933, 20695, 4);
	public static string iZ() => emd[934] ?? eme(934, 20699, 4);
	public static string iz() => emd[935] ?? eme(935, 20703, 10);
	/// <summary>
	/// Slot 936 covers 14 bytes from 20713 to 20726, and Ja starts at 20727.
	/// </summary>
	public static string JA() => emd[936] ?? eme(936, 20713, 14);
	public static string Ja() => emd[937] ?? eme(937, 20727, 10);
	public static string JB() => emd[938] ?? eme(938, 20737, 15);
	public static string Jb() => emd[939] ?? eme(939, 20752, 17);
	public static string JC() => emd[940] ?? eme(940, 20769, 12);
	public static string Jc() => emd[941] ?? eme(941, 20781, 13);
	public static string JD() => emd[942] ?? eme(942, 20794, 23);
	public static string Jd() => emd[943] ?? eme(943, 20817, 20);
	public static string JE() => emd[944] ?? eme(944, 20837, 15);
	public static string Je() => emd[945] ?? eme(945, 20852, 15);
	public static string JF() => emd[946] ?? eme(946, 20867, 18);
	public static string Jf() => emd[947] ?? eme(947, 20885, 9);
	public static string JG() => emd[948] ?? eme(948, 20894, 5);
	public static string Jg() => emd[949] ?? eme(949, 20899, 8);
	public static string JH() => emd[950] ?? eme(950, 20907, 8);
	public static string Jh() => emd[951] ?? eme(951, 20915, 6);
	public static string JI() => emd[952] ?? eme(952, 20921, 4);
	public static string Ji() => emd[953] ?? eme(953, 20925, 8);
	public static string JJ() => emd[954] ?? eme(954, 20933, 13);
	public static string Jj() => emd[955] ?? eme(955, 20946, 4);
	public static string JK() => emd[956] ?? eme(956, 20950, 8);
	public static string Jk() => emd[957] ?? eme(957, 20958, 10);
	public static string JL() => emd[958] ?? eme(958, 20968, 4);
	public static string Jl() => emd[959] ?? eme(959, 20972, 8);
	public static string JM() => emd[960] ?? eme(960, 20980, 10);
	public static string Jm() => emd[961] ?? eme(961, 20990, 4);
	public static string JN() => emd[962] ?? eme(962, 20994, 8);
	public static string Jn() => emd[963] ?? eme(963, 21002, 3);
	public static string JO() => emd[964] ?? eme(964, 21005, 4);
	public static string Jo() => emd[965] ?? eme(965, 21009, 11);
	/// <summary>
	/// Slot 966 covers 32 bytes from 21020 to 21051, and Jp starts at 21052.
	/// </summary>
	public static string JP() => emd[966] ?? eme(966, 21020, 32);
	public static string Jp() => emd[967] ?? eme(967, 21052, 16);
	public static string JQ() => emd[968] ?? eme(968, 21068, 20);
	public static string Jq() => emd[969] ?? eme(969, 21088, 29);
	public static string JR() => emd[970] ?? eme(970, 21117, 18);
	public static string Jr() => emd[971] ?? eme(971, 21135, 11);
	public static string JS() => emd[972] ?? eme(972, 21146, 17);
	public static string Js() => emd[973] ?? eme(973, 21163, 11);
	public static string JT() => emd[974] ?? eme(974, 21174, 14);
	public static string Jt() => emd[975] ?? eme(975, 21188, 16);
	public static string JU() => emd[976] ?? eme(976, 21204, 11);
	public static string Ju() => emd[977] ?? eme(977, 21215, 12);
	public static string JV() => emd[978] ?? eme(978, 21227, 11);
	public static string Jv() => emd[979] ?? eme(979, 21238, 8);
	public static string JW() => emd[980] ?? eme(980, 21246, 18);
	public static string Jw() => emd[981] ?? eme(981, 21264, 14);
	public static string JX() => emd[982] ?? eme(982, 21278, 10);
	public static string Jx() => emd[983] ?? eme(983, 21288, 15);
	public static string JY() => emd[984] ?? eme(984, 21303, 11);
	public static string Jy() => emd[985] ?? eme(985, 21314, 7);
	public static string JZ() => emd[986] ?? eme(986, 21321, 9);
	public static string Jz() => emd[987] ?? eme(987, 21330, 11);
	/// <summary>
	/// Slot 988 covers 5 bytes from 21341 to 21345, and ja starts at 21346.
	/// </summary>
	public static string jA() => emd[988] ?? eme(988, 21341, 5);
	public static string ja() => emd[989] ?? eme(989, 21346, 10);
	public static string jB() => emd[990] ?? eme(990, 21356, 5);
	public static string jb() => emd[991] ?? eme(991, 21361, 5);
	public static string jC() => emd[992] ?? eme(992, 21366, 9);
	public static string jc() => emd[993] ?? eme(993, 21375, 5);
	public static string jD() => emd[994] ?? eme(994, 21380, 4);
	public static string jd() => emd[995] ?? eme(995, 21384, 11);
	public static string jE() => emd[996] ?? eme(996, 21395, 17);
	public static string je() => emd[997] ?? eme(997, 21412, 13);
	public static string jF() => emd[998] ?? eme(998, 21425, 14);
	public static string jf() => emd[999] ?? eme(999, 21439, 24);
	/// <summary>
	/// Slot 1000 covers 19 bytes from 21463 to 21481, and jg starts at 21482.
	/// </summary>
	public static string jG() => emd[1000] ?? eme(1000, 21463, 19);
	public static string jg() => emd[1001] ?? eme(1001, 21482, 18);
	public static string jH() => emd[1002] ?? eme(1002, 21500, 16);
	public static string jh() => emd[1003] ?? eme(1003, 21516, 9);
	public static string jI() => emd[1004] ?? eme(1004, 21525, 21);
	public static string ji() => emd[1005] ?? eme(1005, 21546, 18);
	public static string jJ() => emd[1006] ?? eme(1006, 21564, 12);
	public static string jj() => emd[1007] ?? eme(1007, 21576, 15);
	public static string jK() => emd[1008] ?? eme(1008, 21591, 18);
	public static string jk() => emd[1009] ?? eme(1009, 21609, 16);
	public static string jL() => emd[1010] ?? eme(1010, 21625, 7);
	public static string jl() => emd[1011] ?? eme(1011, 21632, 4);
	public static string jM() => emd[1012] ?? eme(1012, 21636, 15);
	public static string jm() => emd[1013] ?? eme(1013, 21651, 16);
	public static string jN() => emd[1014] ?? eme(1014, 21667, 12);
	public static string jn() => emd[1015] ?? eme(1015, 21679, 9);
	public static string jO() => emd[1016] ?? eme(1016, 21688, 10);
	public static string jo() => emd[1017] ?? eme(1017, 21698, 5);
	public static string jP() => emd[1018] ?? eme(1018, 21703, 12);
	public static string jp() => emd[1019] ?? eme(1019, 21715, 23);
	public static string jQ() => emd[1020] ?? eme(1020, 21738, 16);
	public static string jq() => emd[1021] ?? eme(1021, 21754, 19);
	public static string jR() => emd[1022] ?? eme(1022, 21773, 29);
	public static string jr() => emd[1023] ?? eme(1023, 21802, 24);
	public static string jS() => emd[1024] ?? eme(1024, 21826, 8);
	public static string js() => emd[1025] ?? eme(1025, 21834, 20);
	public static string jT() => emd[1026] ?? eme(1026, 21854, 12);
	public static string jt() => emd[1027] ?? eme(1027, 21866, 14);
	public static string jU() => emd[1028] ?? eme(1028, 21880, 16);
	public static string ju() => emd[1029] ?? eme(1029, 21896, 18);
	public static string jV() => emd[1030] ?? eme(1030, 21914, 19);
	/// <summary>
	/// Slot 1031 covers 32 bytes from 21933 to 21964, and jW starts at 21965.
	/// </summary>
	public static string jv() => emd[1031] ?? eme(1031, 21933, 32);
	public static string jW() => emd[1032] ?? eme(1032, 21965, 25);
	public static string jw() => emd[1033] ?? eme(1033, 21990, 10);
	public static string jX() => emd[1034] ?? eme(1034, 22000, 13);
	public static string jx() => emd[1035] ?? eme(1035, 22013, 12);
	public static string jY() => emd[1036] ?? eme(1036, 22025, 16);
	public static string jy() => emd[1037] ?? eme(1037, 22041, 30);
	public static string jZ() => emd[1038] ?? eme(1038, 22071, 21);
	public static string jz() => emd[1039] ?? eme(1039, 22092, 15);
	/// <summary>
	/// Slot 1040 covers 31 bytes from 22107 to 22137, and Ka starts at 22138.
	/// </summary>
	public static string KA() => emd[1040] ?? eme(1040, 22107, 31);
	public static string Ka() => emd[1041] ?? eme(1041, 22138, 19);
	public static string KB() => emd[1042] ?? eme(1042, 22157, 12);
	public static string Kb() => emd[1043] ?? eme(1043, 22169, 14);
	public static string KC() => emd[1044] ?? eme(1044, 22183, 11);
	public static string Kc() => emd[1045] ?? eme(1045, 22194, 9);
	public static string KD() => emd[1046] ?? eme(1046, 22203, 13);
	public static string Kd() => emd[1047] ?? eme(1047, 22216, 13);
	public static string KE() => emd[1048] ?? eme(1048, 22229, 11);
	public static string Ke() => emd[1049] ?? eme(1049, 22240, 20);
	public static string KF() => emd[1050] ?? eme(1050, 22260, 20);
	public static string Kf() => emd[1051] ?? eme(1051, 22280, 17);
	public static string KG() => emd[1052] ?? eme(1052, 22297, 29);
	public static string Kg() => emd[1053] ?? eme(1053, 22326, 19);
	public static string KH() => emd[1054] ?? eme(1054, 22345, 9);
	public static string Kh() => emd[1055] ?? eme(1055, 22354, 10);
	public static string KI() => emd[1056] ?? eme(1056, 22364, 5);
	public static string Ki() => emd[1057] ?? eme(1057, 22369, 8);
	public static string KJ() => emd[1058] ?? eme(1058, 22377, 19);
	public static string Kj() => emd[1059] ?? eme(1059, 22396, 12);
	public static string KK() => emd[1060] ?? eme(1060, 22408, 11);
	public static string Kk() => emd[1061] ?? eme(1061, 22419, 25);
	public static string KL() => emd[1062] ?? eme(1062, 22444, 15);
	public static string Kl() => emd[1063] ?? eme(1063, 22459, 17);
	public static string KM() => emd[1064] ?? eme(1064, 22476, 13);
	public static string Km() => emd[1065] ?? eme(1065, 22489, 16);
	public static string KN() => emd[1066] ?? eme(1066, 22505, 13);
	public static string Kn() => emd[1067] ?? eme(1067, 22518, 19);
	public static string KO() => emd[1068] ?? eme(1068, 22537, 14);
	public static string Ko() => emd[1069] ?? eme(1069, 22551, 9);
	public static string KP() => emd[1070] ?? eme(1070, 22560, 22);
	public static string Kp() => emd[1071] ?? eme(1071, 22582, 10);
	public static string KQ() => emd[1072] ?? eme(1072, 22592, 14);
	public static string Kq() => emd[1073] ?? eme(1073, 22606, 9);
	public static string KR() => emd[1074] ?? eme(1074, 22615, 9);
	public static string Kr() => emd[1075] ?? eme(1075, 22624, 13);
	public static string KS() => emd[1076] ?? eme(1076, 22637, 17);
	public static string Ks() => emd[1077] ?? eme(1077, 22654, 17);
	public static string KT() => emd[1078] ?? eme(1078, 22671, 8);
	public static string Kt() => emd[1079] ?? eme(1079, 22679, 11);
	public static string KU() => emd[1080] ?? eme(1080, 22690, 4);
	public static string Ku() => emd[1081] ?? eme(1081, 22694, 9);
	/// <summary>
	/// Slot 1082 covers 26 bytes from 22703 to 22728, and Kv starts at 22729.
	/// </summary>
	public static string KV() => emd[1082] ?? eme(1082, 22703, 26);
	public static string Kv() => emd[1083] ?? eme(1083, 22729, 10);
	public static string KW() => emd[1084] ?? eme(1084, 22739, 17);
	public static string Kw() => emd[1085] ?? eme(1085, 22756, 11);
	public static string KX() => emd[1086] ?? eme(1086, 22767, 18);
	public static string Kx() => emd[1087] ?? eme(1087, 22785, 15);
	public static string KY() => emd[1088] ?? eme(1088, 22800, 26);
	public static string Ky() => emd[1089] ?? eme(1089, 22826, 20);
	public static string KZ() => emd[1090] ?? eme(1090, 22846, 5);
	public static string Kz() => emd[1091] ?? eme(1091, 22851, 23);
	/// <summary>
	/// Slot 1092 covers 14 bytes from 22874 to 22887, and ka starts at 22888.
	/// </summary>
	public static string kA() => emd[1092] ?? eme(1092, 22874, 14);
	public static string ka() => emd[1093] ?? eme(1093, 22888, 19);
	public static string kB() => emd[1094] ?? eme(1094, 22907, 9);
	public static string kb() => emd[1095] ?? eme(1095, 22916, 7);
	public static string kC() => emd[1096] ?? eme(1096, 22923, 5);
	public static string kc() => emd[1097] ?? eme(1097, 22928, 11);
	public static string kD() => emd[1098] ?? eme(1098, 22939, 11);
	public static string kd() => emd[1099] ?? eme(1099, 22950, 5);
	public static string kE() => emd[1100] ?? eme(1100, 22955, 10);
	public static string ke() => emd[1101] ?? eme(1101, 22965, 12);
	public static string kF() => emd[1102] ?? eme(1102, 22977, 9);
	public static string kf() => emd[1103] ?? eme(1103, 22986, 14);
	public static string kG() => emd[1104] ?? eme(1104, 23000, 18);
	public static string kg() => emd[1105] ?? eme(1105, 23018, 9);
	public static string kH() => emd[1106] ?? eme(1106, 23027, 11);
	public static string kh() => emd[1107] ?? eme(1107, 23038, 11);
	public static string kI() => emd[1108] ?? eme(1108, 23049, 6);
	public static string ki() => emd[1109] ?? eme(1109, 23055, 10);
	public static string kJ() => emd[1110] ?? eme(1110, 23065, 9);
	public static string kj() => emd[1111] ?? eme(1111, 23074, 5);
	public static string kK() => emd[1112] ?? eme(1112, 23079, 9);
	public static string kk() => emd[1113] ?? eme(1113, 23088, 17);
	public static string kL() => emd[1114] ?? eme(1114, 23105, 4);
	public static string kl() => emd[1115] ?? eme(1115, 23109, 12);
	public static string kM() => emd[1116] ?? eme(1116, 23121, 9);
	public static string km() => emd[1117] ?? eme(1117, 23130, 7);
	public static string kN() => emd[1118] ?? eme(1118, 23137, 10);
	public static string kn() => emd[1119] ?? eme(1119, 23147, 10);
	public static string kO() => emd[1120] ?? eme(1120, 23157, 5);
	public static string ko() => emd[1121] ?? eme(1121, 23162, 16);
	public static string kP() => emd[1122] ?? eme(1122, 23178, 5);
	public static string kp() => emd[1123] ?? eme(1123, 23183, 4);
	public static string kQ() => emd[1124] ?? eme(1124, 23187, 13);
	public static string kq() => emd[1125] ?? eme(1125, 23200, 11);
	public static string kR() => emd[1126] ?? eme(1126, 23211, 10);
	public static string kr() => emd[1127] ?? eme(1127, 23221, 12);
	public static string kS() => emd[1128] ?? eme(1128, 23233, 11);
	public static string ks() => emd[1129] ?? eme(1129, 23244, 7);
	public static string kT() => emd[1130] ?? eme(1130, 23251, 11);
	public static string kt() => emd[1131] ?? eme(1131, 23262, 7);
	public static string kU() => emd[1132] ?? eme(1132, 23269, 7);
	public static string ku() => emd[1133] ?? eme(1133, 23276, 14);
	public static string kV() => emd[1134] ?? eme(1134, 23290, 15);
	public static string kv() => emd[1135] ?? eme(1135, 23305, 12);
	public static string kW() => emd[1136] ?? eme(1136, 23317, 12);
	public static string kw() => emd[1137] ?? eme(1137, 23329, 4);
	public static string kX() => emd[1138] ?? eme(1138, 23333, 15);
	public static string kx() => emd[1139] ?? eme(1139, 23348, 4);
	public static string kY() => emd[1140] ?? eme(1140, 23352, 6);
	public static string ky() => emd[1141] ?? eme(1141, 23358, 9);
	public static string kZ() => emd[1142] ?? eme(1142, 23367, 7);
	public static string kz() => emd[1143] ?? eme(1143, 23374, 7);
	/// <summary>
	/// Slot 1144 covers 9 bytes from 23381 to 23389, and La starts at 23390.
	/// </summary>
	public static string LA() => emd[1144] ?? eme(1144, 23381, 9);
	public static string La() => emd[1145] ?? eme(1145, 23390, 8);
	public static string LB() => emd[1146] ?? eme(1146, 23398, 14);
	public static string Lb() => emd[1147] ?? eme(1147, 23412, 21);
	public static string LC() => emd[1148] ?? eme(1148, 23433, 11);
	public static string Lc() => emd[1149] ?? eme(1149, 23444, 8);
	public static string LD() => emd[1150] ?? eme(1150, 23452, 16);
	public static string Ld() => emd[1151] ?? eme(1151, 23468, 9);
	public static string LE() => emd[1152] ?? eme(1152, 23477, 7);
	public static string Le() => emd[1153] ?? eme(1153, 23484, 11);
	public static string LF() => emd[1154] ?? eme(1154, 23495, 8);
	public static string Lf() => emd[1155] ?? eme(1155, 23503, 8);
	public static string LG() => emd[1156] ?? eme(1156, 23511, 20);
	public static string Lg() => emd[1157] ?? eme(1157, 23531, 9);
	public static string LH() => emd[1158] ?? eme(1158, 23540, 10);
	public static string Lh() => emd[1159] ?? eme(1159, 23550, 21);
	public static string LI() => emd[1160] ?? eme(1160, 23571, 11);
	public static string Li() => emd[1161] ?? eme(1161, 23582, 9);
	public static string LJ() => emd[1162] ?? eme(1162, 23591, 23);
	public static string Lj() => emd[1163] ?? eme(1163, 23614, 10);
	public static string LK() => emd[1164] ?? eme(1164, 23624, 16);
	/// <summary>
	/// Slot 1165 covers 31 bytes from 23640 to 23670, and LL starts at 23671.
	/// </summary>
	public static string Lk() => emd[1165] ?? eme(1165, 23640, 31);
	public static string LL() => emd[1166] ?? eme(1166, 23671, 18);
	public static string Ll() => emd[1167] ?? eme(1167, 23689, 13);
	public static string LM() => emd[1168] ?? eme(1168, 23702, 19);
	public static string Lm() => emd[1169] ?? eme(1169, 23721, 7);
	public static string LN() => emd[1170] ?? eme(1170, 23728, 13);
	public static string Ln() => emd[1171] ?? eme(1171, 23741, 32);
	public static string LO() => emd[1172] ?? eme(1172, 23773, 19);
	public static string Lo() => emd[1173] ?? eme(1173, 23792, 14);
	public static string LP() => emd[1174] ?? eme(1174, 23806, 17);
	public static string Lp() => emd[1175] ?? eme(1175, 23823, 15);
	public static string LQ() => emd[1176] ?? eme(1176, 23838, 14);
	public static string Lq() => emd[1177] ?? eme(1177, 23852, 18);
	public static string LR() => emd[1178] ?? eme(1178, 23870, 15);
	public static string Lr() => emd[1179] ?? eme(1179, 23885, 15);
	public static string LS() => emd[1180] ?? eme(1180, 23900, 11);
	public static string Ls() => emd[1181] ?? eme(1181, 23911, 5);
	public static string LT() => emd[1182] ?? eme(1182, 23916, 10);
	public static string Lt() => emd[1183] ?? eme(1183, 23926, 11);
	public static string LU() => emd[1184] ?? eme(1184, 23937, 6);
	public static string Lu() => emd[1185] ?? eme(1185, 23943, 13);
	public static string LV() => emd[1186] ?? eme(1186, 23956, 16);
	public static string Lv() => emd[1187] ?? eme(1187, 23972, 13);
	public static string LW() => emd[1188] ?? eme(1188, 23985, 11);
	public static string Lw() => emd[1189] ?? eme(1189, 23996, 14);
	public static string LX() => emd[1190] ?? eme(1190, 24010, 15);
	public static string Lx() => emd[1191] ?? eme(1191, 24025, 7);
	public static string LY() => emd[1192] ?? eme(1192, 24032, 5);
	public static string Ly() => emd[1193] ?? eme(1193, 24037, 4);
	public static string LZ() => emd[1194] ?? eme(1194, 24041, 9);
	public static string Lz() => emd[1195] ?? eme(1195, 24050, 10);
	/// <summary>
	/// Slot 1196 covers 6 bytes from 24060 to 24065, and la starts at 24066.
	/// </summary>
	public static string lA() => emd[1196] ?? eme(1196, 24060, 6);
	public static string la() => emd[1197] ?? eme(1197, 24066, 12);
	public static string lB() => emd[1198] ?? eme(1198, 24078, 16);
	public static string lb() => emd[1199] ?? eme(1199, 24094, 14);
	public static string lC() => emd[1200] ?? eme(1200, 24108, 10);
	public static string lc() => emd[1201] ?? eme(1201, 24118, 21);
	public static string lD() => emd[1202] ?? eme(1202, 24139, 12);
	public static string ld() => emd[1203] ?? eme(1203, 24151, 9);
	public static string lE() => emd[1204] ?? eme(1204, 24160, 12);
	public static string le() => emd[1205] ?? eme(1205, 24172, 10);
	public static string lF() => emd[1206] ?? eme(1206, 24182, 9);
	public static string lf() => emd[1207] ?? eme(1207, 24191, 10);
	public static string lG() => emd[1208] ?? eme(1208, 24201, 10);
	public static string lg() => emd[1209] ?? eme(1209, 24211, 10);
	public static string lH() => emd[1210] ?? eme(1210, 24221, 14);
	public static string lh() => emd[1211] ?? eme(1211, 24235, 11);
	public static string lI() => emd[1212] ?? eme(1212, 24246, 17);
	/// <summary>
	/// Slot 1213 covers 44 bytes from 24263 to 24306, and lJ starts at 24307.
	/// </summary>
	public static string li() => emd[1213] ?? eme(1213, 24263, 44);
	/// <summary>
	/// Slot 1214 covers 42 bytes from 24307 to 24348, and lj starts at 24349.
	/// </summary>
	public static string lJ() => emd[1214] ?? eme(1214, 24307, 42);
	public static string lj() => emd[1215] ?? eme(1215, 24349, 11);
	public static string lK() => emd[1216] ?? eme(1216, 24360, 23);
	public static string lk() => emd[1217] ?? eme(1217, 24383, 11);
	public static string lL() => emd[1218] ?? eme(1218, 24394, 13);
	public static string ll() => emd[1219] ?? eme(1219, 24407, 20);
	public static string lM() => emd[1220] ?? eme(1220, 24427, 9);
	public static string lm() => emd[1221] ?? eme(1221, 24436, 14);
	public static string lN() => emd[1222] ?? eme(1222, 24450, 22);
	public static string ln() => emd[1223] ?? eme(1223, 24472, 16);
	public static string lO() => emd[1224] ?? eme(1224, 24488, 12);
	public static string lo() => emd[1225] ?? eme(1225, 24500, 14);
	public static string lP() => emd[1226] ?? eme(1226, 24514, 14);
	public static string lp() => emd[1227] ?? eme(1227, 24528, 9);
	public static string lQ() => emd[1228] ?? eme(1228, 24537, 14);
	public static string lq() => emd[1229] ?? eme(1229, 24551, 11);
	public static string lR() => emd[1230] ?? eme(1230, 24562, 16);
	public static string lr() => emd[1231] ?? eme(1231, 24578, 12);
	public static string lS() => emd[1232] ?? eme(1232, 24590, 15);
	public static string ls() => emd[1233] ?? eme(1233, 24605, 11);
	public static string lT() => emd[1234] ?? eme(1234, 24616, 5);
	public static string lt() => emd[1235] ?? eme(1235, 24621, 15);
	public static string lU() => emd[1236] ?? eme(1236, 24636, 13);
	public static string lu() => emd[1237] ?? eme(1237, 24649, 9);
	public static string lV() => emd[1238] ?? eme(1238, 24658, 14);
	public static string lv() => emd[1239] ?? eme(1239, 24672, 13);
	public static string lW() => emd[1240] ?? eme(1240, 24685, 8);
	public static string lw() => emd[1241] ?? eme(1241, 24693, 15);
	public static string lX() => emd[1242] ?? eme(1242, 24708, 24);
	public static string lx() => emd[1243] ?? eme(1243, 24732, 16);
	public static string lY() => emd[1244] ?? eme(1244, 24748, 15);
	public static string ly() => emd[1245] ?? eme(1245, 24763, 5);
	public static string lZ() => emd[1246] ?? eme(1246, 24768, 6);
	public static string lz() => emd[1247] ?? eme(1247, 24774, 21);
	/// <summary>
	/// Slot 1248 covers 58 bytes from 24795 to 24852, and Ma starts at 24853.
	/// </summary>
	public static string MA() => emd[1248] ?? eme(1248, 24795, 58);
	public static string Ma() => emd[1249] ?? eme(1249, 24853, 35);
	public static string MB() => emd[1250] ?? eme(1250, 24888, 12);
	public static string Mb() => emd[1251] ?? eme(1251, 24900, 14);
	public static string MC() => emd[1252] ?? eme(1252, 24914, 12);
	public static string Mc() => emd[1253] ?? eme(1253, 24926, 13);
	public static string MD() => emd[1254] ?? eme(1254, 24939, 22);
	public static string Md() => emd[1255] ?? eme(1255, 24961, 15);
	public static string ME() => emd[1256] ?? eme(1256, 24976, 10);
	public static string Me() => emd[1257] ?? eme(1257, 24986, 15);
	public static string MF() => emd[1258] ?? eme(1258, 25001, 11);
	public static string Mf() => emd[1259] ?? eme(1259, 25012, 10);
	public static string MG() => emd[1260] ?? eme(1260, 25022, 31);
	public static string Mg() => emd[1261] ?? eme(1261, 25053, 12);
	public static string MH() => emd[1262] ?? eme(1262, 25065, 10);
	public static string Mh() => emd[1263] ?? eme(1263, 25075, 10);
	public static string MI() => emd[1264] ?? eme(1264, 25085, 11);
	public static string Mi() => emd[1265] ?? eme(1265, 25096, 13);
	public static string MJ() => emd[1266] ?? eme(1266, 25109, 17);
	public static string Mj() => emd[1267] ?? eme(1267, 25126, 14);
	public static string MK() => emd[1268] ?? eme(1268, 25140, 9);
	public static string Mk() => emd[1269] ?? eme(1269, 25149, 10);
	public static string ML() => emd[1270] ?? eme(1270, 25159, 10);
	public static string Ml() => emd[1271] ?? eme(1271, 25169, 10);
	public static string MM() => emd[1272] ?? eme(1272, 25179, 4);
	public static string Mm() => emd[1273] ?? eme(1273, 25183, 6);
	public static string MN() => emd[1274] ?? eme(1274, 25189, 11);
	public static string Mn() => emd[1275] ?? eme(1275, 25200, 10);
	public static string MO() => emd[1276] ?? eme(1276, 25210, 12);
	public static string Mo() => emd[1277] ?? eme(1277, 25222, 12);
	public static string MP() => emd[1278] ?? eme(1278, 25234, 7);
	public static string Mp() => emd[1279] ?? eme(1279, 25241, 15);
	public static string MQ() => emd[1280] ?? eme(1280, 25256, 8);
	public static string Mq() => emd[1281] ?? eme(1281, 25264, 18);
	/// <summary>
	/// Slot 1282 covers 40 bytes from 25282 to 25321, and Mr starts at 25322.
	/// </summary>
	public static string MR() => emd[1282] ?? eme(1282, 25282, 40);
	public static string Mr() => emd[1283] ?? eme(1283, 25322, 43);
	public static string MS() => emd[1284] ?? eme(1284, 25365, 16);
	public static string Ms() => emd[1285] ?? eme(1285, 25381, 12);
	public static string MT() => emd[1286] ?? eme(1286, 25393, 12);
	public static string Mt() => emd[1287] ?? eme(1287, 25405, 9);
	public static string MU() => emd[1288] ?? eme(1288, 25414, 9);
	public static string Mu() => emd[1289] ?? eme(1289, 25423, 5);
	public static string MV() => emd[1290] ?? eme(1290, 25428, 9);
	public static string Mv() => emd[1291] ?? eme(1291, 25437, 18);
	public static string MW() => emd[1292] ?? eme(1292, 25455, 10);
	public static string Mw() => emd[1293] ?? eme(1293, 25465, 12);
	public static string MX() => emd[1294] ?? eme(1294, 25477, 6);
	public static string Mx() => emd[1295] ?? eme(1295, 25483, 12);
	public static string MY() => emd[1296] ?? eme(1296, 25495, 16);
	public static string My() => emd[1297] ?? eme(1297, 25511, 13);
	public static string MZ() => emd[1298] ?? eme(1298, 25524, 10);
	public static string Mz() => emd[1299] ?? eme(1299, 25534, 15);
	/// <summary>
	/// Slot 1300 covers 11 bytes from 25549 to 25559, and ma starts at 25560.
	/// </summary>
	public static string mA() => emd[1300] ?? eme(1300, 25549, 11);
	public static string ma() => emd[1301] ?? eme(1301, 25560, 13);
	public static string mB() => emd[1302] ?? eme(1302, 25573, 23);
	public static string mb() => emd[1303] ?? eme(1303, 25596, 14);
	public static string mC() => emd[1304] ?? eme(1304, 25610, 10);
	public static string mc() => emd[1305] ?? eme(1305, 25620, 11);
	public static string mD() => emd[1306] ?? eme(1306, 25631, 11);
	public static string md() => emd[1307] ?? eme(1307, 25642, 7);
	public static string mE() => emd[1308] ?? eme(1308, 25649, 18);
	public static string me() => emd[1309] ?? eme(1309, 25667, 8);
	public static string mF() => emd[1310] ?? eme(1310, 25675, 10);
	public static string mf() => emd[1311] ?? eme(1311, 25685, 17);
	public static string mG() => emd[1312] ?? eme(1312, 25702, 11);
	public static string mg() => emd[1313] ?? eme(1313, 25713, 8);
	public static string mH() => emd[1314] ?? eme(1314, 25721, 22);
	public static string mh() => emd[1315] ?? eme(1315, 25743, 9);
	public static string mI() => emd[1316] ?? eme(1316, 25752, 13);
	public static string mi() => emd[1317] ?? eme(1317, 25765, 11);
	public static string mJ() => emd[1318] ?? eme(1318, 25776, 6);
	public static string mj() => emd[1319] ?? eme(1319, 25782, 10);
	public static string mK() => emd[1320] ?? eme(1320, 25792, 7);
	public static string mk() => emd[1321] ?? eme(1321, 25799, 8);
	public static string mL() => emd[1322] ?? eme(1322, 25807, 15);
	public static string ml() => emd[1323] ?? eme(1323, 25822, 9);
	public static string mM() => emd[1324] ?? eme(1324, 25831, 16);
	public static string mm() => emd[1325] ?? eme(1325, 25847, 20);
	public static string mN() => emd[1326] ?? eme(1326, 25867, 20);
	public static string mn() => emd[1327] ?? eme(1327, 25887, 10);
	public static string mO() => emd[1328] ?? eme(1328, 25897, 10);
	public static string mo() => emd[1329] ?? eme(1329, 25907, 6);
	public static string mP() => emd[1330] ?? eme(1330, 25913, 11);
	public static string mp() => emd[1331] ?? eme(1331, 25924, 11);
	public static string mQ() => emd[1332] ?? eme(1332, 25935, 9);
	public static string mq() => emd[1333] ?? eme(1333, 25944, 14);
	public static string mR() => emd[1334] ?? eme(1334, 25958, 9);
	public static string mr() => emd[1335] ?? eme(1335, 25967, 14);
	public static string mS() => emd[1336] ?? eme(1336, 25981, 12);
	public static string ms() => emd[1337] ?? eme(1337, 25993, 15);
	public static string mT() => emd[1338] ?? eme(1338, 26008, 18);
	public static string mt() => emd[1339] ?? eme(1339, 26026, 10);
	public static string mU() => emd[1340] ?? eme(1340, 26036, 14);
	public static string mu() => emd[1341] ?? eme(1341, 26050, 4);
	public static string mV() => emd[1342] ?? eme(1342, 26054, 18);
	public static string mv() => emd[1343] ?? eme(1343, 26072, 13);
	public static string mW() => emd[1344] ?? eme(1344, 26085, 17);
	public static string mw() => emd[1345] ?? eme(1345, 26102, 8);
	public static string mX() => emd[1346] ?? eme(1346, 26110, 17);
	public static string mx() => emd[1347] ?? eme(1347, 26127, 16);
	public static string mY() => emd[1348] ?? eme(1348, 26143, 9);
	public static string my() => emd[1349] ?? eme(1349, 26152, 15);
	public static string mZ() => emd[1350] ?? eme(1350, 26167, 10);
	public static string mz() => emd[1351] ?? eme(1351, 26177, 15);
	/// <summary>
	/// Slot 1352 covers 12 bytes from 26192 to 26203, and Na starts at 26204.
	/// </summary>
	public static string NA() => emd[1352] ?? eme(1352, 26192, 12);
	public static string Na() => emd[1353] ?? eme(1353, 26204, 14);
	public static string NB() => emd[1354] ?? eme(1354, 26218, 16);
	public static string Nb() => emd[1355] ?? eme(1355, 26234, 11);
	public static string NC() => emd[1356] ?? eme(1356, 26245, 16);
	public static string Nc() => emd[1357] ?? eme(1357, 26261, 12);
	public static string ND() => emd[1358] ?? eme(1358, 26273, 5);
	public static string Nd() => emd[1359] ?? eme(1359, 26278, 6);
	public static string NE() => emd[1360] ?? eme(1360, 26284, 11);
	public static string Ne() => emd[1361] ?? eme(1361, 26295, 21);
	public static string NF() => emd[1362] ?? eme(1362, 26316, 10);
	public static string Nf() => emd[1363] ?? eme(1363, 26326, 13);
	public static string NG() => emd[1364] ?? eme(1364, 26339, 15);
	public static string Ng() => emd[1365] ?? eme(1365, 26354, 8);
	public static string NH() => emd[1366] ?? eme(1366, 26362, 8);
	public static string Nh() => emd[1367] ?? eme(1367, 26370, 12);
	public static string NI() => emd[1368] ?? eme(1368, 26382, 10);
	public static string Ni() => emd[1369] ?? eme(1369, 26392, 13);
	public static string NJ() => emd[1370] ?? eme(1370, 26405, 15);
	public static string Nj() => emd[1371] ?? eme(1371, 26420, 13);
	public static string NK() => emd[1372] ?? eme(1372, 26433, 9);
	public static string Nk() => emd[1373] ?? eme(1373, 26442, 16);
	public static string NL() => emd[1374] ?? eme(1374, 26458, 3);
	public static string Nl() => emd[1375] ?? eme(1375, 26461, 10);
	public static string NM() => emd[1376] ?? eme(1376, 26471, 3);
	public static string Nm() => emd[1377] ?? eme(1377, 26474, 4);
	public static string NN() => emd[1378] ?? eme(1378, 26478, 16);
	public static string Nn() => emd[1379] ?? eme(1379, 26494, 18);
	public static string NO() => emd[1380] ?? eme(1380, 26512, 11);
	public static string No() => emd[1381] ?? eme(1381, 26523, 16);
	public static string NP() => emd[1382] ?? eme(1382, 26539, 19);
	public static string Np() => emd[1383] ?? eme(1383, 26558, 11);
	public static string NQ() => emd[1384] ?? eme(1384, 26569, 15);
	public static string Nq() => emd[1385] ?? eme(1385, 26584, 12);
	public static string NR() => emd[1386] ?? eme(1386, 26596, 9);
	public static string Nr() => emd[1387] ?? eme(1387, 26605, 13);
	public static string NS() => emd[1388] ?? eme(1388, 26618, 10);
	public static string Ns() => emd[1389] ?? eme(1389, 26628, 7);
	public static string NT() => emd[1390] ?? eme(1390, 26635, 12);
	public static string Nt() => emd[1391] ?? eme(1391, 26647, 12);
	public static string NU() => emd[1392] ?? eme(1392, 26659, 7);
	public static string Nu() => emd[1393] ?? eme(1393, 26666, 15);
	public static string NV() => emd[1394] ?? eme(1394, 26681, 19);
	public static string Nv() => emd[1395] ?? eme(1395, 26700, 14);
	public static string NW() => emd[1396] ?? eme(1396, 26714, 13);
	public static string Nw() => emd[1397] ?? eme(1397, 26727, 31);
	public static string NX() => emd[1398] ?? eme(1398, 26758, 31);
	public static string Nx() => emd[1399] ?? eme(1399, 26789, 20);
	public static string NY() => emd[1400] ?? eme(1400, 26809, 31);
	public static string Ny() => emd[1401] ?? eme(1401, 26840, 31);
	public static string NZ() => emd[1402] ?? eme(1402, 26871, 24);
	/// <summary>
	/// Slot 1403 covers 53 bytes from 26895 to 26947, and nA starts at 26948.
	/// </summary>
	public static string Nz() => emd[1403] ?? eme(1403, 26895, 53);
	public static string nA() => emd[1404] ?? eme(1404, 26948, 43);
	public static string na() => emd[1405] ?? eme(1405, 26991, 17);
	/// <summary>
	/// Slot 1406 covers 66 bytes from 27008 to 27073, and nb starts at 27074.
	/// </summary>
	public static string nB() => emd[1406] ?? eme(1406, 27008, 66);
	/// <summary>
	/// Slot 1407 covers 58 bytes from 27074 to 27131, and nC starts at 27132.
	/// </summary>
	public static string nb() => emd[1407] ?? eme(1407, 27074, 58);
	public static string nC() => emd[1408] ?? eme(1408, 27132, 19);
	public static string nc() => emd[1409] ?? eme(1409, 27151, 22);
	public static string nD() => emd[1410] ?? eme(1410, 27173, 15);
	public static string nd() => emd[1411] ?? eme(1411, 27188, 16);
	public static string nE() => emd[1412] ?? eme(1412, 27204, 25);
	public static string ne() => emd[1413] ?? eme(1413, 27229, 19);
	public static string nF() => emd[1414] ?? eme(1414, 27248, 18);
	public static string nf() => emd[1415] ?? eme(1415, 27266, 42);
	public static string nG() => emd[1416] ?? eme(1416, 27308, 27);
	public static string ng() => emd[1417] ?? eme(1417, 27335, 18);
	public static string nH() => emd[1418] ?? eme(1418, 27353, 45);
	public static string nh() => emd[1419] ?? eme(1419, 27398, 27);
	public static string nI() => emd[1420] ?? eme(1420, 27425, 16);
	public static string ni() => emd[1421] ?? eme(1421, 27441, 26);
	public static string nJ() => emd[1422] ?? eme(1422, 27467, 30);
	public static string nj() => emd[1423] ?? eme(1423, 27497, 15);
	public static string nK() => emd[1424] ?? eme(1424, 27512, 30);
	public static string nk() => emd[1425] ?? eme(1425, 27542, 18);
	public static string nL() => emd[1426] ?? eme(1426, 27560, 13);
	public static string nl() => emd[1427] ?? eme(1427, 27573, 30);
	public static string nM() => emd[1428] ?? eme(1428, 27603, 17);
	public static string nm() => emd[1429] ?? eme(1429, 27620, 11);
	public static string nN() => emd[1430] ?? eme(1430, 27631, 6);
	public static string nn() => emd[1431] ?? eme(1431, 27637, 5);
	public static string nO() => emd[1432] ?? eme(1432, 27642, 8);
	public static string no() => emd[1433] ?? eme(1433, 27650, 10);
	/// <summary>
	/// Slot 1434 covers two bytes, 27660 and 27661, and np starts at 27662.
	/// </summary>
	public static string nP() => emd[1434] ?? eme(1434, 27660, 2);
	public static string np() => emd[1435] ?? eme(1435, 27662, 11);
	public static string nQ() => emd[1436] ?? eme(1436, 27673, 10);
	public static string nq() => emd[1437] ?? eme(1437, 27683, 5);
	public static string nR() => emd[1438] ?? eme(1438, 27688, 9);
	public static string nr() => emd[1439] ?? eme(1439, 27697, 3);
	public static string nS() => emd[1440] ?? eme(1440, 27700, 3);
	public static string ns() => emd[1441] ?? eme(1441, 27703, 8);
	public static string nT() => emd[1442] ?? eme(1442, 27711, 6);
	/// <summary>
	/// Slot 1443 covers two bytes, 27717 and 27718, and nU starts at 27719.
	/// </summary>
	public static string nt() => emd[1443] ?? eme(1443, 27717, 2);
	public static string nU() => emd[1444] ?? eme(1444, 27719, 12);
	public static string nu() => emd[1445] ?? eme(1445, 27731, 11);
	public static string nV() => emd[1446] ?? eme(1446, 27742, 7);
	public static string nv() => emd[1447] ?? eme(1447, 27749, 9);
	public static string nW() => emd[1448] ?? eme(1448, 27758, 11);
	public static string nw() => emd[1449] ?? eme(1449, 27769, 11);
	public static string nX() => emd[1450] ?? eme(1450, 27780, 10);
	public static string nx() => emd[1451] ?? eme(1451, 27790, 5);
	public static string nY() => emd[1452] ?? eme(1452, 27795, 5);
	public static string ny() => emd[1453] ?? eme(1453, 27800, 12);
	public static string nZ() => emd[1454] ?? eme(1454, 27812, 11);
	public static string nz() => emd[1455] ?? eme(1455, 27823, 7);
	/// <summary>
	/// Slot 1456 covers 12 bytes from 27830 to 27841, and Oa starts at 27842.
	/// </summary>
	public static string OA() => emd[1456] ?? eme(1456, 27830, 12);
	public static string Oa() => emd[1457] ?? eme(1457, 27842, 16);
	public static string OB() => emd[1458] ?? eme(1458, 27858, 9);
	public static string Ob() => emd[1459] ?? eme(1459, 27867, 10);
	public static string OC() => emd[1460] ?? eme(1460, 27877, 14);
	public static string Oc() => emd[1461] ?? eme(1461, 27891, 11);
	public static string OD() => emd[1462] ?? eme(1462, 27902, 11);
	public static string Od() => emd[1463] ?? eme(1463, 27913, 13);
	public static string OE() => emd[1464] ?? eme(1464, 27926, 12);
	public static string Oe() => emd[1465] ?? eme(1465, 27938, 11);
	public static string OF() => emd[1466] ?? eme(1466, 27949, 13);
	public static string Of() => emd[1467] ?? eme(1467, 27962, 12);
	public static string OG() => emd[1468] ?? eme(1468, 27974, 18);
	public static string Og() => emd[1469] ?? eme(1469, 27992, 16);
	public static string OH() => emd[1470] ?? eme(1470, 28008, 14);
	public static string Oh() => emd[1471] ?? eme(1471, 28022, 11);
	/// <summary>
	/// Slot 1472 covers 36 bytes from 28033 to 28068; Oi takes the next 36 bytes from 28069.
	/// </summary>
	public static string OI() => emd[1472] ?? eme(1472, 28033, 36);
	public static string Oi() => emd[1473] ?? eme(1473, 28069, 36);
	public static string OJ() => emd[1474] ?? eme(1474, 28105, 12);
	public static string Oj() => emd[1475] ?? eme(1475, 28117, 29);
	/// <summary>
	/// Slot 1476 covers 26 bytes from 28146 to 28171; the next accessor starts at 28172, at slot
	/// 1493.
	/// </summary>
	public static string OK() => emd[1476] ?? eme(1476, 28146, 26);
	/// <summary>
	/// The slot skips from 1476 to 1493 while the bytes continue (28146 + 26 = 28172); 17 bytes.
	/// </summary>
	public static string Os() => emd[1493] ?? eme(1493, 28172, 17);
	public static string OT() => emd[1494] ?? eme(1494, 28189, 14);
	/// <summary>
	/// The slot skips from 1494 to 1531; 3 bytes from 28203, which is OT's 28189 + 14.
	/// </summary>
	public static string ol() => emd[1531] ?? eme(1531, 28203, 3);
	/// <summary>
	/// Slot 1538, one byte at 28206, directly after ol's three bytes.
	/// </summary>
	public static string oP() => emd[1538] ?? eme(1538, 28206, 1);
	/// <summary>
	/// The slot jumps from 1538 to 1576; 6 bytes from 28207 to 28212, and Pi starts at 28213.
	/// </summary>
	public static string PI() => emd[1576] ?? eme(1576, 28207, 6);
	public static string Pi() => emd[1577] ?? eme(1577, 28213, 5);
	public static string PJ() => emd[1578] ?? eme(1578, 28218, 5);
	public static string Pj() => emd[1579] ?? eme(1579, 28223, 22);
	public static string PK() => emd[1580] ?? eme(1580, 28245, 15);
	public static string Pk() => emd[1581] ?? eme(1581, 28260, 18);
	public static string PL() => emd[1582] ?? eme(1582, 28278, 10);
	public static string Pl() => emd[1583] ?? eme(1583, 28288, 19);
	public static string PM() => emd[1584] ?? eme(1584, 28307, 22);
	public static string Pm() => emd[1585] ?? eme(1585, 28329, 26);
	/// <summary>
	/// Slot 1586 covers 14 bytes from 28355 to 28368; Po starts at 28369 with slot 1589, so slots
	/// 1587 and 1588 are passed over.
	/// </summary>
	public static string PN() => emd[1586] ?? eme(1586, 28355, 14);
	public static string Po() => emd[1589] ?? eme(1589, 28369, 23);
	/// <summary>
	/// Slot 1593 is one of the longest ranges here, 101 bytes from 28392 to 28492; PR starts at
	/// 28493.
	/// </summary>
	public static string Pq() => emd[1593] ?? eme(1593, 28392, 101);
	public static string PR() => emd[1594] ?? eme(1594, 28493, 1);
	public static string Pr() => emd[1595] ?? eme(1595, 28494, 12);
	public static string PS() => emd[1596] ?? eme(1596, 28506, 7);
	/// <summary>
	/// Slot 1598 covers 22 bytes from 28513 to 28534; PV starts at 28535 with slot 1602.
	/// </summary>
	public static string PT() => emd[1598] ?? eme(1598, 28513, 22);
	public static string PV() => emd[1602] ?? eme(1602, 28535, 8);
	public static string PW() => emd[1604] ?? eme(1604, 28543, 8);
	public static string Pw() => emd[1605] ?? eme(1605, 28551, 26);
	public static string PY() => emd[1608] ?? eme(1608, 28577, 7);
	/// <summary>
	/// Slot 1612 covers 25 bytes from 28584 (PY's 28577 + 7) to 28608, and pa starts at 28609.
	/// </summary>
	public static string pA() => emd[1612] ?? eme(1612, 28584, 25);
	public static string pa() => emd[1613] ?? eme(1613, 28609, 29);
	public static string pB() => emd[1614] ?? eme(1614, 28638, 27);
	public static string pb() => emd[1615] ?? eme(1615, 28665, 16);
	public static string pC() => emd[1616] ?? eme(1616, 28681, 24);
	public static string pc() => emd[1617] ?? eme(1617, 28705, 21);
	public static string pD() => emd[1618] ?? eme(1618, 28726, 12);
	public static string pd() => emd[1619] ?? eme(1619, 28738, 11);
	public static string pE() => emd[1620] ?? eme(1620, 28749, 19);
	public static string pe() => emd[1621] ?? eme(1621, 28768, 16);
	public static string pF() => emd[1622] ?? eme(1622, 28784, 9);
	public static string pf() => emd[1623] ?? eme(1623, 28793, 14);
	public static string pG() => emd[1624] ?? eme(1624, 28807, 10);
	public static string pg() => emd[1625] ?? eme(1625, 28817, 7);
	/// <summary>
	/// Slot 1626 covers two bytes, 28824 and 28825, and ph starts at 28826.
	/// </summary>
	public static string pH() => emd[1626] ?? eme(1626, 28824, 2);
	public static string ph() => emd[1627] ?? eme(1627, 28826, 13);
	public static string pI() => emd[1628] ?? eme(1628, 28839, 11);
	public static string pi() => emd[1629] ?? eme(1629, 28850, 21);
	public static string pJ() => emd[1630] ?? eme(1630, 28871, 20);
	public static string pj() => emd[1631] ?? eme(1631, 28891, 18);
	public static string pK() => emd[1632] ?? eme(1632, 28909, 10);
	public static string pk() => emd[1633] ?? eme(1633, 28919, 18);
	public static string pL() => emd[1634] ?? eme(1634, 28937, 21);
	public static string pl() => emd[1635] ?? eme(1635, 28958, 25);
	public static string pM() => emd[1636] ?? eme(1636, 28983, 21);
	public static string pm() => emd[1637] ?? eme(1637, 29004, 15);
	public static string pN() => emd[1638] ?? eme(1638, 29019, 23);
	public static string pn() => emd[1639] ?? eme(1639, 29042, 21);
	/// <summary>
	/// Slot 1641 covers 7 bytes from 29063 to 29069; ps starts at 29070 with slot 1649.
	/// </summary>
	public static string po() => emd[1641] ?? eme(1641, 29063, 7);
	/// <summary>
	/// Slot 1649 is a single byte at 29070; px starts at 29071 with slot 1659.
	/// </summary>
	public static string ps() => emd[1649] ?? eme(1649, 29070, 1);
	/// <summary>
	/// Slot 1659 covers 89 bytes from 29071 to 29159, and pY starts at 29160.
	/// </summary>
	public static string px() => emd[1659] ?? eme(1659, 29071, 89);
	/// <summary>
	/// Slot 1660 covers 67 bytes from 29160 to 29226; Qc starts at 29227 with slot 1669.
	/// </summary>
	public static string pY() => emd[1660] ?? eme(1660, 29160, 67);
	public static string Qc() => emd[1669] ?? eme(1669, 29227, 3);
	/// <summary>
	/// The slot jumps from 1669 to 1689; two bytes from 29230, which is Qc's 29227 + 3.
	/// </summary>
	public static string Qm() => emd[1689] ?? eme(1689, 29230, 2);
	public static string QN() => emd[1690] ?? eme(1690, 29232, 2);
	public static string Qn() => emd[1691] ?? eme(1691, 29234, 3);
	/// <summary>
	/// The slot jumps from 1691 to 1714; 5 bytes from 29237, directly after Qn's three.
	/// </summary>
	public static string QZ() => emd[1714] ?? eme(1714, 29237, 5);
	public static string Qz() => emd[1715] ?? eme(1715, 29242, 5);
	public static string qA() => emd[1716] ?? eme(1716, 29247, 12);
	public static string qa() => emd[1717] ?? eme(1717, 29259, 10);
	public static string qC() => emd[1720] ?? eme(1720, 29269, 17);
	/// <summary>
	/// Slot 1730 covers 40 bytes from 29286 (qC's 29269 + 17) to 29325, and qh starts at 29326.
	/// </summary>
	public static string qH() => emd[1730] ?? eme(1730, 29286, 40);
	public static string qh() => emd[1731] ?? eme(1731, 29326, 35);
	public static string qI() => emd[1732] ?? eme(1732, 29361, 17);
	public static string qi() => emd[1733] ?? eme(1733, 29378, 22);
	public static string qJ() => emd[1734] ?? eme(1734, 29400, 3);
	/// <summary>
	/// The slot jumps from 1734 to 1806; 8 bytes from 29403, which is qJ's 29400 + 3.
	/// </summary>
	public static string RT() => emd[1806] ?? eme(1806, 29403, 8);
	public static string Rt() => emd[1807] ?? eme(1807, 29411, 17);
	public static string RU() => emd[1808] ?? eme(1808, 29428, 60);
	public static string Ru() => emd[1809] ?? eme(1809, 29488, 17);
	public static string RV() => emd[1810] ?? eme(1810, 29505, 20);
	public static string Rv() => emd[1811] ?? eme(1811, 29525, 4);
	public static string RW() => emd[1812] ?? eme(1812, 29529, 5);
	public static string Rw() => emd[1813] ?? eme(1813, 29534, 2);
	public static string RX() => emd[1814] ?? eme(1814, 29536, 7);
	public static string Rx() => emd[1815] ?? eme(1815, 29543, 7);
	public static string RY() => emd[1816] ?? eme(1816, 29550, 7);
	public static string Ry() => emd[1817] ?? eme(1817, 29557, 7);
	/// <summary>
	/// The slot jumps from 1817 to 1827; 3 bytes from 29564, which is Ry's 29557 + 7.
	/// </summary>
	public static string rd() => emd[1827] ?? eme(1827, 29564, 3);
	public static string rH() => emd[1834] ?? eme(1834, 29567, 7);
	public static string rK() => emd[1840] ?? eme(1840, 29574, 10);
	public static string rl() => emd[1843] ?? eme(1843, 29584, 25);
	public static string rP() => emd[1850] ?? eme(1850, 29609, 25);
	public static string rr() => emd[1855] ?? eme(1855, 29634, 13);
	public static string rt() => emd[1859] ?? eme(1859, 29647, 20);
	/// <summary>
	/// The slot jumps from 1859 to 1924; 11 bytes from 29667, which is rt's 29647 + 20.
	/// </summary>
	public static string sA() => emd[1924] ?? eme(1924, 29667, 11);
	public static string sE() => emd[1932] ?? eme(1932, 29678, 5);
	public static string sx() => emd[1971] ?? eme(1971, 29683, 11);
	/// <summary>
	/// Slot 1996 covers 13 bytes from 29694 to 29706; tl starts at 29707 with slot 2051.
	/// </summary>
	public static string TK() => emd[1996] ?? eme(1996, 29694, 13);
	public static string tl() => emd[2051] ?? eme(2051, 29707, 3);
	public static string tM() => emd[2052] ?? eme(2052, 29710, 23);
	public static string tm() => emd[2053] ?? eme(2053, 29733, 15);
	public static string tN() => emd[2054] ?? eme(2054, 29748, 14);
	public static string tn() => emd[2055] ?? eme(2055, 29762, 9);
	public static string tO() => emd[2056] ?? eme(2056, 29771, 5);
	public static string to() => emd[2057] ?? eme(2057, 29776, 3);
	public static string tQ() => emd[2060] ?? eme(2060, 29779, 13);
	public static string tq() => emd[2061] ?? eme(2061, 29792, 9);
	/// <summary>
	/// The slot jumps from 2061 to 2181; 16 bytes from 29801, which is tq's 29792 + 9.
	/// </summary>
	public static string uy() => emd[2181] ?? eme(2181, 29801, 16);
	public static string VA() => emd[2184] ?? eme(2184, 29817, 6);
	public static string VF() => emd[2194] ?? eme(2194, 29823, 12);
	public static string Vf() => emd[2195] ?? eme(2195, 29835, 6);
	public static string VG() => emd[2196] ?? eme(2196, 29841, 3);
	public static string VK() => emd[2204] ?? eme(2204, 29844, 15);
	public static string Vk() => emd[2205] ?? eme(2205, 29859, 4);
	public static string Vm() => emd[2209] ?? eme(2209, 29863, 4);
	public static string Vq() => emd[2217] ?? eme(2217, 29867, 3);
	public static string VW() => emd[2228] ?? eme(2228, 29870, 3);
	/// <summary>
	/// Slot 2256 covers 26 bytes from 29873 (VW's 29870 + 3) to 29898, and wt starts at 29899.
	/// </summary>
	public static string vK() => emd[2256] ?? eme(2256, 29873, 26);
	/// <summary>
	/// The slot jumps from 2256 to 2379; 4 bytes from 29899 to 29902.
	/// </summary>
	public static string wt() => emd[2379] ?? eme(2379, 29899, 4);
	public static string xh() => emd[2459] ?? eme(2459, 29903, 3);
	public static string xI() => emd[2460] ?? eme(2460, 29906, 3);
	/// <summary>
	/// Slot 2567 covers 20 bytes from 29909 to 29928, and zB starts at 29929.
	/// </summary>
	public static string yj() => emd[2567] ?? eme(2567, 29909, 20);
	/// <summary>
	/// Slot 2654 covers 3 bytes from 29929; zC follows at 29932 with slot 2656, so slot 2655 is
	/// passed over.
	/// </summary>
	public static string zB() => emd[2654] ?? eme(2654, 29929, 3);
	public static string zC() => emd[2656] ?? eme(2656, 29932, 3);
	public static string ze() => emd[2661] ?? eme(2661, 29935, 3);
	public static string zi() => emd[2669] ?? eme(2669, 29938, 3);
	/// <summary>
	/// The names move to three letters; slot 2784 covers 3 bytes from 29941, which is zi's 29938 +
	/// 3.
	/// </summary>
	public static string aaO() => emd[2784] ?? eme(2784, 29941, 3);
	public static string aap() => emd[2787] ?? eme(2787, 29944, 4);
	public static string aax() => emd[2803] ?? eme(2803, 29948, 5);
	public static string aBd() => emd[2815] ?? eme(2815, 29953, 3);
	public static string aBt() => emd[2847] ?? eme(2847, 29956, 4);
	public static string aBU() => emd[2848] ?? eme(2848, 29960, 4);
	public static string aBu() => emd[2849] ?? eme(2849, 29964, 6);
	public static string aBV() => emd[2850] ?? eme(2850, 29970, 3);
	public static string aBW() => emd[2852] ?? eme(2852, 29973, 11);
	public static string aBX() => emd[2854] ?? eme(2854, 29984, 12);
	public static string aBx() => emd[2855] ?? eme(2855, 29996, 3);
	public static string aBz() => emd[2859] ?? eme(2859, 29999, 4);
	/// <summary>
	/// Slot 2865 covers 63 bytes from 30003 to 30065, and abD starts at 30066.
	/// </summary>
	public static string abc() => emd[2865] ?? eme(2865, 30003, 63);
	public static string abD() => emd[2866] ?? eme(2866, 30066, 6);
	public static string abE() => emd[2868] ?? eme(2868, 30072, 35);
	public static string abl() => emd[2883] ?? eme(2883, 30107, 8);
	public static string abN() => emd[2886] ?? eme(2886, 30115, 5);
	public static string abn() => emd[2887] ?? eme(2887, 30120, 21);
	public static string abQ() => emd[2892] ?? eme(2892, 30141, 10);
	public static string abq() => emd[2893] ?? eme(2893, 30151, 4);
	public static string abR() => emd[2894] ?? eme(2894, 30155, 6);
	public static string abr() => emd[2895] ?? eme(2895, 30161, 3);
	public static string abS() => emd[2896] ?? eme(2896, 30164, 10);
	public static string abs() => emd[2897] ?? eme(2897, 30174, 4);
	public static string abT() => emd[2898] ?? eme(2898, 30178, 6);
	public static string abt() => emd[2899] ?? eme(2899, 30184, 3);
	/// <summary>
	/// Slot 2907 covers 26 bytes from 30187 to 30212, and abY starts at 30213.
	/// </summary>
	public static string abx() => emd[2907] ?? eme(2907, 30187, 26);
	public static string abY() => emd[2908] ?? eme(2908, 30213, 25);
	public static string aby() => emd[2909] ?? eme(2909, 30238, 11);
	public static string abZ() => emd[2910] ?? eme(2910, 30249, 9);
	public static string abz() => emd[2911] ?? eme(2911, 30258, 35);
	/// <summary>
	/// Slot 2912 covers 52 bytes from 30293 to 30344, and aCa starts at 30345.
	/// </summary>
	public static string aCA() => emd[2912] ?? eme(2912, 30293, 52);
	public static string aCa() => emd[2913] ?? eme(2913, 30345, 38);
	public static string aCB() => emd[2914] ?? eme(2914, 30383, 45);
	public static string aCb() => emd[2915] ?? eme(2915, 30428, 35);
	/// <summary>
	/// Slot 2916 covers 50 bytes from 30463 to 30512, and aCc starts at 30513.
	/// </summary>
	public static string aCC() => emd[2916] ?? eme(2916, 30463, 50);
	public static string aCc() => emd[2917] ?? eme(2917, 30513, 37);
	/// <summary>
	/// Slot 2918 covers 92 bytes from 30550 to 30641, and aCd starts at 30642.
	/// </summary>
	public static string aCD() => emd[2918] ?? eme(2918, 30550, 92);
	public static string aCd() => emd[2919] ?? eme(2919, 30642, 58);
	/// <summary>
	/// Slot 2920 is the second-longest range shown, 104 bytes from 30700 to 30803; aCe starts at
	/// 30804.
	/// </summary>
	public static string aCE() => emd[2920] ?? eme(2920, 30700, 104);
	public static string aCe() => emd[2921] ?? eme(2921, 30804, 78);
	public static string aCF() => emd[2922] ?? eme(2922, 30882, 9);
	public static string aCf() => emd[2923] ?? eme(2923, 30891, 10);
	/// <summary>
	/// Slot 2924 covers 69 bytes from 30901 to 30969, and aCg starts at 30970.
	/// </summary>
	public static string aCG() => emd[2924] ?? eme(2924, 30901, 69);
	public static string aCg() => emd[2925] ?? eme(2925, 30970, 49);
	public static string aCH() => emd[2926] ?? eme(2926, 31019, 8);
	public static string aCh() => emd[2927] ?? eme(2927, 31027, 3);
	public static string aCI() => emd[2928] ?? eme(2928, 31030, 14);
	public static string aCi() => emd[2929] ?? eme(2929, 31044, 5);
	public static string aCJ() => emd[2930] ?? eme(2930, 31049, 4);
	public static string aCj() => emd[2931] ?? eme(2931, 31053, 6);
	public static string aCK() => emd[2932] ?? eme(2932, 31059, 9);
	public static string aCk() => emd[2933] ?? eme(2933, 31068, 3);
	public static string aCL() => emd[2934] ?? eme(2934, 31071, 16);
	public static string aCl() => emd[2935] ?? eme(2935, 31087, 15);
	public static string aCM() => emd[2936] ?? eme(2936, 31102, 6);
	public static string aCm() => emd[2937] ?? eme(2937, 31108, 9);
	public static string aCN() => emd[2938] ?? eme(2938, 31117, 11);
	public static string aCn() => emd[2939] ?? eme(2939, 31128, 10);
	public static string aCO() => emd[2940] ?? eme(2940, 31138, 8);
	public static string aCo() => emd[2941] ?? eme(2941, 31146, 3);
	public static string aCP() => emd[2942] ?? eme(2942, 31149, 20);
	public static string aCp() => emd[2943] ?? eme(2943, 31169, 17);
	public static string aCQ() => emd[2944] ?? eme(2944, 31186, 6);
	public static string aCq() => emd[2945] ?? eme(2945, 31192, 10);
	public static string aCR() => emd[2946] ?? eme(2946, 31202, 3);
	public static string aCr() => emd[2947] ?? eme(2947, 31205, 12);
	public static string aCS() => emd[2948] ?? eme(2948, 31217, 12);
	/// <summary>
	/// Count 0: this range holds no bytes, and its offset 31229 equals the start of aCT; the table
	/// also has an empty entry at 31229.
	/// </summary>
	public static string aCs() => emd[2949] ?? eme(2949, 31229, 0);
	/// <summary>
	/// Slot 2950 starts at the same 31229 as the empty range before it and covers 9 bytes, up to
	/// 31237.
	/// </summary>
	public static string aCT() => emd[2950] ?? eme(2950, 31229, 9);
	public static string aCt() => emd[2951] ?? eme(2951, 31238, 3);
	public static string aCU() => emd[2952] ?? eme(2952, 31241, 19);
	public static string aCu() => emd[2953] ?? eme(2953, 31260, 19);
	public static string aCV() => emd[2954] ?? eme(2954, 31279, 9);
	public static string aCv() => emd[2955] ?? eme(2955, 31288, 3);
	public static string aCW() => emd[2956] ?? eme(2956, 31291, 6);
	public static string aCw() => emd[2957] ?? eme(2957, 31297, 4);
	public static string aCX() => emd[2958] ?? eme(2958, 31301, 9);
	public static string aCx() => emd[2959] ?? eme(2959, 31310, 10);
	public static string aCY() => emd[2960] ?? eme(2960, 31320, 13);
	public static string aCy() => emd[2961] ?? eme(2961, 31333, 4);
	public static string aCZ() => emd[2962] ?? eme(2962, 31337, 9);
	public static string aCz() => emd[2963] ?? eme(2963, 31346, 10);
	public static string acA() => emd[2964] ?? eme(2964, 31356, 10);
	public static string aca() => emd[2965] ?? eme(2965, 31366, 35);
	public static string acB() => emd[2966] ?? eme(2966, 31401, 17);
	public static string acb() => emd[2967] ?? eme(2967, 31418, 12);
	public static string acC() => emd[2968] ?? eme(2968, 31430, 4);
	public static string acc() => emd[2969] ?? eme(2969, 31434, 6);
	public static string acD() => emd[2970] ?? eme(2970, 31440, 12);
	public static string acd() => emd[2971] ?? eme(2971, 31452, 3);
	public static string acE() => emd[2972] ?? eme(2972, 31455, 32);
	public static string ace() => emd[2973] ?? eme(2973, 31487, 16);
	/// <summary>
	/// Another zero-byte range: offset 31503 equals ace's 31487 + 16 and is also where acf starts.
	/// </summary>
	public static string acF() => emd[2974] ?? eme(2974, 31503, 0);
	public static string acf() => emd[2975] ?? eme(2975, 31503, 13);
	public static string acG() => emd[2976] ?? eme(2976, 31516, 3);
	public static string acg() => emd[2977] ?? eme(2977, 31519, 36);
	public static string acH() => emd[2978] ?? eme(2978, 31555, 23);
	public static string ach() => emd[2979] ?? eme(2979, 31578, 6);
	public static string acI() => emd[2980] ?? eme(2980, 31584, 13);
	public static string aci() => emd[2981] ?? eme(2981, 31597, 3);
	public static string acJ() => emd[2982] ?? eme(2982, 31600, 20);
	public static string acj() => emd[2983] ?? eme(2983, 31620, 9);
	public static string acK() => emd[2984] ?? eme(2984, 31629, 12);
	public static string ack() => emd[2985] ?? eme(2985, 31641, 15);
	public static string acL() => emd[2986] ?? eme(2986, 31656, 3);
	public static string acl() => emd[2987] ?? eme(2987, 31659, 14);
	public static string acM() => emd[2988] ?? eme(2988, 31673, 14);
	public static string acm() => emd[2989] ?? eme(2989, 31687, 6);
	public static string acN() => emd[2990] ?? eme(2990, 31693, 10);
	public static string acn() => emd[2991] ?? eme(2991, 31703, 23);
	public static string acO() => emd[2992] ?? eme(2992, 31726, 10);
	public static string aco() => emd[2993] ?? eme(2993, 31736, 6);
	public static string acP() => emd[2994] ?? eme(2994, 31742, 10);
	public static string acp() => emd[2995] ?? eme(2995, 31752, 3);
	public static string acQ() => emd[2996] ?? eme(2996, 31755, 23);
	public static string acq() => emd[2997] ?? eme(2997, 31778, 16);
	public static string acR() => emd[2998] ?? eme(2998, 31794, 11);
	public static string acr() => emd[2999] ?? eme(2999, 31805, 15);
	/// <summary>
	/// Slot 3000 covers 16 bytes from 31820 to 31835, and acs starts at 31836.
	/// </summary>
	public static string acS() => emd[3000] ?? eme(3000, 31820, 16);
	public static string acs() => emd[3001] ?? eme(3001, 31836, 11);
	public static string acT() => emd[3002] ?? eme(3002, 31847, 10);
	public static string act() => emd[3003] ?? eme(3003, 31857, 24);
	public static string acU() => emd[3004] ?? eme(3004, 31881, 10);
	public static string acu() => emd[3005] ?? eme(3005, 31891, 6);
	public static string acV() => emd[3006] ?? eme(3006, 31897, 15);
	public static string acv() => emd[3007] ?? eme(3007, 31912, 3);
	public static string acW() => emd[3008] ?? eme(3008, 31915, 28);
	public static string acw() => emd[3009] ?? eme(3009, 31943, 18);
	public static string acX() => emd[3010] ?? eme(3010, 31961, 12);
	public static string acx() => emd[3011] ?? eme(3011, 31973, 8);
	public static string acY() => emd[3012] ?? eme(3012, 31981, 13);
	public static string acy() => emd[3013] ?? eme(3013, 31994, 3);
	public static string acZ() => emd[3014] ?? eme(3014, 31997, 9);
	public static string acz() => emd[3015] ?? eme(3015, 32006, 13);
	/// <summary>
	/// Slot 3016 covers 27 bytes from 32019 to 32045, and aDa starts at 32046.
	/// </summary>
	public static string aDA() => emd[3016] ?? eme(3016, 32019, 27);
	public static string aDa() => emd[3017] ?? eme(3017, 32046, 16);
	public static string aDB() => emd[3018] ?? eme(3018, 32062, 13);
	public static string aDb() => emd[3019] ?? eme(3019, 32075, 17);
	public static string aDC() => emd[3020] ?? eme(3020, 32092, 11);
	public static string aDc() => emd[3021] ?? eme(3021, 32103, 6);
	public static string aDD() => emd[3022] ?? eme(3022, 32109, 10);
	public static string aDd() => emd[3023] ?? eme(3023, 32119, 4);
	public static string aDE() => emd[3024] ?? eme(3024, 32123, 18);
	public static string aDe() => emd[3025] ?? eme(3025, 32141, 10);
	public static string aDF() => emd[3026] ?? eme(3026, 32151, 7);
	public static string aDf() => emd[3027] ?? eme(3027, 32158, 14);
	public static string aDG() => emd[3028] ?? eme(3028, 32172, 29);
	public static string aDg() => emd[3029] ?? eme(3029, 32201, 14);
	public static string aDH() => emd[3030] ?? eme(3030, 32215, 11);
	public static string aDh() => emd[3031] ?? eme(3031, 32226, 3);
	public static string aDI() => emd[3032] ?? eme(3032, 32229, 22);
	public static string aDi() => emd[3033] ?? eme(3033, 32251, 11);
	public static string aDJ() => emd[3034] ?? eme(3034, 32262, 10);
	public static string aDj() => emd[3035] ?? eme(3035, 32272, 3);
	public static string aDK() => emd[3036] ?? eme(3036, 32275, 20);
	public static string aDk() => emd[3037] ?? eme(3037, 32295, 10);
	public static string aDL() => emd[3038] ?? eme(3038, 32305, 9);
	public static string aDl() => emd[3039] ?? eme(3039, 32314, 3);
	public static string aDM() => emd[3040] ?? eme(3040, 32317, 28);
	public static string aDm() => emd[3041] ?? eme(3041, 32345, 9);
	public static string aDN() => emd[3042] ?? eme(3042, 32354, 13);
	public static string aDn() => emd[3043] ?? eme(3043, 32367, 25);
	public static string aDO() => emd[3044] ?? eme(3044, 32392, 19);
	public static string aDo() => emd[3045] ?? eme(3045, 32411, 9);
	public static string aDP() => emd[3046] ?? eme(3046, 32420, 20);
	public static string aDp() => emd[3047] ?? eme(3047, 32440, 15);
	public static string aDQ() => emd[3048] ?? eme(3048, 32455, 13);
	public static string aDq() => emd[3049] ?? eme(3049, 32468, 3);
	public static string aDR() => emd[3050] ?? eme(3050, 32471, 22);
	public static string aDr() => emd[3051] ?? eme(3051, 32493, 14);
	public static string aDS() => emd[3052] ?? eme(3052, 32507, 10);
	public static string aDs() => emd[3053] ?? eme(3053, 32517, 3);
	public static string aDT() => emd[3054] ?? eme(3054, 32520, 21);
	public static string aDt() => emd[3055] ?? eme(3055, 32541, 16);
	public static string aDU() => emd[3056] ?? eme(3056, 32557, 12);
	public static string aDu() => emd[3057] ?? eme(3057, 32569, 13);
	/// <summary>
	/// Slot 3058 covers 41 bytes from 32582 to 32622, and aDv starts at 32623.
	/// </summary>
	public static string aDV() => emd[3058] ?? eme(3058, 32582, 41);
	public static string aDv() => emd[3059] ?? eme(3059, 32623, 30);
	public static string aDW() => emd[3060] ?? eme(3060, 32653, 11);
	public static string aDw() => emd[3061] ?? eme(3061, 32664, 4);
	public static string aDX() => emd[3062] ?? eme(3062, 32668, 16);
	public static string aDx() => emd[3063] ?? eme(3063, 32684, 33);
	public static string aDY() => emd[3064] ?? eme(3064, 32717, 24);
	public static string aDy() => emd[3065] ?? eme(3065, 32741, 6);
	public static string aDZ() => emd[3066] ?? eme(3066, 32747, 11);
	public static string aDz() => emd[3067] ?? eme(3067, 32758, 17);
	public static string adA() => emd[3068] ?? eme(3068, 32775, 11);
	public static string ada() => emd[3069] ?? eme(3069, 32786, 12);
	public static string adB() => emd[3070] ?? eme(3070, 32798, 14);
	public static string adb() => emd[3071] ?? eme(3071, 32812, 3);
	public static string adC() => emd[3072] ?? eme(3072, 32815, 24);
	public static string adc() => emd[3073] ?? eme(3073, 32839, 27);
	/// <summary>
	/// A zero-byte range at 32866 (adc's 32839 + 27); add starts at the same offset.
	/// </summary>
	public static string adD() => emd[3074] ?? eme(3074, 32866, 0);
	public static string add() => emd[3075] ?? eme(3075, 32866, 14);
	public static string adE() => emd[3076] ?? eme(3076, 32880, 3);
	public static string ade() => emd[3077] ?? eme(3077, 32883, 25);
	public static string adF() => emd[3078] ?? eme(3078, 32908, 25);
	/// <summary>
	/// A zero-byte range at 32933 (adF's 32908 + 25); adG starts at the same offset.
	/// </summary>
	public static string adf() => emd[3079] ?? eme(3079, 32933, 0);
	public static string adG() => emd[3080] ?? eme(3080, 32933, 13);
	public static string adg() => emd[3081] ?? eme(3081, 32946, 29);
	public static string adH() => emd[3082] ?? eme(3082, 32975, 15);
	/// <summary>
	/// A zero-byte range at 32990 (adH's 32975 + 15); adI starts at the same offset.
	/// </summary>
	public static string adh() => emd[3083] ?? eme(3083, 32990, 0);
	public static string adI() => emd[3084] ?? eme(3084, 32990, 14);
	public static string adi() => emd[3085] ?? eme(3085, 33004, 3);
	public static string adJ() => emd[3086] ?? eme(3086, 33007, 24);
	public static string adj() => emd[3087] ?? eme(3087, 33031, 18);
	/// <summary>
	/// A zero-byte range at 33049 (adj's 33031 + 18); adk starts at the same offset.
	/// </summary>
	public static string adK() => emd[3088] ?? eme(3088, 33049, 0);
	public static string adk() => emd[3089] ?? eme(3089, 33049, 14);
	public static string adL() => emd[3090] ?? eme(3090, 33063, 3);
	public static string adl() => emd[3091] ?? eme(3091, 33066, 26);
	public static string adM() => emd[3092] ?? eme(3092, 33092, 14);
	public static string adm() => emd[3093] ?? eme(3093, 33106, 16);
	public static string adN() => emd[3094] ?? eme(3094, 33122, 3);
	public static string adn() => emd[3095] ?? eme(3095, 33125, 28);
	public static string adO() => emd[3096] ?? eme(3096, 33153, 16);
	public static string ado() => emd[3097] ?? eme(3097, 33169, 10);
	public static string adP() => emd[3098] ?? eme(3098, 33179, 13);
	public static string adp() => emd[3099] ?? eme(3099, 33192, 10);
	public static string adQ() => emd[3100] ?? eme(3100, 33202, 9);
	public static string adq() => emd[3101] ?? eme(3101, 33211, 7);
	public static string adR() => emd[3102] ?? eme(3102, 33218, 6);
	public static string adr() => emd[3103] ?? eme(3103, 33224, 17);
	/// <summary>
	/// Slot 3104 covers 34 bytes from 33241 to 33274, and ads starts at 33275.
	/// </summary>
	public static string adS() => emd[3104] ?? eme(3104, 33241, 34);
	public static string ads() => emd[3105] ?? eme(3105, 33275, 26);
	public static string adT() => emd[3106] ?? eme(3106, 33301, 13);
	public static string adt() => emd[3107] ?? eme(3107, 33314, 3);
	public static string adU() => emd[3108] ?? eme(3108, 33317, 13);
	public static string adu() => emd[3109] ?? eme(3109, 33330, 12);
	public static string adV() => emd[3110] ?? eme(3110, 33342, 12);
	public static string adv() => emd[3111] ?? eme(3111, 33354, 3);
	public static string adW() => emd[3112] ?? eme(3112, 33357, 18);
	public static string adw() => emd[3113] ?? eme(3113, 33375, 11);
	public static string adX() => emd[3114] ?? eme(3114, 33386, 14);
	/// <summary>
	/// Slot 3115 covers 37 bytes from 33400 to 33436, and adY starts at 33437.
	/// </summary>
	public static string adx() => emd[3115] ?? eme(3115, 33400, 37);
	public static string adY() => emd[3116] ?? eme(3116, 33437, 27);
	public static string ady() => emd[3117] ?? eme(3117, 33464, 17);
	public static string adZ() => emd[3118] ?? eme(3118, 33481, 31);
	public static string adz() => emd[3119] ?? eme(3119, 33512, 23);
	public static string aEA() => emd[3120] ?? eme(3120, 33535, 12);
	public static string aEa() => emd[3121] ?? eme(3121, 33547, 15);
	public static string aEB() => emd[3122] ?? eme(3122, 33562, 12);
	public static string aEb() => emd[3123] ?? eme(3123, 33574, 18);
	public static string aEC() => emd[3124] ?? eme(3124, 33592, 3);
	public static string aEc() => emd[3125] ?? eme(3125, 33595, 24);
	public static string aED() => emd[3126] ?? eme(3126, 33619, 16);
	public static string aEd() => emd[3127] ?? eme(3127, 33635, 15);
	public static string aEE() => emd[3128] ?? eme(3128, 33650, 3);
	public static string aEe() => emd[3129] ?? eme(3129, 33653, 11);
	public static string aEF() => emd[3130] ?? eme(3130, 33664, 8);
	public static string aEf() => emd[3131] ?? eme(3131, 33672, 12);
	public static string aEG() => emd[3132] ?? eme(3132, 33684, 30);
	public static string aEg() => emd[3133] ?? eme(3133, 33714, 11);
	public static string aEH() => emd[3134] ?? eme(3134, 33725, 14);
	public static string aEh() => emd[3135] ?? eme(3135, 33739, 3);
	public static string aEI() => emd[3136] ?? eme(3136, 33742, 13);
	public static string aEi() => emd[3137] ?? eme(3137, 33755, 7);
	public static string aEJ() => emd[3138] ?? eme(3138, 33762, 12);
	public static string aEj() => emd[3139] ?? eme(3139, 33774, 3);
	/// <summary>
	/// Slot 3140 covers 36 bytes from 33777 to 33812, and aEk starts at 33813.
	/// </summary>
	public static string aEK() => emd[3140] ?? eme(3140, 33777, 36);
	public static string aEk() => emd[3141] ?? eme(3141, 33813, 31);
	/// <summary>
	/// A zero-byte range at 33844 (aEk's 33813 + 31); aEl starts at the same offset.
	/// </summary>
	public static string aEL() => emd[3142] ?? eme(3142, 33844, 0);
	public static string aEl() => emd[3143] ?? eme(3143, 33844, 14);
	public static string aEM() => emd[3144] ?? eme(3144, 33858, 3);
	public static string aEm() => emd[3145] ?? eme(3145, 33861, 23);
	public static string aEN() => emd[3146] ?? eme(3146, 33884, 17);
	public static string aEn() => emd[3147] ?? eme(3147, 33901, 16);
	public static string aEO() => emd[3148] ?? eme(3148, 33917, 3);
	public static string aEo() => emd[3149] ?? eme(3149, 33920, 11);
	public static string aEP() => emd[3150] ?? eme(3150, 33931, 18);
	public static string aEp() => emd[3151] ?? eme(3151, 33949, 12);
	public static string aEQ() => emd[3152] ?? eme(3152, 33961, 14);
	public static string aEq() => emd[3153] ?? eme(3153, 33975, 5);
	public static string aER() => emd[3154] ?? eme(3154, 33980, 17);
	public static string aEr() => emd[3155] ?? eme(3155, 33997, 17);
	public static string aES() => emd[3156] ?? eme(3156, 34014, 11);
	public static string aEs() => emd[3157] ?? eme(3157, 34025, 10);
	public static string aET() => emd[3158] ?? eme(3158, 34035, 3);
	public static string aEt() => emd[3159] ?? eme(3159, 34038, 3);
	/// <summary>
	/// Slot 3160 covers 11 bytes from 34041 to 34051; aeD starts at 34052 with slot 3178.
	/// </summary>
	public static string aEU() => emd[3160] ?? eme(3160, 34041, 11);
	/// <summary>
	/// The slot jumps from 3160 to 3178; 4 bytes from 34052 to 34055.
	/// </summary>
	public static string aeD() => emd[3178] ?? eme(3178, 34052, 4);
	public static string aed() => emd[3179] ?? eme(3179, 34056, 4);
	public static string aeE() => emd[3180] ?? eme(3180, 34060, 4);
	public static string aee() => emd[3181] ?? eme(3181, 34064, 8);
	public static string aeF() => emd[3182] ?? eme(3182, 34072, 5);
	public static string aef() => emd[3183] ?? eme(3183, 34077, 3);
	public static string aeJ() => emd[3190] ?? eme(3190, 34080, 7);
	public static string aeK() => emd[3192] ?? eme(3192, 34087, 8);
	public static string aeL() => emd[3194] ?? eme(3194, 34095, 10);
	public static string aem() => emd[3197] ?? eme(3197, 34105, 10);
	public static string aeO() => emd[3200] ?? eme(3200, 34115, 6);
	public static string aeo() => emd[3201] ?? eme(3201, 34121, 4);
	public static string aeP() => emd[3202] ?? eme(3202, 34125, 4);
	public static string aep() => emd[3203] ?? eme(3203, 34129, 3);
	public static string aeQ() => emd[3204] ?? eme(3204, 34132, 6);
	public static string aeq() => emd[3205] ?? eme(3205, 34138, 5);
	public static string aeR() => emd[3206] ?? eme(3206, 34143, 3);
	public static string aer() => emd[3207] ?? eme(3207, 34146, 9);
	public static string aeS() => emd[3208] ?? eme(3208, 34155, 8);
	public static string aes() => emd[3209] ?? eme(3209, 34163, 7);
	public static string aeT() => emd[3210] ?? eme(3210, 34170, 9);
	public static string aet() => emd[3211] ?? eme(3211, 34179, 7);
	public static string aeU() => emd[3212] ?? eme(3212, 34186, 10);
	public static string aeu() => emd[3213] ?? eme(3213, 34196, 7);
	public static string aeV() => emd[3214] ?? eme(3214, 34203, 8);
	public static string aev() => emd[3215] ?? eme(3215, 34211, 11);
	public static string aeW() => emd[3216] ?? eme(3216, 34222, 6);
	public static string aew() => emd[3217] ?? eme(3217, 34228, 3);
	public static string aeX() => emd[3218] ?? eme(3218, 34231, 3);
	public static string aex() => emd[3219] ?? eme(3219, 34234, 13);
	public static string aeY() => emd[3220] ?? eme(3220, 34247, 12);
	public static string aey() => emd[3221] ?? eme(3221, 34259, 3);
	public static string aeZ() => emd[3222] ?? eme(3222, 34262, 7);
	public static string aez() => emd[3223] ?? eme(3223, 34269, 20);
	/// <summary>
	/// Slot 3224 covers 9 bytes from 34289 to 34297, and aFa starts at 34298.
	/// </summary>
	public static string aFA() => emd[3224] ?? eme(3224, 34289, 9);
	public static string aFa() => emd[3225] ?? eme(3225, 34298, 32);
	public static string aFB() => emd[3226] ?? eme(3226, 34330, 16);
	public static string aFb() => emd[3227] ?? eme(3227, 34346, 36);
	public static string aFC() => emd[3228] ?? eme(3228, 34382, 23);
	public static string aFc() => emd[3229] ?? eme(3229, 34405, 16);
	public static string aFD() => emd[3230] ?? eme(3230, 34421, 11);
	public static string aFd() => emd[3231] ?? eme(3231, 34432, 24);
	/// <summary>
	/// Slot 3232 covers 41 bytes from 34456 to 34496, and aFe starts at 34497.
	/// </summary>
	public static string aFE() => emd[3232] ?? eme(3232, 34456, 41);
	public static string aFe() => emd[3233] ?? eme(3233, 34497, 32);
	public static string aFF() => emd[3234] ?? eme(3234, 34529, 34);
	public static string aFf() => emd[3235] ?? eme(3235, 34563, 23);
	public static string aFG() => emd[3236] ?? eme(3236, 34586, 10);
	public static string aFg() => emd[3237] ?? eme(3237, 34596, 3);
	public static string aFH() => emd[3238] ?? eme(3238, 34599, 41);
	public static string aFh() => emd[3239] ?? eme(3239, 34640, 30);
	public static string aFI() => emd[3240] ?? eme(3240, 34670, 13);
	public static string aFi() => emd[3241] ?? eme(3241, 34683, 12);
	public static string aFJ() => emd[3242] ?? eme(3242, 34695, 31);
	public static string aFj() => emd[3243] ?? eme(3243, 34726, 23);
	public static string aFK() => emd[3244] ?? eme(3244, 34749, 37);
	public static string aFk() => emd[3245] ?? eme(3245, 34786, 27);
	public static string aFL() => emd[3246] ?? eme(3246, 34813, 33);
	public static string aFl() => emd[3247] ?? eme(3247, 34846, 24);
	public static string aFM() => emd[3248] ?? eme(3248, 34870, 19);
	public static string aFm() => emd[3249] ?? eme(3249, 34889, 19);
	public static string aFN() => emd[3250] ?? eme(3250, 34908, 11);
	public static string aFn() => emd[3251] ?? eme(3251, 34919, 8);
	public static string aFO() => emd[3252] ?? eme(3252, 34927, 23);
	public static string aFo() => emd[3253] ?? eme(3253, 34950, 17);
	public static string aFP() => emd[3254] ?? eme(3254, 34967, 11);
	/// <summary>
	/// Slot 3255 covers 18 bytes from 34978 to 34995; afC starts at 34996 with slot 3280.
	/// </summary>
	public static string aFp() => emd[3255] ?? eme(3255, 34978, 18);
	public static string afC() => emd[3280] ?? eme(3280, 34996, 16);
	public static string afx() => emd[3323] ?? eme(3323, 35012, 26);
	/// <summary>
	/// Slot 3324 covers 54 bytes from 35038 to 35091, and afy starts at 35092.
	/// </summary>
	public static string afY() => emd[3324] ?? eme(3324, 35038, 54);
	public static string afy() => emd[3325] ?? eme(3325, 35092, 35);
	public static string afZ() => emd[3326] ?? eme(3326, 35127, 48);
	public static string afz() => emd[3327] ?? eme(3327, 35175, 8);
	public static string aGA() => emd[3328] ?? eme(3328, 35183, 18);
	public static string aGa() => emd[3329] ?? eme(3329, 35201, 47);
	public static string aGB() => emd[3330] ?? eme(3330, 35248, 32);
	public static string aGb() => emd[3331] ?? eme(3331, 35280, 12);
	public static string aGC() => emd[3332] ?? eme(3332, 35292, 18);
	public static string aGc() => emd[3333] ?? eme(3333, 35310, 19);
	public static string aGD() => emd[3334] ?? eme(3334, 35329, 18);
	/// <summary>
	/// Slot 3335 is the longest range shown, 108 bytes from 35347 to 35454; aGE starts at 35455.
	/// </summary>
	public static string aGd() => emd[3335] ?? eme(3335, 35347, 108);
	/// <summary>
	/// Slot 3336 covers 89 bytes from 35455 to 35543, and aGe starts at 35544.
	/// </summary>
	public static string aGE() => emd[3336] ?? eme(3336, 35455, 89);
	public static string aGe() => emd[3337] ?? eme(3337, 35544, 16);
	public static string aGF() => emd[3338] ?? eme(3338, 35560, 18);
	public static string aGf() => emd[3339] ?? eme(3339, 35578, 22);
	public static string aGG() => emd[3340] ?? eme(3340, 35600, 16);
	public static string aGg() => emd[3341] ?? eme(3341, 35616, 13);
	public static string aGH() => emd[3342] ?? eme(3342, 35629, 15);
	public static string aGh() => emd[3343] ?? eme(3343, 35644, 33);
	/// <summary>
	/// The slot jumps from 3343 to 3524; 24 bytes from 35677, which is aGh's 35644 + 33.
	/// </summary>
	public static string ahU() => emd[3524] ?? eme(3524, 35677, 24);
	public static string aIk() => emd[3557] ?? eme(3557, 35701, 44);
	public static string aIn() => emd[3563] ?? eme(3563, 35745, 6);
	/// <summary>
	/// The slot jumps from 3563 to 3836; 8 bytes from 35751, which is aIn's 35745 + 6.
	/// </summary>
	public static string akU() => emd[3836] ?? eme(3836, 35751, 8);
	public static string akX() => emd[3842] ?? eme(3842, 35759, 4);
	public static string alP() => emd[3930] ?? eme(3930, 35763, 3);
	public static string alp() => emd[3931] ?? eme(3931, 35766, 16);
	public static string alQ() => emd[3932] ?? eme(3932, 35782, 9);
	public static string alq() => emd[3933] ?? eme(3933, 35791, 3);
	public static string alR() => emd[3934] ?? eme(3934, 35794, 22);
	public static string alr() => emd[3935] ?? eme(3935, 35816, 12);
	/// <summary>
	/// The slot jumps from 3935 to 4030; 3 bytes from 35828, which is alr's 35816 + 12.
	/// </summary>
	public static string amN() => emd[4030] ?? eme(4030, 35828, 3);
	/// <summary>
	/// Slot 4103 covers 7 bytes from 35831 to 35837; from here the slots step by two (4105, 4107)
	/// while the bytes stay end to end.
	/// </summary>
	public static string aNx() => emd[4103] ?? eme(4103, 35831, 7);
	public static string aNy() => emd[4105] ?? eme(4105, 35838, 7);
	public static string aNz() => emd[4107] ?? eme(4107, 35845, 7);
	public static string anw() => emd[4153] ?? eme(4153, 35852, 15);
	public static string anX() => emd[4154] ?? eme(4154, 35867, 14);
	public static string aOk() => emd[4181] ?? eme(4181, 35881, 4);
	public static string aOL() => emd[4182] ?? eme(4182, 35885, 4);
	public static string aOl() => emd[4183] ?? eme(4183, 35889, 4);
	public static string aOM() => emd[4184] ?? eme(4184, 35893, 4);
	public static string aOm() => emd[4185] ?? eme(4185, 35897, 12);
	public static string aON() => emd[4186] ?? eme(4186, 35909, 5);
	public static string aol() => emd[4235] ?? eme(4235, 35914, 15);
	public static string aoN() => emd[4238] ?? eme(4238, 35929, 14);
	public static string aon() => emd[4239] ?? eme(4239, 35943, 11);
	public static string aPB() => emd[4266] ?? eme(4266, 35954, 4);
	public static string aPG() => emd[4276] ?? eme(4276, 35958, 4);
	public static string aPK() => emd[4284] ?? eme(4284, 35962, 25);
	/// <summary>
	/// Slot 4322 covers two bytes from 35987 (aPK's 35962 + 25), and apd starts at 35989.
	/// </summary>
	public static string apD() => emd[4322] ?? eme(4322, 35987, 2);
	public static string apd() => emd[4323] ?? eme(4323, 35989, 27);
	public static string apE() => emd[4324] ?? eme(4324, 36016, 19);
	public static string ape() => emd[4325] ?? eme(4325, 36035, 24);
	public static string apF() => emd[4326] ?? eme(4326, 36059, 17);
	public static string apf() => emd[4327] ?? eme(4327, 36076, 2);
	public static string apG() => emd[4328] ?? eme(4328, 36078, 4);
	public static string apg() => emd[4329] ?? eme(4329, 36082, 4);
	public static string apH() => emd[4330] ?? eme(4330, 36086, 21);
	public static string aph() => emd[4331] ?? eme(4331, 36107, 23);
	public static string apI() => emd[4332] ?? eme(4332, 36130, 4);
	public static string api() => emd[4333] ?? eme(4333, 36134, 25);
	public static string apJ() => emd[4334] ?? eme(4334, 36159, 23);
	public static string apj() => emd[4335] ?? eme(4335, 36182, 13);
	public static string apK() => emd[4336] ?? eme(4336, 36195, 7);
	public static string apk() => emd[4337] ?? eme(4337, 36202, 16);
	public static string apL() => emd[4338] ?? eme(4338, 36218, 9);
	public static string apl() => emd[4339] ?? eme(4339, 36227, 4);
	public static string apM() => emd[4340] ?? eme(4340, 36231, 15);
	public static string apm() => emd[4341] ?? eme(4341, 36246, 12);
	public static string apN() => emd[4342] ?? eme(4342, 36258, 7);
	public static string apn() => emd[4343] ?? eme(4343, 36265, 10);
	public static string apO() => emd[4344] ?? eme(4344, 36275, 11);
	public static string apo() => emd[4345] ?? eme(4345, 36286, 10);
	/// <summary>
	/// Slot 4346 covers 31 bytes from 36296 to 36326, and app starts at 36327.
	/// </summary>
	public static string apP() => emd[4346] ?? eme(4346, 36296, 31);
	public static string app() => emd[4347] ?? eme(4347, 36327, 28);
	public static string apQ() => emd[4348] ?? eme(4348, 36355, 11);
	public static string apq() => emd[4349] ?? eme(4349, 36366, 10);
	public static string apR() => emd[4350] ?? eme(4350, 36376, 16);
	public static string apr() => emd[4351] ?? eme(4351, 36392, 9);
	public static string apS() => emd[4352] ?? eme(4352, 36401, 14);
	public static string aps() => emd[4353] ?? eme(4353, 36415, 9);
	public static string apT() => emd[4354] ?? eme(4354, 36424, 19);
	public static string apt() => emd[4355] ?? eme(4355, 36443, 12);
	public static string apU() => emd[4356] ?? eme(4356, 36455, 11);
	public static string apu() => emd[4357] ?? eme(4357, 36466, 9);
	public static string apV() => emd[4358] ?? eme(4358, 36475, 6);
	public static string apv() => emd[4359] ?? eme(4359, 36481, 3);
	public static string apW() => emd[4360] ?? eme(4360, 36484, 5);
	public static string apw() => emd[4361] ?? eme(4361, 36489, 10);
	public static string apX() => emd[4362] ?? eme(4362, 36499, 5);
	public static string apx() => emd[4363] ?? eme(4363, 36504, 27);
	public static string apY() => emd[4364] ?? eme(4364, 36531, 19);
	public static string apy() => emd[4365] ?? eme(4365, 36550, 11);
	public static string apZ() => emd[4366] ?? eme(4366, 36561, 9);
	public static string apz() => emd[4367] ?? eme(4367, 36570, 12);
	public static string aQA() => emd[4368] ?? eme(4368, 36582, 12);
	public static string aQa() => emd[4369] ?? eme(4369, 36594, 19);
	public static string aQB() => emd[4370] ?? eme(4370, 36613, 19);
	public static string aQb() => emd[4371] ?? eme(4371, 36632, 7);
	public static string aQC() => emd[4372] ?? eme(4372, 36639, 17);
	public static string aQc() => emd[4373] ?? eme(4373, 36656, 22);
	public static string aQD() => emd[4374] ?? eme(4374, 36678, 16);
	public static string aQd() => emd[4375] ?? eme(4375, 36694, 14);
	public static string aQE() => emd[4376] ?? eme(4376, 36708, 22);
	public static string aQe() => emd[4377] ?? eme(4377, 36730, 12);
	public static string aQF() => emd[4378] ?? eme(4378, 36742, 11);
	public static string aQf() => emd[4379] ?? eme(4379, 36753, 9);
	public static string aQG() => emd[4380] ?? eme(4380, 36762, 10);
	public static string aQg() => emd[4381] ?? eme(4381, 36772, 9);
	public static string aQH() => emd[4382] ?? eme(4382, 36781, 9);
	public static string aQh() => emd[4383] ?? eme(4383, 36790, 9);
	public static string aQI() => emd[4384] ?? eme(4384, 36799, 11);
	public static string aQi() => emd[4385] ?? eme(4385, 36810, 10);
	public static string aQJ() => emd[4386] ?? eme(4386, 36820, 19);
	public static string aQj() => emd[4387] ?? eme(4387, 36839, 12);
	public static string aQK() => emd[4388] ?? eme(4388, 36851, 22);
	public static string aQk() => emd[4389] ?? eme(4389, 36873, 16);
	public static string aQL() => emd[4390] ?? eme(4390, 36889, 16);
	/// <summary>
	/// Slot 4391 covers 55 bytes from 36905 to 36959, and aQM starts at 36960.
	/// </summary>
	public static string aQl() => emd[4391] ?? eme(4391, 36905, 55);
	public static string aQM() => emd[4392] ?? eme(4392, 36960, 11);
	public static string aQm() => emd[4393] ?? eme(4393, 36971, 17);
	public static string aQN() => emd[4394] ?? eme(4394, 36988, 8);
	public static string aQn() => emd[4395] ?? eme(4395, 36996, 22);
	/// <summary>
	/// The slot jumps from 4395 to 4405; 3 bytes from 37018, which is aQn's 36996 + 22.
	/// </summary>
	public static string aQs() => emd[4405] ?? eme(4405, 37018, 3);
	public static string aQT() => emd[4406] ?? eme(4406, 37021, 15);
	public static string aQt() => emd[4407] ?? eme(4407, 37036, 13);
	public static string aQU() => emd[4408] ?? eme(4408, 37049, 26);
	public static string aQu() => emd[4409] ?? eme(4409, 37075, 16);
	public static string aQV() => emd[4410] ?? eme(4410, 37091, 9);
	public static string aQv() => emd[4411] ?? eme(4411, 37100, 40);
	public static string aQW() => emd[4412] ?? eme(4412, 37140, 20);
	public static string aQw() => emd[4413] ?? eme(4413, 37160, 27);
	public static string aQX() => emd[4414] ?? eme(4414, 37187, 4);
	public static string aQx() => emd[4415] ?? eme(4415, 37191, 6);
	public static string aQY() => emd[4416] ?? eme(4416, 37197, 6);
	/// <summary>
	/// Slot 4417 covers 46 bytes from 37203 to 37248, and aQZ starts at 37249.
	/// </summary>
	public static string aQy() => emd[4417] ?? eme(4417, 37203, 46);
	public static string aQZ() => emd[4418] ?? eme(4418, 37249, 23);
	public static string aQz() => emd[4419] ?? eme(4419, 37272, 10);
	public static string aqA() => emd[4420] ?? eme(4420, 37282, 10);
	public static string aqa() => emd[4421] ?? eme(4421, 37292, 4);
	public static string aqB() => emd[4422] ?? eme(4422, 37296, 12);
	public static string aqb() => emd[4423] ?? eme(4423, 37308, 12);
	/// <summary>
	/// Slot 4427 covers 37 bytes from 37320 (aqb's 37308 + 12) to 37356; aqe starts at 37357 with
	/// slot 4429.
	/// </summary>
	public static string aqd() => emd[4427] ?? eme(4427, 37320, 37);
	public static string aqe() => emd[4429] ?? eme(4429, 37357, 7);
	public static string aqF() => emd[4430] ?? eme(4430, 37364, 5);
	public static string aqf() => emd[4431] ?? eme(4431, 37369, 15);
	public static string aqG() => emd[4432] ?? eme(4432, 37384, 29);
	public static string aqg() => emd[4433] ?? eme(4433, 37413, 29);
	public static string aqm() => emd[4445] ?? eme(4445, 37442, 4);
	public static string aqN() => emd[4446] ?? eme(4446, 37446, 6);
	public static string aqn() => emd[4447] ?? eme(4447, 37452, 18);
	public static string aqO() => emd[4448] ?? eme(4448, 37470, 14);
	public static string aqo() => emd[4449] ?? eme(4449, 37484, 10);
	public static string aqP() => emd[4450] ?? eme(4450, 37494, 20);
	public static string aqp() => emd[4451] ?? eme(4451, 37514, 12);
	public static string aqQ() => emd[4452] ?? eme(4452, 37526, 4);
	public static string aqq() => emd[4453] ?? eme(4453, 37530, 18);
	public static string aqR() => emd[4454] ?? eme(4454, 37548, 9);
	public static string aqr() => emd[4455] ?? eme(4455, 37557, 4);
	public static string aqS() => emd[4456] ?? eme(4456, 37561, 11);
	public static string aqs() => emd[4457] ?? eme(4457, 37572, 6);
	public static string aqT() => emd[4458] ?? eme(4458, 37578, 4);
	public static string aqt() => emd[4459] ?? eme(4459, 37582, 9);
	public static string aqU() => emd[4460] ?? eme(4460, 37591, 5);
	public static string aqu() => emd[4461] ?? eme(4461, 37596, 4);
	public static string aqV() => emd[4462] ?? eme(4462, 37600, 17);
	public static string aqv() => emd[4463] ?? eme(4463, 37617, 4);
	public static string aqW() => emd[4464] ?? eme(4464, 37621, 4);
	public static string aqw() => emd[4465] ?? eme(4465, 37625, 10);
	public static string aqX() => emd[4466] ?? eme(4466, 37635, 5);
	/// <summary>
	/// Slot 4467 covers 34 bytes from 37640 to 37673, and aqY starts at 37674.
	/// </summary>
	public static string aqx() => emd[4467] ?? eme(4467, 37640, 34);
	public static string aqY() => emd[4468] ?? eme(4468, 37674, 24);
	public static string aqy() => emd[4469] ?? eme(4469, 37698, 32);
	public static string aqZ() => emd[4470] ?? eme(4470, 37730, 22);
	public static string aqz() => emd[4471] ?? eme(4471, 37752, 19);
	public static string aRA() => emd[4472] ?? eme(4472, 37771, 32);
	public static string aRa() => emd[4473] ?? eme(4473, 37803, 23);
	public static string aRB() => emd[4474] ?? eme(4474, 37826, 14);
	public static string aRb() => emd[4475] ?? eme(4475, 37840, 6);
	/// <summary>
	/// The slot jumps from 4475 to 4491; 11 bytes from 37846, which is aRb's 37840 + 6.
	/// </summary>
	public static string aRj() => emd[4491] ?? eme(4491, 37846, 11);
	public static string aRK() => emd[4492] ?? eme(4492, 37857, 10);
	public static string aRT() => emd[4510] ?? eme(4510, 37867, 7);
	public static string aRV() => emd[4514] ?? eme(4514, 37874, 4);
	public static string aRv() => emd[4515] ?? eme(4515, 37878, 4);
	public static string aRW() => emd[4516] ?? eme(4516, 37882, 4);
	public static string aRw() => emd[4517] ?? eme(4517, 37886, 8);
	public static string aRX() => emd[4518] ?? eme(4518, 37894, 7);
	public static string aRx() => emd[4519] ?? eme(4519, 37901, 5);
	public static string aRY() => emd[4520] ?? eme(4520, 37906, 16);
	public static string aRy() => emd[4521] ?? eme(4521, 37922, 10);
	public static string aRZ() => emd[4522] ?? eme(4522, 37932, 15);
	public static string aRz() => emd[4523] ?? eme(4523, 37947, 22);
	public static string arA() => emd[4524] ?? eme(4524, 37969, 8);
	public static string ara() => emd[4525] ?? eme(4525, 37977, 9);
	public static string arB() => emd[4526] ?? eme(4526, 37986, 12);
	public static string arb() => emd[4527] ?? eme(4527, 37998, 15);
	public static string arC() => emd[4528] ?? eme(4528, 38013, 5);
	public static string arc() => emd[4529] ?? eme(4529, 38018, 3);
	public static string arD() => emd[4530] ?? eme(4530, 38021, 8);
	public static string ard() => emd[4531] ?? eme(4531, 38029, 6);
	/// <summary>
	/// The slot jumps from 4531 to 4586; 18 bytes from 38035, which is ard's 38029 + 6.
	/// </summary>
	public static string aSF() => emd[4586] ?? eme(4586, 38035, 18);
	public static string aSf() => emd[4587] ?? eme(4587, 38053, 29);
	public static string aSG() => emd[4588] ?? eme(4588, 38082, 18);
	public static string aSg() => emd[4589] ?? eme(4589, 38100, 17);
	public static string aSH() => emd[4590] ?? eme(4590, 38117, 23);
	public static string aSh() => emd[4591] ?? eme(4591, 38140, 15);
	/// <summary>
	/// Slot 4628 covers 34 bytes from 38155, which is aSh's 38140 + 15; asa starts at 38189.
	/// </summary>
	public static string asA() => emd[4628] ?? eme(4628, 38155, 34);
	public static string asa() => emd[4629] ?? eme(4629, 38189, 3);
	/// <summary>
	/// Slot 4630, the highest here, covers 34 bytes from 38192 to 38225, where its emt entry is
	/// written.
	/// </summary>
	public static string asB() => emd[4630] ?? eme(4630, 38192, 34);

	/// <summary>
	/// The (offset, text) pairs that the static constructor writes into emc. Each offset is where
	/// an accessor's range begins, and each trailing comment names that accessor. An offset can
	/// appear twice only when the first entry is empty.
	/// </summary>
	private static readonly (int, string)[] emt =
	{
		(640, "--run-selftest"), // C
		(654, "--run-report-selftest"), // c
		(675, "--run-io-selftest"), // D
		(692, "--bake-thumbs"), // d
		(705, "Không thể xác minh chữ ký số của Zalroren. Tệp chương trình có thể đã bị sửa đổi hoặc bị hỏng. Hãy cài lại từ bản gốc."), // E
		(867, "Chương trình không toàn vẹn"), // e
		(901, "--"), // F
		(903, "crash_log.txt"), // f
		(916, "Lỗi nặng"), // G
		(928, "Zalroren"), // g
		(936, "*Session*"), // H
		(945, "=== Zalroren self-test: models, images ==="), // h
		(987, "Đổ bê tông sàn T2"), // I
		(1010, "120 m3"), // i
		(1016, "118 m3"), // J
		(1022, "12 người"), // j
		(1033, "Bơm cần 36m"), // K
		(1047, "Bê tông mác 30"), // k
		(1064, "Mác 300 R28"), // L
		(1076, "Nguyễn Văn Anh"), // l
		(1093, "Khu vực thử 1"), // M
		(1110, "TotalQuantity"), // m
		(1123, "Supervisor"), // N
		(1133, "Default hidden columns: quantity and supervisor must be hidden on a new pin."), // n
		(1209, "Title"), // O
		(1214, "WorkType"), // o
		(1222, "Default visible columns: title and work type must be visible on a new zone pin"), // P
		(1300, "Hidden columns: a work type hidden by hand stays hidde"), // p
		(1354, "Hidden columns: the quantity column must be shown once the hidden list is set by hand."), // Q
		(1440, "JSON round trip lost a field of the test task!."), // q
		(1487, "JSON round trip lost the hidden column list."), // R
		(1531, "Phần thô tầng"), // r
		(1549, "Cột C1-A"), // S
		(1559, "Vách lõi"), // s
		(1569, "Sub-task flags are not right."), // T
		(1598, "Parent progress from its sub-tasks must be 60, got "), // t
		(1649, "."), // U
		(1650, "JSON round trip lost the rectangle's own shape."), // u
		(1697, "JSON round trip lost the cloud sub-task shape or its points"), // V
		(1756, "ParentTask"), // v
		(1766, "The actual-start column must be hidden."), // W
		(1805, "Ảnh trước/sau, ghi chú A1"), // w
		(1836, "after_1.jpg"), // X
		(1847, "after_2.jpg"), // x
		(1858, "JSON round trip lost the zoom/pan of a sheet."), // Y
		(1903, "JSON round trip lost the zone zoom or pan."), // y
		(1945, "JSON round trip lost the after images or the extra markups"), // Z
		(2003, "ZalrorenTest__"), // z
		(2017, "N"), // aA
		(2018, "test_plan1.png"), // aa
		(2032, "compressed_full_"), // aB
		(2048, ".jpg"), // ab
		(2052, "Compression at full size gave no JPEG file back."), // aC
		(2100, "Compression at full size changed the image size to width  "), // ac
		(2158, "x"), // aD
		(2159, "compressed_600_"), // ad
		(2174, "Compression to 600 px wrote no JPEG file at all."), // aE
		(2222, "Compression to 600 px gave a wrong image size; expected 600x400:"), // ae
		(2286, "[OK] Image compression: the full size keeps 1200x800, 600 px scales to 600x400."), // aF
		(2365, "[OK] Self-test passed: hidden columns, JSON round trips, sub-tasks, zoom of sheets and zones, after images, image compression."), // af
		(2491, "=== Zalroren report self-test on A4 ==="), // aG
		(2530, "Dự án thử báo cáo A-1"), // ag
		(2558, "Mặt bằng tầng 1"), // aH
		(2579, "Khu vực A1 - sảnh B"), // ah
		(2602, "Lắp cốp pha dầm D3-4"), // aI
		(2628, "Ý kiến giám sát: cốp pha dầm D3 cần gia cố thêm chống xiên trước khi đổ bê tông.\n2026-10-01 — Chỉ huy trưởng: đã bổ sung, đề nghị nghiệm thu lại.\n2026-10-02 — Tư vấn giám sát: đạt, đổ."), // ai
		(2870, "01/10/2026"), // aJ
		(2880, "BB-001"), // aj
		(2886, "BuildMeetingMinutesRows"), // aK
		(2909, "Report method BuildMeetingMinutesRows: ??"), // ak
		(2950, "Meeting entries: "), // aL
		(2967, " items"), // al
		(2973, "Caption"), // aM
		(2980, "HasImg"), // am
		(2986, "PlanCrop"), // aN
		(2994, "ZoneCovered"), // an
		(3005, "HasZoneImg"), // aO
		(3015, "A zone entry lacks a picture: photo =  "), // ao
		(3054, ", plan = "), // aP
		(3063, ", zone view ="), // ap
		(3076, " (label: \"\""), // aQ
		(3087, ")"), // aq
		(3088, "•  "), // aR
		(3093, "A zone entry starts with the note bullet (label: \"\""), // ar
		(3144, "  [OK] zone entry, views on \""), // aS
		(3173, "\" photo="), // as
		(3181, ", plan = "), // aT
		(3190, ", zone view ="), // at
		(3203, ")"), // aU
		(3204, "     "), // au
		(3209, "A note entry has a photo (label: "), // aV
		(3242, "  [OK] note entry, no photo \"\""), // av
		(3272, "Too few zone entries (expected 5 or more): "), // aW
		(3315, "Too few note entries (expected 2 or more):  "), // aw
		(3359, "DrawMeetingMinutesPage"), // aX
		(3381, "Report method DrawMeetingMinutesPage: ??"), // ax
		(3421, "[OK] The minutes page is drawn on an A4 bitmap without any exception..."), // aY
		(3492, "PrintMeetingPageAatLayout"), // ay
		(3517, "Report method PrintMeetingPageAatLayout: ??"), // aZ
		(3560, "[OK] The minutes header page was drawn on an A4 bitmap, with no exception."), // az
		(3634, "[OK] Report self-test passed: entries, minutes page, header page."), // BA
		(3699, "The folder does not exist or is empty: "), // Ba
		(3738, "=================================================================="), // BB
		(3804, "Zalroren: bakes a summary thumbnail into each .pnp file of a folder tree"), // Bb
		(3876, "Folder and subfolders:  "), // BC
		(3900, "*.pnp"), // Bc
		(3905, ".pnp files: "), // BD
		(3917, " to convert."), // Bd
		(3929, "  skipped (v3 file): "), // BE
		(3950, " - already holds its thumbnail, left alone."), // Be
		(3993, ".bak"), // BF
		(3997, "project.json"), // Bf
		(4009, ""), // BG
		(4009, "thumbnail of "), // Bg
		(4022, " KB."), // BH
		(4026, "  converted to v3 container: "), // Bh
		(4055, " - new container,  "), // BI
		(4074, "  FAILED: "), // Bi
		(4084, ": "), // BJ
		(4086, "-------------------------------------------------------------------"), // Bj
		(4153, "Conversion of the folder is done."), // BK
		(4186, "  files converted to the v3 container:     "), // Bk
		(4229, " file"), // BL
		(4234, "  files skipped (already in v3 format):      "), // Bl
		(4279, "  files that could not be converted:   "), // BM
		(4318, "Each converted file keeps a copy of its old content beside it (.bak); delete the copies once all is well."), // Bm
		(4423, "=== Zalroren file format self-test: .pnp v3 and v2 files ==="), // BN
		(4483, "PK.. test payload standing in for the zipped project.."), // Bn
		(4537, "The v3 container is very short."), // BO
		(4568, "No PLNT mark at the start"), // Bo
		(4593, "The container is not v3 (!)"), // BP
		(4620, "The embedded thumbnail did not match"), // Bp
		(4656, "[OK] PLNT v3 container written with a 1 KB thumbnail in it"), // BQ
		(4714, "The v3 container did not give its zip back"), // Bq
		(4756, "[OK] PLNT v3 container decrypts to the same zip bytes"), // BR
		(4809, "Zalroren.pnp/PLNT-container/AES-256-GCM/key#02"), // Br
		(4855, "The v2 container did not decrypt back."), // BS
		(4893, "[OK] PLNT v2 container (AES-GCM, no thumbnail) is still readable."), // Bs
		(4958, "File association of .pnp registered (no error raised):  "), // BT
		(5014, "[OK] File format self-test passed: both v3 and v2 containers"), // Bt
		(5098, "en"), // Bv
		(5105, "system"), // Bw
		(5198, "8"), // bB
		(5257, ".."), // bd
		(5317, ","), // be
		(5433, "+"), // bJ
		(5501, "#"), // bm
		(5502, "Khu vực"), // bN
		(5609, "%"), // bp
		(5610, "dd/MM/yyyy"), // bQ
		(5683, "Tên công việc"), // bs
		(5700, "Công tác"), // bT
		(5710, "Assignee"), // bt
		(5718, "Người phụ trách"), // bU
		(5739, "Status"), // bu
		(5745, "Trạng thái"), // bV
		(5758, "StartDate"), // bv
		(5785, "DurationDays"), // bw
		(5797, "Số ngày"), // bX
		(5807, "EndDate"), // bx
		(5831, "Predecessor"), // by
		(5842, "Công tác trước"), // bZ
		(5861, "Tổng khối lượng"), // bz
		(5883, "ActualQuantity"), // CA
		(5897, "Khối lượng thực tế"), // Ca
		(5924, "Workforce"), // CB
		(5933, "Nhân công"), // Cb
		(5944, "Method"), // CC
		(5950, "Biện pháp"), // Cc
		(5962, "Material"), // CD
		(5970, "Vật liệu"), // Cd
		(5982, "DesignSpec"), // CE
		(5992, "Thiết kế"), // Ce
		(6004, "Giám sát kỹ thuật"), // CF
		(6027, "Notes"), // Cf
		(6032, "Ghi chú"), // CG
		(6040, "Review"), // Cg
		(6093, " – "), // CI
		(6103, "."), // CJ
		(6104, "#16A085"), // Cj
		(6265, " - "), // Cn
		(6507, "A4"), // CU
		(6540, "STT"), // Cv
		(6676, "Nội dung"), // cD
		(6686, "Người/Đơn vị"), // cd
		(6705, "Hạn"), // cE
		(6710, "MẶT BẰNG: "), // ce
		(6724, " ↳ "), // cF
		(6729, "\r\n"), // cf
		(6731, "\r"), // cG
		(6732, "\n"), // cg
		(6733, "◦"), // cH
		(6736, "▸"), // ch
		(6739, "     ◦  "), // cI
		(6749, "["), // ci
		(6750, "] "), // cJ
		(6752, " ↳ ["), // cj
		(6763, "_"), // ck
		(7987, "yyyyMMdd_HHmmss"), // Dh
		(8014, "photos"), // DJ
		(8020, "zone_"), // Dj
		(8100, "F1"), // DO
		(8102, " MB"), // Do
		(8105, ".png"), // DP
		(8368, "Quan sát"), // dB
		(8377, " ("), // db
		(8379, "Kết cấu"), // dC
		(8390, "KC-DAO-DAT"), // dc
		(8400, "Đào đất"), // dD
		(8412, "TCVN 4447:2012"), // dd
		(8426, "1"), // dE
		(8427, "Vị trí, kích thước"), // de
		(8452, "1.1"), // dF
		(8455, "Định vị tim trục hố móng"), // df
		(8489, "±10 mm"), // dG
		(8496, "1.2"), // dg
		(8499, "Kích thước đáy hố đào"), // dH
		(8530, "Không nhỏ hơn thiết kế"), // dh
		(8560, "2"), // dI
		(8561, "Cao độ, mặt hố đào"), // di
		(8588, "2.1"), // dJ
		(8591, "Cao độ đáy hố đào"), // dj
		(8617, "±50 mm"), // dK
		(8624, "2.2"), // dk
		(8627, "Đáy hố không có đất tơi, bùn, nước đọng"), // dL
		(8683, "2.3"), // dl
		(8686, "Độ bằng phẳng đáy hố đào"), // dM
		(8723, "≤ 30 mm"), // dm
		(8732, "2.4"), // dN
		(8735, "Độ dốc mái taluy"), // dn
		(8757, "Không dốc hơn thiết kế"), // dO
		(8787, "3"), // do
		(8788, "Thoát nước, an toàn"), // dP
		(8812, "3.1"), // dp
		(8815, "Đất nền đáy hố đúng lớp địa chất thiết kế"), // dQ
		(8878, "3.2"), // dq
		(8881, "Rãnh, hố thu và bơm thoát nước hoạt động"), // dR
		(8935, "3.3"), // dr
		(8938, "Chống sạt lở, rào chắn và biển báo an toàn"), // dS
		(8994, "KC-GC-THEP"), // ds
		(9004, "Gia công cốt thép"), // dT
		(9025, "TCVN 4453:1995"), // dt
		(9039, "Chứng chỉ xuất xưởng, kết quả thí nghiệm thép"), // dU
		(9101, "Chủng loại, đường kính thép"), // du
		(9138, "Theo thiết kế"), // dV
		(9155, "Số lượng, hình dạng thanh thép"), // dv
		(9194, "4"), // dW
		(9195, "Thép sạch, không gỉ, không dính dầu mỡ, bùn đất"), // dw
		(9258, "5"), // dX
		(9259, "Chiều dài thanh thép sau cắt"), // dx
		(9293, "±10 mm"), // dY
		(9300, "6"), // dy
		(9301, "Vị trí điểm uốn"), // dZ
		(9324, "7"), // dz
		(9325, "Kích thước móc uốn, đoạn neo"), // EA
		(9363, "Kích thước cốt thép đai"), // Ea
		(9394, "9"), // EB
		(9395, "Chiều dài đoạn nối chồng"), // Eb
		(9429, "10"), // EC
		(9431, "Mối hàn, mối nối cơ khí đạt yêu cầu"), // Ec
		(9481, "11"), // ED
		(9483, "Thép thành phẩm xếp theo chủng loại, kê cao"), // Ed
		(9537, "12"), // EE
		(9539, "Gắn thẻ, đánh dấu theo cấu kiện"), // Ee
		(9582, "KC-LD-THEP"), // EF
		(9592, "Lắp đặt cốt thép"), // Ef
		(9616, "Tim trục, vị trí cấu kiện"), // EG
		(9650, "Số lượng, đường kính thép chịu lực"), // Eg
		(9699, "Khoảng cách, lớp bảo vệ"), // EH
		(9731, "Khoảng cách giữa các thanh chịu lực"), // Eh
		(9776, "±10 mm"), // EI
		(9783, "Khoảng cách giữa các hàng cốt thép"), // Ei
		(9827, "Khoảng cách cốt thép đai"), // EJ
		(9858, "±10 mm"), // Ej
		(9865, "Chiều dày lớp bê tông bảo vệ"), // EK
		(9904, "±5 mm"), // Ek
		(9910, "2.5"), // EL
		(9913, "Con kê, thép chống, thép chờ đủ và chắc chắn"), // El
		(9972, "Nối, neo cốt thép"), // EM
		(9994, "Chiều dài nối chồng đúng thiết kế"), // Em
		(10040, "Mối nối bố trí so le, tránh vùng chịu lực lớn"), // EN
		(10100, "Chiều dài neo vào cấu kiện liên kết"), // En
		(10146, "Trước khi đổ bê tông"), // EO
		(10174, "4.1"), // Eo
		(10177, "Vệ sinh, thép không xô lệch, biến dạng"), // EP
		(10226, "KC-BT-LOT"), // Ep
		(10235, "Bê tông lót"), // EQ
		(10249, "Cao độ so với mốc chuẩn"), // Eq
		(10281, "±10 mm"), // ER
		(10288, "Chiều dày lớp bê tông lót"), // Er
		(10321, "Không nhỏ hơn thiết kế"), // ES
		(10351, "KC-COP-PHA"), // Es
		(10361, "Cốp pha, đà giáo"), // ET
		(10382, "Hình dạng, độ ổn định"), // Et
		(10414, "Kích thước tiết diện cột, vách"), // EU
		(10455, "±5 mm"), // Eu
		(10461, "Kích thước tiết diện dầm"), // EV
		(10495, "Chiều dày sàn"), // Ev
		(10512, "Độ thẳng đứng cốp pha cột, vách"), // EW
		(10556, "5 mm/m, ≤ 10 mm"), // Ew
		(10573, "Mối ghép kín khít, không mất nước xi măng"), // EX
		(10626, "2.6"), // Ex
		(10629, "Độ phẳng mặt cốp pha (thước 2 m)"), // EY
		(10673, "2.7"), // Ey
		(10676, "Lỗ chờ, chi tiết chôn sẵn đúng vị trí"), // EZ
		(10727, "2.8"), // Ez
		(10730, "Cao độ đáy cốp pha dầm, sàn"), // eA
		(10767, "2.9"), // ea
		(10770, "Khoảng cách giữa hai mặt cốp pha vách"), // eB
		(10817, "2.10"), // eb
		(10821, "Độ vồng cốp pha đáy dầm, sàn"), // eC
		(10861, "2.11"), // ec
		(10865, "Đã quét chất chống dính"), // eD
		(10896, "2.12"), // ed
		(10900, "Vệ sinh lòng cốp pha trước khi đổ"), // eE
		(10944, "Tháo dỡ cốp pha"), // ee
		(10964, "Bê tông đạt cường độ cho phép tháo"), // eF
		(11011, "Trình tự tháo, chống lại theo biện pháp"), // ef
		(11061, "KC-BE-TONG"), // eG
		(11071, "Bê tông"), // eg
		(11080, "Công tác chuẩn bị"), // eH
		(11103, "Đã nghiệm thu cốt thép, cốp pha"), // eh
		(11143, "1.3"), // eI
		(11146, "Tưới ẩm cốp pha, vệ sinh mặt nền"), // ei
		(11191, "1.4"), // eJ
		(11194, "Biện pháp đổ, tuyến bơm được duyệt"), // ej
		(11243, "1.5"), // eK
		(11246, "Máy bơm, máy đầm và thiết bị dự phòng"), // ek
		(11297, "1.6"), // eL
		(11300, "Cấp phối, mác bê tông đúng thiết kế"), // el
		(11348, "1.7"), // eM
		(11351, "Mạch ngừng thi công đã xử lý"), // em
		(11389, "1.8"), // eN
		(11392, "Ống, hộp kỹ thuật chôn sẵn đã kiểm tra"), // en
		(11445, "1.9"), // eO
		(11448, "Che chắn mưa, theo dõi thời tiết"), // eo
		(11488, "1.10"), // eP
		(11492, "Nhân lực, chiếu sáng, an toàn"), // ep
		(11528, "Đổ bê tông"), // eQ
		(11543, "Phiếu giao hàng, thời gian vận chuyển"), // eq
		(11589, "Độ sụt bê tông"), // eR
		(11610, "±20 mm"), // er
		(11617, "Lấy mẫu thí nghiệm nén"), // eS
		(11647, "Chiều cao rơi tự do không quá 1,5 m"), // es
		(11689, "Đầm kỹ, không rỗ, không phân tầng"), // eT
		(11734, "Cao độ và độ phẳng mặt bê tông"), // et
		(11777, "Bảo dưỡng, kiểm tra"), // eU
		(11803, "Bảo dưỡng ẩm liên tục tối thiểu 7 ngày"), // eu
		(11856, "Không va chạm, chất tải khi bê tông chưa đủ cường độ"), // eV
		(11927, "Bề mặt không nứt, rỗ, lộ cốt thép"), // ev
		(11974, "3.4"), // eW
		(11977, "Kết quả thí nghiệm cường độ 28 ngày"), // ew
		(12026, "KC-GC-KCT"), // eX
		(12035, "Gia công kết cấu thép"), // ex
		(12062, "TCVN 170:2007"), // eY
		(12075, "Gia công cấu kiện"), // ey
		(12097, "Chiều dài, kích thước tổng thể cấu kiện"), // eZ
		(12151, "Vị trí, đường kính lỗ bu lông"), // ez
		(12191, "≤ 2 mm"), // FA
		(12199, "Chiều dày bản mã, bản cánh"), // Fa
		(12234, "Không nhỏ hơn thiết kế"), // FB
		(12264, "Độ cong vênh cấu kiện"), // Fb
		(12293, "≤ L/1000, ≤ 10 mm"), // FC
		(12314, "Thép đúng mác, có chứng chỉ"), // Fc
		(12350, "Mép cắt phẳng, không ba via"), // FD
		(12383, "Mặt bích, sườn gia cường đúng vị trí"), // Fd
		(12433, "Kiểm tra lắp thử tại xưởng"), // FE
		(12470, "Hàn, sơn"), // Fe
		(12480, "Chiều cao đường hàn góc"), // FF
		(12511, "Khuyết tật đường hàn (nứt, rỗ, cháy cạnh)"), // Ff
		(12568, "Không cho phép"), // FG
		(12584, "Bề mặt làm sạch gỉ trước khi sơn"), // Fg
		(12629, "Sơn chống gỉ đủ số lớp, đều màu"), // FH
		(12676, "Kiểm tra không phá hủy mối hàn"), // Fh
		(12715, "Cấu kiện không cong vênh, móp méo"), // FI
		(12756, "Ký hiệu, mã cấu kiện rõ ràng"), // Fi
		(12794, "KC-LD-KCT"), // FJ
		(12803, "Lắp dựng kết cấu thép"), // Fj
		(12833, "Kiểm tra trước lắp dựng"), // FK
		(12865, "Biên bản nghiệm thu gia công tại xưởng"), // Fk
		(12914, "Bu lông neo đúng chủng loại, ren không hỏng"), // FL
		(12967, "Vị trí tim bu lông neo"), // Fl
		(12993, "±5 mm"), // FM
		(12999, "Lắp dựng"), // Fm
		(13011, "Trình tự lắp dựng theo biện pháp được duyệt"), // FN
		(13070, "Độ thẳng đứng của cột"), // Fn
		(13103, "Giằng tạm, cáp neo giữ ổn định khung"), // FO
		(13151, "Cao độ, tim trục dầm"), // Fo
		(13178, "Vữa rót chân cột đặc chắc"), // FP
		(13214, "Thiết bị nâng, an toàn khi cẩu lắp"), // Fp
		(13258, "Liên kết bu lông"), // FQ
		(13278, "Bu lông cường độ cao đúng cấp bền"), // Fq
		(13324, "Siết bu lông đúng lực, đúng trình tự"), // FR
		(13372, "Đánh dấu bu lông đã siết"), // Fr
		(13405, "Mặt tiếp xúc bản nối sạch, khít"), // FS
		(13448, "3.5"), // Fs
		(13451, "Mối hàn tại công trường đạt yêu cầu"), // FT
		(13501, "3.6"), // Ft
		(13504, "Sơn dặm vết trầy xước, mối nối"), // FU
		(13548, "Kiến trúc"), // Fu
		(13560, "KT-XAY"), // FV
		(13566, "Xây tường gạch"), // Fv
		(13586, "TCVN 4085:2011"), // FW
		(13600, "Tim trục, vị trí tường"), // Fw
		(13630, "Cao độ chân tường, đỉnh tường"), // FX
		(13672, "Chiều dày tường"), // Fx
		(13693, "Vật liệu"), // FY
		(13705, "Cường độ gạch"), // Fy
		(13726, "Không nhỏ hơn mác thiết kế"), // FZ
		(13761, "Mác vữa xây"), // Fz
		(13776, "Không nhỏ hơn M75"), // fA
		(13797, "Gạch được tưới ẩm trước khi xây"), // fa
		(13843, "Khối xây"), // fB
		(13854, "Xây đúng kiểu, mạch đứng so le"), // fb
		(13894, "Mạch vữa đầy, no vữa"), // fC
		(13923, "Chiều dày mạch ngang"), // fc
		(13948, "12 mm (8–15 mm)"), // fD
		(13965, "Chiều dày mạch đứng"), // fd
		(13992, "10 mm (8–15 mm)"), // fE
		(14009, "Độ thẳng đứng mặt tường"), // fe
		(14045, "≤ 3 mm/m"), // fF
		(14055, "Độ phẳng mặt tường (thước 2 m)"), // ff
		(14098, "≤ 5 mm"), // fG
		(14106, "3.7"), // fg
		(14109, "Độ ngang bằng hàng gạch trên 10 m"), // fH
		(14151, "≤ 15 mm"), // fh
		(14160, "3.8"), // fI
		(14163, "Kích thước ô cửa"), // fi
		(14186, "+15 / -10 mm"), // fJ
		(14198, "3.9"), // fj
		(14201, "Khoảng cách thép râu liên kết tường – cột"), // fK
		(14257, "≤ 500 mm"), // fk
		(14267, "3.10"), // fL
		(14271, "Lanh tô, giằng tường đúng vị trí"), // fl
		(14314, "3.11"), // fM
		(14318, "Chèn đỉnh tường với dầm, sàn"), // fm
		(14358, "3.12"), // fN
		(14362, "Chừa lỗ, hộp kỹ thuật theo bản vẽ"), // fn
		(14409, "Vệ sinh, bảo vệ"), // fO
		(14430, "Bảo dưỡng ẩm khối xây"), // fo
		(14461, "4.2"), // fP
		(14464, "Vệ sinh vữa rơi vãi, mặt bằng"), // fp
		(14503, "KT-TRAT"), // fQ
		(14510, "Trát tường"), // fq
		(14524, "TCVN 9377-2:2012"), // fR
		(14540, "Mặt tường được làm sạch, tưới ẩm"), // fr
		(14589, "Đường ống, hộp kỹ thuật âm tường đã lắp xong"), // fS
		(14653, "Vật liệu vữa trát"), // fs
		(14677, "Cát sạch, đúng cỡ hạt"), // fT
		(14707, "Mác vữa trát"), // ft
		(14723, "Không nhỏ hơn M50"), // fU
		(14744, "Thi công trát"), // fu
		(14759, "Chiều dày mỗi lớp trát"), // fV
		(14789, "≤ 20 mm"), // fv
		(14798, "Lưới thép tại vị trí tiếp giáp tường – cột, dầm"), // fW
		(14866, "Làm mốc, ốc trát theo cao độ"), // fw
		(14903, "Trát nhiều lớp khi chiều dày lớn"), // fX
		(14945, "Cạnh, góc, gờ chỉ thẳng và sắc nét"), // fx
		(14992, "Chất lượng mặt trát"), // fY
		(15019, "Độ phẳng mặt trát (thước 2 m)"), // fy
		(15059, "≤ 3 mm"), // fZ
		(15067, "Độ thẳng cạnh cột, góc tường (trên 1 m)"), // fz
		(15120, "≤ 2 mm"), // GA
		(15128, "4.3"), // Ga
		(15131, "Độ thẳng đứng mặt trát (trên 1 m)"), // GB
		(15176, "4.4"), // Gb
		(15179, "Không bong bộp (gõ kiểm tra)"), // GC
		(15213, "4.5"), // Gc
		(15216, "Không nứt chân chim, không rỗ"), // GD
		(15252, "4.6"), // Gd
		(15255, "Mặt trát nhẵn, không vết bay"), // GE
		(15291, "4.7"), // Ge
		(15294, "Bảo dưỡng ẩm sau khi trát"), // GF
		(15327, "5.1"), // Gf
		(15330, "Vệ sinh vữa bám sàn, khung cửa"), // GG
		(15368, "5.2"), // Gg
		(15371, "Thời gian chờ trước khi bả, sơn"), // GH
		(15412, "≥ 14 ngày"), // Gh
		(15424, "KT-CHONG-THAM"), // GI
		(15437, "Chống thấm"), // Gi
		(15451, "TCVN 5718:1993"), // GJ
		(15465, "Bề mặt nền khô, sạch, phẳng"), // Gj
		(15503, "Vát góc, bo tròn chân tường"), // GK
		(15537, "Cổ ống xuyên sàn đã chèn kín"), // Gk
		(15575, "Độ ẩm bề mặt theo yêu cầu nhà sản xuất"), // GL
		(15630, "Độ dốc nền về phễu thu"), // Gl
		(15663, "Vật liệu chống thấm"), // GM
		(15690, "Vật liệu đúng chủng loại"), // Gm
		(15724, "Theo hồ sơ được duyệt"), // GN
		(15754, "Chứng chỉ xuất xưởng, hạn sử dụng"), // Gn
		(15802, "Thi công chống thấm"), // GO
		(15826, "Số lớp thi công"), // Go
		(15846, "≥ 2 lớp"), // GP
		(15857, "Lớp sau quét vuông góc lớp trước"), // Gp
		(15899, "Chống thấm lên chân tường theo thiết kế"), // GQ
		(15951, "Lưới gia cường tại góc, cổ ống"), // Gq
		(15994, "Kiểm tra, ngâm nước thử"), // GR
		(16025, "Chiều dày lớp chống thấm"), // Gr
		(16058, "≥ 1,5 mm"), // GS
		(16068, "Ngâm nước thử"), // Gs
		(16087, "≥ 24 giờ, không thấm"), // GT
		(16114, "Không bong rộp, nứt, thủng"), // Gt
		(16147, "Lớp bảo vệ"), // GU
		(16163, "Láng vữa bảo vệ ngay sau nghiệm thu"), // Gu
		(16207, "Không đi lại, đặt vật nặng lên lớp chống thấm"), // GV
		(16270, "5.3"), // Gv
		(16273, "Chiều dày lớp vữa bảo vệ"), // GW
		(16308, "≥ 20 mm"), // Gw
		(16317, "KT-LAT"), // GX
		(16323, "Lát gạch nền"), // Gx
		(16340, "TCVN 9377-1:2012"), // GY
		(16356, "Mặt nền sạch, tưới ẩm"), // Gy
		(16388, "Bật mực cao độ hoàn thiện"), // GZ
		(16423, "Gạch mẫu được duyệt"), // Gz
		(16452, "Gạch cùng lô, cùng màu"), // gA
		(16480, "Đường ống âm sàn đã thử áp lực"), // ga
		(16525, "Chia gạch theo bản vẽ lát"), // gB
		(16557, "Lớp vữa"), // gb
		(16568, "Mác vữa lót đúng thiết kế"), // gC
		(16603, "Chiều dày lớp vữa lót"), // gc
		(16632, "±5 mm"), // gD
		(16638, "Vữa trộn đều, dùng hết trong thời gian cho phép"), // gd
		(16698, "Hồ xi măng, keo dán phủ kín mặt sau gạch"), // gE
		(16749, "Lát gạch"), // ge
		(16760, "Lát theo mốc, từ trong ra ngoài"), // gF
		(16797, "Mạch gạch thẳng, đều"), // gf
		(16826, "Gạch cắt tại góc, cạnh gọn gàng"), // gG
		(16869, "Độ dốc về phễu thu khu vực ướt"), // gg
		(16913, "Không bộp (gõ kiểm tra)"), // gH
		(16942, "Độ phẳng mặt lát (thước 2 m)"), // gh
		(16981, "≤ 3 mm"), // gI
		(16989, "Độ thẳng mạch (trên 2 m)"), // gi
		(17021, "Hoàn thiện"), // gJ
		(17034, "Chà ron kín, đều màu"), // gj
		(17060, "Vệ sinh mặt gạch"), // gK
		(17082, "Bảo vệ mặt lát, cấm đi lại 24 giờ"), // gk
		(17129, "KT-LANG"), // gL
		(17136, "Láng nền"), // gl
		(17147, "Bề mặt được làm sạch, tưới ẩm"), // gM
		(17192, "Đã nghiệm thu công tác trước (chống thấm, ống âm)"), // gm
		(17257, "Bật mực cao độ hoàn thiện trên tường"), // gN
		(17307, "Đặt mốc khống chế chiều dày"), // gn
		(17346, "Phạm vi, cao độ hoàn thiện theo bản vẽ"), // gO
		(17396, "Mác vữa láng đúng thiết kế"), // go
		(17432, "Chiều dày lớp vữa"), // gP
		(17456, "Bề mặt láng"), // gp
		(17472, "Độ phẳng mặt láng (thước 2 m)"), // gQ
		(17512, "Cao độ mặt láng"), // gq
		(17533, "±5 mm"), // gR
		(17539, "Không nứt, không bong bộp"), // gr
		(17570, "Mặt láng nhẵn, đặc chắc"), // gS
		(17603, "Độ dốc thoát nước đúng thiết kế"), // gs
		(17649, "Khe co giãn đúng vị trí"), // gT
		(17678, "Khoảng cách khe co giãn"), // gt
		(17705, "≤ 6 m"), // gU
		(17712, "4.8"), // gu
		(17715, "Xoa nhẵn, đánh màu theo yêu cầu"), // gV
		(17754, "Bảo dưỡng"), // gv
		(17768, "Bảo dưỡng ẩm tối thiểu 7 ngày"), // gW
		(17809, "Che chắn, cấm đi lại"), // gw
		(17836, "Không chất tải khi vữa chưa đủ cường độ"), // gX
		(17892, "5.4"), // gx
		(17895, "Vệ sinh mặt bằng"), // gY
		(17917, "5.5"), // gy
		(17920, "Bàn giao cho công tác tiếp theo"), // gZ
		(17956, "KT-OP"), // gz
		(17961, "Ốp gạch tường"), // HA
		(17981, "TCVN 9377-3:2012"), // Ha
		(17997, "Gạch mẫu, keo dán được duyệt"), // HB
		(18036, "Bật mực, chia gạch theo bản vẽ ốp"), // Hb
		(18081, "Ống, hộp kỹ thuật âm tường đã lắp xong"), // HC
		(18135, "Phạm vi, cao độ ốp theo bản vẽ"), // Hc
		(18176, "Lớp vữa, keo dán"), // HD
		(18197, "Keo dán phủ đều mặt sau gạch"), // Hd
		(18235, "Ốp gạch"), // HE
		(18246, "Độ phẳng mặt ốp (thước 2 m)"), // He
		(18285, "Ốp từ dưới lên, hàng đầu có thanh đỡ"), // HF
		(18337, "Độ thẳng mạch ốp (trên 2 m)"), // Hf
		(18374, "Gạch cắt quanh ổ cắm, đầu ống gọn gàng"), // HG
		(18428, "Nghiệm thu mặt ốp"), // Hg
		(18451, "Độ thẳng đứng mặt ốp (trên 2 m)"), // HH
		(18495, "Cao độ hàng gạch chân tường, mép trên"), // Hh
		(18544, "Mạch ron kín, đều màu"), // HI
		(18572, "5.6"), // Hi
		(18575, "5.7"), // HJ
		(18578, "Vệ sinh mặt ốp"), // Hj
		(18598, "KT-SON-TRONG"), // HK
		(18610, "Sơn nội thất"), // Hk
		(18627, "TCVN 5674:1992"), // HL
		(18641, "Mặt trát đủ thời gian khô"), // Hl
		(18675, "Bề mặt sạch bụi, dầu mỡ"), // HM
		(18710, "Vết nứt, lỗ trên mặt trát đã xử lý"), // Hm
		(18759, "Che chắn bảo vệ cửa, thiết bị"), // HN
		(18800, "Phạm vi, màu sơn theo bản vẽ"), // Hn
		(18836, "Vật liệu sơn"), // HO
		(18853, "Sơn đúng chủng loại, mã màu"), // Ho
		(18889, "Theo mẫu được duyệt"), // HP
		(18916, "Tỷ lệ pha loãng"), // Hp
		(18936, "Theo nhà sản xuất"), // HQ
		(18958, "Chứng chỉ, hạn sử dụng"), // Hq
		(18990, "Sơn được khuấy đều trước khi dùng"), // HR
		(19037, "Thi công sơn"), // Hr
		(19051, "Màu sơn phủ đúng mẫu"), // HS
		(19079, "Số lớp bả"), // Hs
		(19094, "2 lớp"), // HT
		(19101, "Số lớp sơn lót"), // Ht
		(19121, "1 lớp"), // HU
		(19128, "Độ thẳng đường ranh giới màu"), // Hu
		(19168, "Thời gian chờ giữa các lớp sơn"), // HV
		(19208, "Sơn đều tay, không chảy sệ"), // Hv
		(19243, "Góc, cạnh sơn kỹ bằng cọ"), // HW
		(19277, "Nhiệt độ, độ ẩm môi trường khi sơn"), // Hw
		(19326, "Theo nhà sản xuất"), // HX
		(19348, "Nghiệm thu màng sơn"), // Hx
		(19371, "Màu sắc đồng đều, không loang"), // HY
		(19410, "Không bong tróc, phồng rộp"), // Hy
		(19442, "Độ bóng, màu sắc"), // HZ
		(19465, "Chiều dày màng sơn khô"), // Hz
		(19493, "Không còn vết cọ, vết lăn"), // hA
		(19527, "Vệ sinh sơn dính cửa, sàn"), // ha
		(19559, "Bàn giao, bảo vệ bề mặt"), // hB
		(19591, "KT-SON-NGOAI"), // hb
		(19603, "Sơn ngoại thất"), // hC
		(19622, "Sơn lót kháng kiềm ngoài trời"), // hc
		(19659, "Không sơn khi trời mưa, nắng gắt"), // hD
		(19700, "Giàn giáo, dây treo an toàn"), // hd
		(19731, "Độ dày màng sơn (đo bằng máy)"), // hE
		(19770, "Màu đồng đều trên toàn mặt đứng"), // he
		(19815, "Không thấm, không bong tróc"), // hF
		(19847, "Gờ, chỉ, phào sắc nét"), // hf
		(19876, "KT-CUA"), // hG
		(19882, "Lắp dựng cửa"), // hg
		(19900, "Bản vẽ chế tạo, mẫu cửa được duyệt"), // hH
		(19952, "Kích thước ô chờ cửa"), // hh
		(19981, "±5 mm"), // hI
		(19987, "Chứng chỉ vật liệu, phụ kiện"), // hi
		(20027, "Cửa được bảo quản, không cong vênh"), // hJ
		(20073, "Lắp dựng khung cửa"), // hj
		(20097, "Vị trí, cao độ khung cửa"), // hK
		(20129, "Liên kết khung với tường chắc chắn"), // hk
		(20175, "Độ thẳng đứng, vuông góc khung"), // hL
		(20215, "≤ 2 mm"), // hl
		(20223, "Chèn kín khe hở khung – tường"), // hM
		(20261, "Bơm keo kín nước quanh khung"), // hm
		(20294, "Cánh cửa"), // hN
		(20305, "Cánh đóng mở nhẹ nhàng, không kẹt"), // hn
		(20349, "Phụ kiện, hoàn thiện"), // hO
		(20376, "Bản lề, khóa, tay nắm đủ và chắc chắn"), // ho
		(20428, "Gioăng kín khít"), // hP
		(20446, "Khe hở cánh – khung đều"), // hp
		(20477, "Kính đúng chủng loại, không nứt vỡ"), // hQ
		(20523, "Thử kín nước cửa ngoài"), // hq
		(20554, "Bề mặt không trầy xước"), // hR
		(20586, "Bóc màng bảo vệ, vệ sinh khi bàn giao"), // hr
		(20632, "/"), // IK
		(20633, "MenuFile"), // it
		(20641, "Tệp"), // iU
		(20646, "File"), // iu
		(20650, "MenuNew"), // iV
		(20657, "Mới"), // iv
		(20662, "New"), // iW
		(20665, "MenuOpen"), // iw
		(20673, "Mở..."), // iX
		(20680, "Open..."), // ix
		(20687, "MenuSave"), // iY
		(20695, "Lưu"), // iy
		(20699, "Save"), // iZ
		(20703, "MenuSaveAs"), // iz
		(20713, "Lưu thành..."), // JA
		(20727, "Save As..."), // Ja
		(20737, "MenuRecentFiles"), // JB
		(20752, "Tệp gần đây"), // Jb
		(20769, "Recent Files"), // JC
		(20781, "MenuExportPdf"), // Jc
		(20794, "Xuất báo cáo PDF..."), // JD
		(20817, "Export PDF Report..."), // Jd
		(20837, "MenuExportExcel"), // JE
		(20852, "Xuất Excel..."), // Je
		(20867, "Export to Excel..."), // JF
		(20885, "MenuPrint"), // Jf
		(20894, "In..."), // JG
		(20899, "Print..."), // Jg
		(20907, "MenuExit"), // JH
		(20915, "Thoát"), // Jh
		(20921, "Exit"), // JI
		(20925, "MenuEdit"), // Ji
		(20933, "Chỉnh sửa"), // JJ
		(20946, "Edit"), // Jj
		(20950, "MenuUndo"), // JK
		(20958, "Hoàn tác"), // Jk
		(20968, "Undo"), // JL
		(20972, "MenuRedo"), // Jl
		(20980, "Làm lại"), // JM
		(20990, "Redo"), // Jm
		(20994, "MenuView"), // JN
		(21002, "Xem"), // Jn
		(21005, "View"), // JO
		(21009, "MenuHeatmap"), // Jo
		(21020, "Bản đồ nhiệt tiến độ"), // JP
		(21052, "Progress Heatmap"), // Jp
		(21068, "MenuHideTaskCallouts"), // JQ
		(21088, "Ẩn chú thích công việc"), // Jq
		(21117, "Hide Task Callouts"), // JR
		(21135, "MenuFitView"), // Jr
		(21146, "Vừa khung nhìn"), // JS
		(21163, "Fit to View"), // Js
		(21174, "MenuFullScreen"), // JT
		(21188, "Toàn màn hình"), // Jt
		(21204, "Full Screen"), // JU
		(21215, "MenuLanguage"), // Ju
		(21227, "Ngôn ngữ"), // JV
		(21238, "Language"), // Jv
		(21246, "LanguageVietnamese"), // JW
		(21264, "Tiếng Việt"), // Jw
		(21278, "Vietnamese"), // JX
		(21288, "LanguageEnglish"), // Jx
		(21303, "Tiếng Anh"), // JY
		(21314, "English"), // Jy
		(21321, "MenuTheme"), // JZ
		(21330, "Giao diện"), // Jz
		(21341, "Theme"), // jA
		(21346, "ThemeLight"), // ja
		(21356, "Sáng"), // jB
		(21361, "Light"), // jb
		(21366, "ThemeDark"), // jC
		(21375, "Tối"), // jc
		(21380, "Dark"), // jD
		(21384, "ThemeSystem"), // jd
		(21395, "Theo hệ thống"), // jE
		(21412, "Follow System"), // je
		(21425, "MenuSimulation"), // jF
		(21439, "Mô phỏng tiến độ"), // jf
		(21463, "Schedule Simulation"), // jG
		(21482, "SimulationStepBack"), // jg
		(21500, "Lùi một ngày"), // jH
		(21516, "Step Back"), // jh
		(21525, "SimulationStepForward"), // jI
		(21546, "Tiến một ngày"), // ji
		(21564, "Step Forward"), // jJ
		(21576, "SimulationClose"), // jj
		(21591, "Đóng mô phỏng"), // jK
		(21609, "Close Simulation"), // jk
		(21625, "Zoom100"), // jL
		(21632, "100%"), // jl
		(21636, "MenuZoomPresets"), // jM
		(21651, "Mức thu phóng"), // jm
		(21667, "Zoom Presets"), // jN
		(21679, "MenuTools"), // jn
		(21688, "Công cụ"), // jO
		(21698, "Tools"), // jo
		(21703, "DataTransfer"), // jP
		(21715, "Chuyển dữ liệu..."), // jp
		(21738, "Data Transfer..."), // jQ
		(21754, "ManageZoneTemplates"), // jq
		(21773, "Quản lý mẫu khu vực..."), // jR
		(21802, "Manage Zone Templates..."), // jr
		(21826, "FindTask"), // jS
		(21834, "Tìm công việc..."), // js
		(21854, "Find Task..."), // jT
		(21866, "CommandPalette"), // jt
		(21880, "Bảng lệnh..."), // jU
		(21896, "Command Palette..."), // ju
		(21914, "QuickAccessSettings"), // jV
		(21933, "Tùy chỉnh truy cập nhanh..."), // jv
		(21965, "Customize Quick Access..."), // jW
		(21990, "KanbanView"), // jw
		(22000, "Bảng Kanban"), // jX
		(22013, "Kanban Board"), // jx
		(22025, "ProjectDataSheet"), // jY
		(22041, "Bảng dữ liệu dự án..."), // jy
		(22071, "Project Data Sheet..."), // jZ
		(22092, "BatchConversion"), // jz
		(22107, "Chuyển đổi hàng loạt..."), // KA
		(22138, "Batch Conversion..."), // Ka
		(22157, "MenuSettings"), // KB
		(22169, "Cài đặt..."), // Kb
		(22183, "Settings..."), // KC
		(22194, "ExportCsv"), // Kc
		(22203, "Xuất CSV..."), // KD
		(22216, "Export CSV..."), // Kd
		(22229, "ImportExcel"), // KE
		(22240, "Nhập từ Excel..."), // Ke
		(22260, "Import from Excel..."), // KF
		(22280, "LicenseActivation"), // Kf
		(22297, "Kích hoạt bản quyền..."), // KG
		(22326, "Activate License..."), // Kg
		(22345, "MenuSheet"), // KH
		(22354, "Bản vẽ"), // Kh
		(22364, "Sheet"), // KI
		(22369, "AddSheet"), // Ki
		(22377, "Thêm bản vẽ..."), // KJ
		(22396, "Add Sheet..."), // Kj
		(22408, "RenameSheet"), // KK
		(22419, "Đổi tên bản vẽ..."), // Kk
		(22444, "Rename Sheet..."), // KL
		(22459, "ReplaceSheetImage"), // Kl
		(22476, "Thay ảnh..."), // KM
		(22489, "Replace Image..."), // Km
		(22505, "PreviousSheet"), // KN
		(22518, "Bản vẽ trước"), // Kn
		(22537, "Previous Sheet"), // KO
		(22551, "NextSheet"), // Ko
		(22560, "Bản vẽ tiếp theo"), // KP
		(22582, "Next Sheet"), // Kp
		(22592, "DuplicateSheet"), // KQ
		(22606, "Sao chép"), // Kq
		(22615, "Duplicate"), // KR
		(22624, "ComparePhotos"), // Kr
		(22637, "So sánh ảnh..."), // KS
		(22654, "Compare Photos..."), // Ks
		(22671, "MenuHelp"), // KT
		(22679, "Trợ giúp"), // Kt
		(22690, "Help"), // KU
		(22694, "UserGuide"), // Ku
		(22703, "Hướng dẫn sử dụng"), // KV
		(22729, "User Guide"), // Kv
		(22739, "KeyboardShortcuts"), // KW
		(22756, "Phím tắt"), // Kw
		(22767, "Keyboard Shortcuts"), // KX
		(22785, "CheckForUpdates"), // Kx
		(22800, "Kiểm tra cập nhật..."), // KY
		(22826, "Check for Updates..."), // Ky
		(22846, "About"), // KZ
		(22851, "Giới thiệu Zalroren"), // Kz
		(22874, "About Zalroren"), // kA
		(22888, "LanguageNameEnglish"), // ka
		(22907, "ToolPoint"), // kB
		(22916, "Điểm"), // kb
		(22923, "Point"), // kC
		(22928, "StatusReady"), // kc
		(22939, "Sẵn sàng"), // kD
		(22950, "Ready"), // kd
		(22955, "ShapePoint"), // kE
		(22965, "Điểm ghim"), // ke
		(22977, "Pin Point"), // kF
		(22986, "ShapeRectangle"), // kf
		(23000, "Hình chữ nhật"), // kG
		(23018, "Rectangle"), // kg
		(23027, "ShapeCircle"), // kH
		(23038, "Hình tròn"), // kh
		(23049, "Circle"), // kI
		(23055, "ShapeArrow"), // ki
		(23065, "Mũi tên"), // kJ
		(23074, "Arrow"), // kj
		(23079, "ShapeLine"), // kK
		(23088, "Đường thẳng"), // kk
		(23105, "Line"), // kL
		(23109, "ShapePolygon"), // kl
		(23121, "Đa giác"), // kM
		(23130, "Polygon"), // km
		(23137, "ShapeCloud"), // kN
		(23147, "Đám mây"), // kn
		(23157, "Cloud"), // kO
		(23162, "PinNameRectangle"), // ko
		(23178, "Vùng"), // kP
		(23183, "Area"), // kp
		(23187, "PinNameCircle"), // kQ
		(23200, "Vòng tròn"), // kq
		(23211, "Round Area"), // kR
		(23221, "PinNameArrow"), // kr
		(23233, "Chỉ dẫn"), // kS
		(23244, "Pointer"), // ks
		(23251, "PinNameLine"), // kT
		(23262, "Đoạn"), // kt
		(23269, "Segment"), // kU
		(23276, "PinNamePolygon"), // ku
		(23290, "Vùng đa giác"), // kV
		(23305, "Polygon Area"), // kv
		(23317, "PinNameCloud"), // kW
		(23329, "Note"), // kw
		(23333, "ZoneDefaultName"), // kX
		(23348, "Zone"), // kx
		(23352, "ZoomIn"), // kY
		(23358, "Phóng to"), // ky
		(23367, "Zoom In"), // kZ
		(23374, "ZoomOut"), // kz
		(23381, "Thu nhỏ"), // LA
		(23390, "Zoom Out"), // La
		(23398, "ZoomActualSize"), // LB
		(23412, "Kích thước thực"), // Lb
		(23433, "Actual Size"), // LC
		(23444, "LockZoom"), // Lc
		(23452, "Khóa thu phóng"), // LD
		(23468, "Lock Zoom"), // Ld
		(23477, "FitPage"), // LE
		(23484, "Vừa trang"), // Le
		(23495, "Fit Page"), // LF
		(23503, "FitWidth"), // Lf
		(23511, "Vừa chiều rộng"), // LG
		(23531, "Fit Width"), // Lg
		(23540, "UnlockZoom"), // LH
		(23550, "Mở khóa thu phóng"), // Lh
		(23571, "Unlock Zoom"), // LI
		(23582, "OrthoMode"), // Li
		(23591, "Chế độ vuông góc"), // LJ
		(23614, "Ortho Mode"), // Lj
		(23624, "ShowTaskCallouts"), // LK
		(23640, "Hiện chú thích công việc"), // Lk
		(23671, "Show Task Callouts"), // LL
		(23689, "ToggleHeatmap"), // Ll
		(23702, "Bản đồ nhiệt"), // LM
		(23721, "Heatmap"), // Lm
		(23728, "TogglePinList"), // LN
		(23741, "Ẩn/hiện danh sách khu vực"), // Ln
		(23773, "Show/Hide Zone List"), // LO
		(23792, "SimulationPlay"), // Lo
		(23806, "Phát mô phỏng"), // LP
		(23823, "Play Simulation"), // Lp
		(23838, "SimulationStop"), // LQ
		(23852, "Dừng mô phỏng"), // Lq
		(23870, "Stop Simulation"), // LR
		(23885, "SimulationSpeed"), // Lr
		(23900, "Tốc độ"), // LS
		(23911, "Speed"), // Ls
		(23916, "RenameItem"), // LT
		(23926, "Đổi tên"), // Lt
		(23937, "Rename"), // LU
		(23943, "PinProperties"), // Lu
		(23956, "Thuộc tính..."), // LV
		(23972, "Properties..."), // Lv
		(23985, "ChangeColor"), // LW
		(23996, "Đổi màu..."), // Lw
		(24010, "Change Color..."), // LX
		(24025, "LockPin"), // Lx
		(24032, "Khóa"), // LY
		(24037, "Lock"), // Ly
		(24041, "UnlockPin"), // LZ
		(24050, "Mở khóa"), // Lz
		(24060, "Unlock"), // lA
		(24066, "BringToFront"), // la
		(24078, "Đưa lên trên"), // lB
		(24094, "Bring to Front"), // lb
		(24108, "SendToBack"), // lC
		(24118, "Đưa xuống dưới"), // lc
		(24139, "Send to Back"), // lD
		(24151, "ShowLabel"), // ld
		(24160, "Hiện nhãn"), // lE
		(24172, "Show Label"), // le
		(24182, "HideLabel"), // lF
		(24191, "Ẩn nhãn"), // lf
		(24201, "Hide Label"), // lG
		(24211, "DeleteZone"), // lg
		(24221, "Xóa khu vực"), // lH
		(24235, "Delete Zone"), // lh
		(24246, "DeleteZoneConfirm"), // lI
		(24263, "Bạn có chắc muốn xóa khu vực này?"), // li
		(24307, "Are you sure you want to delete this zone?"), // lJ
		(24349, "SheetsTitle"), // lj
		(24360, "Bản vẽ mặt bằng"), // lK
		(24383, "Floor Plans"), // lk
		(24394, "ZoneListTitle"), // lL
		(24407, "Danh sách khu vực"), // ll
		(24427, "Zone List"), // lM
		(24436, "NoZoneSelected"), // lm
		(24450, "Chưa chọn khu vực"), // lN
		(24472, "No zone selected"), // ln
		(24488, "ColumnNumber"), // lO
		(24500, "ColumnZoneName"), // lo
		(24514, "Tên khu vực"), // lP
		(24528, "Zone Name"), // lp
		(24537, "ColumnProgress"), // lQ
		(24551, "HideCallout"), // lq
		(24562, "Ẩn chú thích"), // lR
		(24578, "Hide Callout"), // lr
		(24590, "ColumnTaskCount"), // lS
		(24605, "Số việc"), // ls
		(24616, "Tasks"), // lT
		(24621, "ZoneCountFormat"), // lt
		(24636, "{0} khu vực"), // lU
		(24649, "{0} zones"), // lu
		(24658, "DateRangeLabel"), // lV
		(24672, "Thời gian: "), // lv
		(24685, "Period: "), // lW
		(24693, "AverageProgress"), // lw
		(24708, "Tiến độ trung bình"), // lX
		(24732, "Average Progress"), // lx
		(24748, "CancelPlacement"), // lY
		(24763, "Hủy"), // ly
		(24768, "Cancel"), // lZ
		(24774, "PlacementInstructions"), // lz
		(24795, "Nhấp vào bản vẽ để đặt vị trí công việc"), // MA
		(24853, "Click on the plan to place the task"), // Ma
		(24888, "AddZonePhoto"), // MB
		(24900, "Thêm ảnh..."), // Mb
		(24914, "Add Photo..."), // MC
		(24926, "DropImageHere"), // Mc
		(24939, "Thả ảnh vào đây"), // MD
		(24961, "Drop image here"), // Md
		(24976, "ZonePhotos"), // ME
		(24986, "Ảnh khu vực"), // Me
		(25001, "Zone Photos"), // MF
		(25012, "SetAsCover"), // Mf
		(25022, "Đặt làm ảnh đại diện"), // MG
		(25053, "Set as Cover"), // Mg
		(25065, "PasteImage"), // MH
		(25075, "Dán ảnh"), // Mh
		(25085, "Paste Image"), // MI
		(25096, "ScreenCapture"), // Mi
		(25109, "Chụp màn hình"), // MJ
		(25126, "Screen Capture"), // Mj
		(25140, "OpenImage"), // MK
		(25149, "Mở ảnh"), // Mk
		(25159, "Open Image"), // ML
		(25169, "DeleteItem"), // Ml
		(25179, "Xóa"), // MM
		(25183, "Delete"), // Mm
		(25189, "DeletePhoto"), // MN
		(25200, "Xóa ảnh"), // Mn
		(25210, "Delete Photo"), // MO
		(25222, "ReplaceImage"), // Mo
		(25234, "NoPhoto"), // MP
		(25241, "Chưa có ảnh"), // Mp
		(25256, "No photo"), // MQ
		(25264, "DeletePhotoConfirm"), // Mq
		(25282, "Bạn có chắc muốn xóa ảnh này?"), // MR
		(25322, "Are you sure you want to delete this photo?"), // Mr
		(25365, "SelectImageTitle"), // MS
		(25381, "Chọn ảnh"), // Ms
		(25393, "Select Image"), // MT
		(25405, "NoteLabel"), // Mt
		(25414, "Ghi chú:"), // MU
		(25423, "Note:"), // Mu
		(25428, "ZoneNotes"), // MV
		(25437, "Ghi chú khu vực"), // Mv
		(25455, "Zone Notes"), // MW
		(25465, "StatusLocked"), // Mw
		(25477, "Locked"), // MX
		(25483, "ExportReport"), // Mx
		(25495, "Xuất báo cáo"), // MY
		(25511, "Export Report"), // My
		(25524, "OpenFolder"), // MZ
		(25534, "Mở thư mục"), // Mz
		(25549, "Open Folder"), // mA
		(25560, "ShowCompleted"), // ma
		(25573, "Hiện việc đã xong"), // mB
		(25596, "Show Completed"), // mb
		(25610, "AssignWork"), // mC
		(25620, "Giao việc"), // mc
		(25631, "Assign Work"), // mD
		(25642, "AddTask"), // md
		(25649, "Thêm công việc"), // mE
		(25667, "Add Task"), // me
		(25675, "DeleteTask"), // mF
		(25685, "Xóa công việc"), // mf
		(25702, "Delete Task"), // mG
		(25713, "CopyTask"), // mg
		(25721, "Sao chép công việc"), // mH
		(25743, "Copy Task"), // mh
		(25752, "DuplicateItem"), // mI
		(25765, "Nhân bản"), // mi
		(25776, "MoveUp"), // mJ
		(25782, "Lên trên"), // mj
		(25792, "Move Up"), // mK
		(25799, "MoveDown"), // mk
		(25807, "Xuống dưới"), // mL
		(25822, "Move Down"), // ml
		(25831, "ColumnVisibility"), // mM
		(25847, "Ẩn/hiện cột..."), // mm
		(25867, "Show/Hide Columns..."), // mN
		(25887, "ManageMenu"), // mn
		(25897, "Quản lý"), // mO
		(25907, "Manage"), // mo
		(25913, "ColumnIndex"), // mP
		(25924, "ColumnTitle"), // mp
		(25935, "Task Name"), // mQ
		(25944, "ColumnWorkType"), // mq
		(25958, "Work Type"), // mR
		(25967, "ColumnAssignee"), // mr
		(25981, "ColumnStatus"), // mS
		(25993, "ColumnStartDate"), // ms
		(26008, "Ngày bắt đầu"), // mT
		(26026, "Start Date"), // mt
		(26036, "ColumnDuration"), // mU
		(26050, "Days"), // mu
		(26054, "ColumnDurationDays"), // mV
		(26072, "ColumnEndDate"), // mv
		(26085, "Ngày kết thúc"), // mW
		(26102, "End Date"), // mw
		(26110, "ColumnPredecessor"), // mX
		(26127, "ColumnPlannedQty"), // mx
		(26143, "Total Qty"), // mY
		(26152, "ColumnActualQty"), // my
		(26167, "Actual Qty"), // mZ
		(26177, "ColumnWorkforce"), // mz
		(26192, "ColumnMethod"), // NA
		(26204, "ColumnMaterial"), // Na
		(26218, "ColumnDesignSpec"), // NB
		(26234, "Design Spec"), // Nb
		(26245, "ColumnSupervisor"), // NC
		(26261, "ColumnPhotos"), // Nc
		(26273, "Ảnh"), // ND
		(26278, "Photos"), // Nd
		(26284, "ColumnNotes"), // NE
		(26295, "Ghi chú công việc"), // Ne
		(26316, "Task Notes"), // NF
		(26326, "ColumnSignOff"), // Nf
		(26339, "Ký xác nhận"), // NG
		(26354, "Sign-off"), // Ng
		(26362, "ColumnQC"), // NH
		(26370, "Nghiệm thu"), // Nh
		(26382, "Inspection"), // NI
		(26392, "ColumnDocType"), // Ni
		(26405, "Loại hồ sơ"), // NJ
		(26420, "Document Type"), // Nj
		(26433, "ColumnWBS"), // NK
		(26442, "Hạng mục cha"), // Nk
		(26458, "WBS"), // NL
		(26461, "ColumnCode"), // Nl
		(26471, "Mã"), // NM
		(26474, "Code"), // Nm
		(26478, "StatusNotStarted"), // NN
		(26494, "Chưa bắt đầu"), // Nn
		(26512, "Not Started"), // NO
		(26523, "StatusInProgress"), // No
		(26539, "Đang thực hiện"), // NP
		(26558, "In Progress"), // Np
		(26569, "StatusCompleted"), // NQ
		(26584, "Hoàn thành"), // Nq
		(26596, "Completed"), // NR
		(26605, "StatusOverdue"), // Nr
		(26618, "Quá hạn"), // NS
		(26628, "Overdue"), // Ns
		(26635, "StatusOnHold"), // NT
		(26647, "Tạm dừng"), // Nt
		(26659, "On Hold"), // NU
		(26666, "MsgProjectSaved"), // Nu
		(26681, "Đã lưu dự án."), // NV
		(26700, "Project saved."), // Nv
		(26714, "MsgSaveFailed"), // NW
		(26727, "Không thể lưu dự án: {0}"), // Nw
		(26758, "Could not save the project: {0}"), // NX
		(26789, "MsgLoadProjectFailed"), // Nx
		(26809, "Không thể mở dự án: {0}"), // NY
		(26840, "Could not open the project: {0}"), // Ny
		(26871, "MsgFileNotFoundOrDeleted"), // NZ
		(26895, "Không tìm thấy tệp hoặc tệp đã bị xóa."), // Nz
		(26948, "The file was not found or has been deleted."), // nA
		(26991, "MsgUnsavedChanges"), // na
		(27008, "Dự án có thay đổi chưa lưu. Bạn có muốn lưu không?"), // nB
		(27074, "The project has unsaved changes. Do you want to save them?"), // nb
		(27132, "TitleUnsavedChanges"), // nC
		(27151, "Thay đổi chưa lưu"), // nc
		(27173, "Unsaved Changes"), // nD
		(27188, "MsgNoProjectOpen"), // nd
		(27204, "Chưa mở dự án nào."), // nE
		(27229, "No project is open."), // ne
		(27248, "MsgSelectZoneFirst"), // nF
		(27266, "Vui lòng chọn một khu vực trước."), // nf
		(27308, "Please select a zone first."), // nG
		(27335, "MsgSelectTaskFirst"), // ng
		(27353, "Vui lòng chọn một công việc trước."), // nH
		(27398, "Please select a task first."), // nh
		(27425, "MsgExportSuccess"), // nI
		(27441, "Xuất tệp thành công."), // ni
		(27467, "Export completed successfully."), // nJ
		(27497, "MsgExportFailed"), // nj
		(27512, "Xuất tệp thất bại: {0}"), // nK
		(27542, "Export failed: {0}"), // nk
		(27560, "NoRecentFiles"), // nL
		(27573, "(Không có tệp gần đây)"), // nl
		(27603, "(No recent files)"), // nM
		(27620, "ButtonClose"), // nm
		(27631, "Đóng"), // nN
		(27637, "Close"), // nn
		(27642, "ButtonOK"), // nO
		(27650, "Đồng ý"), // no
		(27660, "OK"), // nP
		(27662, "ButtonApply"), // np
		(27673, "Áp dụng"), // nQ
		(27683, "Apply"), // nq
		(27688, "ButtonYes"), // nR
		(27697, "Có"), // nr
		(27700, "Yes"), // nS
		(27703, "ButtonNo"), // ns
		(27711, "Không"), // nT
		(27717, "No"), // nt
		(27719, "TitleWarning"), // nU
		(27731, "Cảnh báo"), // nu
		(27742, "Warning"), // nV
		(27749, "TitleInfo"), // nv
		(27758, "Thông báo"), // nW
		(27769, "Information"), // nw
		(27780, "TitleError"), // nX
		(27790, "Lỗi"), // nx
		(27795, "Error"), // nY
		(27800, "TitleConfirm"), // ny
		(27812, "Xác nhận"), // nZ
		(27823, "Confirm"), // nz
		(27830, "NewSheetName"), // OA
		(27842, "Bản vẽ mới"), // Oa
		(27858, "New Sheet"), // OB
		(27867, "NewProject"), // Ob
		(27877, "Dự án mới"), // OC
		(27891, "New Project"), // Oc
		(27902, "OpenProject"), // OD
		(27913, "Mở dự án"), // Od
		(27926, "Open Project"), // OE
		(27938, "SaveProject"), // Oe
		(27949, "Lưu dự án"), // OF
		(27962, "Save Project"), // Of
		(27974, "ConfirmDeleteTitle"), // OG
		(27992, "Xác nhận xóa"), // Og
		(28008, "Confirm Delete"), // OH
		(28022, "ImageFilter"), // Oh
		(28033, "Tệp ảnh|*.jpg;*.jpeg;*.png;*.bmp"), // OI
		(28069, "Image Files|*.jpg;*.jpeg;*.png;*.bmp"), // Oi
		(28105, "PasteSuccess"), // OJ
		(28117, "Đã dán ảnh thành công."), // Oj
		(28146, "Image pasted successfully."), // OK
		(28172, "Tên công việc"), // Os
		(28189, "Tiến độ: "), // OT
		(28203, " - "), // ol
		(28206, " "), // oP
		(28207, "dejavu"), // PI
		(28213, "segoe"), // Pi
		(28218, "arial"), // PJ
		(28223, "DejaVuSans-BoldOblique"), // Pj
		(28245, "DejaVuSans-Bold"), // PK
		(28260, "DejaVuSans-Oblique"), // Pk
		(28278, "DejaVuSans"), // PL
		(28288, "DejaVuSans-Bold.ttf"), // Pl
		(28307, "DejaVuSans-Oblique.ttf"), // PM
		(28329, "DejaVuSans-BoldOblique.ttf"), // Pm
		(28355, "DejaVuSans.ttf"), // PN
		(28369, "Tệp PDF (*.pdf)|*.pdf"), // Po
		(28392, "^((①|②|③|④|⑤|⑥|⑦|⑧|⑨|⑩|⑪|⑫|⑬|⑭|⑮|⑯|⑰|⑱|⑲|⑳|\\d+)[.、\\s])?(.*)"), // Pq
		(28493, ":"), // PR
		(28494, "hạng mục"), // Pr
		(28506, "section"), // PS
		(28513, "Microsoft Print to PDF"), // PT
		(28535, "Segoe UI"), // PV
		(28543, "ZALROREN"), // PW
		(28551, "Quản lý công trường"), // Pw
		(28577, "Ảnh: "), // PY
		(28584, "BÁO CÁO HÌNH ẢNH –"), // pA
		(28609, "Không có ảnh mặt bằng"), // pa
		(28638, "DANH SÁCH CÔNG VIỆC –"), // pB
		(28665, "Số khu vực: "), // pb
		(28681, "  |  Số công việc: "), // pC
		(28705, "Người phụ trách"), // pc
		(28726, "Bắt đầu"), // pD
		(28738, "Kết thúc"), // pd
		(28749, "Công tác trước"), // pE
		(28768, "Hạng mục cha"), // pe
		(28784, "KL tổng"), // pF
		(28793, "KL thực tế"), // pf
		(28807, "Giám sát"), // pG
		(28817, "#0078D4"), // pg
		(28824, ". "), // pH
		(28826, "(tiếp theo)"), // ph
		(28839, "(continued)"), // pI
		(28850, "Chưa có thời gian"), // pi
		(28871, "%  |  Hoàn thành: "), // pJ
		(28891, "  |  Thời gian: "), // pj
		(28909, "Ghi chú: "), // pK
		(28919, "Chưa có ghi chú"), // pk
		(28937, "Chưa có đánh giá"), // pL
		(28958, "Ghi chú & ảnh trước"), // pl
		(28983, "Notes & before photos"), // pM
		(29004, "Chưa có ảnh"), // pm
		(29019, "Đánh giá & ảnh sau"), // pN
		(29042, "Review & after photos"), // pn
		(29063, "#2980B9"), // po
		(29070, "%"), // ps
		(29071, "Không thể ghi đè tệp PDF, tệp có thể đang mở trong chương trình khác. "), // px
		(29160, "Cannot overwrite the PDF, the file may be open in another program. "), // pY
		(29227, "..."), // Qc
		(29230, "- "), // Qm
		(29232, "* "), // QN
		(29234, "•"), // Qn
		(29237, "Lỗi"), // QZ
		(29242, "Ảnh"), // Qz
		(29247, "Hoàn thành"), // qA
		(29259, "          "), // qa
		(29269, "Chưa phân công"), // qC
		(29286, "Lưu phiếu kiểm tra nội bộ (PDF)"), // qH
		(29326, "Save the internal inspection as PDF"), // qh
		(29361, "_KiemTraNoiBo.pdf"), // qI
		(29378, "Lỗi khi xuất PDF: "), // qi
		(29400, "…"), // qJ
		(29403, "Explorer"), // RT
		(29411, "DarkMode_Explorer"), // Rt
		(29428, "Software\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize"), // RU
		(29488, "AppsUseLightTheme"), // Ru
		(29505, "SystemUsesLightTheme"), // RV
		(29525, "dark"), // Rv
		(29529, "light"), // RW
		(29534, "Ag"), // Rw
		(29536, "#E74C3C"), // RX
		(29543, "#F39C12"), // Rx
		(29550, "#FFD54F"), // RY
		(29557, "#FF8F00"), // Ry
		(29564, "↓"), // rd
		(29567, "#E74C3C"), // rH
		(29574, "Electrical"), // rK
		(29584, "Chuẩn bị mặt bằng"), // rl
		(29609, "Phòng cháy chữa cháy"), // rP
		(29634, "Hoàn thiện"), // rr
		(29647, "Cấp thoát nước"), // rt
		(29667, "Phần thô"), // sA
		(29678, "Móng"), // sE
		(29683, "Cơ điện"), // sx
		(29694, "Hoàn thiện"), // TK
		(29707, "PDF"), // tl
		(29710, "Bản vẽ mặt bằng"), // tM
		(29733, "Ảnh khu vực"), // tm
		(29748, "Ảnh trước"), // tN
		(29762, "Ảnh sau"), // tn
		(29771, "Khác"), // tO
		(29776, "—"), // to
		(29779, "Thiếu tệp"), // tQ
		(29792, "Sẵn có"), // tq
		(29801, "Công việc cha"), // uy
		(29817, "Photos"), // VA
		(29823, "Hệ thống"), // VF
		(29835, "System"), // Vf
		(29841, "⟲"), // VG
		(29844, "Segoe UI Symbol"), // VK
		(29859, "Done"), // Vk
		(29863, "◷ "), // Vm
		(29867, "∟"), // Vq
		(29870, "◆"), // VW
		(29873, "Task statistics and filter"), // vK
		(29899, "◆ "), // wt
		(29903, "◀"), // xh
		(29906, "▶"), // xI
		(29909, "Xóa ảnh khu vực"), // yj
		(29929, "▭"), // zB
		(29932, "◯"), // zC
		(29935, "⇱"), // ze
		(29938, "⇲"), // zi
		(29941, "◉"), // aaO
		(29944, "▣ "), // aap
		(29948, "Ready"), // aax
		(29953, "⊡"), // aBd
		(29956, "Lưu"), // aBt
		(29960, "Save"), // aBU
		(29964, "Ctrl+S"), // aBu
		(29970, "⇩"), // aBV
		(29973, "Lưu thành"), // aBW
		(29984, "Ctrl+Shift+S"), // aBX
		(29996, "⊠"), // aBx
		(29999, " ▾"), // aBz
		(30003, "Tệp ảnh (*.jpg;*.jpeg;*.png;*.bmp)|*.jpg;*.jpeg;*.png;*.bmp"), // abc
		(30066, "Ảnh "), // abD
		(30072, "There is no image in the clipboard."), // abE
		(30107, "_screen_"), // abl
		(30115, "Ready"), // abN
		(30120, "Tên khu vực mới:"), // abn
		(30141, "Hoàn tác"), // abQ
		(30151, "Undo"), // abq
		(30155, "Ctrl+Z"), // abR
		(30161, "↶"), // abr
		(30164, "Làm lại"), // abS
		(30174, "Redo"), // abs
		(30178, "Ctrl+Y"), // abT
		(30184, "↷"), // abt
		(30187, "Đã chuyển dữ liệu."), // abx
		(30213, "The data was transferred."), // abY
		(30238, "Hoàn tất"), // aby
		(30249, "Completed"), // abZ
		(30258, "Chuyển dữ liệu thất bại: "), // abz
		(30293, "Hình chữ nhật: kéo trên bản vẽ để vẽ"), // aCA
		(30345, "Rectangle: drag on the plan to draw it"), // aCa
		(30383, "Hình tròn: kéo trên bản vẽ để vẽ"), // aCB
		(30428, "Circle: drag on the plan to draw it"), // aCb
		(30463, "Mũi tên: kéo từ đuôi tới đầu mũi tên"), // aCC
		(30513, "Arrow: drag from the tail to the head"), // aCc
		(30550, "Đường: nhấp để thêm điểm; nhấp chuột phải hoặc Space để kết thúc."), // aCD
		(30642, "Line: click to add points; right-click or Space to finish."), // aCd
		(30700, "Đa giác: nhấp để thêm đỉnh; nhấp lại điểm đầu hoặc nhấn Enter để khép kín."), // aCE
		(30804, "Polygon: click to add vertices; click the first point or press Enter to close."), // aCe
		(30882, "Mũi tên"), // aCF
		(30891, "Đám mây"), // aCf
		(30901, "Chế độ vuông góc: nét vẽ bám theo phương ngang và dọc"), // aCG
		(30970, "Ortho mode: lines snap to horizontal and vertical"), // aCg
		(31019, "file.new"), // aCH
		(31027, "✚"), // aCh
		(31030, "Dự án mới"), // aCI
		(31044, "Tệp"), // aCi
		(31049, "File"), // aCJ
		(31053, "Ctrl+N"), // aCj
		(31059, "file.open"), // aCK
		(31068, "⇪"), // aCk
		(31071, "Mở dự án..."), // aCL
		(31087, "Open project..."), // aCl
		(31102, "Ctrl+O"), // aCM
		(31108, "file.save"), // aCm
		(31117, "file.saveas"), // aCN
		(31128, "Save as..."), // aCn
		(31138, "file.pdf"), // aCO
		(31146, "PDF"), // aCo
		(31149, "Xuất báo cáo PDF"), // aCP
		(31169, "Export PDF report"), // aCp
		(31186, "Ctrl+P"), // aCQ
		(31192, "file.excel"), // aCq
		(31202, "▦"), // aCR
		(31205, "Xuất Excel"), // aCr
		(31217, "Export Excel"), // aCS
		(31229, ""), // aCs
		(31229, "file.info"), // aCT
		(31238, "ℹ"), // aCt
		(31241, "Thông tin dự án"), // aCU
		(31260, "Project information"), // aCu
		(31279, "file.exit"), // aCV
		(31288, "✕"), // aCv
		(31291, "Thoát"), // aCW
		(31297, "Exit"), // aCw
		(31301, "edit.undo"), // aCX
		(31310, "Hoàn tác"), // aCx
		(31320, "Chỉnh sửa"), // aCY
		(31333, "Edit"), // aCy
		(31337, "edit.redo"), // aCZ
		(31346, "Làm lại"), // aCz
		(31356, "view.gantt"), // acA
		(31366, "Biểu đồ Gantt của bản vẽ"), // aca
		(31401, "Sheet Gantt chart"), // acB
		(31418, "Hiển thị"), // acb
		(31430, "View"), // acC
		(31434, "Ctrl+G"), // acc
		(31440, "view.heatmap"), // acD
		(31452, "◐"), // acd
		(31455, "Bản đồ nhiệt tiến độ"), // acE
		(31487, "Progress heatmap"), // ace
		(31503, ""), // acF
		(31503, "view.callouts"), // acf
		(31516, "✎"), // acG
		(31519, "Hiện/ẩn chú thích công việc"), // acg
		(31555, "Show/hide task callouts"), // acH
		(31578, "Ctrl+B"), // ach
		(31584, "view.zonelist"), // acI
		(31597, "☰"), // aci
		(31600, "Danh sách khu vực"), // acJ
		(31620, "Zone list"), // acj
		(31629, "Ctrl+Shift+B"), // acK
		(31641, "view.simulation"), // ack
		(31656, "◷"), // acL
		(31659, "Mô phỏng 4D"), // acl
		(31673, "4-D simulation"), // acM
		(31687, "Ctrl+Q"), // acm
		(31693, "view.ortho"), // acN
		(31703, "Chế độ vuông góc"), // acn
		(31726, "Ortho mode"), // acO
		(31736, "Ctrl+E"), // aco
		(31742, "view.theme"), // acP
		(31752, "☾"), // acp
		(31755, "Giao diện sáng/tối"), // acQ
		(31778, "Light/dark theme"), // acq
		(31794, "Alt+Shift+D"), // acR
		(31805, "view.fullscreen"), // acr
		(31820, "Toàn màn hình"), // acS
		(31836, "Full screen"), // acs
		(31847, "view.reset"), // acT
		(31857, "Đặt lại khung nhìn"), // act
		(31881, "Reset view"), // acU
		(31891, "Ctrl+0"), // acu
		(31897, "view.actualsize"), // acV
		(31912, "1:1"), // acv
		(31915, "Kích thước thật (100%)"), // acW
		(31943, "Actual size (100%)"), // acw
		(31961, "view.fitpage"), // acX
		(31973, "Fit page"), // acx
		(31981, "view.fitwidth"), // acY
		(31994, "↔"), // acy
		(31997, "Fit width"), // acZ
		(32006, "view.zoomlock"), // acz
		(32019, "Khóa/mở khóa thu phóng"), // aDA
		(32046, "Lock/unlock zoom"), // aDa
		(32062, "view.findtask"), // aDB
		(32075, "Tìm công việc"), // aDb
		(32092, "Find a task"), // aDC
		(32103, "Ctrl+F"), // aDc
		(32109, "draw.point"), // aDD
		(32119, "▤ "), // aDd
		(32123, "Công cụ điểm"), // aDE
		(32141, "Point tool"), // aDe
		(32151, "Drawing"), // aDF
		(32158, "draw.rectangle"), // aDf
		(32172, "Công cụ hình chữ nhật"), // aDG
		(32201, "Rectangle tool"), // aDg
		(32215, "draw.circle"), // aDH
		(32226, "◯"), // aDh
		(32229, "Công cụ hình tròn"), // aDI
		(32251, "Circle tool"), // aDi
		(32262, "draw.arrow"), // aDJ
		(32272, "↗"), // aDj
		(32275, "Công cụ mũi tên"), // aDK
		(32295, "Arrow tool"), // aDk
		(32305, "draw.line"), // aDL
		(32314, "╱"), // aDl
		(32317, "Công cụ đường thẳng"), // aDM
		(32345, "Line tool"), // aDm
		(32354, "plan.previous"), // aDN
		(32367, "Ảnh bản vẽ trước"), // aDn
		(32392, "Previous plan photo"), // aDO
		(32411, "plan.next"), // aDo
		(32420, "Ảnh bản vẽ sau"), // aDP
		(32440, "Next plan photo"), // aDp
		(32455, "plan.addimage"), // aDQ
		(32468, "⬠"), // aDq
		(32471, "Thêm ảnh bản vẽ"), // aDR
		(32493, "Add plan image"), // aDr
		(32507, "plan.paste"), // aDS
		(32517, "❐"), // aDs
		(32520, "Dán ảnh bản vẽ"), // aDT
		(32541, "Paste plan image"), // aDt
		(32557, "Ctrl+Shift+V"), // aDU
		(32569, "data.transfer"), // aDu
		(32582, "Chuyển dữ liệu giữa các dự án"), // aDV
		(32623, "Transfer data between projects"), // aDv
		(32653, "Dữ liệu"), // aDW
		(32664, "Data"), // aDw
		(32668, "data.spreadsheet"), // aDX
		(32684, "Bảng tính dữ liệu dự án"), // aDx
		(32717, "Project data spreadsheet"), // aDY
		(32741, "Ctrl+R"), // aDy
		(32747, "data.filter"), // aDZ
		(32758, "Lọc dữ liệu"), // aDz
		(32775, "Data filter"), // adA
		(32786, "Ctrl+Shift+F"), // ada
		(32798, "data.importcsv"), // adB
		(32812, "➔"), // adb
		(32815, "Nhập CSV vào dự án"), // adC
		(32839, "Import CSV into the project"), // adc
		(32866, ""), // adD
		(32866, "data.exportcsv"), // add
		(32880, "╱"), // adE
		(32883, "Xuất CSV của dự án"), // ade
		(32908, "Export the project as CSV"), // adF
		(32933, ""), // adf
		(32933, "data.optimize"), // adG
		(32946, "Tối ưu dung lượng ảnh"), // adg
		(32975, "Optimize images"), // adH
		(32990, ""), // adh
		(32990, "data.documents"), // adI
		(33004, "☁"), // adi
		(33007, "Sổ đăng ký hồ sơ"), // adJ
		(33031, "Documents register"), // adj
		(33049, ""), // adK
		(33049, "data.templates"), // adk
		(33063, "↪"), // adL
		(33066, "Quản lý mẫu khu vực"), // adl
		(33092, "Zone templates"), // adM
		(33106, "data.exportzones"), // adm
		(33122, "❐"), // adN
		(33125, "Xuất dữ liệu khu vực"), // adn
		(33153, "Export zone data"), // adO
		(33169, "report.pdf"), // ado
		(33179, "Báo cáo PDF"), // adP
		(33192, "PDF report"), // adp
		(33202, "Báo cáo"), // adQ
		(33211, "Reports"), // adq
		(33218, "Ctrl+P"), // adR
		(33224, "report.statistics"), // adr
		(33241, "Thống kê và lọc công việc"), // adS
		(33275, "Task statistics and filter"), // ads
		(33301, "report.kanban"), // adT
		(33314, "▥"), // adt
		(33317, "Bảng Kanban"), // adU
		(33330, "Kanban board"), // adu
		(33342, "report.gantt"), // adV
		(33354, "◷"), // adv
		(33357, "Biểu đồ Gantt"), // adW
		(33375, "Gantt chart"), // adw
		(33386, "report.zonecsv"), // adX
		(33400, "Xuất CSV của khu vực đang mở"), // adx
		(33437, "Export the open zone as CSV"), // adY
		(33464, "report.simulation"), // ady
		(33481, "Mô phỏng 4D theo thời gian"), // adZ
		(33512, "4-D timeline simulation"), // adz
		(33535, "report.excel"), // aEA
		(33547, "Báo cáo Excel"), // aEa
		(33562, "Excel report"), // aEB
		(33574, "report.spreadsheet"), // aEb
		(33592, "▤"), // aEC
		(33595, "Bảng tính dữ liệu"), // aEc
		(33619, "Data spreadsheet"), // aED
		(33635, "system.settings"), // aEd
		(33650, "⚙"), // aEE
		(33653, "Cài đặt"), // aEe
		(33664, "Settings"), // aEF
		(33672, "system.theme"), // aEf
		(33684, "Đổi giao diện sáng/tối"), // aEG
		(33714, "Alt+Shift+D"), // aEg
		(33725, "system.licence"), // aEH
		(33739, "★"), // aEh
		(33742, "Bản quyền"), // aEI
		(33755, "Licence"), // aEi
		(33762, "view.holdpin"), // aEJ
		(33774, "↪"), // aEj
		(33777, "Ghim khu vực vào ảnh bản vẽ"), // aEK
		(33813, "Hold the zone on the plan photo"), // aEk
		(33844, ""), // aEL
		(33844, "system.updates"), // aEl
		(33858, "↻"), // aEM
		(33861, "Kiểm tra cập nhật"), // aEm
		(33884, "Check for updates"), // aEN
		(33901, "system.shortcuts"), // aEn
		(33917, "⌨"), // aEO
		(33920, "Phím tắt"), // aEo
		(33931, "Keyboard shortcuts"), // aEP
		(33949, "system.about"), // aEp
		(33961, "Giới thiệu"), // aEQ
		(33975, "About"), // aEq
		(33980, "Giao diện sáng"), // aER
		(33997, "Giao diện tối"), // aEr
		(34014, "Light theme"), // aES
		(34025, "Dark theme"), // aEs
		(34035, "☼"), // aET
		(34038, "☾"), // aEt
		(34041, "_toastLabel"), // aEU
		(34052, "save"), // aeD
		(34056, "undo"), // aed
		(34060, "redo"), // aeE
		(34064, "zonelist"), // aee
		(34072, "excel"), // aeF
		(34077, "▾"), // aef
		(34080, "heatmap"), // aeJ
		(34087, "callouts"), // aeK
		(34095, "fullscreen"), // aeL
		(34105, "statistics"), // aem
		(34115, " (Alt+"), // aeO
		(34121, "open"), // aeo
		(34125, "info"), // aeP
		(34129, "new"), // aep
		(34132, "saveas"), // aeQ
		(34138, "ortho"), // aeq
		(34143, "pdf"), // aeR
		(34146, "shortcuts"), // aer
		(34155, "settings"), // aeS
		(34163, "updates"), // aes
		(34170, "resetzoom"), // aeT
		(34179, "holdpin"), // aet
		(34186, "simulation"), // aeU
		(34196, "zonecsv"), // aeu
		(34203, "transfer"), // aeV
		(34211, "spreadsheet"), // aev
		(34222, "kanban"), // aeW
		(34228, "↶"), // aew
		(34231, "↷"), // aeX
		(34234, "Mở dự án"), // aex
		(34247, "Open project"), // aeY
		(34259, "⇊"), // aey
		(34262, "Save as"), // aeZ
		(34269, "Danh sách khu vực"), // aez
		(34289, "Zone list"), // aFA
		(34298, "Bản đồ nhiệt tiến độ"), // aFa
		(34330, "Progress heatmap"), // aFB
		(34346, "Hiện/ẩn chú thích công việc"), // aFb
		(34382, "Show/hide task callouts"), // aFC
		(34405, "Toàn màn hình"), // aFc
		(34421, "Full screen"), // aFD
		(34432, "Đặt lại khung nhìn"), // aFd
		(34456, "Ghim khu vực vào ảnh bản vẽ này"), // aFE
		(34497, "Hold the zone on this plan photo"), // aFe
		(34529, "Thống kê và lọc công việc"), // aFF
		(34563, "Chế độ vuông góc"), // aFf
		(34586, "Ortho mode"), // aFG
		(34596, "⇄"), // aFg
		(34599, "Chuyển dữ liệu giữa các dự án"), // aFH
		(34640, "Transfer data between projects"), // aFh
		(34670, "Bảng Kanban"), // aFI
		(34683, "Kanban board"), // aFi
		(34695, "Mô phỏng 4D theo thời gian"), // aFJ
		(34726, "4-D timeline simulation"), // aFj
		(34749, "Xuất CSV của khu vực đang mở"), // aFK
		(34786, "Export the open zone as CSV"), // aFk
		(34813, "Bảng tính dữ liệu dự án"), // aFL
		(34846, "Project data spreadsheet"), // aFl
		(34870, "Thông tin dự án"), // aFM
		(34889, "Project information"), // aFm
		(34908, "Cài đặt"), // aFN
		(34919, "Settings"), // aFn
		(34927, "Kiểm tra cập nhật"), // aFO
		(34950, "Check for updates"), // aFo
		(34967, "Phím tắt"), // aFP
		(34978, "Keyboard shortcuts"), // aFp
		(34996, "Vùng đám mây"), // afC
		(35012, "Bản quyền phần mềm"), // afx
		(35038, "Bản quyền phần mềm (chế độ phát triển)"), // afY
		(35092, "Kích hoạt bản quyền Zalroren"), // afy
		(35127, "1. Mã máy (gửi mã này cho nhà cung cấp)"), // afZ
		(35175, "Consolas"), // afz
		(35183, "Sao chép mã máy"), // aGA
		(35201, "2. Mã kích hoạt nhận từ nhà cung cấp"), // aGa
		(35248, "Dán mã kích hoạt vào đây"), // aGB
		(35280, "Kích hoạt"), // aGb
		(35292, "Kích hoạt lại"), // aGC
		(35310, "Dùng thử 5 ngày"), // aGc
		(35329, "Xóa bản quyền"), // aGD
		(35347, "Tối ưu dung lượng ảnh của dự án? Ảnh lớn sẽ được nén lại và thay cho bản gốc."), // aGd
		(35455, "Optimize the project's images? Large images are recompressed; the originals are replaced."), // aGE
		(35544, "Đã kiểm tra "), // aGe
		(35560, " ảnh, tối ưu "), // aGF
		(35578, " ảnh, tiết kiệm "), // aGf
		(35600, "Images checked: "), // aGG
		(35616, ", optimized: "), // aGg
		(35629, ", space saved: "), // aGH
		(35644, "Không tối ưu được ảnh: "), // aGh
		(35677, "https://product.example/"), // ahU
		(35701, "Nhấp vào ảnh để đặt công việc."), // aIk
		(35745, "_clip_"), // aIn
		(35751, "Progress"), // akU
		(35759, "Name"), // akX
		(35763, "▲"), // alP
		(35766, "Thêm bản vẽ"), // alp
		(35782, "Add sheet"), // alQ
		(35791, "▼"), // alq
		(35794, "Đổi tên bản vẽ"), // alR
		(35816, "Rename sheet"), // alr
		(35828, "✎"), // amN
		(35831, "#D35400"), // aNx
		(35838, "#8E44AD"), // aNy
		(35845, "#2980B9"), // aNz
		(35852, "Mẫu khu vực"), // anw
		(35867, "Zone templates"), // anX
		(35881, "⌂ "), // aOk
		(35885, "▦ "), // aOL
		(35889, "⚡ "), // aOl
		(35893, "✧ "), // aOM
		(35897, "công việc"), // aOm
		(35909, "tasks"), // aON
		(35914, "✎ Sửa khung"), // aol
		(35929, "Màu khu vực"), // aoN
		(35943, "Zone colour"), // aon
		(35954, "▲ "), // aPB
		(35958, "▼ "), // aPG
		(35962, "Không thể dán ảnh: "), // aPK
		(35987, "No"), // apD
		(35989, "Chuyển bản vẽ xuống"), // apd
		(36016, "Move the sheet down"), // apE
		(36035, "Chuyển bản vẽ lên"), // ape
		(36059, "Move the sheet up"), // apF
		(36076, "+ "), // apf
		(36078, "✏ "), // apG
		(36082, "▣ "), // apg
		(36086, "Thay ảnh bản vẽ"), // apH
		(36107, "Replace the sheet image"), // aph
		(36130, "▤ "), // apI
		(36134, "Nạp ảnh bản vẽ..."), // api
		(36159, "Load the sheet image..."), // apJ
		(36182, "Chuyển lên"), // apj
		(36195, "Move up"), // apK
		(36202, "Chuyển xuống"), // apk
		(36218, "Move down"), // apL
		(36227, "✕ "), // apl
		(36231, "Xóa bản vẽ"), // apM
		(36246, "Delete sheet"), // apm
		(36258, "+ Thêm"), // apN
		(36265, "Thay ảnh"), // apn
		(36275, "+ Khu vực"), // apO
		(36286, "+ Add Zone"), // apo
		(36296, "Nhấp để mở tab khu vực"), // apP
		(36327, "Click to open the zone's tab"), // app
		(36355, "Sửa khung"), // apQ
		(36366, "Edit Frame"), // apq
		(36376, "◇ Hình dạng"), // apR
		(36392, "◇ Shape"), // apr
		(36401, "Sao chép tên"), // apS
		(36415, "Copy name"), // aps
		(36424, "Phóng to khu vực"), // apT
		(36443, "Zoom to zone"), // apt
		(36455, "Đổi tên"), // apU
		(36466, "Duplicate"), // apu
		(36475, "Delete"), // apV
		(36481, "✕"), // apv
		(36484, "+ Add"), // apW
		(36489, "Thay ảnh"), // apw
		(36499, "Image"), // apX
		(36504, "Mẫu danh mục kiểm tra"), // apx
		(36531, "Checklist templates"), // apY
		(36550, "Kết cấu"), // apy
		(36561, "Structure"), // apZ
		(36570, "Kiến trúc"), // apz
		(36582, "Architecture"), // aQA
		(36594, "Quản lý mẫu..."), // aQa
		(36613, "Manage templates..."), // aQB
		(36632, "Điểm"), // aQb
		(36639, "Đường thẳng"), // aQC
		(36656, "Chưa chọn khu vực"), // aQc
		(36678, "No zone selected"), // aQD
		(36694, "✎ Edit Frame"), // aQd
		(36708, "Chưa có công việc"), // aQE
		(36730, "No tasks yet"), // aQe
		(36742, " việc · "), // aQF
		(36753, " xong · "), // aQf
		(36762, " tasks · "), // aQG
		(36772, " done · "), // aQg
		(36781, "◷ Từ "), // aQH
		(36790, "◷ From "), // aQh
		(36799, "◷ Đến "), // aQI
		(36810, "◷ Until "), // aQi
		(36820, "◷ Chưa có ngày"), // aQJ
		(36839, "◷ No dates"), // aQj
		(36851, "Tên bản vẽ mới:"), // aQK
		(36873, "Bản vẽ mới"), // aQk
		(36889, "Tên bản vẽ:"), // aQL
		(36905, "Không thể xóa bản vẽ duy nhất của dự án."), // aQl
		(36960, "Thông báo"), // aQM
		(36971, "Xóa bản vẽ \""), // aQm
		(36988, "\" cùng "), // aQN
		(36996, " khu vực trên đó?"), // aQn
		(37018, "⚡"), // aQs
		(37021, "Công cụ vẽ"), // aQT
		(37036, "Drawing tools"), // aQt
		(37049, "Xuất báo cáo khu vực"), // aQU
		(37075, "Ẩn việc xong"), // aQu
		(37091, "Hide done"), // aQV
		(37100, "Ẩn các công việc đã hoàn thành"), // aQv
		(37140, "Hide completed tasks"), // aQW
		(37160, "Mở thư mục dữ liệu"), // aQw
		(37187, "⇩ "), // aQX
		(37191, "Xuất"), // aQx
		(37197, "Export"), // aQY
		(37203, "Xuất danh sách công việc của khu vực"), // aQy
		(37249, "Export the zone's tasks"), // aQZ
		(37272, "Xuất CSV"), // aQz
		(37282, "Export CSV"), // aqA
		(37292, "▦ "), // aqa
		(37296, "Xuất Excel"), // aqB
		(37308, "Export Excel"), // aqb
		(37320, "Click on the photo to place the task."), // aqd
		(37357, "Điểm"), // aqe
		(37364, "Point"), // aqF
		(37369, "Giữ tỉ lệ"), // aqf
		(37384, "Giữ nguyên tỉ lệ ảnh"), // aqG
		(37413, "Keep the photo's aspect ratio"), // aqg
		(37442, " ★"), // aqm
		(37446, "Ảnh "), // aqN
		(37452, "Vùng chữ nhật"), // aqn
		(37470, "Rectangle Area"), // aqO
		(37484, "Cloud Area"), // aqo
		(37494, "Điểm đánh dấu"), // aqP
		(37514, "Point marker"), // aqp
		(37526, "▭ "), // aqQ
		(37530, "Hình chữ nhật"), // aqq
		(37548, "Rectangle"), // aqR
		(37557, "◯ "), // aqr
		(37561, "Hình tròn"), // aqS
		(37572, "Circle"), // aqs
		(37578, "➔ "), // aqT
		(37582, "Mũi tên"), // aqt
		(37591, "Arrow"), // aqU
		(37596, "╱ "), // aqu
		(37600, "Đường thẳng"), // aqV
		(37617, "Line"), // aqv
		(37621, "☁ "), // aqW
		(37625, "Đám mây"), // aqw
		(37635, "Cloud"), // aqX
		(37640, "Bộ nhớ tạm không có ảnh."), // aqx
		(37674, "Ảnh chụp màn hình "), // aqY
		(37698, "Không thể chụp màn hình: "), // aqy
		(37730, "Chọn ảnh khu vực"), // aqZ
		(37752, "Choose a zone photo"), // aqz
		(37771, "Xóa ảnh của khu vực này?"), // aRA
		(37803, "Nhấp để khép kín"), // aRa
		(37826, "Click to close"), // aRB
		(37840, "_drop_"), // aRb
		(37846, "LocationPin"), // aRj
		(37857, "ReviewIcon"), // aRK
		(37867, "OrderNo"), // aRT
		(37874, " ◷"), // aRV
		(37878, " ✓"), // aRv
		(37882, " ✐"), // aRW
		(37886, "Xây tô"), // aRw
		(37894, "Điện"), // aRX
		(37901, "Khác"), // aRx
		(37906, "Site preparation"), // aRY
		(37922, "Foundation"), // aRy
		(37932, "Rough structure"), // aRZ
		(37947, "Masonry and plastering"), // aRz
		(37969, "Plumbing"), // arA
		(37977, "Finishing"), // ara
		(37986, "Architecture"), // arB
		(37998, "Fire protection"), // arb
		(38013, "Other"), // arC
		(38018, "✍"), // arc
		(38021, "(Không)"), // arD
		(38029, "(None)"), // ard
		(38035, "(không rõ lỗi)"), // aSF
		(38053, "Lỗi chưa được xử lý"), // aSf
		(38082, "(không rõ lỗi)"), // aSG
		(38100, "Lỗi giao diện"), // aSg
		(38117, "ZalrorenImages/plan.jpg"), // aSH
		(38140, "ZalrorenImages/"), // aSh
		(38155, "Đang in biên bản họp: trang "), // asA
		(38189, "..."), // asa
		(38192, "Đang in trang ảnh mặt bằng "), // asB
		(115893, ")..."), // asb
		(115897, "Printing plan page "), // asC
		(115916, ")  |  Số vị trí: "), // asc
		(115938, "Đang in danh sách công việc tờ "), // asD
		(115976, "Printing the task list: "), // asd
		(116000, "Đang in phiếu kiểm tra nội bộ "), // asE
		(116039, " (trang "), // ase
		(116047, "Đang in tiến độ thi công: "), // asF
		(116080, "Printing the schedule: "), // asf
		(116103, "Đang in công việc theo loại – "), // asG
		(116141, "Printing tasks by work types: "), // asg
		(116171, "Đang in theo người phụ trách – "), // asH
		(116211, "Printing tasks by assignees: "), // ash
		(116240, "Đang in trang bìa danh sách lỗi "), // asI
		(116277, "Printing the punch list cover: "), // asi
		(116308, "Đang in danh sách tồn đọng - "), // asJ
		(116344, "Printing the punch list for "), // asj
		(116372, "Đang in phiếu kiểm tra nội bộ: tr. "), // asK
		(116425, "UpdateServiceUrl"), // asL
		(117187, " ÂL"), // asP
		(117755, "Công cụ đường thẳng"), // aTB
		(117783, "Đường kẻ "), // aTb
		(117798, "Dung sai cho phép: "), // aTC
		(117818, "Tiêu đề nhóm kiểm tra"), // aTc
		(117846, "Đã thêm "), // aTD
		(117857, " điểm kiểm tra thuộc công tác "), // aTd
		(117896, ").\nCác khu vực chưa có trên bản vẽ: hãy chọn khu vực rồi nhấp lên bản vẽ."), // aTE
		(117993, "Created "), // aTe
		(118001, " checklist zones from "), // aTF
		(118023, ").\nThey are not on the plan yet: pick one, then click the plan to place it."), // aTf
	};
}
