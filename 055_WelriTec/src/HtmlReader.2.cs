/*
 * Converts HTML attribute text into document formatting: CSS font-size strings become point sizes,
 * alignment and sup/sub values become enums, and li elements get list styles applied to the
 * paragraph in fls. List handling runs through BulletedList, which either starts a new numbering
 * level through CreateNewStyle or reapplies the style on top of the stack from GetListStyleStack.
 * ConvertStyle builds that style and reads liststart from the element or its parent. The field flx
 * holds the current list level and is shared by these calls, and each CreateNewStyle call raises
 * it by one.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using WelriTec.Documents;

internal partial class HtmlReader : XmlDocVisitor, IDisposable
{
	/// <summary>
	/// Pushes a new ListStylesItem onto flo and returns it. The item is a clone of flo's current
	/// top, or else the top of ᜨ itself without calling Clone, or else a default item.
	/// </summary>
	private ListStylesItem CreateListStylesItem()
	{
		ListStylesItem listStylesItem;
		if (flo.Count > 0 && flo.Peek() != null)
		{
			listStylesItem = flo.Peek().Clone();
		}
		else if (ᜨ.Count > 0 && ᜨ.Peek() != null)
		{
			listStylesItem = ᜨ.Peek();
		}
		else
		{
			listStylesItem = new ListStylesItem();
		}
		flo.Push(listStylesItem);
		return listStylesItem;
	}

	/// <summary>
	/// Matches the local name case-insensitively, so any prefix is ignored, and returns the first
	/// match. Returns an empty string when nothing matches, which callers test with IsNullOrEmpty.
	/// </summary>
	private string getAttValueByName(XmlNode element, string attName)
	{
		attName = attName.ToLower();
		foreach (XmlAttribute attribute in element.Attributes)
		{
			if (attribute.LocalName.ToLower() == attName)
			{
				return attribute.Value;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Keywords return fixed numbers, and an empty string counts as medium (13.5). Relative units
	/// scale parentSize, which becomes 3 when negative; for example "150%" with parent 12 gives
	/// 12*150/100 = 18. Absolute units are converted to points through System.Drawing.Font.
	/// </summary>
	private double GetPxSize(string fontSize, float parentSize)
	{
		if (parentSize < 0f)
		{
			parentSize = 3f;
		}
		switch (fontSize)
		{
		case "xx-small":
			return 7.5;
		case "x-small":
			return 10.0;
		case "small":
			return 12.0;
		case "medium":
			return 13.5;
		case "large":
			return 18.0;
		case "x-large":
			return 24.0;
		case "xx-large":
			return 36.0;
		case "smaller":
			return 10.0;
		case "larger":
			return 12.0;
		case "":
			return 13.5;
		}
		if (fontSize.EndsWith("%"))
		{
			return parentSize * GetNumberPart(fontSize, "%") / 100f;
		}
		// Must come before the em test, because every rem value also ends with em.
		if (fontSize.EndsWith("rem"))
		{
			return parentSize * GetNumberPart(fontSize, "rem");
		}
		if (fontSize.EndsWith("ex"))
		{
			return parentSize / 2f * GetNumberPart(fontSize, "ex");
		}
		if (fontSize.EndsWith("em"))
		{
			return GetNumberPart(fontSize, "em");
		}
		if (fontSize.EndsWith("in"))
		{
			return new Font("", GetNumberPart(fontSize, "in"), GraphicsUnit.Inch).SizeInPoints;
		}
		if (fontSize.EndsWith("cm"))
		{
			return new Font("", GetNumberPart(fontSize, "cm") / 10f, GraphicsUnit.Millimeter).SizeInPoints;
		}
		if (fontSize.EndsWith("mm"))
		{
			return new Font("", GetNumberPart(fontSize, "mm"), GraphicsUnit.Millimeter).SizeInPoints;
		}
		if (fontSize.EndsWith("pt"))
		{
			return new Font("", GetNumberPart(fontSize, "pt") * 12f, GraphicsUnit.Point).SizeInPoints;
		}
		if (fontSize.EndsWith("px"))
		{
			return new Font("", GetNumberPart(fontSize, "px"), GraphicsUnit.Pixel).SizeInPoints;
		}
		// With no known suffix, the whole string must parse as an invariant-culture float and is
		// read as pixels; text such as "auto" makes float.Parse throw.
		float value = float.Parse(fontSize, CultureInfo.InvariantCulture);
		return new Font("", value, GraphicsUnit.Pixel).SizeInPoints;
	}

	/// <summary>
	/// Rounds to one decimal, so 13.333 becomes 13.3.
	/// </summary>
	private float GetPXSizeAsFloat(string fontSize, float parentSize)
	{
		return (float)Math.Round(GetPxSize(fontSize, parentSize), 1);
	}

	/// <summary>
	/// Trims and lowercases first, so " Center " matches; empty or unknown text returns
	/// defaultValue.
	/// </summary>
	private HorizontalAlignment GetAligment(string value, HorizontalAlignment defaultValue)
	{
		value = value.Trim().ToLower();
		if (value == "justify")
		{
			return HorizontalAlignment.Justify;
		}
		if (value == "center")
		{
			return HorizontalAlignment.Center;
		}
		if (value == "right")
		{
			return HorizontalAlignment.Right;
		}
		if (value == "left")
		{
			return HorizontalAlignment.Left;
		}
		return defaultValue;
	}

	/// <summary>
	/// Match is exact and case-sensitive, so "SUP" gives None.
	/// </summary>
	private SubSuperScript GetSubSupperScript(string align)
	{
		switch (align)
		{
		case "sup":
			return SubSuperScript.SuperScript;
		case "sub":
			return SubSuperScript.SubScript;
		default:
			return SubSuperScript.None;
		}
	}

	/// <summary>
	/// Parses the text before the first occurrence of the unit, so "1.5em" gives 1.5. Callers check
	/// EndsWith first, so the unit is always present.
	/// </summary>
	private float GetNumberPart(string v, string sizeUnit)
	{
		v = v.Substring(0, v.IndexOf(sizeUnit));
		return float.Parse(v, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Schema validation handler that turns every event, warnings included, into a
	/// NotSupportedException carrying the message.
	/// </summary>
	private void VS(object sender, ValidationEventArgs ea)
	{
		throw new NotSupportedException(ea.Message, ea.Exception);
	}

	/// <summary>
	/// The first li among its siblings always starts a new level. Later items with a class
	/// attribute replace the stack top with a newly converted style. The current style is then
	/// reapplied at level flx if its name exists in the document; otherwise a new level starts.
	/// </summary>
	private void BulletedList(ListPatternType pattern, XmlNode element)
	{
		if (ChkIsFirstItemInList(element))
		{
			CreateNewStyle(pattern, element);
			return;
		}
		if (!string.IsNullOrEmpty(getAttValueByName(element, "class")))
		{
			// Relies on an earlier item having pushed a style onto this stack.
			GetListStyleStack().Pop();
			ListStyle listStyle = ConvertStyle(pattern, element);
			GetListStyleStack().Push(listStyle);
		}
		if (GetCurrentListStyle() != null && !string.IsNullOrEmpty(GetCurrentListStyle().Name) && fls.Document.ListStyles.FindByName(GetCurrentListStyle().Name) != null)
		{
			fls.ListFormat.ApplyStyle(GetCurrentListStyle().Name);
			fls.ListFormat.ListLevelNumber = flx;
			return;
		}
		CreateNewStyle(pattern, element);
	}

	private void CreateNewStyle(ListPatternType pattern, XmlNode element)
	{
		// Goes one level deeper, restarts numbering, and pushes the style so later items in the
		// same list reuse it.
		flx++;
		ListStyle listStyle = ConvertStyle(pattern, element);
		fls.ListFormat.ApplyStyle(listStyle.Name);
		fls.ListFormat.ListLevelNumber = flx;
		fls.ListFormat.IsRestartNumbering = true;
		GetListStyleStack().Push(listStyle);
	}

	private ListStyle ConvertStyle(ListPatternType pattern, XmlNode element)
	{
		string @class = null;
		ListStyle listStyle = null;
		ListLevel listLevel = null;
		// fmg, when set, overrides all conversion.
		if (fmg != null)
		{
			return fmg;
		}
		ParagraphStyle paragraphStyle = ᜰ as ParagraphStyle;
		if (paragraphStyle != null && paragraphStyle.ListFormat != null && paragraphStyle.ListFormat.ListType != ListType.NoList)
		{
			ListType listType = paragraphStyle.ListFormat.ListType;
			// Bulleted styles pair with Bullet, and numbered styles pair with any other pattern.
			if ((listType == ListType.Bulleted && pattern == ListPatternType.Bullet) || (listType == ListType.Numbered && pattern != ListPatternType.Bullet))
			{
				return paragraphStyle.ListFormat.CurrentListStyle;
			}
		}
		if (pattern != ListPatternType.Bullet)
		{
			// Names stay distinct by appending the current style count, for example _Mylist_id3
			// when three styles exist.
			@class = "_Mylist_id" + fls.Document.ListStyles.Count;
			listStyle = fls.Document.AddListStyle(ListType.Numbered, @class);
		}
		else
		{
			@class = "_Mylist_id" + fls.Document.ListStyles.Count;
			listStyle = fls.Document.AddListStyle(ListType.Bulleted, @class);
		}
		listLevel = listStyle.Levels[flx];
		listLevel.PatternType = pattern;
		listLevel.TabSpaceAfter = 10f;
		listLevel.FollowCharacter = FollowCharacterType.Tab;
		// liststart on the element takes precedence over the parent's. A value that is not an
		// integer falls back to letter or roman parsing, using the parent's type attribute in both
		// cases.
		string text = getAttValueByName(element, "liststart");
		string text2 = getAttValueByName(element.ParentNode, "liststart");
		if (!string.IsNullOrEmpty(text))
		{
			try
			{
				listLevel.StartAt = Convert.ToInt32(text);
			}
			catch
			{
				listLevel.StartAt = GetStartNumFromString(text, getAttValueByName(element.ParentNode, "type"));
			}
		}
		else if (!string.IsNullOrEmpty(text2))
		{
			try
			{
				listLevel.StartAt = Convert.ToInt32(text2);
			}
			catch
			{
				listLevel.StartAt = GetStartNumFromString(text2, getAttValueByName(element.ParentNode, "type"));
			}
		}
		return listStyle;
	}

	private int GetStartNumFromString(string value, string vType)
	{
		if (vType == "i" || vType == "I")
		{
			return GetStartNumFromString(value);
		}
		byte first = (byte)value[0];
		if (first >= 'A' && first <= 'Z')
		{
			return first - 64;
		}
		if (first >= 'a' && first <= 'z')
		{
			return first - 96;
		}
		return 1;
	}

	private bool ChkIsFirstItemInList(XmlNode element)
	{
		// Any earlier sibling that is not an li, text nodes included, makes the result false.
		while (element.PreviousSibling != null)
		{
			if (element.PreviousSibling.Name != "li")
			{
				return false;
			}
			element = element.PreviousSibling;
		}
		return true;
	}

	private bool ChkIsLastItemInList(XmlNode element)
	{
		while (element.NextSibling != null)
		{
			if (element.NextSibling.Name != "li")
			{
				return false;
			}
			element = element.NextSibling;
		}
		return true;
	}

	private bool IsIncludeInlineElement(XmlNode element)
	{
		if (element.ParentNode == null)
		{
			return true;
		}
		// Returns false only when both the parent and the grandparent are P or DIV, compared
		// case-insensitively.
		if (element.ParentNode.Name.ToUpper() != "P" && element.ParentNode.Name.ToUpper() != "DIV")
		{
			return true;
		}
		if (element.ParentNode.ParentNode == null)
		{
			return true;
		}
		if (element.ParentNode.ParentNode.Name.ToUpper() == "P" || element.ParentNode.ParentNode.Name.ToUpper() == "DIV")
		{
			return false;
		}
		return true;
	}
}
