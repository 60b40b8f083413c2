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
	public static string IK() => emd[852] ?? eme(852, 8464, 1);
	public static string it() => emd[923] ?? eme(923, 8465, 8);
	public static string iU() => emd[924] ?? eme(924, 8473, 5);
	public static string iu() => emd[925] ?? eme(925, 8478, 4);
	public static string iV() => emd[926] ?? eme(926, 8482, 7);
	public static string iv() => emd[927] ?? eme(927, 8489, 5);
	public static string iW() => emd[928] ?? eme(928, 8494, 3);
	public static string iw() => emd[929] ?? eme(929, 8497, 8);
	public static string iX() => emd[930] ?? eme(930, 8505, 7);
	public static string ix() => emd[931] ?? eme(931, 8512, 7);
	public static string iY() => emd[932] ?? eme(932, 8519, 8);
	public static string iy() => emd[933] ?? eme(933, 8527, 4);
	public static string iZ() => emd[934] ?? eme(934, 8531, 4);
	public static string iz() => emd[935] ?? eme(935, 8535, 10);
	public static string JA() => emd[936] ?? eme(936, 8545, 14);
	public static string Ja() => emd[937] ?? eme(937, 8559, 10);
	public static string JB() => emd[938] ?? eme(938, 8569, 15);
	public static string Jb() => emd[939] ?? eme(939, 8584, 17);
	public static string JC() => emd[940] ?? eme(940, 8601, 12);
	public static string Jc() => emd[941] ?? eme(941, 8613, 13);
	public static string JD() => emd[942] ?? eme(942, 8626, 23);
	public static string Jd() => emd[943] ?? eme(943, 8649, 20);
	public static string JE() => emd[944] ?? eme(944, 8669, 15);
	public static string Je() => emd[945] ?? eme(945, 8684, 15);
	public static string JF() => emd[946] ?? eme(946, 8699, 18);
	public static string Jf() => emd[947] ?? eme(947, 8717, 9);
	public static string JG() => emd[948] ?? eme(948, 8726, 5);
	public static string Jg() => emd[949] ?? eme(949, 8731, 8);
	public static string JH() => emd[950] ?? eme(950, 8739, 8);
	public static string Jh() => emd[951] ?? eme(951, 8747, 6);
	public static string JI() => emd[952] ?? eme(952, 8753, 4);
	public static string Ji() => emd[953] ?? eme(953, 8757, 8);
	public static string JJ() => emd[954] ?? eme(954, 8765, 13);
	public static string Jj() => emd[955] ?? eme(955, 8778, 4);
	public static string JK() => emd[956] ?? eme(956, 8782, 8);
	public static string Jk() => emd[957] ?? eme(957, 8790, 10);
	public static string JL() => emd[958] ?? eme(958, 8800, 4);
	public static string Jl() => emd[959] ?? eme(959, 8804, 8);
	public static string JM() => emd[960] ?? eme(960, 8812, 10);
	public static string Jm() => emd[961] ?? eme(961, 8822, 4);
	public static string JN() => emd[962] ?? eme(962, 8826, 8);
	public static string Jn() => emd[963] ?? eme(963, 8834, 3);
	public static string JO() => emd[964] ?? eme(964, 8837, 4);
	public static string Jo() => emd[965] ?? eme(965, 8841, 11);
	public static string JP() => emd[966] ?? eme(966, 8852, 32);
	public static string Jp() => emd[967] ?? eme(967, 8884, 16);
	public static string JQ() => emd[968] ?? eme(968, 8900, 20);
	public static string Jq() => emd[969] ?? eme(969, 8920, 29);
	public static string JR() => emd[970] ?? eme(970, 8949, 18);
	public static string Jr() => emd[971] ?? eme(971, 8967, 11);
	public static string JS() => emd[972] ?? eme(972, 8978, 17);
	public static string Js() => emd[973] ?? eme(973, 8995, 11);
	public static string JT() => emd[974] ?? eme(974, 9006, 14);
	public static string Jt() => emd[975] ?? eme(975, 9020, 16);
	public static string JU() => emd[976] ?? eme(976, 9036, 11);
	public static string Ju() => emd[977] ?? eme(977, 9047, 12);
	public static string JV() => emd[978] ?? eme(978, 9059, 11);
	public static string Jv() => emd[979] ?? eme(979, 9070, 8);
	public static string JW() => emd[980] ?? eme(980, 9078, 18);
	public static string Jw() => emd[981] ?? eme(981, 9096, 14);
	public static string JX() => emd[982] ?? eme(982, 9110, 10);
	public static string Jx() => emd[983] ?? eme(983, 9120, 15);
	public static string JY() => emd[984] ?? eme(984, 9135, 11);
	public static string Jy() => emd[985] ?? eme(985, 9146, 7);
	public static string JZ() => emd[986] ?? eme(986, 9153, 9);
	public static string Jz() => emd[987] ?? eme(987, 9162, 11);
	public static string jA() => emd[988] ?? eme(988, 9173, 5);
	public static string ja() => emd[989] ?? eme(989, 9178, 10);
	public static string jB() => emd[990] ?? eme(990, 9188, 5);
	public static string jb() => emd[991] ?? eme(991, 9193, 5);
	public static string jC() => emd[992] ?? eme(992, 9198, 9);
	public static string jc() => emd[993] ?? eme(993, 9207, 5);
	public static string jD() => emd[994] ?? eme(994, 9212, 4);
	public static string jd() => emd[995] ?? eme(995, 9216, 11);
	public static string jE() => emd[996] ?? eme(996, 9227, 17);
	public static string je() => emd[997] ?? eme(997, 9244, 13);
	public static string jF() => emd[998] ?? eme(998, 9257, 14);
	public static string jf() => emd[999] ?? eme(999, 9271, 24);
	public static string jG() => emd[1000] ?? eme(1000, 9295, 19);
	public static string jg() => emd[1001] ?? eme(1001, 9314, 18);
	public static string jH() => emd[1002] ?? eme(1002, 9332, 16);
	public static string jh() => emd[1003] ?? eme(1003, 9348, 9);
	public static string jI() => emd[1004] ?? eme(1004, 9357, 21);
	public static string ji() => emd[1005] ?? eme(1005, 9378, 18);
	public static string jJ() => emd[1006] ?? eme(1006, 9396, 12);
	public static string jj() => emd[1007] ?? eme(1007, 9408, 15);
	public static string jK() => emd[1008] ?? eme(1008, 9423, 18);
	public static string jk() => emd[1009] ?? eme(1009, 9441, 16);
	public static string jL() => emd[1010] ?? eme(1010, 9457, 7);
	public static string jl() => emd[1011] ?? eme(1011, 9464, 4);
	public static string jM() => emd[1012] ?? eme(1012, 9468, 15);
	public static string jm() => emd[1013] ?? eme(1013, 9483, 16);
	public static string jN() => emd[1014] ?? eme(1014, 9499, 12);
	public static string jn() => emd[1015] ?? eme(1015, 9511, 9);
	public static string jO() => emd[1016] ?? eme(1016, 9520, 10);
	public static string jo() => emd[1017] ?? eme(1017, 9530, 5);
	public static string jP() => emd[1018] ?? eme(1018, 9535, 12);
	public static string jp() => emd[1019] ?? eme(1019, 9547, 23);
	public static string jQ() => emd[1020] ?? eme(1020, 9570, 16);
	public static string jq() => emd[1021] ?? eme(1021, 9586, 19);
	public static string jR() => emd[1022] ?? eme(1022, 9605, 29);
	public static string jr() => emd[1023] ?? eme(1023, 9634, 24);
	public static string jS() => emd[1024] ?? eme(1024, 9658, 8);
	public static string js() => emd[1025] ?? eme(1025, 9666, 20);
	public static string jT() => emd[1026] ?? eme(1026, 9686, 12);
	public static string jt() => emd[1027] ?? eme(1027, 9698, 14);
	public static string jU() => emd[1028] ?? eme(1028, 9712, 16);
	public static string ju() => emd[1029] ?? eme(1029, 9728, 18);
	public static string jV() => emd[1030] ?? eme(1030, 9746, 19);
	public static string jv() => emd[1031] ?? eme(1031, 9765, 32);
	public static string jW() => emd[1032] ?? eme(1032, 9797, 25);
	public static string jw() => emd[1033] ?? eme(1033, 9822, 10);
	public static string jX() => emd[1034] ?? eme(1034, 9832, 13);
	public static string jx() => emd[1035] ?? eme(1035, 9845, 12);
	public static string jY() => emd[1036] ?? eme(1036, 9857, 16);
	public static string jy() => emd[1037] ?? eme(1037, 9873, 30);
	public static string jZ() => emd[1038] ?? eme(1038, 9903, 21);
	public static string jz() => emd[1039] ?? eme(1039, 9924, 15);
	public static string KA() => emd[1040] ?? eme(1040, 9939, 31);
	public static string Ka() => emd[1041] ?? eme(1041, 9970, 19);
	public static string KB() => emd[1042] ?? eme(1042, 9989, 12);
	public static string Kb() => emd[1043] ?? eme(1043, 10001, 14);
	public static string KC() => emd[1044] ?? eme(1044, 10015, 11);
	public static string Kc() => emd[1045] ?? eme(1045, 10026, 9);
	public static string KD() => emd[1046] ?? eme(1046, 10035, 13);
	public static string Kd() => emd[1047] ?? eme(1047, 10048, 13);
	public static string KE() => emd[1048] ?? eme(1048, 10061, 11);
	public static string Ke() => emd[1049] ?? eme(1049, 10072, 20);
	public static string KF() => emd[1050] ?? eme(1050, 10092, 20);
	public static string Kf() => emd[1051] ?? eme(1051, 10112, 17);
	public static string KG() => emd[1052] ?? eme(1052, 10129, 29);
	public static string Kg() => emd[1053] ?? eme(1053, 10158, 19);
	public static string KH() => emd[1054] ?? eme(1054, 10177, 9);
	public static string Kh() => emd[1055] ?? eme(1055, 10186, 10);
	public static string KI() => emd[1056] ?? eme(1056, 10196, 5);
	public static string Ki() => emd[1057] ?? eme(1057, 10201, 8);
	public static string KJ() => emd[1058] ?? eme(1058, 10209, 19);
	public static string Kj() => emd[1059] ?? eme(1059, 10228, 12);
	public static string KK() => emd[1060] ?? eme(1060, 10240, 11);
	public static string Kk() => emd[1061] ?? eme(1061, 10251, 25);
	public static string KL() => emd[1062] ?? eme(1062, 10276, 15);
	public static string Kl() => emd[1063] ?? eme(1063, 10291, 17);
	public static string KM() => emd[1064] ?? eme(1064, 10308, 13);
	public static string Km() => emd[1065] ?? eme(1065, 10321, 16);
	public static string KN() => emd[1066] ?? eme(1066, 10337, 13);
	public static string Kn() => emd[1067] ?? eme(1067, 10350, 19);
	public static string KO() => emd[1068] ?? eme(1068, 10369, 14);
	public static string Ko() => emd[1069] ?? eme(1069, 10383, 9);
	public static string KP() => emd[1070] ?? eme(1070, 10392, 22);
	public static string Kp() => emd[1071] ?? eme(1071, 10414, 10);
	public static string KQ() => emd[1072] ?? eme(1072, 10424, 14);
	public static string Kq() => emd[1073] ?? eme(1073, 10438, 9);
	public static string KR() => emd[1074] ?? eme(1074, 10447, 9);
	public static string Kr() => emd[1075] ?? eme(1075, 10456, 13);
	public static string KS() => emd[1076] ?? eme(1076, 10469, 17);
	public static string Ks() => emd[1077] ?? eme(1077, 10486, 17);
	public static string KT() => emd[1078] ?? eme(1078, 10503, 8);
	public static string Kt() => emd[1079] ?? eme(1079, 10511, 11);
	public static string KU() => emd[1080] ?? eme(1080, 10522, 4);
	public static string Ku() => emd[1081] ?? eme(1081, 10526, 9);
	public static string KV() => emd[1082] ?? eme(1082, 10535, 26);
	public static string Kv() => emd[1083] ?? eme(1083, 10561, 10);
	public static string KW() => emd[1084] ?? eme(1084, 10571, 17);
	public static string Kw() => emd[1085] ?? eme(1085, 10588, 11);
	public static string KX() => emd[1086] ?? eme(1086, 10599, 18);
	public static string Kx() => emd[1087] ?? eme(1087, 10617, 15);
	public static string KY() => emd[1088] ?? eme(1088, 10632, 26);
	public static string Ky() => emd[1089] ?? eme(1089, 10658, 20);
	public static string KZ() => emd[1090] ?? eme(1090, 10678, 5);
	public static string Kz() => emd[1091] ?? eme(1091, 10683, 23);
	public static string kA() => emd[1092] ?? eme(1092, 10706, 14);
	public static string ka() => emd[1093] ?? eme(1093, 10720, 19);
	public static string kB() => emd[1094] ?? eme(1094, 10739, 9);
	public static string kb() => emd[1095] ?? eme(1095, 10748, 7);
	public static string kC() => emd[1096] ?? eme(1096, 10755, 5);
	public static string kc() => emd[1097] ?? eme(1097, 10760, 11);
	public static string kD() => emd[1098] ?? eme(1098, 10771, 11);
	public static string kd() => emd[1099] ?? eme(1099, 10782, 5);
	public static string kE() => emd[1100] ?? eme(1100, 10787, 10);
	public static string ke() => emd[1101] ?? eme(1101, 10797, 12);
	public static string kF() => emd[1102] ?? eme(1102, 10809, 9);
	public static string kf() => emd[1103] ?? eme(1103, 10818, 14);
	public static string kG() => emd[1104] ?? eme(1104, 10832, 18);
	public static string kg() => emd[1105] ?? eme(1105, 10850, 9);
	public static string kH() => emd[1106] ?? eme(1106, 10859, 11);
	public static string kh() => emd[1107] ?? eme(1107, 10870, 11);
	public static string kI() => emd[1108] ?? eme(1108, 10881, 6);
	public static string ki() => emd[1109] ?? eme(1109, 10887, 10);
	public static string kJ() => emd[1110] ?? eme(1110, 10897, 9);
	public static string kj() => emd[1111] ?? eme(1111, 10906, 5);
	public static string kK() => emd[1112] ?? eme(1112, 10911, 9);
	public static string kk() => emd[1113] ?? eme(1113, 10920, 17);
	public static string kL() => emd[1114] ?? eme(1114, 10937, 4);
	public static string kl() => emd[1115] ?? eme(1115, 10941, 12);
	public static string kM() => emd[1116] ?? eme(1116, 10953, 9);
	public static string km() => emd[1117] ?? eme(1117, 10962, 7);
	public static string kN() => emd[1118] ?? eme(1118, 10969, 10);
	public static string kn() => emd[1119] ?? eme(1119, 10979, 10);
	public static string kO() => emd[1120] ?? eme(1120, 10989, 5);
	public static string ko() => emd[1121] ?? eme(1121, 10994, 16);
	public static string kP() => emd[1122] ?? eme(1122, 11010, 5);
	public static string kp() => emd[1123] ?? eme(1123, 11015, 4);
	public static string kQ() => emd[1124] ?? eme(1124, 11019, 13);
	public static string kq() => emd[1125] ?? eme(1125, 11032, 11);
	public static string kR() => emd[1126] ?? eme(1126, 11043, 10);
	public static string kr() => emd[1127] ?? eme(1127, 11053, 12);
	public static string kS() => emd[1128] ?? eme(1128, 11065, 11);
	public static string ks() => emd[1129] ?? eme(1129, 11076, 7);
	public static string kT() => emd[1130] ?? eme(1130, 11083, 11);
	public static string kt() => emd[1131] ?? eme(1131, 11094, 7);
	public static string kU() => emd[1132] ?? eme(1132, 11101, 7);
	public static string ku() => emd[1133] ?? eme(1133, 11108, 14);
	public static string kV() => emd[1134] ?? eme(1134, 11122, 15);
	public static string kv() => emd[1135] ?? eme(1135, 11137, 12);
	public static string kW() => emd[1136] ?? eme(1136, 11149, 12);
	public static string kw() => emd[1137] ?? eme(1137, 11161, 4);
	public static string kX() => emd[1138] ?? eme(1138, 11165, 15);
	public static string kx() => emd[1139] ?? eme(1139, 11180, 4);
	public static string kY() => emd[1140] ?? eme(1140, 11184, 6);
	public static string ky() => emd[1141] ?? eme(1141, 11190, 9);
	public static string kZ() => emd[1142] ?? eme(1142, 11199, 7);
	public static string kz() => emd[1143] ?? eme(1143, 11206, 7);
	public static string LA() => emd[1144] ?? eme(1144, 11213, 9);
	public static string La() => emd[1145] ?? eme(1145, 11222, 8);
	public static string LB() => emd[1146] ?? eme(1146, 11230, 14);
	public static string Lb() => emd[1147] ?? eme(1147, 11244, 21);
	public static string LC() => emd[1148] ?? eme(1148, 11265, 11);
	public static string Lc() => emd[1149] ?? eme(1149, 11276, 8);
	public static string LD() => emd[1150] ?? eme(1150, 11284, 16);
	public static string Ld() => emd[1151] ?? eme(1151, 11300, 9);
	public static string LE() => emd[1152] ?? eme(1152, 11309, 7);
	public static string Le() => emd[1153] ?? eme(1153, 11316, 11);
	public static string LF() => emd[1154] ?? eme(1154, 11327, 8);
	public static string Lf() => emd[1155] ?? eme(1155, 11335, 8);
	public static string LG() => emd[1156] ?? eme(1156, 11343, 20);
	public static string Lg() => emd[1157] ?? eme(1157, 11363, 9);
	public static string LH() => emd[1158] ?? eme(1158, 11372, 10);
	public static string Lh() => emd[1159] ?? eme(1159, 11382, 21);
	public static string LI() => emd[1160] ?? eme(1160, 11403, 11);
	public static string Li() => emd[1161] ?? eme(1161, 11414, 9);
	public static string LJ() => emd[1162] ?? eme(1162, 11423, 23);
	public static string Lj() => emd[1163] ?? eme(1163, 11446, 10);
	public static string LK() => emd[1164] ?? eme(1164, 11456, 16);
	public static string Lk() => emd[1165] ?? eme(1165, 11472, 31);
	public static string LL() => emd[1166] ?? eme(1166, 11503, 18);
	public static string Ll() => emd[1167] ?? eme(1167, 11521, 13);
	public static string LM() => emd[1168] ?? eme(1168, 11534, 19);
	public static string Lm() => emd[1169] ?? eme(1169, 11553, 7);
	public static string LN() => emd[1170] ?? eme(1170, 11560, 13);
	public static string Ln() => emd[1171] ?? eme(1171, 11573, 32);
	public static string LO() => emd[1172] ?? eme(1172, 11605, 19);
	public static string Lo() => emd[1173] ?? eme(1173, 11624, 14);
	public static string LP() => emd[1174] ?? eme(1174, 11638, 17);
	public static string Lp() => emd[1175] ?? eme(1175, 11655, 15);
	public static string LQ() => emd[1176] ?? eme(1176, 11670, 14);
	public static string Lq() => emd[1177] ?? eme(1177, 11684, 18);
	public static string LR() => emd[1178] ?? eme(1178, 11702, 15);
	public static string Lr() => emd[1179] ?? eme(1179, 11717, 15);
	public static string LS() => emd[1180] ?? eme(1180, 11732, 11);
	public static string Ls() => emd[1181] ?? eme(1181, 11743, 5);
	public static string LT() => emd[1182] ?? eme(1182, 11748, 10);
	public static string Lt() => emd[1183] ?? eme(1183, 11758, 11);
	public static string LU() => emd[1184] ?? eme(1184, 11769, 6);
	public static string Lu() => emd[1185] ?? eme(1185, 11775, 13);
	public static string LV() => emd[1186] ?? eme(1186, 11788, 16);
	public static string Lv() => emd[1187] ?? eme(1187, 11804, 13);
	public static string LW() => emd[1188] ?? eme(1188, 11817, 11);
	public static string Lw() => emd[1189] ?? eme(1189, 11828, 14);
	public static string LX() => emd[1190] ?? eme(1190, 11842, 15);
	public static string Lx() => emd[1191] ?? eme(1191, 11857, 7);
	public static string LY() => emd[1192] ?? eme(1192, 11864, 5);
	public static string Ly() => emd[1193] ?? eme(1193, 11869, 4);
	public static string LZ() => emd[1194] ?? eme(1194, 11873, 9);
	public static string Lz() => emd[1195] ?? eme(1195, 11882, 10);
	public static string lA() => emd[1196] ?? eme(1196, 11892, 6);
	public static string la() => emd[1197] ?? eme(1197, 11898, 12);
	public static string lB() => emd[1198] ?? eme(1198, 11910, 16);
	public static string lb() => emd[1199] ?? eme(1199, 11926, 14);
	public static string lC() => emd[1200] ?? eme(1200, 11940, 10);
	public static string lc() => emd[1201] ?? eme(1201, 11950, 21);
	public static string lD() => emd[1202] ?? eme(1202, 11971, 12);
	public static string ld() => emd[1203] ?? eme(1203, 11983, 9);
	public static string lE() => emd[1204] ?? eme(1204, 11992, 12);
	public static string le() => emd[1205] ?? eme(1205, 12004, 10);
	public static string lF() => emd[1206] ?? eme(1206, 12014, 9);
	public static string lf() => emd[1207] ?? eme(1207, 12023, 10);
	public static string lG() => emd[1208] ?? eme(1208, 12033, 10);
	public static string lg() => emd[1209] ?? eme(1209, 12043, 10);
	public static string lH() => emd[1210] ?? eme(1210, 12053, 14);
	public static string lh() => emd[1211] ?? eme(1211, 12067, 11);
	public static string lI() => emd[1212] ?? eme(1212, 12078, 17);
	public static string li() => emd[1213] ?? eme(1213, 12095, 44);
	public static string lJ() => emd[1214] ?? eme(1214, 12139, 42);
	public static string lj() => emd[1215] ?? eme(1215, 12181, 11);
	public static string lK() => emd[1216] ?? eme(1216, 12192, 23);
	public static string lk() => emd[1217] ?? eme(1217, 12215, 11);
	public static string lL() => emd[1218] ?? eme(1218, 12226, 13);
	public static string ll() => emd[1219] ?? eme(1219, 12239, 20);
	public static string lM() => emd[1220] ?? eme(1220, 12259, 9);
	public static string lm() => emd[1221] ?? eme(1221, 12268, 14);
	public static string lN() => emd[1222] ?? eme(1222, 12282, 22);
	public static string ln() => emd[1223] ?? eme(1223, 12304, 16);
	public static string lO() => emd[1224] ?? eme(1224, 12320, 12);
	public static string lo() => emd[1225] ?? eme(1225, 12332, 14);
	public static string lP() => emd[1226] ?? eme(1226, 12346, 14);
	public static string lp() => emd[1227] ?? eme(1227, 12360, 9);
	public static string lQ() => emd[1228] ?? eme(1228, 12369, 14);
	public static string lq() => emd[1229] ?? eme(1229, 12383, 11);
	public static string lR() => emd[1230] ?? eme(1230, 12394, 16);
	public static string lr() => emd[1231] ?? eme(1231, 12410, 12);
	public static string lS() => emd[1232] ?? eme(1232, 12422, 15);
	public static string ls() => emd[1233] ?? eme(1233, 12437, 11);
	public static string lT() => emd[1234] ?? eme(1234, 12448, 5);
	public static string lt() => emd[1235] ?? eme(1235, 12453, 15);
	public static string lU() => emd[1236] ?? eme(1236, 12468, 13);
	public static string lu() => emd[1237] ?? eme(1237, 12481, 9);
	public static string lV() => emd[1238] ?? eme(1238, 12490, 14);
	public static string lv() => emd[1239] ?? eme(1239, 12504, 13);
	public static string lW() => emd[1240] ?? eme(1240, 12517, 8);
	public static string lw() => emd[1241] ?? eme(1241, 12525, 15);
	public static string lX() => emd[1242] ?? eme(1242, 12540, 24);
	public static string lx() => emd[1243] ?? eme(1243, 12564, 16);
	public static string lY() => emd[1244] ?? eme(1244, 12580, 15);
	public static string ly() => emd[1245] ?? eme(1245, 12595, 5);
	public static string lZ() => emd[1246] ?? eme(1246, 12600, 6);
	public static string lz() => emd[1247] ?? eme(1247, 12606, 21);
	public static string MA() => emd[1248] ?? eme(1248, 12627, 58);
	public static string Ma() => emd[1249] ?? eme(1249, 12685, 35);
	public static string MB() => emd[1250] ?? eme(1250, 12720, 12);
	public static string Mb() => emd[1251] ?? eme(1251, 12732, 14);
	public static string MC() => emd[1252] ?? eme(1252, 12746, 12);
	public static string Mc() => emd[1253] ?? eme(1253, 12758, 13);
	public static string MD() => emd[1254] ?? eme(1254, 12771, 22);
	public static string Md() => emd[1255] ?? eme(1255, 12793, 15);
	public static string ME() => emd[1256] ?? eme(1256, 12808, 10);
	public static string Me() => emd[1257] ?? eme(1257, 12818, 15);
	public static string MF() => emd[1258] ?? eme(1258, 12833, 11);
	public static string Mf() => emd[1259] ?? eme(1259, 12844, 10);
	public static string MG() => emd[1260] ?? eme(1260, 12854, 31);
	public static string Mg() => emd[1261] ?? eme(1261, 12885, 12);
	public static string MH() => emd[1262] ?? eme(1262, 12897, 10);
	public static string Mh() => emd[1263] ?? eme(1263, 12907, 10);
	public static string MI() => emd[1264] ?? eme(1264, 12917, 11);
	public static string Mi() => emd[1265] ?? eme(1265, 12928, 13);
	public static string MJ() => emd[1266] ?? eme(1266, 12941, 17);
	public static string Mj() => emd[1267] ?? eme(1267, 12958, 14);
	public static string MK() => emd[1268] ?? eme(1268, 12972, 9);
	public static string Mk() => emd[1269] ?? eme(1269, 12981, 10);
	public static string ML() => emd[1270] ?? eme(1270, 12991, 10);
	public static string Ml() => emd[1271] ?? eme(1271, 13001, 10);
	public static string MM() => emd[1272] ?? eme(1272, 13011, 4);
	public static string Mm() => emd[1273] ?? eme(1273, 13015, 6);
	public static string MN() => emd[1274] ?? eme(1274, 13021, 11);
	public static string Mn() => emd[1275] ?? eme(1275, 13032, 10);
	public static string MO() => emd[1276] ?? eme(1276, 13042, 12);
	public static string Mo() => emd[1277] ?? eme(1277, 13054, 12);
	public static string MP() => emd[1278] ?? eme(1278, 13066, 7);
	public static string Mp() => emd[1279] ?? eme(1279, 13073, 15);
	public static string MQ() => emd[1280] ?? eme(1280, 13088, 8);
	public static string Mq() => emd[1281] ?? eme(1281, 13096, 18);
	public static string MR() => emd[1282] ?? eme(1282, 13114, 40);
	public static string Mr() => emd[1283] ?? eme(1283, 13154, 43);
	public static string MS() => emd[1284] ?? eme(1284, 13197, 16);
	public static string Ms() => emd[1285] ?? eme(1285, 13213, 12);
	public static string MT() => emd[1286] ?? eme(1286, 13225, 12);
	public static string Mt() => emd[1287] ?? eme(1287, 13237, 9);
	public static string MU() => emd[1288] ?? eme(1288, 13246, 9);
	public static string Mu() => emd[1289] ?? eme(1289, 13255, 5);
	public static string MV() => emd[1290] ?? eme(1290, 13260, 9);
	public static string Mv() => emd[1291] ?? eme(1291, 13269, 18);
	public static string MW() => emd[1292] ?? eme(1292, 13287, 10);
	public static string Mw() => emd[1293] ?? eme(1293, 13297, 12);
	public static string MX() => emd[1294] ?? eme(1294, 13309, 6);
	public static string Mx() => emd[1295] ?? eme(1295, 13315, 12);
	public static string MY() => emd[1296] ?? eme(1296, 13327, 16);
	public static string My() => emd[1297] ?? eme(1297, 13343, 13);
	public static string MZ() => emd[1298] ?? eme(1298, 13356, 10);
	public static string Mz() => emd[1299] ?? eme(1299, 13366, 15);
	public static string mA() => emd[1300] ?? eme(1300, 13381, 11);
	public static string ma() => emd[1301] ?? eme(1301, 13392, 13);
	public static string mB() => emd[1302] ?? eme(1302, 13405, 23);
	public static string mb() => emd[1303] ?? eme(1303, 13428, 14);
	public static string mC() => emd[1304] ?? eme(1304, 13442, 10);
	public static string mc() => emd[1305] ?? eme(1305, 13452, 11);
	public static string mD() => emd[1306] ?? eme(1306, 13463, 11);
	public static string md() => emd[1307] ?? eme(1307, 13474, 7);
	public static string mE() => emd[1308] ?? eme(1308, 13481, 18);
	public static string me() => emd[1309] ?? eme(1309, 13499, 8);
	public static string mF() => emd[1310] ?? eme(1310, 13507, 10);
	public static string mf() => emd[1311] ?? eme(1311, 13517, 17);
	public static string mG() => emd[1312] ?? eme(1312, 13534, 11);
	public static string mg() => emd[1313] ?? eme(1313, 13545, 8);
	public static string mH() => emd[1314] ?? eme(1314, 13553, 22);
	public static string mh() => emd[1315] ?? eme(1315, 13575, 9);
	public static string mI() => emd[1316] ?? eme(1316, 13584, 13);
	public static string mi() => emd[1317] ?? eme(1317, 13597, 11);
	public static string mJ() => emd[1318] ?? eme(1318, 13608, 6);
	public static string mj() => emd[1319] ?? eme(1319, 13614, 10);
	public static string mK() => emd[1320] ?? eme(1320, 13624, 7);
	public static string mk() => emd[1321] ?? eme(1321, 13631, 8);
	public static string mL() => emd[1322] ?? eme(1322, 13639, 15);
	public static string ml() => emd[1323] ?? eme(1323, 13654, 9);
	public static string mM() => emd[1324] ?? eme(1324, 13663, 16);
	public static string mm() => emd[1325] ?? eme(1325, 13679, 20);
	public static string mN() => emd[1326] ?? eme(1326, 13699, 20);
	public static string mn() => emd[1327] ?? eme(1327, 13719, 10);
	public static string mO() => emd[1328] ?? eme(1328, 13729, 10);
	public static string mo() => emd[1329] ?? eme(1329, 13739, 6);
	public static string mP() => emd[1330] ?? eme(1330, 13745, 11);
	public static string mp() => emd[1331] ?? eme(1331, 13756, 11);
	public static string mQ() => emd[1332] ?? eme(1332, 13767, 9);
	public static string mq() => emd[1333] ?? eme(1333, 13776, 14);
	public static string mR() => emd[1334] ?? eme(1334, 13790, 9);
	public static string mr() => emd[1335] ?? eme(1335, 13799, 14);
	public static string mS() => emd[1336] ?? eme(1336, 13813, 12);
	public static string ms() => emd[1337] ?? eme(1337, 13825, 15);
	public static string mT() => emd[1338] ?? eme(1338, 13840, 18);
	public static string mt() => emd[1339] ?? eme(1339, 13858, 10);
	public static string mU() => emd[1340] ?? eme(1340, 13868, 14);
	public static string mu() => emd[1341] ?? eme(1341, 13882, 4);
	public static string mV() => emd[1342] ?? eme(1342, 13886, 18);
	public static string mv() => emd[1343] ?? eme(1343, 13904, 13);
	public static string mW() => emd[1344] ?? eme(1344, 13917, 17);
	public static string mw() => emd[1345] ?? eme(1345, 13934, 8);
	public static string mX() => emd[1346] ?? eme(1346, 13942, 17);
	public static string mx() => emd[1347] ?? eme(1347, 13959, 16);
	public static string mY() => emd[1348] ?? eme(1348, 13975, 9);
	public static string my() => emd[1349] ?? eme(1349, 13984, 15);
	public static string mZ() => emd[1350] ?? eme(1350, 13999, 10);
	public static string mz() => emd[1351] ?? eme(1351, 14009, 15);
	public static string NA() => emd[1352] ?? eme(1352, 14024, 12);
	public static string Na() => emd[1353] ?? eme(1353, 14036, 14);
	public static string NB() => emd[1354] ?? eme(1354, 14050, 16);
	public static string Nb() => emd[1355] ?? eme(1355, 14066, 11);
	public static string NC() => emd[1356] ?? eme(1356, 14077, 16);
	public static string Nc() => emd[1357] ?? eme(1357, 14093, 12);
	public static string ND() => emd[1358] ?? eme(1358, 14105, 5);
	public static string Nd() => emd[1359] ?? eme(1359, 14110, 6);
	public static string NE() => emd[1360] ?? eme(1360, 14116, 11);
	public static string Ne() => emd[1361] ?? eme(1361, 14127, 21);
	public static string NF() => emd[1362] ?? eme(1362, 14148, 10);
	public static string Nf() => emd[1363] ?? eme(1363, 14158, 13);
	public static string NG() => emd[1364] ?? eme(1364, 14171, 15);
	public static string Ng() => emd[1365] ?? eme(1365, 14186, 8);
	public static string NH() => emd[1366] ?? eme(1366, 14194, 8);
	public static string Nh() => emd[1367] ?? eme(1367, 14202, 12);
	public static string NI() => emd[1368] ?? eme(1368, 14214, 10);
	public static string Ni() => emd[1369] ?? eme(1369, 14224, 13);
	public static string NJ() => emd[1370] ?? eme(1370, 14237, 15);
	public static string Nj() => emd[1371] ?? eme(1371, 14252, 13);
	public static string NK() => emd[1372] ?? eme(1372, 14265, 9);
	public static string Nk() => emd[1373] ?? eme(1373, 14274, 16);
	public static string NL() => emd[1374] ?? eme(1374, 14290, 3);
	public static string Nl() => emd[1375] ?? eme(1375, 14293, 10);
	public static string NM() => emd[1376] ?? eme(1376, 14303, 3);
	public static string Nm() => emd[1377] ?? eme(1377, 14306, 4);
	public static string NN() => emd[1378] ?? eme(1378, 14310, 16);
	public static string Nn() => emd[1379] ?? eme(1379, 14326, 18);
	public static string NO() => emd[1380] ?? eme(1380, 14344, 11);
	public static string No() => emd[1381] ?? eme(1381, 14355, 16);
	public static string NP() => emd[1382] ?? eme(1382, 14371, 19);
	public static string Np() => emd[1383] ?? eme(1383, 14390, 11);
	public static string NQ() => emd[1384] ?? eme(1384, 14401, 15);
	public static string Nq() => emd[1385] ?? eme(1385, 14416, 12);
	public static string NR() => emd[1386] ?? eme(1386, 14428, 9);
	public static string Nr() => emd[1387] ?? eme(1387, 14437, 13);
	public static string NS() => emd[1388] ?? eme(1388, 14450, 10);
	public static string Ns() => emd[1389] ?? eme(1389, 14460, 7);
	public static string NT() => emd[1390] ?? eme(1390, 14467, 12);
	public static string Nt() => emd[1391] ?? eme(1391, 14479, 12);
	public static string NU() => emd[1392] ?? eme(1392, 14491, 7);
	public static string Nu() => emd[1393] ?? eme(1393, 14498, 15);
	public static string NV() => emd[1394] ?? eme(1394, 14513, 19);
	public static string Nv() => emd[1395] ?? eme(1395, 14532, 14);
	public static string NW() => emd[1396] ?? eme(1396, 14546, 13);
	public static string Nw() => emd[1397] ?? eme(1397, 14559, 31);
	public static string NX() => emd[1398] ?? eme(1398, 14590, 31);
	public static string Nx() => emd[1399] ?? eme(1399, 14621, 20);
	public static string NY() => emd[1400] ?? eme(1400, 14641, 31);
	public static string Ny() => emd[1401] ?? eme(1401, 14672, 31);
	public static string NZ() => emd[1402] ?? eme(1402, 14703, 24);
	public static string Nz() => emd[1403] ?? eme(1403, 14727, 53);
	public static string nA() => emd[1404] ?? eme(1404, 14780, 43);
	public static string na() => emd[1405] ?? eme(1405, 14823, 17);
	public static string nB() => emd[1406] ?? eme(1406, 14840, 66);
	public static string nb() => emd[1407] ?? eme(1407, 14906, 58);
	public static string nC() => emd[1408] ?? eme(1408, 14964, 19);
	public static string nc() => emd[1409] ?? eme(1409, 14983, 22);
	public static string nD() => emd[1410] ?? eme(1410, 15005, 15);
	public static string nd() => emd[1411] ?? eme(1411, 15020, 16);
	public static string nE() => emd[1412] ?? eme(1412, 15036, 25);
	public static string ne() => emd[1413] ?? eme(1413, 15061, 19);
	public static string nF() => emd[1414] ?? eme(1414, 15080, 18);
	public static string nf() => emd[1415] ?? eme(1415, 15098, 42);
	public static string nG() => emd[1416] ?? eme(1416, 15140, 27);
	public static string ng() => emd[1417] ?? eme(1417, 15167, 18);
	public static string nH() => emd[1418] ?? eme(1418, 15185, 45);
	public static string nh() => emd[1419] ?? eme(1419, 15230, 27);
	public static string nI() => emd[1420] ?? eme(1420, 15257, 16);
	public static string ni() => emd[1421] ?? eme(1421, 15273, 26);
	public static string nJ() => emd[1422] ?? eme(1422, 15299, 30);
	public static string nj() => emd[1423] ?? eme(1423, 15329, 15);
	public static string nK() => emd[1424] ?? eme(1424, 15344, 30);
	public static string nk() => emd[1425] ?? eme(1425, 15374, 18);
	public static string nL() => emd[1426] ?? eme(1426, 15392, 13);
	public static string nl() => emd[1427] ?? eme(1427, 15405, 30);
	public static string nM() => emd[1428] ?? eme(1428, 15435, 17);
	public static string nm() => emd[1429] ?? eme(1429, 15452, 11);
	public static string nN() => emd[1430] ?? eme(1430, 15463, 6);
	public static string nn() => emd[1431] ?? eme(1431, 15469, 5);
	public static string nO() => emd[1432] ?? eme(1432, 15474, 8);
	public static string no() => emd[1433] ?? eme(1433, 15482, 10);
	public static string nP() => emd[1434] ?? eme(1434, 15492, 2);
	public static string np() => emd[1435] ?? eme(1435, 15494, 11);
	public static string nQ() => emd[1436] ?? eme(1436, 15505, 10);
	public static string nq() => emd[1437] ?? eme(1437, 15515, 5);
	public static string nR() => emd[1438] ?? eme(1438, 15520, 9);
	public static string nr() => emd[1439] ?? eme(1439, 15529, 3);
	public static string nS() => emd[1440] ?? eme(1440, 15532, 3);
	public static string ns() => emd[1441] ?? eme(1441, 15535, 8);
	public static string nT() => emd[1442] ?? eme(1442, 15543, 6);
	public static string nt() => emd[1443] ?? eme(1443, 15549, 2);
	public static string nU() => emd[1444] ?? eme(1444, 15551, 12);
	public static string nu() => emd[1445] ?? eme(1445, 15563, 11);
	public static string nV() => emd[1446] ?? eme(1446, 15574, 7);
	public static string nv() => emd[1447] ?? eme(1447, 15581, 9);
	public static string nW() => emd[1448] ?? eme(1448, 15590, 11);
	public static string nw() => emd[1449] ?? eme(1449, 15601, 11);
	public static string nX() => emd[1450] ?? eme(1450, 15612, 10);
	public static string nx() => emd[1451] ?? eme(1451, 15622, 5);
	public static string nY() => emd[1452] ?? eme(1452, 15627, 5);
	public static string ny() => emd[1453] ?? eme(1453, 15632, 12);
	public static string nZ() => emd[1454] ?? eme(1454, 15644, 11);
	public static string nz() => emd[1455] ?? eme(1455, 15655, 7);
	public static string OA() => emd[1456] ?? eme(1456, 15662, 12);
	public static string Oa() => emd[1457] ?? eme(1457, 15674, 16);
	public static string OB() => emd[1458] ?? eme(1458, 15690, 9);
	public static string Ob() => emd[1459] ?? eme(1459, 15699, 10);
	public static string OC() => emd[1460] ?? eme(1460, 15709, 14);
	public static string Oc() => emd[1461] ?? eme(1461, 15723, 11);
	public static string OD() => emd[1462] ?? eme(1462, 15734, 11);
	public static string Od() => emd[1463] ?? eme(1463, 15745, 13);
	public static string OE() => emd[1464] ?? eme(1464, 15758, 12);
	public static string Oe() => emd[1465] ?? eme(1465, 15770, 11);
	public static string OF() => emd[1466] ?? eme(1466, 15781, 13);
	public static string Of() => emd[1467] ?? eme(1467, 15794, 12);
	public static string OG() => emd[1468] ?? eme(1468, 15806, 18);
	public static string Og() => emd[1469] ?? eme(1469, 15824, 16);
	public static string OH() => emd[1470] ?? eme(1470, 15840, 14);
	public static string Oh() => emd[1471] ?? eme(1471, 15854, 11);
	public static string OI() => emd[1472] ?? eme(1472, 15865, 36);
	public static string Oi() => emd[1473] ?? eme(1473, 15901, 36);
	public static string OJ() => emd[1474] ?? eme(1474, 15937, 12);
	public static string Oj() => emd[1475] ?? eme(1475, 15949, 29);
	public static string OK() => emd[1476] ?? eme(1476, 15978, 26);
	public static string Os() => emd[1493] ?? eme(1493, 16004, 17);
	public static string OT() => emd[1494] ?? eme(1494, 16021, 14);
	public static string ol() => emd[1531] ?? eme(1531, 16035, 3);
	public static string oP() => emd[1538] ?? eme(1538, 16038, 1);
	public static string PI() => emd[1576] ?? eme(1576, 16039, 6);
	public static string Pi() => emd[1577] ?? eme(1577, 16045, 5);
	public static string PJ() => emd[1578] ?? eme(1578, 16050, 5);
	public static string Pj() => emd[1579] ?? eme(1579, 16055, 22);
	public static string PK() => emd[1580] ?? eme(1580, 16077, 15);
	public static string Pk() => emd[1581] ?? eme(1581, 16092, 18);
	public static string PL() => emd[1582] ?? eme(1582, 16110, 10);
	public static string Pl() => emd[1583] ?? eme(1583, 16120, 19);
	public static string PM() => emd[1584] ?? eme(1584, 16139, 22);
	public static string Pm() => emd[1585] ?? eme(1585, 16161, 26);
	public static string PN() => emd[1586] ?? eme(1586, 16187, 14);
	public static string Po() => emd[1589] ?? eme(1589, 16201, 23);
	public static string Pq() => emd[1593] ?? eme(1593, 16224, 101);
	public static string PR() => emd[1594] ?? eme(1594, 16325, 1);
	public static string Pr() => emd[1595] ?? eme(1595, 16326, 12);
	public static string PS() => emd[1596] ?? eme(1596, 16338, 7);
	public static string PT() => emd[1598] ?? eme(1598, 16345, 22);
	public static string PV() => emd[1602] ?? eme(1602, 16367, 8);
	public static string PW() => emd[1604] ?? eme(1604, 16375, 8);
	public static string Pw() => emd[1605] ?? eme(1605, 16383, 26);
	public static string PY() => emd[1608] ?? eme(1608, 16409, 7);
	public static string pA() => emd[1612] ?? eme(1612, 16416, 25);
	public static string pa() => emd[1613] ?? eme(1613, 16441, 29);
	public static string pB() => emd[1614] ?? eme(1614, 16470, 27);
	public static string pb() => emd[1615] ?? eme(1615, 16497, 16);
	public static string pC() => emd[1616] ?? eme(1616, 16513, 24);
	public static string pc() => emd[1617] ?? eme(1617, 16537, 21);
	public static string pD() => emd[1618] ?? eme(1618, 16558, 12);
	public static string pd() => emd[1619] ?? eme(1619, 16570, 11);
	public static string pE() => emd[1620] ?? eme(1620, 16581, 19);
	public static string pe() => emd[1621] ?? eme(1621, 16600, 16);
	public static string pF() => emd[1622] ?? eme(1622, 16616, 9);
	public static string pf() => emd[1623] ?? eme(1623, 16625, 14);
	public static string pG() => emd[1624] ?? eme(1624, 16639, 10);
	public static string pg() => emd[1625] ?? eme(1625, 16649, 7);
	public static string pH() => emd[1626] ?? eme(1626, 16656, 2);
	public static string ph() => emd[1627] ?? eme(1627, 16658, 13);
	public static string pI() => emd[1628] ?? eme(1628, 16671, 11);
	public static string pi() => emd[1629] ?? eme(1629, 16682, 21);
	public static string pJ() => emd[1630] ?? eme(1630, 16703, 20);
	public static string pj() => emd[1631] ?? eme(1631, 16723, 18);
	public static string pK() => emd[1632] ?? eme(1632, 16741, 10);
	public static string pk() => emd[1633] ?? eme(1633, 16751, 18);
	public static string pL() => emd[1634] ?? eme(1634, 16769, 21);
	public static string pl() => emd[1635] ?? eme(1635, 16790, 25);
	public static string pM() => emd[1636] ?? eme(1636, 16815, 21);
	public static string pm() => emd[1637] ?? eme(1637, 16836, 15);
	public static string pN() => emd[1638] ?? eme(1638, 16851, 23);
	public static string pn() => emd[1639] ?? eme(1639, 16874, 21);
	public static string px() => emd[1659] ?? eme(1659, 16895, 89);
	public static string pY() => emd[1660] ?? eme(1660, 16984, 67);
	public static string Qc() => emd[1669] ?? eme(1669, 17051, 3);
	public static string Qm() => emd[1689] ?? eme(1689, 17054, 2);
	public static string QN() => emd[1690] ?? eme(1690, 17056, 2);
	public static string Qn() => emd[1691] ?? eme(1691, 17058, 3);
	public static string QZ() => emd[1714] ?? eme(1714, 17061, 5);
	public static string Qz() => emd[1715] ?? eme(1715, 17066, 5);
	public static string qA() => emd[1716] ?? eme(1716, 17071, 12);
	public static string qa() => emd[1717] ?? eme(1717, 17083, 10);
	public static string qC() => emd[1720] ?? eme(1720, 17093, 17);
	public static string qH() => emd[1730] ?? eme(1730, 17110, 40);
	public static string qh() => emd[1731] ?? eme(1731, 17150, 35);
	public static string qI() => emd[1732] ?? eme(1732, 17185, 17);
	public static string qi() => emd[1733] ?? eme(1733, 17202, 22);
	public static string qJ() => emd[1734] ?? eme(1734, 17224, 3);
	public static string RT() => emd[1806] ?? eme(1806, 17227, 8);
	public static string Rt() => emd[1807] ?? eme(1807, 17235, 17);
	public static string RU() => emd[1808] ?? eme(1808, 17252, 60);
	public static string Ru() => emd[1809] ?? eme(1809, 17312, 17);
	public static string RV() => emd[1810] ?? eme(1810, 17329, 20);
	public static string Rv() => emd[1811] ?? eme(1811, 17349, 4);
	public static string RW() => emd[1812] ?? eme(1812, 17353, 5);
	public static string Rw() => emd[1813] ?? eme(1813, 17358, 2);
	public static string RX() => emd[1814] ?? eme(1814, 17360, 7);
	public static string Rx() => emd[1815] ?? eme(1815, 17367, 7);
	public static string RY() => emd[1816] ?? eme(1816, 17374, 7);
	public static string Ry() => emd[1817] ?? eme(1817, 17381, 7);
	public static string rH() => emd[1834] ?? eme(1834, 17388, 7);
	public static string tl() => emd[2051] ?? eme(2051, 17395, 3);
	public static string tM() => emd[2052] ?? eme(2052, 17398, 23);
	public static string tm() => emd[2053] ?? eme(2053, 17421, 15);
	public static string tN() => emd[2054] ?? eme(2054, 17436, 14);
	public static string tn() => emd[2055] ?? eme(2055, 17450, 9);
	public static string tO() => emd[2056] ?? eme(2056, 17459, 5);
	public static string to() => emd[2057] ?? eme(2057, 17464, 3);
	public static string tQ() => emd[2060] ?? eme(2060, 17467, 13);
	public static string tq() => emd[2061] ?? eme(2061, 17480, 9);
	public static string VA() => emd[2184] ?? eme(2184, 17489, 6);
	public static string abD() => emd[2866] ?? eme(2866, 17495, 6);
	public static string aRj() => emd[4491] ?? eme(4491, 17501, 11);
	public static string asA() => emd[4628] ?? eme(4628, 17512, 34);
	public static string asa() => emd[4629] ?? eme(4629, 17546, 3);
	public static string asB() => emd[4630] ?? eme(4630, 17549, 34);

	private static readonly (int, string)[] emt =
	{
		(928, "Zalroren"), // g
		(1110, "TotalQuantity"), // m
		(1123, "Supervisor"), // N
		(1209, "Title"), // O
		(1214, "WorkType"), // o
		(1756, "ParentTask"), // v
		(2886, "BuildMeetingMinutesRows"), // aK
		(3088, "•  "), // aR
		(3204, "     "), // au
		(3359, "DrawMeetingMinutesPage"), // aX
		(3492, "PrintMeetingPageAatLayout"), // ay
		(4009, ""), // BG
		(4809, "Zalroren.pnp/PLNT-container/AES-256-GCM/key#02"), // Br
		(5098, "en"), // Bv
		(5105, "system"), // Bw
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
		(8377, " ("), // db
		(8452, "Kiến trúc"), // Fu
		(8464, "/"), // IK
		(8465, "MenuFile"), // it
		(8473, "Tệp"), // iU
		(8478, "File"), // iu
		(8482, "MenuNew"), // iV
		(8489, "Mới"), // iv
		(8494, "New"), // iW
		(8497, "MenuOpen"), // iw
		(8505, "Mở..."), // iX
		(8512, "Open..."), // ix
		(8519, "MenuSave"), // iY
		(8527, "Lưu"), // iy
		(8531, "Save"), // iZ
		(8535, "MenuSaveAs"), // iz
		(8545, "Lưu thành..."), // JA
		(8559, "Save As..."), // Ja
		(8569, "MenuRecentFiles"), // JB
		(8584, "Tệp gần đây"), // Jb
		(8601, "Recent Files"), // JC
		(8613, "MenuExportPdf"), // Jc
		(8626, "Xuất báo cáo PDF..."), // JD
		(8649, "Export PDF Report..."), // Jd
		(8669, "MenuExportExcel"), // JE
		(8684, "Xuất Excel..."), // Je
		(8699, "Export to Excel..."), // JF
		(8717, "MenuPrint"), // Jf
		(8726, "In..."), // JG
		(8731, "Print..."), // Jg
		(8739, "MenuExit"), // JH
		(8747, "Thoát"), // Jh
		(8753, "Exit"), // JI
		(8757, "MenuEdit"), // Ji
		(8765, "Chỉnh sửa"), // JJ
		(8778, "Edit"), // Jj
		(8782, "MenuUndo"), // JK
		(8790, "Hoàn tác"), // Jk
		(8800, "Undo"), // JL
		(8804, "MenuRedo"), // Jl
		(8812, "Làm lại"), // JM
		(8822, "Redo"), // Jm
		(8826, "MenuView"), // JN
		(8834, "Xem"), // Jn
		(8837, "View"), // JO
		(8841, "MenuHeatmap"), // Jo
		(8852, "Bản đồ nhiệt tiến độ"), // JP
		(8884, "Progress Heatmap"), // Jp
		(8900, "MenuHideTaskCallouts"), // JQ
		(8920, "Ẩn chú thích công việc"), // Jq
		(8949, "Hide Task Callouts"), // JR
		(8967, "MenuFitView"), // Jr
		(8978, "Vừa khung nhìn"), // JS
		(8995, "Fit to View"), // Js
		(9006, "MenuFullScreen"), // JT
		(9020, "Toàn màn hình"), // Jt
		(9036, "Full Screen"), // JU
		(9047, "MenuLanguage"), // Ju
		(9059, "Ngôn ngữ"), // JV
		(9070, "Language"), // Jv
		(9078, "LanguageVietnamese"), // JW
		(9096, "Tiếng Việt"), // Jw
		(9110, "Vietnamese"), // JX
		(9120, "LanguageEnglish"), // Jx
		(9135, "Tiếng Anh"), // JY
		(9146, "English"), // Jy
		(9153, "MenuTheme"), // JZ
		(9162, "Giao diện"), // Jz
		(9173, "Theme"), // jA
		(9178, "ThemeLight"), // ja
		(9188, "Sáng"), // jB
		(9193, "Light"), // jb
		(9198, "ThemeDark"), // jC
		(9207, "Tối"), // jc
		(9212, "Dark"), // jD
		(9216, "ThemeSystem"), // jd
		(9227, "Theo hệ thống"), // jE
		(9244, "Follow System"), // je
		(9257, "MenuSimulation"), // jF
		(9271, "Mô phỏng tiến độ"), // jf
		(9295, "Schedule Simulation"), // jG
		(9314, "SimulationStepBack"), // jg
		(9332, "Lùi một ngày"), // jH
		(9348, "Step Back"), // jh
		(9357, "SimulationStepForward"), // jI
		(9378, "Tiến một ngày"), // ji
		(9396, "Step Forward"), // jJ
		(9408, "SimulationClose"), // jj
		(9423, "Đóng mô phỏng"), // jK
		(9441, "Close Simulation"), // jk
		(9457, "Zoom100"), // jL
		(9464, "100%"), // jl
		(9468, "MenuZoomPresets"), // jM
		(9483, "Mức thu phóng"), // jm
		(9499, "Zoom Presets"), // jN
		(9511, "MenuTools"), // jn
		(9520, "Công cụ"), // jO
		(9530, "Tools"), // jo
		(9535, "DataTransfer"), // jP
		(9547, "Chuyển dữ liệu..."), // jp
		(9570, "Data Transfer..."), // jQ
		(9586, "ManageZoneTemplates"), // jq
		(9605, "Quản lý mẫu khu vực..."), // jR
		(9634, "Manage Zone Templates..."), // jr
		(9658, "FindTask"), // jS
		(9666, "Tìm công việc..."), // js
		(9686, "Find Task..."), // jT
		(9698, "CommandPalette"), // jt
		(9712, "Bảng lệnh..."), // jU
		(9728, "Command Palette..."), // ju
		(9746, "QuickAccessSettings"), // jV
		(9765, "Tùy chỉnh truy cập nhanh..."), // jv
		(9797, "Customize Quick Access..."), // jW
		(9822, "KanbanView"), // jw
		(9832, "Bảng Kanban"), // jX
		(9845, "Kanban Board"), // jx
		(9857, "ProjectDataSheet"), // jY
		(9873, "Bảng dữ liệu dự án..."), // jy
		(9903, "Project Data Sheet..."), // jZ
		(9924, "BatchConversion"), // jz
		(9939, "Chuyển đổi hàng loạt..."), // KA
		(9970, "Batch Conversion..."), // Ka
		(9989, "MenuSettings"), // KB
		(10001, "Cài đặt..."), // Kb
		(10015, "Settings..."), // KC
		(10026, "ExportCsv"), // Kc
		(10035, "Xuất CSV..."), // KD
		(10048, "Export CSV..."), // Kd
		(10061, "ImportExcel"), // KE
		(10072, "Nhập từ Excel..."), // Ke
		(10092, "Import from Excel..."), // KF
		(10112, "LicenseActivation"), // Kf
		(10129, "Kích hoạt bản quyền..."), // KG
		(10158, "Activate License..."), // Kg
		(10177, "MenuSheet"), // KH
		(10186, "Bản vẽ"), // Kh
		(10196, "Sheet"), // KI
		(10201, "AddSheet"), // Ki
		(10209, "Thêm bản vẽ..."), // KJ
		(10228, "Add Sheet..."), // Kj
		(10240, "RenameSheet"), // KK
		(10251, "Đổi tên bản vẽ..."), // Kk
		(10276, "Rename Sheet..."), // KL
		(10291, "ReplaceSheetImage"), // Kl
		(10308, "Thay ảnh..."), // KM
		(10321, "Replace Image..."), // Km
		(10337, "PreviousSheet"), // KN
		(10350, "Bản vẽ trước"), // Kn
		(10369, "Previous Sheet"), // KO
		(10383, "NextSheet"), // Ko
		(10392, "Bản vẽ tiếp theo"), // KP
		(10414, "Next Sheet"), // Kp
		(10424, "DuplicateSheet"), // KQ
		(10438, "Sao chép"), // Kq
		(10447, "Duplicate"), // KR
		(10456, "ComparePhotos"), // Kr
		(10469, "So sánh ảnh..."), // KS
		(10486, "Compare Photos..."), // Ks
		(10503, "MenuHelp"), // KT
		(10511, "Trợ giúp"), // Kt
		(10522, "Help"), // KU
		(10526, "UserGuide"), // Ku
		(10535, "Hướng dẫn sử dụng"), // KV
		(10561, "User Guide"), // Kv
		(10571, "KeyboardShortcuts"), // KW
		(10588, "Phím tắt"), // Kw
		(10599, "Keyboard Shortcuts"), // KX
		(10617, "CheckForUpdates"), // Kx
		(10632, "Kiểm tra cập nhật..."), // KY
		(10658, "Check for Updates..."), // Ky
		(10678, "About"), // KZ
		(10683, "Giới thiệu Zalroren"), // Kz
		(10706, "About Zalroren"), // kA
		(10720, "LanguageNameEnglish"), // ka
		(10739, "ToolPoint"), // kB
		(10748, "Điểm"), // kb
		(10755, "Point"), // kC
		(10760, "StatusReady"), // kc
		(10771, "Sẵn sàng"), // kD
		(10782, "Ready"), // kd
		(10787, "ShapePoint"), // kE
		(10797, "Điểm ghim"), // ke
		(10809, "Pin Point"), // kF
		(10818, "ShapeRectangle"), // kf
		(10832, "Hình chữ nhật"), // kG
		(10850, "Rectangle"), // kg
		(10859, "ShapeCircle"), // kH
		(10870, "Hình tròn"), // kh
		(10881, "Circle"), // kI
		(10887, "ShapeArrow"), // ki
		(10897, "Mũi tên"), // kJ
		(10906, "Arrow"), // kj
		(10911, "ShapeLine"), // kK
		(10920, "Đường thẳng"), // kk
		(10937, "Line"), // kL
		(10941, "ShapePolygon"), // kl
		(10953, "Đa giác"), // kM
		(10962, "Polygon"), // km
		(10969, "ShapeCloud"), // kN
		(10979, "Đám mây"), // kn
		(10989, "Cloud"), // kO
		(10994, "PinNameRectangle"), // ko
		(11010, "Vùng"), // kP
		(11015, "Area"), // kp
		(11019, "PinNameCircle"), // kQ
		(11032, "Vòng tròn"), // kq
		(11043, "Round Area"), // kR
		(11053, "PinNameArrow"), // kr
		(11065, "Chỉ dẫn"), // kS
		(11076, "Pointer"), // ks
		(11083, "PinNameLine"), // kT
		(11094, "Đoạn"), // kt
		(11101, "Segment"), // kU
		(11108, "PinNamePolygon"), // ku
		(11122, "Vùng đa giác"), // kV
		(11137, "Polygon Area"), // kv
		(11149, "PinNameCloud"), // kW
		(11161, "Note"), // kw
		(11165, "ZoneDefaultName"), // kX
		(11180, "Zone"), // kx
		(11184, "ZoomIn"), // kY
		(11190, "Phóng to"), // ky
		(11199, "Zoom In"), // kZ
		(11206, "ZoomOut"), // kz
		(11213, "Thu nhỏ"), // LA
		(11222, "Zoom Out"), // La
		(11230, "ZoomActualSize"), // LB
		(11244, "Kích thước thực"), // Lb
		(11265, "Actual Size"), // LC
		(11276, "LockZoom"), // Lc
		(11284, "Khóa thu phóng"), // LD
		(11300, "Lock Zoom"), // Ld
		(11309, "FitPage"), // LE
		(11316, "Vừa trang"), // Le
		(11327, "Fit Page"), // LF
		(11335, "FitWidth"), // Lf
		(11343, "Vừa chiều rộng"), // LG
		(11363, "Fit Width"), // Lg
		(11372, "UnlockZoom"), // LH
		(11382, "Mở khóa thu phóng"), // Lh
		(11403, "Unlock Zoom"), // LI
		(11414, "OrthoMode"), // Li
		(11423, "Chế độ vuông góc"), // LJ
		(11446, "Ortho Mode"), // Lj
		(11456, "ShowTaskCallouts"), // LK
		(11472, "Hiện chú thích công việc"), // Lk
		(11503, "Show Task Callouts"), // LL
		(11521, "ToggleHeatmap"), // Ll
		(11534, "Bản đồ nhiệt"), // LM
		(11553, "Heatmap"), // Lm
		(11560, "TogglePinList"), // LN
		(11573, "Ẩn/hiện danh sách khu vực"), // Ln
		(11605, "Show/Hide Zone List"), // LO
		(11624, "SimulationPlay"), // Lo
		(11638, "Phát mô phỏng"), // LP
		(11655, "Play Simulation"), // Lp
		(11670, "SimulationStop"), // LQ
		(11684, "Dừng mô phỏng"), // Lq
		(11702, "Stop Simulation"), // LR
		(11717, "SimulationSpeed"), // Lr
		(11732, "Tốc độ"), // LS
		(11743, "Speed"), // Ls
		(11748, "RenameItem"), // LT
		(11758, "Đổi tên"), // Lt
		(11769, "Rename"), // LU
		(11775, "PinProperties"), // Lu
		(11788, "Thuộc tính..."), // LV
		(11804, "Properties..."), // Lv
		(11817, "ChangeColor"), // LW
		(11828, "Đổi màu..."), // Lw
		(11842, "Change Color..."), // LX
		(11857, "LockPin"), // Lx
		(11864, "Khóa"), // LY
		(11869, "Lock"), // Ly
		(11873, "UnlockPin"), // LZ
		(11882, "Mở khóa"), // Lz
		(11892, "Unlock"), // lA
		(11898, "BringToFront"), // la
		(11910, "Đưa lên trên"), // lB
		(11926, "Bring to Front"), // lb
		(11940, "SendToBack"), // lC
		(11950, "Đưa xuống dưới"), // lc
		(11971, "Send to Back"), // lD
		(11983, "ShowLabel"), // ld
		(11992, "Hiện nhãn"), // lE
		(12004, "Show Label"), // le
		(12014, "HideLabel"), // lF
		(12023, "Ẩn nhãn"), // lf
		(12033, "Hide Label"), // lG
		(12043, "DeleteZone"), // lg
		(12053, "Xóa khu vực"), // lH
		(12067, "Delete Zone"), // lh
		(12078, "DeleteZoneConfirm"), // lI
		(12095, "Bạn có chắc muốn xóa khu vực này?"), // li
		(12139, "Are you sure you want to delete this zone?"), // lJ
		(12181, "SheetsTitle"), // lj
		(12192, "Bản vẽ mặt bằng"), // lK
		(12215, "Floor Plans"), // lk
		(12226, "ZoneListTitle"), // lL
		(12239, "Danh sách khu vực"), // ll
		(12259, "Zone List"), // lM
		(12268, "NoZoneSelected"), // lm
		(12282, "Chưa chọn khu vực"), // lN
		(12304, "No zone selected"), // ln
		(12320, "ColumnNumber"), // lO
		(12332, "ColumnZoneName"), // lo
		(12346, "Tên khu vực"), // lP
		(12360, "Zone Name"), // lp
		(12369, "ColumnProgress"), // lQ
		(12383, "HideCallout"), // lq
		(12394, "Ẩn chú thích"), // lR
		(12410, "Hide Callout"), // lr
		(12422, "ColumnTaskCount"), // lS
		(12437, "Số việc"), // ls
		(12448, "Tasks"), // lT
		(12453, "ZoneCountFormat"), // lt
		(12468, "{0} khu vực"), // lU
		(12481, "{0} zones"), // lu
		(12490, "DateRangeLabel"), // lV
		(12504, "Thời gian: "), // lv
		(12517, "Period: "), // lW
		(12525, "AverageProgress"), // lw
		(12540, "Tiến độ trung bình"), // lX
		(12564, "Average Progress"), // lx
		(12580, "CancelPlacement"), // lY
		(12595, "Hủy"), // ly
		(12600, "Cancel"), // lZ
		(12606, "PlacementInstructions"), // lz
		(12627, "Nhấp vào bản vẽ để đặt vị trí công việc"), // MA
		(12685, "Click on the plan to place the task"), // Ma
		(12720, "AddZonePhoto"), // MB
		(12732, "Thêm ảnh..."), // Mb
		(12746, "Add Photo..."), // MC
		(12758, "DropImageHere"), // Mc
		(12771, "Thả ảnh vào đây"), // MD
		(12793, "Drop image here"), // Md
		(12808, "ZonePhotos"), // ME
		(12818, "Ảnh khu vực"), // Me
		(12833, "Zone Photos"), // MF
		(12844, "SetAsCover"), // Mf
		(12854, "Đặt làm ảnh đại diện"), // MG
		(12885, "Set as Cover"), // Mg
		(12897, "PasteImage"), // MH
		(12907, "Dán ảnh"), // Mh
		(12917, "Paste Image"), // MI
		(12928, "ScreenCapture"), // Mi
		(12941, "Chụp màn hình"), // MJ
		(12958, "Screen Capture"), // Mj
		(12972, "OpenImage"), // MK
		(12981, "Mở ảnh"), // Mk
		(12991, "Open Image"), // ML
		(13001, "DeleteItem"), // Ml
		(13011, "Xóa"), // MM
		(13015, "Delete"), // Mm
		(13021, "DeletePhoto"), // MN
		(13032, "Xóa ảnh"), // Mn
		(13042, "Delete Photo"), // MO
		(13054, "ReplaceImage"), // Mo
		(13066, "NoPhoto"), // MP
		(13073, "Chưa có ảnh"), // Mp
		(13088, "No photo"), // MQ
		(13096, "DeletePhotoConfirm"), // Mq
		(13114, "Bạn có chắc muốn xóa ảnh này?"), // MR
		(13154, "Are you sure you want to delete this photo?"), // Mr
		(13197, "SelectImageTitle"), // MS
		(13213, "Chọn ảnh"), // Ms
		(13225, "Select Image"), // MT
		(13237, "NoteLabel"), // Mt
		(13246, "Ghi chú:"), // MU
		(13255, "Note:"), // Mu
		(13260, "ZoneNotes"), // MV
		(13269, "Ghi chú khu vực"), // Mv
		(13287, "Zone Notes"), // MW
		(13297, "StatusLocked"), // Mw
		(13309, "Locked"), // MX
		(13315, "ExportReport"), // Mx
		(13327, "Xuất báo cáo"), // MY
		(13343, "Export Report"), // My
		(13356, "OpenFolder"), // MZ
		(13366, "Mở thư mục"), // Mz
		(13381, "Open Folder"), // mA
		(13392, "ShowCompleted"), // ma
		(13405, "Hiện việc đã xong"), // mB
		(13428, "Show Completed"), // mb
		(13442, "AssignWork"), // mC
		(13452, "Giao việc"), // mc
		(13463, "Assign Work"), // mD
		(13474, "AddTask"), // md
		(13481, "Thêm công việc"), // mE
		(13499, "Add Task"), // me
		(13507, "DeleteTask"), // mF
		(13517, "Xóa công việc"), // mf
		(13534, "Delete Task"), // mG
		(13545, "CopyTask"), // mg
		(13553, "Sao chép công việc"), // mH
		(13575, "Copy Task"), // mh
		(13584, "DuplicateItem"), // mI
		(13597, "Nhân bản"), // mi
		(13608, "MoveUp"), // mJ
		(13614, "Lên trên"), // mj
		(13624, "Move Up"), // mK
		(13631, "MoveDown"), // mk
		(13639, "Xuống dưới"), // mL
		(13654, "Move Down"), // ml
		(13663, "ColumnVisibility"), // mM
		(13679, "Ẩn/hiện cột..."), // mm
		(13699, "Show/Hide Columns..."), // mN
		(13719, "ManageMenu"), // mn
		(13729, "Quản lý"), // mO
		(13739, "Manage"), // mo
		(13745, "ColumnIndex"), // mP
		(13756, "ColumnTitle"), // mp
		(13767, "Task Name"), // mQ
		(13776, "ColumnWorkType"), // mq
		(13790, "Work Type"), // mR
		(13799, "ColumnAssignee"), // mr
		(13813, "ColumnStatus"), // mS
		(13825, "ColumnStartDate"), // ms
		(13840, "Ngày bắt đầu"), // mT
		(13858, "Start Date"), // mt
		(13868, "ColumnDuration"), // mU
		(13882, "Days"), // mu
		(13886, "ColumnDurationDays"), // mV
		(13904, "ColumnEndDate"), // mv
		(13917, "Ngày kết thúc"), // mW
		(13934, "End Date"), // mw
		(13942, "ColumnPredecessor"), // mX
		(13959, "ColumnPlannedQty"), // mx
		(13975, "Total Qty"), // mY
		(13984, "ColumnActualQty"), // my
		(13999, "Actual Qty"), // mZ
		(14009, "ColumnWorkforce"), // mz
		(14024, "ColumnMethod"), // NA
		(14036, "ColumnMaterial"), // Na
		(14050, "ColumnDesignSpec"), // NB
		(14066, "Design Spec"), // Nb
		(14077, "ColumnSupervisor"), // NC
		(14093, "ColumnPhotos"), // Nc
		(14105, "Ảnh"), // ND
		(14110, "Photos"), // Nd
		(14116, "ColumnNotes"), // NE
		(14127, "Ghi chú công việc"), // Ne
		(14148, "Task Notes"), // NF
		(14158, "ColumnSignOff"), // Nf
		(14171, "Ký xác nhận"), // NG
		(14186, "Sign-off"), // Ng
		(14194, "ColumnQC"), // NH
		(14202, "Nghiệm thu"), // Nh
		(14214, "Inspection"), // NI
		(14224, "ColumnDocType"), // Ni
		(14237, "Loại hồ sơ"), // NJ
		(14252, "Document Type"), // Nj
		(14265, "ColumnWBS"), // NK
		(14274, "Hạng mục cha"), // Nk
		(14290, "WBS"), // NL
		(14293, "ColumnCode"), // Nl
		(14303, "Mã"), // NM
		(14306, "Code"), // Nm
		(14310, "StatusNotStarted"), // NN
		(14326, "Chưa bắt đầu"), // Nn
		(14344, "Not Started"), // NO
		(14355, "StatusInProgress"), // No
		(14371, "Đang thực hiện"), // NP
		(14390, "In Progress"), // Np
		(14401, "StatusCompleted"), // NQ
		(14416, "Hoàn thành"), // Nq
		(14428, "Completed"), // NR
		(14437, "StatusOverdue"), // Nr
		(14450, "Quá hạn"), // NS
		(14460, "Overdue"), // Ns
		(14467, "StatusOnHold"), // NT
		(14479, "Tạm dừng"), // Nt
		(14491, "On Hold"), // NU
		(14498, "MsgProjectSaved"), // Nu
		(14513, "Đã lưu dự án."), // NV
		(14532, "Project saved."), // Nv
		(14546, "MsgSaveFailed"), // NW
		(14559, "Không thể lưu dự án: {0}"), // Nw
		(14590, "Could not save the project: {0}"), // NX
		(14621, "MsgLoadProjectFailed"), // Nx
		(14641, "Không thể mở dự án: {0}"), // NY
		(14672, "Could not open the project: {0}"), // Ny
		(14703, "MsgFileNotFoundOrDeleted"), // NZ
		(14727, "Không tìm thấy tệp hoặc tệp đã bị xóa."), // Nz
		(14780, "The file was not found or has been deleted."), // nA
		(14823, "MsgUnsavedChanges"), // na
		(14840, "Dự án có thay đổi chưa lưu. Bạn có muốn lưu không?"), // nB
		(14906, "The project has unsaved changes. Do you want to save them?"), // nb
		(14964, "TitleUnsavedChanges"), // nC
		(14983, "Thay đổi chưa lưu"), // nc
		(15005, "Unsaved Changes"), // nD
		(15020, "MsgNoProjectOpen"), // nd
		(15036, "Chưa mở dự án nào."), // nE
		(15061, "No project is open."), // ne
		(15080, "MsgSelectZoneFirst"), // nF
		(15098, "Vui lòng chọn một khu vực trước."), // nf
		(15140, "Please select a zone first."), // nG
		(15167, "MsgSelectTaskFirst"), // ng
		(15185, "Vui lòng chọn một công việc trước."), // nH
		(15230, "Please select a task first."), // nh
		(15257, "MsgExportSuccess"), // nI
		(15273, "Xuất tệp thành công."), // ni
		(15299, "Export completed successfully."), // nJ
		(15329, "MsgExportFailed"), // nj
		(15344, "Xuất tệp thất bại: {0}"), // nK
		(15374, "Export failed: {0}"), // nk
		(15392, "NoRecentFiles"), // nL
		(15405, "(Không có tệp gần đây)"), // nl
		(15435, "(No recent files)"), // nM
		(15452, "ButtonClose"), // nm
		(15463, "Đóng"), // nN
		(15469, "Close"), // nn
		(15474, "ButtonOK"), // nO
		(15482, "Đồng ý"), // no
		(15492, "OK"), // nP
		(15494, "ButtonApply"), // np
		(15505, "Áp dụng"), // nQ
		(15515, "Apply"), // nq
		(15520, "ButtonYes"), // nR
		(15529, "Có"), // nr
		(15532, "Yes"), // nS
		(15535, "ButtonNo"), // ns
		(15543, "Không"), // nT
		(15549, "No"), // nt
		(15551, "TitleWarning"), // nU
		(15563, "Cảnh báo"), // nu
		(15574, "Warning"), // nV
		(15581, "TitleInfo"), // nv
		(15590, "Thông báo"), // nW
		(15601, "Information"), // nw
		(15612, "TitleError"), // nX
		(15622, "Lỗi"), // nx
		(15627, "Error"), // nY
		(15632, "TitleConfirm"), // ny
		(15644, "Xác nhận"), // nZ
		(15655, "Confirm"), // nz
		(15662, "NewSheetName"), // OA
		(15674, "Bản vẽ mới"), // Oa
		(15690, "New Sheet"), // OB
		(15699, "NewProject"), // Ob
		(15709, "Dự án mới"), // OC
		(15723, "New Project"), // Oc
		(15734, "OpenProject"), // OD
		(15745, "Mở dự án"), // Od
		(15758, "Open Project"), // OE
		(15770, "SaveProject"), // Oe
		(15781, "Lưu dự án"), // OF
		(15794, "Save Project"), // Of
		(15806, "ConfirmDeleteTitle"), // OG
		(15824, "Xác nhận xóa"), // Og
		(15840, "Confirm Delete"), // OH
		(15854, "ImageFilter"), // Oh
		(15865, "Tệp ảnh|*.jpg;*.jpeg;*.png;*.bmp"), // OI
		(15901, "Image Files|*.jpg;*.jpeg;*.png;*.bmp"), // Oi
		(15937, "PasteSuccess"), // OJ
		(15949, "Đã dán ảnh thành công."), // Oj
		(15978, "Image pasted successfully."), // OK
		(16004, "Tên công việc"), // Os
		(16021, "Tiến độ: "), // OT
		(16035, " - "), // ol
		(16038, " "), // oP
		(16039, "dejavu"), // PI
		(16045, "segoe"), // Pi
		(16050, "arial"), // PJ
		(16055, "DejaVuSans-BoldOblique"), // Pj
		(16077, "DejaVuSans-Bold"), // PK
		(16092, "DejaVuSans-Oblique"), // Pk
		(16110, "DejaVuSans"), // PL
		(16120, "DejaVuSans-Bold.ttf"), // Pl
		(16139, "DejaVuSans-Oblique.ttf"), // PM
		(16161, "DejaVuSans-BoldOblique.ttf"), // Pm
		(16187, "DejaVuSans.ttf"), // PN
		(16201, "Tệp PDF (*.pdf)|*.pdf"), // Po
		(16224, "^((①|②|③|④|⑤|⑥|⑦|⑧|⑨|⑩|⑪|⑫|⑬|⑭|⑮|⑯|⑰|⑱|⑲|⑳|\\d+)[.、\\s])?(.*)"), // Pq
		(16325, ":"), // PR
		(16326, "hạng mục"), // Pr
		(16338, "section"), // PS
		(16345, "Microsoft Print to PDF"), // PT
		(16367, "Segoe UI"), // PV
		(16375, "ZALROREN"), // PW
		(16383, "Quản lý công trường"), // Pw
		(16409, "Ảnh: "), // PY
		(16416, "BÁO CÁO HÌNH ẢNH –"), // pA
		(16441, "Không có ảnh mặt bằng"), // pa
		(16470, "DANH SÁCH CÔNG VIỆC –"), // pB
		(16497, "Số khu vực: "), // pb
		(16513, "  |  Số công việc: "), // pC
		(16537, "Người phụ trách"), // pc
		(16558, "Bắt đầu"), // pD
		(16570, "Kết thúc"), // pd
		(16581, "Công tác trước"), // pE
		(16600, "Hạng mục cha"), // pe
		(16616, "KL tổng"), // pF
		(16625, "KL thực tế"), // pf
		(16639, "Giám sát"), // pG
		(16649, "#2980B9"), // pg
		(16656, ". "), // pH
		(16658, "(tiếp theo)"), // ph
		(16671, "(continued)"), // pI
		(16682, "Chưa có thời gian"), // pi
		(16703, "%  |  Hoàn thành: "), // pJ
		(16723, "  |  Thời gian: "), // pj
		(16741, "Ghi chú: "), // pK
		(16751, "Chưa có ghi chú"), // pk
		(16769, "Chưa có đánh giá"), // pL
		(16790, "Ghi chú & ảnh trước"), // pl
		(16815, "Notes & before photos"), // pM
		(16836, "Chưa có ảnh"), // pm
		(16851, "Đánh giá & ảnh sau"), // pN
		(16874, "Review & after photos"), // pn
		(16895, "Không thể ghi đè tệp PDF, tệp có thể đang mở trong chương trình khác. "), // px
		(16984, "Cannot overwrite the PDF, the file may be open in another program. "), // pY
		(17051, "..."), // Qc
		(17054, "- "), // Qm
		(17056, "* "), // QN
		(17058, "•"), // Qn
		(17061, "Lỗi"), // QZ
		(17066, "Ảnh"), // Qz
		(17071, "Hoàn thành"), // qA
		(17083, "          "), // qa
		(17093, "Chưa phân công"), // qC
		(17110, "Lưu phiếu kiểm tra nội bộ (PDF)"), // qH
		(17150, "Save the internal inspection as PDF"), // qh
		(17185, "_KiemTraNoiBo.pdf"), // qI
		(17202, "Lỗi khi xuất PDF: "), // qi
		(17224, "…"), // qJ
		(17227, "Explorer"), // RT
		(17235, "DarkMode_Explorer"), // Rt
		(17252, "Software\\Microsoft\\Windows\\CurrentVersion\\Themes\\Personalize"), // RU
		(17312, "AppsUseLightTheme"), // Ru
		(17329, "SystemUsesLightTheme"), // RV
		(17349, "dark"), // Rv
		(17353, "light"), // RW
		(17358, "Ag"), // Rw
		(17360, "#E74C3C"), // RX
		(17367, "#F39C12"), // Rx
		(17374, "#FFD54F"), // RY
		(17381, "#FF8F00"), // Ry
		(17388, "#E74C3C"), // rH
		(17395, "PDF"), // tl
		(17398, "Bản vẽ mặt bằng"), // tM
		(17421, "Ảnh khu vực"), // tm
		(17436, "Ảnh trước"), // tN
		(17450, "Ảnh sau"), // tn
		(17459, "Khác"), // tO
		(17464, "—"), // to
		(17467, "Thiếu tệp"), // tQ
		(17480, "Sẵn có"), // tq
		(17489, "Photos"), // VA
		(17495, "Ảnh "), // abD
		(17501, "LocationPin"), // aRj
		(17512, "Đang in biên bản họp: trang "), // asA
		(17546, "..."), // asa
		(17549, "Đang in trang ảnh mặt bằng "), // asB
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
	};
}
