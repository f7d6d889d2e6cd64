internal partial class StringHelper
{
	private StringHelper()
	{
	}

	internal static bool IsQuoted(string value)
	{
		if (value.StartsWith("\""))
		{
			return value.EndsWith("\"");
		}
		return false;
	}

	internal static string Unquote(string value)
	{
		return Unquote(value, trimAll: true);
	}

	internal static string Unquote(string value, bool trimAll)
	{
		if (trimAll)
		{
			return value.Trim('"');
		}
		if (value.StartsWith("\""))
		{
			value = value.Substring(1);
		}
		if (value.EndsWith("\""))
		{
			value = value.Substring(0, value.Length - 1);
		}
		return value;
	}

	internal static string Quote(string value)
	{
		return $"\"{value}\"";
	}

	internal static string UnescapeQuoted(string value)
	{
		value = Unquote(value);
		value = value.Replace("\"", "\"");
		return value;
	}

	internal static string EscapeAndQuote(string value)
	{
		value = value.Replace("\"", "\"");
		value = Quote(value);
		return value;
	}

#if STRINGHELPER_BREAKS_UNUSED // named by nothing; tt (the class of the break characters) is declared in no file
	internal static string ReplaceBreaksWithNewLine(string value)
	{
		System.Text.StringBuilder obj = new System.Text.StringBuilder(value);
		obj.Replace(tt.ᜯ, tt.ᜭ);
		obj.Replace(tt.ᜮ, tt.ᜭ);
		return obj.ToString();
	}

	internal static string ReplaceBreaksWithLineBreak(string value)
	{
		System.Text.StringBuilder obj = new System.Text.StringBuilder(value);
		obj.Replace(tt.ᜯ, tt.ᜮ);
		obj.Replace(tt.ᜭ, tt.ᜮ);
		return obj.ToString();
	}
#endif

	internal static string ToUpperFirst(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("ToUpperFirst");
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(value);
		for (int i = 0; i < stringBuilder.Length; i++)
		{
			if (!char.IsWhiteSpace(stringBuilder[i]))
			{
				stringBuilder[i] = char.ToUpper(stringBuilder[i]);
				break;
			}
		}
		return stringBuilder.ToString();
	}

	internal static string ToUpperPerWord(string value)
	{
		if (value == null)
		{
			throw new System.ArgumentNullException("ToUpperPerWord");
		}
		bool flag = false;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(value);
		for (int i = 0; i < stringBuilder.Length; i++)
		{
			if (char.IsWhiteSpace(stringBuilder[i]))
			{
				flag = false;
				continue;
			}
			if (flag)
			{
				stringBuilder[i] = char.ToLower(stringBuilder[i]);
				continue;
			}
			stringBuilder[i] = char.ToUpper(stringBuilder[i]);
			flag = true;
		}
		return stringBuilder.ToString();
	}

	internal static double GetTextureFactor(WelriTec.TextureStyle style)
	{
		if (style == WelriTec.TextureStyle.TextureNil)
		{
			return 0.0;
		}
		return style switch
		{
			WelriTec.TextureStyle.TextureNone => 0.0, 
			WelriTec.TextureStyle.TextureSolid => 1.0, 
			WelriTec.TextureStyle.Texture5Percent => 0.05, 
			WelriTec.TextureStyle.Texture10Percent => 0.10000000149011612, 
			WelriTec.TextureStyle.Texture20Percent => 0.2, 
			WelriTec.TextureStyle.Texture25Percent => 0.25, 
			WelriTec.TextureStyle.Texture30Percent => 0.3, 
			WelriTec.TextureStyle.Texture40Percent => 0.4, 
			WelriTec.TextureStyle.Texture50Percent => 0.5, 
			WelriTec.TextureStyle.Texture60Percent => 0.6, 
			WelriTec.TextureStyle.Texture70Percent => 0.7, 
			WelriTec.TextureStyle.Texture75Percent => 0.75, 
			WelriTec.TextureStyle.Texture80Percent => 0.8, 
			WelriTec.TextureStyle.Texture90Percent => 0.9, 
			WelriTec.TextureStyle.TextureDarkHorizontal => 0.5, 
			WelriTec.TextureStyle.TextureDarkVertical => 0.5, 
			WelriTec.TextureStyle.TextureDarkDiagonalDown => 0.5, 
			WelriTec.TextureStyle.TextureDarkDiagonalUp => 0.5, 
			WelriTec.TextureStyle.TextureDarkCross => 0.5, 
			WelriTec.TextureStyle.TextureDarkDiagonalCross => 0.7, 
			WelriTec.TextureStyle.TextureHorizontal => 0.25, 
			WelriTec.TextureStyle.TextureVertical => 0.25, 
			WelriTec.TextureStyle.TextureDiagonalDown => 0.25, 
			WelriTec.TextureStyle.TextureDiagonalUp => 0.25, 
			WelriTec.TextureStyle.TextureCross => 0.35, 
			WelriTec.TextureStyle.TextureDiagonalCross => 0.3, 
			WelriTec.TextureStyle.Texture2Pt5Percent => 0.025, 
			WelriTec.TextureStyle.Texture7Pt5Percent => 0.075, 
			WelriTec.TextureStyle.Texture12Pt5Percent => 0.125, 
			WelriTec.TextureStyle.Texture15Percent => 0.15, 
			WelriTec.TextureStyle.Texture17Pt5Percent => 0.175, 
			WelriTec.TextureStyle.Texture22Pt5Percent => 0.225, 
			WelriTec.TextureStyle.Texture27Pt5Percent => 0.275, 
			WelriTec.TextureStyle.Texture32Pt5Percent => 0.325, 
			WelriTec.TextureStyle.Texture35Percent => 0.35, 
			WelriTec.TextureStyle.Texture37Pt5Percent => 0.375, 
			WelriTec.TextureStyle.Texture42Pt5Percent => 0.425, 
			WelriTec.TextureStyle.Texture45Percent => 0.45, 
			WelriTec.TextureStyle.Texture47Pt5Percent => 0.475, 
			WelriTec.TextureStyle.Texture52Pt5Percent => 0.525, 
			WelriTec.TextureStyle.Texture55Percent => 0.55, 
			WelriTec.TextureStyle.Texture57Pt5Percent => 0.575, 
			WelriTec.TextureStyle.Texture62Pt5Percent => 0.625, 
			WelriTec.TextureStyle.Texture65Percent => 0.65, 
			WelriTec.TextureStyle.Texture67Pt5Percent => 0.675, 
			WelriTec.TextureStyle.Texture72Pt5Percent => 0.725, 
			WelriTec.TextureStyle.Texture77Pt5Percent => 0.775, 
			WelriTec.TextureStyle.Texture82Pt5Percent => 0.825, 
			WelriTec.TextureStyle.Texture85Percent => 0.85, 
			WelriTec.TextureStyle.Texture87Pt5Percent => 0.875, 
			WelriTec.TextureStyle.Texture92Pt5Percent => 0.925, 
			WelriTec.TextureStyle.Texture95Percent => 0.95, 
			WelriTec.TextureStyle.Texture97Pt5Percent => 0.975, 
			_ => throw new System.InvalidOperationException(), 
		};
	}

	internal static WelriTec.TextureStyle NormalizeTextureStyle(WelriTec.TextureStyle style)
	{
		switch (style)
		{
		case WelriTec.TextureStyle.TextureNone:
		case WelriTec.TextureStyle.TextureSolid:
		case WelriTec.TextureStyle.Texture5Percent:
		case WelriTec.TextureStyle.Texture10Percent:
		case WelriTec.TextureStyle.Texture20Percent:
		case WelriTec.TextureStyle.Texture25Percent:
		case WelriTec.TextureStyle.Texture30Percent:
		case WelriTec.TextureStyle.Texture40Percent:
		case WelriTec.TextureStyle.Texture50Percent:
		case WelriTec.TextureStyle.Texture60Percent:
		case WelriTec.TextureStyle.Texture70Percent:
		case WelriTec.TextureStyle.Texture75Percent:
		case WelriTec.TextureStyle.Texture80Percent:
		case WelriTec.TextureStyle.Texture90Percent:
		case WelriTec.TextureStyle.TextureDarkHorizontal:
		case WelriTec.TextureStyle.TextureDarkVertical:
		case WelriTec.TextureStyle.TextureDarkDiagonalDown:
		case WelriTec.TextureStyle.TextureDarkDiagonalUp:
		case WelriTec.TextureStyle.TextureDarkCross:
		case WelriTec.TextureStyle.TextureDarkDiagonalCross:
		case WelriTec.TextureStyle.TextureHorizontal:
		case WelriTec.TextureStyle.TextureVertical:
		case WelriTec.TextureStyle.TextureDiagonalDown:
		case WelriTec.TextureStyle.TextureDiagonalUp:
		case WelriTec.TextureStyle.TextureCross:
		case WelriTec.TextureStyle.TextureDiagonalCross:
		case WelriTec.TextureStyle.Texture2Pt5Percent:
		case WelriTec.TextureStyle.Texture7Pt5Percent:
		case WelriTec.TextureStyle.Texture12Pt5Percent:
		case WelriTec.TextureStyle.Texture15Percent:
		case WelriTec.TextureStyle.Texture17Pt5Percent:
		case WelriTec.TextureStyle.Texture22Pt5Percent:
		case WelriTec.TextureStyle.Texture27Pt5Percent:
		case WelriTec.TextureStyle.Texture32Pt5Percent:
		case WelriTec.TextureStyle.Texture35Percent:
		case WelriTec.TextureStyle.Texture37Pt5Percent:
		case WelriTec.TextureStyle.Texture42Pt5Percent:
		case WelriTec.TextureStyle.Texture45Percent:
		case WelriTec.TextureStyle.Texture47Pt5Percent:
		case WelriTec.TextureStyle.Texture52Pt5Percent:
		case WelriTec.TextureStyle.Texture55Percent:
		case WelriTec.TextureStyle.Texture57Pt5Percent:
		case WelriTec.TextureStyle.Texture62Pt5Percent:
		case WelriTec.TextureStyle.Texture65Percent:
		case WelriTec.TextureStyle.Texture67Pt5Percent:
		case WelriTec.TextureStyle.Texture72Pt5Percent:
		case WelriTec.TextureStyle.Texture77Pt5Percent:
		case WelriTec.TextureStyle.Texture82Pt5Percent:
		case WelriTec.TextureStyle.Texture85Percent:
		case WelriTec.TextureStyle.Texture87Pt5Percent:
		case WelriTec.TextureStyle.Texture92Pt5Percent:
		case WelriTec.TextureStyle.Texture95Percent:
		case WelriTec.TextureStyle.Texture97Pt5Percent:
		case WelriTec.TextureStyle.TextureNil:
			return style;
		default:
			return WelriTec.TextureStyle.TextureNone;
		}
	}

	internal static bool IsPatternTexture(WelriTec.TextureStyle style)
	{
		switch (style)
		{
		case WelriTec.TextureStyle.TextureDarkHorizontal:
		case WelriTec.TextureStyle.TextureDarkVertical:
		case WelriTec.TextureStyle.TextureDarkDiagonalDown:
		case WelriTec.TextureStyle.TextureDarkDiagonalUp:
		case WelriTec.TextureStyle.TextureDarkCross:
		case WelriTec.TextureStyle.TextureDarkDiagonalCross:
		case WelriTec.TextureStyle.TextureHorizontal:
		case WelriTec.TextureStyle.TextureVertical:
		case WelriTec.TextureStyle.TextureDiagonalDown:
		case WelriTec.TextureStyle.TextureDiagonalUp:
		case WelriTec.TextureStyle.TextureCross:
		case WelriTec.TextureStyle.TextureDiagonalCross:
			return true;
		default:
			return false;
		}
	}

	internal static WelriTec.TextureStyle GetTextureStyle(double factor)
	{
		int num = (int)(40.0 * factor);
		return num switch
		{
			0 => WelriTec.TextureStyle.TextureNone, 
			1 => WelriTec.TextureStyle.Texture2Pt5Percent, 
			2 => WelriTec.TextureStyle.Texture5Percent, 
			3 => WelriTec.TextureStyle.Texture7Pt5Percent, 
			4 => WelriTec.TextureStyle.Texture10Percent, 
			5 => WelriTec.TextureStyle.Texture12Pt5Percent, 
			6 => WelriTec.TextureStyle.Texture15Percent, 
			7 => WelriTec.TextureStyle.Texture17Pt5Percent, 
			8 => WelriTec.TextureStyle.Texture20Percent, 
			9 => WelriTec.TextureStyle.Texture22Pt5Percent, 
			10 => WelriTec.TextureStyle.Texture25Percent, 
			11 => WelriTec.TextureStyle.Texture27Pt5Percent, 
			12 => WelriTec.TextureStyle.Texture30Percent, 
			13 => WelriTec.TextureStyle.Texture32Pt5Percent, 
			14 => WelriTec.TextureStyle.Texture35Percent, 
			15 => WelriTec.TextureStyle.Texture37Pt5Percent, 
			16 => WelriTec.TextureStyle.Texture40Percent, 
			17 => WelriTec.TextureStyle.Texture42Pt5Percent, 
			18 => WelriTec.TextureStyle.Texture45Percent, 
			19 => WelriTec.TextureStyle.Texture47Pt5Percent, 
			20 => WelriTec.TextureStyle.Texture50Percent, 
			21 => WelriTec.TextureStyle.Texture52Pt5Percent, 
			22 => WelriTec.TextureStyle.Texture55Percent, 
			23 => WelriTec.TextureStyle.Texture57Pt5Percent, 
			24 => WelriTec.TextureStyle.Texture60Percent, 
			25 => WelriTec.TextureStyle.Texture62Pt5Percent, 
			26 => WelriTec.TextureStyle.Texture65Percent, 
			27 => WelriTec.TextureStyle.Texture67Pt5Percent, 
			28 => WelriTec.TextureStyle.Texture70Percent, 
			29 => WelriTec.TextureStyle.Texture72Pt5Percent, 
			30 => WelriTec.TextureStyle.Texture75Percent, 
			31 => WelriTec.TextureStyle.Texture77Pt5Percent, 
			32 => WelriTec.TextureStyle.Texture80Percent, 
			33 => WelriTec.TextureStyle.Texture82Pt5Percent, 
			34 => WelriTec.TextureStyle.Texture85Percent, 
			35 => WelriTec.TextureStyle.Texture87Pt5Percent, 
			36 => WelriTec.TextureStyle.Texture90Percent, 
			37 => WelriTec.TextureStyle.Texture92Pt5Percent, 
			38 => WelriTec.TextureStyle.Texture95Percent, 
			39 => WelriTec.TextureStyle.Texture97Pt5Percent, 
			_ => WelriTec.TextureStyle.TextureSolid, 
		};
	}
}
