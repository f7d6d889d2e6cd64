// Written from its callers: the text of a cell or shape with fonts over parts of it (IRichTextString), kept as a
// RichTextString2 (the text and its formatting runs: character position -> index in the workbook's font list).
// The text box and comment shapes hold one (TextBoxShapeBase.InnerRichText); the drawing and comments writers read
// TextObject, Workbook and DefaultFontIndex; the text box reader adds text run by run (AddText); CellRichText is the
// one over the ranges of several sheets.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace MellaRio.Core.Spreadsheet
{
    public class RichTextString : XlsObject, IRichTextString
    {
        private readonly RichTextString2 m_text = new RichTextString2();
        private readonly XlsWorkbook m_book;

        internal RichTextString(IApplicationContext application, object parent)
            : base(application, parent)
        {
            m_book = FindParent(typeof(XlsWorkbook), true) as XlsWorkbook;
        }

        internal RichTextString2 TextObject
        {
            get { return m_text; }
        }

        internal XlsWorkbook Workbook
        {
            get { return m_book; }
        }

        // The font of the characters no run covers (the string's own font index).
        internal int DefaultFontIndex
        {
            get { return m_text.GetTotalCount(); }
        }

        public string Text
        {
            get { return m_text.GetText(); }
            set
            {
                m_text.SetText(value ?? string.Empty);
                m_text.ClearRuns();
            }
        }

        public bool IsFormatted
        {
            get { return m_text.GetRunCount() > 0; }
        }

        public IFont GetFont(int position)
        {
            return m_book.InnerFonts[FontIndexAt(position)];
        }

        public void SetFont(int startPos, int endPos, IFont font)
        {
            SetRichTextFont(startPos, endPos, font);
        }

        // Puts the font over the characters from startPos to endPos inclusive.
        internal void SetRichTextFont(int startPos, int endPos, IFont font)
        {
            if (font == null)
                throw new ArgumentNullException("font");
            m_text.InsertRun(startPos, endPos, AddFont(font));
        }

        public void ClearFormatting()
        {
            m_text.ClearRuns();
        }

        public void Clear()
        {
            m_text.SetText(string.Empty);
            m_text.ClearRuns();
        }

        public void Append(string text, IFont font)
        {
            AddText(text, font);
        }

        // Adds the text at the end in the given font (the string's own font when font is null).
        internal void AddText(string text, IFont font)
        {
            if (string.IsNullOrEmpty(text))
                return;
            int start = m_text.GetText().Length;
            m_text.SetText(m_text.GetText() + text);
            if (font != null)
                m_text.InsertRun(start, start + text.Length - 1, AddFont(font));
        }

        // Nothing is laid out again on each change, so there is nothing to hold back between these two.
        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }

        // The text as RTF: a font table and a colour table of the fonts used, then each run in its font.
        public string RtfText
        {
            get
            {
                string text = m_text.GetText();
                List<IFont> fonts = new List<IFont>();
                List<int> starts = new List<int>();
                int runCount = m_text.GetRunCount();
                if (runCount == 0 || m_text.GetRunPosition(0) > 0)
                {
                    starts.Add(0);
                    fonts.Add(m_book.InnerFonts[Math.Max(DefaultFontIndex, 0)]);
                }
                for (int i = 0; i < runCount; i++)
                {
                    starts.Add(m_text.GetRunPosition(i));
                    fonts.Add(m_book.InnerFonts[m_text.GetRunFont(i)]);
                }

                List<string> names = new List<string>();
                List<Color> colors = new List<Color>();
                foreach (IFont font in fonts)
                {
                    if (!names.Contains(font.FontName))
                        names.Add(font.FontName);
                    if (!colors.Contains(font.Color))
                        colors.Add(font.Color);
                }

                StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl");
                for (int i = 0; i < names.Count; i++)
                    rtf.Append(@"{\f").Append(i).Append(' ').Append(names[i]).Append(";}");
                rtf.Append(@"}{\colortbl;");
                foreach (Color color in colors)
                    rtf.Append(@"\red").Append(color.R).Append(@"\green").Append(color.G).Append(@"\blue").Append(color.B).Append(';');
                rtf.Append('}');

                for (int i = 0; i < starts.Count; i++)
                {
                    IFont font = fonts[i];
                    int end = i + 1 < starts.Count ? starts[i + 1] : text.Length;
                    rtf.Append(@"\plain\f").Append(names.IndexOf(font.FontName));
                    rtf.Append(@"\fs").Append(((int)Math.Round(font.Size * 2)).ToString(CultureInfo.InvariantCulture));
                    rtf.Append(@"\cf").Append(colors.IndexOf(font.Color) + 1);
                    if (font.IsBold)
                        rtf.Append(@"\b");
                    if (font.IsItalic)
                        rtf.Append(@"\i");
                    if (font.IsStrikethrough)
                        rtf.Append(@"\strike");
                    if (font.Underline != FontUnderlineType.None)
                        rtf.Append(@"\ul");
                    if (font.IsSuperscript)
                        rtf.Append(@"\super");
                    if (font.IsSubscript)
                        rtf.Append(@"\sub");
                    rtf.Append(' ');
                    for (int c = starts[i]; c < end; c++)
                    {
                        char ch = text[c];
                        if (ch == '\\' || ch == '{' || ch == '}')
                            rtf.Append('\\').Append(ch);
                        else if (ch == '\n')
                            rtf.Append(@"\par ");
                        else if (ch > 127)
                            rtf.Append(@"\u").Append((int)(short)ch).Append('?');
                        else
                            rtf.Append(ch);
                    }
                }
                rtf.Append('}');
                return rtf.ToString();
            }
        }

        private int FontIndexAt(int position)
        {
            int index = m_text.FindRunIndex(position);
            return index >= 0 ? index : Math.Max(DefaultFontIndex, 0);
        }

        // The index of the font in the workbook's font list (added when the list has none like it).
        private int AddFont(IFont font)
        {
            XlsFont added = (XlsFont)m_book.InnerFonts.Add(font);
            return added.Index;
        }
    }
}
