/*
 * Writes fixed XML parts into a package and turns cell data into text. Both writer methods get an
 * XmlTextWriter from PartWriterFactory.jio, keyed by outputName and package, emit nested elements
 * and flush. The formatting helpers map alignment enum values to strings and scale integer
 * positions by maxBound or height over 4000. JoinItemTexts walks the model's cells, asks
 * AppendNodeText for each node's text, and passes that text through GetNodeText and
 * ParseSheetRange, which rewrites sheet-qualified ranges.
 */
using System;

using System.Text;

internal partial class SheetXmlWriter2 {
    
    /// <summary>
    /// Emits a root element with sixteen attributes and one empty child, then flushes; each
    /// WriteEndElement closes the most recent open element, so start and end calls must stay
    /// paired.
    /// </summary>
    private void WriteEmptyPart() {
        System.Xml.XmlTextWriter writer = PartWriterFactory.jio(""+this.outputName+"", this.package);
        writer.WriteStartDocument();
        writer.WriteStartElement("");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteStartElement("");
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }
    
    /// <summary>
    /// Emits a root with five attributes wrapping two nested elements, the inner one holding a
    /// single text node, then flushes.
    /// </summary>
    private void WriteStringPart() {
        System.Xml.XmlTextWriter writer = PartWriterFactory.jio(""+this.outputName+"", this.package);
        writer.WriteStartDocument();
        writer.WriteStartElement("");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteStartElement("");
        writer.WriteStartElement("");
        writer.WriteString("");
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }
    
    private string FormatReference(CellChar reference) {
        return NumberFormatter7.aeao(reference);
    }
    
    /// <summary>
    /// An invisible value returns early unless force is true; otherwise the result depends on the
    /// line style, and Justify shares its branch with any value not listed.
    /// </summary>
    private string FormatCellValue(CellValue4 value, bool force) {
        if (!value.IsVisible() && !force) {
            return "";
        }
        switch (value.GetLineStyle()) {
            case AlignmentKind6.Left:
                return "";
            case AlignmentKind6.General:
            case AlignmentKind6.Center:
            case AlignmentKind6.Right:
            case AlignmentKind6.Fill:
            case AlignmentKind6.CenterAcrossSelection:
            case AlignmentKind6.Distributed:
            case AlignmentKind6.JustifyDistributed:
            case AlignmentKind6.Indent:
                return "";
            case AlignmentKind6.Justify:
            default:
                return "";
        }
    }
    
    /// <summary>
    /// Any kind not matched by a case falls through to the final return.
    /// </summary>
    private string FormatBorderStyle(AlignmentKind2 kind) {
        switch (kind) {
            case AlignmentKind2.Top:
                return "";
            case AlignmentKind2.Center:
                return "";
            case AlignmentKind2.Bottom:
                return "";
            case AlignmentKind2.Justify:
                return "";
            case AlignmentKind2.Distributed:
                return "";
        }
        return "";
    }
    
    /// <summary>
    /// Multiplies before dividing by 4000d, so with maxBound 8000 and value 1000 the result is
    /// 8,000,000 / 4000 = 2000.
    /// </summary>
    private double ToEmuX(int value) {
        return this.maxBound * value / 4000d;
    }
    
    /// <summary>
    /// For example, height 600 and value 2000 give 1,200,000 / 4000 = 300.
    /// </summary>
    private double ToEmuY(int value) {
        return this.height * value / 4000d;
    }
    
    /// <summary>
    /// Uses the same formula as ToEmuX.
    /// </summary>
    private double ToEmuXChecked(int value) {
        return this.maxBound * value / 4000d;
    }
    
    /// <summary>
    /// Uses the same formula as ToEmuY.
    /// </summary>
    private double ToEmuYChecked(int value) {
        return this.height * value / 4000d;
    }
    
    private static string JoinItemTexts(SheetModel model) {
        StringBuilder result = new StringBuilder();
        string currentWrap = "";
        // currentWrap is appended before each cell's text and then reassigned, so the first cell
        // gets its initial value and every later cell gets the reassigned one.
        foreach (Cell2 cell in model.apjx()) {
            result.Append(currentWrap);
            AppendNodeText(cell.xck(), result);
            currentWrap = "";
        }
        // Returns null rather than an empty string when no cell added any text.
        if (result.Length > 0) {
            return result.ToString();
        }
        return null;
    }
    
    private static void AppendNodeText(CellBuilder node, StringBuilder result) {
        // A null node adds nothing.
        if (node == null) {
            return;
        }
        // Only Text, Number and Formula nodes add text; Empty and every other state leave the
        // builder unchanged.
        switch (node.__ne629fa6598d732768f7c726b()) {
            case BlockState.Text:
            case BlockState.Number:
            case BlockState.Formula:
                result.Append(GetNodeText(node));
                break;
            case BlockState.Empty:
                break;
            default:
                return;
        }
    }
    
    private static string GetNodeText(CellBuilder node) {
        string text = node.__ne7f6c011776e8db7cd330b54();
        return ParseSheetRange(text);
    }
    
    private static string ParseSheetRange(string reference) {
        // The reference must not be null, because StartsWith on null throws.
        if (!reference.StartsWith("")) {
            return reference;
        }
        reference = reference.Substring(1);
        reference = reference.Replace("", "");
        if (reference.IndexOf("") < 0) {
            return reference;
        }
        // At this point the text must contain '!', or parts[1] throws IndexOutOfRangeException;
        // anything after a second '!' is dropped.
        string[] parts = reference.Split('!');
        string sheetName = parts[0];
        string[] cells = parts[1].Split(':');
        string result = "";
        string separator = "";
        // For Sheet1!A1:B2, sheetName is Sheet1 and cells are A1 and B2, so the loop emits Sheet1
        // joined to A1, then Sheet1 joined to B2; separator is reassigned after the first pass.
        for (int i = 0; i < cells.Length; i++) {
            result = result + separator + sheetName + "" + cells[i];
            separator = "";
        }
        return result;
    }
}
