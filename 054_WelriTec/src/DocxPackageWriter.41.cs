/*
 * Writes footnote and endnote settings into the package output through writer, and keeps a
 * registry of header/footer objects. WriteNoteOptions2 and WriteNotePosition read an options
 * object and emit one element per set value, checking HasValue flags first. WriteEndnoteSection
 * and WriteFootnoteSection read the section's document-level options and place number format,
 * restart and start number writes between an aezt call and a final parameterless aezq.
 * RegisterHeaderFooter groups objects by HeaderFooterType, then by string key, in the dictionary
 * returned by kmf().
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

     internal partial class DocxPackageWriter : IDisposable
    {
        /// <summary>
        /// A null options object writes nothing; otherwise the restart rule and start number are
        /// written only when their flags (3 and 4) report a value.
        /// </summary>
        private void WriteNoteOptions2(FootEndnoteOptions A_0)
        {
            if (A_0 == null)
                return;

            if (A_0.HasValue(3))
            {
                FootnoteRestartRule A_1 = A_0.RestartRule;
                switch (A_1)
                {
                    case FootnoteRestartRule.DoNotRestart:
                        WriteElement($"", $"");
                        break;
                    case FootnoteRestartRule.RestartSection:
                        WriteElement($"", $"");
                        break;
                    case FootnoteRestartRule.RestartPage:
                        // Page restart is emitted only for footnotes, so an endnote options object
                        // with RestartPage writes nothing here.
                        if (A_0.OptionsType == FootnoteType.Footnote)
                            WriteElement($"", $"");
                        break;
                    default:
                        break;
                }

            }

            // Unlike the section writers, the start number is written only when flag 4 is set.
            if (A_0.HasValue(4))
                WriteElement($"", A_0.StartNumber.ToString());
        }

        private void WriteNotePosition(FootEndnoteOptions A_0)
        {
            if (A_0 == null)
                return;

            // Without flag 2 no position is written, even though Position could still be read.
            if (!A_0.HasValue(2))
                return;

            FootnotePosition position = A_0.Position;
            // Each position is tied to one note type: the two page positions write only for
            // footnotes and the two end positions only for endnotes, so a mismatched pair writes
            // nothing.
            if (position == FootnotePosition.PrintImmediatelyBeneathText)
            {
                if (A_0.OptionsType == FootnoteType.Footnote)
                {
                    WriteElement($"", $"");
                }
            }
            else if (position == FootnotePosition.PrintAtBottomOfPage)
            {
                if (A_0.OptionsType == FootnoteType.Footnote)
                {
                    WriteElement($"", $"");
                }
            }
            else if (position == FootnotePosition.PrintAsEndOfSection)
            {
                if (A_0.OptionsType == FootnoteType.Endnote)
                {
                    WriteElement($"", $"");
                }
            }
            else if (position == FootnotePosition.PrintAsEndOfDocument)
            {
                if (A_0.OptionsType == FootnoteType.Endnote)
                {
                    WriteElement($"", $"");
                }
            }
        }

        /// <summary>
        /// Emits a value as an aezt call, an aezq call carrying A_1, then a parameterless aezq; the
        /// body matches WriteAttribute.
        /// </summary>
        private void WriteElement(string A_0, string A_1)
        {
            writer.aezt(A_0, tagNames[$""]);
            writer.aezq($"", $"", tagNames[$""], A_1);
            writer.aezq();
        }

        /// <summary>
        /// Needs A_0.Document and its EndnoteOptions to be non-null, or this throws a
        /// NullReferenceException.
        /// </summary>
        private void WriteEndnoteSection(Section A_0)
        {
            writer.aezt($"", tagNames[$""]);
            WriteNumberFormat(A_0, false);
            // Only section restart is written for endnotes; DoNotRestart and RestartPage write no
            // restart value.
            if (A_0.Document.EndnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
            {
                WriteAttribute($"", $"");
            }
            // The start number is written on every call, whether or not it was set.
            WriteAttribute($"", A_0.Document.EndnoteOptions.StartNumber.ToString());
            writer.aezq();
        }

        private void WriteFootnoteSection(Section A_0)
        {
            writer.aezt($"", tagNames[$""]);
            WriteNumberFormat(A_0, true);
            // Runs after the number format and before the restart and start number, so this order
            // is kept in the output.
            WriteFootnoteOptions();
            if (A_0.Document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartPage)
            {
                WriteAttribute($"", $"");
            }
            else if (A_0.Document.FootnoteOptions.RestartRule == FootnoteRestartRule.RestartSection)
            {
                WriteAttribute($"", $"");
            }

            WriteAttribute($"", A_0.Document.FootnoteOptions.StartNumber.ToString());
            writer.aezq();
        }

        private void WriteAttribute(string A_0, string A_1)
        {
            writer.aezt(A_0, tagNames[$""]);
            writer.aezq($"", $"", tagNames[$""], A_1);
            writer.aezq();
        }

        /// <summary>
        /// A_1 selects the source: true reads the footnote options, false the endnote options.
        /// </summary>
        private void WriteNumberFormat(Section A_0, bool A_1)
        {
            FootnoteNumberFormat A_2;
            if (A_1)
                A_2 = A_0.Document.FootnoteOptions.NumberFormat;
            else
                A_2 = A_0.Document.EndnoteOptions.NumberFormat;
            switch (A_2)
            {
                case FootnoteNumberFormat.Arabic:
                    WriteAttribute($"", $"");
                    return;
                case FootnoteNumberFormat.UpperCaseRoman:
                    WriteAttribute($"", $"");
                    return;
                case FootnoteNumberFormat.LowerCaseRoman:
                    WriteAttribute($"", $"");
                    return;
                case FootnoteNumberFormat.UpperCaseLetter:
                    WriteAttribute($"", $"");
                    return;
                case FootnoteNumberFormat.LowerCaseLetter:
                    WriteAttribute($"", $"");
                    return;
                // A number format not listed above writes nothing.
                default:
                    break;
            }
        }

        private void RegisterHeaderFooter(HeaderFooter A_0, HeaderFooterType A_1, string A_2)
        {
            // The inner map is created on the first registration for a type, and is only kept if
            // kmf() returns the same outer dictionary on each call.
            if (!kmf().ContainsKey(A_1))
            {
                Dictionary<string, HeaderFooter> dictionary;
                dictionary = new Dictionary<string, HeaderFooter>();
                kmf().Add(A_1, dictionary);
            }
            // Dictionary.Add throws ArgumentException when the same key A_2 is registered twice
            // for one type.
            kmf()[A_1].Add(A_2, A_0);
        }
    }
