/*
 * Turns a CharacterFormat into one string of formatting control text, built in a TextBuffer and
 * returned. The default character format of nye can replace the input, and the format of the named
 * character style fills in underline, sub/superscript and colour when the run does not set them.
 * The two locale, font and size groups come first, in an order chosen by the Bidi flag. Style text
 * and flag-driven properties follow in a fixed order, each coded property going through
 * AppendToggleProperty.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentDescriber : ExporterBase, IDisposable
    {
        private string BuildCharacterProperties(CharacterFormat A_0)
        {
            CharacterFormat styleFormat = null;
            Style style = null;
            Color color;
            string result;

            // A null format yields an empty string, not null, so callers can concatenate the
            // result directly.
            if (A_0 == null)
                return string.Empty;

            // When the property list reports zero from vhf, the default format is written instead.
            // The ReferenceEquals test stops the recursion once the default format is the one
            // being built.
            if (A_0.Sprms != null && A_0.Sprms.vhf() == 0 &&
                this.nye.DefCharFormat != null &&
                !ReferenceEquals(A_0, this.nye.DefCharFormat))
                return BuildCharacterProperties(this.nye.DefCharFormat);

            if (!string.IsNullOrEmpty(A_0.CharStyleName))
            {
                // The style's CharacterFormat, if found, is only a fallback; values set on A_0
                // itself always win below.
                style = this.nye.Styles.FindByName(A_0.CharStyleName);
                if (style != null && style.CharacterFormat != null)
                {
                    styleFormat = style.CharacterFormat;
                }
            }

            // The string is taken inside the using block because the buffer is disposed at its
            // end.
            using (TextBuffer buffer = new TextBuffer())
            {
                // Both branches write two locale, font and size groups. Bidi swaps which locale
                // and size come first, while BuildBidiFontRule always precedes BuildAsciiFontRule.
                if (A_0.Bidi)
                {
                    buffer.AppendText(string.Concat(nya, "\\loch", nya, "\\hich", nya, "\\dbch", A_0.LocaleIdASCII.ToString()));
                    buffer.AppendText(this.BuildBidiFontRule(A_0));
                    // Size is written only for paragraph-style owners or when property 3 is set.
                    // It is doubled, so 10.5 becomes 21.
                    if (A_0.OwnerBase is ParagraphStyle || A_0.HasValue(3))
                    {
                        buffer.AppendText(string.Concat(nya, "en-us\\"));
                        buffer.AppendFloat(A_0.FontSize * 2f);
                    }
                    buffer.AppendText(string.Concat(nya, "\\loch", nya, "\\hich", nya, "\\dbch", A_0.LocaleIdBi.ToString()));
                    buffer.AppendText(this.BuildAsciiFontRule(A_0));
                    if (A_0.OwnerBase is ParagraphStyle || A_0.HasValue(3))
                    {
                        buffer.AppendText(string.Concat(nya, "en-us\\"));
                        buffer.AppendFloat(A_0.FontSizeBidi * 2f);
                    }
                }
                else
                {
                    buffer.AppendText(string.Concat(nya, "\\loch", nya, "\\hich", nya, "\\dbch", A_0.LocaleIdBi.ToString()));
                    buffer.AppendText(this.BuildBidiFontRule(A_0));
                    if (A_0.OwnerBase is ParagraphStyle || A_0.HasValue(3))
                    {
                        buffer.AppendText(string.Concat(nya, "en-us\\"));
                        buffer.AppendFloat(A_0.FontSizeBidi * 2f);
                    }
                    buffer.AppendText(string.Concat(nya, "\\loch", nya, "\\hich", nya, "\\dbch", A_0.LocaleIdASCII.ToString()));
                    buffer.AppendText(this.BuildAsciiFontRule(A_0));
                    if (A_0.OwnerBase is ParagraphStyle || A_0.HasValue(3))
                    {
                        buffer.AppendText(string.Concat(nya, "en-us\\"));
                        buffer.AppendFloat(A_0.FontSize * 2f);
                    }
                }

                // The style text comes from the GetStyles map and is skipped when the name has no
                // entry, rather than throwing.
                if (!string.IsNullOrEmpty(A_0.CharStyleName) && this.GetStyles().ContainsKey(A_0.CharStyleName))
                {
                    buffer.AppendText(this.GetStyles()[A_0.CharStyleName]);
                }
                // Each numeric code names the property AppendToggleProperty asks kv and jz about.
                this.AppendToggleProperty((short)4, string.Concat(nya, "en-us\\"), A_0, buffer);
                this.AppendToggleProperty((short)5, string.Concat(nya, "\\loch"), A_0, buffer);

                // A_0's underline takes precedence; the style's underline is used only when A_0
                // leaves property 7 unset.
                if (A_0.HasValue(7))
                {
                    this.WriteUnderline(A_0.UnderlineStyle, buffer);
                }
                else if (styleFormat != null && styleFormat.HasValue(7))
                {
                    this.WriteUnderline(styleFormat.UnderlineStyle, buffer);
                }

                this.AppendToggleProperty((short)6, string.Concat(nya, "en-us\\"), A_0, buffer);
                this.AppendToggleProperty((short)14, string.Concat(nya, "en-us\\"), A_0, buffer);
                this.AppendToggleProperty((short)50, string.Concat(nya, "en-us\\"), A_0, buffer);

                // Same precedence as underline. Any SubSuperScript value other than the three
                // tested writes nothing.
                if (A_0.HasValue(10))
                {
                    if (A_0.SubSuperScript == SubSuperScript.SuperScript)
                    {
                        buffer.AppendText(string.Concat(nya, "en-us\\"));
                    }
                    else if (A_0.SubSuperScript == SubSuperScript.SubScript)
                    {
                        buffer.AppendText(string.Concat(nya, "en-us\\"));
                    }
                    else if (A_0.SubSuperScript == SubSuperScript.None)
                    {
                        buffer.AppendText(string.Concat(nya, "en-us\\"));
                    }
                }
                else if (styleFormat != null && styleFormat.HasValue(10))
                {
                    if (styleFormat.SubSuperScript == SubSuperScript.SuperScript)
                    {
                        buffer.AppendText(string.Concat(nya, "en-us\\"));
                    }
                    else if (styleFormat.SubSuperScript == SubSuperScript.SubScript)
                    {
                        buffer.AppendText(string.Concat(nya, "en-us\\"));
                    }
                    else if (styleFormat.SubSuperScript == SubSuperScript.None)
                    {
                        buffer.AppendText(string.Concat(nya, "en-us\\"));
                    }
                }

                // Color stays Empty when there is no style format. Otherwise it holds the style's
                // colour for each of the three calls below, which pass it as the fallback along
                // with codes 1, 9 and 63.
                color = Color.Empty;
                if (styleFormat != null)
                {
                    color = styleFormat.TextColor;
                }
                buffer.AppendText(this.ResolveColorValue(A_0, A_0.TextColor, styleFormat, color, 1, string.Concat(nya, "en-us\\")));

                if (styleFormat != null)
                {
                    color = styleFormat.TextBackgroundColor;
                }
                buffer.AppendText(this.ResolveColorValue(A_0, A_0.TextBackgroundColor, styleFormat, color, 9, string.Concat(nya, "en-us\\")));

                if (styleFormat != null)
                {
                    color = styleFormat.HighlightColor;
                }
                buffer.AppendText(this.ResolveColorValue(A_0, A_0.HighlightColor, styleFormat, color, 63, string.Concat(nya, "en-us\\")));
                buffer.AppendText(this.WrapBorderRtf(A_0.Border));

                this.AppendToggleProperty((short)55, string.Concat(nya, "en-us\\"), A_0, buffer);
                this.AppendToggleProperty((short)53, string.Concat(nya, "en-us\\"), A_0, buffer);
                this.AppendToggleProperty((short)71, string.Concat(nya, "en-us\\"), A_0, buffer);
                this.AppendToggleProperty((short)54, string.Concat(nya, "en-us\\"), A_0, buffer);
                this.AppendToggleProperty((short)51, string.Concat(nya, "en-us\\"), A_0, buffer);
                this.AppendToggleProperty((short)52, string.Concat(nya, "en-us\\"), A_0, buffer);

                result = buffer.ToString();
            }
            return result;
        }

        /// <summary>
        /// Writes A_1 to A_3 when kv reports property A_0 on A_2, otherwise when jz does. If
        /// neither does, nothing is written.
        /// </summary>
        private void AppendToggleProperty(short A_0, string A_1, CharacterFormat A_2, TextBuffer A_3)
        {
            if (A_2.kv(A_0))
            {
                A_3.AppendText(A_1);
                // The early return keeps the text from being written twice when both checks would
                // hold.
                return;
            }

            if (A_2.jz(A_0))
            {
                A_3.AppendText(A_1 + "");
            }
        }
    }
