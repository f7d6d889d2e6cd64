/*
 * Helpers for writing a document as RTF: choosing whether a paragraph is written, turning text
 * into RTF escapes and control words, wrapping run text with its character format, spotting
 * form-field marks and finding a node's section. EscapeRtfText sets the shared hasHeaders flag on
 * characters 848 to 1103, and the flag stays set until BuildRunText clears it after building a
 * run.
 */
using System;
using System.Text;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;

internal partial class RtfWriter : DocumentWriterBase {
    
    /// <summary>
    /// Footnote paragraphs and the last paragraph of a cell or comment are dropped; other cell and
    /// comment paragraphs fall through to the owner checks. In a section body only an empty last
    /// paragraph of the first section is dropped, so a lone empty paragraph there gives false but
    /// gives true in a second section.
    /// </summary>
    private bool ShouldKeepParagraph(Paragraph A_0) {
        if (A_0.IsInCell) {
            if (A_0.NextSibling == null) {
                return false;
            }
        }
        
        if (A_0.OwnerTextBody.OwnerBase is Footnote) {
            return false;
        } else if (A_0.OwnerTextBody.OwnerBase is Comment) {
            if (A_0.NextSibling == null) {
                return false;
            }
        }
        
        if (A_0.OwnerTextBody.OwnerBase is Section) {
            if (((Section)A_0.OwnerTextBody.OwnerBase).PreviousSibling != null) {
                return true;
            }
            
            if (A_0.Items.Count != 0) {
                return true;
            }
            
            if (A_0.NextSibling != null) {
                return true;
            }
            
            return false;
        }
        
        return true;
    }
    
    /// <summary>
    /// Null or empty input yields null here, where EscapeRtfText would give an empty string.
    /// </summary>
    private string ConvertNonEmpty(string A_0) {
        if (!string.IsNullOrEmpty(A_0)) {
            return EscapeRtfText(A_0);
        }
        return null;
    }
    
    /// <summary>
    /// Output opens with a space so the first character cannot merge into a control word written
    /// before it; capacity is 1.75 times the input because escapes widen characters.
    /// </summary>
    private string EscapeRtfText(string A_0) {
        TextBuilder a;
        int c;
        
        if (!string.IsNullOrEmpty(A_0)) {
            a = new TextBuilder((int)(A_0.Length * 1.75));
            a.Append(' ');
            for (int b = 0; b < A_0.Length; b++) {
                c = A_0[b];
                // A backslash followed by t is consumed as a pair, the extra increment skipping
                // the t; any other backslash is written doubled.
                if (c == '\\') {
                    if (b + 1 < A_0.Length && A_0[b + 1] == 't') {
                        a.Append(Separator).Append("");
                        b++;
                    } else {
                        a.Append(Separator).Append(Separator);
                    }
                } else if (c == '{' || c == '}') {
                    a.Append(Separator).Append('\'').Append(c.ToString("x2"));
                } else if (c >= 32 && c < 128) {
                    a.Append(A_0[b]);
                } else if (c <= 255) {
                    if (c == 9 && A_0.Length == 1) {
                        a.Append(Separator).Append("");
                    } else {
                        a.Append(Separator).Append('\'').Append(c.ToString("x2"));
                    }
                } else if (c >= 848 && c <= 1103) {
                    c -= 848;
                    a.Append(Separator).Append('\'').Append(c.ToString("x2"));
                    hasHeaders = true;
                } else {
                    switch (c) {
                        case '—': a.Append(Separator).Append("emdash"); break;
                        case '–': a.Append(Separator).Append("endash"); break;
                        case '”': a.Append(Separator).Append("rdblquote"); break;
                        case '’': a.Append(Separator).Append("rquote"); break;
                        case '‘': a.Append(Separator).Append("lquote"); break;
                        case '“': a.Append(Separator).Append("ldblquote"); break;
                        case '†': a.Append(Separator).Append("dagger"); break;
                        case '‡': a.Append(Separator).Append("daggerdbl"); break;
                        // Other characters are written as their value cast to a signed short, so
                        // values above 32767 turn negative: 61553 becomes -3983.
                        default:
                            if (c == '…') {
                                a.Append(Separator).Append("hellip");
                            } else {
                                short d = (short)c;
                                a.Append(Separator).Append("").Append((int)d).Append(Separator).Append("");
                            }
                            break;
                    }
                }
            }
            return a.ToString();
        }
        return string.Empty;
    }
    
    /// <summary>
    /// The style is inserted at index 1, after the leading separator and before the text, giving
    /// separator, style, text, separator, newline.
    /// </summary>
    private string BuildRunText(CharacterFormat A_0, string A_1) {
        TextBuilder a = new TextBuilder();
        a.Append(Separator);
        a.Append(A_1);
        a.Insert(1, BuildCharacterStyle(A_0));
        a.Append(Separator);
        a.Append(Environment.NewLine);
        hasHeaders = false;
        return a.ToString();
    }
    
    /// <summary>
    /// True only when the node just before the mark is a check box, a drop-down form field or a
    /// go-to-button field.
    /// </summary>
    private bool IsFormFieldMark(FieldMark A_0) {
        if (A_0.PreviousSibling != null) {
            if (A_0.PreviousSibling is CheckBoxFormField) {
                return true;
            } else if (A_0.PreviousSibling is DropDownFormField) {
                return true;
            } else if (A_0.PreviousSibling is Field) {
                Field f = (Field)A_0.PreviousSibling;
                return f.Type == FieldType.FieldGoToButton;
            }
            return false;
        }
        return false;
    }
    
    /// <summary>
    /// Starts with the node itself and climbs Owner links; null when no section is found or the
    /// input is null.
    /// </summary>
    private Section FindOwnerSection(DocumentObject A_0) {
        while (A_0 != null) {
            if (A_0.DocumentObjectType == DocumentObjectType.Section) {
                return (Section)A_0;
            }
            A_0 = A_0.Owner;
        }
        return null;
    }
    
    private void Reset() {
        return;
    }
    
    private readonly string NonBreakingSpace = '\u00a0'.ToString();
    private readonly string EnSpace = '\u2002'.ToString();
    private readonly string Backslash = '\\'.ToString();
    private readonly string UnitSeparator = '\u001f'.ToString();
    private readonly string PrivateSymbolF071 = '\uf071'.ToString();
    private readonly string PrivateSymbolF06D = '\uf06d'.ToString();
    private readonly string Ellipsis = '\u2026'.ToString();
    private readonly string RightSingleQuote = '\u2019'.ToString();
    private readonly string LeftSingleQuote = '\u2018'.ToString();
    private readonly string EnDash = '\u2013'.ToString();
    private readonly string EmDash = '\u2014'.ToString();
    private readonly string Dagger = '†'.ToString();
    private readonly string DoubleDagger = '‡'.ToString();
    private readonly string OpenBrace = '{'.ToString();
    private readonly string CloseBrace = '}'.ToString();
    private readonly string SectionSign = '§'.ToString();
    private readonly string UmlautUpperU = '\u00dc'.ToString();
    private readonly string UmlautLowerU = '\u00fc'.ToString();
    private readonly string UmlautUpperO = '\u00d6'.ToString();
    private readonly string UmlautLowerO = '\u00f6'.ToString();
    private readonly string UmlautUpperA = '\u00c4'.ToString();
    private readonly string UmlautLowerA = '\u00e4'.ToString();
    private readonly string SharpS = '\u00df'.ToString();
    /// <summary>
    /// Starts every escape and control word built in EscapeRtfText and BuildRunText.
    /// </summary>
    private readonly string Separator = '\\'.ToString();
    private readonly string Bullet = '•'.ToString();
    private readonly string LeftDoubleQuote = '\u201c'.ToString();
    private readonly string RightDoubleQuote = '\u201d'.ToString();
    private int fieldIndex = 1;
    private int colorIndex2 = 1;
    
    /// <summary>
    /// Every mutating call returns the same instance, so calls chain.
    /// </summary>
    private class TextBuilder {
        private StringBuilder buffer;
        public TextBuilder() {
            buffer = new StringBuilder();
        }
        public TextBuilder(int A_0) {
            buffer = new StringBuilder(A_0);
        }
        public TextBuilder Append(string A_0) {
            buffer.Append(A_0);
            return this;
        }
        public TextBuilder Append(char A_0) {
            buffer.Append(A_0);
            return this;
        }
        public TextBuilder Append(int A_0) {
            buffer.Append(A_0);
            return this;
        }
        public TextBuilder Append(float A_0) {
            buffer.Append(A_0.ToString("G"));
            return this;
        }
        /// <summary>
        /// The round-trip format keeps enough digits to parse back to the same double.
        /// </summary>
        public TextBuilder Append(double A_0) {
            buffer.Append(A_0.ToString("R"));
            return this;
        }
        public TextBuilder Insert(int A_0, string A_1) {
            buffer.Insert(A_0, A_1);
            return this;
        }
        public TextBuilder Remove(int A_0, int A_1) {
            buffer.Remove(A_0, A_1);
            return this;
        }
        public int Length() {
            return buffer.Length;
        }
        public override string ToString() {
            return buffer.ToString();
        }
    }
    
    private enum BorderType : int {
        Right = 0,
        Left = 1,
        Top = 2,
        Bottom = 3,
    }
}
