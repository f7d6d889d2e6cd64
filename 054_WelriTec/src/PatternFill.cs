/*
 * Represents a fill pattern name, stored in the inherited string_0 field, as one of 54 byte codes
 * 0–53. The codes follow the ordinal order of the names, which is why "pct5" lands at 32, between
 * "pct40" and "pct50". SetPattern accepts only names from that same list and otherwise keeps the
 * current value. ToCode and FromCode both fall back to "cross" at code 0, so every listed name
 * survives a ToCode/FromCode round trip unchanged.
 */
using WelriTec.Fields;

internal class PatternFill : EnumAttributeBase
{
    /// <summary>
    /// Starts at "cross", which is also code 0 and the fallback in both conversions.
    /// </summary>
    internal PatternFill()
	{
		this.string_0 = "cross";
	}

	/// <summary>
	/// Validates against the same 54 names ToCode knows. A name outside the list, including null or
	/// a different capitalization such as "Cross", leaves the previous pattern in place instead of
	/// resetting it to the default. Returns this so calls can be chained.
	/// </summary>
	internal PatternFill SetPattern(string value)
	{
		switch (value)
		{
			case "cross":
			case "dashDnDiag":
			case "dashHorz":
			case "dashUpDiag":
			case "dashVert":
			case "diagBrick":
			case "diagCross":
			case "divot":
			case "dkDnDiag":
			case "dkHorz":
			case "dkUpDiag":
			case "dkVert":
			case "dnDiag":
			case "dotDmnd":
			case "dotGrid":
			case "horz":
			case "horzBrick":
			case "lgCheck":
			case "lgConfetti":
			case "lgGrid":
			case "ltDnDiag":
			case "ltHorz":
			case "ltUpDiag":
			case "ltVert":
			case "narHorz":
			case "narVert":
			case "openDmnd":
			case "pct10":
			case "pct20":
			case "pct25":
			case "pct30":
			case "pct40":
			case "pct5":
			case "pct50":
			case "pct60":
			case "pct70":
			case "pct75":
			case "pct80":
			case "pct90":
			case "plaid":
			case "shingle":
			case "smCheck":
			case "smConfetti":
			case "smGrid":
			case "solidDmnd":
			case "sphere":
			case "trellis":
			case "upDiag":
			case "vert":
			case "wave":
			case "wdDnDiag":
			case "wdUpDiag":
			case "weave":
			case "zigZag":
				// Only a listed name reaches this assignment, so a value stored here always has
				// its own code in ToCode rather than falling to its default.
				this.string_0 = value;
				break;
		}
		return this;
	}

	/// <summary>
	/// Returns the name's position in the ordinal-sorted list. For example, "dotGrid" is 14 and
	/// "zigZag" is 53.
	/// </summary>
	internal override byte ToCode()
	{
		switch (this.string_0)
		{
			case "cross":
				return 0;
			case "dashDnDiag":
				return 1;
			case "dashHorz":
				return 2;
			case "dashUpDiag":
				return 3;
			case "dashVert":
				return 4;
			case "diagBrick":
				return 5;
			case "diagCross":
				return 6;
			case "divot":
				return 7;
			case "dkDnDiag":
				return 8;
			case "dkHorz":
				return 9;
			case "dkUpDiag":
				return 10;
			case "dkVert":
				return 11;
			case "dnDiag":
				return 12;
			case "dotDmnd":
				return 13;
			case "dotGrid":
				return 14;
			case "horz":
				return 15;
			case "horzBrick":
				return 16;
			case "lgCheck":
				return 17;
			case "lgConfetti":
				return 18;
			case "lgGrid":
				return 19;
			case "ltDnDiag":
				return 20;
			case "ltHorz":
				return 21;
			case "ltUpDiag":
				return 22;
			case "ltVert":
				return 23;
			case "narHorz":
				return 24;
			case "narVert":
				return 25;
			case "openDmnd":
				return 26;
			case "pct10":
				return 27;
			case "pct20":
				return 28;
			case "pct25":
				return 29;
			case "pct30":
				return 30;
			case "pct40":
				return 31;
			case "pct5":
				return 32;
			case "pct50":
				return 33;
			case "pct60":
				return 34;
			case "pct70":
				return 35;
			case "pct75":
				return 36;
			case "pct80":
				return 37;
			case "pct90":
				return 38;
			case "plaid":
				return 39;
			case "shingle":
				return 40;
			case "smCheck":
				return 41;
			case "smConfetti":
				return 42;
			case "smGrid":
				return 43;
			case "solidDmnd":
				return 44;
			case "sphere":
				return 45;
			case "trellis":
				return 46;
			case "upDiag":
				return 47;
			case "vert":
				return 48;
			case "wave":
				return 49;
			case "wdDnDiag":
				return 50;
			case "wdUpDiag":
				return 51;
			case "weave":
				return 52;
			case "zigZag":
				return 53;
			// An unknown name reports 0, which FromCode turns into "cross".
			default:
				return 0;
		}
	}

	/// <summary>
	/// Inverse of ToCode for codes 1–53. Code 0 has no case of its own and is handled by default,
	/// which yields "cross", as ToCode's 0 expects. Each case returns immediately, so string_0 is
	/// written exactly once per call.
	/// </summary>
	internal override void FromCode(byte code)
	{
		switch (code)
		{
			// Covers code 0 as well as every code from 54 to 255.
			default:
				this.string_0 = "cross";
				return;
			case 1:
				this.string_0 = "dashDnDiag";
				return;
			case 2:
				this.string_0 = "dashHorz";
				return;
			case 3:
				this.string_0 = "dashUpDiag";
				return;
			case 4:
				this.string_0 = "dashVert";
				return;
			case 5:
				this.string_0 = "diagBrick";
				return;
			case 6:
				this.string_0 = "diagCross";
				return;
			case 7:
				this.string_0 = "divot";
				return;
			case 8:
				this.string_0 = "dkDnDiag";
				return;
			case 9:
				this.string_0 = "dkHorz";
				return;
			case 10:
				this.string_0 = "dkUpDiag";
				return;
			case 11:
				this.string_0 = "dkVert";
				return;
			case 12:
				this.string_0 = "dnDiag";
				return;
			case 13:
				this.string_0 = "dotDmnd";
				return;
			case 14:
				this.string_0 = "dotGrid";
				return;
			case 15:
				this.string_0 = "horz";
				return;
			case 16:
				this.string_0 = "horzBrick";
				return;
			case 17:
				this.string_0 = "lgCheck";
				return;
			case 18:
				this.string_0 = "lgConfetti";
				return;
			case 19:
				this.string_0 = "lgGrid";
				return;
			case 20:
				this.string_0 = "ltDnDiag";
				return;
			case 21:
				this.string_0 = "ltHorz";
				return;
			case 22:
				this.string_0 = "ltUpDiag";
				return;
			case 23:
				this.string_0 = "ltVert";
				return;
			case 24:
				this.string_0 = "narHorz";
				return;
			case 25:
				this.string_0 = "narVert";
				return;
			case 26:
				this.string_0 = "openDmnd";
				return;
			case 27:
				this.string_0 = "pct10";
				return;
			case 28:
				this.string_0 = "pct20";
				return;
			case 29:
				this.string_0 = "pct25";
				return;
			case 30:
				this.string_0 = "pct30";
				return;
			case 31:
				this.string_0 = "pct40";
				return;
			case 32:
				this.string_0 = "pct5";
				return;
			case 33:
				this.string_0 = "pct50";
				return;
			case 34:
				this.string_0 = "pct60";
				return;
			case 35:
				this.string_0 = "pct70";
				return;
			case 36:
				this.string_0 = "pct75";
				return;
			case 37:
				this.string_0 = "pct80";
				return;
			case 38:
				this.string_0 = "pct90";
				return;
			case 39:
				this.string_0 = "plaid";
				return;
			case 40:
				this.string_0 = "shingle";
				return;
			case 41:
				this.string_0 = "smCheck";
				return;
			case 42:
				this.string_0 = "smConfetti";
				return;
			case 43:
				this.string_0 = "smGrid";
				return;
			case 44:
				this.string_0 = "solidDmnd";
				return;
			case 45:
				this.string_0 = "sphere";
				return;
			case 46:
				this.string_0 = "trellis";
				return;
			case 47:
				this.string_0 = "upDiag";
				return;
			case 48:
				this.string_0 = "vert";
				return;
			case 49:
				this.string_0 = "wave";
				return;
			case 50:
				this.string_0 = "wdDnDiag";
				return;
			case 51:
				this.string_0 = "wdUpDiag";
				return;
			case 52:
				this.string_0 = "weave";
				return;
			case 53:
				this.string_0 = "zigZag";
				return;
		}
	}
}
