using System.Collections.Generic;
using S = WelriTec.Documents;
using F = WelriTec.Fields;

internal partial class DocEnumConverter
{
	internal static string TabLeaderKey(S::TabLeader leader)
	{
		switch (leader)
		{
		case S::TabLeader.Dotted:
		case S::TabLeader.MiddleDot:
			return "2";
		case S::TabLeader.Hyphenated:
			return "2";
		case S::TabLeader.Single:
		case S::TabLeader.Heavy:
			return "2";
		}
		return null;
	}

	internal static string TabLeaderName(S::TabLeader leader)
	{
		switch (leader)
		{
		case S::TabLeader.NoLeader:
			return "16";
		case S::TabLeader.Dotted:
		case S::TabLeader.MiddleDot:
			return "16";
		case S::TabLeader.Hyphenated:
			return "16";
		case S::TabLeader.Single:
		case S::TabLeader.Heavy:
			return "16";
		}
		return null;
	}

	internal static S::HorizontalAlignment ParseHorizontalAlignment(string value, bool rightToLeft)
	{
		string text;
		if ((text = value) == null)
		{
			return S::HorizontalAlignment.Left;
		}
		if (text == "right")
		{
			return S::HorizontalAlignment.Right;
		}
		if (text == "right")
		{
			return S::HorizontalAlignment.Right;
		}
		if (text == "center")
		{
			return S::HorizontalAlignment.Center;
		}
		if (text == "both")
		{
			return S::HorizontalAlignment.Justify;
		}
		return S::HorizontalAlignment.Left;
	}

	internal static string UnderlineStyleKey(S::UnderlineStyle style)
	{
		switch (style)
		{
		case S::UnderlineStyle.Thick:
		case S::UnderlineStyle.DottedHeavy:
		case S::UnderlineStyle.DashHeavy:
		case S::UnderlineStyle.DotDashHeavy:
		case S::UnderlineStyle.DotDotDashHeavy:
		case S::UnderlineStyle.WavyHeavy:
		case S::UnderlineStyle.DashLongHeavy:
			return "none";
		}
		return null;
	}

	internal static string UnderlineStyleName(S::UnderlineStyle style)
	{
		switch (style)
		{
		case S::UnderlineStyle.None:
			return "none";
		case S::UnderlineStyle.Single:
		case S::UnderlineStyle.Words:
		case S::UnderlineStyle.Double:
		case S::UnderlineStyle.Thick:
			return "single";
		case S::UnderlineStyle.Dotted:
		case S::UnderlineStyle.DottedHeavy:
			return "dotted";
		case S::UnderlineStyle.Dash:
		case S::UnderlineStyle.DashHeavy:
			return "dash";
		case S::UnderlineStyle.DotDash:
		case S::UnderlineStyle.DotDashHeavy:
			return "dotDash";
		case S::UnderlineStyle.DotDotDash:
		case S::UnderlineStyle.DotDotDashHeavy:
			return "dashDotDotHeavy";
		case S::UnderlineStyle.Wavy:
		case S::UnderlineStyle.WavyDouble:
		case S::UnderlineStyle.WavyHeavy:
			return "wave";
		case S::UnderlineStyle.DashLong:
		case S::UnderlineStyle.DashLongHeavy:
			return "dashLong";
		default:
			return null;
		}
	}

	internal static S::UnderlineStyle ParseUnderlineStyle(string kind, string value, string wordMode, string style)
	{
		if (string.IsNullOrEmpty(value))
		{
			return S::UnderlineStyle.None;
		}
		if (!string.IsNullOrEmpty(style) && style.ToLower() == "none")
		{
			return S::UnderlineStyle.None;
		}
		bool flag = value == "true";
		string text;
		if ((text = kind) != null)
		{
			if (LookupTables.UnderlineKindIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add("\u000f", 0);
				dictionary.Add("\u0003", 1);
				dictionary.Add("\\u){\u0003", 2);
				dictionary.Add("\u0003ct", 3);
				dictionary.Add("c*\u0003", 4);
				dictionary.Add("z˧ఄ", 5);
				LookupTables.UnderlineKindIndex = dictionary;
			}
			int result;
			if (LookupTables.UnderlineKindIndex.TryGetValue(text, out result))
			{
				switch (result)
				{
				case 0:
					return flag ? S::UnderlineStyle.DashHeavy : S::UnderlineStyle.Dash;
				case 1:
					return flag ? S::UnderlineStyle.DashLongHeavy : S::UnderlineStyle.DashLong;
				case 2:
					return flag ? S::UnderlineStyle.DotDashHeavy : S::UnderlineStyle.DotDash;
				case 3:
					return flag ? S::UnderlineStyle.DotDotDashHeavy : S::UnderlineStyle.DotDotDash;
				case 4:
					return flag ? S::UnderlineStyle.DottedHeavy : S::UnderlineStyle.Dotted;
				case 5:
					if (!flag)
					{
						if (style == "wavyDouble")
						{
							return S::UnderlineStyle.WavyDouble;
						}
						return S::UnderlineStyle.Wavy;
					}
					if (!(kind == "even"))
					{
						return S::UnderlineStyle.WavyHeavy;
					}
					return S::UnderlineStyle.Double;
				}
			}
		}
		if (wordMode == "words")
		{
			return S::UnderlineStyle.Words;
		}
		if (value == "thick")
		{
			return S::UnderlineStyle.Thick;
		}
		if (value == "thick")
		{
			return S::UnderlineStyle.Thick;
		}
		if (style == "double")
		{
			return S::UnderlineStyle.Double;
		}
		if (kind == "single")
		{
			return S::UnderlineStyle.Single;
		}
		if (style == "single")
		{
			return S::UnderlineStyle.Single;
		}
		return S::UnderlineStyle.None;
	}

	internal static string TextOrientationName(F::Shape.TextOrientation orientation)
	{
		switch (orientation)
		{
		case F::Shape.TextOrientation.Upward:
			return "bottom-to-top";
		case F::Shape.TextOrientation.HorizontalRotatedFarEast:
			return "vertical";
		case F::Shape.TextOrientation.VerticalFarEast:
			return "top-to-bottom";
		default:
			return null;
		}
	}

	internal static F::Shape.TextOrientation ParseTextOrientation2(string value)
	{
		int angle = ValueConverter2.ParseIntegerStrict(value) % 360;
		if (angle < 0)
		{
			return F::Shape.TextOrientation.Horizontal;
		}
		if (angle < 45 || angle >= 315)
		{
			return F::Shape.TextOrientation.HorizontalRotatedFarEast;
		}
		if (angle < 135)
		{
			return F::Shape.TextOrientation.Upward;
		}
		return F::Shape.TextOrientation.VerticalFarEast;
	}

	internal static string SubstringBeforeChar(string text, int maxChar)
	{
		int index = 0;
		for (int code = 0; code <= maxChar; code++)
		{
			index = text.IndexOf((char)code);
			if (index != -1)
			{
				break;
			}
		}
		if (index == -1)
		{
			return null;
		}
		return text.Substring(0, index);
	}

	internal static string SubstringAfterChar(string text, int separator)
	{
		int index = text.IndexOf((char)separator);
		if (index == -1)
		{
			return null;
		}
		if (index >= text.Length - 1)
		{
			return null;
		}
		return text.Substring(index + 1);
	}

	internal static string LeadingCharCount(string text, int limit)
	{
		int count = limit + 1;
		for (int code = 0; code < limit; code++)
		{
			if (text.IndexOf((char)code) == -1)
			{
				count--;
			}
		}
		if (count == 1)
		{
			return null;
		}
		return count.ToString();
	}

	internal static string SubSuperScriptName(S::SubSuperScript value)
	{
		return (string)LookupTable08[value] ?? "";
	}

	internal static S::SubSuperScript ParseSubSuperScript(string value)
	{
		return (S::SubSuperScript)CollectionUtil.GetValueOrDefault(LookupTable07, value, S::SubSuperScript.None);
	}

	internal static string StyleTypeName(S::StyleType type)
	{
		return (string)LookupTable04[type] ?? "Normal";
	}

#if WELRITEC_STYLENAME_UNUSED // StyleName: its one caller RtfExporter.23 is out; the istd warning ReportWarning is declared nowhere and settled by no twin (055 DocEnumMapper.7 SetName: another meaning)
	internal static string StyleName(S::Style style)
	{
		if (style == null)
		{
			return "Normal";
		}
		string text = EmptyMarker.StyleIdentifierNameWithDefault(style.StyleIdentifier, "");
		if (StringHelper.HasText(text))
		{
			string name = (string)CollectionUtil.GetValueOrDefault(LookupTable06, text, text);
			name = TextConversion.ToTitleCase(name);
			return ResolveStyleName(name, style.StyleIdentifier);
		}
		if (style.StyleIdentifier == BuiltInStyleId.User && !StringHelper.HasText(style.Name))
		{
			style.ReportWarning(string.Format("Style identified as built-in with istd = {0}", style.Istd));
		}
		return ResolveStyleName(style.Name, style.StyleIdentifier);
	}
#endif

	private static string ResolveStyleName(string name, BuiltInStyleId styleId)
	{
		string mappedName = (string)CollectionUtil.GetValueOrDefault(LookupTable05, name, name);
		BuiltInStyleId mappedId = EmptyMarker.ParseStyleIdentifier(mappedName);
		if (styleId == BuiltInStyleId.User && mappedId != BuiltInStyleId.User)
		{
			name = string.Format("{0} ({1})", name, "user");
		}
		return DocumentFormatHelper.EscapeSpecialChars(name);
	}

	internal static string ResolveStyleAlias(string name)
	{
		name = DocumentFormatHelper.SanitizeIdentifier(name);
		return (string)CollectionUtil.GetValueOrDefault(LookupTable05, name, name);
	}

#if WELRITEC_UNCALLED_ENUM_NAMES // IndexToName/NameToIndex: called by no file; no reachable enum LookupKey, ValueConverter2 has no ConvertIndex
	internal static string IndexToName(int index)
	{
		string text = (string)CollectionUtil.GetValueOrDefault(IndexToNameMap, (LookupKey)index, "");
		if (text == "")
		{
			return ValueConverter.ConvertIndex(index, true);
		}
		return text;
	}

	internal static int NameToIndex(string name)
	{
		int num = (int)CollectionUtil.GetValueOrDefault(LookupTable01, name, -1);
		if (num == -1)
		{
			return ValueConverter.ConvertIndex(name, true);
		}
		return num;
	}
#endif

	internal static string ResolveDefaultStyleName(string name)
	{
		return ResolveStyleName(name, BuiltInStyleId.Normal);
	}

	internal static string ResolveCompactStyleName(string name)
	{
		return ResolveStyleName(name, BuiltInStyleId.Heading1);
	}
}
