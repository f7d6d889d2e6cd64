/// <summary>
/// Holds named integer codes with no methods or state. Names such as Sprm4600 spell their value in
/// hex, 0x4600 = 17920, and SprmNone is 0. C# copies each const value into every place that uses
/// it, so changing a value means rebuilding all code that refers to it. Several names share one
/// value, so the same number can be matched under either name.
/// </summary>
internal class ConstantTable
{
	/// <summary>
	/// 0x4600 is 70 × 256 = 17920. From here through Sprm6629 the low byte of the names rises by
	/// one, from 0x00 to 0x29, while the high byte changes from code to code.
	/// </summary>
	public const int Sprm4600 = 17920;

	/// <summary>
	/// 0xC601 = 198 × 256 + 1 = 50689, which is above short.MaxValue (32767). A code read as a
	/// signed 16-bit number must be treated as unsigned, for example through ushort, before it can
	/// equal this constant.
	/// </summary>
	public const int SprmC601 = 50689;

	public const int Sprm2602 = 9730;

	/// <summary>
	/// Sprm2403 through Sprm2409 run from 9219 to 9225 in steps of one, matching low bytes 03 to
	/// 09.
	/// </summary>
	public const int Sprm2403 = 9219;

	public const int Sprm2404 = 9220;

	public const int Sprm2405 = 9221;

	public const int Sprm2406 = 9222;

	public const int Sprm2407 = 9223;

	public const int Sprm2408 = 9224;

	public const int Sprm2409 = 9225;

	/// <summary>
	/// 0x260A = 38 × 256 + 10 = 9738. Its low byte follows the 0x09 of Sprm2409 even though the
	/// high byte changes from 0x24 to 0x26.
	/// </summary>
	public const int Sprm260A = 9738;

	public const int Sprm460B = 17931;

	public const int Sprm240C = 9228;

	public const int SprmC60D = 50701;

	public const int Sprm840E = 33806;

	public const int Sprm840F = 33807;

	public const int Sprm4610 = 17936;

	public const int Sprm8411 = 33809;

	public const int Sprm6412 = 25618;

	public const int SprmA413 = 42003;

	public const int SprmA414 = 42004;

	public const int SprmC615 = 50709;

	public const int Sprm2416 = 9238;

	public const int Sprm2417 = 9239;

	public const int Sprm8418 = 33816;

	public const int Sprm8419 = 33817;

	public const int Sprm841A = 33818;

	public const int Sprm261B = 9755;

	public const int Sprm461C = 17948;

	public const int Sprm461D = 17949;

	public const int Sprm461E = 17950;

	public const int Sprm461F = 17951;

	public const int Sprm4620 = 17952;

	public const int Sprm4621 = 17953;

	public const int Sprm4622 = 17954;

	public const int Sprm2423 = 9251;

	public const int Sprm6424 = 25636;

	public const int Sprm6425 = 25637;

	public const int Sprm6426 = 25638;

	public const int Sprm6427 = 25639;

	public const int Sprm6428 = 25640;

	/// <summary>
	/// 0x6629 = 102 × 256 + 41 = 26153. The SprmC64E to SprmC651 block after it breaks the rising
	/// sequence, so declaration order says nothing about value order.
	/// </summary>
	public const int Sprm6629 = 26153;

	public const int SprmC64E = 50766;

	public const int SprmC64F = 50767;

	public const int SprmC650 = 50768;

	public const int SprmC651 = 50769;

	/// <summary>
	/// From Sprm242A the low bytes resume at 0x2A and rise to 0x48 at Sprm2448. There are gaps such
	/// as 0x3C, 0x3D and 0x42, and 0x45 appears twice.
	/// </summary>
	public const int Sprm242A = 9258;

	/// <summary>
	/// Sprm442B to Sprm442D are 17451 to 17453. Codes with the same low byte but different high
	/// bytes differ only in the full 16-bit value.
	/// </summary>
	public const int Sprm442B = 17451;

	public const int Sprm442C = 17452;

	public const int Sprm442D = 17453;

	public const int Sprm842E = 33838;

	public const int Sprm842F = 33839;

	public const int Sprm2430 = 9264;

	public const int Sprm2431 = 9265;

	public const int SprmC632 = 50738;

	public const int Sprm2433 = 9267;

	public const int Sprm2434 = 9268;

	public const int Sprm2435 = 9269;

	public const int Sprm2436 = 9270;

	public const int Sprm2437 = 9271;

	public const int Sprm2438 = 9272;

	public const int Sprm4439 = 17465;

	public const int Sprm443A = 17466;

	public const int Sprm243B = 9275;

	public const int SprmC63E = 50750;

	public const int SprmC63F = 50751;

	public const int Sprm2640 = 9792;

	public const int Sprm2441 = 9281;

	public const int Sprm2443 = 9283;

	public const int Sprm2444 = 9284;

	/// <summary>
	/// SprmC645 (50757) and Sprm6645 (26181) share low byte 0x45 and differ only in the high byte.
	/// A comparison that masked off the high byte would treat them as one.
	/// </summary>
	public const int SprmC645 = 50757;

	public const int Sprm6645 = 26181;

	public const int Sprm6646 = 26182;

	public const int Sprm2447 = 9287;

	public const int Sprm2448 = 9288;

	/// <summary>
	/// 0x0800 = 8 × 256 = 2048. Apart from SprmNone, the Sprm08xx names hold the lowest values
	/// here.
	/// </summary>
	public const int Sprm0800 = 2048;

	public const int Sprm0801 = 2049;

	public const int Sprm0802 = 2050;

	public const int Sprm6A03 = 27139;

	public const int Sprm4804 = 18436;

	public const int Sprm6805 = 26629;

	public const int Sprm0806 = 2054;

	public const int Sprm4807 = 18439;

	/// <summary>
	/// 0xEA08 = 234 × 256 + 8 = 59912.
	/// </summary>
	public const int SprmEA08 = 59912;

	public const int Sprm6A09 = 27145;

	public const int Sprm080A = 2058;

	public const int Sprm480B = 18443;

	public const int Sprm2A0C = 10764;

	public const int Sprm680E = 26638;

	public const int Sprm2A10 = 10768;

	/// <summary>
	/// 0x4A30 = 74 × 256 + 48 = 18992.
	/// </summary>
	public const int Sprm4A30 = 18992;

	public const int SprmCA31 = 51761;

	public const int Sprm2A32 = 10802;

	public const int Sprm2A33 = 10803;

	public const int Sprm2A34 = 10804;

	public const int Sprm0835 = 2101;

	public const int Sprm0836 = 2102;

	public const int Sprm0837 = 2103;

	public const int Sprm0838 = 2104;

	public const int Sprm0839 = 2105;

	public const int Sprm083A = 2106;

	public const int Sprm083B = 2107;

	public const int Sprm083C = 2108;

	public const int Sprm4A3D = 19005;

	public const int Sprm2A3E = 10814;

	public const int SprmEA3F = 59967;

	public const int Sprm8840 = 34880;

	public const int Sprm4A41 = 19009;

	public const int Sprm2A42 = 10818;

	/// <summary>
	/// Sprm6870 sits between Sprm2A42 and Sprm4A43, another place where declaration order follows
	/// neither names nor values.
	/// </summary>
	public const int Sprm6870 = 26736;

	public const int Sprm4A43 = 19011;

	public const int Sprm2A44 = 10820;

	public const int Sprm4845 = 18501;

	public const int Sprm2A46 = 10822;

	public const int SprmCA47 = 51783;

	public const int Sprm2A48 = 10824;

	public const int SprmCA49 = 51785;

	public const int SprmCA4A = 51786;

	public const int Sprm484B = 18507;

	public const int SprmCA4C = 51788;

	public const int Sprm4A4D = 19021;

	public const int Sprm484E = 18510;

	public const int Sprm4A4F = 19023;

	public const int Sprm4A50 = 19024;

	public const int Sprm4A51 = 19025;

	public const int Sprm4852 = 18514;

	public const int Sprm2A53 = 10835;

	public const int Sprm0854 = 2132;

	public const int Sprm0855 = 2133;

	public const int Sprm0856 = 2134;

	public const int SprmCA57 = 51799;

	public const int Sprm0858 = 2136;

	public const int Sprm2859 = 10329;

	public const int Sprm085A = 2138;

	public const int Sprm085B = 2139;

	/// <summary>
	/// Sprm0882 (2178) is placed between Sprm085B and Sprm085C although its value is larger than
	/// both.
	/// </summary>
	public const int Sprm0882 = 2178;

	public const int Sprm085C = 2140;

	public const int Sprm085D = 2141;

	public const int Sprm4A5E = 19038;

	public const int Sprm485F = 18527;

	public const int Sprm4A60 = 19040;

	public const int Sprm4A61 = 19041;

	public const int SprmCA62 = 51810;

	public const int Sprm4863 = 18531;

	public const int Sprm6864 = 26724;

	public const int Sprm6865 = 26725;

	public const int Sprm4866 = 18534;

	public const int Sprm4867 = 18535;

	public const int Sprm0868 = 2152;

	public const int Sprm486B = 18539;

	public const int Sprm486D = 18541;

	public const int Sprm486E = 18542;

	public const int Sprm286F = 10351;

	/// <summary>
	/// 0x2E00 = 46 × 256 = 11776.
	/// </summary>
	public const int Sprm2E00 = 11776;

	public const int SprmCE01 = 52737;

	public const int Sprm6C02 = 27650;

	public const int Sprm6C03 = 27651;

	public const int Sprm6C04 = 27652;

	public const int Sprm6C05 = 27653;

	/// <summary>
	/// From Sprm3000 (low byte 0x00) to Sprm7044 (low byte 0x44) the low byte keeps rising while
	/// the high byte moves among 0x30, 0x50, 0x70, 0x90, 0xB0, 0xD2, 0xF2 and others.
	/// </summary>
	public const int Sprm3000 = 12288;

	public const int Sprm3001 = 12289;

	public const int SprmD202 = 53762;

	/// <summary>
	/// SprmF203 = 61955 and SprmF204 = 61956 are repeated below as SprmF203Alt and SprmF204Alt with
	/// the same values. C# rejects two equal case labels in one switch, so only one name of each
	/// pair can appear there.
	/// </summary>
	public const int SprmF203 = 61955;

	public const int SprmF204 = 61956;

	public const int Sprm3005 = 12293;

	public const int Sprm3006 = 12294;

	public const int Sprm5007 = 20487;

	public const int Sprm5008 = 20488;

	public const int Sprm3009 = 12297;

	public const int Sprm300A = 12298;

	public const int Sprm500B = 20491;

	public const int Sprm900C = 36876;

	public const int Sprm300D = 12301;

	public const int Sprm300E = 12302;

	public const int SprmB00F = 45071;

	public const int SprmB010 = 45072;

	public const int Sprm3011 = 12305;

	public const int Sprm3012 = 12306;

	public const int Sprm3013 = 12307;

	public const int Sprm3014 = 12308;

	public const int Sprm5015 = 20501;

	public const int Sprm9016 = 36886;

	public const int SprmB017 = 45079;

	public const int SprmB018 = 45080;

	public const int Sprm3019 = 12313;

	public const int Sprm301A = 12314;

	public const int Sprm501B = 20507;

	public const int Sprm501C = 20508;

	public const int Sprm301D = 12317;

	public const int Sprm301E = 12318;

	public const int SprmB01F = 45087;

	public const int SprmB020 = 45088;

	public const int SprmB021 = 45089;

	public const int SprmB022 = 45090;

	public const int Sprm9023 = 36899;

	public const int Sprm9024 = 36900;

	public const int SprmB025 = 45093;

	public const int Sprm5026 = 20518;

	public const int SprmD227 = 53799;

	public const int Sprm3228 = 12840;

	public const int Sprm3229 = 12841;

	public const int Sprm322A = 12842;

	public const int Sprm702B = 28715;

	public const int Sprm702C = 28716;

	public const int Sprm702D = 28717;

	public const int Sprm702E = 28718;

	public const int Sprm522F = 21039;

	public const int Sprm7030 = 28720;

	public const int Sprm9031 = 36913;

	public const int Sprm5032 = 20530;

	public const int Sprm5033 = 20531;

	public const int Sprm3239 = 12857;

	public const int Sprm703A = 28730;

	public const int Sprm303B = 12347;

	public const int Sprm303C = 12348;

	public const int Sprm303E = 12350;

	public const int Sprm503F = 20543;

	public const int Sprm5040 = 20544;

	public const int Sprm5041 = 20545;

	public const int Sprm5042 = 20546;

	public const int SprmD243 = 53827;

	public const int Sprm7044 = 28740;

	/// <summary>
	/// 0x5400 = 21504, and Sprm548A = 21504 + 138 = 21642.
	/// </summary>
	public const int Sprm5400 = 21504;

	public const int Sprm548A = 21642;

	public const int Sprm9601 = 38401;

	public const int Sprm9602 = 38402;

	public const int Sprm3403 = 13315;

	/// <summary>
	/// Sprm3466 (13414) sits between Sprm3403 and Sprm3404, out of value order.
	/// </summary>
	public const int Sprm3466 = 13414;

	public const int Sprm3404 = 13316;

	public const int SprmD605 = 54789;

	public const int SprmD606 = 54790;

	public const int Sprm9407 = 37895;

	public const int SprmD608 = 54792;

	public const int SprmD609 = 54793;

	public const int Sprm740A = 29706;

	public const int Sprm560B = 22027;

	/// <summary>
	/// Sprm5564 = 85 × 256 + 100 = 21860. It is placed between Sprm560B and Sprm740C.
	/// </summary>
	public const int Sprm5564 = 21860;

	public const int Sprm740C = 29708;

	public const int SprmD620 = 54816;

	public const int Sprm7621 = 30241;

	public const int Sprm5622 = 22050;

	public const int Sprm7623 = 30243;

	public const int Sprm5624 = 22052;

	public const int Sprm5625 = 22053;

	public const int SprmD626 = 54822;

	public const int Sprm7627 = 30247;

	public const int Sprm7628 = 30248;

	public const int Sprm7629 = 30249;

	public const int SprmD62A = 54826;

	public const int SprmD62B = 54827;

	public const int SprmD62C = 54828;

	public const int Sprm6467 = 25703;

	public const int SprmCA71 = 51825;

	public const int SprmC64D = 50765;

	public const int SprmD613 = 54803;

	public const int SprmD632 = 54834;

	public const int SprmD634 = 54836;

	/// <summary>
	/// SprmNone is 0, below the smallest other value (2048), so it never equals any other code
	/// here.
	/// </summary>
	public const int SprmNone = 0;

	/// <summary>
	/// Sprm6815 and Sprm6816 (26645, 26646) have twins further down, Sprm6815Alt and Sprm6816Alt,
	/// with equal values, so either name of a pair matches the same number.
	/// </summary>
	public const int Sprm6815 = 26645;

	public const int Sprm6816 = 26646;

	public const int Sprm4873 = 18547;

	public const int Sprm4874 = 18548;

	public const int Sprm244B = 9291;

	public const int Sprm244C = 9292;

	public const int SprmD61A = 54810;

	public const int SprmD61B = 54811;

	public const int SprmD61C = 54812;

	public const int SprmD61D = 54813;

	public const int SprmD633 = 54835;

	public const int Sprm3615 = 13845;

	public const int SprmD236 = 53814;

	public const int SprmD235 = 53813;

	public const int SprmD237 = 53815;

	public const int SprmD234 = 53812;

	public const int Sprm8460 = 33888;

	public const int Sprm646B = 25707;

	public const int Sprm6649 = 26185;

	/// <summary>
	/// Equal to SprmF203, so testing a code against either name gives the same result.
	/// </summary>
	public const int SprmF203Alt = 61955;

	public const int SprmF204Alt = 61956;

	/// <summary>
	/// 0xF614 = 246 × 256 + 20 = 62996. SprmF661 = 63073 is the largest value in the table and is
	/// still within the unsigned 16-bit range of 0 to 65535.
	/// </summary>
	public const int SprmF614 = 62996;

	public const int SprmF617 = 62999;

	public const int SprmF618 = 63000;

	public const int SprmF661 = 63073;

	public const int Sprm6877 = 26743;

	public const int Sprm0875 = 2165;

	public const int Sprm0876 = 2166;

	public const int Sprm2461 = 9313;

	public const int Sprm845E = 33886;

	public const int Sprm845D = 33885;

	public const int Sprm245B = 9307;

	public const int Sprm245C = 9308;

	public const int SprmD667 = 54887;

	public const int Sprm360D = 13837;

	public const int Sprm940E = 37902;

	public const int Sprm940F = 37903;

	public const int Sprm941F = 37919;

	public const int Sprm9410 = 37904;

	public const int Sprm941E = 37918;

	public const int Sprm9411 = 37905;

	public const int Sprm3465 = 13413;

	public const int SprmD612 = 54802;

	public const int SprmD616 = 54806;

	public const int SprmD60C = 54796;

	public const int SprmD670 = 54896;

	public const int SprmD671 = 54897;

	public const int SprmD673 = 54899;

	public const int SprmD660 = 54880;

	public const int Sprm2462 = 9314;

	public const int Sprm4458 = 17496;

	public const int Sprm4459 = 17497;

	public const int Sprm6465 = 25701;

	public const int Sprm6654 = 26196;

	public const int SprmC653 = 50771;

	public const int SprmC66C = 50796;

	public const int Sprm2879 = 10361;

	public const int Sprm2A86 = 10886;

	public const int Sprm4888 = 18568;

	public const int Sprm6815Alt = 26645;

	public const int Sprm6816Alt = 26646;

	public const int Sprm6817 = 26647;

	public const int Sprm6887 = 26759;

	public const int Sprm0811 = 2065;

	public const int Sprm6800 = 26624;

	/// <summary>
	/// Sprm0A00, Sprm2A00, Sprm4A00 and Sprm6A00 all have low byte 0x00. Their values, 2560, 10752,
	/// 18944 and 27136, are 8192 apart.
	/// </summary>
	public const int Sprm0A00 = 2560;

	public const int Sprm2A00 = 10752;

	public const int Sprm6900 = 26880;

	public const int SprmC800 = 51200;

	public const int Sprm6A00 = 27136;

	public const int Sprm4A00 = 18944;

	/// <summary>
	/// SprmA900, SprmAA00 and SprmAB00 are 43264, 43520 and 43776, 256 apart, one for each step of
	/// the high byte.
	/// </summary>
	public const int SprmA900 = 43264;

	public const int SprmAA00 = 43520;

	public const int SprmAB00 = 43776;

	public const int SprmD662 = 54882;

	/// <summary>
	/// 0xCA89 = 202 × 256 + 137 = 51849.
	/// </summary>
	public const int SprmCA89 = 51849;

	public const int Sprm2A83 = 10883;

	public const int Sprm2664 = 9828;

	public const int SprmC66F = 50799;

	public const int Sprm3668 = 13928;

	public const int Sprm246D = 9325;

	public const int Sprm4456 = 17494;

	public const int Sprm4457 = 17495;

	/// <summary>
	/// Sprm4455 (17493) is declared after Sprm4456 and Sprm4457; declaration order has no effect on
	/// the values.
	/// </summary>
	public const int Sprm4455 = 17493;
}
