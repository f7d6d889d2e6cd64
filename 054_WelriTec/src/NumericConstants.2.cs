/// <summary>
/// Holds integer constants that other code refers to in place of writing the numbers, each constant
/// named after its own value. The class has no methods or state, so nothing in it runs and no call
/// order applies.
/// </summary>
internal class NumericConstants
    {        
       /// <summary>
       /// Each value is a const, so it is copied into the compiled code that uses it, and a changed
       /// value reaches that code only when it is recompiled. Because each name repeats its value,
       /// changing a number without renaming it leaves the name stating a different value from the
       /// one the code uses.
       /// </summary>
       internal const int Value1000 = 1000;
       internal const int Value1020 = 1020;
       internal const int Value1022 = 1022;
       internal const int Value1030 = 1030;
       internal const int Value1040 = 1040;
        internal const int Value1050 = 1050;
        internal const int Value1060 = 1060;
        internal const int Value1070 = 1070;
        internal const int Value1080 = 1080;
        internal const int Value1090 = 1090;
        internal const int Value1100 = 1100;
        internal const int Value1110 = 1110;
        internal const int Value1120 = 1120;
        internal const int Value1125 = 1125;
        internal const int Value1130 = 1130;
        internal const int Value1140 = 1140;
        internal const int Value1145 = 1145;
        internal const int Value1150 = 1150;
        internal const int Value1155 = 1155;
        internal const int Value1160 = 1160;
        internal const int Value1165 = 1165;
        internal const int Value1170 = 1170;
        internal const int Value1175 = 1175;
        /// <summary>
        /// These two are declared after 1175 although they are smaller. Declaration order has no
        /// effect because constants are looked up by name.
        /// </summary>
        internal const int Value1172 = 1172;
        internal const int Value1174 = 1174;
        /// <summary>
        /// 1650 and 1655 sit between the 1100s and the 1200s instead of next to 1660 and the other
        /// 1600s.
        /// </summary>
        internal const int Value1650 = 1650;
        internal const int Value1655 = 1655;
        internal const int Value1200 = 1200;
        internal const int Value1205 = 1205;
        internal const int Value1210 = 1210;
        internal const int Value1220 = 1220;
        internal const int Value1225 = 1225;
        internal const int Value1230 = 1230;
        internal const int Value1240 = 1240;
        internal const int Value1250 = 1250;
        internal const int Value1260 = 1260;
        internal const int Value1270 = 1270;
        internal const int Value1280 = 1280;
        internal const int Value1288 = 1288;
        internal const int Value1290 = 1290;
        internal const int Value1292 = 1292;
        internal const int Value1300 = 1300;
        internal const int Value1302 = 1302;
        internal const int Value1310 = 1310;
        internal const int Value1320 = 1320;
        internal const int Value1330 = 1330;
        internal const int Value1340 = 1340;
        internal const int Value1660 = 1660;
        /// <summary>
        /// 20 is the only value below 1000 in the class. Together with 1660 it interrupts the
        /// rising run between 1340 and 1350.
        /// </summary>
        internal const int Value20 = 20;
        internal const int Value1350 = 1350;
        internal const int Value1360 = 1360;
        internal const int Value1370 = 1370;
        internal const int Value1380 = 1380;
        internal const int Value1390 = 1390;
        internal const int Value1400 = 1400;
        internal const int Value1410 = 1410;
        internal const int Value1420 = 1420;
        internal const int Value1430 = 1430;
        internal const int Value1440 = 1440;
        internal const int Value1450 = 1450;
        internal const int Value1460 = 1460;
        internal const int Value1470 = 1470;
        internal const int Value1480 = 1480;
        internal const int Value1490 = 1490;
        internal const int Value1500 = 1500;
        internal const int Value1510 = 1510;
        internal const int Value1520 = 1520;
        internal const int Value1522 = 1522;
        internal const int Value1560 = 1560;
        internal const int Value1580 = 1580;
        internal const int Value1600 = 1600;
        internal const int Value1610 = 1610;
        internal const int Value1620 = 1620;
        internal const int Value1630 = 1630;
        /// <summary>
        /// The 1600s run here ends at 1640. 1650, 1655 and 1660 are declared earlier in the class.
        /// </summary>
        internal const int Value1640 = 1640;        
    }
