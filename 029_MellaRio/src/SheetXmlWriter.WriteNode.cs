/*
 * Serializes one CellEntry as XML through a shared XmlTextWriter. WriteNode turns the entry's
 * record kind into a set of flags using ShapeCollection2 and EnumTextConverter2 predicates. It
 * then opens a pivotCacheDefinition element and writes each child element only when its flags call
 * for it, plus one cacheField per clean item in the entry's text run. WriteFormulaNode,
 * WriteOptionalNode and WriteSharedItems add formula-related elements, and NormalizeReference
 * rewrites formula text into a consistent form. Every helper writes into whatever element is
 * currently open, so nesting depends on the order of the calls.
 */
using System;
using System.Xml;

internal partial class SheetXmlWriter
{
    private void WriteNode(XmlTextWriter writer, CellEntry entry, int refreshFlag)
    {
        // The record kind drives every flag below; several flags OR two predicates, so a kind
        // matching either one turns on that group of elements.
        FunctionId functionId = entry.CurrentRecord().Kind();
        bool isConnector = ShapeCollection2.IsConnector(functionId) || ShapeCollection2.IsPictureLike(functionId);
        bool isLegacy = ShapeCollection2.IsLegacyDrawing(functionId) || ShapeCollection2.IsTextBox(functionId);
        bool isText = ShapeCollection2.IsTextBased(functionId) || ShapeCollection2.IsCommentShape(functionId);
        bool isWordArt = ShapeCollection2.IsWordArt(functionId);
        bool isFormControl = ShapeCollection2.IsFormControl(functionId);
        bool isBasic = EnumTextConverter2.IsBasicToken(functionId);
        bool isAutoShape = ShapeCollection2.IsAutoShapeType(functionId);
        bool isForm = ShapeCollection2.IsFormType(functionId);
        ShapeCollection2.IsGroupType(functionId);
        // Everything written until the final WriteEndElement nests inside this element, so the
        // child writes below must stay between the two calls.
        writer.WriteStartElement("pivotCacheDefinition", null);
        WriteValueElement(writer, "saveData", EnumTextConverter2.ToInvariantString(entry.RowIndex));
        WriteValueElement(writer, "refreshOnLoad", EnumTextConverter2.ToInvariantString(refreshFlag));
        this.WriteCell(writer, entry);
        // Only the two external kinds refresh the dependency handler, and they do so before
        // WriteExtensionLink reads it.
        if (functionId == FunctionId.ExternalSource || functionId == FunctionId.ExternalConnection)
        {
            entry.DependencyHandler.Refresh();
        }
        this.WriteExtensionLink(writer, entry.DependencyHandler);
        if (isText)
        {
            WriteValueElement(writer, "level", EnumTextConverter2.ToInvariantString(entry.IndentLevel));
        }
        if (isConnector || isAutoShape)
        {
            // enableRefresh is "1" or "0" from the format data's dirty state. The text is appended
            // only when that state is dirty and text exists, and WriteRaw emits it without
            // escaping.
            WriteValueElement(writer, "enableRefresh", entry.FormatData().IsDirty() ? "1" : "0");
            if (entry.FormatData().IsDirty() && entry.textHolder.Text != null)
            {
                writer.WriteRaw(entry.textHolder.Text);
            }
        }
        if (isConnector || isWordArt)
        {
            this.WriteFormulaNode(writer, entry);
        }
        // ResolveFormatProperties acts as the null check here; when it returns null, no shape
        // element is written for the entry.
        if ((isLegacy || isFormControl || isBasic) && entry.ResolveFormatProperties() != null)
        {
            this.WriteShapeElement(writer, entry.FormatProperties(), entry.IsLocked, entry);
        }
        // When PeekTextRun is null, no cacheField elements are written at all.
        if (entry.PeekTextRun() != null)
        {
            ItemList4 items = entry.TextRun();
            for (int num = 0; num < items.Count; num++)
            {
                TabState item = items.GetAt(num);
                // Dirty items are skipped. For example, with three items where the second is
                // dirty, two cacheField elements are written.
                if (item.IsDirty())
                {
                    continue;
                }
                writer.WriteStartElement("cacheField", null);
                WriteValueElement(writer, "name", EnumTextConverter2.ToInvariantString(item.Version));
                // autoGrouped is written only when the item count differs from the entry's indent
                // level. With indent 2, an item count of 3 writes autoGrouped 3, while a count of
                // 2 writes nothing.
                if (isText && item.ItemCount() != entry.IndentLevel)
                {
                    WriteValueElement(writer, "autoGrouped", EnumTextConverter2.ToInvariantString(item.ItemCount()));
                }
                if (isConnector)
                {
                    WriteValueElement(writer, "databaseField", item.Anchor().IsDirty() ? "1" : "0");
                }
                this.WriteExtensionLink(writer, item.Observers());
                if ((isLegacy || isFormControl || isBasic) && item.FindAppearance() != null)
                {
                    this.WriteShapeElement(writer, item.Appearance(), item.IsEnabled(), item);
                }
                writer.WriteEndElement();
            }
        }
        this.WriteNode(writer, entry);
        // Text-based and basic-token kinds skip the style rows and the secondary data point. The
        // style list must also be non-empty.
        if (!isText && !isBasic && entry.PeekStyleList() != null && entry.StyleList().Count > 0)
        {
            this.WriteRows(writer, entry.StyleList());
        }
        if (!isText && !isBasic && entry.PeekSecondaryFormulaSettings() != null && entry.SecondaryFormulaSettings.Alignment != ValueKind9.Empty)
        {
            this.WriteDataPoint(writer, entry.SecondaryFormulaSettings);
        }
        if (isFormControl && entry.PeekPrimaryFormulaSettings() != null && entry.PrimaryFormulaSettings.Alignment != ValueKind9.Empty)
        {
            this.WriteDataPoint(writer, entry.PrimaryFormulaSettings);
        }
        // Form controls and auto shapes write their bound formulas directly inside extLst and
        // fieldGroup wrappers. Every other kind goes through WriteOptionalNode and
        // WriteOptionalSection instead.
        if (isFormControl || isAutoShape)
        {
            if (entry.LowerBoundFormula() != null)
            {
                writer.WriteStartElement("extLst", null);
                this.WriteRecordElement(writer, entry.LowerBoundFormula(), true, false);
                writer.WriteEndElement();
            }
            if (entry.Formula() != null)
            {
                writer.WriteStartElement("fieldGroup", null);
                this.WriteRecordElement(writer, entry.Formula(), false, false);
                writer.WriteEndElement();
            }
        }
        else
        {
            this.WriteOptionalNode(writer, entry);
            this.WriteOptionalSection(writer, entry);
        }
        if (isAutoShape)
        {
            if (entry.UpperBoundFormula() != null)
            {
                writer.WriteStartElement("extLst", null);
                this.WriteRecordElement(writer, entry.UpperBoundFormula(), false, false);
                writer.WriteEndElement();
            }
            if (entry.IsMergeTarget)
            {
                WriteValueElement(writer, "upgradeOnRefresh", "1");
            }
        }
        // count is the inverse of IsFilled: a filled entry writes "0" and an unfilled one writes
        // "1".
        if (isLegacy || isFormControl)
        {
            if (entry.IsFilled)
            {
                WriteValueElement(writer, "count", "0");
            }
            else
            {
                WriteValueElement(writer, "count", "1");
            }
        }
        if (isConnector && isForm)
        {
            // type is written only when the alignment maps to token text; a null mapping leaves
            // the element out.
            string text = EnumTextConverter2.GetTokenText(entry.Alignment);
            if (text != null)
            {
                WriteValueElement(writer, "type", text);
            }
        }
        writer.WriteEndElement();
    }
    private void WriteFormulaNode(XmlTextWriter writer, CellEntry entry)
    {
        // Each guard returns before anything is written. As a result, cacheHierarchy appears only
        // for custom-colored format data with texture status whose handler does not report agile
        // encryption.
        if (entry.PeekFormatData() == null)
        {
            return;
        }
        if (entry.FormatData().ColorType() != ColorKind.Custom)
        {
            return;
        }
        if (entry.FormatData().ColorInfo().GetStatus() != FillKind4.Texture)
        {
            return;
        }
        WorkbookEncryption encryption = entry.FormatData().ColorInfo().GetBorderHandler();
        if (encryption.IsAgileEncryption())
        {
            return;
        }
        CellFormat4 current = encryption.GetStandardInfo();
        writer.WriteStartElement("cacheHierarchy", null);
        // Each of the three flags is written only when it is false, as val "0"; a true flag leaves
        // its element out.
        if (!current.IsItalic)
        {
            WriteWrappedValueElement(writer, "set", "val", "0");
        }
        if (!current.IsLocked)
        {
            WriteWrappedValueElement(writer, "measure", "val", "0");
        }
        if (!current.IsWrapped)
        {
            WriteWrappedValueElement(writer, "parentSet", "val", "0");
        }
        string fill = EnumTextConverter2.ToText(current.Fill);
        WriteWrappedValueElement(writer, "uniqueName", "val", fill);
        // caption carries the scale only when the fill mode is Custom; uniqueName above is always
        // written.
        if (current.Fill == AlignmentMode2.Custom)
        {
            WriteWrappedValueElement(writer, "caption", "val", EnumTextConverter2.ToInvariantString(current.Scale));
        }
        writer.WriteEndElement();
    }
    private void WriteSharedItems(XmlTextWriter writer)
    {
        FormulaBase formula = null;
        // Takes the lower-bound formula of the first entry that is not wrapped and stops there. A
        // null formula from that entry means nothing is written, even if later entries have one.
        foreach (CellEntry current in this.chartModel.GetEntries())
        {
            if (current.IsWrapped)
            {
                continue;
            }
            formula = current.LowerBoundFormula();
            break;
        }
        if (formula != null)
        {
            writer.WriteStartElement("formula", null);
            this.WriteRecordElement(writer, formula, true, false);
            writer.WriteEndElement();
        }
    }
    private void WriteOptionalNode(XmlTextWriter writer, CellEntry entry)
    {
        FormulaBase formula = entry.LowerBoundFormula();
        if (formula == null)
        {
            return;
        }
        writer.WriteStartElement("formula", null);
        // The last argument to WriteRecordElement tells whether the formula's tokens match the
        // chart model's workbook, as FormulaHelpers2 decides.
        bool b = FormulaHelpers2.MatchesFormulaTokens(formula, this.chartModel.Workbook);
        this.WriteRecordElement(writer, formula, true, b);
        writer.WriteEndElement();
    }
    private string NormalizeReference(FormulaBase formula)
    {
        string text = formula.Text;
        if (text == null)
        {
            return null;
        }
        // Formula-kind text with no '!' is made to start with '='. For example, "A1+B1" becomes
        // "=A1+B1", and text that already starts with '=' comes out unchanged.
        if (formula.ResultKind == ValueKind4.Formula && text.IndexOf('!') == -1)
        {
            if (text[0] != '=')
            {
                text = "=" + text;
            }
            else
            {
                text = "=" + text.Substring(1);
            }
        }
        text = CellTokenMapper.NormalizeFormula(text);
        // After normalization, reference or union text that contains a comma is wrapped in
        // parentheses unless it already starts with '(' or '{'. For example, "A1,B2" becomes
        // "(A1,B2)".
        if ((formula.ResultKind == ValueKind4.Reference || formula.ResultKind == ValueKind4.Union) && text[0] != '(' && text.IndexOf(',') != -1 && text[0] != '{')
        {
            text = "(" + text + ")";
        }
        return text;
    }
}
