/*
 * Supplies text-extraction helpers for a PDF page. ExtractText2 writes the page's layer contents
 * to bytes and passes them, with the page's element keys and content items, to
 * ConfigDefaults.ExtractText. For widget pages whose result is empty, it falls back to walking
 * streams reached through the page resources. AppendContent walks a parsed operator list and
 * extends the accumulatedText field, choosing each step through a shared lookup table that is
 * built lazily. The remaining helpers test for right-to-left characters and for the tatweel mark,
 * measure string width with GDI+, and move a marker character to the end of a string.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using LanvoDex.Graphics;
using LanvoDex.Exporting;
using LanvoDex.General;
using LanvoDex.Lib;
using LanvoDex.Lib.Security;
using LanvoDex.Widget;

namespace LanvoDex
{
    /// <summary>
    /// Represents a page of a PDF document.
    /// </summary>
    public abstract partial class PdfPageBase : PdfCollectionBase
    {
        /// <summary>
        /// Identifies whether the string matches the pattern.
        /// </summary>
        /// <param name="text">text want to be identified</param>
        /// <returns>whether the text matches</returns>
        private bool MatchesPattern(string text)
        {
            // Returns true when the text contains the Arabic tatweel (U+0640) anywhere; the group
            // in the pattern only captures it and does not change the result. Regex.IsMatch throws
            // ArgumentNullException for null text.
            bool result = false;
            string pattern = @"(ـ)";
            if (Regex.IsMatch(text, pattern))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Identifies whether the char is a right-to-left (Hebrew or Arabic) char.
        /// </summary>
        /// <param name="ch">char want to be identified</param>
        /// <returns>whether the char is right-to-left</returns>
        private bool IsArabicChar(char ch)
        {
            bool result = false;
            // The inclusive ranges are the Hebrew letters alef to tav (U+05D0–U+05EA), the Arabic
            // block, Arabic Supplement, and Arabic Presentation Forms-A and -B, so both U+0600 and
            // U+FEFF count as matches.
            if ((ch >= 0x5d0 && ch <= 0x5ea) ||
                (ch >= 0x600 && ch <= 0x6ff) ||
                (ch >= 0x750 && ch <= 0x77f) ||
                (ch >= 0xfb50 && ch <= 0xfdff) ||
                (ch >= 0xfe70 && ch <= 0xfeff))
            {
                result = true;
            }
            return result;
        }


        internal string ExtractText2()
        {
            string result = null;
            MemoryStream mStream = new MemoryStream();
            // The page content bytes used for the first extraction come from this write; mStream
            // is only read again through ToArray below.
            PageLayers.WriteContents(mStream);
            LoadPageLayers();
            // Both a null and an empty element key list return null, not an empty string, before
            // any extraction runs.
            if (elementKeys == null)
            {
                return null;
            }
            if (elementKeys.Count <= 0)
            {
                return null;
            }
            result = ConfigDefaults.ExtractText(mStream.ToArray(), this, elementKeys, ContentItems);
            // Any result other than an empty string, including null, is returned at once; only an
            // empty result reaches the widget fallback below.
            if (result != string.Empty)
            {
                return result;
            }
            // The fallback applies only to PdfPageWidget instances; other pages return the empty
            // string.
            if (!(this is PdfPageWidget))
            {
                return result;
            }
            ResourceRegistry rh = GetResources();
            if (!rh.ContainsName(PdfStringManager.GetString("vjhro2p.jnostsb")))
            {
                return result;
            }
            if (!(rh.GetItem(PdfStringManager.GetString("vjhro2p.jnostsb")) is PdfResourceMap))
            {
                return result;
            }
            PdfResourceMap resource = rh.GetItem(PdfStringManager.GetString("vjhro2p.jnostsb")) as PdfResourceMap;
            Dictionary<PdfNameObject, ContentStreamBase> entries = resource.GetEntries();
            List<PdfNameObject> resources = new List<PdfNameObject>();
            List<ContentStreamBase> items = new List<ContentStreamBase>();
            foreach (KeyValuePair<PdfNameObject, ContentStreamBase> kvp in entries)
            {
                // Each entry value must be a PdfItemHandle, or the as-cast yields null and the
                // GetOrCreateObject call throws; a resolved object that is not a ContentStream
                // leaves stream null, and the while loop is skipped.
                ContentStream stream = (kvp.Value as PdfItemHandle).GetOrCreateObject() as ContentStream;
                string text = "";
                // Walks a chain of streams starting from this entry; the walk ends when stream is
                // null or lacks the nested resource entries checked below.
                while (stream != null)
                {
                    bool writeReferences = !stream.ContainsName(PdfStringManager.GetString(""))
                        || stream.GetItem(PdfStringManager.GetString("")).ToString() != PdfStringManager.GetString("");
                    if (writeReferences)
                    {
                        stream.WriteReferencedObjects();
                    }
                    if (!stream.ContainsName(PdfStringManager.GetString("")))
                    {
                        text = ConfigDefaults.ExtractText(stream.Bytes(), this, elementKeys, ContentItems);
                    }
                    else
                    {
                        // When the stream has its own resource map holding a nested map, its fonts
                        // replace the contents of the shared resources and items lists, and the
                        // text extracted with them is appended to result.
                        PdfResourceMap fontResource = stream.GetItem(PdfStringManager.GetString("")) as PdfResourceMap;
                        if (fontResource != null
                            && fontResource.ContainsName(PdfStringManager.GetString(""))
                            && fontResource.GetItem(PdfStringManager.GetString("")) is PdfResourceMap)
                        {
                            Dictionary<PdfNameObject, ContentStreamBase> fonts = GetFontResources(fontResource);
                            if (fonts != null)
                            {
                                // Both lists are cleared before refilling so keys and items stay
                                // paired by index and nothing from an earlier stream carries over;
                                // if GetFontResources returns null they keep the previous stream's
                                // contents.
                                resources.Clear();
                                items.Clear();
                                foreach (KeyValuePair<PdfNameObject, ContentStreamBase> kvp1 in fonts)
                                {
                                    resources.Add(kvp1.Key);
                                    items.Add(kvp1.Value);
                                }
                            }
                            text = ConfigDefaults.ExtractText(stream.Bytes(), this, resources, items);
                            result += text;
                        }
                    }

                    // A stream without this entry, or whose entry is not a map holding a nested
                    // map, ends the walk for the current page resource entry.
                    if (!stream.ContainsName(PdfStringManager.GetString("")))
                    {
                        break;
                    }
                    PdfResourceMap streamResources = stream.GetItem(PdfStringManager.GetString("")) as PdfResourceMap;
                    if (streamResources == null
                        || !streamResources.ContainsName(PdfStringManager.GetString(""))
                        || !(streamResources.GetItem(PdfStringManager.GetString("")) is PdfResourceMap))
                    {
                        break;
                    }
                    PdfResourceMap objects = streamResources.GetItem(PdfStringManager.GetString("")) as PdfResourceMap;
                    // Each nested object is extracted in turn, with its own fonts when
                    // GetFontResources finds any and with the page's element keys and content
                    // items otherwise; stream is reassigned on every pass, so after the loop it
                    // holds the last nested object.
                    foreach (KeyValuePair<PdfNameObject, ContentStreamBase> kvp2 in objects.GetEntries())
                    {
                        stream = (kvp2.Value as PdfItemHandle).GetOrCreateObject() as ContentStream;
                        writeReferences = !stream.ContainsName(PdfStringManager.GetString(""))
                            || stream.GetItem(PdfStringManager.GetString("")).ToString() != PdfStringManager.GetString("");
                        if (writeReferences)
                        {
                            stream.WriteReferencedObjects();
                        }
                        PdfResourceMap formResource = stream.GetItem(PdfStringManager.GetString("")) as PdfResourceMap;
                        Dictionary<PdfNameObject, ContentStreamBase> formFonts = GetFontResources(formResource);
                        if (formFonts == null)
                        {
                            text = ConfigDefaults.ExtractText(stream.Bytes(), this, elementKeys, ContentItems);
                            result += text;
                        }
                        else
                        {
                            resources.Clear();
                            items.Clear();
                            foreach (KeyValuePair<PdfNameObject, ContentStreamBase> kvp3 in formFonts)
                            {
                                resources.Add(kvp3.Key);
                                items.Add(kvp3.Value);
                            }
                            text = ConfigDefaults.ExtractText(stream.Bytes(), this, resources, items);
                            result += text;
                        }
                    }

                    // The walk then continues from the stream linked under this name or, if there
                    // is none, from the last nested object itself.
                    if (stream.ContainsName(PdfStringManager.GetString("")))
                    {
                        stream = stream.GetItem(PdfStringManager.GetString("")) as ContentStream;
                    }
                }
            }
            return result;
        }


        private void AppendContent(OperatorList operators, PdfPageResources resources)
        {
            // A null operator list adds nothing; otherwise text is appended to the accumulatedText
            // field, so repeated calls keep extending it.
            if (operators == null)
                return;
            IEnumerator enumerator = operators.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ContentOperation info = (ContentOperation)enumerator.Current;
                    string text = info.OperatorName;
                    string[] operands = info.Operands;
                    // Every delimiter character is removed from the operator name before lookup;
                    // the stripped but untrimmed name is what ExtractOperandText receives below.
                    foreach (char delimiter in delimiters)
                    {
                        if (text.Contains(delimiter.ToString()))
                        {
                            text = text.Replace(delimiter.ToString(), "");
                        }
                    }
                    string value = text.Trim();
                    if (value == null)
                        continue;
                    // The name-to-case table is built on the first call only and kept in the
                    // static SymbolTables.NameIndex47, so later calls reuse it; its nine names map
                    // to cases 0 through 8 of the switch.
                    if (SymbolTables.NameIndex47 == null)
                    {
                        Dictionary<string, int> typeDic = new Dictionary<string, int>(9);
                        typeDic.Add(PdfStringManager.GetString("vjhro2p.latsmb"), 0);
                        typeDic.Add(PdfStringManager.GetString("vjhro2p.latome"), 1);
                        typeDic.Add(PdfStringManager.GetString("vjhro2p.latrmb"), 2);
                        typeDic.Add(PdfStringManager.GetString("vjhro2p.latrme"), 3);
                        typeDic.Add(PdfStringManager.GetString("vjhro2p.latrq"), 4);
                        typeDic.Add(PdfStringManager.GetString("vjhro2p.lattj"), 5);
                        typeDic.Add(PdfStringManager.GetString("vjhro2p.latzo"), 6);
                        typeDic.Add(PdfStringManager.GetString("vjhro2p.latzb"), 7);
                        typeDic.Add(PdfStringManager.GetString("vjhro2p.latsl"), 8);
                        SymbolTables.NameIndex47 = typeDic;
                    }
                    int type;
                    // Operator names not in the table are skipped without changing
                    // accumulatedText.
                    if (!SymbolTables.NameIndex47.TryGetValue(value, out type))
                        continue;
                    switch (type)
                    {
                        case 0:
                        {
                            accumulatedText += PdfStringManager.GetString("");
                            break;
                        }
                        case 1:
                        case 2:
                        {
                            // Cases 1 and 2 need at least two operands; the second is read as a
                            // float.
                            if (operands.Length > 1)
                            {
                                // The thread culture is switched to the invariant culture for the
                                // parse, so a decimal point is read the same way under any locale,
                                // and is then restored.
                                CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
                                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                                float fontHeight = float.Parse(operands[1]);
                                Thread.CurrentThread.CurrentCulture = currentCulture;
                                fontHeight = Math.Abs(fontHeight);
                                // Only a non-zero height appends; the sign is dropped first, so
                                // "-12" becomes 12 and appends, while "0" does not.
                                if (fontHeight > 0)
                                {
                                    accumulatedText += PdfStringManager.GetString("");
                                }
                            }
                            break;
                        }
                        case 3:
                        {
                            this.ProcessOperands(operands);
                            break;
                        }
                        // Cases 4 and 5 and cases 6 and 7 differ only in the string appended
                        // before the operand text, which ExtractOperandText builds from the
                        // operands, the operator name and the resources.
                        case 4:
                        case 5:
                        {
                            accumulatedText += PdfStringManager.GetString("vjhro2p.latoll");
                            string s = this.ExtractOperandText(operands, text, resources);
                            accumulatedText += s;
                            break;
                        }
                        case 6:
                        case 7:
                        {
                            accumulatedText += PdfStringManager.GetString("vjhro2p.latree");
                            string s = this.ExtractOperandText(operands, text, resources);
                            accumulatedText += s;
                            break;
                        }
                        case 8:
                        {
                            this.ProcessFontResource(operands, resources);
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Disposes the enumerator when it supports IDisposable, as a foreach loop would.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        private float MeasureTextWidth(Font font, string text)
        {
            float width = 0f;
            // The 1×1 bitmap only provides a Graphics surface for measuring and nothing is drawn;
            // widths come out in points because of PageUnit.
            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.PageUnit = GraphicsUnit.Point;
                    StringFormat format = new StringFormat(StringFormat.GenericTypographic);
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Near;
                    format.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap
                        | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
                    // When the text contains the marker string, it is split on spaces, the words
                    // are measured joined together, and the gaps are added separately: for "ab cd
                    // ef" the width is that of "abcdef" plus twice the measured marker width.
                    if (text.IndexOf(PdfStringManager.GetString("")) >= 0)
                    {
                        string[] words = text.Split(new char[] { ' ' });
                        string joined = string.Join("", words);
                        SizeF wordsSize = graphics.MeasureString(joined, font, new PointF(0f, 0f), format);
                        float wordsWidth = wordsSize.Width;
                        // The flags are replaced rather than combined, so this measurement uses
                        // MeasureTrailingSpaces alone; without that flag GDI+ leaves trailing
                        // spaces out of the measured width.
                        format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
                        SizeF spaceSize = graphics.MeasureString(PdfStringManager.GetString(""), font, new PointF(0f, 0f), format);
                        // Consecutive spaces produce empty words, so each of them still counts as
                        // one gap.
                        float spacesWidth = spaceSize.Width * (words.Length - 1);
                        width += wordsWidth + spacesWidth;
                    }
                    else
                    {
                        SizeF size = graphics.MeasureString(text, font, new PointF(0f, 0f), format);
                        width += size.Width;
                    }
                }
            }
            return width;
        }

        private string MoveCharToEnd(string value)
        {
            // Strings shorter than two characters, strings without the marker, and strings that
            // end with it are returned unchanged.
            if (value.Length < 2)
                return value;
            int i = value.IndexOf(PdfStringManager.GetString(""));
            if (i < 0)
                return value;
            if (i + 1 >= value.Length)
                return value;
            string nextCharacter = value.Substring(i + 1, 1);
            // Only when the character after the first occurrence is a Unicode letter does the
            // single character at that index move to the end: if the marker were X, "aXbc" would
            // become "abcX".
            if (Regex.IsMatch(nextCharacter, @"\p{L}"))
            {
                string y = value.Substring(0, i);
                string z = value.Substring(i, 1);
                string x = value.Substring(i + 1);
                value = y + x + z;
                return value;
            }
            return value;
        }
    }
}
