/*
 * Reads conditional-formatting and page-setup elements from a worksheet XmlReader into workbook
 * model objects. Each method checks its arguments and that the reader sits on the expected
 * element, reads attributes with MoveToAttribute and XmlConvert, then walks child elements in
 * document order and skips unknown ones. ReadColorScale, ReadIconCriteria and ReadIconSet pass
 * each cfvo child to ReadConditionValue, which maps the type attribute through
 * ParseConditionValueType. ReadConditionValue does not advance the reader, while the element
 * readers finish by moving it beyond their element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parsing;

internal partial class WorksheetXmlReader
{
    #region cf
    /// <summary>
    /// Rebuilds value.Criteria from the colorScale children. Each cfvo appends a new
    /// ColorConditionValue, and each color fills the FormatColor of the entry at the running index,
    /// so colors pair with condition values by position. For cfvo, cfvo, color, color, the first
    /// color goes to entry 0 and the second to entry 1.
    /// </summary>
    private void ReadColorScale(XmlReader reader, IColorScale value, XlsWorkbook book)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FastStrings.cfvo);
        }
        if (value == null)
        {
            throw new ArgumentNullException(FastStrings.cfvo);
        }
        if (reader.LocalName != FastStrings.colorScale)
        {
            throw new XmlException();
        }

        // Clearing first means the list holds only what this element supplies, so an empty
        // colorScale leaves it empty.
        IList<IColorConditionValue> conditionValues = value.Criteria;
        conditionValues.Clear();

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            int index = 0;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }

                string nodeLocalName = reader.LocalName;
                if (nodeLocalName == FastStrings.cfvo)
                {
                    var colorValue = new ColorConditionValue();
                    this.ReadConditionValue(reader, book, colorValue);
                    conditionValues.Add(colorValue);
                }
                else if (nodeLocalName == FastStrings.color)
                {
                    // Needs at least index + 1 entries already read, so a color that comes before
                    // its cfvo has no entry to fill.
                    conditionValues[index].FormatColor = this.ReadColor(reader).ToDrawingColor(book);
                    index++;
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        // Moves past the end tag, or past the element itself when it is empty, so the caller
        // continues at the next node.
        reader.Read();
    }

    /// <summary>
    /// Fills an IconCriteria2 from a cfIcon element. The optional attributes go to their setters,
    /// the first two cfvo children become the first and second values, and a third cfvo throws
    /// XmlException. When several color children appear, the last one read wins.
    /// </summary>
    private void ReadIconCriteria(XmlReader reader, IconCriteria2 criteria, IWorkbook book)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FastStrings.cfIcon);
        }
        if (criteria == null)
        {
            throw new ArgumentNullException(FastStrings.cfIcon);
        }
        if (reader.LocalName != FastStrings.cfIcon)
        {
            throw new XmlException();
        }

        // XmlConvert applies fixed XML syntax, so a non-integer or non-boolean value throws
        // FormatException instead of being ignored.
        if (reader.MoveToAttribute(FastStrings.iconSet))
        {
            criteria.SetIconSet(XmlConvert.ToInt32(reader.Value));
        }
        if (reader.MoveToAttribute(FastStrings.iconId))
        {
            criteria.SetIconId(XmlConvert.ToInt32(reader.Value));
        }
        if (reader.MoveToAttribute(FastStrings.custom))
        {
            criteria.SetCustom(XmlConvert.ToBoolean(reader.Value));
        }
        // Returns from the last attribute visited to the element, so IsEmptyElement describes the
        // element.
        reader.MoveToElement();

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            int index = 0;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }

                string nodeLocalName = reader.LocalName;
                if (nodeLocalName == FastStrings.cfvo)
                {
                    var conditionValue = new ConditionValueBase();
                    this.ReadConditionValue(reader, book, conditionValue);
                    if (index == 0)
                    {
                        criteria.SetFirstValue(conditionValue);
                    }
                    else if (index == 1)
                    {
                        criteria.SetSecondValue(conditionValue);
                    }
                    else
                    {
                        throw new XmlException();
                    }
                    index++;
                }
                else if (nodeLocalName == FastStrings.color)
                {
                    criteria.SetColor(this.ReadColor(reader).ToDrawingColor(book));
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Sets the icon set type and flags, then writes each cfvo child into IconCriteria by position.
    /// This list is neither cleared nor grown, so it must already have a slot for every cfvo read.
    /// </summary>
    private void ReadIconSet(XmlReader reader, IIconSet iconSet, IWorkbook book)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FastStrings.iconSet);
        }
        if (iconSet == null)
        {
            throw new ArgumentNullException(FastStrings.iconSet);
        }
        if (reader.LocalName != FastStrings.iconSet)
        {
            throw new XmlException();
        }

        if (reader.MoveToAttribute(FastStrings.iconSet))
        {
            // The enum value is the attribute's position in ConditionalFormatNames.IconSetTypes. A
            // name missing from that table gives -1, cast to IconSetType, while an absent
            // attribute gives None.
            iconSet.IconSet = (IconSetType)Array.IndexOf(ConditionalFormatNames.IconSetTypes, reader.Value);
        }
        else
        {
            iconSet.IconSet = IconSetType.None;
        }
        if (reader.MoveToAttribute(FastStrings.percent))
        {
            iconSet.PercentileValues = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(FastStrings.reverse))
        {
            iconSet.IsReverseOrder = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(FastStrings.showValue))
        {
            // The model stores the opposite of the XML flag, so showValue false makes ShowIconOnly
            // true.
            iconSet.ShowIconOnly = !XmlConvert.ToBoolean(reader.Value);
        }
        reader.MoveToElement();

        IList<IConditionValue> conditionValues = iconSet.IconCriteria;
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            int index = 0;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }

                string nodeLocalName = reader.LocalName;
                if (nodeLocalName == FastStrings.cfvo)
                {
                    var conditionValue = new ConditionValueBase();
                    this.ReadConditionValue(reader, book, conditionValue);
                    conditionValues[index] = conditionValue;
                    index++;
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Copies the type, val and gte attributes onto value, and stores the val text unparsed. IsGTE
    /// changes only when gte equals FastStrings.zero. Otherwise it keeps the value the object
    /// already had.
    /// </summary>
    private void ReadConditionValue(XmlReader reader, IWorkbook book, ConditionValueBase value)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FastStrings.cfvo);
        }
        if (book == null)
        {
            throw new ArgumentNullException(FastStrings.cfvo);
        }
        if (reader.LocalName != FastStrings.cfvo)
        {
            throw new XmlException();
        }

        string value1 = null;
        string value2 = null;
        string value3 = null;

        if (reader.MoveToAttribute(FastStrings.type))
        {
            value1 = reader.Value;
        }

        if (reader.MoveToAttribute(FastStrings.val))
        {
            value2 = reader.Value;
        }

        if (reader.MoveToAttribute(FastStrings.gte))
        {
            value3 = reader.Value;
        }

        ConditionValueType valueType = this.ParseConditionValueType(value1);
        value.SetType(valueType);
        value.SetValue(value2);
        if (value3 == FastStrings.zero)
        {
            value.SetIsGTE(false);
        }
    }

    /// <summary>
    /// Maps a name to the enum by its index in ConditionalFormatNames.ConditionValueTypes, so the
    /// table order must match the enum order. An unmatched name gives -1 cast to
    /// ConditionValueType.
    /// </summary>
    private ConditionValueType ParseConditionValueType(string type)
    {
        return (ConditionValueType)Array.IndexOf(ConditionalFormatNames.ConditionValueTypes, type);
    }

    /// <summary>
    /// Handles up to two consecutive rule elements. For each one, it steps to the rule's first
    /// child node and passes that node's value, with this.apru, to AddCondition. The first call
    /// passes true and the second passes false. Each block runs only if the reader is on a rule
    /// element at that point.
    /// </summary>
    private void ReadConditionalFormat(XmlReader reader, XlsConditionalFormat conditionalFormat)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FastStrings.rule);
        }

        if (conditionalFormat == null)
        {
            throw new ArgumentNullException(FastStrings.rule);
        }

        if (reader.LocalName == FastStrings.rule)
        {
            reader.Read();
            conditionalFormat.AddCondition(this.apru, reader.Value, true);       // formula
            reader.Skip();
            reader.Skip();
        }

        if (reader.LocalName == FastStrings.rule)
        {
            reader.Read();
            conditionalFormat.AddCondition(this.apru, reader.Value, false);   // formula
            reader.Skip();
            reader.Skip();
        }
    }
    #endregion

    #region page setup
    /// <summary>
    /// Every flag is assigned on each call, so an absent attribute resets that setting to false
    /// instead of keeping an earlier value. The gridline and heading flags are set only when
    /// pageSetup is an XlsPageSetup.
    /// </summary>
    internal static void ReadPrintOptions(XmlReader reader, IPageSetupBase pageSetup)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FastStrings.printOptions);
        }

        if (pageSetup == null)
        {
            throw new ArgumentNullException(FastStrings.printOptions);
        }

        if (reader.LocalName != FastStrings.printOptions)
        {
            throw new XmlException(FastStrings.printOptions);
        }

        XlsPageSetup base1 = pageSetup as XlsPageSetup;

        if (base1 != null)
        {
            base1.IsPrintGridlines = (reader.MoveToAttribute(FastStrings.gridLines) ? XmlConvert.ToBoolean(reader.Value) : false);
            base1.IsPrintGridlines = (reader.MoveToAttribute(FastStrings.gridLines) ? XmlConvert.ToBoolean(reader.Value) : false);
            base1.IsPrintHeadings = (reader.MoveToAttribute(FastStrings.headings) ? XmlConvert.ToBoolean(reader.Value) : false);
        }

        pageSetup.CenterHorizontally = (reader.MoveToAttribute(FastStrings.horizontalCentered) ? XmlConvert.ToBoolean(reader.Value) : false);
        pageSetup.CenterVertically = (reader.MoveToAttribute(FastStrings.verticalCentered) ? XmlConvert.ToBoolean(reader.Value) : false);

        reader.Read();
    }

    /// <summary>
    /// The element name comes from record, and so do the six attribute names. Label, Caption,
    /// Description, Prefix, Suffix and Code select the left, right, top, bottom, header and footer
    /// margins. An absent attribute leaves its margin unchanged.
    /// </summary>
    internal static void ReadPageMargins(XmlReader reader, IPageSetupBase pageSetup, IPageSetupTarget record)
    {
        if (reader == null) throw new ArgumentNullException(FastStrings.pageMargins);
        if (pageSetup == null) throw new ArgumentNullException(FastStrings.pageMargins);
        if (reader.LocalName != record.Name()) throw new XmlException(FastStrings.pageMargins);

        IPageSetupBase pageSetup2 = pageSetup;
        if (reader.MoveToAttribute(record.Label()))
        {
            pageSetup2.LeftMargin = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(record.Caption()))
        {
            pageSetup2.RightMargin = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(record.Description()))
        {
            pageSetup2.TopMargin = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(record.Prefix()))
        {
            pageSetup2.BottomMargin = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(record.Suffix()))
        {
            pageSetup2.HeaderMarginInch = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(record.Code()))
        {
            pageSetup2.FooterMarginInch = XmlConvert.ToDouble(reader.Value);
        }
        // Returning to the element first lets Skip move past the whole element and its children.
        reader.MoveToElement();
        reader.Skip();
    }
    #endregion
}
