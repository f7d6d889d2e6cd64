using System;
using System.Xml;

internal partial class SheetXmlWriter9
{
     private void WriteHeaderXml(XmlTextWriter A_0)
    {
        PageSetup2 pageSetup = afen.ActiveCell();
        A_0.WriteStartElement("sheetPr");
     if (pageSetup.uax())
    {
        A_0.WriteAttributeString("enableFormatConditionsCalculation", "1");
    }
     if (pageSetup.uaj())
    {
        A_0.WriteAttributeString("transitionEvaluation", "1");
    }
     if (pageSetup.tzu())
    {
        A_0.WriteAttributeString("tab", "1");
    }
     if (pageSetup.tzv())
    {
        A_0.WriteAttributeString("published", "1");
    }
        A_0.WriteEndElement();
        A_0.WriteStartElement("sheetPr");
        A_0.WriteAttributeString("filterMode", EnumTextConverter2.ToInvariantString(pageSetup.uah()));
        A_0.WriteAttributeString("enableOutlining", EnumTextConverter2.ToInvariantString(pageSetup.uak()));
        A_0.WriteAttributeString("tabColor", EnumTextConverter2.ToInvariantString(pageSetup.tzw()));
        A_0.WriteAttributeString("tabConsidered", EnumTextConverter2.ToInvariantString(pageSetup.uan()));
        A_0.WriteAttributeString("trimCells", EnumTextConverter2.ToInvariantString(pageSetup.uae()));
        A_0.WriteAttributeString("conditionalTextRule", EnumTextConverter2.ToInvariantString(pageSetup.uad()));
        A_0.WriteEndElement();
        A_0.WriteStartElement("chartsheetPr");
     if (pageSetup.tzt())
    {
        A_0.WriteAttributeString("transitionEntry", "1");
    }
     if (pageSetup.uaw() != Alignment5.Vertical)
    {
        A_0.WriteAttributeString("direction", EnumTextConverter2.FormatReferenceStyle(pageSetup.uaw()));
    }
     if (pageSetup.tzz())
    {
        A_0.WriteAttributeString("lockSize", "1");
    }
     if (pageSetup.tzs() != HAlign.Center)
    {
        A_0.WriteAttributeString("filterMode", EnumTextConverter2.FormatAnchorMode(pageSetup.tzs()));
    }
     if (!pageSetup.uaz())
    {
        A_0.WriteAttributeString("codeName", EnumTextConverter2.ToInvariantString(pageSetup.uao()));
        A_0.WriteAttributeString("published", "0");
    }
     if (pageSetup.uap() != 1)
    {
        A_0.WriteAttributeString("firstSheet", EnumTextConverter2.ToInvariantString(pageSetup.uap()));
    }
     if (pageSetup.uaq() != 1)
    {
        A_0.WriteAttributeString("lastSheet", EnumTextConverter2.ToInvariantString(pageSetup.uaq()));
    }
     if (pageSetup.ubd() > 0)
    {
         if (!pageSetup.isAutomaticScale)
    {
        A_0.WriteAttributeString("rangeCount", EnumTextConverter2.ToInvariantString(pageSetup.ubd()));
        A_0.WriteAttributeString("rangeTotal", EnumTextConverter2.ToInvariantString(pageSetup.ubd()));
    }
    }
        A_0.WriteAttributeString("syncHorizontal", EnumTextConverter2.ToInvariantString(pageSetup.uav()));
     if (pageSetup.uar() != 0)
    {
        A_0.WriteAttributeString("syncRef", EnumTextConverter2.ToInvariantString(pageSetup.uar()));
    }
     if (pageSetup.tzm() != PaperSize3.Letter)
    {
        A_0.WriteAttributeString("sizeCode", EnumTextConverter2.ToInvariantString((int)pageSetup.tzm()));
    }
     if (pageSetup.uay() != 100)
    {
        A_0.WriteAttributeString("zoomScale", EnumTextConverter2.ToInvariantString(pageSetup.uay()));
    }
         string sourceRef = definedNames.afag;
     if (sourceRef != null)
    {
        A_0.WriteAttributeString("sourceRef", sourceRef);
    }
        A_0.WriteEndElement();
        WriteHeaderFooter(A_0);
        WriteCollections(A_0);
    }
     private static string TruncateText(string A_0)
    {
     if (A_0 != null)
    {
     if (A_0.Length > 255)
    {
        A_0 = A_0.Substring(0, 255);
    }
    }
     return A_0;
    }
     private string FormatSection(string A_0, int A_1)
    {
     if (A_0 == null)
    {
        return "";
    }
     switch (A_1)
    {
         case 0:
         if (A_0.ToUpper().IndexOf("</C:F>") == -1)
    {
        return "<C:f>" + A_0;
    }
         break;
         case 1:
         if (A_0.ToUpper().IndexOf("<xm:f>") == -1)
    {
        return "<xm:f>" + A_0;
    }
         break;
         case 2:
         if (A_0.ToUpper().IndexOf("<formula3>") == -1)
    {
        return "<formula3>" + A_0;
    }
         break;
    }
     return A_0;
    }
     private void WriteTextElement(XmlTextWriter A_0, string A_1, string A_2)
    {
        A_0.WriteStartElement(A_1);
     if (A_2.StartsWith("<") || A_2.EndsWith(">"))
    {
        A_0.WriteAttributeString("AdhocEleName", null, "1");
    }
        A_0.WriteString(A_2);
        A_0.WriteEndElement();
    }
     private void WriteHeaderFooter(System.Xml.XmlTextWriter A_0)
    {
        PageSetup2 pageSetup = afen.ActiveCell();
         string firstHeader = this.FormatSection(pageSetup.tzk(0), 0) + this.FormatSection(pageSetup.tzk(1), 1) + this.FormatSection(pageSetup.tzk(2), 2);
         string firstFooter = this.FormatSection(pageSetup.uax(0), 0) + this.FormatSection(pageSetup.uax(1), 1) + this.FormatSection(pageSetup.uax(2), 2);
         string evenHeader = this.FormatSection(pageSetup.tzw(0), 0) + this.FormatSection(pageSetup.tzw(1), 1) + this.FormatSection(pageSetup.tzw(2), 2);
         string evenFooter = this.FormatSection(pageSetup.tzm(0), 0) + this.FormatSection(pageSetup.tzm(1), 1) + this.FormatSection(pageSetup.tzm(2), 2);
         string oddHeader = this.FormatSection(pageSetup.tzt(0), 0) + this.FormatSection(pageSetup.tzt(1), 1) + this.FormatSection(pageSetup.tzt(2), 2);
         string oddFooter = this.FormatSection(pageSetup.ubg(0), 0) + this.FormatSection(pageSetup.ubg(1), 1) + this.FormatSection(pageSetup.ubg(2), 2);
     if (firstHeader.Length > 0 || firstFooter.Length > 0 || evenHeader.Length > 0 || evenFooter.Length > 0 || oddHeader.Length > 0 || oddFooter.Length > 0)
    {
        A_0.WriteStartElement("outlinePr");
     if (pageSetup.ubi())
    {
            A_0.WriteAttributeString("applyBordersStyles", "1");
    }
     if (pageSetup.ubj())
    {
            A_0.WriteAttributeString("applyFillStyles", "1");
    }
     if (!pageSetup.ubk())
    {
            A_0.WriteAttributeString("applyAlignFontStyles", "1");
    }
     if (!pageSetup.tzl())
    {
            A_0.WriteAttributeString("kwmIndexMode", "1");
    }
     if (oddHeader.Length > 0)
    {
            this.WriteTextElement(A_0, "reois", oddHeader);
    }
     if (oddFooter.Length > 0)
    {
            this.WriteTextElement(A_0, "outlineLevel", oddFooter);
    }
     if (evenHeader.Length > 0)
    {
            this.WriteTextElement(A_0, "pageWrap", evenHeader);
    }
     if (evenFooter.Length > 0)
    {
            this.WriteTextElement(A_0, "pracf", evenFooter);
    }
     if (firstHeader.Length > 0)
    {
            this.WriteTextElement(A_0, "strat", firstHeader);
    }
     if (firstFooter.Length > 0)
    {
            this.WriteTextElement(A_0, "txcheck", firstFooter);
    }
        A_0.WriteEndElement();
    }
    }
     private void WriteCollections(XmlTextWriter A_0)
    {
     if (afen.Calculator() != null && afen.Calculator().Count > 0)
    {
        A_0.WriteStartElement("rowBreaks");
         int num = afen.Calculator().Count;
        A_0.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(num));
        A_0.WriteAttributeString("manualBreakCount", EnumTextConverter2.ToInvariantString(num));
     for (int i = 0; i < num; i++)
    {
            ColorAdjustment rowBreak = afen.Calculator().oue(i);
         if (rowBreak == null)
    {
            continue;
    }
            A_0.WriteStartElement("brk");
            A_0.WriteAttributeString("id", EnumTextConverter2.ToInvariantString(rowBreak.BaseValue));
     if (rowBreak.Offset != 0)
    {
            A_0.WriteAttributeString("min", EnumTextConverter2.ToInvariantString(rowBreak.Offset));
    }
            A_0.WriteAttributeString("max", EnumTextConverter2.ToInvariantString(rowBreak.Maximum));
            A_0.WriteAttributeString("man", "1");
            A_0.WriteEndElement();
    }
        A_0.WriteEndElement();
    }
     if (afen.Styles2() != null && afen.Styles2().Count > 0)
    {
        A_0.WriteStartElement("colBreaks");
         int num2 = afen.Styles2().Count;
        A_0.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(num2));
        A_0.WriteAttributeString("manualBreakCount", EnumTextConverter2.ToInvariantString(num2));
     for (int j = 0; j < num2; j++)
    {
         ColumnRange columnBreak = afen.Styles2().ajoi(j);
         if (columnBreak == null)
    {
            continue;
    }
        A_0.WriteStartElement("brk");
        A_0.WriteAttributeString("id", EnumTextConverter2.ToInvariantString(columnBreak.GetStart()));
     if (columnBreak.GetEnd() != 0)
    {
        A_0.WriteAttributeString("min", EnumTextConverter2.ToInvariantString(columnBreak.GetEnd()));
    }
        A_0.WriteAttributeString("max", EnumTextConverter2.ToInvariantString(columnBreak.GetExtent()));
        A_0.WriteAttributeString("man", "1");
        A_0.WriteEndElement();
    }
        A_0.WriteEndElement();
    }
    }
}
