/*
 * Writes a worksheet's sparkline groups as XML through an XmlWriter, as a PageSetupWriter subclass
 * that reports Excel 2010 as its lowest saving version. Control runs top-down: WriteContent hands
 * the sheet to WriteSparklineGroups, which opens two nested wrapper elements and calls
 * WriteSparklineGroup for each group. Each group writes its attributes, its color child elements
 * and an optional date-axis range, then calls WriteSparklineCollection for each collection, which
 * in turn calls WriteSparkline for each sparkline. Every level checks its arguments for null and
 * writes nothing for empty content. The class adds no fields, so nothing carries over between
 * calls except what the XmlWriter itself holds.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

/// <summary>
/// Overrides two protected hooks of PageSetupWriter, WriteContent and WriteNamespaces, and
/// otherwise relies on the base class built from the workbook.
/// </summary>
internal class SparklineSheetWriter : PageSetupWriter
{
    #region Constants
    private const string ExtensionVersion = "14.0300";
    #endregion

    /// <summary>
    /// Fixed at Version2010 whatever the workbook holds; the getter reads no state.
    /// </summary>
    public override ExcelVersion LowestSavingVersion
    {
        get
        {
            return ExcelVersion.Version2010;
        }
    }

    public SparklineSheetWriter(XlsWorkbook book)
        : base(book)
    {
    }

    /// <summary>
    /// Delegates entirely to the public WriteSparklineGroups, so calling either one writes the same
    /// output.
    /// </summary>
    protected override void WriteContent(XmlWriter writer, XlsWorksheet sheet)
    {
        WriteSparklineGroups(writer, sheet);
    }

    /// <summary>
    /// Writes the outer wrapper elements only when there is something to put inside them, and
    /// closes both wrappers after all groups have been written.
    /// </summary>
    public void WriteSparklineGroups(XmlWriter writer, XlsWorksheet sheet)
    {
        int key = 10;

        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }
        int groupCount = sheet.SparklineGroups.Count;
        // A sheet with no groups returns before any element is opened, so the writer is left
        // exactly as it was.
        if (groupCount == 0)
        {
            return;
        }
        // The emptiness test looks deeper only when there is a single group. For example, one
        // group holding one collection with zero sparklines returns here, and nothing is written.
        // Two groups that are both empty still get the wrappers, but WriteSparklineGroup skips
        // each of them, so the wrappers end up with no group children.
        if (groupCount == 1)
        {
            SparklineGroup firstGroup = sheet.SparklineGroups[0] as SparklineGroup;
            if (firstGroup.Count == 0)
            {
                return;
            }
            if (firstGroup.Count == 1 && (firstGroup[0] as SparklineCollection).Count == 0)
            {
                return;
            }
        }
        // Uses the two-argument overload, which takes a local name and a namespace URI.
        writer.WriteStartElement(RecordTableEnumerator.b("\u2005㙸㺻ᕽ᝿ⱁ™㉃㱅⑇㡉㑋㽍㍏㕑녓ⵕᅗ㱙◛⅝㍟㝡⹣㕥㘧㨩Ⱬᅭ㽯㭱㍳㍵㩷㐹㌻㌽㈿ഁㅃㅅㅇㅉ㑋㙍㥏㵑㉓㹕㍗㔙㠛≝㍟⩡㉣⡥㍧⩩⭫ね㹯⵱㩳㍵㉷㐹㌻㐽㌿㤁㈃ㄅ╇㜉㌋㌍㝏㉑㙓㜕㈗㘙䌛㜝㘟㔡㐣接㐧㐩㈫大⤯㜱㘳㐵㜷㈹ään㔿㐁㜃⨅〇礉㔋㘍㄰", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("⹱㹳㡵㍷㡹", key), RecordTableEnumerator.b("⽛㍝㭟㑡㕣◥⽧㑩㉫㍭㉯㑱㉳⡵⹷⇹", key));
        // Uses the four-argument overload of the form prefix, local name, namespace and value,
        // with the namespace passed as null.
        writer.WriteAttributeString(RecordTableEnumerator.b("㽻㙽㠿㑁㝃", key), RecordTableEnumerator.b("⑗㥙㘛㍟㱡", key), null, RecordTableEnumerator.b("㕣Ⅵ㭧㩩", key));
        writer.WriteStartElement(RecordTableEnumerator.b("㱫㡭≯㍱樳㭵㩷㱹㱻㙽㡿㕁ㅃㅅㅇㅉㄋ㉍㑏㉑㝓㍕㥗⩙㭛㵝㡟㹡㍣⅐", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("⅟㙡ⵣ≥⽧⽩⹫≭⭯", key), RecordTableEnumerator.b("㑳☵㍷⭹㑻㱽㭿㥁㼃㜅㉇㡉ㅇ", key), null, RecordTableEnumerator.b("㕋⩍㍏⅑㱓", key));

        // Each element is cast directly to SparklineGroup, so any other ISparklineGroup
        // implementation in the collection raises InvalidCastException partway through the output.
        foreach (ISparklineGroup current in sheet.SparklineGroups)
        {
            WriteSparklineGroup(writer, sheet, (SparklineGroup)current);
        }
        // The two end calls close the inner wrapper and then the outer one, matching the two start
        // calls above in reverse order.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one group element. Every attribute is written first, then the color child elements,
    /// then the optional date range, and finally the collections. This order is required, because
    /// XmlWriter cannot add attributes to an element once its child content has started.
    /// </summary>
    private void WriteSparklineGroup(XmlWriter writer, XlsWorksheet sheet, SparklineGroup sparklineGroup)
    {
        int key = 18;

        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }
        if (sparklineGroup == null)
        {
            throw new ArgumentNullException("sparklineGroup");
        }
        // Uses the same emptiness rule as the single-group case in WriteSparklineGroups, so an
        // empty group writes nothing, even when it is reached from a sheet with several groups.
        if (sparklineGroup.Count == 0)
        {
            return;
        }
        if (sparklineGroup.Count == 1 && (sparklineGroup[0] as SparklineCollection).Count == 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("♕朗㍙ば䱛尝威㱡帣૥㵧㉩", key), RecordTableEnumerator.b("", key));
        // A custom axis value is written only when the bound exists and its type is Custom.
        // XmlConvert.ToString formats the number without regard to the current culture.
        if (sparklineGroup.VerticalAxisMaximum != null && sparklineGroup.VerticalAxisMaximum.Type == SpartlineVerticalAxisType.Custom)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("⍷㍹㕻ⱽۡݧ㍩ધݫ('", key), XmlConvert.ToString(sparklineGroup.VerticalAxisMaximum.Value));
        }
        if (sparklineGroup.VerticalAxisMinimum != null && sparklineGroup.VerticalAxisMinimum.Type == SpartlineVerticalAxisType.Custom)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("㵷㍹㕻ⱽۡݧ㍩ધݫ('", key), XmlConvert.ToString(sparklineGroup.VerticalAxisMinimum.Value));
        }
        // The line weight is emitted only for line sparklines; stacked and column groups omit it.
        if (sparklineGroup.SparklineType == SparklineType.Line)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), XmlConvert.ToString(sparklineGroup.LineWeight));
        }
        SparklineType sparklineType2 = sparklineGroup.SparklineType;
        // Only Stacked and Column add a type attribute here; any other type value writes no
        // attribute.
        switch (sparklineType2)
        {
            case SparklineType.Stacked:
                writer.WriteAttributeString(RecordTableEnumerator.b("♕朗㍙䍛㍝㭟㙡㍣⩥㹧㉩㑫㍭㑯㡱㍳", key), RecordTableEnumerator.b("♿ⵁ㭃㱅㱇㉉⹋㵍㥏", key));
                break;
            case SparklineType.Column:
                writer.WriteAttributeString(RecordTableEnumerator.b("♕朗㍙䍛㍝㭟㙡㍣⩥㹧㉩㑫㍭㑯㡱㍳", key), RecordTableEnumerator.b("㙵㙷㙹㍻⹽", key));
                break;
        }
        if (sparklineGroup.IsHorizontalDateAxis && sparklineGroup.HorizontalDateAxisRange != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        SparklineEmptyCells emptyCellsType2 = sparklineGroup.EmptyCellsType;
        // Empty-cell types other than Gaps and Line write no attribute.
        switch (emptyCellsType2)
        {
            case SparklineEmptyCells.Gaps:
                writer.WriteAttributeString(RecordTableEnumerator.b("⹥㉧㡩♫ㅭⵯ㉱㕳㉵㱷", key), RecordTableEnumerator.b("⹥㉧㡩≫⥭㡯㝱⭳㍵(⭷⑹", key));
                break;
            case SparklineEmptyCells.Line:
                // For the Line empty-cell option, the attribute value depends on the sparkline
                // type: one value is used for non-line groups and another for line groups.
                if (sparklineGroup.SparklineType != SparklineType.Line)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("⹥㉧㡩♫ㅭⵯ㉱㕳㉵㱷", key), RecordTableEnumerator.b("⹥㉧㡩⹫㡭㱯㉱㹳㱵香ݷ丹", key));
                }
                else
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("⹥㉧㡩♫ㅭⵯ㉱㕳㉵㱷", key), RecordTableEnumerator.b("⽵㑷㱹㭻㕽㙿╁╃♅㉇㡉ㅋ㝍", key));
                }
                break;
        }
        // Markers are written only for line groups, even when ShowMarkers is set on other types.
        if (sparklineGroup.ShowMarkers && sparklineGroup.SparklineType == SparklineType.Line)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("♇س⹥㉧㡩⭫Ⅽ⑯㵰㙲", key), RecordTableEnumerator.b("⭡㍣㡥⭧⑩㕬㙮⍰㙲", key));
        }
        if (sparklineGroup.ShowHighPoint)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("♇س⹥㉧㡩⭫Ⅽ⑯⵰⵲㙴", key), RecordTableEnumerator.b("⍙㍛㝝㝟㕡ㅣ⍥㕧", key));
        }
        if (sparklineGroup.ShowLowPoint)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("⅗⍙⍛㱝㉟㑡", key), RecordTableEnumerator.b("⍣⹥㍧㵩⭫㱭㹯㡱㙳㍵", key));
        }
        if (sparklineGroup.ShowFirstPoint)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (sparklineGroup.ShowLastPoint)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("♇س⹥㉧㡩⭫Ⅽ⑯⵰⵲㙴", key), RecordTableEnumerator.b("⅗⍙⍛㱝㉟ㅡ", key));
        }
        if (sparklineGroup.ShowNegativePoint)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("♵مⵯ", key), RecordTableEnumerator.b("⑃㭅㝇㱉Թخۭۯॱ๳㍵ᡷḹ㕻㽽㉿㩁㱃㱅㑇ⵉᩋ", key));
        }
        if (sparklineGroup.ShowHorizontalAxis)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("Ɡܳݵ㥷㹹ㅻᩍㅏ㡩⭫㍭⍯⅟⩱㵳䕵㌷㔹㝻㜽㌿㤁ⵃᅅ昇㘉ㄋㄍㄏانㄓĕߗ㙙㍛㵝༟㉡", key), RecordTableEnumerator.b("㜱ԳۣۡҽԿ઩ߥ㋧ݩ㉫㑭㵯⽱㭳㙵ᡷ⍹ࡻंɽിᙁⵃム㈇㐉ᄋᄍࠏ", key));
        }
        if (sparklineGroup.IsDisplayHidden)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("♫木㍯㉱⵳", key), RecordTableEnumerator.b("㍷㵹㍻⭽", key));
        }
        // The axis-type attributes are written separately from the custom values above. A Same
        // type adds only this attribute, while a Custom type adds both this attribute and the
        // numeric value.
        if (sparklineGroup.VerticalAxisMaximum != null)
        {
            SpartlineVerticalAxisType verticalAxisMaximum = sparklineGroup.VerticalAxisMaximum.Type;
            switch (verticalAxisMaximum)
            {
                case SpartlineVerticalAxisType.Same:
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("⍷㍹㕻ⱽ⹡㵣ば", key));
                    break;
                case SpartlineVerticalAxisType.Custom:
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                    break;
            }
        }
        if (sparklineGroup.VerticalAxisMinimum != null)
        {
            SpartlineVerticalAxisType verticalAxisMinimum = sparklineGroup.VerticalAxisMinimum.Type;
            switch (verticalAxisMinimum)
            {
                case SpartlineVerticalAxisType.Same:
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("㵷㍹㕻ⱽ⹡㵣ば", key));
                    break;
                case SpartlineVerticalAxisType.Custom:
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                    break;
            }
        }
        // Each of the boolean flags above adds its attribute only when true. A false flag leaves
        // the attribute absent rather than writing a false value.
        if (sparklineGroup.PlotRightToLeft)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("⍵㍷㙹㙻㍽㥿≁", key), RecordTableEnumerator.b("㝃у㩅", key));
        }
        // From here on, each child element carries one color attribute. It is built by wrapping
        // the group's color in OColor and formatting its Value with a fixed format string.
        writer.WriteStartElement(RecordTableEnumerator.b("♜Ẅ㡨㑪㥬㕮㍰⑲㉴㵶㥸㑺㥼㍾;", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("㘸䜺㈼㜾㘀㼂", key), new OColor(sparklineGroup.SparklineColor).Value.ToString(RecordTableEnumerator.b("㐳㌵㈷㌹㐻㈽沿", key)));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("♇س⹥㉧㡩桫₭ےݑ⍓㑕൙㍙ᥛ⽝㑟㹣㵥㕧㵩", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("⭷㑹⑻⹽ⅿ㕁", key), new OColor(sparklineGroup.NegativePointColor).Value.ToString(RecordTableEnumerator.b("㐳㌵㈷㌹㐻㈽沿", key)));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("㥃᷅囇ざ溋⩍㥏⵱᱓㉕㡗⽙㉛㑝቟㉡㙣㱥㝧", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("⅗㝙╛♝⩟⥡", key), new OColor(sparklineGroup.HorizontalAxisColor).Value.ToString(RecordTableEnumerator.b("㐳㌵㈷㌹㐻㈽沿", key)));
        writer.WriteEndElement();
        // The markers color element, like the markers attribute, is written only for line groups.
        if (sparklineGroup.SparklineType == SparklineType.Line)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), new OColor(sparklineGroup.MarkersColor).Value.ToString(RecordTableEnumerator.b("㐳㌵㈷㌹㐻㈽沿", key)));
            writer.WriteEndElement();
        }
        writer.WriteStartElement(RecordTableEnumerator.b("♇س⹥㉧㡩⭫Ⅽ⑯⵰⵲㙴", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("⅗⍙⍛㱝㉟㑡", key), new OColor(sparklineGroup.FirstPointColor).Value.ToString(RecordTableEnumerator.b("㐳㌵㈷㌹㐻㈽沿", key)));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), new OColor(sparklineGroup.LastPointColor).Value.ToString(RecordTableEnumerator.b("㐳㌵㈷㌹㐻㈽沿", key)));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), new OColor(sparklineGroup.HighPointColor).Value.ToString(RecordTableEnumerator.b("㐳㌵㈷㌹㐻㈽沿", key)));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), new OColor(sparklineGroup.LastPointColor).Value.ToString(RecordTableEnumerator.b("㐳㌵㈷㌹㐻㈽沿", key)));
        writer.WriteEndElement();
        // The date range is written whenever the range object is present, independent of the
        // IsHorizontalDateAxis flag that controls the attribute above. A fixed substring is
        // removed from the address text before it is written.
        if (sparklineGroup.HorizontalDateAxisRange != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("㕡搣եב㭧≩啫ᕭ≯⑱⑳匵", key), RecordTableEnumerator.b("", key));
            writer.WriteString(sparklineGroup.HorizontalDateAxisRange.RangeAddress.Replace(RecordTableEnumerator.b("ᡲᥴⅶ㵸⹺", key), ""));
            writer.WriteEndElement();
        }
        // Each entry is cast directly to SparklineCollection, as with the groups, and the group
        // element is closed only after all of its collections.
        foreach (ISparklines current in sparklineGroup)
        {
            WriteSparklineCollection(writer, sheet, (SparklineCollection)current);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one wrapping element per non-empty collection. A collection with zero sparklines
    /// returns before the element is opened, so it leaves no empty element behind.
    /// </summary>
    private void WriteSparklineCollection(XmlWriter writer, XlsWorksheet sheet, SparklineCollection sparklineCollection)
    {
        int key = 12;

        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }
        if (sparklineCollection == null)
        {
            throw new ArgumentNullException("sparklineCollection");
        }
        if (sparklineCollection.Count == 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("♵ۡݯࡱ㩳㕵㙷㡹㭻㉽", key), RecordTableEnumerator.b("", key));
        foreach (ISparkline current in sparklineCollection)
        {
            WriteSparkline(writer, sheet, (Sparkline)current);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element with two children. The first holds the data range's global address, and
    /// the second holds the reference range's local address, in that fixed order. Unlike the higher
    /// levels, this method has no emptiness check, so every sparkline passed in produces output.
    /// </summary>
    private void WriteSparkline(XmlWriter writer, XlsWorksheet sheet, Sparkline sparkline)
    {
        int key = 0;

        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }
        if (sparkline == null)
        {
            throw new ArgumentNullException("sparkline");
        }
        writer.WriteStartElement(RecordTableEnumerator.b("三උ㵷㕹", key), RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("&').-375/", key), RecordTableEnumerator.b("", key));
        writer.WriteString(sparkline.DataRange.RangeGlobalAddress);
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("&').-375<", key), RecordTableEnumerator.b("", key));
        writer.WriteString(sparkline.RefRange.RangeAddressLocal);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Passes null as the last argument to the base class's SaveChangedProperty helper, with the
    /// other two values produced by RecordTableEnumerator.b using this method's key.
    /// </summary>
    protected override void WriteNamespaces(XmlWriter writer)
    {
        int key = 8;
        PageSetupWriter.SaveChangedProperty(writer, RecordTableEnumerator.b("#!%'',*&", key), RecordTableEnumerator.b("-/13==7<'());++<.3?15/'9;1''3.63!51=!!##32<?)!5!1=>:+2'47\"?8!60(", key), null);
    }
}
