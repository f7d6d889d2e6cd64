/*
 * Reads a sheet element's children into a node state, builds named formats, then links paired
 * format entries and multiplies their size and value fields by 100. ResolveFormat builds a format
 * bound to the shared relationships object. ReadSheetElement walks child elements up to the end
 * tag, setting flags on the state and registering formatting in workbookContext. ApplyLinkedStyles
 * needs elementList and cellTexts filled first. In the pairing pass it enables only the first
 * non-Auto pair, and in the cell pass it uses IsAbsolute so each target is scaled at most once.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class WorksheetXmlReader2
{
    #region  Method
    /// <summary>
    /// The mode stays Default when no name matches, and the marker precision is set only for
    /// matching names. Fill and line types are set to Tabular and Compact for every name.
    /// </summary>
    private ChartElementFormat ResolveFormat(string name)
    {
        RowHeightMode mode = RowHeightMode.Default;
        if (name == "")
        {
            mode = RowHeightMode.Default;
        }
        else if (name == "")
        {
            mode = RowHeightMode.Custom;
        }
        else if (name == "")
        {
            mode = RowHeightMode.Default;
        }
        else if (name == "")
        {
            mode = RowHeightMode.Auto;
        }

        ChartElementFormat format = new ChartElementFormat(mode, true, relationships);
        if (name == "")
        {
            format.Marker(Precision2.Double);
        }
        else if (name == "")
        {
            format.Marker(Precision2.Single);
        }
        format.FillType(RowLayout2.Tabular);
        format.LineType(RowLayout2.Compact);
        return format;
    }

    /// <summary>
    /// Expects the reader on the start tag. Read steps inside, the loop runs until the matching end
    /// element, and ReadEndElement consumes that end tag. Editable is reset to false first, so a
    /// missing editable child leaves it false, while the other flags keep whatever values they had
    /// before.
    /// </summary>
    private void ReadSheetElement(XmlTextReader reader, NodeState state)
    {
        string enabledValue = null;
        string selectableValue = null;
        string checkableValue = null;
        string editableValue = null;
        FormulaWriter writer = null;

        state.SetEditable(false);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "")
                {
                    // A null result from ReadStringValue leaves the flag unchanged; the same
                    // pattern applies to the next three children.
                    enabledValue = ReadStringValue(reader);
                    if (enabledValue != null)
                    {
                        state.SetEnabled(enabledValue != "");
                    }
                }
                else if (reader.LocalName == "")
                {
                    selectableValue = ReadStringValue(reader);
                    if (selectableValue != null)
                    {
                        state.SetSelectable(selectableValue != "");
                    }
                }
                else if (reader.LocalName == "")
                {
                    checkableValue = ReadStringValue(reader);
                    if (checkableValue != null)
                    {
                        state.SetCheckable(checkableValue != "");
                    }
                }
                else if (reader.LocalName == "")
                {
                    editableValue = ReadStringValue(reader);
                    if (editableValue != null)
                    {
                        state.SetEditable(editableValue != "");
                    }
                }
                else if (reader.LocalName == "")
                {
                    // The entry is registered only when it carries formatting. ApplyScaledValue
                    // runs against relationships before AddNewEntry, and the index it returns
                    // becomes the state's selection.
                    writer = ReadItemEntry(reader);
                    if (writer.CurrentFormatting != null)
                    {
                        writer.ApplyScaledValue(relationships, false);
                        state.SelectedIndex(EnumTextConverter2.AddNewEntry(writer.CurrentFormatting, workbookContext));
                    }
                }
                else if (reader.LocalName == "" && !reader.IsEmptyElement)
                {
                    // An empty element with this name does not reach ReadSectionBody; it falls
                    // through to Skip, which still moves the reader past it.
                    this.ReadSectionBody(reader, state.GetFormatter());
                }
                else
                {
                    // Skip moves past unrecognized subtrees and non-element nodes; without it the
                    // loop would stop advancing.
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ApplyLinkedStyles()
    {
        bool hideFormulaAndZeroValues = false;
        // Only the first four entries of elementList are paired.
        int length = Math.Min(elementList.Count, 4);
        for (int i = 0; i < length; i++)
        {
            BuildOptions dZero = (BuildOptions)elementList[i];
            if (dZero.Target != null)
            {
                continue;
            }

            // ExchangeItem returns the partner entry; a missing partner throws InvalidFormat
            // naming the entry's label.
            BuildOptions dZ = ExchangeItem(dZero);
            if (dZ == null)
            {
                throw new CriteriaException(StatusCode.InvalidFormat, "" + dZero.TargetLabel + "");
            }

            // Mapped items are copied in both directions so the two entries share them.
            CopyMappedItem(dZero, dZ);
            CopyMappedItem(dZ, dZero);
            // Auto pairs get their format replaced with false and keep their IsEnabled value. They
            // also leave the flag unset, so they never take the single enabled slot.
            if (dZero.Source.Kind() == RowHeightMode.Auto)
            {
                relationships.ReplaceFormat(false, dZero.Source);
                continue;
            }

            relationships.ReplaceFormat(hideFormulaAndZeroValues, dZero.Source);
            relationships.ReplaceFormat(hideFormulaAndZeroValues, dZ.Source);
            dZ.IsEnabled = !hideFormulaAndZeroValues;
            dZero.IsEnabled = !hideFormulaAndZeroValues;
            // Example: for entries Auto, B and C, B and its partner end up enabled and C and its
            // partner disabled.
            if (!hideFormulaAndZeroValues)
            {
                hideFormulaAndZeroValues = true;
            }
        }

        // Each value holds two item names separated by a space; null values are skipped.
        IDictionaryEnumerator item = cellTexts.GetEnumerator();
        while (item.MoveNext())
        {
            ChartOptions key = (ChartOptions)item.Key;
            string fmstr = (string)item.Value;
            if (fmstr == null)
            {
                continue;
            }
            switch (fmstr)
            {
                case "":
                    {
                        continue;
                    }
            }

            char[] splitter = { ' ' };
            // At least two tokens are expected, since both temp[0] and temp[1] are looked up.
            string[] temp = fmstr.Split(splitter);
            BuildOptions dFormula = FindItemByName(temp[0]);
            BuildOptions dAlpha = FindItemByName(temp[1]);
            if (dFormula == null)
            {
                throw new CriteriaException(StatusCode.InvalidFormat, "" + temp[0] + "");
            }
            if (dAlpha == null)
            {
                throw new CriteriaException(StatusCode.InvalidFormat, "" + temp[1] + "");
            }

            // The key's enabled state is the inverse of the first named item's IsEnabled, and it
            // is set before the Auto and built-in checks.
            key.Enabled(!dFormula.IsEnabled);
            if (dFormula.Source.Kind() == RowHeightMode.Auto)
                continue;
            if (!IsBuiltInCode(key))
                continue;

            // The target is the first item unless its kind is Default, in which case it is the
            // second. If the chosen target is not Custom, the first item's partner is used
            // instead.
            BuildOptions target = dFormula;
            if (dFormula.Source.Kind() == RowHeightMode.Default)
            {
                target = dAlpha;
            }
            if (target.Source.Kind() != RowHeightMode.Custom)
            {
                target = ExchangeItem(dFormula);
            }

            // Several cell entries can point at the same target, so IsAbsolute stops a second
            // multiplication.
            if (target.IsAbsolute == true)
                continue;

            ChartElementFormat format = target.Source;
            if (format.Width() > 0d)
            {
                // Example: a width of 0.5 becomes 50; zero or negative widths are left as they
                // are.
                format.Width(100d * format.Width());
            }
            if (format.MinimumSize() > 0d)
            {
                format.MinimumSize(100d * format.MinimumSize());
            }
            if (format.ValueMode2() == ValueKind5.Fixed && format.Scale() != 0d)
            {
                format.Scale(100d * format.Scale());
            }
            if (!format.HasAlternate2())
            {
                // AlternateValue is scaled only when HasAlternate2 is false, and NumericValue only
                // when the format is not automatic.
                format.AlternateValue(100d * (double)format.AlternateValue());
            }
            if (!format.IsAutomaticInternal())
            {
                format.NumericValue(100d * (double)format.NumericValue());
            }
            target.IsAbsolute = true;
        }
    }

    /// <summary>
    /// Returns true for the fourteen listed PercentStacked kinds only; no other kind has its format
    /// multiplied by 100.
    /// </summary>
    private bool IsBuiltInCode(ChartOptions options)
    {
        switch (options.Kind())
        {
            case FunctionId.PercentStacked2:
            case FunctionId.PercentStacked5:
            case FunctionId.PercentStacked8:
            case FunctionId.PercentStacked11:
            case FunctionId.PercentStacked16:
            case FunctionId.PercentStacked20:
            case FunctionId.PercentStacked23:
            case FunctionId.PercentStacked26:
            case FunctionId.PercentStacked30:
            case FunctionId.PercentStacked33:
            case FunctionId.PercentStacked39:
            case FunctionId.PercentStacked42:
            case FunctionId.PercentStacked52:
            case FunctionId.PercentStacked55:
                return true;
            default:
                return false;
        }
    }
    #endregion  Method
}
