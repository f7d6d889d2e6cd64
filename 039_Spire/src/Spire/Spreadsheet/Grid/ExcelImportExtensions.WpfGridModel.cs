/*
 * Converts a MellaRio workbook into WPF grid models, one SpreadsheetGridModel per worksheet, and
 * registers each model with the grid formula engine. Helpers in this part turn hyperlinks into
 * read-only hyperlink cells and rich-text cell values into FlowDocument paragraphs.
 * Workbook-internal link targets are resolved into a range address stored in CellValue2, with the
 * display text in CellValue. These targets can be percent-encoded sheet references or sheet-level
 * and workbook-level defined names. Rich text is split into Runs where the font changes or a
 * newline appears: IsFormatSame decides where to split, and AppendFormat copies the font
 * attributes onto each Run.
 */
using Color = System.Windows.Media.Color;
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Documents;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
namespace Spire.Spreadsheet.Grid
{
    public static partial class ExcelImportExtensions
    {
        /// <summary>
        /// Writes each hyperlink of targetSheet into the matching model cell, using sourceSheet as
        /// the workbook for resolving sheet-qualified targets. Unlike ApplyHyperlinkStyle, a failed
        /// sheet-qualified lookup falls back to the sheet name instead of throwing, and
        /// ApplyCellFormatting is run for every hyperlink cell.
        /// </summary>
        private static void ImportHyperlinkCells(IWorksheet targetSheet, IWorkbook sourceSheet, SpreadsheetGridModel model)
        {
            string address = string.Empty;
            IHyperLinks hyperlinks = targetSheet.HyperLinks;
            for (int i = 0; i < hyperlinks.Count; i++)
            {
                IHyperLink hyperlink = hyperlinks[i];
                // Reset for each hyperlink, so a type other than Url or Workbook leaves CellValue2
                // empty rather than carrying over the previous link's address.
                address = String.Empty;
                switch (hyperlink.Type)
                {
                    case MellaRio.HyperLinkType.Url:
                        address = hyperlink.Address;
                        break;
                    case MellaRio.HyperLinkType.Workbook:
                        address = hyperlink.Address;
                        // An encoded '#' marks a sheet-qualified target. For example, "Q%231!B2"
                        // is split at the first '!' into sheet "Q#1" and range "B2", and the
                        // workbook is then asked for that range's global address.
                        if (hyperlink.Address.Contains("%23"))
                        {
                            string worksheetName = hyperlink.Address.Substring(0, hyperlink.Address.IndexOf('!'));
                            worksheetName = worksheetName.Replace("%23", "#");
                            string rangName = hyperlink.Address.Substring(hyperlink.Address.IndexOf('!') + 1);
                            try
                            {
                                address = sourceSheet.Worksheets[worksheetName].Range[rangName].RangeGlobalAddress;
                            }
                            catch (Exception)
                            {
                                // If the sheet or range lookup throws, the link points at the
                                // decoded sheet name alone.
                                address = worksheetName;
                            }
                        }
                        else if (((XlsWorksheet)targetSheet).Names.Contains(hyperlink.Address))
                        {
                            // Sheet-level defined names are checked before workbook-level ones, so
                            // a local name shadows a global name with the same text. The link
                            // target is the first cell of the range the name refers to, and if
                            // that range has no cells, address keeps the raw hyperlink address.
                            INamedRange namedLink = ((XlsWorksheet)targetSheet).Names[hyperlink.Address];
                            var link = targetSheet[namedLink.Value].Cells.ToList();
                            if (link.Count > 0)
                            {
                                address = ((XlsRange)link[0]).RangeAddress;
                            }
                        }
                        else if (((ITabSheet)targetSheet).Workbook.Names.Contains(hyperlink.Address))
                        {
                            INamedRange namedLink = ((ITabSheet)targetSheet).Workbook.Names[hyperlink.Address];
                            var link = targetSheet[namedLink.Value].Cells.ToList();
                            if (link.Count > 0)
                            {
                                address = ((XlsRange)link[0]).RangeAddress;
                            }
                        }
                        // Only these two escapes are decoded; any other percent escape stays in
                        // the address as is.
                        address = address.Replace("%23", "#");
                        address = address.Replace("%2C", ",");
                        break;
                    default:
                        break;
                }

                // The hyperlink is placed in the top-left cell of its range, indexing the model
                // with the row and column numbers the worksheet range reports.
                GridStyleInfo info = model[hyperlink.Range.Row, hyperlink.Range.Column];
                info.CellType = "HyperLinkReference";
                info.CellValue = hyperlink.TextToDisplay;
                info.CellValue2 = address;
                info.ReadOnly = true;
                ApplyCellFormatting(hyperlink.Range, info, targetSheet);
            }
        }

        /// <summary>
        /// Per-cell counterpart of ImportHyperlinkCells: only the first hyperlink of xlsRange is
        /// used, and info is left untouched when the range has none. Addresses are resolved in the
        /// same order, but the sheet-qualified lookup has no fallback, so any exception from it
        /// reaches the caller. No cell formatting is applied here.
        /// </summary>
        internal static void ApplyHyperlinkStyle(IWorkbook xlsWorkbook, IWorksheet xlsWorkSheet, MellaRio.Core.IXLSRange xlsRange, GridStyleInfo info)
        {
            if (((XlsRange)xlsRange).Hyperlinks.Count > 0)
            {
                IHyperLink hyperlink = ((XlsRange)xlsRange).Hyperlinks[0];
                string address = string.Empty;
                MellaRio.HyperLinkType hyperLinkType = hyperlink.Type;
                if (hyperLinkType == MellaRio.HyperLinkType.Url)
                {
                    address = hyperlink.Address;
                }
                else
                {
                    if (hyperLinkType == MellaRio.HyperLinkType.Workbook)
                    {
                        address = hyperlink.Address;
                        if (hyperlink.Address.Contains("%23"))
                        {
                            string worksheetName = hyperlink.Address.Substring(0, hyperlink.Address.IndexOf('!'));
                            worksheetName = worksheetName.Replace("%23", "#");
                            string rangName = hyperlink.Address.Substring(hyperlink.Address.IndexOf('!') + 1);
                            address = xlsWorkbook.Worksheets[worksheetName].Range[rangName].RangeGlobalAddress;
                        }
                        else
                        {
                            if (((XlsWorksheet)xlsWorkSheet).Names.Contains(hyperlink.Address))
                            {
                                INamedRange namedLink = ((XlsWorksheet)xlsWorkSheet).Names[hyperlink.Address];
                                var link = xlsWorkSheet[namedLink.Value].Cells.ToList();
                                if (link.Count > 0)
                                {
                                    address = ((XlsRange)link[0]).RangeAddress;
                                }
                            }
                            else if (((ITabSheet)xlsWorkSheet).Workbook.Names.Contains(hyperlink.Address))
                            {
                                INamedRange namedLink = ((ITabSheet)xlsWorkSheet).Workbook.Names[hyperlink.Address];
                                var link = xlsWorkSheet[namedLink.Value].Cells.ToList();
                                if (link.Count > 0)
                                {
                                    address = ((XlsRange)link[0]).RangeAddress;
                                }
                            }
                        }
                        address = address.Replace("%23", "#");
                        address = address.Replace("%2C", ",");
                    }
                }

                // Same cell layout as the bulk import: display text in CellValue, the resolved
                // target in CellValue2, and the cell locked against editing.
                info.CellType = "HyperLinkReference";
                info.CellValue = hyperlink.TextToDisplay;
                info.ReadOnly = true;
                info.CellValue2 = address;
            }
        }

        /// <summary>
        /// Imports without a per-cell handler by passing null to the handler overload.
        /// </summary>
        internal static SpreadsheetGridModel[] ImportGridModels(SpreadSheetInfo spreadSheetInfo, IWorkbook excelWorkBook)
        {
            return ImportGridModelsWithHandler(spreadSheetInfo, excelWorkBook, null);
        }

        /// <summary>
        /// Builds the models in workbook order, so element j of the result belongs to
        /// Worksheets[j]. eventHandler is handed to every cell import unchanged and may be null.
        /// </summary>
        internal static SpreadsheetGridModel[] ImportGridModelsWithHandler(SpreadSheetInfo spreadSheetInfo, IWorkbook excelWorkBook, ImportSpreadCellFromExcelHandler eventHandler)
        {
            int sheetCount = 0;
            if (excelWorkBook == null)
            {
                throw new ArgumentNullException("CreateWPFSheets");
            }
            sheetCount = excelWorkBook.Worksheets.Count;
            SpreadsheetGridModel[] workSheetCollection = new SpreadsheetGridModel[sheetCount];
            int sheetID = 1;
            for (int j = 0; j < sheetCount; j++)
            {
                SpreadsheetGridModel sheet = new SpreadsheetGridModel();
                // Cells are imported first, the model is then registered with the formula engine
                // under the worksheet's name, and the engine and grid options are set on it
                // afterward.
                ImportSheetCells(sheet, excelWorkBook, excelWorkBook.Worksheets[j], eventHandler);
                GridFormulaEngine.RegisterSheetCell(((ITabSheet)excelWorkBook.Worksheets[j]).Name, sheet, sheetID);
                sheet.FormulaEngine.SupportBlanksInSheetNames = true;
                sheet.FormulaEngine.UseNoAmpersandQuotes = true;
                sheet.Options.AllowExcelLikeResizing = true;
                sheet.TableStyle.CellType = "SpreadsheetGridStyleInfo";
                workSheetCollection[j] = sheet;
            }
            return workSheetCollection;
        }

        /// <summary>
        /// Returns true when two fonts match on bold, italic, underline, vertical alignment,
        /// strikethrough, color, size and superscript, stopping at the first mismatch. Font name
        /// and subscript are not compared, so characters that differ only in those count as the
        /// same format and end up in one Run.
        /// </summary>
        public static bool IsFormatSame(MellaRio.Core.IFont char1, MellaRio.Core.IFont char2)
        {
            bool isFormatSame = true;
            if (char1.IsBold != char2.IsBold)
            {
                isFormatSame = false;
            }
            else
            {
                if (char1.IsItalic != char2.IsItalic)
                {
                    isFormatSame = false;
                }
                else
                {
                    if (char1.Underline != char2.Underline)
                    {
                        isFormatSame = false;
                    }
                    else
                    {
                        if (char1.VerticalAlignment != char2.VerticalAlignment)
                        {
                            isFormatSame = false;
                        }
                        else
                        {
                            if (char1.IsStrikethrough != char2.IsStrikethrough)
                            {
                                isFormatSame = false;
                            }
                            else
                            {
                                if (char1.Color != char2.Color)
                                {
                                    isFormatSame = false;
                                }
                                else
                                {
                                    if (char1.Size != char2.Size)
                                    {
                                        isFormatSame = false;
                                    }
                                    else
                                    {
                                        if (char1.IsSuperscript != char2.IsSuperscript)
                                        {
                                            isFormatSame = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return isFormatSame;
        }
        /// <summary>
        /// Copies font attributes onto run and returns the same instance. Strikethrough wins over
        /// underline, because underline is set only when strikethrough is off. Superscript is
        /// applied after subscript, so it wins when both flags are set. Attributes that are off are
        /// not reset, so a run that is already bold stays bold.
        /// </summary>
        public static Run AppendFormat(MellaRio.Core.IFont charfont, Run run)
        {
            if (charfont.IsBold)
                run.FontWeight = System.Windows.FontWeights.Bold;
            if (charfont.IsStrikethrough)
                run.TextDecorations = System.Windows.TextDecorations.Strikethrough;
            if (!charfont.IsStrikethrough)
            {
                if (charfont.Underline != FontUnderlineType.None)
                    run.TextDecorations = System.Windows.TextDecorations.Underline;
            }
            if (charfont.IsSubscript)
                run.BaselineAlignment = System.Windows.BaselineAlignment.Subscript;
            if (charfont.IsItalic)
                run.FontStyle = System.Windows.FontStyles.Italic;
            if (charfont.IsStrikethrough)
                run.TextDecorations = System.Windows.TextDecorations.Strikethrough;
            if (charfont.IsSuperscript)
                run.BaselineAlignment = System.Windows.BaselineAlignment.Superscript;
            run.FontFamily = new FontFamily(charfont.FontName);
            run.Foreground = new SolidColorBrush(Color.FromArgb(charfont.Color.A, charfont.Color.R, charfont.Color.G, charfont.Color.B));
            // The font size is multiplied by 1.2, so a size of 10 becomes FontSize 12.
            run.FontSize = charfont.Size * 1.2;
            return run;
        }

        /// <summary>
        /// Collects characters into tempstr while the next character has the same format or is a
        /// space, and emits a Run at each format change. A newline or the end of the text closes
        /// the current paragraph and adds it to the document. Text shorter than two characters
        /// never enters the loop, so it yields an empty FlowDocument.
        /// </summary>
        public static FlowDocument ConvertCellValueToParagraph(MellaRio.Core.IRichTextString RichText)
        {
            FlowDocument datainfo = new FlowDocument();
            Paragraph paragraph = new Paragraph();
            int cellvaluelength = RichText.Text.Length;
            bool isendoftext = false;
            System.Text.StringBuilder tempstr = new System.Text.StringBuilder();
            // True when character i still has to be appended because the previous step emitted a
            // Run. It turns false once i+1 has been appended, so the next iteration does not add
            // the same character twice.
            bool isconsecutivenewline = true;
            for (int i = 0; i < cellvaluelength - 1; i++)
            {
                if (isconsecutivenewline)
                {
                    tempstr.Append(RichText.Text[i]);
                }
                // At the second-to-last index the final character is appended here, because the
                // loop never reaches it as i. For "ab", i=0 appends 'a' and then 'b', and the
                // end-of-text flag makes the code below emit a single Run "ab" and close the
                // paragraph.
                if (i == cellvaluelength - 2)
                {
                    tempstr.Append(RichText.Text[i + 1]);
                    isconsecutivenewline = false;
                    isendoftext = true;
                }

                // The next character joins the current run when its font matches and it is not a
                // newline; the end-of-text flag stops merging once the last character has already
                // been taken.
                if (IsFormatSame(RichText.GetFont(i), RichText.GetFont(i + 1)) && !isendoftext && RichText.Text[i + 1].ToString() != "\n")
                {
                    tempstr.Append(RichText.Text[i + 1]);
                    isconsecutivenewline = false;
                    continue;
                }

                // A following space joins the current run whatever its font.
                if (RichText.Text[i + 1].ToString() == " " && !isendoftext)
                {
                    tempstr.Append(RichText.Text[i + 1]);
                    isconsecutivenewline = false;
                    continue;
                }

                Run run = new Run(tempstr.ToString());
                // The Run's format is taken from the font at the first position where its text
                // occurs in the full string.
                paragraph.Inlines.Add(AppendFormat(RichText.GetFont(RichText.Text.IndexOf(run.Text)), run));
                isconsecutivenewline = true;
                tempstr.Clear();

                // A newline ends the paragraph, and i is advanced one extra step so the newline
                // character itself is skipped and not put into any Run.
                if (RichText.Text[i + 1].ToString() == "\n" || isendoftext)
                {
                    datainfo.Blocks.Add(paragraph);
                    paragraph = new Paragraph();
                    isconsecutivenewline = true;
                    tempstr.Clear();
                    i = i + 1;
                    isendoftext = false;
                }
            }
            return datainfo;
        }

        /// <summary>
        /// Forwards to ApplyExcelCellToGridStyle with its boolean argument fixed to true.
        /// </summary>
        internal static void ApplyCellStyle(SpreadsheetGridStyleInfo gridCellStyle, IWorksheet worksheet, IXLSRange cell, ImportSpreadCellFromExcelHandler eventHandler)
        {
            ApplyExcelCellToGridStyle(gridCellStyle, worksheet, cell, true, eventHandler);
        }
    }
}
