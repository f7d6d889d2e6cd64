/// <summary>
/// Holds a large set of integer constants whose names restate their values. They come in mostly
/// ascending runs, such as 118 to 142, 187 to 198 and 240 to 261, followed by a block in the four
/// thousands and others from 5000 to 7020. The sealed class with a private constructor is used only
/// through its const members, whose values are fixed at compile time and copied where used, so
/// there is no shared state or call order. Many values also appear in IntegerCodesA under the same
/// names, such as Value118, Value447 and Value1983, so either class yields the same number.
/// </summary>
internal sealed class IntegerCodesB {
	/// <summary>
	/// Value4 stands apart from the runs below, since the next constant jumps to 118. No number
	/// from 5 to 117 has an entry here; of those, IntegerCodesA declares 5, 61, 62 and 63.
	/// </summary>
	internal const int Value4 = 4;

	/// <summary>
	/// Values 118 through 142 form an unbroken run. A test such as code &gt;= Value118 &amp;&amp;
	/// code &lt;= Value142 therefore matches exactly these names, 142 - 118 + 1 = 25 of them.
	/// </summary>
	internal const int Value118 = 118;

	internal const int Value119 = 119;

	internal const int Value120 = 120;

	internal const int Value121 = 121;

	internal const int Value122 = 122;

	internal const int Value123 = 123;

	internal const int Value124 = 124;

	internal const int Value125 = 125;

	internal const int Value126 = 126;

	internal const int Value127 = 127;

	internal const int Value128 = 128;

	internal const int Value129 = 129;

	internal const int Value130 = 130;

	internal const int Value131 = 131;

	internal const int Value132 = 132;

	internal const int Value133 = 133;

	internal const int Value134 = 134;

	internal const int Value135 = 135;

	internal const int Value136 = 136;

	internal const int Value137 = 137;

	internal const int Value138 = 138;

	internal const int Value139 = 139;

	internal const int Value140 = 140;

	internal const int Value141 = 141;

	internal const int Value142 = 142;

	/// <summary>
	/// After 142 the values skip to 187 and run unbroken to 198, twelve names in all (198 - 187 +
	/// 1).
	/// </summary>
	internal const int Value187 = 187;

	internal const int Value188 = 188;

	internal const int Value189 = 189;

	internal const int Value190 = 190;

	internal const int Value191 = 191;

	internal const int Value192 = 192;

	internal const int Value193 = 193;

	internal const int Value194 = 194;

	internal const int Value195 = 195;

	internal const int Value196 = 196;

	internal const int Value197 = 197;

	internal const int Value198 = 198;

	/// <summary>
	/// Values 240 through 261 run unbroken, 22 names; Value255 and Value260 also exist in
	/// IntegerCodesA.
	/// </summary>
	internal const int Value240 = 240;

	internal const int Value241 = 241;

	internal const int Value242 = 242;

	internal const int Value243 = 243;

	internal const int Value244 = 244;

	internal const int Value245 = 245;

	internal const int Value246 = 246;

	internal const int Value247 = 247;

	internal const int Value248 = 248;

	internal const int Value249 = 249;

	internal const int Value250 = 250;

	internal const int Value251 = 251;

	internal const int Value252 = 252;

	internal const int Value253 = 253;

	internal const int Value254 = 254;

	internal const int Value255 = 255;

	internal const int Value256 = 256;

	internal const int Value257 = 257;

	internal const int Value258 = 258;

	internal const int Value259 = 259;

	internal const int Value260 = 260;

	internal const int Value261 = 261;

	/// <summary>
	/// The run resumes at 263 after skipping 262, which only IntegerCodesA declares. The same holds
	/// for 271 through 274, which are skipped between Value270 and Value277.
	/// </summary>
	internal const int Value263 = 263;

	internal const int Value264 = 264;

	internal const int Value265 = 265;

	internal const int Value266 = 266;

	internal const int Value267 = 267;

	internal const int Value268 = 268;

	internal const int Value269 = 269;

	internal const int Value270 = 270;

	/// <summary>
	/// 277, 279 and 282 to 287 are a few singles and a short run; 278, 280 and 281 have no constant
	/// in either class.
	/// </summary>
	internal const int Value277 = 277;

	internal const int Value279 = 279;

	internal const int Value282 = 282;

	internal const int Value283 = 283;

	internal const int Value284 = 284;

	internal const int Value285 = 285;

	internal const int Value286 = 286;

	internal const int Value287 = 287;

	/// <summary>
	/// Value313 is followed directly by 316, 317 and 318, because 314 and 315 are declared only in
	/// IntegerCodesA. Likewise 320 to 324 appear only there, between Value319 and Value325.
	/// </summary>
	internal const int Value313 = 313;

	internal const int Value316 = 316;

	internal const int Value317 = 317;

	internal const int Value318 = 318;

	internal const int Value319 = 319;

	/// <summary>
	/// Values 325 through 344 run unbroken, twenty names (344 - 325 + 1); 345 is declared only in
	/// IntegerCodesA.
	/// </summary>
	internal const int Value325 = 325;

	internal const int Value326 = 326;

	internal const int Value327 = 327;

	internal const int Value328 = 328;

	internal const int Value329 = 329;

	internal const int Value330 = 330;

	internal const int Value331 = 331;

	internal const int Value332 = 332;

	internal const int Value333 = 333;

	internal const int Value334 = 334;

	internal const int Value335 = 335;

	internal const int Value336 = 336;

	internal const int Value337 = 337;

	internal const int Value338 = 338;

	internal const int Value339 = 339;

	internal const int Value340 = 340;

	internal const int Value341 = 341;

	internal const int Value342 = 342;

	internal const int Value343 = 343;

	internal const int Value344 = 344;

	/// <summary>
	/// Values 378 to 389 run unbroken. 390 sits only in IntegerCodesA, after which 391 to 412
	/// continue here.
	/// </summary>
	internal const int Value378 = 378;

	internal const int Value379 = 379;

	internal const int Value380 = 380;

	internal const int Value381 = 381;

	internal const int Value382 = 382;

	internal const int Value383 = 383;

	internal const int Value384 = 384;

	internal const int Value385 = 385;

	internal const int Value386 = 386;

	internal const int Value387 = 387;

	internal const int Value388 = 388;

	internal const int Value389 = 389;

	internal const int Value391 = 391;

	internal const int Value392 = 392;

	internal const int Value393 = 393;

	internal const int Value394 = 394;

	internal const int Value395 = 395;

	internal const int Value396 = 396;

	internal const int Value397 = 397;

	internal const int Value398 = 398;

	internal const int Value399 = 399;

	internal const int Value400 = 400;

	internal const int Value401 = 401;

	internal const int Value402 = 402;

	internal const int Value403 = 403;

	internal const int Value404 = 404;

	internal const int Value405 = 405;

	internal const int Value406 = 406;

	internal const int Value407 = 407;

	internal const int Value408 = 408;

	internal const int Value409 = 409;

	internal const int Value410 = 410;

	internal const int Value411 = 411;

	internal const int Value412 = 412;

	/// <summary>
	/// 413 has no constant in either class, so this second part of the run covers 414 to 423; the
	/// next value declared is 441.
	/// </summary>
	internal const int Value414 = 414;

	internal const int Value415 = 415;

	internal const int Value416 = 416;

	internal const int Value417 = 417;

	internal const int Value418 = 418;

	internal const int Value419 = 419;

	internal const int Value420 = 420;

	internal const int Value421 = 421;

	internal const int Value422 = 422;

	internal const int Value423 = 423;

	internal const int Value441 = 441;

	internal const int Value442 = 442;

	internal const int Value443 = 443;

	internal const int Value444 = 444;

	internal const int Value445 = 445;

	internal const int Value446 = 446;

	internal const int Value447 = 447;

	/// <summary>
	/// Value4156A, Value4157A and Value4158 are declared out of numeric order, between 447 and 448.
	/// Value4156B and Value4157B further down hold the same numbers, so the A and B names behave
	/// identically in arithmetic and comparisons but cannot both label cases of one switch.
	/// </summary>
	internal const int Value4156A = 4156;

	internal const int Value4157A = 4157;

	internal const int Value4158 = 4158;

	/// <summary>
	/// Values 448 to 452 resume the run from 441. 453 is declared only in IntegerCodesA, and 472
	/// has no constant in either class, so the run up to 482 has two gaps.
	/// </summary>
	internal const int Value448 = 448;

	internal const int Value449 = 449;

	internal const int Value450 = 450;

	internal const int Value451 = 451;

	internal const int Value452 = 452;

	internal const int Value454 = 454;

	internal const int Value455 = 455;

	internal const int Value456 = 456;

	internal const int Value457 = 457;

	internal const int Value458 = 458;

	internal const int Value459 = 459;

	internal const int Value460 = 460;

	internal const int Value461 = 461;

	internal const int Value462 = 462;

	internal const int Value463 = 463;

	internal const int Value464 = 464;

	internal const int Value465 = 465;

	internal const int Value466 = 466;

	internal const int Value467 = 467;

	internal const int Value468 = 468;

	internal const int Value469 = 469;

	internal const int Value470 = 470;

	internal const int Value471 = 471;

	internal const int Value473 = 473;

	internal const int Value474 = 474;

	internal const int Value475 = 475;

	internal const int Value476 = 476;

	internal const int Value477 = 477;

	internal const int Value478 = 478;

	internal const int Value479 = 479;

	internal const int Value480 = 480;

	internal const int Value481 = 481;

	internal const int Value482 = 482;

	/// <summary>
	/// Values 503 through 539 are unbroken, 37 names (539 - 503 + 1); 540 is declared only in
	/// IntegerCodesA.
	/// </summary>
	internal const int Value503 = 503;

	internal const int Value504 = 504;

	internal const int Value505 = 505;

	internal const int Value506 = 506;

	internal const int Value507 = 507;

	internal const int Value508 = 508;

	internal const int Value509 = 509;

	internal const int Value510 = 510;

	internal const int Value511 = 511;

	internal const int Value512 = 512;

	internal const int Value513 = 513;

	internal const int Value514 = 514;

	internal const int Value515 = 515;

	internal const int Value516 = 516;

	internal const int Value517 = 517;

	internal const int Value518 = 518;

	internal const int Value519 = 519;

	internal const int Value520 = 520;

	internal const int Value521 = 521;

	internal const int Value522 = 522;

	internal const int Value523 = 523;

	internal const int Value524 = 524;

	internal const int Value525 = 525;

	internal const int Value526 = 526;

	internal const int Value527 = 527;

	internal const int Value528 = 528;

	internal const int Value529 = 529;

	internal const int Value530 = 530;

	internal const int Value531 = 531;

	internal const int Value532 = 532;

	internal const int Value533 = 533;

	internal const int Value534 = 534;

	internal const int Value535 = 535;

	internal const int Value536 = 536;

	internal const int Value537 = 537;

	internal const int Value538 = 538;

	internal const int Value539 = 539;

	/// <summary>
	/// Values 574 to 587 are fourteen unbroken names; 575 also appears as IntegerCodesA.Value575.
	/// </summary>
	internal const int Value574 = 574;

	internal const int Value575 = 575;

	internal const int Value576 = 576;

	internal const int Value577 = 577;

	internal const int Value578 = 578;

	internal const int Value579 = 579;

	internal const int Value580 = 580;

	internal const int Value581 = 581;

	internal const int Value582 = 582;

	internal const int Value583 = 583;

	internal const int Value584 = 584;

	internal const int Value585 = 585;

	internal const int Value586 = 586;

	internal const int Value587 = 587;

	/// <summary>
	/// Values 639 to 653 run unbroken, fifteen names (653 - 639 + 1).
	/// </summary>
	internal const int Value639 = 639;

	internal const int Value640 = 640;

	internal const int Value641 = 641;

	internal const int Value642 = 642;

	internal const int Value643 = 643;

	internal const int Value644 = 644;

	internal const int Value645 = 645;

	internal const int Value646 = 646;

	internal const int Value647 = 647;

	internal const int Value648 = 648;

	internal const int Value649 = 649;

	internal const int Value650 = 650;

	internal const int Value651 = 651;

	internal const int Value652 = 652;

	internal const int Value653 = 653;

	/// <summary>
	/// Values 700 to 730 run unbroken, 31 names. The constants resume at 763, so 731 to 762 have no
	/// constant in either class.
	/// </summary>
	internal const int Value700 = 700;

	internal const int Value701 = 701;

	internal const int Value702 = 702;

	internal const int Value703 = 703;

	internal const int Value704 = 704;

	internal const int Value705 = 705;

	internal const int Value706 = 706;

	internal const int Value707 = 707;

	internal const int Value708 = 708;

	internal const int Value709 = 709;

	internal const int Value710 = 710;

	internal const int Value711 = 711;

	internal const int Value712 = 712;

	internal const int Value713 = 713;

	internal const int Value714 = 714;

	internal const int Value715 = 715;

	internal const int Value716 = 716;

	internal const int Value717 = 717;

	internal const int Value718 = 718;

	internal const int Value719 = 719;

	internal const int Value720 = 720;

	internal const int Value721 = 721;

	internal const int Value722 = 722;

	internal const int Value723 = 723;

	internal const int Value724 = 724;

	internal const int Value725 = 725;

	internal const int Value726 = 726;

	internal const int Value727 = 727;

	internal const int Value728 = 728;

	internal const int Value729 = 729;

	internal const int Value730 = 730;

	internal const int Value763 = 763;

	internal const int Value764 = 764;

	internal const int Value765 = 765;

	internal const int Value766 = 766;

	internal const int Value767 = 767;

	/// <summary>
	/// The block from 4162 to 4204 is declared here, between 767 and 771, instead of in numeric
	/// order. Anyone looking for a value by reading down the class must search the whole class, not
	/// stop at the first larger number.
	/// </summary>
	internal const int Value4162A = 4162;

	internal const int Value4163 = 4163;

	internal const int Value4164 = 4164;

	internal const int Value4165 = 4165;

	internal const int Value4166 = 4166;

	internal const int Value4167 = 4167;

	internal const int Value4168 = 4168;

	/// <summary>
	/// Value4182 and Value4183 sit before 4169. Counting the lines that follow, the block still
	/// covers every number from 4162 to 4204 with no gap.
	/// </summary>
	internal const int Value4182 = 4182;

	internal const int Value4183 = 4183;

	internal const int Value4169 = 4169;

	internal const int Value4170 = 4170;

	internal const int Value4171 = 4171;

	internal const int Value4172 = 4172;

	internal const int Value4173 = 4173;

	internal const int Value4174 = 4174;

	internal const int Value4175 = 4175;

	internal const int Value4176 = 4176;

	internal const int Value4177 = 4177;

	internal const int Value4178 = 4178;

	internal const int Value4179 = 4179;

	internal const int Value4180 = 4180;

	internal const int Value4181 = 4181;

	internal const int Value4184 = 4184;

	internal const int Value4185 = 4185;

	internal const int Value4186 = 4186;

	internal const int Value4187 = 4187;

	internal const int Value4188 = 4188;

	internal const int Value4189 = 4189;

	internal const int Value4190 = 4190;

	internal const int Value4191 = 4191;

	internal const int Value4192 = 4192;

	internal const int Value4193 = 4193;

	internal const int Value4194 = 4194;

	internal const int Value4195 = 4195;

	internal const int Value4196 = 4196;

	internal const int Value4197 = 4197;

	internal const int Value4198 = 4198;

	internal const int Value4199 = 4199;

	internal const int Value4200 = 4200;

	internal const int Value4201 = 4201;

	internal const int Value4202 = 4202;

	internal const int Value4203 = 4203;

	internal const int Value4204 = 4204;

	/// <summary>
	/// 771 to 774 and 777 to 780 are two short runs with 775 and 776 absent. 769, which lies
	/// between 767 and 771, is declared only in IntegerCodesA.
	/// </summary>
	internal const int Value771 = 771;

	internal const int Value772 = 772;

	internal const int Value773 = 773;

	internal const int Value774 = 774;

	internal const int Value777 = 777;

	internal const int Value778 = 778;

	internal const int Value779 = 779;

	internal const int Value780 = 780;

	/// <summary>
	/// Values 822 to 837 skip only 831, which IntegerCodesA declares twice, as Value831A and
	/// Value831B.
	/// </summary>
	internal const int Value822 = 822;

	internal const int Value823 = 823;

	internal const int Value824 = 824;

	internal const int Value825 = 825;

	internal const int Value826 = 826;

	internal const int Value827 = 827;

	internal const int Value828 = 828;

	internal const int Value829 = 829;

	internal const int Value830 = 830;

	internal const int Value832 = 832;

	internal const int Value833 = 833;

	internal const int Value834 = 834;

	internal const int Value835 = 835;

	internal const int Value836 = 836;

	internal const int Value837 = 837;

	/// <summary>
	/// Values 889 to 904 run unbroken. 905 to 908 are declared only in IntegerCodesA, and the run
	/// resumes here at 909 and continues to 926.
	/// </summary>
	internal const int Value889 = 889;

	internal const int Value890 = 890;

	internal const int Value891 = 891;

	internal const int Value892 = 892;

	internal const int Value893 = 893;

	internal const int Value894 = 894;

	internal const int Value895 = 895;

	internal const int Value896 = 896;

	internal const int Value897 = 897;

	internal const int Value898 = 898;

	internal const int Value899 = 899;

	internal const int Value900 = 900;

	internal const int Value901 = 901;

	internal const int Value902 = 902;

	internal const int Value903 = 903;

	internal const int Value904 = 904;

	internal const int Value909 = 909;

	internal const int Value910 = 910;

	internal const int Value911 = 911;

	internal const int Value912 = 912;

	internal const int Value913 = 913;

	internal const int Value914 = 914;

	internal const int Value915 = 915;

	internal const int Value916 = 916;

	internal const int Value917 = 917;

	internal const int Value918 = 918;

	internal const int Value919 = 919;

	internal const int Value920 = 920;

	internal const int Value921 = 921;

	internal const int Value922 = 922;

	internal const int Value923 = 923;

	internal const int Value924 = 924;

	internal const int Value925 = 925;

	internal const int Value926 = 926;

	/// <summary>
	/// 937 and 938 follow without 927, 928 or 933, which IntegerCodesA holds. 939 to 943 have no
	/// constant in either class before 944 starts a run that ends at 959.
	/// </summary>
	internal const int Value937 = 937;

	internal const int Value938 = 938;

	internal const int Value944 = 944;

	internal const int Value945 = 945;

	internal const int Value946 = 946;

	internal const int Value947 = 947;

	internal const int Value948 = 948;

	internal const int Value949 = 949;

	internal const int Value950 = 950;

	internal const int Value951 = 951;

	internal const int Value952 = 952;

	internal const int Value953 = 953;

	internal const int Value954 = 954;

	internal const int Value955 = 955;

	internal const int Value956 = 956;

	internal const int Value957 = 957;

	internal const int Value958 = 958;

	internal const int Value959 = 959;

	/// <summary>
	/// Value1087 stands alone between 959 and 1280.
	/// </summary>
	internal const int Value1087 = 1087;

	/// <summary>
	/// Values 1280 to 1289 and 1340 to 1343 are two short unbroken runs; only 1343 is also declared
	/// in IntegerCodesA.
	/// </summary>
	internal const int Value1280 = 1280;

	internal const int Value1281 = 1281;

	internal const int Value1282 = 1282;

	internal const int Value1283 = 1283;

	internal const int Value1284 = 1284;

	internal const int Value1285 = 1285;

	internal const int Value1286 = 1286;

	internal const int Value1287 = 1287;

	internal const int Value1288 = 1288;

	internal const int Value1289 = 1289;

	internal const int Value1340 = 1340;

	internal const int Value1341 = 1341;

	internal const int Value1342 = 1342;

	internal const int Value1343 = 1343;

	/// <summary>
	/// 1728 to 1730, 1790 to 1792, 1855 and 1921 to 1928 are small clusters. Of these, 1791 and
	/// 1855 are also declared in IntegerCodesA.
	/// </summary>
	internal const int Value1728 = 1728;

	internal const int Value1729 = 1729;

	internal const int Value1730 = 1730;

	internal const int Value1790 = 1790;

	internal const int Value1791 = 1791;

	internal const int Value1792 = 1792;

	internal const int Value1855 = 1855;

	internal const int Value1921 = 1921;

	internal const int Value1922 = 1922;

	internal const int Value1923 = 1923;

	internal const int Value1924 = 1924;

	internal const int Value1925 = 1925;

	internal const int Value1926 = 1926;

	internal const int Value1927 = 1927;

	internal const int Value1928 = 1928;

	/// <summary>
	/// Every value from 1980 to 1991 is present, but not in order: 1986 and 1987 are declared
	/// before 1984 and 1985.
	/// </summary>
	internal const int Value1980 = 1980;

	internal const int Value1981 = 1981;

	internal const int Value1982 = 1982;

	internal const int Value1983 = 1983;

	internal const int Value1986 = 1986;

	internal const int Value1987 = 1987;

	internal const int Value1984 = 1984;

	internal const int Value1985 = 1985;

	internal const int Value1988 = 1988;

	internal const int Value1989 = 1989;

	internal const int Value1990 = 1990;

	internal const int Value1991 = 1991;

	/// <summary>
	/// From 4096 the values run 4096 to 4099, then 4102 to 4104, then 4106 to 4132 unbroken. 4100,
	/// 4101, 4105 and 4133 to 4139 have no constant in either class.
	/// </summary>
	internal const int Value4096 = 4096;

	internal const int Value4097 = 4097;

	internal const int Value4098 = 4098;

	internal const int Value4099 = 4099;

	internal const int Value4102 = 4102;

	internal const int Value4103 = 4103;

	internal const int Value4104 = 4104;

	internal const int Value4106 = 4106;

	internal const int Value4107 = 4107;

	internal const int Value4108 = 4108;

	internal const int Value4109 = 4109;

	internal const int Value4110 = 4110;

	internal const int Value4111 = 4111;

	internal const int Value4112 = 4112;

	internal const int Value4113 = 4113;

	internal const int Value4114 = 4114;

	internal const int Value4115 = 4115;

	internal const int Value4116 = 4116;

	internal const int Value4117 = 4117;

	internal const int Value4118 = 4118;

	internal const int Value4119 = 4119;

	internal const int Value4120 = 4120;

	internal const int Value4121 = 4121;

	internal const int Value4122 = 4122;

	internal const int Value4123 = 4123;

	internal const int Value4124 = 4124;

	internal const int Value4125 = 4125;

	internal const int Value4126 = 4126;

	internal const int Value4127 = 4127;

	internal const int Value4128 = 4128;

	internal const int Value4129 = 4129;

	internal const int Value4130 = 4130;

	internal const int Value4131 = 4131;

	internal const int Value4132 = 4132;

	/// <summary>
	/// Values 4140 to 4149 run unbroken, then come 4154 and 4155; 4150 to 4153 are absent.
	/// </summary>
	internal const int Value4140 = 4140;

	internal const int Value4141 = 4141;

	internal const int Value4142 = 4142;

	internal const int Value4143 = 4143;

	internal const int Value4144 = 4144;

	internal const int Value4145 = 4145;

	internal const int Value4146 = 4146;

	internal const int Value4147 = 4147;

	internal const int Value4148 = 4148;

	internal const int Value4149 = 4149;

	internal const int Value4154 = 4154;

	internal const int Value4155 = 4155;

	/// <summary>
	/// Value4156B, Value4157B and Value4162B repeat the numbers of Value4156A, Value4157A and
	/// Value4162A declared earlier. 4158 is declared only once, earlier in the class, and 4159 not
	/// at all.
	/// </summary>
	internal const int Value4156B = 4156;

	internal const int Value4157B = 4157;

	internal const int Value4160 = 4160;

	internal const int Value4161 = 4161;

	internal const int Value4162B = 4162;

	/// <summary>
	/// 5000 and 5010 stand alone. Above 5500 the values are sparse: 5500, 5510 and 5520, then 5530
	/// to 5535 unbroken.
	/// </summary>
	internal const int Value5000 = 5000;

	internal const int Value5010 = 5010;

	internal const int Value5500 = 5500;

	internal const int Value5510 = 5510;

	internal const int Value5520 = 5520;

	internal const int Value5530 = 5530;

	internal const int Value5531 = 5531;

	internal const int Value5532 = 5532;

	internal const int Value5533 = 5533;

	internal const int Value5534 = 5534;

	internal const int Value5535 = 5535;

	/// <summary>
	/// Value7010 and Value7020 are declared before the 6000 block, so the last values in the class
	/// are not its largest.
	/// </summary>
	internal const int Value7010 = 7010;

	internal const int Value7020 = 7020;

	/// <summary>
	/// Values 6000 to 6018 run unbroken, nineteen names; 6019 has no constant.
	/// </summary>
	internal const int Value6000 = 6000;

	internal const int Value6001 = 6001;

	internal const int Value6002 = 6002;

	internal const int Value6003 = 6003;

	internal const int Value6004 = 6004;

	internal const int Value6005 = 6005;

	internal const int Value6006 = 6006;

	internal const int Value6007 = 6007;

	internal const int Value6008 = 6008;

	internal const int Value6009 = 6009;

	internal const int Value6010 = 6010;

	internal const int Value6011 = 6011;

	internal const int Value6012 = 6012;

	internal const int Value6013 = 6013;

	internal const int Value6014 = 6014;

	internal const int Value6015 = 6015;

	internal const int Value6016 = 6016;

	internal const int Value6017 = 6017;

	internal const int Value6018 = 6018;

	/// <summary>
	/// 6053, 6054, 6060 and 6061 are declared here, before 6020 and out of numeric order. 6050 to
	/// 6052 follow only at the end of the class.
	/// </summary>
	internal const int Value6053 = 6053;

	internal const int Value6054 = 6054;

	internal const int Value6060 = 6060;

	internal const int Value6061 = 6061;

	/// <summary>
	/// Values 6020 to 6030 run unbroken, eleven names; 6031 to 6039 have no constant.
	/// </summary>
	internal const int Value6020 = 6020;

	internal const int Value6021 = 6021;

	internal const int Value6022 = 6022;

	internal const int Value6023 = 6023;

	internal const int Value6024 = 6024;

	internal const int Value6025 = 6025;

	internal const int Value6026 = 6026;

	internal const int Value6027 = 6027;

	internal const int Value6028 = 6028;

	internal const int Value6029 = 6029;

	internal const int Value6030 = 6030;

	/// <summary>
	/// Values 6040 to 6047 run unbroken, and 6048 and 6049 have no constant.
	/// </summary>
	internal const int Value6040 = 6040;

	internal const int Value6041 = 6041;

	internal const int Value6042 = 6042;

	internal const int Value6043 = 6043;

	internal const int Value6044 = 6044;

	internal const int Value6045 = 6045;

	internal const int Value6046 = 6046;

	internal const int Value6047 = 6047;

	internal const int Value6050 = 6050;

	internal const int Value6051 = 6051;

	internal const int Value6052 = 6052;

	/// <summary>
	/// The empty private constructor blocks instances, so members are reached only through the
	/// class name, as const values.
	/// </summary>
	private IntegerCodesB()
	{
	}
}
