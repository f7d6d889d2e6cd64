using System;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class BorderReader : XlsObject
{
#if MELLARIO_BORDERREADER7_READPRINTOPTIONS_COPY // second rendering of BorderReader-MellaRio.cs ReadPrintOptions (built there)
    private void ReadPrintOptions(XmlReader A_0, XlsWorksheet A_1)
    {
        XlsPageSetup xlsPageSetup = null;
        int num = 0;
        int num2 = 0;
        if (A_0 == null)
        {
            throw new ArgumentNullException(TempLocalization.aamh(-501721274));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(TempLocalization.aamh(-501721274));
        }
        A_0.MoveToElement();
        if (A_0.IsEmptyElement)
        {
            return;
        }
        A_0.Read();
        xlsPageSetup = (XlsPageSetup)A_1.PageSetup;
        xlsPageSetup.PaperSize = PaperSizeType.PaperLetter;
        while (A_0.NodeType != XmlNodeType.EndElement)
        {
            if (A_0.LocalName == TempLocalization.aamh(-501720939) && A_0.NamespaceURI == TempLocalization.aamh(-591419005))
            {
                A_0.Read();
                xlsPageSetup.Copies = XmlConvert.ToInt32(A_0.Value);
                A_0.Read();
            }
            if (A_0.LocalName == TempLocalization.aamh(-501721479) && A_0.NamespaceURI == TempLocalization.aamh(-591419005))
            {
                A_0.Read();
                xlsPageSetup.PrintQuality = XmlConvert.ToInt32(A_0.Value);
                A_0.Skip();
            }
            if (A_0.LocalName == TempLocalization.aamh(-501721260) && A_0.NamespaceURI == TempLocalization.aamh(-591419005))
            {
                A_0.Read();
                xlsPageSetup.PaperSize = (PaperSizeType)XmlConvert.ToInt16(A_0.Value);
                A_0.Skip();
            }
            if (A_0.LocalName == TempLocalization.aamh(-501720855) && A_0.NamespaceURI == TempLocalization.aamh(-591419005))
            {
                A_0.Read();
                xlsPageSetup.FitToPagesWide = XmlConvert.ToInt32(A_0.Value);
                A_0.Skip();
            }
            if (A_0.LocalName == TempLocalization.aamh(-501720827) && A_0.NamespaceURI == TempLocalization.aamh(-591419005))
            {
                A_0.Read();
                xlsPageSetup.FitToPagesTall = XmlConvert.ToInt32(A_0.Value);
                A_0.Skip();
            }
            if (A_0.LocalName == TempLocalization.aamh(-501720851) && A_0.NamespaceURI == TempLocalization.aamh(-591419005))
            {
                A_0.Read();
                xlsPageSetup.Zoom = XmlConvert.ToInt32(A_0.Value);
                A_0.Skip();
            }
            if (A_0.LocalName == TempLocalization.aamh(-501722210) && A_0.NamespaceURI == TempLocalization.aamh(-591419005))
            {
                xlsPageSetup.IsPrintGridlines = true;
            }
            if (A_0.LocalName == TempLocalization.aamh(-501720886) && A_0.NamespaceURI == TempLocalization.aamh(-591419005))
            {
                xlsPageSetup.BlackAndWhite = true;
            }
            if (A_0.LocalName == TempLocalization.aamh(-501721111) && A_0.NamespaceURI == TempLocalization.aamh(-591419005))
            {
                xlsPageSetup.Draft = true;
            }
            if (A_0.LocalName == TempLocalization.aamh(-501720864) && A_0.NamespaceURI == TempLocalization.aamh(-591419005))
            {
                xlsPageSetup.IsPrintGridlines = true;
            }
            if (A_0.LocalName == TempLocalization.aamh(-501720867) && A_0.NamespaceURI == TempLocalization.aamh(-591419005))
            {
                A_0.Read();
                num = Array.IndexOf(BorderLineNames.awqb, A_0.Value);
                if (num != -1)
                {
                    xlsPageSetup.PrintComments = (PrintCommentType)num;
                }
                A_0.Skip();
            }
            if (A_0.LocalName == TempLocalization.aamh(-501722207) && A_0.NamespaceURI == TempLocalization.aamh(-591419005))
            {
                A_0.Read();
                num2 = Array.IndexOf(BorderLineNames.awqc, A_0.Value);
                if (num2 != -1)
                {
                    xlsPageSetup.PrintErrors = (PrintErrorsType)num2;
                }
                A_0.Skip();
            }
            if (A_0.LocalName == TempLocalization.aamh(-501721270) && A_0.NamespaceURI == TempLocalization.aamh(-591419005))
            {
                A_1.PageSetup.Order = OrderType.OverThenDown;
            }
            A_0.Skip();
        }
    }
#endif

    private void ReadAutoFilter(XmlReader A_0, INameRanges A_1, int A_2)
    {
        INamedRange iNamedRange = null;
        IWorksheet worksheet = null;
        if (A_0 == null)
        {
            throw new ArgumentNullException(TempLocalization.aamh(-501721232));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(TempLocalization.aamh(-501721232));
        }
        if (A_0.IsEmptyElement)
        {
            return;
        }
        A_0.Read();
        while (A_0.NodeType != XmlNodeType.EndElement)
        {
            if (A_0.LocalName == TempLocalization.aamh(-501721232) && A_0.NamespaceURI == TempLocalization.aamh(-501721232))
            {
                ReadDefinedName(A_0, A_1, A_2);
            }
            A_0.Skip();
        }
        iNamedRange = A_1[TempLocalization.aamh(-501721232)];
        worksheet = A_1.ParentWorksheet;
        if (iNamedRange != null && worksheet != null)
        {
            worksheet.AutoFilters.Range = iNamedRange.RefersToRange;
        }
    }

    private void ReadDefinedName(XmlReader A_0, INameRanges A_1, int A_2)
    {
        NameRecord nameRecord = null;
        XlsName xlsName = null;
        string text = null;
        if (A_0 == null)
        {
            throw new ArgumentNullException(TempLocalization.aamh(-501722200));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(TempLocalization.aamh(-501722200));
        }
        if (A_2 < 0)
        {
            throw new ArgumentNullException(TempLocalization.aamh(-501722200));
        }
        nameRecord = (NameRecord)RecordFactory.CreateRecord(TBIFFRecord.Name);
        if (A_0.MoveToAttribute(TempLocalization.aamh(-501722200), TempLocalization.aamh(-501722200)))
        {
            nameRecord.Hidden = XmlConvert.ToBoolean(A_0.Value);
        }
        A_0.MoveToAttribute(TempLocalization.aamh(-501722200), TempLocalization.aamh(-501722200));
        nameRecord.Name = A_0.Value;
        A_0.MoveToAttribute(TempLocalization.aamh(-501722200), TempLocalization.aamh(-501722200));
        aaly.Add(A_0.Value);
        nameRecord.DataLength = (ushort)A_2;
        xlsName = new XlsName(ReservedHandle, A_1, nameRecord);
        text = A_0.Value;
        if (text[0] == '=')
        {
            text = A_0.Value.Substring(1);
        }
        xlsName.SetFormulaTokens(aama.ParseFormula(text, null, null, 0, 0, true));
        A_1.Add(xlsName);
        A_0.MoveToElement();
    }

    private void ReadComment(XmlReader A_0, XlsComment A_1, int A_2)
    {
        RichTextString2 textObject;
        if (A_0 == null)
        {
            throw new ArgumentNullException(TempLocalization.aamh(-501722200));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(TempLocalization.aamh(-501722200));
        }
        if (A_0.MoveToAttribute(TempLocalization.aamh(-501722200), TempLocalization.aamh(-501722200)))
        {
            A_1.Author = A_0.Value;
        }
        if (A_0.MoveToAttribute(TempLocalization.aamh(-501721101), TempLocalization.aamh(-501722200)))
        {
            A_1.IsVisible = XmlConvert.ToBoolean(A_0.Value);
        }
        A_1.ShapeType = ExcelShapeType.Comment;
        A_0.MoveToElement();
        if (A_0.IsEmptyElement)
        {
            return;
        }
        A_0.Read();
        while (A_0.NodeType != XmlNodeType.EndElement)
        {
            if (A_0.LocalName == TempLocalization.aamh(-501722210) && A_0.NamespaceURI == TempLocalization.aamh(-501722200))
            {
                textObject = ((RichTextString)A_1.RichText).TextObject;
                ReadElementContent(A_0, A_2, textObject);
            }
            A_0.Skip();
        }
    }
}
