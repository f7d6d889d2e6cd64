/*
 * Maps a shadow preset name in the inherited string_0 field to a byte code and back, where code n
 * stands for "shdw" followed by n + 1. So "shdw1" is 0 and "shdw20" is 19. Unknown names and codes
 * above 19 both resolve to "shdw1". This class has no setter, so after construction string_0
 * changes here only through FromCode.
 */
using WelriTec.Fields;

internal class ShadowPreset : EnumAttributeBase
{
    internal ShadowPreset()
	{
		this.string_0 = "shdw1";
	}

	internal override byte ToCode()
	{
		// Matching is exact and case-sensitive, so "SHDW3" or "shdw21" fall to default and report
		// 0, the code of "shdw1".
		switch (this.string_0)
		{
			case "shdw1":
				return 0;
			case "shdw2":
				return 1;
			case "shdw3":
				return 2;
			case "shdw4":
				return 3;
			case "shdw5":
				return 4;
			case "shdw6":
				return 5;
			case "shdw7":
				return 6;
			case "shdw8":
				return 7;
			case "shdw9":
				return 8;
			case "shdw10":
				return 9;
			case "shdw11":
				return 10;
			case "shdw12":
				return 11;
			case "shdw13":
				return 12;
			case "shdw14":
				return 13;
			case "shdw15":
				return 14;
			case "shdw16":
				return 15;
			case "shdw17":
				return 16;
			case "shdw18":
				return 17;
			case "shdw19":
				return 18;
			case "shdw20":
				return 19;
			default:
				return 0;
		}
	}

	/// <summary>
	/// Code 0 has no case of its own. Default handles it together with codes 20–255, giving
	/// "shdw1", which matches ToCode's 0, so every name from "shdw1" to "shdw20" round-trips
	/// unchanged.
	/// </summary>
	internal override void FromCode(byte code)
	{
		switch (code)
		{
			default:
				this.string_0 = "shdw1";
				return;
			case 1:
				this.string_0 = "shdw2";
				return;
			case 2:
				this.string_0 = "shdw3";
				return;
			case 3:
				this.string_0 = "shdw4";
				return;
			case 4:
				this.string_0 = "shdw5";
				return;
			case 5:
				this.string_0 = "shdw6";
				return;
			case 6:
				this.string_0 = "shdw7";
				return;
			case 7:
				this.string_0 = "shdw8";
				return;
			case 8:
				this.string_0 = "shdw9";
				return;
			case 9:
				this.string_0 = "shdw10";
				return;
			case 10:
				this.string_0 = "shdw11";
				return;
			case 11:
				this.string_0 = "shdw12";
				return;
			case 12:
				this.string_0 = "shdw13";
				return;
			case 13:
				this.string_0 = "shdw14";
				return;
			case 14:
				this.string_0 = "shdw15";
				return;
			case 15:
				this.string_0 = "shdw16";
				return;
			case 16:
				this.string_0 = "shdw17";
				return;
			case 17:
				this.string_0 = "shdw18";
				return;
			case 18:
				this.string_0 = "shdw19";
				return;
			case 19:
				this.string_0 = "shdw20";
				return;
		}
	}
}
