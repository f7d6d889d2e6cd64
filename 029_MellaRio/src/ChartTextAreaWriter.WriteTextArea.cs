/*
 * Writes a chart text area to XML as nested elements whose names all come from
 * RecordTableEnumerator.fTo(4, n). WriteTextArea and WriteTextAreaElement both start with a
 * rotation element from WriteTextRotation. WriteTextArea then writes a single font element, while
 * WriteTextAreaElement writes the text through WriteTextLines. WriteTextLines uses the stored
 * character runs (WriteRuns) when there are any, and otherwise splits the text on line feeds and
 * writes each piece with WriteTextRun. WriteDataLabels chooses between WriteChartTextArea and
 * WriteTextAreaElement by whether the text area carries a formula, and every method here closes
 * each element it opens.
 */
using System;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartTextAreaWriter
{
            /// <summary>
            /// Unlike the other writers, a null text area is not an error here: nothing is written.
            /// A null writer or workbook still throws.
            /// </summary>
            private static void WriteTextArea(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
            {
                if (writer == null)
                {
                    throw new ArgumentNullException("writer");
                }
                if (workbook == null)
                {
                    throw new ArgumentNullException("workbookImpl");
                }
                if (textArea == null)
                {
                    return;
                }
                // Three elements stay open after this line: the outer one, the fTo(4, 101) one and
                // the fTo(4, 112) one. They close in reverse order in the three WriteEndElement
                // calls at the end.
                writer.WriteStartElement( RecordTableEnumerator.fTo(4, 158), RecordTableEnumerator.fTo(4, 158));
                WriteTextRotation(writer, textArea);
                writer.WriteStartElement( RecordTableEnumerator.fTo(4, 158), RecordTableEnumerator.fTo(4, 158));
                writer.WriteEndElement();
                writer.WriteStartElement( RecordTableEnumerator.fTo(4, 101), RecordTableEnumerator.fTo(4, 101));
                writer.WriteStartElement( RecordTableEnumerator.fTo(4, 112), RecordTableEnumerator.fTo(4, 112));
                WriteFontElement(writer, textArea, RecordTableEnumerator.fTo(4, 159), workbook, scale);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            /// <summary>
            /// Wraps the label content in an fTo(4, 11) element.
            /// </summary>
            internal static void WriteDataLabels(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
            {
                if (writer == null)
                {
                    throw new ArgumentNullException("writer");
                }
                if (textArea == null)
                {
                    throw new ArgumentNullException("textArea");
                }
                writer.WriteStartElement( RecordTableEnumerator.fTo(4, 11), RecordTableEnumerator.fTo(4, 11));
                // hasFormula is true if the object is an XlsChartTextArea with IsFormula set, or
                // else an XlsChartDataLabels with HasFormula set. Any other implementation takes
                // the plain-text path.
                bool hasFormula = false;
                XlsChartTextArea chartTextArea = textArea as XlsChartTextArea;
                if (chartTextArea != null && chartTextArea.IsFormula)
                {
                    hasFormula = true;
                }
                else
                {
                    XlsChartDataLabels dataLabels = textArea as XlsChartDataLabels;
                    if (dataLabels != null && dataLabels.HasFormula)
                    {
                        hasFormula = true;
                    }
                }
                if (hasFormula)
                {
                    WriteChartTextArea(writer, textArea);
                }
                else
                {
                    // WriteTextAreaElement opens its own element named by the passed name, fTo(4,
                    // 11), inside the wrapper opened above.
                    WriteTextAreaElement(writer, textArea, workbook, RecordTableEnumerator.fTo(4, 11), scale);
                }
                writer.WriteEndElement();
            }

            /// <summary>
            /// Writes the rotation element, an empty fTo(4, 158) element and then the text lines,
            /// in that order, inside an element named elementName.
            /// </summary>
            public static void WriteTextAreaElement(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, string elementName, double scale)
            {
                if (writer == null)
                {
                    throw new ArgumentNullException("writer");
                }
                if (textArea == null)
                {
                    throw new ArgumentNullException("textArea");
                }
                writer.WriteStartElement(elementName, RecordTableEnumerator.fTo(4, 11));
                WriteTextRotation(writer, textArea);
                WriteEmptyElement(writer, textArea);
                WriteTextLines(writer, textArea, workbook, scale);
                writer.WriteEndElement();
            }

            /// <summary>
            /// Always writes the rotation element. The angle attribute is added only when
            /// HasTextRotation is true.
            /// </summary>
            public static void WriteTextRotation(XmlWriter writer, IChartTextArea textArea)
            {
                if (writer == null)
                {
                    throw new ArgumentNullException("writer");
                }
                if (textArea == null)
                {
                    throw new ArgumentNullException("textArea");
                }
                writer.WriteStartElement( RecordTableEnumerator.fTo(4, 115), RecordTableEnumerator.fTo(4, 115));
                // The text area must also implement IChartTextAreaExtended. Otherwise the cast
                // yields null and reading HasTextRotation throws NullReferenceException.
                IChartTextAreaExtended extendedTextArea = textArea as IChartTextAreaExtended;
                if (extendedTextArea.HasTextRotation)
                {
                    // The angle is scaled by 60000. For example, an angle of 45 is written as
                    // 2700000 and an angle of -90 as -5400000.
                    int num = extendedTextArea.TextRotationAngle * 60000;
                    writer.WriteAttributeString( RecordTableEnumerator.fTo(4, 117), num.ToString());
                }
                writer.WriteEndElement();
            }

            private static void WriteEmptyElement(XmlWriter writer, IChartTextArea textArea)
            {
                if (writer == null)
                {
                    throw new ArgumentNullException("writer");
                }
                if (textArea == null)
                {
                    throw new ArgumentNullException("textArea");
                }
                writer.WriteStartElement( RecordTableEnumerator.fTo(4, 158), RecordTableEnumerator.fTo(4, 158));
                writer.WriteEndElement();
            }

            /// <summary>
            /// Stored runs take priority over splitting on line breaks. Only an XlsChartTextArea
            /// with a non-null, non-empty entry array reaches WriteRuns.
            /// </summary>
            private static void WriteTextLines(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
            {
                if (writer == null)
                {
                    throw new ArgumentNullException("writer");
                }
                if (textArea == null)
                {
                    throw new ArgumentNullException("textArea");
                }
                XlsChartTextArea chartTextArea = textArea as XlsChartTextArea;
                if (chartTextArea != null && chartTextArea.ChartAlRuns != null && chartTextArea.ChartAlRuns.Entries != null && chartTextArea.ChartAlRuns.Entries.Length > 0)
                {
                    WriteRuns(writer, textArea, workbook, scale);
                    return;
                }
                // Splitting keeps empty pieces. For example, "A\nB" gives two runs, "A\n" gives
                // "A" and an empty run, and an empty Text gives one empty run.
                string[] array = textArea.Text.Split(new char[]
                {
                '\n'
                });
                for (int i = 0; i < array.Length; i++)
                {
                    WriteTextRun(writer, textArea, array[i], workbook, scale);
                }
            }

            /// <summary>
            /// Writes every stored run inside one fTo(4, 124) element, so all runs share the single
            /// leading fTo(4, 20) element written first.
            /// </summary>
            private static void WriteRuns(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
            {
                if (writer == null)
                {
                    throw new ArgumentNullException("writer");
                }
                if (textArea == null)
                {
                    throw new ArgumentNullException("textArea");
                }
                if (workbook == null)
                {
                    throw new ArgumentNullException("workbookImpl");
                }
                // This cast relies on WriteTextLines having already checked that textArea is an
                // XlsChartTextArea with entries. Called directly with any other type,
                // chartTextArea is null and the loop throws.
                XlsChartTextArea chartTextArea = textArea as XlsChartTextArea;
                writer.WriteStartElement( RecordTableEnumerator.fTo(4, 124), RecordTableEnumerator.fTo(4, 124));
                writer.WriteStartElement( RecordTableEnumerator.fTo(4, 20), RecordTableEnumerator.fTo(4, 20));
                writer.WriteStartElement( RecordTableEnumerator.fTo(4, 158), RecordTableEnumerator.fTo(4, 158));
                writer.WriteEndElement();
                writer.WriteEndElement();
                int i = 0;
                while (i < chartTextArea.ChartAlRuns.Entries.Length)
                {
                    writer.WriteStartElement( RecordTableEnumerator.fTo(4, 173), RecordTableEnumerator.fTo(4, 173));
                    int start = chartTextArea.ChartAlRuns.Entries[i].FirstCharIndex;
                    int length;
                    // A run reaches from its FirstCharIndex to the next entry's FirstCharIndex,
                    // and the last run reaches to the end of Text. For example, with Text "Hello
                    // World" and entries at 0 and 6, the runs are "Hello " and "World".
                    // FirstCharIndex values must ascend and stay within Text, or Substring throws
                    // ArgumentOutOfRangeException.
                    if (i < chartTextArea.ChartAlRuns.Entries.Length - 1)
                    {
                        length = chartTextArea.ChartAlRuns.Entries[i + 1].FirstCharIndex - start;
                    }
                    else
                    {
                        length = textArea.Text.Length - chartTextArea.ChartAlRuns.Entries[i].FirstCharIndex;
                    }
                    string value = textArea.Text.Substring(start, length);
                    // SetFontIndex is called on the same object passed to WriteFontElement just
                    // before it, so this order must stay. After the loop, the text area keeps the
                    // last entry's font index.
                    chartTextArea.SetFontIndex(chartTextArea.ChartAlRuns.Entries[i].FontIndex);
                    WriteFontElement(writer, textArea, RecordTableEnumerator.fTo(4, 20), workbook, scale);
                    // The run text goes into an inner element with the same fTo(4, 173) name as
                    // the run element opened at the top of the loop.
                    writer.WriteStartElement( RecordTableEnumerator.fTo(4, 173), RecordTableEnumerator.fTo(4, 173));
                    writer.WriteString(value);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    i++;
                }
                writer.WriteEndElement();
            }

            /// <summary>
            /// Unlike the other writers, this one does no null checks. It is reached only from
            /// WriteTextLines, after that method has validated writer and textArea.
            /// </summary>
            private static void WriteTextRun(XmlWriter writer, IChartTextArea textArea, string text, IWorkbook workbook, double scale)
            {
                // Each call writes a complete fTo(4, 124) element with its own leading fTo(4, 20)
                // element. Multi-line text therefore produces one such element per line.
                writer.WriteStartElement( RecordTableEnumerator.fTo(4, 124), RecordTableEnumerator.fTo(4, 124));
                writer.WriteStartElement( RecordTableEnumerator.fTo(4, 20), RecordTableEnumerator.fTo(4, 20));
                writer.WriteStartElement( RecordTableEnumerator.fTo(4, 158), RecordTableEnumerator.fTo(4, 158));
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement( RecordTableEnumerator.fTo(4, 173), RecordTableEnumerator.fTo(4, 173));
                // The font element here is named fTo(4, 124), whereas WriteRuns names its font
                // element fTo(4, 20).
                WriteFontElement(writer, textArea, RecordTableEnumerator.fTo(4, 124), workbook, scale);
                // The text goes into an fTo(4, 33) element after the font element. The three
                // closes below end the fTo(4, 33), fTo(4, 173) and fTo(4, 124) elements in that
                // order.
                writer.WriteStartElement( RecordTableEnumerator.fTo(4, 33), RecordTableEnumerator.fTo(4, 33));
                writer.WriteString(text);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
}
