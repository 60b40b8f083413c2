using System.Text;

namespace aua;

internal partial class ben
{
	static ben()
	{
		emd = new string[4791];
		emc = new byte[122676];
		foreach (var (offset, text) in emt)
		{
			Encoding.UTF8.GetBytes(text, 0, text.Length, emc, offset);
		}
	}

	private static string eme(int index, int offset, int count) => DecodeString(index, offset, count);

	public static string Fu() => emd[561] ?? eme(561, 8452, 12);
	public static string it() => emd[923] ?? eme(923, 8464, 8);
	public static string iU() => emd[924] ?? eme(924, 8472, 5);
	public static string iu() => emd[925] ?? eme(925, 8477, 4);
	public static string iV() => emd[926] ?? eme(926, 8481, 7);
	public static string iv() => emd[927] ?? eme(927, 8488, 5);
	public static string iW() => emd[928] ?? eme(928, 8493, 3);
	public static string iw() => emd[929] ?? eme(929, 8496, 8);
	public static string iX() => emd[930] ?? eme(930, 8504, 7);
	public static string ix() => emd[931] ?? eme(931, 8511, 7);
	public static string iY() => emd[932] ?? eme(932, 8518, 8);
	public static string iy() => emd[933] ?? eme(933, 8526, 4);
	public static string iZ() => emd[934] ?? eme(934, 8530, 4);
	public static string iz() => emd[935] ?? eme(935, 8534, 10);
	public static string JA() => emd[936] ?? eme(936, 8544, 14);
	public static string Ja() => emd[937] ?? eme(937, 8558, 10);
	public static string JB() => emd[938] ?? eme(938, 8568, 15);
	public static string Jb() => emd[939] ?? eme(939, 8583, 17);
	public static string JC() => emd[940] ?? eme(940, 8600, 12);
	public static string Jc() => emd[941] ?? eme(941, 8612, 13);
	public static string JD() => emd[942] ?? eme(942, 8625, 23);
	public static string Jd() => emd[943] ?? eme(943, 8648, 20);
	public static string JE() => emd[944] ?? eme(944, 8668, 15);
	public static string Je() => emd[945] ?? eme(945, 8683, 15);
	public static string JF() => emd[946] ?? eme(946, 8698, 18);
	public static string Jf() => emd[947] ?? eme(947, 8716, 9);
	public static string JG() => emd[948] ?? eme(948, 8725, 5);
	public static string Jg() => emd[949] ?? eme(949, 8730, 8);
	public static string JH() => emd[950] ?? eme(950, 8738, 8);
	public static string Jh() => emd[951] ?? eme(951, 8746, 6);
	public static string JI() => emd[952] ?? eme(952, 8752, 4);
	public static string Ji() => emd[953] ?? eme(953, 8756, 8);
	public static string JJ() => emd[954] ?? eme(954, 8764, 13);
	public static string Jj() => emd[955] ?? eme(955, 8777, 4);
	public static string JK() => emd[956] ?? eme(956, 8781, 8);
	public static string Jk() => emd[957] ?? eme(957, 8789, 10);
	public static string JL() => emd[958] ?? eme(958, 8799, 4);
	public static string Jl() => emd[959] ?? eme(959, 8803, 8);
	public static string JM() => emd[960] ?? eme(960, 8811, 10);
	public static string Jm() => emd[961] ?? eme(961, 8821, 4);
	public static string JN() => emd[962] ?? eme(962, 8825, 8);
	public static string Jn() => emd[963] ?? eme(963, 8833, 3);
	public static string JO() => emd[964] ?? eme(964, 8836, 4);
	public static string Jo() => emd[965] ?? eme(965, 8840, 11);
	public static string JP() => emd[966] ?? eme(966, 8851, 32);
	public static string Jp() => emd[967] ?? eme(967, 8883, 16);
	public static string JQ() => emd[968] ?? eme(968, 8899, 20);
	public static string Jq() => emd[969] ?? eme(969, 8919, 29);
	public static string JR() => emd[970] ?? eme(970, 8948, 18);
	public static string Jr() => emd[971] ?? eme(971, 8966, 11);
	public static string JS() => emd[972] ?? eme(972, 8977, 17);
	public static string Js() => emd[973] ?? eme(973, 8994, 11);
	public static string JT() => emd[974] ?? eme(974, 9005, 14);
	public static string Jt() => emd[975] ?? eme(975, 9019, 16);
	public static string JU() => emd[976] ?? eme(976, 9035, 11);
	public static string Ju() => emd[977] ?? eme(977, 9046, 12);
	public static string JV() => emd[978] ?? eme(978, 9058, 11);
	public static string Jv() => emd[979] ?? eme(979, 9069, 8);
	public static string JW() => emd[980] ?? eme(980, 9077, 18);
	public static string Jw() => emd[981] ?? eme(981, 9095, 14);
	public static string JX() => emd[982] ?? eme(982, 9109, 10);
	public static string Jx() => emd[983] ?? eme(983, 9119, 15);
	public static string JY() => emd[984] ?? eme(984, 9134, 11);
	public static string Jy() => emd[985] ?? eme(985, 9145, 7);
	public static string JZ() => emd[986] ?? eme(986, 9152, 9);
	public static string Jz() => emd[987] ?? eme(987, 9161, 11);
	public static string jA() => emd[988] ?? eme(988, 9172, 5);
	public static string ja() => emd[989] ?? eme(989, 9177, 10);
	public static string jB() => emd[990] ?? eme(990, 9187, 5);
	public static string jb() => emd[991] ?? eme(991, 9192, 5);
	public static string jC() => emd[992] ?? eme(992, 9197, 9);
	public static string jc() => emd[993] ?? eme(993, 9206, 5);
	public static string jD() => emd[994] ?? eme(994, 9211, 4);
	public static string jd() => emd[995] ?? eme(995, 9215, 11);
	public static string jE() => emd[996] ?? eme(996, 9226, 17);
	public static string je() => emd[997] ?? eme(997, 9243, 13);
	public static string jF() => emd[998] ?? eme(998, 9256, 14);
	public static string jf() => emd[999] ?? eme(999, 9270, 24);
	public static string jG() => emd[1000] ?? eme(1000, 9294, 19);
	public static string jg() => emd[1001] ?? eme(1001, 9313, 18);
	public static string jH() => emd[1002] ?? eme(1002, 9331, 16);
	public static string jh() => emd[1003] ?? eme(1003, 9347, 9);
	public static string jI() => emd[1004] ?? eme(1004, 9356, 21);
	public static string ji() => emd[1005] ?? eme(1005, 9377, 18);
	public static string jJ() => emd[1006] ?? eme(1006, 9395, 12);
	public static string jj() => emd[1007] ?? eme(1007, 9407, 15);
	public static string jK() => emd[1008] ?? eme(1008, 9422, 18);
	public static string jk() => emd[1009] ?? eme(1009, 9440, 16);
	public static string jL() => emd[1010] ?? eme(1010, 9456, 7);
	public static string jl() => emd[1011] ?? eme(1011, 9463, 4);
	public static string jM() => emd[1012] ?? eme(1012, 9467, 15);
	public static string jm() => emd[1013] ?? eme(1013, 9482, 16);
	public static string jN() => emd[1014] ?? eme(1014, 9498, 12);
	public static string jn() => emd[1015] ?? eme(1015, 9510, 9);
	public static string jO() => emd[1016] ?? eme(1016, 9519, 10);
	public static string jo() => emd[1017] ?? eme(1017, 9529, 5);
	public static string jP() => emd[1018] ?? eme(1018, 9534, 12);
	public static string jp() => emd[1019] ?? eme(1019, 9546, 23);
	public static string jQ() => emd[1020] ?? eme(1020, 9569, 16);
	public static string jq() => emd[1021] ?? eme(1021, 9585, 19);
	public static string jR() => emd[1022] ?? eme(1022, 9604, 29);
	public static string jr() => emd[1023] ?? eme(1023, 9633, 24);
	public static string jS() => emd[1024] ?? eme(1024, 9657, 8);
	public static string js() => emd[1025] ?? eme(1025, 9665, 20);
	public static string jT() => emd[1026] ?? eme(1026, 9685, 12);
	public static string jt() => emd[1027] ?? eme(1027, 9697, 14);
	public static string jU() => emd[1028] ?? eme(1028, 9711, 16);
	public static string ju() => emd[1029] ?? eme(1029, 9727, 18);
	public static string jV() => emd[1030] ?? eme(1030, 9745, 19);
	public static string jv() => emd[1031] ?? eme(1031, 9764, 32);
	public static string jW() => emd[1032] ?? eme(1032, 9796, 25);
	public static string jw() => emd[1033] ?? eme(1033, 9821, 10);
	public static string jX() => emd[1034] ?? eme(1034, 9831, 13);
	public static string jx() => emd[1035] ?? eme(1035, 9844, 12);
	public static string jY() => emd[1036] ?? eme(1036, 9856, 16);
	public static string jy() => emd[1037] ?? eme(1037, 9872, 30);
	public static string jZ() => emd[1038] ?? eme(1038, 9902, 21);
	public static string jz() => emd[1039] ?? eme(1039, 9923, 15);
	public static string KA() => emd[1040] ?? eme(1040, 9938, 31);
	public static string Ka() => emd[1041] ?? eme(1041, 9969, 19);
	public static string KB() => emd[1042] ?? eme(1042, 9988, 12);
	public static string Kb() => emd[1043] ?? eme(1043, 10000, 14);
	public static string KC() => emd[1044] ?? eme(1044, 10014, 11);
	public static string Kc() => emd[1045] ?? eme(1045, 10025, 9);
	public static string KD() => emd[1046] ?? eme(1046, 10034, 13);
	public static string Kd() => emd[1047] ?? eme(1047, 10047, 13);
	public static string KE() => emd[1048] ?? eme(1048, 10060, 11);
	public static string Ke() => emd[1049] ?? eme(1049, 10071, 20);
	public static string KF() => emd[1050] ?? eme(1050, 10091, 20);
	public static string Kf() => emd[1051] ?? eme(1051, 10111, 17);
	public static string KG() => emd[1052] ?? eme(1052, 10128, 29);
	public static string Kg() => emd[1053] ?? eme(1053, 10157, 19);
	public static string KH() => emd[1054] ?? eme(1054, 10176, 9);
	public static string Kh() => emd[1055] ?? eme(1055, 10185, 10);
	public static string KI() => emd[1056] ?? eme(1056, 10195, 5);
	public static string Ki() => emd[1057] ?? eme(1057, 10200, 8);
	public static string KJ() => emd[1058] ?? eme(1058, 10208, 19);
	public static string Kj() => emd[1059] ?? eme(1059, 10227, 12);
	public static string KK() => emd[1060] ?? eme(1060, 10239, 11);
	public static string Kk() => emd[1061] ?? eme(1061, 10250, 25);
	public static string KL() => emd[1062] ?? eme(1062, 10275, 15);
	public static string Kl() => emd[1063] ?? eme(1063, 10290, 17);
	public static string KM() => emd[1064] ?? eme(1064, 10307, 13);
	public static string Km() => emd[1065] ?? eme(1065, 10320, 16);
	public static string KN() => emd[1066] ?? eme(1066, 10336, 13);
	public static string Kn() => emd[1067] ?? eme(1067, 10349, 19);
	public static string KO() => emd[1068] ?? eme(1068, 10368, 14);
	public static string Ko() => emd[1069] ?? eme(1069, 10382, 9);
	public static string KP() => emd[1070] ?? eme(1070, 10391, 22);
	public static string Kp() => emd[1071] ?? eme(1071, 10413, 10);
	public static string KQ() => emd[1072] ?? eme(1072, 10423, 14);
	public static string Kq() => emd[1073] ?? eme(1073, 10437, 9);
	public static string KR() => emd[1074] ?? eme(1074, 10446, 9);
	public static string Kr() => emd[1075] ?? eme(1075, 10455, 13);
	public static string KS() => emd[1076] ?? eme(1076, 10468, 17);
	public static string Ks() => emd[1077] ?? eme(1077, 10485, 17);
	public static string KT() => emd[1078] ?? eme(1078, 10502, 8);
	public static string Kt() => emd[1079] ?? eme(1079, 10510, 11);
	public static string KU() => emd[1080] ?? eme(1080, 10521, 4);
	public static string Ku() => emd[1081] ?? eme(1081, 10525, 9);
	public static string KV() => emd[1082] ?? eme(1082, 10534, 26);
	public static string Kv() => emd[1083] ?? eme(1083, 10560, 10);
	public static string KW() => emd[1084] ?? eme(1084, 10570, 17);
	public static string Kw() => emd[1085] ?? eme(1085, 10587, 11);
	public static string KX() => emd[1086] ?? eme(1086, 10598, 18);
	public static string Kx() => emd[1087] ?? eme(1087, 10616, 15);
	public static string KY() => emd[1088] ?? eme(1088, 10631, 26);
	public static string Ky() => emd[1089] ?? eme(1089, 10657, 20);
	public static string KZ() => emd[1090] ?? eme(1090, 10677, 5);
	public static string Kz() => emd[1091] ?? eme(1091, 10682, 23);
	public static string kA() => emd[1092] ?? eme(1092, 10705, 14);
	public static string ka() => emd[1093] ?? eme(1093, 10719, 19);
	public static string kB() => emd[1094] ?? eme(1094, 10738, 9);
	public static string kb() => emd[1095] ?? eme(1095, 10747, 7);
	public static string kC() => emd[1096] ?? eme(1096, 10754, 5);
	public static string kc() => emd[1097] ?? eme(1097, 10759, 11);
	public static string kD() => emd[1098] ?? eme(1098, 10770, 11);
	public static string kd() => emd[1099] ?? eme(1099, 10781, 5);
	public static string kE() => emd[1100] ?? eme(1100, 10786, 10);
	public static string ke() => emd[1101] ?? eme(1101, 10796, 12);
	public static string kF() => emd[1102] ?? eme(1102, 10808, 9);
	public static string kf() => emd[1103] ?? eme(1103, 10817, 14);
	public static string kG() => emd[1104] ?? eme(1104, 10831, 18);
	public static string kg() => emd[1105] ?? eme(1105, 10849, 9);
	public static string kH() => emd[1106] ?? eme(1106, 10858, 11);
	public static string kh() => emd[1107] ?? eme(1107, 10869, 11);
	public static string kI() => emd[1108] ?? eme(1108, 10880, 6);
	public static string ki() => emd[1109] ?? eme(1109, 10886, 10);
	public static string kJ() => emd[1110] ?? eme(1110, 10896, 9);
	public static string kj() => emd[1111] ?? eme(1111, 10905, 5);
	public static string kK() => emd[1112] ?? eme(1112, 10910, 9);
	public static string kk() => emd[1113] ?? eme(1113, 10919, 17);
	public static string kL() => emd[1114] ?? eme(1114, 10936, 4);
	public static string kl() => emd[1115] ?? eme(1115, 10940, 12);
	public static string kM() => emd[1116] ?? eme(1116, 10952, 9);
	public static string km() => emd[1117] ?? eme(1117, 10961, 7);
	public static string kN() => emd[1118] ?? eme(1118, 10968, 10);
	public static string kn() => emd[1119] ?? eme(1119, 10978, 10);
	public static string kO() => emd[1120] ?? eme(1120, 10988, 5);
	public static string ko() => emd[1121] ?? eme(1121, 10993, 16);
	public static string kP() => emd[1122] ?? eme(1122, 11009, 5);
	public static string kp() => emd[1123] ?? eme(1123, 11014, 4);
	public static string kQ() => emd[1124] ?? eme(1124, 11018, 13);
	public static string kq() => emd[1125] ?? eme(1125, 11031, 11);
	public static string kR() => emd[1126] ?? eme(1126, 11042, 10);
	public static string kr() => emd[1127] ?? eme(1127, 11052, 12);
	public static string kS() => emd[1128] ?? eme(1128, 11064, 11);
	public static string ks() => emd[1129] ?? eme(1129, 11075, 7);
	public static string kT() => emd[1130] ?? eme(1130, 11082, 11);
	public static string kt() => emd[1131] ?? eme(1131, 11093, 7);
	public static string kU() => emd[1132] ?? eme(1132, 11100, 7);
	public static string ku() => emd[1133] ?? eme(1133, 11107, 14);
	public static string kV() => emd[1134] ?? eme(1134, 11121, 15);
	public static string kv() => emd[1135] ?? eme(1135, 11136, 12);
	public static string kW() => emd[1136] ?? eme(1136, 11148, 12);
	public static string kw() => emd[1137] ?? eme(1137, 11160, 4);
	public static string kX() => emd[1138] ?? eme(1138, 11164, 15);
	public static string kx() => emd[1139] ?? eme(1139, 11179, 4);
	public static string kY() => emd[1140] ?? eme(1140, 11183, 6);
	public static string ky() => emd[1141] ?? eme(1141, 11189, 9);
	public static string kZ() => emd[1142] ?? eme(1142, 11198, 7);
	public static string kz() => emd[1143] ?? eme(1143, 11205, 7);
	public static string LA() => emd[1144] ?? eme(1144, 11212, 9);
	public static string La() => emd[1145] ?? eme(1145, 11221, 8);
	public static string LB() => emd[1146] ?? eme(1146, 11229, 14);
	public static string Lb() => emd[1147] ?? eme(1147, 11243, 21);
	public static string LC() => emd[1148] ?? eme(1148, 11264, 11);
	public static string Lc() => emd[1149] ?? eme(1149, 11275, 8);
	public static string LD() => emd[1150] ?? eme(1150, 11283, 16);
	public static string Ld() => emd[1151] ?? eme(1151, 11299, 9);
	public static string LE() => emd[1152] ?? eme(1152, 11308, 7);
	public static string Le() => emd[1153] ?? eme(1153, 11315, 11);
	public static string LF() => emd[1154] ?? eme(1154, 11326, 8);
	public static string Lf() => emd[1155] ?? eme(1155, 11334, 8);
	public static string LG() => emd[1156] ?? eme(1156, 11342, 20);
	public static string Lg() => emd[1157] ?? eme(1157, 11362, 9);
	public static string LH() => emd[1158] ?? eme(1158, 11371, 10);
	public static string Lh() => emd[1159] ?? eme(1159, 11381, 21);
	public static string LI() => emd[1160] ?? eme(1160, 11402, 11);
	public static string Li() => emd[1161] ?? eme(1161, 11413, 9);
	public static string LJ() => emd[1162] ?? eme(1162, 11422, 23);
	public static string Lj() => emd[1163] ?? eme(1163, 11445, 10);
	public static string LK() => emd[1164] ?? eme(1164, 11455, 16);
	public static string Lk() => emd[1165] ?? eme(1165, 11471, 31);
	public static string LL() => emd[1166] ?? eme(1166, 11502, 18);
	public static string Ll() => emd[1167] ?? eme(1167, 11520, 13);
	public static string LM() => emd[1168] ?? eme(1168, 11533, 19);
	public static string Lm() => emd[1169] ?? eme(1169, 11552, 7);
	public static string LN() => emd[1170] ?? eme(1170, 11559, 13);
	public static string Ln() => emd[1171] ?? eme(1171, 11572, 32);
	public static string LO() => emd[1172] ?? eme(1172, 11604, 19);
	public static string Lo() => emd[1173] ?? eme(1173, 11623, 14);
	public static string LP() => emd[1174] ?? eme(1174, 11637, 17);
	public static string Lp() => emd[1175] ?? eme(1175, 11654, 15);
	public static string LQ() => emd[1176] ?? eme(1176, 11669, 14);
	public static string Lq() => emd[1177] ?? eme(1177, 11683, 18);
	public static string LR() => emd[1178] ?? eme(1178, 11701, 15);
	public static string Lr() => emd[1179] ?? eme(1179, 11716, 15);
	public static string LS() => emd[1180] ?? eme(1180, 11731, 11);
	public static string Ls() => emd[1181] ?? eme(1181, 11742, 5);
	public static string LT() => emd[1182] ?? eme(1182, 11747, 10);
	public static string Lt() => emd[1183] ?? eme(1183, 11757, 11);
	public static string LU() => emd[1184] ?? eme(1184, 11768, 6);
	public static string Lu() => emd[1185] ?? eme(1185, 11774, 13);
	public static string LV() => emd[1186] ?? eme(1186, 11787, 16);
	public static string Lv() => emd[1187] ?? eme(1187, 11803, 13);
	public static string LW() => emd[1188] ?? eme(1188, 11816, 11);
	public static string Lw() => emd[1189] ?? eme(1189, 11827, 14);
	public static string LX() => emd[1190] ?? eme(1190, 11841, 15);
	public static string Lx() => emd[1191] ?? eme(1191, 11856, 7);
	public static string LY() => emd[1192] ?? eme(1192, 11863, 5);
	public static string Ly() => emd[1193] ?? eme(1193, 11868, 4);
	public static string LZ() => emd[1194] ?? eme(1194, 11872, 9);
	public static string Lz() => emd[1195] ?? eme(1195, 11881, 10);
	public static string lA() => emd[1196] ?? eme(1196, 11891, 6);
	public static string la() => emd[1197] ?? eme(1197, 11897, 12);
	public static string lB() => emd[1198] ?? eme(1198, 11909, 16);
	public static string lb() => emd[1199] ?? eme(1199, 11925, 14);
	public static string lC() => emd[1200] ?? eme(1200, 11939, 10);
	public static string lc() => emd[1201] ?? eme(1201, 11949, 21);
	public static string lD() => emd[1202] ?? eme(1202, 11970, 12);
	public static string ld() => emd[1203] ?? eme(1203, 11982, 9);
	public static string lE() => emd[1204] ?? eme(1204, 11991, 12);
	public static string le() => emd[1205] ?? eme(1205, 12003, 10);
	public static string lF() => emd[1206] ?? eme(1206, 12013, 9);
	public static string lf() => emd[1207] ?? eme(1207, 12022, 10);
	public static string lG() => emd[1208] ?? eme(1208, 12032, 10);
	public static string lg() => emd[1209] ?? eme(1209, 12042, 10);
	public static string lH() => emd[1210] ?? eme(1210, 12052, 14);
	public static string lh() => emd[1211] ?? eme(1211, 12066, 11);
	public static string lI() => emd[1212] ?? eme(1212, 12077, 17);
	public static string li() => emd[1213] ?? eme(1213, 12094, 44);
	public static string lJ() => emd[1214] ?? eme(1214, 12138, 42);
	public static string lj() => emd[1215] ?? eme(1215, 12180, 11);
	public static string lK() => emd[1216] ?? eme(1216, 12191, 23);
	public static string lk() => emd[1217] ?? eme(1217, 12214, 11);
	public static string lL() => emd[1218] ?? eme(1218, 12225, 13);
	public static string ll() => emd[1219] ?? eme(1219, 12238, 20);
	public static string lM() => emd[1220] ?? eme(1220, 12258, 9);
	public static string lm() => emd[1221] ?? eme(1221, 12267, 14);
	public static string lN() => emd[1222] ?? eme(1222, 12281, 22);
	public static string ln() => emd[1223] ?? eme(1223, 12303, 16);
	public static string lO() => emd[1224] ?? eme(1224, 12319, 12);
	public static string lo() => emd[1225] ?? eme(1225, 12331, 14);
	public static string lP() => emd[1226] ?? eme(1226, 12345, 14);
	public static string lp() => emd[1227] ?? eme(1227, 12359, 9);
	public static string lQ() => emd[1228] ?? eme(1228, 12368, 14);
	public static string lq() => emd[1229] ?? eme(1229, 12382, 11);
	public static string lR() => emd[1230] ?? eme(1230, 12393, 16);
	public static string lr() => emd[1231] ?? eme(1231, 12409, 12);
	public static string lS() => emd[1232] ?? eme(1232, 12421, 15);
	public static string ls() => emd[1233] ?? eme(1233, 12436, 11);
	public static string lT() => emd[1234] ?? eme(1234, 12447, 5);
	public static string lt() => emd[1235] ?? eme(1235, 12452, 15);
	public static string lU() => emd[1236] ?? eme(1236, 12467, 13);
	public static string lu() => emd[1237] ?? eme(1237, 12480, 9);
	public static string lV() => emd[1238] ?? eme(1238, 12489, 14);
	public static string lv() => emd[1239] ?? eme(1239, 12503, 13);
	public static string lW() => emd[1240] ?? eme(1240, 12516, 8);
	public static string lw() => emd[1241] ?? eme(1241, 12524, 15);
	public static string lX() => emd[1242] ?? eme(1242, 12539, 24);
	public static string lx() => emd[1243] ?? eme(1243, 12563, 16);
	public static string lY() => emd[1244] ?? eme(1244, 12579, 15);
	public static string ly() => emd[1245] ?? eme(1245, 12594, 5);
	public static string lZ() => emd[1246] ?? eme(1246, 12599, 6);
	public static string lz() => emd[1247] ?? eme(1247, 12605, 21);
	public static string MA() => emd[1248] ?? eme(1248, 12626, 58);
	public static string Ma() => emd[1249] ?? eme(1249, 12684, 35);
	public static string MB() => emd[1250] ?? eme(1250, 12719, 12);
	public static string Mb() => emd[1251] ?? eme(1251, 12731, 14);
	public static string MC() => emd[1252] ?? eme(1252, 12745, 12);
	public static string Mc() => emd[1253] ?? eme(1253, 12757, 13);
	public static string MD() => emd[1254] ?? eme(1254, 12770, 22);
	public static string Md() => emd[1255] ?? eme(1255, 12792, 15);
	public static string ME() => emd[1256] ?? eme(1256, 12807, 10);
	public static string Me() => emd[1257] ?? eme(1257, 12817, 15);
	public static string MF() => emd[1258] ?? eme(1258, 12832, 11);
	public static string Mf() => emd[1259] ?? eme(1259, 12843, 10);
	public static string MG() => emd[1260] ?? eme(1260, 12853, 31);
	public static string Mg() => emd[1261] ?? eme(1261, 12884, 12);
	public static string MH() => emd[1262] ?? eme(1262, 12896, 10);
	public static string Mh() => emd[1263] ?? eme(1263, 12906, 10);
	public static string MI() => emd[1264] ?? eme(1264, 12916, 11);
	public static string Mi() => emd[1265] ?? eme(1265, 12927, 13);
	public static string MJ() => emd[1266] ?? eme(1266, 12940, 17);
	public static string Mj() => emd[1267] ?? eme(1267, 12957, 14);
	public static string MK() => emd[1268] ?? eme(1268, 12971, 9);
	public static string Mk() => emd[1269] ?? eme(1269, 12980, 10);
	public static string ML() => emd[1270] ?? eme(1270, 12990, 10);
	public static string Ml() => emd[1271] ?? eme(1271, 13000, 10);
	public static string MM() => emd[1272] ?? eme(1272, 13010, 4);
	public static string Mm() => emd[1273] ?? eme(1273, 13014, 6);
	public static string MN() => emd[1274] ?? eme(1274, 13020, 11);
	public static string Mn() => emd[1275] ?? eme(1275, 13031, 10);
	public static string MO() => emd[1276] ?? eme(1276, 13041, 12);
	public static string Mo() => emd[1277] ?? eme(1277, 13053, 12);
	public static string MP() => emd[1278] ?? eme(1278, 13065, 7);
	public static string Mp() => emd[1279] ?? eme(1279, 13072, 15);
	public static string MQ() => emd[1280] ?? eme(1280, 13087, 8);
	public static string Mq() => emd[1281] ?? eme(1281, 13095, 18);
	public static string MR() => emd[1282] ?? eme(1282, 13113, 40);
	public static string Mr() => emd[1283] ?? eme(1283, 13153, 43);
	public static string MS() => emd[1284] ?? eme(1284, 13196, 16);
	public static string Ms() => emd[1285] ?? eme(1285, 13212, 12);
	public static string MT() => emd[1286] ?? eme(1286, 13224, 12);
	public static string Mt() => emd[1287] ?? eme(1287, 13236, 9);
	public static string MU() => emd[1288] ?? eme(1288, 13245, 9);
	public static string Mu() => emd[1289] ?? eme(1289, 13254, 5);
	public static string MV() => emd[1290] ?? eme(1290, 13259, 9);
	public static string Mv() => emd[1291] ?? eme(1291, 13268, 18);
	public static string MW() => emd[1292] ?? eme(1292, 13286, 10);
	public static string Mw() => emd[1293] ?? eme(1293, 13296, 12);
	public static string MX() => emd[1294] ?? eme(1294, 13308, 6);
	public static string Mx() => emd[1295] ?? eme(1295, 13314, 12);
	public static string MY() => emd[1296] ?? eme(1296, 13326, 16);
	public static string My() => emd[1297] ?? eme(1297, 13342, 13);
	public static string MZ() => emd[1298] ?? eme(1298, 13355, 10);
	public static string Mz() => emd[1299] ?? eme(1299, 13365, 15);
	public static string mA() => emd[1300] ?? eme(1300, 13380, 11);
	public static string ma() => emd[1301] ?? eme(1301, 13391, 13);
	public static string mB() => emd[1302] ?? eme(1302, 13404, 23);
	public static string mb() => emd[1303] ?? eme(1303, 13427, 14);
	public static string mC() => emd[1304] ?? eme(1304, 13441, 10);
	public static string mc() => emd[1305] ?? eme(1305, 13451, 11);
	public static string mD() => emd[1306] ?? eme(1306, 13462, 11);
	public static string md() => emd[1307] ?? eme(1307, 13473, 7);
	public static string mE() => emd[1308] ?? eme(1308, 13480, 18);
	public static string me() => emd[1309] ?? eme(1309, 13498, 8);
	public static string mF() => emd[1310] ?? eme(1310, 13506, 10);
	public static string mf() => emd[1311] ?? eme(1311, 13516, 17);
	public static string mG() => emd[1312] ?? eme(1312, 13533, 11);
	public static string mg() => emd[1313] ?? eme(1313, 13544, 8);
	public static string mH() => emd[1314] ?? eme(1314, 13552, 22);
	public static string mh() => emd[1315] ?? eme(1315, 13574, 9);
	public static string mI() => emd[1316] ?? eme(1316, 13583, 13);
	public static string mi() => emd[1317] ?? eme(1317, 13596, 11);
	public static string mJ() => emd[1318] ?? eme(1318, 13607, 6);
	public static string mj() => emd[1319] ?? eme(1319, 13613, 10);
	public static string mK() => emd[1320] ?? eme(1320, 13623, 7);
	public static string mk() => emd[1321] ?? eme(1321, 13630, 8);
	public static string mL() => emd[1322] ?? eme(1322, 13638, 15);
	public static string ml() => emd[1323] ?? eme(1323, 13653, 9);
	public static string mM() => emd[1324] ?? eme(1324, 13662, 16);
	public static string mm() => emd[1325] ?? eme(1325, 13678, 20);
	public static string mN() => emd[1326] ?? eme(1326, 13698, 20);
	public static string mn() => emd[1327] ?? eme(1327, 13718, 10);
	public static string mO() => emd[1328] ?? eme(1328, 13728, 10);
	public static string mo() => emd[1329] ?? eme(1329, 13738, 6);
	public static string mP() => emd[1330] ?? eme(1330, 13744, 11);
	public static string mp() => emd[1331] ?? eme(1331, 13755, 11);
	public static string mQ() => emd[1332] ?? eme(1332, 13766, 9);
	public static string mq() => emd[1333] ?? eme(1333, 13775, 14);
	public static string mR() => emd[1334] ?? eme(1334, 13789, 9);
	public static string mr() => emd[1335] ?? eme(1335, 13798, 14);
	public static string mS() => emd[1336] ?? eme(1336, 13812, 12);
	public static string ms() => emd[1337] ?? eme(1337, 13824, 15);
	public static string mT() => emd[1338] ?? eme(1338, 13839, 18);
	public static string mt() => emd[1339] ?? eme(1339, 13857, 10);
	public static string mU() => emd[1340] ?? eme(1340, 13867, 14);
	public static string mu() => emd[1341] ?? eme(1341, 13881, 4);
	public static string mV() => emd[1342] ?? eme(1342, 13885, 18);
	public static string mv() => emd[1343] ?? eme(1343, 13903, 13);
	public static string mW() => emd[1344] ?? eme(1344, 13916, 17);
	public static string mw() => emd[1345] ?? eme(1345, 13933, 8);
	public static string mX() => emd[1346] ?? eme(1346, 13941, 17);
	public static string mx() => emd[1347] ?? eme(1347, 13958, 16);
	public static string mY() => emd[1348] ?? eme(1348, 13974, 9);
	public static string my() => emd[1349] ?? eme(1349, 13983, 15);
	public static string mZ() => emd[1350] ?? eme(1350, 13998, 10);
	public static string mz() => emd[1351] ?? eme(1351, 14008, 15);
	public static string NA() => emd[1352] ?? eme(1352, 14023, 12);
	public static string Na() => emd[1353] ?? eme(1353, 14035, 14);
	public static string NB() => emd[1354] ?? eme(1354, 14049, 16);
	public static string Nb() => emd[1355] ?? eme(1355, 14065, 11);
	public static string NC() => emd[1356] ?? eme(1356, 14076, 16);
	public static string Nc() => emd[1357] ?? eme(1357, 14092, 12);
	public static string ND() => emd[1358] ?? eme(1358, 14104, 5);
	public static string Nd() => emd[1359] ?? eme(1359, 14109, 6);
	public static string NE() => emd[1360] ?? eme(1360, 14115, 11);
	public static string Ne() => emd[1361] ?? eme(1361, 14126, 21);
	public static string NF() => emd[1362] ?? eme(1362, 14147, 10);
	public static string Nf() => emd[1363] ?? eme(1363, 14157, 13);
	public static string NG() => emd[1364] ?? eme(1364, 14170, 15);
	public static string Ng() => emd[1365] ?? eme(1365, 14185, 8);
	public static string NH() => emd[1366] ?? eme(1366, 14193, 8);
	public static string Nh() => emd[1367] ?? eme(1367, 14201, 12);
	public static string NI() => emd[1368] ?? eme(1368, 14213, 10);
	public static string Ni() => emd[1369] ?? eme(1369, 14223, 13);
	public static string NJ() => emd[1370] ?? eme(1370, 14236, 15);
	public static string Nj() => emd[1371] ?? eme(1371, 14251, 13);
	public static string NK() => emd[1372] ?? eme(1372, 14264, 9);
	public static string Nk() => emd[1373] ?? eme(1373, 14273, 16);
	public static string NL() => emd[1374] ?? eme(1374, 14289, 3);
	public static string Nl() => emd[1375] ?? eme(1375, 14292, 10);
	public static string NM() => emd[1376] ?? eme(1376, 14302, 3);
	public static string Nm() => emd[1377] ?? eme(1377, 14305, 4);
	public static string NN() => emd[1378] ?? eme(1378, 14309, 16);
	public static string Nn() => emd[1379] ?? eme(1379, 14325, 18);
	public static string NO() => emd[1380] ?? eme(1380, 14343, 11);
	public static string No() => emd[1381] ?? eme(1381, 14354, 16);
	public static string NP() => emd[1382] ?? eme(1382, 14370, 19);
	public static string Np() => emd[1383] ?? eme(1383, 14389, 11);
	public static string NQ() => emd[1384] ?? eme(1384, 14400, 15);
	public static string Nq() => emd[1385] ?? eme(1385, 14415, 12);
	public static string NR() => emd[1386] ?? eme(1386, 14427, 9);
	public static string Nr() => emd[1387] ?? eme(1387, 14436, 13);
	public static string NS() => emd[1388] ?? eme(1388, 14449, 10);
	public static string Ns() => emd[1389] ?? eme(1389, 14459, 7);
	public static string NT() => emd[1390] ?? eme(1390, 14466, 12);
	public static string Nt() => emd[1391] ?? eme(1391, 14478, 12);
	public static string NU() => emd[1392] ?? eme(1392, 14490, 7);
	public static string Nu() => emd[1393] ?? eme(1393, 14497, 15);
	public static string NV() => emd[1394] ?? eme(1394, 14512, 19);
	public static string Nv() => emd[1395] ?? eme(1395, 14531, 14);
	public static string NW() => emd[1396] ?? eme(1396, 14545, 13);
	public static string Nw() => emd[1397] ?? eme(1397, 14558, 31);
	public static string NX() => emd[1398] ?? eme(1398, 14589, 31);
	public static string Nx() => emd[1399] ?? eme(1399, 14620, 20);
	public static string NY() => emd[1400] ?? eme(1400, 14640, 31);
	public static string Ny() => emd[1401] ?? eme(1401, 14671, 31);
	public static string NZ() => emd[1402] ?? eme(1402, 14702, 24);
	public static string Nz() => emd[1403] ?? eme(1403, 14726, 53);
	public static string nA() => emd[1404] ?? eme(1404, 14779, 43);
	public static string na() => emd[1405] ?? eme(1405, 14822, 17);
	public static string nB() => emd[1406] ?? eme(1406, 14839, 66);
	public static string nb() => emd[1407] ?? eme(1407, 14905, 58);
	public static string nC() => emd[1408] ?? eme(1408, 14963, 19);
	public static string nc() => emd[1409] ?? eme(1409, 14982, 22);
	public static string nD() => emd[1410] ?? eme(1410, 15004, 15);
	public static string nd() => emd[1411] ?? eme(1411, 15019, 16);
	public static string nE() => emd[1412] ?? eme(1412, 15035, 25);
	public static string ne() => emd[1413] ?? eme(1413, 15060, 19);
	public static string nF() => emd[1414] ?? eme(1414, 15079, 18);
	public static string nf() => emd[1415] ?? eme(1415, 15097, 42);
	public static string nG() => emd[1416] ?? eme(1416, 15139, 27);
	public static string ng() => emd[1417] ?? eme(1417, 15166, 18);
	public static string nH() => emd[1418] ?? eme(1418, 15184, 45);
	public static string nh() => emd[1419] ?? eme(1419, 15229, 27);
	public static string nI() => emd[1420] ?? eme(1420, 15256, 16);
	public static string ni() => emd[1421] ?? eme(1421, 15272, 26);
	public static string nJ() => emd[1422] ?? eme(1422, 15298, 30);
	public static string nj() => emd[1423] ?? eme(1423, 15328, 15);
	public static string nK() => emd[1424] ?? eme(1424, 15343, 30);
	public static string nk() => emd[1425] ?? eme(1425, 15373, 18);
	public static string nL() => emd[1426] ?? eme(1426, 15391, 13);
	public static string nl() => emd[1427] ?? eme(1427, 15404, 30);
	public static string nM() => emd[1428] ?? eme(1428, 15434, 17);
	public static string nm() => emd[1429] ?? eme(1429, 15451, 11);
	public static string nN() => emd[1430] ?? eme(1430, 15462, 6);
	public static string nn() => emd[1431] ?? eme(1431, 15468, 5);
	public static string nO() => emd[1432] ?? eme(1432, 15473, 8);
	public static string no() => emd[1433] ?? eme(1433, 15481, 10);
	public static string nP() => emd[1434] ?? eme(1434, 15491, 2);
	public static string np() => emd[1435] ?? eme(1435, 15493, 11);
	public static string nQ() => emd[1436] ?? eme(1436, 15504, 10);
	public static string nq() => emd[1437] ?? eme(1437, 15514, 5);
	public static string nR() => emd[1438] ?? eme(1438, 15519, 9);
	public static string nr() => emd[1439] ?? eme(1439, 15528, 3);
	public static string nS() => emd[1440] ?? eme(1440, 15531, 3);
	public static string ns() => emd[1441] ?? eme(1441, 15534, 8);
	public static string nT() => emd[1442] ?? eme(1442, 15542, 6);
	public static string nt() => emd[1443] ?? eme(1443, 15548, 2);
	public static string nU() => emd[1444] ?? eme(1444, 15550, 12);
	public static string nu() => emd[1445] ?? eme(1445, 15562, 11);
	public static string nV() => emd[1446] ?? eme(1446, 15573, 7);
	public static string nv() => emd[1447] ?? eme(1447, 15580, 9);
	public static string nW() => emd[1448] ?? eme(1448, 15589, 11);
	public static string nw() => emd[1449] ?? eme(1449, 15600, 11);
	public static string nX() => emd[1450] ?? eme(1450, 15611, 10);
	public static string nx() => emd[1451] ?? eme(1451, 15621, 5);
	public static string nY() => emd[1452] ?? eme(1452, 15626, 5);
	public static string ny() => emd[1453] ?? eme(1453, 15631, 12);
	public static string nZ() => emd[1454] ?? eme(1454, 15643, 11);
	public static string nz() => emd[1455] ?? eme(1455, 15654, 7);
	public static string OA() => emd[1456] ?? eme(1456, 15661, 12);
	public static string Oa() => emd[1457] ?? eme(1457, 15673, 16);
	public static string OB() => emd[1458] ?? eme(1458, 15689, 9);
	public static string Ob() => emd[1459] ?? eme(1459, 15698, 10);
	public static string OC() => emd[1460] ?? eme(1460, 15708, 14);
	public static string Oc() => emd[1461] ?? eme(1461, 15722, 11);
	public static string OD() => emd[1462] ?? eme(1462, 15733, 11);
	public static string Od() => emd[1463] ?? eme(1463, 15744, 13);
	public static string OE() => emd[1464] ?? eme(1464, 15757, 12);
	public static string Oe() => emd[1465] ?? eme(1465, 15769, 11);
	public static string OF() => emd[1466] ?? eme(1466, 15780, 13);
	public static string Of() => emd[1467] ?? eme(1467, 15793, 12);
	public static string OG() => emd[1468] ?? eme(1468, 15805, 18);
	public static string Og() => emd[1469] ?? eme(1469, 15823, 16);
	public static string OH() => emd[1470] ?? eme(1470, 15839, 14);
	public static string Oh() => emd[1471] ?? eme(1471, 15853, 11);
	public static string OI() => emd[1472] ?? eme(1472, 15864, 36);
	public static string Oi() => emd[1473] ?? eme(1473, 15900, 36);
	public static string OJ() => emd[1474] ?? eme(1474, 15936, 12);
	public static string Oj() => emd[1475] ?? eme(1475, 15948, 29);
	public static string OK() => emd[1476] ?? eme(1476, 15977, 26);
	public static string oP() => emd[1538] ?? eme(1538, 16003, 1);
	public static string PV() => emd[1602] ?? eme(1602, 16004, 8);
	public static string PW() => emd[1604] ?? eme(1604, 16012, 8);
	public static string Pw() => emd[1605] ?? eme(1605, 16020, 26);
	public static string pg() => emd[1625] ?? eme(1625, 16046, 7);
	public static string ps() => emd[1649] ?? eme(1649, 16053, 1);
	public static string Qz() => emd[1715] ?? eme(1715, 16054, 5);
	public static string qA() => emd[1716] ?? eme(1716, 16059, 12);
	public static string RT() => emd[1806] ?? eme(1806, 16071, 8);
	public static string Rt() => emd[1807] ?? eme(1807, 16079, 17);
	public static string RU() => emd[1808] ?? eme(1808, 16096, 60);
	public static string Ru() => emd[1809] ?? eme(1809, 16156, 17);
	public static string RV() => emd[1810] ?? eme(1810, 16173, 20);
	public static string Rv() => emd[1811] ?? eme(1811, 16193, 4);
	public static string RW() => emd[1812] ?? eme(1812, 16197, 5);
	public static string Rw() => emd[1813] ?? eme(1813, 16202, 2);
	public static string RX() => emd[1814] ?? eme(1814, 16204, 7);
	public static string Rx() => emd[1815] ?? eme(1815, 16211, 7);
	public static string RY() => emd[1816] ?? eme(1816, 16218, 7);
	public static string Ry() => emd[1817] ?? eme(1817, 16225, 7);
	public static string rH() => emd[1834] ?? eme(1834, 16232, 7);
	public static string sx() => emd[1971] ?? eme(1971, 16239, 11);
	public static string TK() => emd[1996] ?? eme(1996, 16250, 13);
	public static string tl() => emd[2051] ?? eme(2051, 16263, 3);
	public static string tM() => emd[2052] ?? eme(2052, 16266, 23);
	public static string tm() => emd[2053] ?? eme(2053, 16289, 15);
	public static string tN() => emd[2054] ?? eme(2054, 16304, 14);
	public static string tn() => emd[2055] ?? eme(2055, 16318, 9);
	public static string tO() => emd[2056] ?? eme(2056, 16327, 5);
	public static string to() => emd[2057] ?? eme(2057, 16332, 3);
	public static string tQ() => emd[2060] ?? eme(2060, 16335, 13);
	public static string tq() => emd[2061] ?? eme(2061, 16348, 9);
	public static string uy() => emd[2181] ?? eme(2181, 16357, 16);
	public static string VA() => emd[2184] ?? eme(2184, 16373, 6);
	public static string VK() => emd[2204] ?? eme(2204, 16379, 15);
	public static string Vk() => emd[2205] ?? eme(2205, 16394, 4);
	public static string Vm() => emd[2209] ?? eme(2209, 16398, 5);
	public static string wt() => emd[2379] ?? eme(2379, 16403, 4);
	public static string aaO() => emd[2784] ?? eme(2784, 16407, 4);
	public static string abZ() => emd[2910] ?? eme(2910, 16411, 9);
	public static string aCF() => emd[2922] ?? eme(2922, 16420, 9);
	public static string aCy() => emd[2961] ?? eme(2961, 16429, 4);
	public static string aDd() => emd[3023] ?? eme(3023, 16433, 5);
	public static string adL() => emd[3090] ?? eme(3090, 16438, 4);
	public static string adN() => emd[3094] ?? eme(3094, 16442, 3);
	public static string aef() => emd[3183] ?? eme(3183, 16445, 3);
	public static string akU() => emd[3836] ?? eme(3836, 16448, 8);
	public static string akX() => emd[3842] ?? eme(3842, 16456, 4);
	public static string alP() => emd[3930] ?? eme(3930, 16460, 3);
	public static string alp() => emd[3931] ?? eme(3931, 16463, 16);
	public static string alQ() => emd[3932] ?? eme(3932, 16479, 9);
	public static string alq() => emd[3933] ?? eme(3933, 16488, 3);
	public static string alR() => emd[3934] ?? eme(3934, 16491, 22);
	public static string alr() => emd[3935] ?? eme(3935, 16513, 12);
	public static string amN() => emd[4030] ?? eme(4030, 16525, 3);
	public static string anw() => emd[4153] ?? eme(4153, 16528, 15);
	public static string anX() => emd[4154] ?? eme(4154, 16543, 14);
	public static string aOk() => emd[4181] ?? eme(4181, 16557, 5);
	public static string aOL() => emd[4182] ?? eme(4182, 16562, 5);
	public static string aOl() => emd[4183] ?? eme(4183, 16567, 4);
	public static string aOM() => emd[4184] ?? eme(4184, 16571, 5);
	public static string aOm() => emd[4185] ?? eme(4185, 16576, 12);
	public static string aON() => emd[4186] ?? eme(4186, 16588, 5);
	public static string aol() => emd[4235] ?? eme(4235, 16593, 15);
	public static string aoN() => emd[4238] ?? eme(4238, 16608, 14);
	public static string aon() => emd[4239] ?? eme(4239, 16622, 11);
	public static string aPB() => emd[4266] ?? eme(4266, 16633, 4);
	public static string aPG() => emd[4276] ?? eme(4276, 16637, 4);
	public static string apD() => emd[4322] ?? eme(4322, 16641, 2);
	public static string apd() => emd[4323] ?? eme(4323, 16643, 27);
	public static string apE() => emd[4324] ?? eme(4324, 16670, 19);
	public static string ape() => emd[4325] ?? eme(4325, 16689, 24);
	public static string apF() => emd[4326] ?? eme(4326, 16713, 17);
	public static string apf() => emd[4327] ?? eme(4327, 16730, 4);
	public static string apG() => emd[4328] ?? eme(4328, 16734, 4);
	public static string apg() => emd[4329] ?? eme(4329, 16738, 5);
	public static string apH() => emd[4330] ?? eme(4330, 16743, 21);
	public static string aph() => emd[4331] ?? eme(4331, 16764, 23);
	public static string apI() => emd[4332] ?? eme(4332, 16787, 5);
	public static string api() => emd[4333] ?? eme(4333, 16792, 25);
	public static string apJ() => emd[4334] ?? eme(4334, 16817, 23);
	public static string apj() => emd[4335] ?? eme(4335, 16840, 13);
	public static string apK() => emd[4336] ?? eme(4336, 16853, 7);
	public static string apk() => emd[4337] ?? eme(4337, 16860, 16);
	public static string apL() => emd[4338] ?? eme(4338, 16876, 9);
	public static string apl() => emd[4339] ?? eme(4339, 16885, 5);
	public static string apM() => emd[4340] ?? eme(4340, 16890, 15);
	public static string apm() => emd[4341] ?? eme(4341, 16905, 12);
	public static string apN() => emd[4342] ?? eme(4342, 16917, 7);
	public static string apn() => emd[4343] ?? eme(4343, 16924, 10);
	public static string apO() => emd[4344] ?? eme(4344, 16934, 11);
	public static string apo() => emd[4345] ?? eme(4345, 16945, 10);
	public static string apP() => emd[4346] ?? eme(4346, 16955, 31);
	public static string app() => emd[4347] ?? eme(4347, 16986, 28);
	public static string apQ() => emd[4348] ?? eme(4348, 17014, 11);
	public static string apq() => emd[4349] ?? eme(4349, 17025, 10);
	public static string apR() => emd[4350] ?? eme(4350, 17035, 16);
	public static string apr() => emd[4351] ?? eme(4351, 17051, 9);
	public static string apS() => emd[4352] ?? eme(4352, 17060, 14);
	public static string aps() => emd[4353] ?? eme(4353, 17074, 9);
	public static string apT() => emd[4354] ?? eme(4354, 17083, 19);
	public static string apt() => emd[4355] ?? eme(4355, 17102, 12);
	public static string apU() => emd[4356] ?? eme(4356, 17114, 11);
	public static string apu() => emd[4357] ?? eme(4357, 17125, 9);
	public static string apV() => emd[4358] ?? eme(4358, 17134, 6);
	public static string apv() => emd[4359] ?? eme(4359, 17140, 3);
	public static string apW() => emd[4360] ?? eme(4360, 17143, 5);
	public static string apw() => emd[4361] ?? eme(4361, 17148, 10);
	public static string apX() => emd[4362] ?? eme(4362, 17158, 5);
	public static string apx() => emd[4363] ?? eme(4363, 17163, 27);
	public static string apY() => emd[4364] ?? eme(4364, 17190, 19);
	public static string apy() => emd[4365] ?? eme(4365, 17209, 11);
	public static string apZ() => emd[4366] ?? eme(4366, 17220, 9);
	public static string apz() => emd[4367] ?? eme(4367, 17229, 12);
	public static string aQA() => emd[4368] ?? eme(4368, 17241, 12);
	public static string aQa() => emd[4369] ?? eme(4369, 17253, 19);
	public static string aQB() => emd[4370] ?? eme(4370, 17272, 19);
	public static string aQb() => emd[4371] ?? eme(4371, 17291, 7);
	public static string aQC() => emd[4372] ?? eme(4372, 17298, 17);
	public static string aQc() => emd[4373] ?? eme(4373, 17315, 22);
	public static string aQD() => emd[4374] ?? eme(4374, 17337, 16);
	public static string aQd() => emd[4375] ?? eme(4375, 17353, 14);
	public static string aQE() => emd[4376] ?? eme(4376, 17367, 22);
	public static string aQe() => emd[4377] ?? eme(4377, 17389, 12);
	public static string aQF() => emd[4378] ?? eme(4378, 17401, 11);
	public static string aQf() => emd[4379] ?? eme(4379, 17412, 9);
	public static string aQG() => emd[4380] ?? eme(4380, 17421, 10);
	public static string aQg() => emd[4381] ?? eme(4381, 17431, 9);
	public static string aQH() => emd[4382] ?? eme(4382, 17440, 10);
	public static string aQh() => emd[4383] ?? eme(4383, 17450, 10);
	public static string aQI() => emd[4384] ?? eme(4384, 17460, 12);
	public static string aQi() => emd[4385] ?? eme(4385, 17472, 11);
	public static string aQJ() => emd[4386] ?? eme(4386, 17483, 20);
	public static string aQj() => emd[4387] ?? eme(4387, 17503, 13);
	public static string aQK() => emd[4388] ?? eme(4388, 17516, 22);
	public static string aQk() => emd[4389] ?? eme(4389, 17538, 16);
	public static string aQL() => emd[4390] ?? eme(4390, 17554, 16);
	public static string aQl() => emd[4391] ?? eme(4391, 17570, 55);
	public static string aQM() => emd[4392] ?? eme(4392, 17625, 11);
	public static string aQm() => emd[4393] ?? eme(4393, 17636, 17);
	public static string aQN() => emd[4394] ?? eme(4394, 17653, 8);
	public static string aQn() => emd[4395] ?? eme(4395, 17661, 22);
	public static string aRj() => emd[4491] ?? eme(4491, 17683, 11);

	private static readonly (int, string)[] emt =
	{
		(928, "Zalroren"), // g
		(1110, "TotalQuantity"), // m
		(1123, "Supervisor"), // N
		(1209, "Title"), // O
		(1214, "WorkType"), // o
		(1756, "ParentTask"), // v
		(3203, ")"), // aU
		(4009, ""), // BG
		(4809, "Zalroren.pnp/PLNT-container/AES-256-GCM/key#02"), // Br
		(5098, "en"), // Bv
		(5105, "system"), // Bw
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
		(5797, "Số ngày"), // bX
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
		(6265, " - "), // Cn
		(7987, "yyyyMMdd_HHmmss"), // Dh
		(8014, "photos"), // DJ
		(8377, " ("), // db
		(8379, "Kết cấu"), // dC
		(8452, "Kiến trúc"), // Fu
		(8464, "MenuFile"), // it
		(8472, "Tệp"), // iU
		(8477, "File"), // iu
		(8481, "MenuNew"), // iV
		(8488, "Mới"), // iv
		(8493, "New"), // iW
		(8496, "MenuOpen"), // iw
		(8504, "Mở..."), // iX
		(8511, "Open..."), // ix
		(8518, "MenuSave"), // iY
		(8526, "Lưu"), // iy
		(8530, "Save"), // iZ
		(8534, "MenuSaveAs"), // iz
		(8544, "Lưu thành..."), // JA
		(8558, "Save As..."), // Ja
		(8568, "MenuRecentFiles"), // JB
		(8583, "Tệp gần đây"), // Jb
		(8600, "Recent Files"), // JC
		(8612, "MenuExportPdf"), // Jc
		(8625, "Xuất báo cáo PDF..."), // JD
		(8648, "Export PDF Report..."), // Jd
		(8668, "MenuExportExcel"), // JE
		(8683, "Xuất Excel..."), // Je
		(8698, "Export to Excel..."), // JF
		(8716, "MenuPrint"), // Jf
		(8725, "In..."), // JG
		(8730, "Print..."), // Jg
		(8738, "MenuExit"), // JH
		(8746, "Thoát"), // Jh
		(8752, "Exit"), // JI
		(8756, "MenuEdit"), // Ji
		(8764, "Chỉnh sửa"), // JJ
		(8777, "Edit"), // Jj
		(8781, "MenuUndo"), // JK
		(8789, "Hoàn tác"), // Jk
		(8799, "Undo"), // JL
		(8803, "MenuRedo"), // Jl
		(8811, "Làm lại"), // JM
		(8821, "Redo"), // Jm
		(8825, "MenuView"), // JN
		(8833, "Xem"), // Jn
		(8836, "View"), // JO
		(8840, "MenuHeatmap"), // Jo
		(8851, "Bản đồ nhiệt tiến độ"), // JP
		(8883, "Progress Heatmap"), // Jp
		(8899, "MenuHideTaskCallouts"), // JQ
		(8919, "Ẩn chú thích công việc"), // Jq
		(8948, "Hide Task Callouts"), // JR
		(8966, "MenuFitView"), // Jr
		(8977, "Vừa khung nhìn"), // JS
		(8994, "Fit to View"), // Js
		(9005, "MenuFullScreen"), // JT
		(9019, "Toàn màn hình"), // Jt
		(9035, "Full Screen"), // JU
		(9046, "MenuLanguage"), // Ju
		(9058, "Ngôn ngữ"), // JV
		(9069, "Language"), // Jv
		(9077, "LanguageVietnamese"), // JW
		(9095, "Tiếng Việt"), // Jw
		(9109, "Vietnamese"), // JX
		(9119, "LanguageEnglish"), // Jx
		(9134, "Tiếng Anh"), // JY
		(9145, "English"), // Jy
		(9152, "MenuTheme"), // JZ
		(9161, "Giao diện"), // Jz
		(9172, "Theme"), // jA
		(9177, "ThemeLight"), // ja
		(9187, "Sáng"), // jB
		(9192, "Light"), // jb
		(9197, "ThemeDark"), // jC
		(9206, "Tối"), // jc
		(9211, "Dark"), // jD
		(9215, "ThemeSystem"), // jd
		(9226, "Theo hệ thống"), // jE
		(9243, "Follow System"), // je
		(9256, "MenuSimulation"), // jF
		(9270, "Mô phỏng tiến độ"), // jf
		(9294, "Schedule Simulation"), // jG
		(9313, "SimulationStepBack"), // jg
		(9331, "Lùi một ngày"), // jH
		(9347, "Step Back"), // jh
		(9356, "SimulationStepForward"), // jI
		(9377, "Tiến một ngày"), // ji
		(9395, "Step Forward"), // jJ
		(9407, "SimulationClose"), // jj
		(9422, "Đóng mô phỏng"), // jK
		(9440, "Close Simulation"), // jk
		(9456, "Zoom100"), // jL
		(9463, "100%"), // jl
		(9467, "MenuZoomPresets"), // jM
		(9482, "Mức thu phóng"), // jm
		(9498, "Zoom Presets"), // jN
		(9510, "MenuTools"), // jn
		(9519, "Công cụ"), // jO
		(9529, "Tools"), // jo
		(9534, "DataTransfer"), // jP
		(9546, "Chuyển dữ liệu..."), // jp
		(9569, "Data Transfer..."), // jQ
		(9585, "ManageZoneTemplates"), // jq
		(9604, "Quản lý mẫu khu vực..."), // jR
		(9633, "Manage Zone Templates..."), // jr
		(9657, "FindTask"), // jS
		(9665, "Tìm công việc..."), // js
		(9685, "Find Task..."), // jT
		(9697, "CommandPalette"), // jt
		(9711, "Bảng lệnh..."), // jU
		(9727, "Command Palette..."), // ju
		(9745, "QuickAccessSettings"), // jV
		(9764, "Tùy chỉnh truy cập nhanh..."), // jv
		(9796, "Customize Quick Access..."), // jW
		(9821, "KanbanView"), // jw
		(9831, "Bảng Kanban"), // jX
		(9844, "Kanban Board"), // jx
		(9856, "ProjectDataSheet"), // jY
		(9872, "Bảng dữ liệu dự án..."), // jy
		(9902, "Project Data Sheet..."), // jZ
		(9923, "BatchConversion"), // jz
		(9938, "Chuyển đổi hàng loạt..."), // KA
		(9969, "Batch Conversion..."), // Ka
		(9988, "MenuSettings"), // KB
		(10000, "Cài đặt..."), // Kb
		(10014, "Settings..."), // KC
		(10025, "ExportCsv"), // Kc
		(10034, "Xuất CSV..."), // KD
		(10047, "Export CSV..."), // Kd
		(10060, "ImportExcel"), // KE
		(10071, "Nhập từ Excel..."), // Ke
		(10091, "Import from Excel..."), // KF
		(10111, "LicenseActivation"), // Kf
		(10128, "Kích hoạt bản quyền..."), // KG
		(10157, "Activate License..."), // Kg
		(10176, "MenuSheet"), // KH
		(10185, "Bản vẽ"), // Kh
		(10195, "Sheet"), // KI
		(10200, "AddSheet"), // Ki
		(10208, "Thêm bản vẽ..."), // KJ
		(10227, "Add Sheet..."), // Kj
		(10239, "RenameSheet"), // KK
		(10250, "Đổi tên bản vẽ..."), // Kk
		(10275, "Rename Sheet..."), // KL
		(10290, "ReplaceSheetImage"), // Kl
		(10307, "Thay ảnh..."), // KM
		(10320, "Replace Image..."), // Km
		(10336, "PreviousSheet"), // KN
		(10349, "Bản vẽ trước"), // Kn
		(10368, "Previous Sheet"), // KO
		(10382, "NextSheet"), // Ko
		(10391, "Bản vẽ tiếp theo"), // KP
		(10413, "Next Sheet"), // Kp
		(10423, "DuplicateSheet"), // KQ
		(10437, "Sao chép"), // Kq
		(10446, "Duplicate"), // KR
		(10455, "ComparePhotos"), // Kr
		(10468, "So sánh ảnh..."), // KS
		(10485, "Compare Photos..."), // Ks
		(10502, "MenuHelp"), // KT
		(10510, "Trợ giúp"), // Kt
		(10521, "Help"), // KU
		(10525, "UserGuide"), // Ku
		(10534, "Hướng dẫn sử dụng"), // KV
		(10560, "User Guide"), // Kv
		(10570, "KeyboardShortcuts"), // KW
		(10587, "Phím tắt"), // Kw
		(10598, "Keyboard Shortcuts"), // KX
		(10616, "CheckForUpdates"), // Kx
		(10631, "Kiểm tra cập nhật..."), // KY
		(10657, "Check for Updates..."), // Ky
		(10677, "About"), // KZ
		(10682, "Giới thiệu Zalroren"), // Kz
		(10705, "About Zalroren"), // kA
		(10719, "LanguageNameEnglish"), // ka
		(10738, "ToolPoint"), // kB
		(10747, "Điểm"), // kb
		(10754, "Point"), // kC
		(10759, "StatusReady"), // kc
		(10770, "Sẵn sàng"), // kD
		(10781, "Ready"), // kd
		(10786, "ShapePoint"), // kE
		(10796, "Điểm ghim"), // ke
		(10808, "Pin Point"), // kF
		(10817, "ShapeRectangle"), // kf
		(10831, "Hình chữ nhật"), // kG
		(10849, "Rectangle"), // kg
		(10858, "ShapeCircle"), // kH
		(10869, "Hình tròn"), // kh
		(10880, "Circle"), // kI
		(10886, "ShapeArrow"), // ki
		(10896, "Mũi tên"), // kJ
		(10905, "Arrow"), // kj
		(10910, "ShapeLine"), // kK
		(10919, "Đường thẳng"), // kk
		(10936, "Line"), // kL
		(10940, "ShapePolygon"), // kl
		(10952, "Đa giác"), // kM
		(10961, "Polygon"), // km
		(10968, "ShapeCloud"), // kN
		(10978, "Đám mây"), // kn
		(10988, "Cloud"), // kO
		(10993, "PinNameRectangle"), // ko
		(11009, "Vùng"), // kP
		(11014, "Area"), // kp
		(11018, "PinNameCircle"), // kQ
		(11031, "Vòng tròn"), // kq
		(11042, "Round Area"), // kR
		(11052, "PinNameArrow"), // kr
		(11064, "Chỉ dẫn"), // kS
		(11075, "Pointer"), // ks
		(11082, "PinNameLine"), // kT
		(11093, "Đoạn"), // kt
		(11100, "Segment"), // kU
		(11107, "PinNamePolygon"), // ku
		(11121, "Vùng đa giác"), // kV
		(11136, "Polygon Area"), // kv
		(11148, "PinNameCloud"), // kW
		(11160, "Note"), // kw
		(11164, "ZoneDefaultName"), // kX
		(11179, "Zone"), // kx
		(11183, "ZoomIn"), // kY
		(11189, "Phóng to"), // ky
		(11198, "Zoom In"), // kZ
		(11205, "ZoomOut"), // kz
		(11212, "Thu nhỏ"), // LA
		(11221, "Zoom Out"), // La
		(11229, "ZoomActualSize"), // LB
		(11243, "Kích thước thực"), // Lb
		(11264, "Actual Size"), // LC
		(11275, "LockZoom"), // Lc
		(11283, "Khóa thu phóng"), // LD
		(11299, "Lock Zoom"), // Ld
		(11308, "FitPage"), // LE
		(11315, "Vừa trang"), // Le
		(11326, "Fit Page"), // LF
		(11334, "FitWidth"), // Lf
		(11342, "Vừa chiều rộng"), // LG
		(11362, "Fit Width"), // Lg
		(11371, "UnlockZoom"), // LH
		(11381, "Mở khóa thu phóng"), // Lh
		(11402, "Unlock Zoom"), // LI
		(11413, "OrthoMode"), // Li
		(11422, "Chế độ vuông góc"), // LJ
		(11445, "Ortho Mode"), // Lj
		(11455, "ShowTaskCallouts"), // LK
		(11471, "Hiện chú thích công việc"), // Lk
		(11502, "Show Task Callouts"), // LL
		(11520, "ToggleHeatmap"), // Ll
		(11533, "Bản đồ nhiệt"), // LM
		(11552, "Heatmap"), // Lm
		(11559, "TogglePinList"), // LN
		(11572, "Ẩn/hiện danh sách khu vực"), // Ln
		(11604, "Show/Hide Zone List"), // LO
		(11623, "SimulationPlay"), // Lo
		(11637, "Phát mô phỏng"), // LP
		(11654, "Play Simulation"), // Lp
		(11669, "SimulationStop"), // LQ
		(11683, "Dừng mô phỏng"), // Lq
		(11701, "Stop Simulation"), // LR
		(11716, "SimulationSpeed"), // Lr
		(11731, "Tốc độ"), // LS
		(11742, "Speed"), // Ls
		(11747, "RenameItem"), // LT
		(11757, "Đổi tên"), // Lt
		(11768, "Rename"), // LU
		(11774, "PinProperties"), // Lu
		(11787, "Thuộc tính..."), // LV
		(11803, "Properties..."), // Lv
		(11816, "ChangeColor"), // LW
		(11827, "Đổi màu..."), // Lw
		(11841, "Change Color..."), // LX
		(11856, "LockPin"), // Lx
		(11863, "Khóa"), // LY
		(11868, "Lock"), // Ly
		(11872, "UnlockPin"), // LZ
		(11881, "Mở khóa"), // Lz
		(11891, "Unlock"), // lA
		(11897, "BringToFront"), // la
		(11909, "Đưa lên trên"), // lB
		(11925, "Bring to Front"), // lb
		(11939, "SendToBack"), // lC
		(11949, "Đưa xuống dưới"), // lc
		(11970, "Send to Back"), // lD
		(11982, "ShowLabel"), // ld
		(11991, "Hiện nhãn"), // lE
		(12003, "Show Label"), // le
		(12013, "HideLabel"), // lF
		(12022, "Ẩn nhãn"), // lf
		(12032, "Hide Label"), // lG
		(12042, "DeleteZone"), // lg
		(12052, "Xóa khu vực"), // lH
		(12066, "Delete Zone"), // lh
		(12077, "DeleteZoneConfirm"), // lI
		(12094, "Bạn có chắc muốn xóa khu vực này?"), // li
		(12138, "Are you sure you want to delete this zone?"), // lJ
		(12180, "SheetsTitle"), // lj
		(12191, "Bản vẽ mặt bằng"), // lK
		(12214, "Floor Plans"), // lk
		(12225, "ZoneListTitle"), // lL
		(12238, "Danh sách khu vực"), // ll
		(12258, "Zone List"), // lM
		(12267, "NoZoneSelected"), // lm
		(12281, "Chưa chọn khu vực"), // lN
		(12303, "No zone selected"), // ln
		(12319, "ColumnNumber"), // lO
		(12331, "ColumnZoneName"), // lo
		(12345, "Tên khu vực"), // lP
		(12359, "Zone Name"), // lp
		(12368, "ColumnProgress"), // lQ
		(12382, "HideCallout"), // lq
		(12393, "Ẩn chú thích"), // lR
		(12409, "Hide Callout"), // lr
		(12421, "ColumnTaskCount"), // lS
		(12436, "Số việc"), // ls
		(12447, "Tasks"), // lT
		(12452, "ZoneCountFormat"), // lt
		(12467, "{0} khu vực"), // lU
		(12480, "{0} zones"), // lu
		(12489, "DateRangeLabel"), // lV
		(12503, "Thời gian: "), // lv
		(12516, "Period: "), // lW
		(12524, "AverageProgress"), // lw
		(12539, "Tiến độ trung bình"), // lX
		(12563, "Average Progress"), // lx
		(12579, "CancelPlacement"), // lY
		(12594, "Hủy"), // ly
		(12599, "Cancel"), // lZ
		(12605, "PlacementInstructions"), // lz
		(12626, "Nhấp vào bản vẽ để đặt vị trí công việc"), // MA
		(12684, "Click on the plan to place the task"), // Ma
		(12719, "AddZonePhoto"), // MB
		(12731, "Thêm ảnh..."), // Mb
		(12745, "Add Photo..."), // MC
		(12757, "DropImageHere"), // Mc
		(12770, "Thả ảnh vào đây"), // MD
		(12792, "Drop image here"), // Md
		(12807, "ZonePhotos"), // ME
		(12817, "Ảnh khu vực"), // Me
		(12832, "Zone Photos"), // MF
		(12843, "SetAsCover"), // Mf
		(12853, "Đặt làm ảnh đại diện"), // MG
		(12884, "Set as Cover"), // Mg
		(12896, "PasteImage"), // MH
		(12906, "Dán ảnh"), // Mh
		(12916, "Paste Image"), // MI
		(12927, "ScreenCapture"), // Mi
		(12940, "Chụp màn hình"), // MJ
		(12957, "Screen Capture"), // Mj
		(12971, "OpenImage"), // MK
		(12980, "Mở ảnh"), // Mk
		(12990, "Open Image"), // ML
		(13000, "DeleteItem"), // Ml
		(13010, "Xóa"), // MM
		(13014, "Delete"), // Mm
		(13020, "DeletePhoto"), // MN
		(13031, "Xóa ảnh"), // Mn
		(13041, "Delete Photo"), // MO
		(13053, "ReplaceImage"), // Mo
		(13065, "NoPhoto"), // MP
		(13072, "Chưa có ảnh"), // Mp
		(13087, "No photo"), // MQ
		(13095, "DeletePhotoConfirm"), // Mq
		(13113, "Bạn có chắc muốn xóa ảnh này?"), // MR
		(13153, "Are you sure you want to delete this photo?"), // Mr
		(13196, "SelectImageTitle"), // MS
		(13212, "Chọn ảnh"), // Ms
		(13224, "Select Image"), // MT
		(13236, "NoteLabel"), // Mt
		(13245, "Ghi chú:"), // MU
		(13254, "Note:"), // Mu
		(13259, "ZoneNotes"), // MV
		(13268, "Ghi chú khu vực"), // Mv
		(13286, "Zone Notes"), // MW
		(13296, "StatusLocked"), // Mw
		(13308, "Locked"), // MX
		(13314, "ExportReport"), // Mx
		(13326, "Xuất báo cáo"), // MY
		(13342, "Export Report"), // My
		(13355, "OpenFolder"), // MZ
		(13365, "Mở thư mục"), // Mz
		(13380, "Open Folder"), // mA
		(13391, "ShowCompleted"), // ma
		(13404, "Hiện việc đã xong"), // mB
		(13427, "Show Completed"), // mb
		(13441, "AssignWork"), // mC
		(13451, "Giao việc"), // mc
		(13462, "Assign Work"), // mD
		(13473, "AddTask"), // md
		(13480, "Thêm công việc"), // mE
		(13498, "Add Task"), // me
		(13506, "DeleteTask"), // mF
		(13516, "Xóa công việc"), // mf
		(13533, "Delete Task"), // mG
		(13544, "CopyTask"), // mg
		(13552, "Sao chép công việc"), // mH
		(13574, "Copy Task"), // mh
		(13583, "DuplicateItem"), // mI
		(13596, "Nhân bản"), // mi
		(13607, "MoveUp"), // mJ
		(13613, "Lên trên"), // mj
		(13623, "Move Up"), // mK
		(13630, "MoveDown"), // mk
		(13638, "Xuống dưới"), // mL
		(13653, "Move Down"), // ml
		(13662, "ColumnVisibility"), // mM
		(13678, "Ẩn/hiện cột..."), // mm
		(13698, "Show/Hide Columns..."), // mN
		(13718, "ManageMenu"), // mn
		(13728, "Quản lý"), // mO
		(13738, "Manage"), // mo
		(13744, "ColumnIndex"), // mP
		(13755, "ColumnTitle"), // mp
		(13766, "Task Name"), // mQ
		(13775, "ColumnWorkType"), // mq
		(13789, "Work Type"), // mR
		(13798, "ColumnAssignee"), // mr
		(13812, "ColumnStatus"), // mS
		(13824, "ColumnStartDate"), // ms
		(13839, "Ngày bắt đầu"), // mT
		(13857, "Start Date"), // mt
		(13867, "ColumnDuration"), // mU
		(13881, "Days"), // mu
		(13885, "ColumnDurationDays"), // mV
		(13903, "ColumnEndDate"), // mv
		(13916, "Ngày kết thúc"), // mW
		(13933, "End Date"), // mw
		(13941, "ColumnPredecessor"), // mX
		(13958, "ColumnPlannedQty"), // mx
		(13974, "Total Qty"), // mY
		(13983, "ColumnActualQty"), // my
		(13998, "Actual Qty"), // mZ
		(14008, "ColumnWorkforce"), // mz
		(14023, "ColumnMethod"), // NA
		(14035, "ColumnMaterial"), // Na
		(14049, "ColumnDesignSpec"), // NB
		(14065, "Design Spec"), // Nb
		(14076, "ColumnSupervisor"), // NC
		(14092, "ColumnPhotos"), // Nc
		(14104, "Ảnh"), // ND
		(14109, "Photos"), // Nd
		(14115, "ColumnNotes"), // NE
		(14126, "Ghi chú công việc"), // Ne
		(14147, "Task Notes"), // NF
		(14157, "ColumnSignOff"), // Nf
		(14170, "Ký xác nhận"), // NG
		(14185, "Sign-off"), // Ng
		(14193, "ColumnQC"), // NH
		(14201, "Nghiệm thu"), // Nh
		(14213, "Inspection"), // NI
		(14223, "ColumnDocType"), // Ni
		(14236, "Loại hồ sơ"), // NJ
		(14251, "Document Type"), // Nj
		(14264, "ColumnWBS"), // NK
		(14273, "Hạng mục cha"), // Nk
		(14289, "WBS"), // NL
		(14292, "ColumnCode"), // Nl
		(14302, "Mã"), // NM
		(14305, "Code"), // Nm
		(14309, "StatusNotStarted"), // NN
		(14325, "Chưa bắt đầu"), // Nn
		(14343, "Not Started"), // NO
		(14354, "StatusInProgress"), // No
		(14370, "Đang thực hiện"), // NP
		(14389, "In Progress"), // Np
		(14400, "StatusCompleted"), // NQ
		(14415, "Hoàn thành"), // Nq
		(14427, "Completed"), // NR
		(14436, "StatusOverdue"), // Nr
		(14449, "Quá hạn"), // NS
		(14459, "Overdue"), // Ns
		(14466, "StatusOnHold"), // NT
		(14478, "Tạm dừng"), // Nt
		(14490, "On Hold"), // NU
		(14497, "MsgProjectSaved"), // Nu
		(14512, "Đã lưu dự án."), // NV
		(14531, "Project saved."), // Nv
		(14545, "MsgSaveFailed"), // NW
		(14558, "Không thể lưu dự án: {0}"), // Nw
		(14589, "Could not save the project: {0}"), // NX
		(14620, "MsgLoadProjectFailed"), // Nx
		(14640, "Không thể mở dự án: {0}"), // NY
		(14671, "Could not open the project: {0}"), // Ny
		(14702, "MsgFileNotFoundOrDeleted"), // NZ
		(14726, "Không tìm thấy tệp hoặc tệp đã bị xóa."), // Nz
		(14779, "The file was not found or has been deleted."), // nA
		(14822, "MsgUnsavedChanges"), // na
		(14839, "Dự án có thay đổi chưa lưu. Bạn có muốn lưu không?"), // nB
		(14905, "The project has unsaved changes. Do you want to save them?"), // nb
		(14963, "TitleUnsavedChanges"), // nC
		(14982, "Thay đổi chưa lưu"), // nc
		(15004, "Unsaved Changes"), // nD
		(15019, "MsgNoProjectOpen"), // nd
		(15035, "Chưa mở dự án nào."), // nE
		(15060, "No project is open."), // ne
		(15079, "MsgSelectZoneFirst"), // nF
		(15097, "Vui lòng chọn một khu vực trước."), // nf
		(15139, "Please select a zone first."), // nG
		(15166, "MsgSelectTaskFirst"), // ng
		(15184, "Vui lòng chọn một công việc trước."), // nH
		(15229, "Please select a task first."), // nh
		(15256, "MsgExportSuccess"), // nI
		(15272, "Xuất tệp thành công."), // ni
		(15298, "Export completed successfully."), // nJ
		(15328, "MsgExportFailed"), // nj
		(15343, "Xuất tệp thất bại: {0}"), // nK
		(15373, "Export failed: {0}"), // nk
		(15391, "NoRecentFiles"), // nL
		(15404, "(Không có tệp gần đây)"), // nl
		(15434, "(No recent files)"), // nM
		(15451, "ButtonClose"), // nm
		(15462, "Đóng"), // nN
		(15468, "Close"), // nn
		(15473, "ButtonOK"), // nO
		(15481, "Đồng ý"), // no
		(15491, "OK"), // nP
		(15493, "ButtonApply"), // np
		(15504, "Áp dụng"), // nQ
		(15514, "Apply"), // nq
		(15519, "ButtonYes"), // nR
		(15528, "Có"), // nr
		(15531, "Yes"), // nS
		(15534, "ButtonNo"), // ns
		(15542, "Không"), // nT
		(15548, "No"), // nt
		(15550, "TitleWarning"), // nU
		(15562, "Cảnh báo"), // nu
		(15573, "Warning"), // nV
		(15580, "TitleInfo"), // nv
		(15589, "Thông báo"), // nW
		(15600, "Information"), // nw
		(15611, "TitleError"), // nX
		(15621, "Lỗi"), // nx
		(15626, "Error"), // nY
		(15631, "TitleConfirm"), // ny
		(15643, "Xác nhận"), // nZ
		(15654, "Confirm"), // nz
		(15661, "NewSheetName"), // OA
		(15673, "Bản vẽ mới"), // Oa
		(15689, "New Sheet"), // OB
		(15698, "NewProject"), // Ob
		(15708, "Dự án mới"), // OC
		(15722, "New Project"), // Oc
		(15733, "OpenProject"), // OD
		(15744, "Mở dự án"), // Od
		(15757, "Open Project"), // OE
		(15769, "SaveProject"), // Oe
		(15780, "Lưu dự án"), // OF
		(15793, "Save Project"), // Of
		(15805, "ConfirmDeleteTitle"), // OG
		(15823, "Xác nhận xóa"), // Og
		(15839, "Confirm Delete"), // OH
		(15853, "ImageFilter"), // Oh
		(15864, "Tệp ảnh|*.jpg;*.jpeg;*.png;*.bmp"), // OI
		(15900, "Image Files|*.jpg;*.jpeg;*.png;*.bmp"), // Oi
		(15936, "PasteSuccess"), // OJ
		(15948, "Đã dán ảnh thành công."), // Oj
		(15977, "Image pasted successfully."), // OK
		(16003, " "), // oP
		(16004, "Segoe UI"), // PV
		(16012, "ZALROREN"), // PW
		(16020, "Quản lý công trường"), // Pw
		(16046, "#0078D4"), // pg
		(16053, "%"), // ps
		(16054, "Ảnh"), // Qz
		(16059, "Hoàn thành"), // qA
		(16071, "Explorer"), // RT
		(16079, "DarkMode_Explorer"), // Rt
		(16096, "Software\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize"), // RU
		(16156, "AppsUseLightTheme"), // Ru
		(16173, "SystemUsesLightTheme"), // RV
		(16193, "dark"), // Rv
		(16197, "light"), // RW
		(16202, "Ag"), // Rw
		(16204, "#E74C3C"), // RX
		(16211, "#F39C12"), // Rx
		(16218, "#FFD54F"), // RY
		(16225, "#FF8F00"), // Ry
		(16232, "#E74C3C"), // rH
		(16239, "Cơ điện"), // sx
		(16250, "Hoàn thiện"), // TK
		(16263, "PDF"), // tl
		(16266, "Bản vẽ mặt bằng"), // tM
		(16289, "Ảnh khu vực"), // tm
		(16304, "Ảnh trước"), // tN
		(16318, "Ảnh sau"), // tn
		(16327, "Khác"), // tO
		(16332, "—"), // to
		(16335, "Thiếu tệp"), // tQ
		(16348, "Sẵn có"), // tq
		(16357, "Công việc cha"), // uy
		(16373, "Photos"), // VA
		(16379, "Segoe UI Symbol"), // VK
		(16394, "Done"), // Vk
		(16398, "📅 "), // Vm
		(16403, "◆ "), // wt
		(16407, "📍"), // aaO
		(16411, "Completed"), // abZ
		(16420, "Mũi tên"), // aCF
		(16429, "Edit"), // aCy
		(16433, "📁 "), // aDd
		(16438, "🔗"), // adL
		(16442, "⧉"), // adN
		(16445, "▾"), // aef
		(16448, "Progress"), // akU
		(16456, "Name"), // akX
		(16460, "▲"), // alP
		(16463, "Thêm bản vẽ"), // alp
		(16479, "Add sheet"), // alQ
		(16488, "▼"), // alq
		(16491, "Đổi tên bản vẽ"), // alR
		(16513, "Rename sheet"), // alr
		(16525, "✎"), // amN
		(16528, "Mẫu khu vực"), // anw
		(16543, "Zone templates"), // anX
		(16557, "🏛 "), // aOk
		(16562, "🏗 "), // aOL
		(16567, "⚡ "), // aOl
		(16571, "🎨 "), // aOM
		(16576, "công việc"), // aOm
		(16588, "tasks"), // aON
		(16593, "✎ Sửa khung"), // aol
		(16608, "Màu khu vực"), // aoN
		(16622, "Zone colour"), // aon
		(16633, "▲ "), // aPB
		(16637, "▼ "), // aPG
		(16641, "No"), // apD
		(16643, "Chuyển bản vẽ xuống"), // apd
		(16670, "Move the sheet down"), // apE
		(16689, "Chuyển bản vẽ lên"), // ape
		(16713, "Move the sheet up"), // apF
		(16730, "➕ "), // apf
		(16734, "✏ "), // apG
		(16738, "🖼 "), // apg
		(16743, "Thay ảnh bản vẽ"), // apH
		(16764, "Replace the sheet image"), // aph
		(16787, "📂 "), // apI
		(16792, "Nạp ảnh bản vẽ..."), // api
		(16817, "Load the sheet image..."), // apJ
		(16840, "Chuyển lên"), // apj
		(16853, "Move up"), // apK
		(16860, "Chuyển xuống"), // apk
		(16876, "Move down"), // apL
		(16885, "🗑 "), // apl
		(16890, "Xóa bản vẽ"), // apM
		(16905, "Delete sheet"), // apm
		(16917, "+ Thêm"), // apN
		(16924, "Thay ảnh"), // apn
		(16934, "+ Khu vực"), // apO
		(16945, "+ Add Zone"), // apo
		(16955, "Nhấp để mở tab khu vực"), // apP
		(16986, "Click to open the zone's tab"), // app
		(17014, "Sửa khung"), // apQ
		(17025, "Edit Frame"), // apq
		(17035, "◇ Hình dạng"), // apR
		(17051, "◇ Shape"), // apr
		(17060, "Sao chép tên"), // apS
		(17074, "Copy name"), // aps
		(17083, "Phóng to khu vực"), // apT
		(17102, "Zoom to zone"), // apt
		(17114, "Đổi tên"), // apU
		(17125, "Duplicate"), // apu
		(17134, "Delete"), // apV
		(17140, "✕"), // apv
		(17143, "+ Add"), // apW
		(17148, "Thay ảnh"), // apw
		(17158, "Image"), // apX
		(17163, "Mẫu danh mục kiểm tra"), // apx
		(17190, "Checklist templates"), // apY
		(17209, "Kết cấu"), // apy
		(17220, "Structure"), // apZ
		(17229, "Kiến trúc"), // apz
		(17241, "Architecture"), // aQA
		(17253, "Quản lý mẫu..."), // aQa
		(17272, "Manage templates..."), // aQB
		(17291, "Điểm"), // aQb
		(17298, "Đường thẳng"), // aQC
		(17315, "Chưa chọn khu vực"), // aQc
		(17337, "No zone selected"), // aQD
		(17353, "✎ Edit Frame"), // aQd
		(17367, "Chưa có công việc"), // aQE
		(17389, "No tasks yet"), // aQe
		(17401, " việc · "), // aQF
		(17412, " xong · "), // aQf
		(17421, " tasks · "), // aQG
		(17431, " done · "), // aQg
		(17440, "📅 Từ "), // aQH
		(17450, "📅 From "), // aQh
		(17460, "📅 Đến "), // aQI
		(17472, "📅 Until "), // aQi
		(17483, "📅 Chưa có ngày"), // aQJ
		(17503, "📅 No dates"), // aQj
		(17516, "Tên bản vẽ mới:"), // aQK
		(17538, "Bản vẽ mới"), // aQk
		(17554, "Tên bản vẽ:"), // aQL
		(17570, "Không thể xóa bản vẽ duy nhất của dự án."), // aQl
		(17625, "Thông báo"), // aQM
		(17636, "Xóa bản vẽ \""), // aQm
		(17653, "\" cùng "), // aQN
		(17661, " khu vực trên đó?"), // aQn
		(17683, "LocationPin"), // aRj
	};
}
