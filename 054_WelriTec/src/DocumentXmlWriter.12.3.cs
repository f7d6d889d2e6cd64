/*
 * Writes a document's style attributes, lock settings and content-control properties as XML
 * through the shared xmlWriter field. Each method opens an element, adds attributes based on its
 * input and closes the element, so it writes inside whatever element the caller has open.
 * WriteSdtProperties picks a branch from the control's type and passes ControlProperties, cast to
 * the matching class, to a writer for that type, such as WriteCheckBoxProperties. Every element
 * and attribute name comes from a ClipboardData.b call at the point where it is used.
 */
using Spire.CompoundFile.Doc;
using WelriTec.Documents;
using System;

internal partial class DocumentXmlWriter : IDisposable
{
    /// <summary>
    /// Always writes exactly one element, which has up to three namespaced attributes. If all three
    /// values are null or empty, the element is still written, with no attributes.
    /// </summary>
    private void WriteStyleAttributes(StyleAttributes info)
    {
        xmlWriter.WriteStartElement(ClipboardData.b("(gmwlnj2!lojg#", 8), ClipboardData.b("&&gmwlnj2!lojg( ", 8));
        if (!string.IsNullOrEmpty(info.GetFirstValue()))
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("&zcx./", 8), ClipboardData.b("&zcx./", 8), ClipboardData.b("&}ms(", 8), info.GetFirstValue());
        }
        // This is the same null-or-empty test as the checks on either side. A second value of ""
        // is skipped in the same way as null.
        if (info.GetSecondValue() != null && info.GetSecondValue() != string.Empty)
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("%|*{|zml(", 8), ClipboardData.b("% |*{|zml(", 8), ClipboardData.b("$|*osgx)", 8), info.GetSecondValue());
        }
        if (!string.IsNullOrEmpty(info.GetThirdValue()))
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("${|zml(", 8), ClipboardData.b("${|zml(", 8), ClipboardData.b("$osgx(", 8), info.GetThirdValue());
        }
        xmlWriter.WriteEndElement();

    }

    /// <summary>
    /// Always writes the element. Only the three listed lock types add an attribute, so any other
    /// LockSettingsType value writes an empty element.
    /// </summary>
    private void WriteLockSettings(LockSettingsType lockSetType)
    {
        xmlWriter.WriteStartElement(ClipboardData.b("#{zg(", 15), ClipboardData.b("#{zg+*", 15));
        switch (lockSetType)
        {
            case LockSettingsType.SDTLocked:
                xmlWriter.WriteAttributeString(ClipboardData.b( "#zcxp(", 15), ClipboardData.b( "#{zg+*#zcxp(", 15), ClipboardData.b("\"aictkxpzuj*iw)", 15), ClipboardData.b( "#{zg+*#zcxp(", 15));
                break;
            case LockSettingsType.ContentLocked:
                xmlWriter.WriteAttributeString(ClipboardData.b("#zcxp(", 15), ClipboardData.b("#{zg+*#zcxp(", 15), ClipboardData.b("\"aictk}zcxp(", 15), ClipboardData.b("#{zg+*#zcxp(", 15));
                break;
            case LockSettingsType.SDTContentLocked:
                xmlWriter.WriteAttributeString(ClipboardData.b("#zcxp(", 15), ClipboardData.b("#{zg+*#zcxp(", 15), ClipboardData.b("&\"aictkxpzuj.*#zcx$zuj(", 15), ClipboardData.b("&#{zg+*#zcxp-$zuj)", 15));
                break;
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing for Group or for any type that is not listed. For the control types that
    /// carry data, `as` gives null when ControlProperties is of a different class, and the helper
    /// then receives that null.
    /// </summary>
    private void WriteSdtProperties(SDTProperties type)
    {
        switch (type.SDTType)
        {
            case SdtType.Text:
                xmlWriter.WriteStartElement(ClipboardData.b("", 8), ClipboardData.b("", 8));
                xmlWriter.WriteEndElement();
                break;
            case SdtType.RichText:
                xmlWriter.WriteStartElement(ClipboardData.b("", 8), ClipboardData.b("", 8));
                xmlWriter.WriteEndElement();
                break;
            case SdtType.Picture:
                xmlWriter.WriteStartElement(ClipboardData.b("", 8), ClipboardData.b("", 8));
                xmlWriter.WriteEndElement();
                break;
            case SdtType.ComboBox:
                // Opens the wrapper element before calling WriteComboBox, so the list items are
                // written as its children. The wrapper is closed after the helper returns.
                xmlWriter.WriteStartElement(ClipboardData.b("(aictkxpzuj-).jmvbguj/#~zj{}(", 8), ClipboardData.b("(aictkxpzuj-).jmvbguj/#~zj{}(", 8));
                WriteComboBox(type.ControlProperties as SdtComboBox);
                xmlWriter.WriteEndElement();
                break;
            case SdtType.Equation:
                xmlWriter.WriteStartElement(ClipboardData.b("$jmvbg#}{jtj}~j(", 8), ClipboardData.b("$jmvbg#}{jtj}~j(", 8));
                xmlWriter.WriteEndElement();
                break;
            case SdtType.DropDownList:
                xmlWriter.WriteStartElement(ClipboardData.b("(xjjk;>@ajkz~.#~zj{}(", 8), ClipboardData.b("(xjjk;>@ajkz~.#~zj{}(", 8));
                WriteDropDownList(type.ControlProperties as SdtDropDownList);
                xmlWriter.WriteEndElement();
                break;
            case SdtType.DocPartObj:
                xmlWriter.WriteStartElement(ClipboardData.b("%obiczut/obiczut/#~zj{}(", 8), ClipboardData.b("%obiczut/obiczut/#~zj{}(", 8));
                WriteDocPart(type.ControlProperties as SdtDocPart);
                xmlWriter.WriteEndElement();
                break;
            case SdtType.CheckBox:
                xmlWriter.WriteStartElement(ClipboardData.b("%hpt~.zgx,,,,.#~zj{}(", 8), ClipboardData.b("%hpt~.zgx,,,,.#~zj{}(", 8));
                WriteCheckBoxProperties(type.ControlProperties as SdtCheckBox);
                xmlWriter.WriteEndElement();
                break;
            // Date pickers get no wrapper element here. WriteDate writes every element the date
            // control needs.
            case SdtType.DatePicker:
                WriteDate(type.ControlProperties as SdtDate);
                break;
            // Building-block galleries use the same WriteDocPart writer as DocPartObj, but inside
            // a different wrapper element.
            case SdtType.BuildingBlockGallery:
                xmlWriter.WriteStartElement(ClipboardData.b("'domlx}->,{}t=*oBc&cFjA~z-.#~zj{}(", 8), ClipboardData.b("'domlx}->,{}t=*oBc&cFjA~z-.#~zj{}(", 8));
                WriteDocPart(type.ControlProperties as SdtDocPart);
                xmlWriter.WriteEndElement();
                break;
            case SdtType.Group:
                break;
        }
    }

    /// <summary>
    /// A null checkbox writes nothing, for example when ControlProperties is not an SdtCheckBox.
    /// The caller's wrapper element is then left empty.
    /// </summary>
    private void WriteCheckBoxProperties(SdtCheckBox checkbox)
    {
        if (checkbox != null)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("&uizm{izlg(", 10), ClipboardData.b("&uizm{izlg(", 10));
            // Both branches write the same attribute name. The Checked flag decides only which
            // value is written.
            if (checkbox.Checked)
            {
                xmlWriter.WriteAttributeString(ClipboardData.b("", 10), ClipboardData.b("", 10), ClipboardData.b("", 10));
            }
            else
            {
                xmlWriter.WriteAttributeString(ClipboardData.b("", 10), ClipboardData.b("", 10), ClipboardData.b("", 10));
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(ClipboardData.b("%svirx{izlg(", 10), ClipboardData.b("%svirx{izlg(", 10));
            checkbox.CheckedState.GetCharacterCode();
            // The character code is formatted into text with the string from ClipboardData.b as
            // its format string. The result is written as the attribute value on the checked-state
            // element.
            xmlWriter.WriteAttributeString(ClipboardData.b("%}ms*|i}k%|izm(", 10), ClipboardData.b("%}ms*|i}k%|izm(", 10), string.Format(ClipboardData.b("&{}*}", 10), checkbox.CheckedState.GetCharacterCode()));
            // The checked state writes its font attribute only when the font name is neither null
            // nor empty.
            if (!string.IsNullOrEmpty(checkbox.CheckedState.GetFontName()))
            {
                xmlWriter.WriteAttributeString(ClipboardData.b("&zm{*i}k$mi)", 10), ClipboardData.b("&zm{*i}k$mi)", 10), checkbox.CheckedState.GetFontName());
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(ClipboardData.b(")qqht|izm-svirx{izlg(", 10), ClipboardData.b(")qqht|izm-svirx{izlg(", 10));
            checkbox.UncheckedState.GetCharacterCode();
            xmlWriter.WriteAttributeString(ClipboardData.b("(qqht|izm*|izm(", 10), ClipboardData.b("(qqht|izm*|izm(", 10), string.Format(ClipboardData.b("&{}*}", 10), checkbox.UncheckedState.GetCharacterCode()));
            // Unlike the checked state, this test rejects only null. An empty font name still
            // writes the font attribute, with an empty value.
            if (checkbox.UncheckedState.GetFontName() != null)
            {
                xmlWriter.WriteAttributeString(ClipboardData.b("%{}mi$mi(", 10), ClipboardData.b("%{}mi$mi(", 10), checkbox.UncheckedState.GetFontName());
            }
            xmlWriter.WriteEndElement();
        }
    }
}
