/*
 * Reads border attributes from XML into Border objects and works out toggle values for boolean
 * character properties against inherited formatting. Both border readers set IsRead while they
 * parse, parse widths and spacing with the invariant culture, and turn a border that ends up with
 * no style, zero width and black colour into a single 0.5 line. ParseBorderStyle records an
 * explicit none style, so that fallback leaves it alone.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Globalization;
using Spire.CompoundFile.Doc;

internal partial class ShapeXmlReader : IDisposable
{
    #region 私有函数
    /// <summary>
    /// Finds the inherited value from the character style named by CharStyleName first, then from
    /// BaseFormat. For example, value true against an inherited true stores 128, and against an
    /// inherited false stores 129. With nothing inherited, true stores 129 and false stores 128.
    /// </summary>
    private void ApplyCharacterFormat2(WelriTec.Formatting.FormatBase format, short option, bool value)
    {
        byte toggle = 0;
        // When the owner is a ListLevel, toggle stays 0 and the guard below writes nothing.
        if (!(format.OwnerBase is WelriTec.Documents.ListLevel))
        {
            //style
            WelriTec.Formatting.CharacterFormat charFormat = (format as WelriTec.Formatting.CharacterFormat);
            WelriTec.Documents.Style style = document.Styles.FindByName(charFormat.CharStyleName);
            WelriTec.Formatting.CharacterFormat baseFormat = (format.BaseFormat as WelriTec.Formatting.CharacterFormat);
            bool inherited = false;
            if ((style != null) && style.CharacterFormat.HasValue(option))
            {
                inherited = (bool)style.CharacterFormat.jx((int)option);
                toggle = (byte)((value == inherited) ? 128 : 129);
            }
            else if ((baseFormat != null) && baseFormat.HasValue(option))
            {
                inherited = (bool)baseFormat.jx((int)option);
                toggle = (byte)((value == inherited) ? 128 : 129);
            }
            else
            {
                toggle = (byte)(value ? 129 : 128);
            }
        }
        if ((toggle != 0))
        {
            format.fo(option, toggle);
        }
    }
    private void ReadCharacterFormat3(XmlReader reader, WelriTec.Formatting.CharacterFormat format)
    {
        // The format is flagged as changed before the empty-element check, so even an empty
        // element marks it.
        format.IsChangedFormat = true;
        WelriTec.Formatting.CharacterFormat oldFormat = new WelriTec.Formatting.CharacterFormat((WelriTec.Interface.IDocument)document);
        if (reader.IsEmptyElement)
            return;
        reader.Read();
        SkipWhitespace(reader);
        // The child content is parsed into the fresh oldFormat, not into format, so only the sprm
        // added below reaches format.
        ReadCharacterFormat2(reader, oldFormat);
        WordSprm sprm = new WordSprm(10883);
        sprm.WriteBool(true);
        format.Sprms.Add(sprm);
        // The new sprm was added last; Reverse then runs on the list returned by the sprm
        // collection.
        format.Sprms.__n5feceb66ffc86f38d952786c().Reverse();
    }
    private void ReadBorder(XmlReader reader, WelriTec.Formatting.Border border)
    {

        int key = 11;
        border.IsRead = true;
        // Each attribute is optional; a null result leaves that property as it was.
        string str = reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key));
        if ((str != null))
        {
            // The value is divided by 8, so "4" gives a 0.5 line width. Text float.Parse cannot
            // read throws, and IsRead then stays true.
            border.LineWidth = ((float)float.Parse(str, NumberStyles.Float, (System.IFormatProvider)CultureInfo.InvariantCulture) / 8);
            border.IsChanged = true;
        }
        str = reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key));
        if ((str != null))
        {
            border.BorderType = this.ParseBorderStyle(str, border);
            border.IsChanged = true;
        }
        str = reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key));
        if ((str != null))
        {
            // Space is assigned without setting IsChanged, unlike width, style and colour.
            border.Space = float.Parse(str, NumberStyles.Float, (System.IFormatProvider)CultureInfo.InvariantCulture);
        }
        string color = reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key));
        if ((color != null))
        {
            border.Color = this.ParseColor2(color);
            border.IsChanged = true;
        }
        str = reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key));
        if (str != null)
        {
            // Shadow is only ever set to true here; other values leave it unchanged.
            if (str == ClipboardData.b("", key) || str == ClipboardData.b("", key) || str == ClipboardData.b("", key))
            {
                border.Shadow = true;
            }
        }

        // HasNoneStyle is set by ParseBorderStyle when the style attribute parses to None, so an
        // explicit none is not replaced by this default. IsChanged is not set by the fallback.
        if ((border.BorderType == WelriTec.Documents.BorderStyle.None) && !border.HasNoneStyle
            && (border.LineWidth == 0) && (border.Color == Color.Black))
        {
            border.BorderType = WelriTec.Documents.BorderStyle.Single;
            border.LineWidth = 0.5f;
        }
        border.IsRead = false;
    }
    private void ReadBorderWithOwner(XmlReader reader, WelriTec.Formatting.Border border, WelriTec.Interface.IDocumentObject owner)
    {
        int key = 12;
        border.IsRead = true;
        string str = reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key));
        // Unlike ReadBorder, empty strings are treated the same as missing attributes in this
        // method, so an empty value never reaches float.Parse or ParseColor2.
        if ((!string.IsNullOrEmpty(str)))
        {
            border.LineWidth = (float.Parse(str, NumberStyles.Float, (System.IFormatProvider)CultureInfo.InvariantCulture) / 8);
            border.IsChanged = true;
        }
        str = reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key));
        if ((!string.IsNullOrEmpty(str)))
        {
            border.BorderType = this.ParseBorderStyle(str, border);
            border.IsChanged = true;
        }
        str = reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key));
        if ((!string.IsNullOrEmpty(str)))
        {
            border.Space = float.Parse(str, NumberStyles.Float, (System.IFormatProvider)CultureInfo.InvariantCulture);
        }
        str = reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key));
        if ((!string.IsNullOrEmpty(str)))
        {
            border.Color = this.ParseColor2(str);
            border.IsChanged = true;
        }
        str = reader.GetAttribute(ClipboardData.b("", key), ClipboardData.b("", key));
        if (!String.IsNullOrEmpty(str))
        {
            if (str == ClipboardData.b("", key) || str == ClipboardData.b("", key) || str == ClipboardData.b("", key))
            {
                border.Shadow = true;
            }
        }
        if ((border.BorderType == WelriTec.Documents.BorderStyle.None) && !border.HasNoneStyle
            && (border.LineWidth == 0) && (border.Color == System.Drawing.Color.Black))
        {
            border.BorderType = WelriTec.Documents.BorderStyle.Single;
            border.LineWidth = 0.5f;
        }
        border.IsRead = false;
    }

    private WelriTec.Documents.BorderStyle ParseBorderStyle(string value, WelriTec.Formatting.Border border)
    {
		// Delegates the text mapping to the one-argument overload; this overload only adds the
		// HasNoneStyle side effect on the border.
		WelriTec.Documents.BorderStyle borderStyle = ParseBorderStyle(value);
		if (borderStyle == WelriTec.Documents.BorderStyle.None)
		{
			border.HasNoneStyle = true;
		}
		return borderStyle;
    }
    #endregion
}
