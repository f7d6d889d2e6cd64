/*
 * Holds 255 static string-to-int dictionaries shared by every caller in the process. 253 of them
 * are numbered LookupTable001 to LookupTable255, and the two numbers missing from that run are
 * taken by KeyIndex and ElementIndexMap. The class has no field initializers and no static
 * constructor, so every table starts out null and must be assigned by other code before any
 * lookup; reading one before that throws NullReferenceException. Because each table is a single
 * static slot, one assignment is seen by all code, and a later assignment replaces the table for
 * everyone.
 */
using System.Collections.Generic;

/// <summary>
/// The class is not static, so it can be instantiated, but every member is static and an instance
/// carries no tables of its own.
/// </summary>
internal class LookupTables
{
	/// <summary>
	/// Like every table here, the indexer throws KeyNotFoundException for an absent key and
	/// ArgumentNullException for a null key, while TryGetValue returns false and sets the value to
	/// 0 instead of throwing.
	/// </summary>
	internal static Dictionary<string, int> LookupTable001;

	/// <summary>
	/// TryGetValue's fallback of 0 is also a valid stored value, so a caller that needs to tell
	/// "missing" from "mapped to 0" must check the returned bool, not the value.
	/// </summary>
	internal static Dictionary<string, int> LookupTable002;

	/// <summary>
	/// Key matching follows the comparer given when a table is built; with none, string keys match
	/// by ordinal, case-sensitive equality, so "Abc" and "abc" are different keys.
	/// </summary>
	internal static Dictionary<string, int> LookupTable003;

	/// <summary>
	/// When a table is filled, Add throws ArgumentException on a duplicate key, whereas assigning
	/// through the indexer silently overwrites the earlier value.
	/// </summary>
	internal static Dictionary<string, int> LookupTable004;

	/// <summary>
	/// Dictionary allows many concurrent readers only while no thread writes to it, and nothing
	/// here locks, so each table has to be fully built before shared reads begin.
	/// </summary>
	internal static Dictionary<string, int> LookupTable005;

	internal static Dictionary<string, int> LookupTable006;

	internal static Dictionary<string, int> LookupTable007;

	internal static Dictionary<string, int> LookupTable008;

	internal static Dictionary<string, int> LookupTable009;

	internal static Dictionary<string, int> LookupTable010;

	internal static Dictionary<string, int> LookupTable011;

	internal static Dictionary<string, int> LookupTable012;

	internal static Dictionary<string, int> LookupTable013;

	internal static Dictionary<string, int> LookupTable014;

	internal static Dictionary<string, int> LookupTable015;

	internal static Dictionary<string, int> LookupTable016;

	internal static Dictionary<string, int> LookupTable017;

	internal static Dictionary<string, int> LookupTable018;

	internal static Dictionary<string, int> LookupTable019;

	internal static Dictionary<string, int> LookupTable020;

	internal static Dictionary<string, int> LookupTable021;

	internal static Dictionary<string, int> LookupTable022;

	internal static Dictionary<string, int> LookupTable023;

	internal static Dictionary<string, int> LookupTable024;

	internal static Dictionary<string, int> LookupTable025;

	internal static Dictionary<string, int> LookupTable026;

	internal static Dictionary<string, int> LookupTable027;

	internal static Dictionary<string, int> LookupTable028;

	internal static Dictionary<string, int> LookupTable029;

	internal static Dictionary<string, int> LookupTable030;

	internal static Dictionary<string, int> LookupTable031;

	internal static Dictionary<string, int> LookupTable032;

	internal static Dictionary<string, int> LookupTable033;

	internal static Dictionary<string, int> LookupTable034;

	internal static Dictionary<string, int> LookupTable035;

	internal static Dictionary<string, int> LookupTable036;

	internal static Dictionary<string, int> LookupTable037;

	internal static Dictionary<string, int> LookupTable038;

	internal static Dictionary<string, int> LookupTable039;

	internal static Dictionary<string, int> LookupTable040;

	internal static Dictionary<string, int> LookupTable041;

	internal static Dictionary<string, int> LookupTable042;

	internal static Dictionary<string, int> LookupTable043;

	internal static Dictionary<string, int> LookupTable044;

	internal static Dictionary<string, int> LookupTable045;

	internal static Dictionary<string, int> LookupTable046;

	internal static Dictionary<string, int> LookupTable047;

	internal static Dictionary<string, int> LookupTable048;

	internal static Dictionary<string, int> LookupTable049;

	internal static Dictionary<string, int> LookupTable050;

	internal static Dictionary<string, int> LookupTable051;

	internal static Dictionary<string, int> LookupTable052;

	internal static Dictionary<string, int> LookupTable053;

	internal static Dictionary<string, int> LookupTable054;

	internal static Dictionary<string, int> LookupTable055;

	internal static Dictionary<string, int> LookupTable056;

	internal static Dictionary<string, int> LookupTable057;

	internal static Dictionary<string, int> LookupTable058;

	internal static Dictionary<string, int> LookupTable059;

	internal static Dictionary<string, int> LookupTable060;

	internal static Dictionary<string, int> LookupTable061;

	internal static Dictionary<string, int> LookupTable062;

	internal static Dictionary<string, int> LookupTable063;

	internal static Dictionary<string, int> LookupTable064;

	internal static Dictionary<string, int> LookupTable065;

	internal static Dictionary<string, int> LookupTable066;

	internal static Dictionary<string, int> LookupTable067;

	internal static Dictionary<string, int> LookupTable068;

	internal static Dictionary<string, int> LookupTable069;

	internal static Dictionary<string, int> LookupTable070;

	internal static Dictionary<string, int> LookupTable071;

	internal static Dictionary<string, int> LookupTable072;

	internal static Dictionary<string, int> LookupTable073;

	internal static Dictionary<string, int> LookupTable074;

	internal static Dictionary<string, int> LookupTable075;

	internal static Dictionary<string, int> LookupTable076;

	internal static Dictionary<string, int> LookupTable077;

	internal static Dictionary<string, int> LookupTable078;

	internal static Dictionary<string, int> LookupTable079;

	/// <summary>
	/// KeyIndex fills the slot between LookupTable079 and LookupTable081, with the same type and
	/// the same null start as the numbered tables.
	/// </summary>
	internal static Dictionary<string, int> KeyIndex;

	internal static Dictionary<string, int> LookupTable081;

	internal static Dictionary<string, int> LookupTable082;

	internal static Dictionary<string, int> LookupTable083;

	internal static Dictionary<string, int> LookupTable084;

	internal static Dictionary<string, int> LookupTable085;

	internal static Dictionary<string, int> LookupTable086;

	internal static Dictionary<string, int> LookupTable087;

	internal static Dictionary<string, int> LookupTable088;

	internal static Dictionary<string, int> LookupTable089;

	internal static Dictionary<string, int> LookupTable090;

	internal static Dictionary<string, int> LookupTable091;

	/// <summary>
	/// ElementIndexMap fills the slot between LookupTable091 and LookupTable093, with the same type
	/// and the same null start as the numbered tables.
	/// </summary>
	internal static Dictionary<string, int> ElementIndexMap;

	internal static Dictionary<string, int> LookupTable093;

	internal static Dictionary<string, int> LookupTable094;

	internal static Dictionary<string, int> LookupTable095;

	internal static Dictionary<string, int> LookupTable096;

	internal static Dictionary<string, int> LookupTable097;

	internal static Dictionary<string, int> LookupTable098;

	internal static Dictionary<string, int> LookupTable099;

	internal static Dictionary<string, int> LookupTable100;

	internal static Dictionary<string, int> LookupTable101;

	internal static Dictionary<string, int> LookupTable102;

	internal static Dictionary<string, int> LookupTable103;

	internal static Dictionary<string, int> LookupTable104;

	internal static Dictionary<string, int> LookupTable105;

	internal static Dictionary<string, int> LookupTable106;

	internal static Dictionary<string, int> LookupTable107;

	internal static Dictionary<string, int> LookupTable108;

	internal static Dictionary<string, int> LookupTable109;

	internal static Dictionary<string, int> LookupTable110;

	internal static Dictionary<string, int> LookupTable111;

	internal static Dictionary<string, int> LookupTable112;

	internal static Dictionary<string, int> LookupTable113;

	internal static Dictionary<string, int> LookupTable114;

	internal static Dictionary<string, int> LookupTable115;

	internal static Dictionary<string, int> LookupTable116;

	internal static Dictionary<string, int> LookupTable117;

	internal static Dictionary<string, int> LookupTable118;

	internal static Dictionary<string, int> LookupTable119;

	internal static Dictionary<string, int> LookupTable120;

	internal static Dictionary<string, int> LookupTable121;

	internal static Dictionary<string, int> LookupTable122;

	internal static Dictionary<string, int> LookupTable123;

	internal static Dictionary<string, int> LookupTable124;

	internal static Dictionary<string, int> LookupTable125;

	internal static Dictionary<string, int> LookupTable126;

	internal static Dictionary<string, int> LookupTable127;

	internal static Dictionary<string, int> LookupTable128;

	internal static Dictionary<string, int> LookupTable129;

	internal static Dictionary<string, int> LookupTable130;

	internal static Dictionary<string, int> LookupTable131;

	internal static Dictionary<string, int> LookupTable132;

	internal static Dictionary<string, int> LookupTable133;

	internal static Dictionary<string, int> LookupTable134;

	internal static Dictionary<string, int> LookupTable135;

	internal static Dictionary<string, int> LookupTable136;

	internal static Dictionary<string, int> LookupTable137;

	internal static Dictionary<string, int> LookupTable138;

	internal static Dictionary<string, int> LookupTable139;

	internal static Dictionary<string, int> LookupTable140;

	internal static Dictionary<string, int> LookupTable141;

	internal static Dictionary<string, int> LookupTable142;

	internal static Dictionary<string, int> LookupTable143;

	internal static Dictionary<string, int> LookupTable144;

	internal static Dictionary<string, int> LookupTable145;

	internal static Dictionary<string, int> LookupTable146;

	internal static Dictionary<string, int> LookupTable147;

	internal static Dictionary<string, int> LookupTable148;

	internal static Dictionary<string, int> LookupTable149;

	internal static Dictionary<string, int> LookupTable150;

	internal static Dictionary<string, int> LookupTable151;

	internal static Dictionary<string, int> LookupTable152;

	internal static Dictionary<string, int> LookupTable153;

	internal static Dictionary<string, int> LookupTable154;

	internal static Dictionary<string, int> LookupTable155;

	internal static Dictionary<string, int> LookupTable156;

	internal static Dictionary<string, int> LookupTable157;

	internal static Dictionary<string, int> LookupTable158;

	internal static Dictionary<string, int> LookupTable159;

	internal static Dictionary<string, int> LookupTable160;

	internal static Dictionary<string, int> LookupTable161;

	internal static Dictionary<string, int> LookupTable162;

	internal static Dictionary<string, int> LookupTable163;

	internal static Dictionary<string, int> LookupTable164;

	internal static Dictionary<string, int> LookupTable165;

	internal static Dictionary<string, int> LookupTable166;

	internal static Dictionary<string, int> LookupTable167;

	internal static Dictionary<string, int> LookupTable168;

	internal static Dictionary<string, int> LookupTable169;

	internal static Dictionary<string, int> LookupTable170;

	internal static Dictionary<string, int> LookupTable171;

	internal static Dictionary<string, int> LookupTable172;

	internal static Dictionary<string, int> LookupTable173;

	internal static Dictionary<string, int> LookupTable174;

	internal static Dictionary<string, int> LookupTable175;

	internal static Dictionary<string, int> LookupTable176;

	internal static Dictionary<string, int> LookupTable177;

	internal static Dictionary<string, int> LookupTable178;

	internal static Dictionary<string, int> LookupTable179;

	internal static Dictionary<string, int> LookupTable180;

	internal static Dictionary<string, int> LookupTable181;

	internal static Dictionary<string, int> LookupTable182;

	internal static Dictionary<string, int> LookupTable183;

	internal static Dictionary<string, int> LookupTable184;

	internal static Dictionary<string, int> LookupTable185;

	internal static Dictionary<string, int> LookupTable186;

	internal static Dictionary<string, int> LookupTable187;

	internal static Dictionary<string, int> LookupTable188;

	internal static Dictionary<string, int> LookupTable189;

	internal static Dictionary<string, int> LookupTable190;

	internal static Dictionary<string, int> LookupTable191;

	internal static Dictionary<string, int> LookupTable192;

	internal static Dictionary<string, int> LookupTable193;

	internal static Dictionary<string, int> LookupTable194;

	internal static Dictionary<string, int> LookupTable195;

	internal static Dictionary<string, int> LookupTable196;

	internal static Dictionary<string, int> LookupTable197;

	internal static Dictionary<string, int> LookupTable198;

	internal static Dictionary<string, int> LookupTable199;

	internal static Dictionary<string, int> LookupTable200;

	internal static Dictionary<string, int> LookupTable201;

	internal static Dictionary<string, int> LookupTable202;

	internal static Dictionary<string, int> LookupTable203;

	internal static Dictionary<string, int> LookupTable204;

	internal static Dictionary<string, int> LookupTable205;

	internal static Dictionary<string, int> LookupTable206;

	internal static Dictionary<string, int> LookupTable207;

	internal static Dictionary<string, int> LookupTable208;

	internal static Dictionary<string, int> LookupTable209;

	internal static Dictionary<string, int> LookupTable210;

	internal static Dictionary<string, int> LookupTable211;

	internal static Dictionary<string, int> LookupTable212;

	internal static Dictionary<string, int> LookupTable213;

	internal static Dictionary<string, int> LookupTable214;

	internal static Dictionary<string, int> LookupTable215;

	internal static Dictionary<string, int> LookupTable216;

	internal static Dictionary<string, int> LookupTable217;

	internal static Dictionary<string, int> LookupTable218;

	internal static Dictionary<string, int> LookupTable219;

	internal static Dictionary<string, int> LookupTable220;

	internal static Dictionary<string, int> LookupTable221;

	internal static Dictionary<string, int> LookupTable222;

	internal static Dictionary<string, int> LookupTable223;

	internal static Dictionary<string, int> LookupTable224;

	internal static Dictionary<string, int> LookupTable225;

	internal static Dictionary<string, int> LookupTable226;

	internal static Dictionary<string, int> LookupTable227;

	internal static Dictionary<string, int> LookupTable228;

	internal static Dictionary<string, int> LookupTable229;

	internal static Dictionary<string, int> LookupTable230;

	internal static Dictionary<string, int> LookupTable231;

	internal static Dictionary<string, int> LookupTable232;

	internal static Dictionary<string, int> LookupTable233;

	internal static Dictionary<string, int> LookupTable234;

	internal static Dictionary<string, int> LookupTable235;

	internal static Dictionary<string, int> LookupTable236;

	internal static Dictionary<string, int> LookupTable237;

	internal static Dictionary<string, int> LookupTable238;

	internal static Dictionary<string, int> LookupTable239;

	internal static Dictionary<string, int> LookupTable240;

	internal static Dictionary<string, int> LookupTable241;

	internal static Dictionary<string, int> LookupTable242;

	internal static Dictionary<string, int> LookupTable243;

	internal static Dictionary<string, int> LookupTable244;

	internal static Dictionary<string, int> LookupTable245;

	internal static Dictionary<string, int> LookupTable246;

	internal static Dictionary<string, int> LookupTable247;

	internal static Dictionary<string, int> LookupTable248;

	internal static Dictionary<string, int> LookupTable249;

	internal static Dictionary<string, int> LookupTable250;

	internal static Dictionary<string, int> LookupTable251;

	internal static Dictionary<string, int> LookupTable252;

	internal static Dictionary<string, int> LookupTable253;

	internal static Dictionary<string, int> LookupTable254;

	/// <summary>
	/// Last of the 255 tables; the numbered run ends here at 255 with no table beyond it.
	/// </summary>
	internal static Dictionary<string, int> LookupTable255;
}
