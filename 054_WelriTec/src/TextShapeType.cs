/// <summary>
/// Holds a text shape name in the inherited string_0, starting as "textNoShape". SetShapeName
/// accepts only the 41 listed names and leaves the value unchanged for anything else, including
/// null. GetShapeCode numbers the names 0 to 40 in their listed alphabetical order, and
/// ApplyShapeCode is its exact inverse, so "textCurveUp" gives 15 and 15 gives back "textCurveUp".
/// Both directions fall back to "textNoShape": an unmatched stored string returns 29, and a code of
/// 41 or more sets "textNoShape". Adding a shape means editing all three switches together and
/// keeping their numbering aligned.
/// </summary>
internal class TextShapeType : EnumAttributeBase
{
	internal TextShapeType()
	{
		string_0 = "textNoShape";
	}

	internal void SetShapeName(string value)
	{
		switch (value)
		{
		case "textArchDown":
		case "textArchDownPour":
		case "textArchUp":
		case "textArchUpPour":
		case "textButton":
		case "textButtonPour":
		case "textCanDown":
		case "textCanUp":
		case "textCascadeDown":
		case "textCascadeUp":
		case "textChevron":
		case "textChevronInverted":
		case "textCircle":
		case "textCirclePour":
		case "textCurveDown":
		case "textCurveUp":
		case "textDeflate":
		case "textDeflateBottom":
		case "textDeflateInflate":
		case "textDeflateInflateDeflate":
		case "textDeflateTop":
		case "textDoubleWave1":
		case "textFadeDown":
		case "textFadeLeft":
		case "textFadeRight":
		case "textFadeUp":
		case "textInflate":
		case "textInflateBottom":
		case "textInflateTop":
		case "textNoShape":
		case "textPlain":
		case "textRingInside":
		case "textRingOutside":
		case "textSlantDown":
		case "textSlantUp":
		case "textStop":
		case "textTriangle":
		case "textTriangleInverted":
		case "textWave1":
		case "textWave2":
		case "textWave4":
			string_0 = value;
			break;
		default:
			return;
		}
	}

	internal override byte GetShapeCode()
	{
		string text = string_0;
		switch (text)
		{
		case "textArchDown":
			return 0;
		case "textArchDownPour":
			return 1;
		case "textArchUp":
			return 2;
		case "textArchUpPour":
			return 3;
		case "textButton":
			return 4;
		case "textButtonPour":
			return 5;
		case "textCanDown":
			return 6;
		case "textCanUp":
			return 7;
		case "textCascadeDown":
			return 8;
		case "textCascadeUp":
			return 9;
		case "textChevron":
			return 10;
		case "textChevronInverted":
			return 11;
		case "textCircle":
			return 12;
		case "textCirclePour":
			return 13;
		case "textCurveDown":
			return 14;
		case "textCurveUp":
			return 15;
		case "textDeflate":
			return 16;
		case "textDeflateBottom":
			return 17;
		case "textDeflateInflate":
			return 18;
		case "textDeflateInflateDeflate":
			return 19;
		case "textDeflateTop":
			return 20;
		case "textDoubleWave1":
			return 21;
		case "textFadeDown":
			return 22;
		case "textFadeLeft":
			return 23;
		case "textFadeRight":
			return 24;
		case "textFadeUp":
			return 25;
		case "textInflate":
			return 26;
		case "textInflateBottom":
			return 27;
		case "textInflateTop":
			return 28;
		case "textNoShape":
			return 29;
		case "textPlain":
			return 30;
		case "textRingInside":
			return 31;
		case "textRingOutside":
			return 32;
		case "textSlantDown":
			return 33;
		case "textSlantUp":
			return 34;
		case "textStop":
			return 35;
		case "textTriangle":
			return 36;
		case "textTriangleInverted":
			return 37;
		case "textWave1":
			return 38;
		case "textWave2":
			return 39;
		case "textWave4":
			return 40;
		default:
			return 29;
		}
	}

	internal override void ApplyShapeCode(byte code)
	{
		switch (code)
		{
		default:
			string_0 = "textNoShape";
			break;
		case 0:
			string_0 = "textArchDown";
			break;
		case 1:
			string_0 = "textArchDownPour";
			break;
		case 2:
			string_0 = "textArchUp";
			break;
		case 3:
			string_0 = "textArchUpPour";
			break;
		case 4:
			string_0 = "textButton";
			break;
		case 5:
			string_0 = "textButtonPour";
			break;
		case 6:
			string_0 = "textCanDown";
			break;
		case 7:
			string_0 = "textCanUp";
			break;
		case 8:
			string_0 = "textCascadeDown";
			break;
		case 9:
			string_0 = "textCascadeUp";
			break;
		case 10:
			string_0 = "textChevron";
			break;
		case 11:
			string_0 = "textChevronInverted";
			break;
		case 12:
			string_0 = "textCircle";
			break;
		case 13:
			string_0 = "textCirclePour";
			break;
		case 14:
			string_0 = "textCurveDown";
			break;
		case 15:
			string_0 = "textCurveUp";
			break;
		case 16:
			string_0 = "textDeflate";
			break;
		case 17:
			string_0 = "textDeflateBottom";
			break;
		case 18:
			string_0 = "textDeflateInflate";
			break;
		case 19:
			string_0 = "textDeflateInflateDeflate";
			break;
		case 20:
			string_0 = "textDeflateTop";
			break;
		case 21:
			string_0 = "textDoubleWave1";
			break;
		case 22:
			string_0 = "textFadeDown";
			break;
		case 23:
			string_0 = "textFadeLeft";
			break;
		case 24:
			string_0 = "textFadeRight";
			break;
		case 25:
			string_0 = "textFadeUp";
			break;
		case 26:
			string_0 = "textInflate";
			break;
		case 27:
			string_0 = "textInflateBottom";
			break;
		case 28:
			string_0 = "textInflateTop";
			break;
		case 29:
			string_0 = "textNoShape";
			break;
		case 30:
			string_0 = "textPlain";
			break;
		case 31:
			string_0 = "textRingInside";
			break;
		case 32:
			string_0 = "textRingOutside";
			break;
		case 33:
			string_0 = "textSlantDown";
			break;
		case 34:
			string_0 = "textSlantUp";
			break;
		case 35:
			string_0 = "textStop";
			break;
		case 36:
			string_0 = "textTriangle";
			break;
		case 37:
			string_0 = "textTriangleInverted";
			break;
		case 38:
			string_0 = "textWave1";
			break;
		case 39:
			string_0 = "textWave2";
			break;
		case 40:
			string_0 = "textWave4";
			break;
		}
	}
}
