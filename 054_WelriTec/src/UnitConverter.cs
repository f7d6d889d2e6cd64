/*
 * Converts numeric codes kept in a binary record stream to and from the string tokens used in XML
 * attributes, and also handles unit scaling, XML text escaping, temporary image files and one
 * round trip of line properties between XML and binary. Most methods come in Name/Parse pairs that
 * share one numbering, so both sides of a pair have to change together. ReadLineFromXml and
 * ReadLineProperties turn a line element into tag/value bytes framed by ElementBeginMarker and
 * ElementEndMarker. WriteTextOutlineStream, WriteOutlineProperties, WritePresetDash, WriteLineJoin
 * and WriteLineEnd read those same tags back and write XML elements. The only shared state is the
 * set of mutable static fields declared near the top.
 */
using System;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Xml;
using crqit㞈;
using cクw㜪;
using dim㔸;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Fields.DropDown;

internal partial class UnitConverter
{
	/// <summary>
	/// The integer constants below form runs that each restart at 0 (0–3, 0–1, 0–5, 0–4, 0–2 and so
	/// on), so one value turns up under many names. A value can only be told apart from the others
	/// in its own run, which is why it only means something next to the field it is stored in.
	/// IntCode1 stands alone at 4097, and ShapeCode2 through ShapeCode7 take the consecutive values
	/// 8194 to 8199.
	/// </summary>
	internal const int IntCode0 = 0;

	internal const int IntCode1 = 4097;

	internal const int ShapeCode2 = 8194;

	internal const int ShapeCode3 = 8195;

	internal const int ShapeCode4 = 8196;

	internal const int ShapeCode5 = 8197;

	internal const int ShapeCode6 = 8198;

	internal const int ShapeCode7 = 8199;

	internal const int IntCode8 = 0;

	internal const int IntCode9 = 1;

	internal const int IntCode10 = 2;

	internal const int IntCode11 = 3;

	internal const int IntCode12 = 0;

	internal const int IntCode13 = 1;

	internal const int IntCode14 = 0;

	internal const int IntCode15 = 1;

	internal const int IntCode16 = 2;

	internal const int IntCode17 = 3;

	internal const int IntCode18 = 0;

	internal const int IntCode19 = 1;

	internal const int IntCode20 = 2;

	internal const int IntCode21 = 3;

	internal const int IntCode22 = 0;

	internal const int IntCode23 = 1;

	internal const int IntCode24 = 0;

	internal const int IntCode25 = 1;

	internal const int IntCode26 = 2;

	internal const int IntCode27 = 3;

	internal const int IntCode28 = 4;

	internal const int IntCode29 = 5;

	internal const int IntCode30 = 0;

	internal const int IntCode31 = 1;

	internal const int IntCode32 = 2;

	internal const int IntCode33 = 3;

	internal const int IntCode34 = 4;

	internal const int IntCode35 = 0;

	internal const int IntCode36 = 1;

	internal const int IntCode37 = 2;

	internal const int IntCode38 = 3;

	internal const int IntCode39 = 4;

	internal const int IntCode40 = 0;

	internal const int IntCode41 = 1;

	internal const int IntCode42 = 2;

	/// <summary>
	/// The byte constants follow the same restart-at-0 pattern at byte width. The longest run,
	/// PresetCode14 to PresetCode44, counts 0 through 30. Because many names share a value, two of
	/// them cannot both be used as labels in one switch statement: C# rejects duplicate case labels
	/// at compile time.
	/// </summary>
	internal const byte PresetCode2 = 0;

	internal const byte PresetCode3 = 1;

	internal const byte PresetCode4 = 2;

	internal const byte PresetCode5 = 3;

	internal const byte PresetCode6 = 4;

	internal const byte PresetCode7 = 0;

	internal const byte PresetCode8 = 1;

	internal const byte PresetCode9 = 2;

	internal const byte PresetCode10 = 3;

	internal const byte PresetCode11 = 4;

	internal const byte PresetCode12 = 5;

	internal const byte PresetCode13 = 6;

	internal const byte PresetCode14 = 0;

	internal const byte PresetCode15 = 1;

	internal const byte PresetCode16 = 2;

	internal const byte PresetCode17 = 3;

	internal const byte PresetCode18 = 4;

	internal const byte PresetCode19 = 5;

	internal const byte PresetCode20 = 6;

	internal const byte PresetCode21 = 7;

	internal const byte PresetCode22 = 8;

	internal const byte PresetCode23 = 9;

	internal const byte PresetCode24 = 10;

	internal const byte PresetCode25 = 11;

	internal const byte PresetCode26 = 12;

	internal const byte PresetCode27 = 13;

	internal const byte PresetCode28 = 14;

	internal const byte PresetCode29 = 15;

	internal const byte PresetCode30 = 16;

	internal const byte PresetCode31 = 17;

	internal const byte PresetCode32 = 18;

	internal const byte PresetCode33 = 19;

	internal const byte PresetCode34 = 20;

	internal const byte PresetCode35 = 21;

	internal const byte PresetCode36 = 22;

	internal const byte PresetCode37 = 23;

	internal const byte PresetCode38 = 24;

	internal const byte PresetCode39 = 25;

	internal const byte PresetCode40 = 26;

	internal const byte PresetCode41 = 27;

	internal const byte PresetCode42 = 28;

	internal const byte PresetCode43 = 29;

	internal const byte PresetCode44 = 30;

	internal const byte PresetCode45 = 0;

	internal const byte PresetCode46 = 1;

	internal const byte PresetCode47 = 2;

	internal const byte PresetCode48 = 0;

	internal const byte PresetCode49 = 1;

	internal const byte PresetCode50 = 2;

	internal const byte PresetCode51 = 0;

	internal const byte PresetCode52 = 1;

	internal const byte PresetCode53 = 2;

	internal const byte PresetCode54 = 3;

	internal const byte PresetCode55 = 4;

	internal const byte PresetCode56 = 5;

	internal const byte PresetCode57 = 6;

	internal const byte PresetCode58 = 0;

	internal const byte PresetCode59 = 1;

	internal const byte PresetCode60 = 24;

	internal const byte PresetCode61 = 0;

	internal const byte PresetCode62 = 1;

	internal const byte PresetCode63 = 2;

	internal const byte PresetCode64 = 0;

	internal const byte PresetCode65 = 1;

	internal const byte PresetCode66 = 2;

	internal const byte PresetCode67 = 3;

	internal const byte PresetCode68 = 0;

	internal const byte PresetCode69 = 1;

	internal const byte PresetCode70 = 2;

	internal const byte PresetCode71 = 0;

	internal const byte PresetCode72 = 1;

	internal const byte PresetCode73 = 2;

	internal const byte PresetCode74 = 3;

	internal const byte PresetCode75 = 0;

	internal const byte PresetCode76 = 1;

	internal const byte PresetCode77 = 2;

	internal const byte PresetCode78 = 3;

	internal const byte PresetCode79 = 4;

	internal const byte PresetCode80 = 5;

	internal const byte PresetCode81 = 0;

	internal const byte PresetCode82 = 1;

	internal const byte PresetCode83 = 2;

	internal const byte PresetCode84 = 3;

	internal const byte PresetCode85 = 4;

	internal const byte PresetCode86 = 5;

	internal const byte PresetCode87 = 6;

	internal const byte PresetCode88 = 7;

	internal const byte PresetCode89 = 8;

	internal const byte PresetCode90 = 9;

	internal const byte PresetCode91 = 0;

	internal const byte PresetCode92 = 1;

	internal const byte PresetCode93 = 2;

	internal const byte PresetCode94 = 3;

	internal const byte PresetCode95 = 4;

	internal const byte PresetCode96 = 5;

	internal const byte PresetCode97 = 6;

	internal const byte PresetCode98 = 0;

	internal const byte PresetCode99 = 1;

	internal const byte PresetCode100 = 2;

	internal const byte PresetCode101 = 3;

	/// <summary>
	/// These two values frame an attribute block in the binary stream. ReadLineProperties writes
	/// 250 before its tag/value pairs and 251 after them. Every reader loop here
	/// (WriteOutlineProperties, WriteLineEnd, WriteLineJoin, WritePresetDash) stops at the first
	/// tag byte equal to 251. Only bytes read in tag position are compared with the end marker;
	/// value bytes are read separately, so a value of 251 does not end the loop. The fields are
	/// mutable statics, so the writer and the readers agree only while neither value changes.
	/// </summary>
	internal static byte ElementBeginMarker = 250;

	internal static byte ElementEndMarker = 251;

	internal static float TwipsPerCentimeter = 56.692913f;

	internal static float MillimetersPerPoint = 0.35277778f;

	/// <summary>
	/// Computed when the type is initialised: 1 / 0.35277778 ≈ 2.8346. C# runs static field
	/// initialisers in the order they appear in the text, so MillimetersPerPoint must stay declared
	/// above this line. If it moved below, it would still read 0 here and the quotient would be
	/// positive infinity.
	/// </summary>
	internal static float PointsPerMillimeter = 1f / MillimetersPerPoint;

	internal static float TwipsPerPoint = 20f;

	/// <summary>
	/// 1 / 20 = 0.05, the same factor that ScaleTwipsToPoints applies by dividing by 20.0. The same
	/// ordering rule holds: TwipsPerPoint must already be set when this initialiser runs.
	/// </summary>
	internal static float PointsPerTwip = 1f / TwipsPerPoint;

	internal static float PercentScale = 100f;

	internal static double HundredthsOfDegreePerRevolution = 36000.0;

	/// <summary>
	/// 1 / 36000 ≈ 0.0000277778, so a stored angle of 9000 multiplied by this factor gives 0.25.
	/// Like the fields above, it depends on the field it divides by being declared earlier.
	/// </summary>
	internal static double RevolutionPerAngleUnit = 1.0 / HundredthsOfDegreePerRevolution;

	/// <summary>
	/// Maps 0→2, 1→0 and 2→1. This is the exact inverse of CycleRotation: CycleRotation(0) is 1 and
	/// this maps 1 back to 0, and the same holds for inputs 1 and 2. Any input above 2 returns 0,
	/// which is also a valid output, so out-of-range input looks exactly like an input of 1.
	/// </summary>
	internal static byte MapRotationForward(byte value)
	{
		byte result = 0;
		switch (value)
		{
		case 0:
			result = 2;
			break;
		case 1:
			result = 0;
			break;
		case 2:
			result = 1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Steps 0→1→2→0, so applying it three times returns the original value. Inputs above 2 return
	/// 0.
	/// </summary>
	internal static byte CycleRotation(byte value)
	{
		byte result = 0;
		switch (value)
		{
		case 0:
			result = 1;
			break;
		case 1:
			result = 2;
			break;
		case 2:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// A permutation of 0–5 (0→1, 1→4, 2→2, 3→5, 4→0, 5→3) whose exact inverse is MapCode6Reverse.
	/// For example, 3 goes to 5 here and MapCode6Reverse sends 5 back to 3. If either table
	/// changes, the other must change to match. Values above 5 give 0.
	/// </summary>
	internal static byte MapCode6Forward(byte value)
	{
		byte result = 0;
		switch (value)
		{
		case 0:
			result = 1;
			break;
		case 1:
			result = 4;
			break;
		case 2:
			result = 2;
			break;
		case 3:
			result = 5;
			break;
		case 4:
			result = 0;
			break;
		case 5:
			result = 3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Undoes MapCode6Forward case by case: 0 goes back to 4, 4 goes back to 1, and 2 and the pair
	/// 3/5 line up the same way. Values above 5 return 0, which MapCode6Forward would then turn
	/// into 1.
	/// </summary>
	internal static byte MapCode6Reverse(byte value)
	{
		byte result = 0;
		switch (value)
		{
		case 0:
			result = 4;
			break;
		case 1:
			result = 0;
			break;
		case 2:
			result = 2;
			break;
		case 3:
			result = 5;
			break;
		case 4:
			result = 1;
			break;
		case 5:
			result = 3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Permutes 0–3 as 0→2, 1→3, 2→1, 3→0. It is not its own inverse: applied twice, 0 goes to 2
	/// and then to 1. Inputs above 3 return 0.
	/// </summary>
	internal static byte MapCode4Swap(byte value)
	{
		byte result = 0;
		switch (value)
		{
		case 0:
			result = 2;
			break;
		case 1:
			result = 3;
			break;
		case 2:
			result = 1;
			break;
		case 3:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Converts a code from 0 to 37 into a hyphenated token, and ParsePatternPreset is its exact
	/// inverse for those 38 codes. The numbering follows ordinal string order, which is why "pct-5"
	/// sits at 16, between "pct-45" and "pct-50". ToTextureStyle uses the same numbering, so code
	/// 16 also becomes Texture5Percent there. Any other code returns "clear", which parses back to
	/// 0.
	/// </summary>
	internal static string PatternPresetName(byte value)
	{
		switch (value)
		{
		default:
			return "clear";
		case 0:
			return "clear";
		case 1:
			return "nil";
		case 2:
			return "diag-cross";
		case 3:
			return "diag-stripe";
		case 4:
			return "horz-cross";
		case 5:
			return "horz-stripe";
		case 6:
			return "pct-10";
		case 7:
			return "pct-12";
		case 8:
			return "pct-15";
		case 9:
			return "pct-20";
		case 10:
			return "pct-25";
		case 11:
			return "pct-30";
		case 12:
			return "pct-35";
		case 13:
			return "pct-37";
		case 14:
			return "pct-40";
		case 15:
			return "pct-45";
		case 16:
			return "pct-5";
		case 17:
			return "pct-50";
		case 18:
			return "pct-55";
		case 19:
			return "pct-60";
		case 20:
			return "pct-62";
		case 21:
			return "pct-65";
		case 22:
			return "pct-70";
		case 23:
			return "pct-75";
		case 24:
			return "pct-80";
		case 25:
			return "pct-85";
		case 26:
			return "pct-87";
		case 27:
			return "pct-90";
		case 28:
			return "pct-95";
		case 29:
			return "reverse-diag-stripe";
		case 30:
			return "solid";
		case 31:
			return "thin-diag-cross";
		case 32:
			return "thin-diag-stripe";
		case 33:
			return "thin-horz-cross";
		case 34:
			return "thin-horz-stripe";
		case 35:
			return "thin-reverse-diag-stripe";
		case 36:
			return "thin-vert-stripe";
		case 37:
			return "vert-stripe";
		}
	}

	/// <summary>
	/// Matching is exact and case-sensitive, so "Solid" or " solid" falls to the default of 0, the
	/// same result as "clear". A null string also reaches the default branch. The caller therefore
	/// cannot tell an unknown token from a real "clear".
	/// </summary>
	internal static byte ParsePatternPreset(string value)
	{
		switch (value)
		{
		case "clear":
			return 0;
		case "nil":
			return 1;
		case "diag-cross":
			return 2;
		case "diag-stripe":
			return 3;
		case "horz-cross":
			return 4;
		case "horz-stripe":
			return 5;
		case "pct-10":
			return 6;
		case "pct-12":
			return 7;
		case "pct-15":
			return 8;
		case "pct-20":
			return 9;
		case "pct-25":
			return 10;
		case "pct-30":
			return 11;
		case "pct-35":
			return 12;
		case "pct-37":
			return 13;
		case "pct-40":
			return 14;
		case "pct-45":
			return 15;
		case "pct-5":
			return 16;
		case "pct-50":
			return 17;
		case "pct-55":
			return 18;
		case "pct-60":
			return 19;
		case "pct-62":
			return 20;
		case "pct-65":
			return 21;
		case "pct-70":
			return 22;
		case "pct-75":
			return 23;
		case "pct-80":
			return 24;
		case "pct-85":
			return 25;
		case "pct-87":
			return 26;
		case "pct-90":
			return 27;
		case "pct-95":
			return 28;
		case "reverse-diag-stripe":
			return 29;
		case "solid":
			return 30;
		case "thin-diag-cross":
			return 31;
		case "thin-diag-stripe":
			return 32;
		case "thin-horz-cross":
			return 33;
		case "thin-horz-stripe":
			return 34;
		case "thin-reverse-diag-stripe":
			return 35;
		case "thin-vert-stripe":
			return 36;
		case "vert-stripe":
			return 37;
		default:
			return 0;
		}
	}

	/// <summary>
	/// ArrowHeadName and ParseArrowHead share codes 0–5: none, arrow, diamond, oval, stealth,
	/// triangle. WriteLineEnd repeats this table inline when it rebuilds a headEnd or tailEnd
	/// element, so a new code must be added in all three places. Unknown codes give "none" and
	/// unknown tokens give 0.
	/// </summary>
	internal static string ArrowHeadName(byte value)
	{
		string result = "none";
		switch (value)
		{
		case 0:
			result = "none";
			break;
		case 1:
			result = "arrow";
			break;
		case 2:
			result = "diamond";
			break;
		case 3:
			result = "oval";
			break;
		case 4:
			result = "stealth";
			break;
		case 5:
			result = "triangle";
			break;
		}
		return result;
	}

	internal static byte ParseArrowHead(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "none":
			result = 0;
			break;
		case "arrow":
			result = 1;
			break;
		case "diamond":
			result = 2;
			break;
		case "oval":
			result = 3;
			break;
		case "stealth":
			result = 4;
			break;
		case "triangle":
			result = 5;
			break;
		}
		return result;
	}

	/// <summary>
	/// Codes 0 lg, 1 med, 2 sm, with "lg" as the fallback, matching code 0. WriteLineEnd decodes
	/// its w and len values with the same three codes but falls back to "med" rather than "lg".
	/// </summary>
	internal static string ArrowSizeName(byte value)
	{
		string result = "lg";
		switch (value)
		{
		case 0:
			result = "lg";
			break;
		case 1:
			result = "med";
			break;
		case 2:
			result = "sm";
			break;
		}
		return result;
	}

	internal static byte ParseArrowSize(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "lg":
			result = 0;
			break;
		case "med":
			result = 1;
			break;
		case "sm":
			result = 2;
			break;
		}
		return result;
	}

	internal static byte ParseFormulaOperator(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "*/":
			result = 0;
			break;
		case "+-":
			result = 1;
			break;
		case "+/":
			result = 2;
			break;
		case "?:":
			result = 3;
			break;
		case "abs":
			result = 4;
			break;
		case "at2":
			result = 5;
			break;
		case "cat2":
			result = 6;
			break;
		case "cos":
			result = 7;
			break;
		case "max":
			result = 8;
			break;
		case "mod":
			result = 9;
			break;
		case "pin":
			result = 10;
			break;
		case "sat2":
			result = 11;
			break;
		case "sin":
			result = 12;
			break;
		case "sqrt":
			result = 13;
			break;
		case "tan":
			result = 14;
			break;
		case "val":
			result = 15;
			break;
		case "min":
			result = 16;
			break;
		}
		return result;
	}

	internal static string FormulaOperatorName(int index)
	{
		string result = "*/";
		switch (index)
		{
		case 0:
			result = "*/";
			break;
		case 1:
			result = "+-";
			break;
		case 2:
			result = "+/";
			break;
		case 3:
			result = "?:";
			break;
		case 4:
			result = "abs";
			break;
		case 5:
			result = "at2";
			break;
		case 6:
			result = "cat2";
			break;
		case 7:
			result = "cos";
			break;
		case 8:
			result = "max";
			break;
		case 9:
			result = "mod";
			break;
		case 10:
			result = "pin";
			break;
		case 11:
			result = "sat2";
			break;
		case 12:
			result = "sin";
			break;
		case 13:
			result = "sqrt";
			break;
		case 14:
			result = "tan";
			break;
		case 15:
			result = "val";
			break;
		case 16:
			result = "min";
			break;
		}
		return result;
	}

	/// <summary>
	/// Codes 0–4 for none, email, hqprint, print and screen. "none" is both code 0 and the fallback
	/// of both directions, so unknown tokens and unknown codes both end up as "none".
	/// </summary>
	internal static byte ParseOutputType(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "none":
			result = 0;
			break;
		case "email":
			result = 1;
			break;
		case "hqprint":
			result = 2;
			break;
		case "print":
			result = 3;
			break;
		case "screen":
			result = 4;
			break;
		}
		return result;
	}

	internal static string OutputTypeName(byte value)
	{
		string result = "none";
		switch (value)
		{
		case 0:
			result = "none";
			break;
		case 1:
			result = "email";
			break;
		case 2:
			result = "hqprint";
			break;
		case 3:
			result = "print";
			break;
		case 4:
			result = "screen";
			break;
		}
		return result;
	}

	/// <summary>
	/// Covers codes 0–53. ToHatchStyle and FromHatchStyle use the same numbering, so 12 "dnDiag"
	/// pairs with HatchStyle.BackwardDiagonal and 47 "upDiag" with ForwardDiagonal. The tokens are
	/// returned exactly as spelled here, and ParseFillPattern matches those same spellings, so
	/// changing a string on one side means changing it on the other. Codes above 53 return "cross",
	/// the name of code 0.
	/// </summary>
	internal static string FillPatternName(byte value)
	{
		string result = "cross";
		switch (value)
		{
		case 0:
			result = "cross";
			break;
		case 1:
			result = "dashDnDiag";
			break;
		case 2:
			result = "dashHorn";
			break;
		case 3:
			result = "dashUpDiag";
			break;
		case 4:
			result = "dashVert";
			break;
		case 5:
			result = "diagBrick";
			break;
		case 6:
			result = "diagCross";
			break;
		case 7:
			result = "divot";
			break;
		case 8:
			result = "dkDndig";
			break;
		case 9:
			result = "dkHorz";
			break;
		case 10:
			result = "dkUpDiag";
			break;
		case 11:
			result = "dkVert";
			break;
		case 12:
			result = "dnDiag";
			break;
		case 13:
			result = "dotDmnd";
			break;
		case 14:
			result = "dotGrid";
			break;
		case 15:
			result = "horz";
			break;
		case 16:
			result = "horzBrick";
			break;
		case 17:
			result = "lgCheck";
			break;
		case 18:
			result = "lgConfetti";
			break;
		case 19:
			result = "lgGrid";
			break;
		case 20:
			result = "ltDnDiag";
			break;
		case 21:
			result = "ltHorz";
			break;
		case 22:
			result = "ltUpDiag";
			break;
		case 23:
			result = "ltVert";
			break;
		case 24:
			result = "narHorz";
			break;
		case 25:
			result = "narVert";
			break;
		case 26:
			result = "openDmnd";
			break;
		case 27:
			result = "pct10";
			break;
		case 28:
			result = "pct20";
			break;
		case 29:
			result = "pct25";
			break;
		case 30:
			result = "pct30";
			break;
		case 31:
			result = "pct40";
			break;
		case 32:
			result = "pct5";
			break;
		case 33:
			result = "pct50";
			break;
		case 34:
			result = "pct60";
			break;
		case 35:
			result = "pct70";
			break;
		case 36:
			result = "pct75";
			break;
		case 37:
			result = "pct80";
			break;
		case 38:
			result = "pct90";
			break;
		case 39:
			result = "plaid";
			break;
		case 40:
			result = "shingle";
			break;
		case 41:
			result = "smCheck";
			break;
		case 42:
			result = "smConfetti";
			break;
		case 43:
			result = "smGrid";
			break;
		case 44:
			result = "solidDmnd";
			break;
		case 45:
			result = "sphere";
			break;
		case 46:
			result = "trellis";
			break;
		case 47:
			result = "upDiag";
			break;
		case 48:
			result = "vert";
			break;
		case 49:
			result = "wave";
			break;
		case 50:
			result = "wdDnDiag";
			break;
		case 51:
			result = "wdUpDiag";
			break;
		case 52:
			result = "weave";
			break;
		case 53:
			result = "zigZag";
			break;
		}
		return result;
	}

	/// <summary>
	/// Exact, case-sensitive matching against the spellings in FillPatternName. Anything unmatched,
	/// including case variants, returns 0, which reads back as "cross".
	/// </summary>
	internal static byte ParseFillPattern(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "cross":
			result = 0;
			break;
		case "dashDnDiag":
			result = 1;
			break;
		case "dashHorn":
			result = 2;
			break;
		case "dashUpDiag":
			result = 3;
			break;
		case "dashVert":
			result = 4;
			break;
		case "diagBrick":
			result = 5;
			break;
		case "diagCross":
			result = 6;
			break;
		case "divot":
			result = 7;
			break;
		case "dkDndig":
			result = 8;
			break;
		case "dkHorz":
			result = 9;
			break;
		case "dkUpDiag":
			result = 10;
			break;
		case "dkVert":
			result = 11;
			break;
		case "dnDiag":
			result = 12;
			break;
		case "dotDmnd":
			result = 13;
			break;
		case "dotGrid":
			result = 14;
			break;
		case "horz":
			result = 15;
			break;
		case "horzBrick":
			result = 16;
			break;
		case "lgCheck":
			result = 17;
			break;
		case "lgConfetti":
			result = 18;
			break;
		case "lgGrid":
			result = 19;
			break;
		case "ltDnDiag":
			result = 20;
			break;
		case "ltHorz":
			result = 21;
			break;
		case "ltUpDiag":
			result = 22;
			break;
		case "ltVert":
			result = 23;
			break;
		case "narHorz":
			result = 24;
			break;
		case "narVert":
			result = 25;
			break;
		case "openDmnd":
			result = 26;
			break;
		case "pct10":
			result = 27;
			break;
		case "pct20":
			result = 28;
			break;
		case "pct25":
			result = 29;
			break;
		case "pct30":
			result = 30;
			break;
		case "pct40":
			result = 31;
			break;
		case "pct5":
			result = 32;
			break;
		case "pct50":
			result = 33;
			break;
		case "pct60":
			result = 34;
			break;
		case "pct70":
			result = 35;
			break;
		case "pct75":
			result = 36;
			break;
		case "pct80":
			result = 37;
			break;
		case "pct90":
			result = 38;
			break;
		case "plaid":
			result = 39;
			break;
		case "shingle":
			result = 40;
			break;
		case "smCheck":
			result = 41;
			break;
		case "smConfetti":
			result = 42;
			break;
		case "smGrid":
			result = 43;
			break;
		case "solidDmnd":
			result = 44;
			break;
		case "sphere":
			result = 45;
			break;
		case "trellis":
			result = 46;
			break;
		case "upDiag":
			result = 47;
			break;
		case "vert":
			result = 48;
			break;
		case "wave":
			result = 49;
			break;
		case "wdDnDiag":
			result = 50;
			break;
		case "wdUpDiag":
			result = 51;
			break;
		case "weave":
			result = 52;
			break;
		case "zigZag":
			result = 53;
			break;
		}
		return result;
	}

	/// <summary>
	/// circle 0, rect 1, shape 2. Unknown tokens give 0 and unknown codes give "circle", so both
	/// directions fall back to the same entry.
	/// </summary>
	internal static byte ParseGeometryKind(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "circle":
			result = 0;
			break;
		case "rect":
			result = 1;
			break;
		case "shape":
			result = 2;
			break;
		}
		return result;
	}

	internal static string GeometryKindName(byte value)
	{
		string result = "circle";
		switch (value)
		{
		case 0:
			result = "circle";
			break;
		case 1:
			result = "rect";
			break;
		case 2:
			result = "shape";
			break;
		}
		return result;
	}

	/// <summary>
	/// none 0, x 1, y 2, xy 3. The value for "xy" equals 1 | 2, so reading bit 0 as x and bit 1 as
	/// y is consistent with the table. Codes above 3 give "none".
	/// </summary>
	internal static string AxisLockName(byte value)
	{
		string result = "none";
		switch (value)
		{
		case 0:
			result = "none";
			break;
		case 1:
			result = "x";
			break;
		case 2:
			result = "y";
			break;
		case 3:
			result = "xy";
			break;
		}
		return result;
	}

	internal static byte ParseAxisLock(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "none":
			result = 0;
			break;
		case "x":
			result = 1;
			break;
		case "y":
			result = 2;
			break;
		case "xy":
			result = 3;
			break;
		}
		return result;
	}

	/// <summary>
	/// "none" is code 2, not 0, so an unknown token comes back as 0, which MajorMinorNoneName turns
	/// into "major" rather than "none".
	/// </summary>
	internal static byte ParseMajorMinorNone(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "major":
			result = 0;
			break;
		case "minor":
			result = 1;
			break;
		case "none":
			result = 2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ParseMajorMinorNone for codes 0–2; anything higher reads as "major".
	/// </summary>
	internal static string MajorMinorNoneName(byte value)
	{
		string result = "major";
		switch (value)
		{
		case 0:
			result = "major";
			break;
		case 1:
			result = "minor";
			break;
		case 2:
			result = "none";
			break;
		}
		return result;
	}

	/// <summary>
	/// Eleven dash tokens, 0–10. WritePresetDash keeps its own inline copy of this table with
	/// "solid" (6) as its fallback, while this method falls back to "dash" (0). Keep both copies in
	/// step when a token is added.
	/// </summary>
	internal static string DashStyleName(byte value)
	{
		string result = "dash";
		switch (value)
		{
		case 0:
			result = "dash";
			break;
		case 1:
			result = "dashDot";
			break;
		case 2:
			result = "dot";
			break;
		case 3:
			result = "lgDash";
			break;
		case 4:
			result = "lgDashDot";
			break;
		case 5:
			result = "lgDashDotDot";
			break;
		case 6:
			result = "solid";
			break;
		case 7:
			result = "sysDash";
			break;
		case 8:
			result = "sysDashDot";
			break;
		case 9:
			result = "sysDashDotDot";
			break;
		case 10:
			result = "sysDot";
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of DashStyleName. Unknown tokens return 0, which is "dash", not "solid".
	/// </summary>
	internal static byte ParseDashStyle(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "dash":
			result = 0;
			break;
		case "dashDot":
			result = 1;
			break;
		case "dot":
			result = 2;
			break;
		case "lgDash":
			result = 3;
			break;
		case "lgDashDot":
			result = 4;
			break;
		case "lgDashDotDot":
			result = 5;
			break;
		case "solid":
			result = 6;
			break;
		case "sysDash":
			result = 7;
			break;
		case "sysDashDot":
			result = 8;
			break;
		case "sysDashDotDot":
			result = 9;
			break;
		case "sysDot":
			result = 10;
			break;
		}
		return result;
	}

	/// <summary>
	/// dbl 0, sng 1, thickThin 2, thinThick 3, tri 4. ReadLineProperties stores the result under
	/// attribute tag 2, and WriteOutlineProperties turns it back with CompoundLineName. For
	/// example, cmpd="sng" is written as bytes 2, 1 and returns as cmpd="sng". An unknown token is
	/// stored as 0 and returns as "dbl".
	/// </summary>
	internal static byte ParseCompoundLine(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "dbl":
			result = 0;
			break;
		case "sng":
			result = 1;
			break;
		case "thickThin":
			result = 2;
			break;
		case "thinThick":
			result = 3;
			break;
		case "tri":
			result = 4;
			break;
		}
		return result;
	}

	internal static string CompoundLineName(byte value)
	{
		string result = "dbl";
		switch (value)
		{
		case 0:
			result = "dbl";
			break;
		case 1:
			result = "sng";
			break;
		case 2:
			result = "thickThin";
			break;
		case 3:
			result = "thinThick";
			break;
		case 4:
			result = "tri";
			break;
		}
		return result;
	}

	/// <summary>
	/// flat 0, rnd 1, sq 2. ReadLineProperties stores the result under attribute tag 1. For
	/// example, cap="rnd" becomes bytes 1, 1, and WriteOutlineProperties turns that back into
	/// cap="rnd".
	/// </summary>
	internal static byte ParseLineCap(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "flat":
			result = 0;
			break;
		case "rnd":
			result = 1;
			break;
		case "sq":
			result = 2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Never returns an empty string, so WriteOutlineProperties always writes a cap attribute when
	/// it reads tag 1, even for an unknown code, which becomes "flat".
	/// </summary>
	internal static string LineCapName(byte value)
	{
		string result = "flat";
		switch (value)
		{
		case 0:
			result = "flat";
			break;
		case 1:
			result = "rnd";
			break;
		case 2:
			result = "sq";
			break;
		}
		return result;
	}

	/// <summary>
	/// Sixteen placeholder tokens, 0–15. Unlike most pairs here, both directions fall back to 9,
	/// "obj". Unknown input therefore round-trips to "obj" rather than to the first entry, "body".
	/// </summary>
	internal static string PlaceholderTypeName(byte value)
	{
		string result = "obj";
		switch (value)
		{
		case 0:
			result = "body";
			break;
		case 1:
			result = "chart";
			break;
		case 2:
			result = "clipArt";
			break;
		case 3:
			result = "ctrTitle";
			break;
		case 4:
			result = "dgm";
			break;
		case 5:
			result = "dt";
			break;
		case 6:
			result = "ftr";
			break;
		case 7:
			result = "hdr";
			break;
		case 8:
			result = "media";
			break;
		case 9:
			result = "obj";
			break;
		case 10:
			result = "pic";
			break;
		case 11:
			result = "sldImg";
			break;
		case 12:
			result = "sldNum";
			break;
		case 13:
			result = "subTitle";
			break;
		case 14:
			result = "tbl";
			break;
		case 15:
			result = "title";
			break;
		}
		return result;
	}

	/// <summary>
	/// Starts at 9, so anything unmatched, including null, returns the code for "obj".
	/// </summary>
	internal static byte ParsePlaceholderType(string value)
	{
		byte result = 9;
		switch (value)
		{
		case "body":
			result = 0;
			break;
		case "chart":
			result = 1;
			break;
		case "clipArt":
			result = 2;
			break;
		case "ctrTitle":
			result = 3;
			break;
		case "dgm":
			result = 4;
			break;
		case "dt":
			result = 5;
			break;
		case "ftr":
			result = 6;
			break;
		case "hdr":
			result = 7;
			break;
		case "media":
			result = 8;
			break;
		case "obj":
			result = 9;
			break;
		case "pic":
			result = 10;
			break;
		case "sldImg":
			result = 11;
			break;
		case "sldNum":
			result = 12;
			break;
		case "subTitle":
			result = 13;
			break;
		case "tbl":
			result = 14;
			break;
		case "title":
			result = 15;
			break;
		}
		return result;
	}

	/// <summary>
	/// full 0, half 1, quarter 2. The cases are not listed in code order, but "full" and any
	/// unknown token both give 0.
	/// </summary>
	internal static byte ParseWidthFraction(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "half":
			result = 1;
			break;
		case "quarter":
			result = 2;
			break;
		case "full":
			result = 0;
			break;
		}
		return result;
	}

	internal static string WidthFractionName(byte value)
	{
		string result = "full";
		switch (value)
		{
		case 0:
			result = "full";
			break;
		case 1:
			result = "half";
			break;
		case 2:
			result = "quarter";
			break;
		}
		return result;
	}

	/// <summary>
	/// Codes 0–11 follow BevelTypeName's order, from "artDeco" at 1 to "softRound" at 11. Unmatched
	/// tokens return 0.
	/// </summary>
	internal static byte ParseBevelType(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "angelo":
			result = 0;
			break;
		case "artDeco":
			result = 1;
			break;
		case "circle":
			result = 2;
			break;
		case "convex":
			result = 3;
			break;
		case "coolSlant":
			result = 4;
			break;
		case "cross":
			result = 5;
			break;
		case "divot":
			result = 6;
			break;
		case "hardEdge":
			result = 7;
			break;
		case "relaxedInset":
			result = 8;
			break;
		case "riblet":
			result = 9;
			break;
		case "slope":
			result = 10;
			break;
		case "softRound":
			result = 11;
			break;
		}
		return result;
	}

	/// <summary>
	/// Codes above 11 return the same string as code 0.
	/// </summary>
	internal static string BevelTypeName(byte value)
	{
		string result = "angle";
		switch (value)
		{
		case 0:
			result = "angle";
			break;
		case 1:
			result = "artDeco";
			break;
		case 2:
			result = "circle";
			break;
		case 3:
			result = "convex";
			break;
		case 4:
			result = "coolSlant";
			break;
		case 5:
			result = "cross";
			break;
		case 6:
			result = "divot";
			break;
		case 7:
			result = "hardEdge";
			break;
		case 8:
			result = "relaxedInset";
			break;
		case 9:
			result = "riblet";
			break;
		case 10:
			result = "slope";
			break;
		case 11:
			result = "softRound";
			break;
		}
		return result;
	}

	/// <summary>
	/// Fifteen material tokens, 0–14, in ordinal string order. "softEdge" comes before "softmetal"
	/// because uppercase letters sort before lowercase ones. Unknown tokens give 0 and unknown
	/// codes give "clear".
	/// </summary>
	internal static byte ParseMaterialPreset(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "clear":
			result = 0;
			break;
		case "dkEdge":
			result = 1;
			break;
		case "flat":
			result = 2;
			break;
		case "legacyMatte":
			result = 3;
			break;
		case "legacyMetal":
			result = 4;
			break;
		case "legacyPlastic":
			result = 5;
			break;
		case "legacyWireframe":
			result = 6;
			break;
		case "matte":
			result = 7;
			break;
		case "metal":
			result = 8;
			break;
		case "plastic":
			result = 9;
			break;
		case "powder":
			result = 10;
			break;
		case "softEdge":
			result = 11;
			break;
		case "softmetal":
			result = 12;
			break;
		case "translucentPowder":
			result = 13;
			break;
		case "warmMatte":
			result = 14;
			break;
		}
		return result;
	}

	internal static string MaterialPresetName(byte value)
	{
		string result = "clear";
		switch (value)
		{
		case 0:
			result = "clear";
			break;
		case 1:
			result = "dkEdge";
			break;
		case 2:
			result = "flat";
			break;
		case 3:
			result = "legacyMatte";
			break;
		case 4:
			result = "legacyMetal";
			break;
		case 5:
			result = "legacyPlastic";
			break;
		case 6:
			result = "legacyWireframe";
			break;
		case 7:
			result = "matte";
			break;
		case 8:
			result = "metal";
			break;
		case 9:
			result = "plastic";
			break;
		case 10:
			result = "powder";
			break;
		case 11:
			result = "softEdge";
			break;
		case 12:
			result = "softmetal";
			break;
		case 13:
			result = "translucentPowder";
			break;
		case 14:
			result = "warmMatte";
			break;
		}
		return result;
	}

	/// <summary>
	/// The cases are not listed in code order, but each token gets the code that LightRigName
	/// assigns to it: for example "twoPt" is 26 and "balanced" is 0. The order of cases in a C#
	/// string switch does not affect the result. Unknown tokens return 0, the same as "balanced".
	/// </summary>
	internal static byte ParseLightRig(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "legacyHarsh3":
			result = 15;
			break;
		case "legacyHarsh2":
			result = 14;
			break;
		case "twoPt":
			result = 26;
			break;
		case "legacyHarsh4":
			result = 16;
			break;
		case "legacyHarsh1":
			result = 13;
			break;
		case "freezing":
			result = 6;
			break;
		case "threePt":
			result = 25;
			break;
		case "sunset":
			result = 24;
			break;
		case "legacyNormal1":
			result = 17;
			break;
		case "constrasting":
			result = 3;
			break;
		case "brightRoom":
			result = 1;
			break;
		case "legacyFlat1":
			result = 9;
			break;
		case "legacyNormal4":
			result = 20;
			break;
		case "legacyNormal3":
			result = 19;
			break;
		case "legacyNormal2":
			result = 18;
			break;
		case "glow":
			result = 7;
			break;
		case "legacyFlat2":
			result = 10;
			break;
		case "legacyFlat4":
			result = 12;
			break;
		case "sunrise":
			result = 23;
			break;
		case "legacyFlat3":
			result = 11;
			break;
		case "chilly":
			result = 2;
			break;
		case "soft":
			result = 22;
			break;
		case "morning":
			result = 21;
			break;
		case "flood":
			result = 5;
			break;
		case "balanced":
			result = 0;
			break;
		case "flat":
			result = 4;
			break;
		case "harsh":
			result = 8;
			break;
		}
		return result;
	}

	/// <summary>
	/// Codes 0–26 in alphabetical order. ParseLightRig must match each spelling exactly, including
	/// "constrasting", for the round trip to hold.
	/// </summary>
	internal static string LightRigName(byte value)
	{
		string result = "balanced";
		switch (value)
		{
		case 0:
			result = "balanced";
			break;
		case 1:
			result = "brightRoom";
			break;
		case 2:
			result = "chilly";
			break;
		case 3:
			result = "constrasting";
			break;
		case 4:
			result = "flat";
			break;
		case 5:
			result = "flood";
			break;
		case 6:
			result = "freezing";
			break;
		case 7:
			result = "glow";
			break;
		case 8:
			result = "harsh";
			break;
		case 9:
			result = "legacyFlat1";
			break;
		case 10:
			result = "legacyFlat2";
			break;
		case 11:
			result = "legacyFlat3";
			break;
		case 12:
			result = "legacyFlat4";
			break;
		case 13:
			result = "legacyHarsh1";
			break;
		case 14:
			result = "legacyHarsh2";
			break;
		case 15:
			result = "legacyHarsh3";
			break;
		case 16:
			result = "legacyHarsh4";
			break;
		case 17:
			result = "legacyNormal1";
			break;
		case 18:
			result = "legacyNormal2";
			break;
		case 19:
			result = "legacyNormal3";
			break;
		case 20:
			result = "legacyNormal4";
			break;
		case 21:
			result = "morning";
			break;
		case 22:
			result = "soft";
			break;
		case 23:
			result = "sunrise";
			break;
		case 24:
			result = "sunset";
			break;
		case 25:
			result = "threePt";
			break;
		case 26:
			result = "twoPt";
			break;
		}
		return result;
	}

	/// <summary>
	/// Sixty-two camera tokens map to 0–61 with the same numbering as CameraPresetName. The first
	/// cases appear out of order, but the values agree: "obliqueBottom" is 38 in both methods.
	/// Unknown tokens return 0, the same as "isometricBottomDown".
	/// </summary>
	internal static byte ParseCameraPreset(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "obliqueBottom":
			result = 38;
			break;
		case "legacyPerspectiveLeft":
			result = 33;
			break;
		case "perspectiveRelaxed":
			result = 59;
			break;
		case "perspectiveLeft":
			result = 58;
			break;
		case "isometricBottomDown":
			result = 0;
			break;
		case "isometricBottomUp":
			result = 1;
			break;
		case "isometrcLeftDown":
			result = 2;
			break;
		case "isometrcLeftUp":
			result = 3;
			break;
		case "isometricOffAxis1Left":
			result = 4;
			break;
		case "isometricOffAxis1Right":
			result = 5;
			break;
		case "isometricOffAxis1Top":
			result = 6;
			break;
		case "isometricOffAxis2Left":
			result = 7;
			break;
		case "isometricOffAxis2Right":
			result = 8;
			break;
		case "isometricOffAxis2Top":
			result = 9;
			break;
		case "isometricOffAxis3Bottom":
			result = 10;
			break;
		case "isometricOffAxis3Left":
			result = 11;
			break;
		case "isometricOffAxis3Right":
			result = 12;
			break;
		case "isometricOffAxis4Bottom":
			result = 13;
			break;
		case "isometricOffAxis4Left":
			result = 14;
			break;
		case "isometricOffAxis4Right":
			result = 15;
			break;
		case "isometricRightDown":
			result = 16;
			break;
		case "isometricRightUp":
			result = 17;
			break;
		case "isometricTopDown":
			result = 18;
			break;
		case "isometricTopUp":
			result = 19;
			break;
		case "legacyObliqueBottom":
			result = 20;
			break;
		case "legacyObliqueBottomLeft":
			result = 21;
			break;
		case "legacyObliqueBottomRight":
			result = 22;
			break;
		case "legacyObliqueFront":
			result = 23;
			break;
		case "legacyObliqueLeft":
			result = 24;
			break;
		case "legacyObliqueRight":
			result = 25;
			break;
		case "legacyObliqueTop":
			result = 26;
			break;
		case "legacyObliqueTopLeft":
			result = 27;
			break;
		case "legacyObliqueTopRight":
			result = 28;
			break;
		case "legacyPerspectiveBottom":
			result = 29;
			break;
		case "legacyPerspectiveBottomLeft":
			result = 30;
			break;
		case "legacyPerspectiveBottomRight":
			result = 31;
			break;
		case "legacyPerspectiveFront":
			result = 32;
			break;
		case "legacyPerspectiveRight":
			result = 34;
			break;
		case "legacyPerspectiveTop":
			result = 35;
			break;
		case "legacyPerspectiveTopLeft":
			result = 36;
			break;
		case "legacyPerspectiveTopRight":
			result = 37;
			break;
		case "obliqueBottomLeft":
			result = 39;
			break;
		case "obliqueBottomRight":
			result = 40;
			break;
		case "obliqueLeft":
			result = 41;
			break;
		case "obliqueRight":
			result = 42;
			break;
		case "obliqueTop":
			result = 43;
			break;
		case "obliqueTopLeft":
			result = 44;
			break;
		case "obliqueTopRight":
			result = 45;
			break;
		case "orthographicFront":
			result = 46;
			break;
		case "perspectiveAbove":
			result = 47;
			break;
		case "perspectiveAboveLeftFacing":
			result = 48;
			break;
		case "perspectiveAboveRightFacing":
			result = 49;
			break;
		case "perspectiveBelow":
			result = 50;
			break;
		case "perspectiveContrastingLeftFacing":
			result = 51;
			break;
		case "perspectiveContrastingRightFacing":
			result = 52;
			break;
		case "perspectiveFront":
			result = 53;
			break;
		case "perspectiveHeroicExtremeLeftFacing":
			result = 54;
			break;
		case "perspectiveHeroicExtremeRightFacing":
			result = 55;
			break;
		case "perspectiveHeroicLeftFacing":
			result = 56;
			break;
		case "perspectiveHeroicRightFacing":
			result = 57;
			break;
		case "perspectiveRelaxedModerately":
			result = 60;
			break;
		case "perspectiveRight":
			result = 61;
			break;
		}
		return result;
	}

	/// <summary>
	/// Codes 0–61 in the order ParseCameraPreset uses. Any code above 61 returns the string for
	/// code 0.
	/// </summary>
	internal static string CameraPresetName(byte value)
	{
		string result = "isometricBottomDown";
		switch (value)
		{
		case 0:
			result = "isometricBottomDown";
			break;
		case 1:
			result = "isometricBottomUp";
			break;
		case 2:
			result = "isometrcLeftDown";
			break;
		case 3:
			result = "isometrcLeftUp";
			break;
		case 4:
			result = "isometricOffAxis1Left";
			break;
		case 5:
			result = "isometricOffAxis1Right";
			break;
		case 6:
			result = "isometricOffAxis1Top";
			break;
		case 7:
			result = "isometricOffAxis2Left";
			break;
		case 8:
			result = "isometricOffAxis2Right";
			break;
		case 9:
			result = "isometricOffAxis2Top";
			break;
		case 10:
			result = "isometricOffAxis3Bottom";
			break;
		case 11:
			result = "isometricOffAxis3Left";
			break;
		case 12:
			result = "isometricOffAxis3Right";
			break;
		case 13:
			result = "isometricOffAxis4Bottom";
			break;
		case 14:
			result = "isometricOffAxis4Left";
			break;
		case 15:
			result = "isometricOffAxis4Right";
			break;
		case 16:
			result = "isometricRightDown";
			break;
		case 17:
			result = "isometricRightUp";
			break;
		case 18:
			result = "isometricTopDown";
			break;
		case 19:
			result = "isometricTopUp";
			break;
		case 20:
			result = "legacyObliqueBottom";
			break;
		case 21:
			result = "legacyObliqueBottomLeft";
			break;
		case 22:
			result = "legacyObliqueBottomRight";
			break;
		case 23:
			result = "legacyObliqueFront";
			break;
		case 24:
			result = "legacyObliqueLeft";
			break;
		case 25:
			result = "legacyObliqueRight";
			break;
		case 26:
			result = "legacyObliqueTop";
			break;
		case 27:
			result = "legacyObliqueTopLeft";
			break;
		case 28:
			result = "legacyObliqueTopRight";
			break;
		case 29:
			result = "legacyPerspectiveBottom";
			break;
		case 30:
			result = "legacyPerspectiveBottomLeft";
			break;
		case 31:
			result = "legacyPerspectiveBottomRight";
			break;
		case 32:
			result = "legacyPerspectiveFront";
			break;
		case 33:
			result = "legacyPerspectiveLeft";
			break;
		case 34:
			result = "legacyPerspectiveRight";
			break;
		case 35:
			result = "legacyPerspectiveTop";
			break;
		case 36:
			result = "legacyPerspectiveTopLeft";
			break;
		case 37:
			result = "legacyPerspectiveTopRight";
			break;
		case 38:
			result = "obliqueBottom";
			break;
		case 39:
			result = "obliqueBottomLeft";
			break;
		case 40:
			result = "obliqueBottomRight";
			break;
		case 41:
			result = "obliqueLeft";
			break;
		case 42:
			result = "obliqueRight";
			break;
		case 43:
			result = "obliqueTop";
			break;
		case 44:
			result = "obliqueTopLeft";
			break;
		case 45:
			result = "obliqueTopRight";
			break;
		case 46:
			result = "orthographicFront";
			break;
		case 47:
			result = "perspectiveAbove";
			break;
		case 48:
			result = "perspectiveAboveLeftFacing";
			break;
		case 49:
			result = "perspectiveAboveRightFacing";
			break;
		case 50:
			result = "perspectiveBelow";
			break;
		case 51:
			result = "perspectiveContrastingLeftFacing";
			break;
		case 52:
			result = "perspectiveContrastingRightFacing";
			break;
		case 53:
			result = "perspectiveFront";
			break;
		case 54:
			result = "perspectiveHeroicExtremeLeftFacing";
			break;
		case 55:
			result = "perspectiveHeroicExtremeRightFacing";
			break;
		case 56:
			result = "perspectiveHeroicLeftFacing";
			break;
		case 57:
			result = "perspectiveHeroicRightFacing";
			break;
		case 58:
			result = "perspectiveLeft";
			break;
		case 59:
			result = "perspectiveRelaxed";
			break;
		case 60:
			result = "perspectiveRelaxedModerately";
			break;
		case 61:
			result = "perspectiveRight";
			break;
		}
		return result;
	}

	/// <summary>
	/// Converts "shdwN" to N − 1 for N from 1 to 20; for example, "shdw12" becomes 11.
	/// ShadowPresetName adds the one back. Unknown tokens return 0, which reads back as "shdw1".
	/// </summary>
	internal static byte ParseShadowPreset(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "shdw8":
			result = 7;
			break;
		case "shdw9":
			result = 8;
			break;
		case "shdw1":
			result = 0;
			break;
		case "shdw6":
			result = 5;
			break;
		case "shdw7":
			result = 6;
			break;
		case "shdw2":
			result = 1;
			break;
		case "shdw3":
			result = 2;
			break;
		case "shdw4":
			result = 3;
			break;
		case "shdw5":
			result = 4;
			break;
		case "shdw18":
			result = 17;
			break;
		case "shdw20":
			result = 19;
			break;
		case "shdw19":
			result = 18;
			break;
		case "shdw17":
			result = 16;
			break;
		case "shdw16":
			result = 15;
			break;
		case "shdw14":
			result = 13;
			break;
		case "shdw12":
			result = 11;
			break;
		case "shdw15":
			result = 14;
			break;
		case "shdw13":
			result = 12;
			break;
		case "shdw10":
			result = 9;
			break;
		case "shdw11":
			result = 10;
			break;
		}
		return result;
	}

	internal static string ShadowPresetName(byte value)
	{
		string result = "shdw1";
		switch (value)
		{
		case 0:
			result = "shdw1";
			break;
		case 1:
			result = "shdw2";
			break;
		case 2:
			result = "shdw3";
			break;
		case 3:
			result = "shdw4";
			break;
		case 4:
			result = "shdw5";
			break;
		case 5:
			result = "shdw6";
			break;
		case 6:
			result = "shdw7";
			break;
		case 7:
			result = "shdw8";
			break;
		case 8:
			result = "shdw9";
			break;
		case 9:
			result = "shdw10";
			break;
		case 10:
			result = "shdw11";
			break;
		case 11:
			result = "shdw12";
			break;
		case 12:
			result = "shdw13";
			break;
		case 13:
			result = "shdw14";
			break;
		case 14:
			result = "shdw15";
			break;
		case 15:
			result = "shdw16";
			break;
		case 16:
			result = "shdw17";
			break;
		case 17:
			result = "shdw18";
			break;
		case 18:
			result = "shdw19";
			break;
		case 19:
			result = "shdw20";
			break;
		}
		return result;
	}

	/// <summary>
	/// Starts at 7, so unknown tokens mean "tl". AnchorPositionName also falls back to "tl", so
	/// both directions agree on the default.
	/// </summary>
	internal static byte ParseAnchorPosition(string value)
	{
		byte result = 7;
		switch (value)
		{
		case "b":
			result = 0;
			break;
		case "bl":
			result = 1;
			break;
		case "br":
			result = 2;
			break;
		case "ctr":
			result = 3;
			break;
		case "l":
			result = 4;
			break;
		case "r":
			result = 5;
			break;
		case "t":
			result = 6;
			break;
		case "tl":
			result = 7;
			break;
		case "tr":
			result = 8;
			break;
		}
		return result;
	}

	internal static string AnchorPositionName(byte value)
	{
		string result = "tl";
		switch (value)
		{
		case 0:
			result = "b";
			break;
		case 1:
			result = "bl";
			break;
		case 2:
			result = "br";
			break;
		case 3:
			result = "ctr";
			break;
		case 4:
			result = "l";
			break;
		case 5:
			result = "r";
			break;
		case 6:
			result = "t";
			break;
		case 7:
			result = "tl";
			break;
		case 8:
			result = "tr";
			break;
		}
		return result;
	}

	/// <summary>
	/// darken 0, lighten 1, mult 2, over 3, screen 4. An unknown token returns 0 ("darken"), while
	/// BlendModeName falls back to "screen" for unknown codes, so the two defaults are different
	/// entries.
	/// </summary>
	internal static byte ParseBlendMode(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "darken":
			result = 0;
			break;
		case "lighten":
			result = 1;
			break;
		case "mult":
			result = 2;
			break;
		case "over":
			result = 3;
			break;
		case "screen":
			result = 4;
			break;
		}
		return result;
	}

	internal static string BlendModeName(byte value)
	{
		string result = "screen";
		switch (value)
		{
		case 0:
			result = "darken";
			break;
		case 1:
			result = "lighten";
			break;
		case 2:
			result = "mult";
			break;
		case 3:
			result = "over";
			break;
		case 4:
			result = "screen";
			break;
		}
		return result;
	}

	/// <summary>
	/// Forty-one warp tokens map to 0–40 with the same numbering as TextWarpName, even though the
	/// cases are not listed in code order; for example "textPlain" is 30 in both methods. Unknown
	/// tokens return 0, the same as "textArchDown".
	/// </summary>
	internal static byte ParseTextWarp(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "textCanDown":
			result = 6;
			break;
		case "textArchDownPour":
			result = 1;
			break;
		case "textArchPour":
			result = 3;
			break;
		case "textArchUp":
			result = 2;
			break;
		case "textInflate":
			result = 26;
			break;
		case "textChvron":
			result = 10;
			break;
		case "textButtonPour":
			result = 5;
			break;
		case "textDoubleWavel":
			result = 21;
			break;
		case "textFadeDown":
			result = 22;
			break;
		case "textTriangleInverted":
			result = 37;
			break;
		case "textSlantDown":
			result = 33;
			break;
		case "textArchDown":
			result = 0;
			break;
		case "textDeflateInflateDeflate":
			result = 19;
			break;
		case "textInflateBottom":
			result = 27;
			break;
		case "textChevronInverted":
			result = 11;
			break;
		case "textDeflateBottom":
			result = 17;
			break;
		case "textCircle":
			result = 12;
			break;
		case "textCanUp":
			result = 7;
			break;
		case "textRingOutside":
			result = 31;
			break;
		case "textFadeUp":
			result = 25;
			break;
		case "textDeflate":
			result = 16;
			break;
		case "textDeflateInflate":
			result = 18;
			break;
		case "textButton":
			result = 4;
			break;
		case "textCascadeDown":
			result = 8;
			break;
		case "textWave4":
			result = 40;
			break;
		case "textCircleDown":
			result = 14;
			break;
		case "textSlanUp":
			result = 34;
			break;
		case "textStop":
			result = 35;
			break;
		case "textFadeLeft":
			result = 23;
			break;
		case "textPlain":
			result = 30;
			break;
		case "textCurveUp":
			result = 15;
			break;
		case "textInflateTop":
			result = 28;
			break;
		case "textCirclePour":
			result = 13;
			break;
		case "textWave1":
			result = 38;
			break;
		case "textWave2":
			result = 39;
			break;
		case "textRingInside":
			result = 32;
			break;
		case "textCascadeUp":
			result = 9;
			break;
		case "textDeflateTop":
			result = 20;
			break;
		case "textTriangle":
			result = 36;
			break;
		case "textFadeRight":
			result = 24;
			break;
		case "textNoshape":
			result = 29;
			break;
		}
		return result;
	}

	/// <summary>
	/// Codes 0–40 in the order ParseTextWarp assigns. Codes above 40 fall back to "textArchDown".
	/// </summary>
	internal static string TextWarpName(byte value)
	{
		string result = "textArchDown";
		switch (value)
		{
		case 0:
			result = "textArchDown";
			break;
		case 1:
			result = "textArchDownPour";
			break;
		case 2:
			result = "textArchUp";
			break;
		case 3:
			result = "textArchPour";
			break;
		case 4:
			result = "textButton";
			break;
		case 5:
			result = "textButtonPour";
			break;
		case 6:
			result = "textCanDown";
			break;
		case 7:
			result = "textCanUp";
			break;
		case 8:
			result = "textCascadeDown";
			break;
		case 9:
			result = "textCascadeUp";
			break;
		case 10:
			result = "textChvron";
			break;
		case 11:
			result = "textChevronInverted";
			break;
		case 12:
			result = "textCircle";
			break;
		case 13:
			result = "textCirclePour";
			break;
		case 14:
			result = "textCircleDown";
			break;
		case 15:
			result = "textCurveUp";
			break;
		case 16:
			result = "textDeflate";
			break;
		case 17:
			result = "textDeflateBottom";
			break;
		case 18:
			result = "textDeflateInflate";
			break;
		case 19:
			result = "textDeflateInflateDeflate";
			break;
		case 20:
			result = "textDeflateTop";
			break;
		case 21:
			result = "textDoubleWavel";
			break;
		case 22:
			result = "textFadeDown";
			break;
		case 23:
			result = "textFadeLeft";
			break;
		case 24:
			result = "textFadeRight";
			break;
		case 25:
			result = "textFadeUp";
			break;
		case 26:
			result = "textInflate";
			break;
		case 27:
			result = "textInflateBottom";
			break;
		case 28:
			result = "textInflateTop";
			break;
		case 29:
			result = "textNoshape";
			break;
		case 30:
			result = "textPlain";
			break;
		case 31:
			result = "textRingOutside";
			break;
		case 32:
			result = "textRingInside";
			break;
		case 33:
			result = "textSlantDown";
			break;
		case 34:
			result = "textSlanUp";
			break;
		case 35:
			result = "textStop";
			break;
		case 36:
			result = "textTriangle";
			break;
		case 37:
			result = "textTriangleInverted";
			break;
		case 38:
			result = "textWave1";
			break;
		case 39:
			result = "textWave2";
			break;
		case 40:
			result = "textWave4";
			break;
		}
		return result;
	}

	/// <summary>
	/// clip 0, ellipsis 1, overflow 2. Both directions fall back to "clip" / 0.
	/// </summary>
	internal static byte ParseTextOverflow(string value)
	{
		byte result = 0;
		switch (value)
		{
		case "clip":
			result = 0;
			break;
		case "ellipsis":
			result = 1;
			break;
		case "overflow":
			result = 2;
			break;
		}
		return result;
	}

	internal static string TextOverflowName(byte value)
	{
		string result = "clip";
		switch (value)
		{
		case 0:
			result = "clip";
			break;
		case 1:
			result = "ellipsis";
			break;
		case 2:
			result = "overflow";
			break;
		}
		return result;
	}

	/// <summary>
	/// Starts at 4, so an unknown token means "vert270". TextVerticalName returns an empty string
	/// for codes above 6 instead of falling back, so a caller writing the name must cope with "".
	/// </summary>
	internal static byte ParseTextVertical(string value)
	{
		byte result = 4;
		switch (value)
		{
		case "eaVert":
			result = 0;
			break;
		case "horz":
			result = 1;
			break;
		case "mongolianVert":
			result = 2;
			break;
		case "vert":
			result = 3;
			break;
		case "vert270":
			result = 4;
			break;
		case "wordArtVert":
			result = 5;
			break;
		case "wordArtVertRtl":
			result = 6;
			break;
		}
		return result;
	}

	internal static string TextVerticalName(byte value)
	{
		string result = "";
		switch (value)
		{
		case 0:
			result = "eaVert";
			break;
		case 1:
			result = "horz";
			break;
		case 2:
			result = "mongolianVert";
			break;
		case 3:
			result = "vert";
			break;
		case 4:
			result = "vert270";
			break;
		case 5:
			result = "wordArtVert";
			break;
		case 6:
			result = "wordArtVertRtl";
			break;
		}
		return result;
	}

	/// <summary>
	/// Starts at 4, so an unknown token means "t". TextAnchorName returns "" for codes above 4.
	/// </summary>
	internal static byte ParseTextAnchor(string value)
	{
		byte result = 4;
		switch (value)
		{
		case "b":
			result = 0;
			break;
		case "ctr":
			result = 1;
			break;
		case "dist":
			result = 2;
			break;
		case "just":
			result = 3;
			break;
		case "t":
			result = 4;
			break;
		}
		return result;
	}

	internal static string TextAnchorName(byte value)
	{
		string result = "";
		switch (value)
		{
		case 0:
			result = "b";
			break;
		case 1:
			result = "ctr";
			break;
		case 2:
			result = "dist";
			break;
		case 3:
			result = "just";
			break;
		case 4:
			result = "t";
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps a system color name to six lowercase hex digits, and returns "000000" for unknown
	/// names. Several names share one value ("menu", "menuBar" and "btnface" all give "f0f0f0"), so
	/// this mapping cannot be reversed exactly.
	/// </summary>
	internal static string SystemColorHex(string value)
	{
		string result = "000000";
		switch (value)
		{
		case "inactiveBorder":
			result = "fcf7f4";
			break;
		case "grayText":
			result = "6d6d6d";
			break;
		case "gradientInactiveCaption":
			result = "f2e4d7";
			break;
		case "highlight":
			result = "ff9933";
			break;
		case "infoText":
			result = "000000";
			break;
		case "menuBar":
			result = "f0f0f0";
			break;
		case "windowFrame":
			result = "646464";
			break;
		case "inactiveCaption":
			result = "dbcdbf";
			break;
		case "activeBorder":
			result = "b4b4b4";
			break;
		case "activeCaption":
			result = "d1b499";
			break;
		case "background":
			result = "000000";
			break;
		case "windowText":
			result = "000000";
			break;
		case "3dDkShadow":
			result = "696969";
			break;
		case "btnface":
			result = "f0f0f0";
			break;
		case "menuHightlight":
			result = "ff9933";
			break;
		case "btnShadow":
			result = "a0a0a0";
			break;
		case "scrollBar":
			result = "c8c8c8";
			break;
		case "captionText":
			result = "000000";
			break;
		case "btnText":
			result = "000000";
			break;
		case "btnHighlight":
			result = "ffffff";
			break;
		case "window":
			result = "ffffff";
			break;
		case "menu":
			result = "f0f0f0";
			break;
		case "gradientActiveCaption":
			result = "ead1b9";
			break;
		case "infoBk":
			result = "e1ffff";
			break;
		case "hotLight":
			result = "cc6600";
			break;
		case "3dLight":
			result = "e3e3e3";
			break;
		case "inactiveCaptionText":
			result = "544e43";
			break;
		case "menuText":
			result = "000000";
			break;
		case "appWorkspace":
			result = "ababab";
			break;
		case "highlightText":
			result = "f2e4d7";
			break;
		}
		return result;
	}

	/// <summary>
	/// Chooses a single name for each hex string: "f0f0f0" → "btnface", "000000" → "windowText",
	/// "ffffff" → "window", "ff9933" → "highlight", "f2e4d7" → "gradientInactiveCaption". So
	/// SystemColorHex("menu") followed by this method gives "btnface". Matching is case-sensitive:
	/// "FFFFFF" is unmatched and returns the default "window", the same as any hex string not
	/// listed.
	/// </summary>
	internal static string HexToSystemColor(string value)
	{
		string result = "window";
		switch (value)
		{
		case "e3e3e3":
			result = "3dLight";
			break;
		case "ead1b9":
			result = "gradientActiveCaption";
			break;
		case "a0a0a0":
			result = "btnShadow";
			break;
		case "f0f0f0":
			result = "btnface";
			break;
		case "c8c8c8":
			result = "scrollBar";
			break;
		case "d1b499":
			result = "activeCaption";
			break;
		case "000000":
			result = "windowText";
			break;
		case "ababab":
			result = "appWorkspace";
			break;
		case "e1ffff":
			result = "infoBk";
			break;
		case "ffffff":
			result = "window";
			break;
		case "dbcdbf":
			result = "inactiveCaption";
			break;
		case "b4b4b4":
			result = "activeBorder";
			break;
		case "cc6600":
			result = "hotLight";
			break;
		case "6d6d6d":
			result = "grayText";
			break;
		case "696969":
			result = "3dDkShadow";
			break;
		case "f2e4d7":
			result = "gradientInactiveCaption";
			break;
		case "fcf7f4":
			result = "inactiveBorder";
			break;
		case "544e43":
			result = "inactiveCaptionText";
			break;
		case "646464":
			result = "windowFrame";
			break;
		case "ff9933":
			result = "highlight";
			break;
		}
		return result;
	}

	/// <summary>
	/// Narrows the long to int before casting to Enum114. Codes const_0 through const_26 map
	/// one-to-one onto BorderStyle values. const_179 has no case label of its own and is caught
	/// inside the default branch, where it gives TwistedLines1. Every other value returns None.
	/// </summary>
	internal static BorderStyle ToDocBorderStyle(long value)
	{
		Enum114 borderCode = (Enum114)(int)value;
		switch (borderCode)
		{
		default:
			if (borderCode == Enum114.const_179)
			{
				return BorderStyle.TwistedLines1;
			}
			return BorderStyle.None;
		case Enum114.const_0:
			return BorderStyle.None;
		case Enum114.const_1:
			return BorderStyle.Cleared;
		case Enum114.const_2:
			return BorderStyle.Single;
		case Enum114.const_3:
			return BorderStyle.Thick;
		case Enum114.const_4:
			return BorderStyle.Double;
		case Enum114.const_5:
			return BorderStyle.Dot;
		case Enum114.const_6:
			return BorderStyle.DashLargeGap;
		case Enum114.const_7:
			return BorderStyle.DotDash;
		case Enum114.const_8:
			return BorderStyle.DotDotDash;
		case Enum114.const_9:
			return BorderStyle.Triple;
		case Enum114.const_10:
			return BorderStyle.ThinThickSmallGap;
		case Enum114.const_11:
			return BorderStyle.ThickThinSmallGap;
		case Enum114.const_12:
			return BorderStyle.ThinThickThinSmallGap;
		case Enum114.const_13:
			return BorderStyle.ThinThickMediumGap;
		case Enum114.const_14:
			return BorderStyle.ThickThinMediumGap;
		case Enum114.const_15:
			return BorderStyle.ThinThickThinMediumGap;
		case Enum114.const_16:
			return BorderStyle.ThinThickLargeGap;
		case Enum114.const_17:
			return BorderStyle.ThickThinLargeGap;
		case Enum114.const_18:
			return BorderStyle.ThinThickThinLargeGap;
		case Enum114.const_19:
			return BorderStyle.Wave;
		case Enum114.const_20:
			return BorderStyle.DoubleWave;
		case Enum114.const_21:
			return BorderStyle.DashSmallGap;
		case Enum114.const_22:
			return BorderStyle.DashDotStroker;
		case Enum114.const_23:
			return BorderStyle.Emboss3D;
		case Enum114.const_24:
			return BorderStyle.Engrave3D;
		case Enum114.const_25:
			return BorderStyle.Outset;
		case Enum114.const_26:
			return BorderStyle.Inset;
		}
	}

	internal static Enum114 FromDocBorderStyle(BorderStyle borderStyle)
	{
		switch (borderStyle)
		{
		case BorderStyle.Cleared:
			return Enum114.const_1;
		case BorderStyle.TwistedLines1:
			return Enum114.const_179;
		case BorderStyle.None:
			return Enum114.const_0;
		case BorderStyle.Single:
			return Enum114.const_2;
		case BorderStyle.Thick:
			return Enum114.const_3;
		case BorderStyle.Double:
			return Enum114.const_4;
		default:
			return Enum114.const_0;
		case BorderStyle.Dot:
			return Enum114.const_5;
		case BorderStyle.DashLargeGap:
			return Enum114.const_6;
		case BorderStyle.DotDash:
			return Enum114.const_7;
		case BorderStyle.DotDotDash:
			return Enum114.const_8;
		case BorderStyle.Triple:
			return Enum114.const_9;
		case BorderStyle.ThinThickSmallGap:
			return Enum114.const_10;
		case BorderStyle.ThickThinSmallGap:
			return Enum114.const_11;
		case BorderStyle.ThinThickThinSmallGap:
			return Enum114.const_12;
		case BorderStyle.ThinThickMediumGap:
			return Enum114.const_13;
		case BorderStyle.ThickThinMediumGap:
			return Enum114.const_14;
		case BorderStyle.ThinThickThinMediumGap:
			return Enum114.const_15;
		case BorderStyle.ThinThickLargeGap:
			return Enum114.const_16;
		case BorderStyle.ThickThinLargeGap:
			return Enum114.const_17;
		case BorderStyle.ThinThickThinLargeGap:
			return Enum114.const_18;
		case BorderStyle.Wave:
			return Enum114.const_19;
		case BorderStyle.DoubleWave:
			return Enum114.const_20;
		case BorderStyle.DashSmallGap:
			return Enum114.const_21;
		case BorderStyle.DashDotStroker:
			return Enum114.const_22;
		case BorderStyle.Emboss3D:
			return Enum114.const_23;
		case BorderStyle.Engrave3D:
			return Enum114.const_24;
		case BorderStyle.Outset:
			return Enum114.const_25;
		case BorderStyle.Inset:
			return Enum114.const_26;
		}
	}

	/// <summary>
	/// Forwards to ScaleTwipsToPoints: 240 twips gives 12 points, and 15 gives 0.75. The result is
	/// not rounded.
	/// </summary>
	internal static double TwipsToPoints(double value)
	{
		return ScaleTwipsToPoints(value);
	}

	internal static double ScaleTwipsToPoints(double value)
	{
		value /= 20.0;
		return value;
	}

	/// <summary>
	/// Picks the unit from a case-sensitive suffix, and checks "pt" first. The number is parsed
	/// with the invariant culture, so "1.5" works in every locale. For example, "12pt" gives 12 ×
	/// 20 = 240. For mm, px, in and cm, the number goes through Class672.smethod_1().method_1 with
	/// a unit code from Enum261 as the source and Enum261.const_6 as the target, and the result is
	/// multiplied by 20. A string with an unknown suffix such as "em", or an uppercase one such as
	/// "12PT", reaches the final float.Parse, which throws FormatException.
	/// </summary>
	internal static float ParseLengthToTwips(string value)
	{
		if (value.EndsWith("pt"))
		{
			// Replace removes every occurrence of the suffix, not just the trailing one. For a
			// plain number that is the same thing.
			value = value.Replace("pt", string.Empty);
			return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) * 20f;
		}
		if (value.EndsWith("mm"))
		{
			value = value.Replace("mm", string.Empty);
			float num = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)Class672.smethod_1().method_1(num, Enum261.const_3, Enum261.const_6) * 20f;
		}
		if (value.EndsWith("px"))
		{
			value = value.Replace("px", string.Empty);
			float num = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)Class672.smethod_1().method_1(num, Enum261.const_5, Enum261.const_6) * 20f;
		}
		if (value.EndsWith("in"))
		{
			value = value.Replace("in", string.Empty);
			float num = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)Class672.smethod_1().method_1(num, Enum261.const_2, Enum261.const_6) * 20f;
		}
		if (value.EndsWith("cm"))
		{
			value = value.Replace("cm", string.Empty);
			float num = float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			return (float)Class672.smethod_1().method_1(num, Enum261.const_4, Enum261.const_6) * 20f;
		}
		// With no suffix, the value is returned exactly as parsed, without the × 20 applied to the
		// other branches. A bare number is therefore taken to be in the result unit already: "240"
		// gives 240.
		return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Divides by two without rounding: 25 gives 12.5 and 1 gives 0.5.
	/// </summary>
	internal static double HalfValue(double value)
	{
		value /= 2.0;
		return value;
	}

	/// <summary>
	/// Works in two modes. With replaceInvalidChars set, the five markup characters become
	/// entities, characters not allowed in XML become single spaces, and well-formed surrogate
	/// pairs are kept. Without it, only entities are applied, and output stops at the first NUL.
	/// For example, "a&lt;b &amp; c" gives "a&amp;lt;b &amp;amp; c" in both modes. An empty string
	/// gives "". A null text fails on text.Length.
	/// </summary>
	internal static string EscapeXmlText(string text, bool replaceInvalidChars = true)
	{
		StringBuilder stringBuilder = new StringBuilder("");
		if (replaceInvalidChars)
		{
			int i = 0;
			int length = text.Length;
			while (i < length)
			{
				char c = text[i];
				switch (c)
				{
				case '&':
					stringBuilder.Append("&amp;");
					break;
				case '"':
					stringBuilder.Append("&quot;");
					break;
				case '>':
					stringBuilder.Append("&gt;");
					break;
				case '<':
					stringBuilder.Append("&lt;");
					break;
				case '\'':
					stringBuilder.Append("&apos;");
					break;
				default:
					// IsValidXmlChar rejects every code unit from U+D800 to U+DFFF, so this branch
					// lets properly paired surrogates back in. A high surrogate (D800–DBFF)
					// followed by a low one (DC00–DFFF) is appended as both units, and the index
					// moves past the low one. A lone high surrogate, a lone low one, or a
					// surrogate at the very end each becomes a single space. For example, a valid
					// pair stays two characters, while a high surrogate alone becomes " ".
					if (!IsValidXmlChar(c))
					{
						char high = c;
						if (55296 <= high && high <= 57343 && i + 1 < length)
						{
							i++;
							char low = text[i];
							if (high < 56320 && low >= 56320 && low <= 57343)
							{
								stringBuilder.Append(high).Append(low);
							}
							else
							{
								// Steps the index back so the character after a lone high
								// surrogate gets its own check. For example, a high surrogate
								// followed by "<" becomes " " and then "&lt;".
								i--;
								stringBuilder.Append(" ");
							}
						}
						else
						{
							// Covers other rejected characters as well, such as U+0001 or U+FFFE.
							// Each one is replaced by exactly one space, so the count of output
							// characters for it is kept.
							stringBuilder.Append(" ");
						}
					}
					else
					{
						stringBuilder.Append(c, 1);
					}
					break;
				}
				i++;
			}
		}
		else
		{
			int j = 0;
			int length2 = text.Length;
			while (j < length2)
			{
				char c = text[j];
				// In this mode a NUL ends the output: everything after it is dropped, and the text
				// so far is returned without error. Other characters that XML does not allow are
				// copied unchanged.
				if (c == '\0')
				{
					return stringBuilder.ToString();
				}
				switch (c)
				{
				case '&':
					stringBuilder.Append("&amp;");
					break;
				case '"':
					stringBuilder.Append("&quot;");
					break;
				case '>':
					stringBuilder.Append("&gt;");
					break;
				case '<':
					stringBuilder.Append("&lt;");
					break;
				case '\'':
					stringBuilder.Append("&apos;");
					break;
				default:
					stringBuilder.Append(c, 1);
					break;
				}
				j++;
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Accepts tab, line feed, carriage return, U+0020–U+D7FF and U+E000–U+FFFD. It rejects the
	/// other C0 control characters, all surrogate code units, and U+FFFE and U+FFFF, which sends
	/// them to the replacement branch of EscapeXmlText.
	/// </summary>
	internal static bool IsValidXmlChar(char ch)
	{
		return '\t' == ch || '\n' == ch || '\r' == ch || (' ' <= ch && ch <= '\ud7ff') || ('\ue000' <= ch && ch <= '\ufffd');
	}

	/// <summary>
	/// margin 0, page 1, leftMargin 2, rightMargin 3, insideMargin 4, outsideMargin 5. Unknown
	/// tokens give 0, which HorizontalRelativeToName reads as "margin".
	/// </summary>
	internal static byte ParseHorizontalRelativeTo(string value)
	{
		switch (value)
		{
		case "margin":
			return 0;
		case "page":
			return 1;
		case "leftMargin":
			return 2;
		case "rightMargin":
			return 3;
		case "insideMargin":
			return 4;
		case "outsideMargin":
			return 5;
		default:
			return 0;
		}
	}

	/// <summary>
	/// This uses a separate numbering from ParseHorizontalRelativeTo: the codes follow alphabetical
	/// order, from "character" at 0 to "rightMargin" at 7. So "page" is 6 here but 1 there, and
	/// "margin" is 4 here but 0 there, and codes must not be mixed between the two sets. Unknown
	/// tokens give 0, "character".
	/// </summary>
	internal static byte ParseHorizontalRelativeFrom(string value)
	{
		switch (value)
		{
		case "character":
			return 0;
		case "column":
			return 1;
		case "page":
			return 6;
		case "rightMargin":
			return 7;
		case "outsideMargin":
			return 5;
		case "margin":
			return 4;
		case "leftMargin":
			return 3;
		case "insideMargin":
			return 2;
		default:
			return 0;
		}
	}

	/// <summary>
	/// margin 0, page 1, topMargin 2, bottomMargin 3, insideMargin 4, outsideMargin 5. Unknown
	/// tokens give 0, "margin".
	/// </summary>
	internal static byte ParseVerticalRelativeTo(string value)
	{
		switch (value)
		{
		case "margin":
			return 0;
		case "page":
			return 1;
		case "topMargin":
			return 2;
		case "bottomMargin":
			return 3;
		case "insideMargin":
			return 4;
		case "outsideMargin":
			return 5;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Alphabetical codes 0–7, from "bottomMargin" to "topMargin", with a different numbering from
	/// ParseVerticalRelativeTo ("page" is 5 here and 1 there). Unknown tokens give 0,
	/// "bottomMargin".
	/// </summary>
	internal static byte ParseVerticalRelativeFrom(string value)
	{
		switch (value)
		{
		case "bottomMargin":
			return 0;
		case "insideMargin":
			return 1;
		case "line":
			return 2;
		case "margin":
			return 3;
		case "outsideMargin":
			return 4;
		case "page":
			return 5;
		case "paragraph":
			return 6;
		case "topMargin":
			return 7;
		default:
			return 0;
		}
	}

	/// <summary>
	/// center 0, inside 1, left 2, outside 3, right 4. Unknown tokens give 0, "center".
	/// </summary>
	internal static byte ParseHorizontalAlignment(string value)
	{
		switch (value)
		{
		case "center":
			return 0;
		case "inside":
			return 1;
		case "left":
			return 2;
		case "outside":
			return 3;
		case "right":
			return 4;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Eleven color modes, 0–10, with "auto" as both code 0 and the fallback for unknown tokens.
	/// </summary>
	internal static byte ParseColorMode(string value)
	{
		switch (value)
		{
		case "auto":
			return 0;
		case "black":
			return 1;
		case "blackGray":
			return 2;
		case "blackWhite":
			return 3;
		case "clr":
			return 4;
		case "gray":
			return 5;
		case "grayWhite":
			return 6;
		case "hidden":
			return 7;
		case "invGray":
			return 8;
		case "ltGray":
			return 9;
		case "white":
			return 10;
		default:
			return 0;
		}
	}

	/// <summary>
	/// bottom 0, center 1, inside 2, outside 3, top 4. Unknown tokens give 0, which reads back as
	/// "bottom".
	/// </summary>
	internal static byte ParseVerticalAlignment(string value)
	{
		switch (value)
		{
		case "bottom":
			return 0;
		case "center":
			return 1;
		case "inside":
			return 2;
		case "outside":
			return 3;
		case "top":
			return 4;
		default:
			return 0;
		}
	}

	/// <summary>
	/// bothSides 0, largest 1, left 2, right 3. Unknown tokens give 0, "bothSides".
	/// </summary>
	internal static byte ParseWrapText(string value)
	{
		switch (value)
		{
		case "bothSides":
			return 0;
		case "largest":
			return 1;
		case "left":
			return 2;
		case "right":
			return 3;
		default:
			return 0;
		}
	}

	/// <summary>
	/// The Name methods from here to ColorModeName return "" for codes outside their table, while
	/// the matching parsers fall back to 0. An out-of-range code therefore becomes an empty
	/// attribute value rather than a default token.
	/// </summary>
	internal static string HorizontalRelativeToName(byte value)
	{
		string result = "";
		switch (value)
		{
		case 0:
			result = "margin";
			break;
		case 1:
			result = "page";
			break;
		case 2:
			result = "leftMargin";
			break;
		case 3:
			result = "rightMargin";
			break;
		case 4:
			result = "insideMargin";
			break;
		case 5:
			result = "outsideMargin";
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ParseHorizontalRelativeFrom for codes 0–7. For example, 6 gives "page", which
	/// parses back to 6.
	/// </summary>
	internal static string HorizontalRelativeFromName(byte value)
	{
		string result = "";
		switch (value)
		{
		case 0:
			result = "character";
			break;
		case 1:
			result = "column";
			break;
		case 2:
			result = "insideMargin";
			break;
		case 3:
			result = "leftMargin";
			break;
		case 4:
			result = "margin";
			break;
		case 5:
			result = "outsideMargin";
			break;
		case 6:
			result = "page";
			break;
		case 7:
			result = "rightMargin";
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ParseVerticalRelativeTo for codes 0–5. Codes above 5 give "".
	/// </summary>
	internal static string VerticalRelativeToName(byte value)
	{
		string result = "";
		switch (value)
		{
		case 0:
			result = "margin";
			break;
		case 1:
			result = "page";
			break;
		case 2:
			result = "topMargin";
			break;
		case 3:
			result = "bottomMargin";
			break;
		case 4:
			result = "insideMargin";
			break;
		case 5:
			result = "outsideMargin";
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ParseVerticalRelativeFrom for codes 0–7. For example, 6 gives "paragraph".
	/// </summary>
	internal static string VerticalRelativeFromName(byte value)
	{
		string result = "";
		switch (value)
		{
		case 0:
			result = "bottomMargin";
			break;
		case 1:
			result = "insideMargin";
			break;
		case 2:
			result = "line";
			break;
		case 3:
			result = "margin";
			break;
		case 4:
			result = "outsideMargin";
			break;
		case 5:
			result = "page";
			break;
		case 6:
			result = "paragraph";
			break;
		case 7:
			result = "topMargin";
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ParseHorizontalAlignment for codes 0–4. Codes above 4 give "".
	/// </summary>
	internal static string HorizontalAlignmentName(byte value)
	{
		string result = "";
		switch (value)
		{
		case 0:
			result = "center";
			break;
		case 1:
			result = "inside";
			break;
		case 2:
			result = "left";
			break;
		case 3:
			result = "outside";
			break;
		case 4:
			result = "right";
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ParseVerticalAlignment for codes 0–4. Codes above 4 give "".
	/// </summary>
	internal static string VerticalAlignmentName(byte value)
	{
		string result = "";
		switch (value)
		{
		case 0:
			result = "bottom";
			break;
		case 1:
			result = "center";
			break;
		case 2:
			result = "inside";
			break;
		case 3:
			result = "outside";
			break;
		case 4:
			result = "top";
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ParseWrapText for codes 0–3. Codes above 3 give "".
	/// </summary>
	internal static string WrapTextName(byte value)
	{
		string result = "";
		switch (value)
		{
		case 0:
			result = "bothSides";
			break;
		case 1:
			result = "largest";
			break;
		case 2:
			result = "left";
			break;
		case 3:
			result = "right";
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ParseColorMode for codes 0–10. Codes above 10 give "".
	/// </summary>
	internal static string ColorModeName(byte value)
	{
		string result = "";
		switch (value)
		{
		case 0:
			result = "auto";
			break;
		case 1:
			result = "black";
			break;
		case 2:
			result = "blackGray";
			break;
		case 3:
			result = "blackWhite";
			break;
		case 4:
			result = "clr";
			break;
		case 5:
			result = "gray";
			break;
		case 6:
			result = "grayWhite";
			break;
		case 7:
			result = "hidden";
			break;
		case 8:
			result = "invGray";
			break;
		case 9:
			result = "ltGray";
			break;
		case 10:
			result = "white";
			break;
		}
		return result;
	}

	/// <summary>
	/// Gives the long-form theme token for slots 0–16, and "accent1" for anything else.
	/// ParseThemeColorIndex also accepts the short aliases "bg1", "bg2", "tx1" and "tx2", but this
	/// method always emits the long form. So "tx1" parses to 15 and comes back as "text1".
	/// </summary>
	internal static string ThemeColorIndexName(int index)
	{
		switch (index)
		{
		default:
			return "accent1";
		case 0:
			return "accent1";
		case 1:
			return "accent2";
		case 2:
			return "accent3";
		case 3:
			return "accent4";
		case 4:
			return "accent5";
		case 5:
			return "accent6";
		case 6:
			return "background1";
		case 7:
			return "background2";
		case 8:
			return "dark1";
		case 9:
			return "dark2";
		case 10:
			return "followedHyperlink";
		case 11:
			return "hyperlink";
		case 12:
			return "light1";
		case 13:
			return "light2";
		case 14:
			return "none";
		case 15:
			return "text1";
		case 16:
			return "text2";
		}
	}

	/// <summary>
	/// Both spellings of a paired alias land on the same slot; for example, "background2" and "bg2"
	/// both give 7. Unknown tokens return 0, which reads back as "accent1".
	/// </summary>
	internal static byte ParseThemeColorIndex(string value)
	{
		switch (value)
		{
		case "accent1":
			return 0;
		case "accent2":
			return 1;
		case "accent3":
			return 2;
		case "accent4":
			return 3;
		case "accent5":
			return 4;
		case "accent6":
			return 5;
		case "background1":
		case "bg1":
			return 6;
		case "background2":
		case "bg2":
			return 7;
		case "dark1":
			return 8;
		case "dark2":
			return 9;
		case "followedHyperlink":
			return 10;
		case "hyperlink":
			return 11;
		case "light1":
			return 12;
		case "light2":
			return 13;
		case "none":
			return 14;
		case "tx1":
		case "text1":
			return 15;
		case "text2":
		case "tx2":
			return 16;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Uses the same slots 0–16 as the theme methods but emits the short scheme tokens: 8 is "dk1"
	/// where the theme form is "dark1", and 14 is "phClr" where it is "none". So
	/// ParseThemeColorIndex("dark1") gives 8, and this method turns 8 into "dk1". Indexes outside
	/// 0–16 give "accent1".
	/// </summary>
	internal static string SchemeColorName(int index)
	{
		switch (index)
		{
		default:
			return "accent1";
		case 0:
			return "accent1";
		case 1:
			return "accent2";
		case 2:
			return "accent3";
		case 3:
			return "accent4";
		case 4:
			return "accent5";
		case 5:
			return "accent6";
		case 6:
			return "bg1";
		case 7:
			return "bg2";
		case 8:
			return "dk1";
		case 9:
			return "dk2";
		case 10:
			return "folHlink";
		case 11:
			return "hlink";
		case 12:
			return "lt1";
		case 13:
			return "lt2";
		case 14:
			return "phClr";
		case 15:
			return "tx1";
		case 16:
			return "tx2";
		}
	}

	/// <summary>
	/// Accepts the short scheme tokens plus some long forms ("background2", "light1", "light2",
	/// "text1", "text2"), each mapped to the same slot as its short form. Unknown tokens return 0.
	/// </summary>
	internal static byte ParseSchemeColorIndex(string value)
	{
		switch (value)
		{
		case "accent1":
			return 0;
		case "accent2":
			return 1;
		case "accent3":
			return 2;
		case "accent4":
			return 3;
		case "accent5":
			return 4;
		case "accent6":
			return 5;
		case "bg1":
			return 6;
		case "bg2":
		case "background2":
			return 7;
		case "dk1":
			return 8;
		case "dk2":
			return 9;
		case "folHlink":
			return 10;
		case "hlink":
			return 11;
		case "lt1":
		case "light1":
			return 12;
		case "lt2":
		case "light2":
			return 13;
		case "phClr":
			return 14;
		case "tx1":
		case "text1":
			return 15;
		case "tx2":
		case "text2":
			return 16;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Decodes the base64 payload of a data URI, loads it as a bitmap, and saves it under a new
	/// name in the TEMP folder, returning the full path. The caller owns the file and can remove it
	/// later with DeleteFileIfExists. Errors are not caught here: bad base64 or bytes that are not
	/// an image let the exception reach the caller, unlike DownloadImageToTemp, which returns null.
	/// </summary>
	internal static string SaveBase64ImageToTemp(string dataUri)
	{
		string text = GetTempDirectory();
		// Takes everything after the first comma. With no comma, IndexOf returns −1, the start
		// becomes 0, and the whole string is decoded.
		using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(dataUri.Substring(dataUri.IndexOf(",") + 1))))
		using (Bitmap bitmap = new Bitmap(stream))
		{
			// For example, "data:image/gif;base64,..." gives "gif". If the extracted text contains
			// a character that is not allowed in file names, such as "/", the extension falls back
			// to "png".
			string arg = ParseImageExtension(dataUri, "data:image/", ";base64");
			if (arg.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
			{
				arg = "png";
			}
			// Produces "<TEMP>\<milliseconds>_<32 hex digits>.<ext>". The timestamp and the GUID
			// in "N" form (no hyphens) together keep names from colliding when two images are
			// saved in the same millisecond.
			text = text + CurrentTimestampMillis() + "_" + Guid.NewGuid().ToString("N") + "." + arg;
			// Image.Save(string) chooses the encoder from the bitmap's own format, or PNG if it
			// has none. The extension chosen above only names the file.
			bitmap.Save(text);
		}
		return text;
	}

	/// <summary>
	/// Resolves the TEMP environment variable to a full path and appends a directory separator, so
	/// callers can append a file name directly. If TEMP is not set, the DirectoryInfo constructor
	/// receives null and throws ArgumentNullException.
	/// </summary>
	internal static string GetTempDirectory()
	{
		return new DirectoryInfo(Environment.GetEnvironmentVariable("TEMP")).FullName + Path.DirectorySeparatorChar;
	}

	/// <summary>
	/// Milliseconds since 1970-01-01 UTC. Convert.ToInt64 rounds the fractional part to the nearest
	/// whole number, with ties going to even, rather than truncating it.
	/// </summary>
	internal static string CurrentTimestampMillis()
	{
		return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();
	}

	/// <summary>
	/// Returns the text between the first occurrence of prefix and the next occurrence of suffix
	/// after it. For example, "data:image/jpeg;base64,..." with prefix "data:image/" and suffix
	/// ";base64" gives "jpeg". It returns "png" when the prefix is missing, when the suffix is
	/// missing, when nothing lies between them, or when any exception occurs, such as a null
	/// source.
	/// </summary>
	internal static string ParseImageExtension(string source, string prefix, string suffix)
	{
		string text = string.Empty;
		string result;
		try
		{
			int num = source.IndexOf(prefix);
			if (num == -1)
			{
				result = "png";
			}
			else
			{
				string text2 = source.Substring(num + prefix.Length);
				int num2 = text2.IndexOf(suffix);
				if (num2 == -1)
				{
					result = "png";
				}
				else
				{
					// Remove(num2) keeps only the characters before the suffix.
					text = text2.Remove(num2);
					if (string.IsNullOrEmpty(text))
					{
						result = "png";
					}
					else
					{
						result = text;
					}
				}
			}
		}
		catch (Exception)
		{
			result = "png";
		}
		return result;
	}

	/// <summary>
	/// File.Exists returns false rather than throwing for a null or malformed path, so such input
	/// does nothing. File.Delete can still throw, for example when the file is open elsewhere.
	/// </summary>
	internal static void DeleteFileIfExists(string path)
	{
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	/// <summary>
	/// Downloads the image at url and saves it as a PNG-named file in TEMP. Any failure, whether
	/// network, non-image content or a save error, returns null, so callers must check for it.
	/// Credentials are not sent. The user-agent header is set before OpenRead so that it goes out
	/// with the request.
	/// </summary>
	internal static string DownloadImageToTemp(string url)
	{
		string result;
		try
		{
			using (WebClient webClient = new WebClient())
			{
				webClient.UseDefaultCredentials = false;
				webClient.Headers.Set("user-agent", "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.0; Trident/4.0)");
				using (Stream stream = webClient.OpenRead(url))
				{
					string text = GetTempDirectory();
					using (Bitmap bitmap = new Bitmap(stream))
					{
						text = text + CurrentTimestampMillis() + "_" + Guid.NewGuid().ToString("N") + ".png";
						bitmap.Save(text);
					}
					result = text;
				}
			}
		}
		catch (Exception)
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Uses the numbering of PatternPresetName: for example, 13 "pct-37" becomes
	/// Texture37Pt5Percent and 29 "reverse-diag-stripe" becomes TextureDarkDiagonalDown. Codes
	/// above 37 return TextureNone.
	/// </summary>
	internal static TextureStyle ToTextureStyle(byte value)
	{
		switch (value)
		{
		default:
			return TextureStyle.TextureNone;
		case 0:
			return TextureStyle.TextureNone;
		case 1:
			return TextureStyle.TextureNil;
		case 2:
			return TextureStyle.TextureDarkDiagonalCross;
		case 3:
			return TextureStyle.TextureDarkDiagonalUp;
		case 4:
			return TextureStyle.TextureDarkCross;
		case 5:
			return TextureStyle.TextureDarkHorizontal;
		case 6:
			return TextureStyle.Texture10Percent;
		case 7:
			return TextureStyle.Texture12Pt5Percent;
		case 8:
			return TextureStyle.Texture15Percent;
		case 9:
			return TextureStyle.Texture20Percent;
		case 10:
			return TextureStyle.Texture25Percent;
		case 11:
			return TextureStyle.Texture30Percent;
		case 12:
			return TextureStyle.Texture35Percent;
		case 13:
			return TextureStyle.Texture37Pt5Percent;
		case 14:
			return TextureStyle.Texture40Percent;
		case 15:
			return TextureStyle.Texture45Percent;
		case 16:
			return TextureStyle.Texture5Percent;
		case 17:
			return TextureStyle.Texture50Percent;
		case 18:
			return TextureStyle.Texture55Percent;
		case 19:
			return TextureStyle.Texture60Percent;
		case 20:
			return TextureStyle.Texture62Pt5Percent;
		case 21:
			return TextureStyle.Texture65Percent;
		case 22:
			return TextureStyle.Texture70Percent;
		case 23:
			return TextureStyle.Texture75Percent;
		case 24:
			return TextureStyle.Texture80Percent;
		case 25:
			return TextureStyle.Texture85Percent;
		case 26:
			return TextureStyle.Texture87Pt5Percent;
		case 27:
			return TextureStyle.Texture90Percent;
		case 28:
			return TextureStyle.Texture95Percent;
		case 29:
			return TextureStyle.TextureDarkDiagonalDown;
		case 30:
			return TextureStyle.TextureSolid;
		case 31:
			return TextureStyle.TextureDiagonalCross;
		case 32:
			return TextureStyle.TextureDiagonalUp;
		case 33:
			return TextureStyle.TextureCross;
		case 34:
			return TextureStyle.TextureHorizontal;
		case 35:
			return TextureStyle.TextureDiagonalDown;
		case 36:
			return TextureStyle.TextureVertical;
		case 37:
			return TextureStyle.TextureDarkVertical;
		}
	}

	/// <summary>
	/// The cases are in no code order, but every TextureStyle that ToTextureStyle can return
	/// appears here with the code it came from; for example, Texture5Percent gives 16 and
	/// TextureDarkVertical gives 37. Styles not listed fall back to 0, TextureNone's code.
	/// </summary>
	internal static byte FromTextureStyle(TextureStyle textureStyle)
	{
		switch (textureStyle)
		{
		case TextureStyle.TextureNil:
			return 1;
		case TextureStyle.TextureNone:
			return 0;
		case TextureStyle.TextureSolid:
			return 30;
		case TextureStyle.Texture5Percent:
			return 16;
		case TextureStyle.Texture10Percent:
			return 6;
		case TextureStyle.Texture20Percent:
			return 9;
		case TextureStyle.Texture25Percent:
			return 10;
		case TextureStyle.Texture30Percent:
			return 11;
		case TextureStyle.Texture40Percent:
			return 14;
		case TextureStyle.Texture50Percent:
			return 17;
		case TextureStyle.Texture60Percent:
			return 19;
		case TextureStyle.Texture70Percent:
			return 22;
		case TextureStyle.Texture75Percent:
			return 23;
		case TextureStyle.Texture80Percent:
			return 24;
		case TextureStyle.Texture90Percent:
			return 27;
		case TextureStyle.TextureDarkHorizontal:
			return 5;
		case TextureStyle.TextureDarkVertical:
			return 37;
		case TextureStyle.TextureDarkDiagonalDown:
			return 29;
		case TextureStyle.TextureDarkDiagonalUp:
			return 3;
		case TextureStyle.TextureDarkCross:
			return 4;
		case TextureStyle.TextureDarkDiagonalCross:
			return 2;
		case TextureStyle.TextureHorizontal:
			return 34;
		case TextureStyle.TextureVertical:
			return 36;
		case TextureStyle.TextureDiagonalDown:
			return 35;
		case TextureStyle.TextureDiagonalUp:
			return 32;
		case TextureStyle.TextureCross:
			return 33;
		case TextureStyle.TextureDiagonalCross:
			return 31;
		case TextureStyle.Texture12Pt5Percent:
			return 7;
		case TextureStyle.Texture15Percent:
			return 8;
		case TextureStyle.Texture35Percent:
			return 12;
		case TextureStyle.Texture37Pt5Percent:
			return 13;
		case TextureStyle.Texture45Percent:
			return 15;
		case TextureStyle.Texture55Percent:
			return 18;
		case TextureStyle.Texture62Pt5Percent:
			return 20;
		case TextureStyle.Texture65Percent:
			return 21;
		case TextureStyle.Texture85Percent:
			return 25;
		case TextureStyle.Texture87Pt5Percent:
			return 26;
		default:
			return 0;
		case TextureStyle.Texture95Percent:
			return 28;
		}
	}

	/// <summary>
	/// Uses FillPatternName's numbering: for example, 32 "pct5" becomes Percent05 and 8 "dkDndig"
	/// becomes DarkDownwardDiagonal. Codes above 53 return Cross, the entry for code 0.
	/// </summary>
	internal static System.Drawing.Drawing2D.HatchStyle ToHatchStyle(byte value)
	{
		switch (value)
		{
		default:
			return System.Drawing.Drawing2D.HatchStyle.Cross;
		case 0:
			return System.Drawing.Drawing2D.HatchStyle.Cross;
		case 1:
			return System.Drawing.Drawing2D.HatchStyle.DashedDownwardDiagonal;
		case 2:
			return System.Drawing.Drawing2D.HatchStyle.DashedHorizontal;
		case 3:
			return System.Drawing.Drawing2D.HatchStyle.DashedUpwardDiagonal;
		case 4:
			return System.Drawing.Drawing2D.HatchStyle.DashedVertical;
		case 5:
			return System.Drawing.Drawing2D.HatchStyle.DiagonalBrick;
		case 6:
			return System.Drawing.Drawing2D.HatchStyle.DiagonalCross;
		case 7:
			return System.Drawing.Drawing2D.HatchStyle.Divot;
		case 8:
			return System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal;
		case 9:
			return System.Drawing.Drawing2D.HatchStyle.DarkHorizontal;
		case 10:
			return System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal;
		case 11:
			return System.Drawing.Drawing2D.HatchStyle.DarkVertical;
		case 12:
			return System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal;
		case 13:
			return System.Drawing.Drawing2D.HatchStyle.DottedDiamond;
		case 14:
			return System.Drawing.Drawing2D.HatchStyle.DottedGrid;
		case 15:
			return System.Drawing.Drawing2D.HatchStyle.Horizontal;
		case 16:
			return System.Drawing.Drawing2D.HatchStyle.HorizontalBrick;
		case 17:
			return System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard;
		case 18:
			return System.Drawing.Drawing2D.HatchStyle.LargeConfetti;
		case 19:
			return System.Drawing.Drawing2D.HatchStyle.LargeGrid;
		case 20:
			return System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal;
		case 21:
			return System.Drawing.Drawing2D.HatchStyle.LightHorizontal;
		case 22:
			return System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal;
		case 23:
			return System.Drawing.Drawing2D.HatchStyle.LightVertical;
		case 24:
			return System.Drawing.Drawing2D.HatchStyle.NarrowHorizontal;
		case 25:
			return System.Drawing.Drawing2D.HatchStyle.NarrowVertical;
		case 26:
			return System.Drawing.Drawing2D.HatchStyle.OutlinedDiamond;
		case 27:
			return System.Drawing.Drawing2D.HatchStyle.Percent10;
		case 28:
			return System.Drawing.Drawing2D.HatchStyle.Percent20;
		case 29:
			return System.Drawing.Drawing2D.HatchStyle.Percent25;
		case 30:
			return System.Drawing.Drawing2D.HatchStyle.Percent30;
		case 31:
			return System.Drawing.Drawing2D.HatchStyle.Percent40;
		case 32:
			return System.Drawing.Drawing2D.HatchStyle.Percent05;
		case 33:
			return System.Drawing.Drawing2D.HatchStyle.Percent50;
		case 34:
			return System.Drawing.Drawing2D.HatchStyle.Percent60;
		case 35:
			return System.Drawing.Drawing2D.HatchStyle.Percent70;
		case 36:
			return System.Drawing.Drawing2D.HatchStyle.Percent75;
		case 37:
			return System.Drawing.Drawing2D.HatchStyle.Percent80;
		case 38:
			return System.Drawing.Drawing2D.HatchStyle.Percent90;
		case 39:
			return System.Drawing.Drawing2D.HatchStyle.Plaid;
		case 40:
			return System.Drawing.Drawing2D.HatchStyle.Shingle;
		case 41:
			return System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard;
		case 42:
			return System.Drawing.Drawing2D.HatchStyle.SmallConfetti;
		case 43:
			return System.Drawing.Drawing2D.HatchStyle.SmallGrid;
		case 44:
			return System.Drawing.Drawing2D.HatchStyle.SolidDiamond;
		case 45:
			return System.Drawing.Drawing2D.HatchStyle.Sphere;
		case 46:
			return System.Drawing.Drawing2D.HatchStyle.Trellis;
		case 47:
			return System.Drawing.Drawing2D.HatchStyle.ForwardDiagonal;
		case 48:
			return System.Drawing.Drawing2D.HatchStyle.Vertical;
		case 49:
			return System.Drawing.Drawing2D.HatchStyle.Wave;
		case 50:
			return System.Drawing.Drawing2D.HatchStyle.WideDownwardDiagonal;
		case 51:
			return System.Drawing.Drawing2D.HatchStyle.WideUpwardDiagonal;
		case 52:
			return System.Drawing.Drawing2D.HatchStyle.Weave;
		case 53:
			return System.Drawing.Drawing2D.HatchStyle.ZigZag;
		}
	}

	/// <summary>
	/// Maps a GDI+ hatch style back to a FillPatternName code; for example, BackwardDiagonal gives
	/// 12 and ZigZag gives 53. Unlisted styles return 0, "cross".
	/// </summary>
	internal static byte FromHatchStyle(System.Drawing.Drawing2D.HatchStyle hatchStyle)
	{
		switch (hatchStyle)
		{
		default:
			return 0;
		case System.Drawing.Drawing2D.HatchStyle.Horizontal:
			return 15;
		case System.Drawing.Drawing2D.HatchStyle.Vertical:
			return 48;
		case System.Drawing.Drawing2D.HatchStyle.ForwardDiagonal:
			return 47;
		case System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal:
			return 12;
		case System.Drawing.Drawing2D.HatchStyle.Cross:
			return 0;
		case System.Drawing.Drawing2D.HatchStyle.DiagonalCross:
			return 6;
		case System.Drawing.Drawing2D.HatchStyle.Percent05:
			return 32;
		case System.Drawing.Drawing2D.HatchStyle.Percent10:
			return 27;
		case System.Drawing.Drawing2D.HatchStyle.Percent20:
			return 28;
		case System.Drawing.Drawing2D.HatchStyle.Percent25:
			return 29;
		case System.Drawing.Drawing2D.HatchStyle.Percent30:
			return 30;
		case System.Drawing.Drawing2D.HatchStyle.Percent40:
			return 31;
		case System.Drawing.Drawing2D.HatchStyle.Percent50:
			return 33;
		case System.Drawing.Drawing2D.HatchStyle.Percent60:
			return 34;
		case System.Drawing.Drawing2D.HatchStyle.Percent70:
			return 35;
		case System.Drawing.Drawing2D.HatchStyle.Percent75:
			return 36;
		case System.Drawing.Drawing2D.HatchStyle.Percent80:
			return 37;
		case System.Drawing.Drawing2D.HatchStyle.Percent90:
			return 38;
		case System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal:
			return 20;
		case System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal:
			return 22;
		case System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal:
			return 8;
		case System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal:
			return 10;
		case System.Drawing.Drawing2D.HatchStyle.WideDownwardDiagonal:
			return 50;
		case System.Drawing.Drawing2D.HatchStyle.WideUpwardDiagonal:
			return 51;
		case System.Drawing.Drawing2D.HatchStyle.LightVertical:
			return 23;
		case System.Drawing.Drawing2D.HatchStyle.LightHorizontal:
			return 21;
		case System.Drawing.Drawing2D.HatchStyle.NarrowVertical:
			return 25;
		case System.Drawing.Drawing2D.HatchStyle.NarrowHorizontal:
			return 24;
		case System.Drawing.Drawing2D.HatchStyle.DarkVertical:
			return 11;
		case System.Drawing.Drawing2D.HatchStyle.DarkHorizontal:
			return 9;
		case System.Drawing.Drawing2D.HatchStyle.DashedDownwardDiagonal:
			return 1;
		case System.Drawing.Drawing2D.HatchStyle.DashedUpwardDiagonal:
			return 3;
		case System.Drawing.Drawing2D.HatchStyle.DashedHorizontal:
			return 2;
		case System.Drawing.Drawing2D.HatchStyle.DashedVertical:
			return 4;
		case System.Drawing.Drawing2D.HatchStyle.SmallConfetti:
			return 42;
		case System.Drawing.Drawing2D.HatchStyle.LargeConfetti:
			return 18;
		case System.Drawing.Drawing2D.HatchStyle.ZigZag:
			return 53;
		case System.Drawing.Drawing2D.HatchStyle.Wave:
			return 49;
		case System.Drawing.Drawing2D.HatchStyle.DiagonalBrick:
			return 5;
		case System.Drawing.Drawing2D.HatchStyle.HorizontalBrick:
			return 16;
		case System.Drawing.Drawing2D.HatchStyle.Weave:
			return 52;
		case System.Drawing.Drawing2D.HatchStyle.Plaid:
			return 39;
		case System.Drawing.Drawing2D.HatchStyle.Divot:
			return 7;
		case System.Drawing.Drawing2D.HatchStyle.DottedGrid:
			return 14;
		case System.Drawing.Drawing2D.HatchStyle.DottedDiamond:
			return 13;
		case System.Drawing.Drawing2D.HatchStyle.Shingle:
			return 40;
		case System.Drawing.Drawing2D.HatchStyle.Trellis:
			return 46;
		case System.Drawing.Drawing2D.HatchStyle.Sphere:
			return 45;
		case System.Drawing.Drawing2D.HatchStyle.SmallGrid:
			return 43;
		case System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard:
			return 41;
		case System.Drawing.Drawing2D.HatchStyle.LargeCheckerBoard:
			return 17;
		case System.Drawing.Drawing2D.HatchStyle.OutlinedDiamond:
			return 26;
		case System.Drawing.Drawing2D.HatchStyle.SolidDiamond:
			return 44;
		}
	}

	/// <summary>
	/// Rounds halves toward positive infinity: 2.5 gives 3, −2.5 gives −2, and −2.6 gives
	/// floor(−2.1) = −3. This differs from Math.Round's default, which would give 2 for 2.5.
	/// </summary>
	internal static long RoundToLong(double value)
	{
		return (long)Math.Floor(value + 0.5);
	}

	/// <summary>
	/// Writes a line element into the binary stream. The attributes come first, as one block framed
	/// by the begin and end markers, each as a tag byte followed by its value. Then comes one
	/// WriteScope per recognised child element. The tags used here are the same ones
	/// WriteOutlineProperties switches on when it rebuilds the XML. If the element has no
	/// attributes, no marker block is written at all.
	/// </summary>
	internal static void ReadLineProperties(ref BinaryStream stream, XmlElement element)
	{
		if (element.HasAttributes)
		{
			stream.method_54(Convert.ToByte(UnitConverter.ElementBeginMarker));
			foreach (XmlAttribute xmlAttribute in element.Attributes)
			{
				// For algn, tag 0 is followed by 1 for "in" and 0 for anything else. The reader
				// turns 0 back into "ctr", so any value other than "in" comes back as "ctr".
				if (xmlAttribute.LocalName == "algn")
				{
					stream.method_54(0);
					stream.method_54((byte)(xmlAttribute.Value == "in" ? 1 : 0));
				}
				if (xmlAttribute.LocalName == "cap")
				{
					stream.method_54(1);
					stream.method_54(UnitConverter.ParseLineCap(xmlAttribute.Value));
				}
				if (xmlAttribute.LocalName == "cmpd")
				{
					stream.method_54(2);
					stream.method_54(UnitConverter.ParseCompoundLine(xmlAttribute.Value));
				}
				// For w, tag 3 is followed by a 32-bit integer; for example, w="12700" is written
				// as tag 3 and then 12700. A non-integer value makes Convert.ToInt32 throw
				// FormatException. The four name checks are independent of each other, and
				// attributes are written in document order; other attributes, such as namespace
				// declarations, are skipped.
				if (xmlAttribute.LocalName == "w")
				{
					stream.method_54(3);
					stream.method_48(Convert.ToInt32(xmlAttribute.Value));
				}
			}
			stream.method_54(Convert.ToByte(UnitConverter.ElementEndMarker));
		}
		// Groups the children by tag: the fill elements use 0, prstDash uses 1, miter, round and
		// bevel use 2, headEnd uses 3 and tailEnd uses 4. These match the child cases in
		// WriteOutlineProperties. The foreach casts every child node to XmlElement, so the element
		// must contain only element children; text or comment nodes make the cast throw.
		foreach (XmlElement xmlElement in element.ChildNodes)
		{
			switch (xmlElement.LocalName)
			{
			case "blipFill":
			case "solidFill":
			case "noFill":
			case "pattFill":
			case "grpFill":
			case "gradFill":
				using (new WriteScope(ref stream, 0, 0))
				{
				}
				break;
			case "prstDash":
				using (new WriteScope(ref stream, 1, 0))
				{
				}
				break;
			case "miter":
			case "round":
			case "bevel":
				using (new WriteScope(ref stream, 2, 0))
				{
				}
				break;
			case "headEnd":
				using (new WriteScope(ref stream, 3, 0))
				{
				}
				break;
			case "tailEnd":
				using (new WriteScope(ref stream, 4, 0))
				{
				}
				break;
			}
		}
	}

	/// <summary>
	/// Writes a marker-framed attribute block. A dpi attribute becomes tag 0 followed by its value
	/// as a single byte, so the value must lie between 0 and 255, or Convert.ToByte throws
	/// OverflowException.
	/// </summary>
	internal void ReadSourceRectangle(ref BinaryStream stream, XmlElement element)
	{
		if (element.HasAttributes)
		{
			stream.method_54(Convert.ToByte(UnitConverter.ElementBeginMarker));
			foreach (XmlAttribute xmlAttribute in element.Attributes)
			{
				if (xmlAttribute.LocalName == "dpi")
				{
					stream.method_54(0);
					stream.method_54(Convert.ToByte(xmlAttribute.Value));
				}
				if (xmlAttribute.LocalName == "rotWithShape ")
				{
					stream.method_54(0);
					stream.method_54(Convert.ToByte(xmlAttribute.Value));
				}
			}
			stream.method_54(Convert.ToByte(UnitConverter.ElementEndMarker));
		}
		foreach (XmlElement xmlElement in element.ChildNodes)
		{
			if (xmlElement.LocalName == "srcRect")
			{
				foreach (XmlAttribute xmlAttribute in element.Attributes)
				{
					_ = xmlAttribute.LocalName;
				}
			}
		}
	}

	/// <summary>
	/// Parses an XML fragment and writes its first node as line properties inside one WriteScope.
	/// StripXmlHeader runs before LoadXml, and setting XmlResolver to null keeps the parser from
	/// resolving external resources. The first node must be an element, otherwise the cast throws.
	/// Only kind 0 writes anything; other kinds leave the scope empty.
	/// </summary>
	internal static void ReadLineFromXml(ref BinaryStream stream, string xml, byte kind)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xml = StringUtil.StripXmlHeader(xml);
		xmlDocument.LoadXml(xml);
		XmlNode firstChild = xmlDocument.FirstChild;
		using (new WriteScope(ref stream, 0, 0))
		{
			switch (kind)
			{
			case 0:
				UnitConverter.ReadLineProperties(ref stream, (XmlElement)firstChild);
				break;
			}
		}
	}

	/// <summary>
	/// Returns a fixed namespace URI for the prefixes "w14" and "a", and "" for any other prefix.
	/// The writers below ask for "w14" every time they start an element.
	/// </summary>
	internal static string GetNamespaceUri(string prefix)
	{
		string result = "";
		if (!(prefix == "w14"))
		{
			if (prefix == "a")
			{
				result = "http://schemas.openxmlformats.org/drawingml/2006/main";
			}
		}
		else
		{
			result = "http://schemas.microsoft.com/office/word/2010/wordml";
		}
		return result;
	}

	/// <summary>
	/// Rebuilds an XML fragment from the binary stream, starting at position, into a new UTF-8
	/// MemoryStream. Kind 2 wraps the line properties in a w14 textOutline element, kind 3 writes a
	/// single color element, and any other kind writes nothing. The writer is flushed but not
	/// closed. The stream is returned with its position at the end, so the caller must rewind it
	/// before reading.
	/// </summary>
	internal static MemoryStream WriteTextOutlineStream(BinaryStream stream, CharacterFormat characterFormat, long ownerValue, long position, byte kind, byte flags)
	{
		MemoryStream memoryStream = new MemoryStream();
		XmlWriter xmlWriter = XmlHelper.smethod_24(memoryStream, Encoding.UTF8);
		stream.method_90(position);
		switch (kind)
		{
		case 2:
			xmlWriter.WriteStartElement("w14", "textOutline", UnitConverter.GetNamespaceUri("w14"));
			UnitConverter.WriteOutlineProperties(ref stream, ref xmlWriter);
			xmlWriter.WriteEndElement();
			break;
		case 3:
			ColorElementWriter colorWriter = new ColorElementWriter();
			colorWriter.vmethod_10(stream);
			colorWriter.method_14(ref xmlWriter);
			break;
		}
		xmlWriter.Flush();
		return memoryStream;
	}

	private static void WriteOutlineProperties(ref BinaryStream stream, ref XmlWriter xmlWriter)
	{
		// The end offset num is the value of method_116() plus the value that method_99() reads,
		// plus 4. After both loops the method passes num to method_90, so the stream ends at the
		// same place however many child records were actually decoded.
		long num = stream.method_116() + stream.method_99() + 4L;
		stream.method_92(1L);
		byte b;
		// Reads tag/value pairs until the end marker; these are the attributes ReadLineProperties
		// wrote. This loop has to finish before any child element is written, because XmlWriter
		// only accepts attributes while the start tag is still open. A tag other than 0–3 consumes
		// no value byte and produces nothing.
		while ((b = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			string text = string.Empty;
			string text2 = string.Empty;
			switch (b)
			{
				case 0:
					{
						byte b2 = stream.method_93();
						text = "algn";
						if (b2 == 1)
						{
							text2 = "in";
						}
						else
						{
							text2 = "ctr";
						}
						break;
					}
				case 1:
					{
						byte b3 = stream.method_93();
						text = "cap";
						text2 = UnitConverter.LineCapName(b3);
						break;
					}
				case 2:
					{
						byte b4 = stream.method_93();
						text = "cmpd";
						text2 = UnitConverter.CompoundLineName(b4);
						break;
					}
				case 3:
					{
						text = "w";
						int num2 = stream.method_99();
						text2 = num2.ToString();
						break;
					}
			}
			// Skips pairs with an empty name or value. The shown Name methods never return an
			// empty string, so this only filters unknown tags.
			if (text != string.Empty && text2 != string.Empty)
			{
				xmlWriter.WriteAttributeString(text, text2);
			}
		}
		// Reads child records until the end offset. Tags 0 to 4 match ReadLineProperties' child
		// grouping: a color, a preset dash, a line join, then the head end and the tail end, which
		// share WriteLineEnd through its bool argument. An unknown tag consumes only its own byte.
		while (stream.method_116() < num)
		{
			byte b5 = stream.method_93();
			switch (b5)
			{
				case 0:
					{
						ColorElementWriter colorWriter = new ColorElementWriter();
						colorWriter.vmethod_10(stream);
						colorWriter.method_14(ref xmlWriter);
						break;
					}
				case 1:
					{
						UnitConverter.WritePresetDash(ref xmlWriter, ref stream);
						break;
					}
				case 2:
					{
						UnitConverter.WriteLineJoin(ref xmlWriter, ref stream);
						break;
					}
				case 3:
					{
						UnitConverter.WriteLineEnd(ref xmlWriter, ref stream, true);
						break;
					}
				case 4:
					{
						UnitConverter.WriteLineEnd(ref xmlWriter, ref stream, false);
						break;
					}
			}
		}
		stream.method_90(num);
	}

	/// <summary>
	/// Reads type, width and length codes until the end marker and writes one w14 headEnd or
	/// tailEnd element with all three attributes. Tag 0 uses the ArrowHeadName codes, and tags 1
	/// and 2 use the ArrowSizeName codes. Values it does not recognise keep the presets "none",
	/// "med" and "med". Any other tag consumes no value byte. The results of the first two calls
	/// are discarded, while method_92(1L) runs before the loop the same way it does in the sibling
	/// readers.
	/// </summary>
	private static void WriteLineEnd(ref XmlWriter xmlWriter, ref BinaryStream stream, bool isHead)
	{
		stream.method_116();
		stream.method_99();
		stream.method_92(1L);
		string value = "none";
		string value2 = "med";
		string value3 = "med";
		byte b;
		while ((b = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			if (b != 0)
			{
				if (b != 1)
				{
					if (b == 2)
					{
						byte b2 = stream.method_93();
						if (b2 != 0)
						{
							if (b2 != 1)
							{
								if (b2 == 2)
								{
									value3 = "sm";
								}
							}
							else
							{
								value3 = "med";
							}
						}
						else
						{
							value3 = "lg";
						}
					}
				}
				else
				{
					byte b3 = stream.method_93();
					if (b3 != 0)
					{
						if (b3 != 1)
						{
							if (b3 == 2)
							{
								value2 = "sm";
							}
						}
						else
						{
							value2 = "med";
						}
					}
					else
					{
						value2 = "lg";
					}
				}
			}
			else
			{
				byte b4 = stream.method_93();
				switch (b4)
				{
				case 0:
					value = "none";
					break;
				case 1:
					value = "arrow";
					break;
				case 2:
					value = "diamond";
					break;
				case 3:
					value = "oval";
					break;
				case 4:
					value = "stealth";
					break;
				case 5:
					value = "triangle";
					break;
				}
			}
		}
		// true selects headEnd, used for child tag 3, and false selects tailEnd, used for tag 4.
		string name = isHead ? "headEnd" : "tailEnd";
		xmlWriter.WriteStartElement("w14", name, UnitConverter.GetNamespaceUri("w14"));
		xmlWriter.WriteAttributeString("type", value);
		xmlWriter.WriteAttributeString("w", value2);
		xmlWriter.WriteAttributeString("len", value3);
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Reads an optional join kind (tag 0) and an optional miter limit (tag 1), each a 32-bit
	/// value, then writes at most one element: 1 gives round, 2 gives bevel, and 3 gives miter. If
	/// the kind is missing or any other value, nothing is written, and the limit is ignored. The
	/// stream is then moved to the computed end offset.
	/// </summary>
	private static void WriteLineJoin(ref XmlWriter xmlWriter, ref BinaryStream stream)
	{
		long num = stream.method_116() + stream.method_99() + 4L;
		stream.method_92(1L);
		int? num2 = null;
		int? num3 = null;
		byte b;
		while ((b = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			if (b != 0)
			{
				if (b == 1)
				{
					num3 = new int?(stream.method_99());
				}
			}
			else
			{
				num2 = new int?(stream.method_99());
			}
		}
		// For example, kind 3 with limit 800000 gives <w14:miter lim="800000"/>, and kind 3 with
		// no limit gives <w14:miter/>.
		if (num2 != null)
		{
			switch (num2.Value)
			{
			case 1:
				xmlWriter.WriteStartElement("w14", "round", UnitConverter.GetNamespaceUri("w14"));
				xmlWriter.WriteEndElement();
				break;
			case 2:
				xmlWriter.WriteStartElement("w14", "bevel", UnitConverter.GetNamespaceUri("w14"));
				xmlWriter.WriteEndElement();
				break;
			case 3:
			{
				xmlWriter.WriteStartElement("w14", "miter", UnitConverter.GetNamespaceUri("w14"));
				if (num3 != null)
				{
					xmlWriter.WriteAttributeString("lim", num3.ToString());
				}
				xmlWriter.WriteEndElement();
				break;
			}
			}
		}
		stream.method_90(num);
	}

	/// <summary>
	/// Opens the prstDash element before reading anything, so the element is always written, with
	/// val="solid" when no tag 0 is present. Tag 0 carries a code from DashStyleName's table; other
	/// tags consume no value byte. The stream moves to the end offset before the attribute is
	/// written.
	/// </summary>
	private static void WritePresetDash(ref XmlWriter xmlWriter, ref BinaryStream stream)
	{
		xmlWriter.WriteStartElement("w14", "prstDash", UnitConverter.GetNamespaceUri("w14"));
		long num = stream.method_116() + stream.method_99() + 4L;
		stream.method_92(1L);
		string text = "solid";
		byte b;
		while ((b = stream.method_93()) != UnitConverter.ElementEndMarker)
		{
			if (b == 0)
			{
				byte b2 = stream.method_93();
				switch (b2)
				{
				case 0:
					text = "dash";
					break;
				case 1:
					text = "dashDot";
					break;
				case 2:
					text = "dot";
					break;
				case 3:
					text = "lgDash";
					break;
				case 4:
					text = "lgDashDot";
					break;
				case 5:
					text = "lgDashDotDot";
					break;
				case 6:
					text = "solid";
					break;
				case 7:
					text = "sysDash";
					break;
				case 8:
					text = "sysDashDot";
					break;
				case 9:
					text = "sysDashDotDot";
					break;
				case 10:
					text = "sysDot";
					break;
				}
			}
		}
		stream.method_90(num);
		// This is legal here because nothing has been written inside prstDash yet, so its start
		// tag is still open.
		xmlWriter.WriteAttributeString("val", text);
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Decodes base64 into a UTF-8 string. Invalid base64 or a null input is caught and gives null,
	/// while an empty input gives "". Callers must tell null (failure) apart from "" (empty
	/// payload).
	/// </summary>
	internal static string DecodeBase64Utf8(string value)
	{
		string result = "";
		try
		{
			byte[] bytes = Convert.FromBase64String(value);
			result = Encoding.UTF8.GetString(bytes);
		}
		catch
		{
			string result2 = null;
			return result2;
		}
		return result;
	}

	/// <summary>
	/// Only Enum119.const_1 (Center) and const_11 (Right) are recognised; every other value,
	/// const_10 included, gives Left.
	/// </summary>
	internal static WelriTec.Documents.ListNumberAlignment ToListNumberAlignment(byte value)
	{
		switch ((Enum119)value)
		{
		default:
			return WelriTec.Documents.ListNumberAlignment.Left;
		case Enum119.const_1:
			return WelriTec.Documents.ListNumberAlignment.Center;
		case Enum119.const_11:
			return WelriTec.Documents.ListNumberAlignment.Right;
		}
	}

	/// <summary>
	/// Left and any unlisted alignment give const_10, which ToListNumberAlignment reads as Left, so
	/// all three alignments round-trip.
	/// </summary>
	internal static Enum119 FromListNumberAlignment(WelriTec.Documents.ListNumberAlignment listNumberAlignment)
	{
		switch (listNumberAlignment)
		{
		default:
			return Enum119.const_10;
		case WelriTec.Documents.ListNumberAlignment.Center:
			return Enum119.const_1;
		case WelriTec.Documents.ListNumberAlignment.Right:
			return Enum119.const_11;
		}
	}

	/// <summary>
	/// Maps number-format tokens to list pattern types; for example, "lowerRoman" gives LowRoman
	/// and "lowerLetter" gives LowLetter. Matching is exact and case-sensitive, and any token not
	/// listed gives None, the same as "none".
	/// </summary>
	internal static WelriTec.Documents.ListPatternType ParseListPatternType(string value)
	{
		switch (value)
		{
		case "koreanDigital2":
			return WelriTec.Documents.ListPatternType.KoreanDigital2;
		case "ideographZodiac":
			return WelriTec.Documents.ListPatternType.IdeographZodiac;
		case "taiwaneseDigital":
			return WelriTec.Documents.ListPatternType.TaiwaneseDigital;
		case "taiwaneseCounting":
			return WelriTec.Documents.ListPatternType.TaiwaneseCounting;
		case "iroha":
			return WelriTec.Documents.ListPatternType.Iroha;
		case "lowerRoman":
			return WelriTec.Documents.ListPatternType.LowRoman;
		case "japaneseDigitalTenThousand":
			return WelriTec.Documents.ListPatternType.JapaneseDigitalTenThousand;
		case "ordinal":
			return WelriTec.Documents.ListPatternType.Ordinal;
		case "koreanCounting":
			return WelriTec.Documents.ListPatternType.KoreanCounting;
		case "decimalEnclosedCircleChinese":
			return WelriTec.Documents.ListPatternType.DecimalEnclosedCircleChinese;
		case "chineseCounting":
			return WelriTec.Documents.ListPatternType.ChineseCounting;
		case "chicago":
			return WelriTec.Documents.ListPatternType.Chicago;
		case "decimalFullWidth":
			return WelriTec.Documents.ListPatternType.DecimalFullWidth;
		case "decimalFullWidth2":
			return WelriTec.Documents.ListPatternType.DecimalFullWidth2;
		case "chineseLegalSimplified":
			return WelriTec.Documents.ListPatternType.ChineseLegalSimplified;
		case "arabicAbjad":
			return WelriTec.Documents.ListPatternType.ArabicAbjad;
		case "arabicAlpha":
			return WelriTec.Documents.ListPatternType.ArabicAlpha;
		case "chineseCountingThousand":
			return WelriTec.Documents.ListPatternType.ChineseCountingThousand;
		case "ideographTraditional":
			return WelriTec.Documents.ListPatternType.IdeographTraditional;
		case "taiwaneseCountingThousand":
			return WelriTec.Documents.ListPatternType.TaiwaneseCountingThousand;
		case "koreanLegal":
			return WelriTec.Documents.ListPatternType.KoreanLegal;
		case "ideographEnclosedCircle":
			return WelriTec.Documents.ListPatternType.IdeographEnclosedCircle;
		case "lowerLetter":
			return WelriTec.Documents.ListPatternType.LowLetter;
		case "none":
			return WelriTec.Documents.ListPatternType.None;
		case "numberInDash":
			return WelriTec.Documents.ListPatternType.NumberInDash;
		case "japaneseLegal":
			return WelriTec.Documents.ListPatternType.JapaneseLegal;
		case "decimalEnclosedCircle":
			return WelriTec.Documents.ListPatternType.DecimalEnclosedCircle;
		case "aiueo":
			return WelriTec.Documents.ListPatternType.Aiueo;
		case "cardinalText":
			return WelriTec.Documents.ListPatternType.CardinalText;
		case "ordinalText":
			return WelriTec.Documents.ListPatternType.OrdinalText;
		case "koreanDigital":
			return WelriTec.Documents.ListPatternType.KoreanDigital;
		case "decimalEnclosedFullstop":
			return WelriTec.Documents.ListPatternType.DecimalEnclosedFullstop;
		case "japaneseCounting":
			return WelriTec.Documents.ListPatternType.JapaneseCounting;
		case "ideographLegalTraditional":
			return WelriTec.Documents.ListPatternType.IdeographLegalTraditional;
		case "irohaFullWidth":
			return WelriTec.Documents.ListPatternType.IrohaFullWidth;
		case "aiueoFullWidth":
			return WelriTec.Documents.ListPatternType.AiueoFullWidth;
		case "hebrew1":
			return WelriTec.Documents.ListPatternType.Hebrew1;
		case "hebrew2":
			return WelriTec.Documents.ListPatternType.Hebrew2;
		case "bullet":
			return WelriTec.Documents.ListPatternType.Bullet;
		case "ideographZodiacTraditional":
			return WelriTec.Documents.ListPatternType.IdeographZodiacTraditional;
		case "ideographDigital":
			return WelriTec.Documents.ListPatternType.IdeographDigital;
		case "decimalHalfWidth":
			return WelriTec.Documents.ListPatternType.DecimalHalfWidth;
		default:
			return WelriTec.Documents.ListPatternType.None;
		}
	}

	/// <summary>
	/// Constants without a case fall to the default and give None; const_13 gives Arabic, and
	/// const_60 and const_61 give UpLetter and UpRoman. Note that const_48 is the value mapped to
	/// None explicitly.
	/// </summary>
	internal static WelriTec.Documents.ListPatternType ToListPatternType(NumberFormatType numberFormatType)
	{
		switch (numberFormatType)
		{
		case NumberFormatType.const_0:
			return WelriTec.Documents.ListPatternType.Aiueo;
		case NumberFormatType.const_1:
			return WelriTec.Documents.ListPatternType.AiueoFullWidth;
		case NumberFormatType.const_2:
			return WelriTec.Documents.ListPatternType.ArabicAbjad;
		case NumberFormatType.const_3:
			return WelriTec.Documents.ListPatternType.ArabicAlpha;
		case NumberFormatType.const_5:
			return WelriTec.Documents.ListPatternType.Bullet;
		case NumberFormatType.const_6:
			return WelriTec.Documents.ListPatternType.CardinalText;
		case NumberFormatType.const_7:
			return WelriTec.Documents.ListPatternType.Chicago;
		case NumberFormatType.const_8:
			return WelriTec.Documents.ListPatternType.ChineseCounting;
		case NumberFormatType.const_9:
			return WelriTec.Documents.ListPatternType.ChineseCountingThousand;
		case NumberFormatType.const_10:
			return WelriTec.Documents.ListPatternType.ChineseLegalSimplified;
		case NumberFormatType.const_13:
			return WelriTec.Documents.ListPatternType.Arabic;
		case NumberFormatType.const_14:
			return WelriTec.Documents.ListPatternType.DecimalEnclosedCircle;
		case NumberFormatType.const_15:
			return WelriTec.Documents.ListPatternType.DecimalEnclosedCircleChinese;
		case NumberFormatType.const_16:
			return WelriTec.Documents.ListPatternType.DecimalEnclosedFullstop;
		case NumberFormatType.const_18:
			return WelriTec.Documents.ListPatternType.DecimalFullWidth;
		case NumberFormatType.const_19:
			return WelriTec.Documents.ListPatternType.DecimalFullWidth2;
		case NumberFormatType.const_20:
			return WelriTec.Documents.ListPatternType.DecimalHalfWidth;
		case NumberFormatType.const_24:
			return WelriTec.Documents.ListPatternType.Hebrew1;
		case NumberFormatType.const_25:
			return WelriTec.Documents.ListPatternType.Hebrew2;
		case NumberFormatType.const_31:
			return WelriTec.Documents.ListPatternType.IdeographDigital;
		case NumberFormatType.const_32:
			return WelriTec.Documents.ListPatternType.IdeographEnclosedCircle;
		case NumberFormatType.const_33:
			return WelriTec.Documents.ListPatternType.IdeographLegalTraditional;
		case NumberFormatType.const_34:
			return WelriTec.Documents.ListPatternType.IdeographTraditional;
		case NumberFormatType.const_35:
			return WelriTec.Documents.ListPatternType.IdeographZodiac;
		case NumberFormatType.const_36:
			return WelriTec.Documents.ListPatternType.IdeographZodiacTraditional;
		case NumberFormatType.const_37:
			return WelriTec.Documents.ListPatternType.Iroha;
		case NumberFormatType.const_38:
			return WelriTec.Documents.ListPatternType.IrohaFullWidth;
		case NumberFormatType.const_39:
			return WelriTec.Documents.ListPatternType.JapaneseCounting;
		case NumberFormatType.const_40:
			return WelriTec.Documents.ListPatternType.JapaneseDigitalTenThousand;
		case NumberFormatType.const_41:
			return WelriTec.Documents.ListPatternType.JapaneseLegal;
		case NumberFormatType.const_42:
			return WelriTec.Documents.ListPatternType.KoreanCounting;
		case NumberFormatType.const_43:
			return WelriTec.Documents.ListPatternType.KoreanDigital;
		case NumberFormatType.const_44:
			return WelriTec.Documents.ListPatternType.KoreanDigital2;
		case NumberFormatType.const_45:
			return WelriTec.Documents.ListPatternType.KoreanLegal;
		case NumberFormatType.const_46:
			return WelriTec.Documents.ListPatternType.LowLetter;
		case NumberFormatType.const_47:
			return WelriTec.Documents.ListPatternType.LowRoman;
		case NumberFormatType.const_48:
			return WelriTec.Documents.ListPatternType.None;
		case NumberFormatType.const_49:
			return WelriTec.Documents.ListPatternType.NumberInDash;
		case NumberFormatType.const_50:
			return WelriTec.Documents.ListPatternType.Ordinal;
		case NumberFormatType.const_51:
			return WelriTec.Documents.ListPatternType.OrdinalText;
		case NumberFormatType.const_54:
			return WelriTec.Documents.ListPatternType.TaiwaneseCounting;
		case NumberFormatType.const_55:
			return WelriTec.Documents.ListPatternType.TaiwaneseCountingThousand;
		case NumberFormatType.const_56:
			return WelriTec.Documents.ListPatternType.TaiwaneseDigital;
		default:
			return WelriTec.Documents.ListPatternType.None;
		case NumberFormatType.const_60:
			return WelriTec.Documents.ListPatternType.UpLetter;
		case NumberFormatType.const_61:
			return WelriTec.Documents.ListPatternType.UpRoman;
		}
	}

	/// <summary>
	/// Every pattern type listed here returns the constant that ToListPatternType maps back to it;
	/// for example, UpRoman gives const_61, which comes back as UpRoman. Unlisted types give
	/// const_48, the value for None.
	/// </summary>
	internal static NumberFormatType FromListPatternType(WelriTec.Documents.ListPatternType listPatternType)
	{
		switch (listPatternType)
		{
		case WelriTec.Documents.ListPatternType.None:
			return NumberFormatType.const_48;
		case WelriTec.Documents.ListPatternType.Arabic:
			return NumberFormatType.const_13;
		case WelriTec.Documents.ListPatternType.UpRoman:
			return NumberFormatType.const_61;
		case WelriTec.Documents.ListPatternType.LowRoman:
			return NumberFormatType.const_47;
		case WelriTec.Documents.ListPatternType.UpLetter:
			return NumberFormatType.const_60;
		case WelriTec.Documents.ListPatternType.LowLetter:
			return NumberFormatType.const_46;
		case WelriTec.Documents.ListPatternType.Ordinal:
			return NumberFormatType.const_50;
		case WelriTec.Documents.ListPatternType.CardinalText:
			return NumberFormatType.const_6;
		case WelriTec.Documents.ListPatternType.OrdinalText:
			return NumberFormatType.const_51;
		case WelriTec.Documents.ListPatternType.Chicago:
			return NumberFormatType.const_7;
		case WelriTec.Documents.ListPatternType.IdeographDigital:
			return NumberFormatType.const_31;
		case WelriTec.Documents.ListPatternType.JapaneseCounting:
			return NumberFormatType.const_39;
		case WelriTec.Documents.ListPatternType.Aiueo:
			return NumberFormatType.const_0;
		case WelriTec.Documents.ListPatternType.Iroha:
			return NumberFormatType.const_37;
		case WelriTec.Documents.ListPatternType.DecimalFullWidth:
			return NumberFormatType.const_18;
		case WelriTec.Documents.ListPatternType.DecimalHalfWidth:
			return NumberFormatType.const_20;
		case WelriTec.Documents.ListPatternType.JapaneseLegal:
			return NumberFormatType.const_41;
		case WelriTec.Documents.ListPatternType.JapaneseDigitalTenThousand:
			return NumberFormatType.const_40;
		case WelriTec.Documents.ListPatternType.DecimalEnclosedCircle:
			return NumberFormatType.const_14;
		case WelriTec.Documents.ListPatternType.DecimalFullWidth2:
			return NumberFormatType.const_19;
		case WelriTec.Documents.ListPatternType.AiueoFullWidth:
			return NumberFormatType.const_1;
		case WelriTec.Documents.ListPatternType.IrohaFullWidth:
			return NumberFormatType.const_38;
		case WelriTec.Documents.ListPatternType.Bullet:
			return NumberFormatType.const_5;
		case WelriTec.Documents.ListPatternType.DecimalEnclosedFullstop:
			return NumberFormatType.const_16;
		case WelriTec.Documents.ListPatternType.DecimalEnclosedCircleChinese:
			return NumberFormatType.const_15;
		case WelriTec.Documents.ListPatternType.IdeographEnclosedCircle:
			return NumberFormatType.const_32;
		case WelriTec.Documents.ListPatternType.IdeographTraditional:
			return NumberFormatType.const_34;
		case WelriTec.Documents.ListPatternType.IdeographZodiac:
			return NumberFormatType.const_35;
		case WelriTec.Documents.ListPatternType.IdeographZodiacTraditional:
			return NumberFormatType.const_36;
		case WelriTec.Documents.ListPatternType.TaiwaneseCounting:
			return NumberFormatType.const_54;
		case WelriTec.Documents.ListPatternType.IdeographLegalTraditional:
			return NumberFormatType.const_33;
		case WelriTec.Documents.ListPatternType.TaiwaneseCountingThousand:
			return NumberFormatType.const_55;
		case WelriTec.Documents.ListPatternType.TaiwaneseDigital:
			return NumberFormatType.const_56;
		case WelriTec.Documents.ListPatternType.ChineseCounting:
			return NumberFormatType.const_8;
		case WelriTec.Documents.ListPatternType.ChineseLegalSimplified:
			return NumberFormatType.const_10;
		case WelriTec.Documents.ListPatternType.ChineseCountingThousand:
			return NumberFormatType.const_9;
		case WelriTec.Documents.ListPatternType.KoreanDigital:
			return NumberFormatType.const_43;
		case WelriTec.Documents.ListPatternType.KoreanCounting:
			return NumberFormatType.const_42;
		case WelriTec.Documents.ListPatternType.KoreanLegal:
			return NumberFormatType.const_45;
		case WelriTec.Documents.ListPatternType.KoreanDigital2:
			return NumberFormatType.const_44;
		case WelriTec.Documents.ListPatternType.Hebrew1:
			return NumberFormatType.const_24;
		case WelriTec.Documents.ListPatternType.ArabicAlpha:
			return NumberFormatType.const_3;
		case WelriTec.Documents.ListPatternType.Hebrew2:
			return NumberFormatType.const_25;
		case WelriTec.Documents.ListPatternType.ArabicAbjad:
			return NumberFormatType.const_2;
		default:
			return NumberFormatType.const_48;
		case WelriTec.Documents.ListPatternType.NumberInDash:
			return NumberFormatType.const_49;
		}
	}

	/// <summary>
	/// 2 gives Space, 3 gives Nothing, and every other byte, including 0 and 1, gives Tab.
	/// </summary>
	internal static FollowCharacterType ToFollowCharacterType(byte value)
	{
		if (value == 2)
		{
			return FollowCharacterType.Space;
		}
		if (value != 3)
		{
			return FollowCharacterType.Tab;
		}
		return FollowCharacterType.Nothing;
	}

	/// <summary>
	/// Zero to Four give Calculation, CurrentDate, CurrentTime, DateText and NumberText. Five and
	/// any other level give RegularText.
	/// </summary>
	internal static TextFormFieldType ToTextFormFieldType(LogLevel level)
	{
		switch (level)
		{
		default:
			return TextFormFieldType.RegularText;
		case LogLevel.Zero:
			return TextFormFieldType.Calculation;
		case LogLevel.One:
			return TextFormFieldType.CurrentDate;
		case LogLevel.Two:
			return TextFormFieldType.CurrentTime;
		case LogLevel.Three:
			return TextFormFieldType.DateText;
		case LogLevel.Four:
			return TextFormFieldType.NumberText;
		case LogLevel.Five:
			return TextFormFieldType.RegularText;
		}
	}

	/// <summary>
	/// CalendarKind.const_0 maps to sprモ.const_0, and each later const_k maps to sprモ.const_(k+1).
	/// For example, const_5 gives const_6, so sprモ.const_1 is never produced. Unlisted kinds give
	/// const_11, the same result as const_10.
	/// </summary>
	internal static sprモ ToInternalMode(CalendarKind calendarKind)
	{
		switch (calendarKind)
		{
		default:
			return sprモ.const_11;
		case CalendarKind.const_0:
			return sprモ.const_0;
		case CalendarKind.const_1:
			return sprモ.const_2;
		case CalendarKind.const_2:
			return sprモ.const_3;
		case CalendarKind.const_3:
			return sprモ.const_4;
		case CalendarKind.const_4:
			return sprモ.const_5;
		case CalendarKind.const_5:
			return sprモ.const_6;
		case CalendarKind.const_6:
			return sprモ.const_7;
		case CalendarKind.const_7:
			return sprモ.const_8;
		case CalendarKind.const_8:
			return sprモ.const_9;
		case CalendarKind.const_9:
			return sprモ.const_10;
		case CalendarKind.const_10:
			return sprモ.const_11;
		case CalendarKind.const_11:
			return sprモ.const_12;
		case CalendarKind.const_12:
			return sprモ.const_13;
		case CalendarKind.const_13:
			return sprモ.const_14;
		}
	}

	/// <summary>
	/// Reverses ToInternalMode by shifting each index down by one; for example, sprモ.const_6 gives
	/// CalendarKind.const_5. sprモ.const_1 and any unlisted value give const_10.
	/// </summary>
	internal static CalendarKind FromInternalMode(sprモ mode)
	{
		switch (mode)
		{
		default:
			return CalendarKind.const_10;
		case sprモ.const_0:
			return CalendarKind.const_0;
		case sprモ.const_2:
			return CalendarKind.const_1;
		case sprモ.const_3:
			return CalendarKind.const_2;
		case sprモ.const_4:
			return CalendarKind.const_3;
		case sprモ.const_5:
			return CalendarKind.const_4;
		case sprモ.const_6:
			return CalendarKind.const_5;
		case sprモ.const_7:
			return CalendarKind.const_6;
		case sprモ.const_8:
			return CalendarKind.const_7;
		case sprモ.const_9:
			return CalendarKind.const_8;
		case sprモ.const_10:
			return CalendarKind.const_9;
		case sprモ.const_11:
			return CalendarKind.const_10;
		case sprモ.const_12:
			return CalendarKind.const_11;
		case sprモ.const_13:
			return CalendarKind.const_12;
		case sprモ.const_14:
			return CalendarKind.const_13;
		}
	}

	/// <summary>
	/// Zero, One and Two map to const_0, const_1 and const_2 in that order. Any other alignment
	/// gives const_1, the same as One.
	/// </summary>
	internal static sprョ ToInternalScale(TextAlignment3 alignment)
	{
		switch (alignment)
		{
		default:
			return sprョ.const_1;
		case TextAlignment3.Zero:
			return sprョ.const_0;
		case TextAlignment3.One:
			return sprョ.const_1;
		case TextAlignment3.Two:
			return sprョ.const_2;
		}
	}

	/// <summary>
	/// Zero gives ContentLocked, One gives SDTContentLocked and Two gives SDTLocked. Three and any
	/// other size give UnLocked.
	/// </summary>
	internal static LockSettingsType ToLockSettingsType(ScreenSize screenSize)
	{
		switch (screenSize)
		{
		default:
			return LockSettingsType.UnLocked;
		case ScreenSize.Zero:
			return LockSettingsType.ContentLocked;
		case ScreenSize.One:
			return LockSettingsType.SDTContentLocked;
		case ScreenSize.Two:
			return LockSettingsType.SDTLocked;
		case ScreenSize.Three:
			return LockSettingsType.UnLocked;
		}
	}

	/// <summary>
	/// Exact reverse of ToLockSettingsType: UnLocked and any unlisted type give Three, so all four
	/// states round-trip.
	/// </summary>
	internal static ScreenSize FromLockSettingsType(LockSettingsType lockSettingsType)
	{
		switch (lockSettingsType)
		{
		default:
			return ScreenSize.Three;
		case LockSettingsType.UnLocked:
			return ScreenSize.Three;
		case LockSettingsType.ContentLocked:
			return ScreenSize.Zero;
		case LockSettingsType.SDTContentLocked:
			return ScreenSize.One;
		case LockSettingsType.SDTLocked:
			return ScreenSize.Two;
		}
	}
}
