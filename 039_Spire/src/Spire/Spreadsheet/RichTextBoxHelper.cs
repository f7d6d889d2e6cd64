/*
 * Copies the character formatting of a WPF FlowDocument onto the rich text of a spreadsheet range.
 * SetRichTextValue first stores the plain text in the cell. It then walks every Run in the
 * document and finds where that run's text sits in the cell text. For each run it builds a new
 * workbook font, marks it underlined when the run lies inside an Underline element, and passes it
 * to ConvertRunToIFont, which copies the run's style flags, family, colour and size before the
 * font is applied to that span. LogicalTreeUtility supplies the flat or recursive, type-filtered
 * child walk that both loops use.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using MellaRio.Core;
using MellaRio;

namespace Spire.Spreadsheet
{
    public static class RichTextBoxHelper
    {
        /// <summary>
        /// 设置单元格值为富文本
        /// </summary>
        public static void SetRichTextValue(IXLSRange range, FlowDocument flowdocument, string formattedtext)
        {
            IFont font = null;
            int sFontIndex = 0, eFontIndex = 0;
            // The cell text must be set before the loop, because each run's span is found by
            // searching this stored text.
            range.RichText.Text = formattedtext;

            foreach (Run oRun in LogicalTreeUtility.GetChildren<Run>(flowdocument, true))
            {
                // IndexOf gives the first match, so a run whose text also appears earlier in the
                // cell is mapped to that earlier position; for "Hello World" and run "World",
                // start is 6 and end is 11.
                sFontIndex = range.RichText.Text.IndexOf(oRun.Text);
                eFontIndex = sFontIndex + oRun.Text.Length;
                // A fresh font for each run keeps one run's flags from carrying over to the next.
                font = range.Worksheet.Workbook.CreateFont();
                // Underlining from an enclosing Underline element is found by scanning every
                // Underline in the document and matching runs by reference.
                foreach (Underline oUnderline in LogicalTreeUtility.GetChildren<Underline>(flowdocument, true))
                {
                    foreach (Run oRun2 in LogicalTreeUtility.GetChildren<Run>(oUnderline, true))
                    {
                        if (oRun == oRun2)
                        {
                            font.Underline = FontUnderlineType.Single;
                            continue;
                        }
                    }
                }
                // End is clamped to the last character index: with an 11-character text and end
                // 11, end becomes 10.
                if (eFontIndex >= range.RichText.Text.Length)
                {
                    eFontIndex = range.RichText.Text.Length - 1;
                }
                range.RichText.SetFont(sFontIndex, eFontIndex, ConvertRunToIFont(oRun, font));
            }
        }
        /// <summary>
        /// 由字体设置对象生成IFont对象
        /// </summary>
        public static IFont ConvertRunToIFont(Run run, IFont fontstyle)
        {
            // The passed font is modified in place and returned, not copied.
            IFont font = fontstyle;

            // Flags are only ever set to true here, never cleared, so an underline already set by
            // the caller survives.
            if (run.FontWeight == FontWeights.Bold)
            {
                font.IsBold = true;
            }
            if (run.BaselineAlignment == BaselineAlignment.Subscript)
            {
                font.IsSubscript = true;
            }

            if (run.BaselineAlignment == BaselineAlignment.Superscript)
            {
                font.IsSuperscript = true;
            }
            if (run.TextDecorations == TextDecorations.Strikethrough)
            {
                font.IsStrikethrough = true;
            }
            if (run.FontStyle == FontStyles.Italic)
            {
                font.IsItalic = true;
            }
            if (run.TextDecorations == TextDecorations.Underline)
            {
                font.Underline = FontUnderlineType.Single;
            }
            // The family's ToString value becomes the font name.
            font.FontName = run.FontFamily.ToString();
            // Foreground is read as a solid brush; its ARGB channels are copied one by one into a
            // System.Drawing colour.
            SolidColorBrush ss = run.Foreground as SolidColorBrush;
            font.Color = System.Drawing.Color.FromArgb(ss.Color.A, ss.Color.R, ss.Color.G, ss.Color.B);
            // The run's size is scaled by 0.8, so a FontSize of 15 becomes 12.
            font.Size = run.FontSize * 0.8;
            return font;
        }
        /// <summary>
        /// 辅助LogicalTreeHelper.GetChildren相关方法类
        /// </summary>
        public static class LogicalTreeUtility
        {
            /// <summary>
            /// 获取FlowDocument子对象
            /// </summary>
            public static System.Collections.IEnumerable GetChildren(DependencyObject obj, bool allChildrenInHierachy)
            {
                // The non-recursive case returns the direct logical children unchanged.
                if (!allChildrenInHierachy)
                {
                    return LogicalTreeHelper.GetChildren(obj);
                }
                // The recursive case flattens the whole subtree in depth-first pre-order: a
                // Paragraph holding a Bold holding a Run yields Paragraph, Bold, Run.
                List<object> list = new List<object>();
                GetChildren(obj, list);
                return list;
            }

            /// <summary>
            /// 递归FlowDocument
            /// </summary>
            private static void GetChildren(DependencyObject A_0, List<object> A_1)
            {
                foreach (object obj in LogicalTreeHelper.GetChildren(A_0))
                {
                    A_1.Add(obj);
                    // Children that are not DependencyObjects are still added but are not
                    // descended into.
                    if (obj is DependencyObject)
                    {
                        GetChildren(obj as DependencyObject, A_1);
                    }
                }
            }
            /// <summary>
            /// 获取FlowDocument子对象
            /// </summary>
            public static IEnumerable<ReturnType> GetChildren<ReturnType>(DependencyObject obj, bool allChildrenInHierachy)
            {
                // Filtering is lazy and keeps only items of ReturnType, so callers receive typed
                // elements in tree order.
                System.Collections.IEnumerator enumerator = GetChildren(obj, allChildrenInHierachy).GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current is ReturnType)
                    {
                        yield return (ReturnType)enumerator.Current;
                    }
                }
                yield break;
            }
        }

    }

}
