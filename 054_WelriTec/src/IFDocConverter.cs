/*
 * Adds layout helpers to a partial renderer class. Two overloads measure the height of a
 * paragraph's first line and pick the font of its tallest text range. One method builds a tab
 * leader string and draws it as tiled text ending at a given x. Another finds the Y of the first
 * content in a frame, and the last tests whether a paragraph is empty. The leader drawing method
 * calls ᜀ(ns) for its text, then measures and draws that text through inherited renderer methods.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Rendering;
using System.Security.Permissions;
using System.Security;

    internal partial class spr᪼ : RendererBase, System.IDisposable
    {
        /// <summary>
        /// Returns 0 unless the frame holds a Paragraph, either directly or wrapped in a sprẑ.
        /// objFont starts as the break-character font and is replaced by the font of the tallest
        /// text range.
        /// </summary>
        float ᜀ(spr᪃ page, ref Font objFont)
        {
            if (page == null)
            {
                return 0f;
            }

            if (!(page.dpy() is Paragraph))
            {
                if (!(page.dpy() is sprẑ) || !((page.dpy() as sprẑ).ᜁ() is Paragraph))
                {
                    return 0f;
                }
            }

            // The frame's own height is the upper limit. A shorter text range height replaces it
            // further down.
            float maxHeight = page.dpv().Height;

            Paragraph paragraph;
            if (page.dpy() is Paragraph)
            {
                paragraph = page.dpy() as Paragraph;
            }
            else
            {
                paragraph = (page.dpy() as sprẑ).ᜁ() as Paragraph;
            }

            objFont = ᜃ(paragraph.BreakCharacterFormat);
            // Only the children of the first child are scanned.
            spr᪃ lineBody = page.ᜈ().ᜀ(0);
            float currentHeight = 0;
            foreach (spr᪃ line in lineBody.ᜈ())
            {
                sprᯍ body;
                if (line.dpy() is TextSegment)
                {
                    body = (line.dpy() as TextSegment).Source;
                }
                else
                {
                    body = line.dpy();
                }

                // The comparison is strict, so on equal heights the first range keeps the font.
                // Example: a frame height of 20 with ranges of 12 and 15 returns 15, with the
                // 15-high range's font.
                if (body is WelriTec.Fields.TextRange && currentHeight < line.dpv().Height)
                {
                    currentHeight = line.dpv().Height;
                    objFont = ᜃ(body as WelriTec.Fields.TextRange);
                }
            }

            // If no text range was found, currentHeight stays 0 and the frame height is returned.
            if (currentHeight > 0 && currentHeight < maxHeight)
            {
                maxHeight = currentHeight;
            }

            return maxHeight;
        }

        /// <summary>
        /// Same search as the Font overload, but it fills the other font type through the ᜂ
        /// converters.
        /// </summary>
        float ᜀ(spr᪃ page, ref __ndf9c5f253ebabc29df565b46 objFont)
        {
            if (page == null)
            {
                return 0f;
            }

            if (!(page.dpy() is Paragraph))
            {
                if (!(page.dpy() is sprẑ) || !((page.dpy() as sprẑ).ᜁ() is Paragraph))
                {
                    return 0f;
                }
            }

            float maxHeight = page.dpv().Height;

            Paragraph paragraph;
            if (page.dpy() is Paragraph)
            {
                paragraph = page.dpy() as Paragraph;
            }
            else
            {
                paragraph = (page.dpy() as sprẑ).ᜁ() as Paragraph;
            }

            objFont = ᜂ(paragraph.BreakCharacterFormat);
            spr᪃ lineBody = page.ᜈ().ᜀ(0);
            float currentHeight = 0;
            foreach (spr᪃ line in lineBody.ᜈ())
            {
                sprᯍ body;
                if (line.dpy() is TextSegment)
                {
                    body = (line.dpy() as TextSegment).Source;
                }
                else
                {
                    body = line.dpy();
                }

                if (body is WelriTec.Fields.TextRange && currentHeight < line.dpv().Height)
                {
                    currentHeight = line.dpv().Height;
                    objFont = ᜂ(body as WelriTec.Fields.TextRange);
                }
            }

            if (currentHeight > 0 && currentHeight < maxHeight)
            {
                maxHeight = currentHeight;
            }

            return maxHeight;
        }

        /// <summary>
        /// Draws the leader as repeated copies of its text, ending at x. If ᜀ(ns) yields an empty
        /// string, nothing is drawn.
        /// </summary>
        void ᜀ(Paragraph paragraph, ns borders, float frameWidth, float x, float y)
        {
            SizeF titleSize;
            float width;
            string title = ᜀ(borders);
            if (title != string.Empty)
            {
                // byr() chooses between two measuring calls, one taking the converted font and one
                // the plain Font.
                if (byr())
                {
                    titleSize = ᜀ(title, ᜂ(borders.ᜮ()), (StringFormat)null);
                }
                else
                {
                    titleSize = ᜁ(title, borders.ᜮ().Font, (StringFormat)null);
                }
                width = titleSize.Width;
                // Example: with ᝐ() = 100, frameWidth = 30 and a unit width of 8, ceil(3.75) * 8 =
                // 32, so offset = 68.
                float offset = borders.ᝐ() - (float)System.Math.Ceiling(frameWidth / width) * width;
                string texto = string.Empty;
                // Continuing the example, floor(68 / 8) = 8 copies. A negative offset gives a
                // negative count, the loop never runs, and texto stays empty.
                int numT = (int)System.Math.Floor(offset / width);
                int numTFeito = 0;
                while (numT > numTFeito)
                {
                    texto += title;
                    numTFeito++;
                }

                SizeF textoSize;
                if (byr())
                {
                    textoSize = ᜀ(texto, ᜂ(borders.ᜮ()), (StringFormat)null);
                }
                else
                {
                    textoSize = ᜁ(texto, borders.ᜮ().Font, (StringFormat)null);
                }

                TextFrameDrawingInfo options = new TextFrameDrawingInfo();
                options.TextDirection = DrawingTextDirection.Horizontal;
                // The rectangle starts offset to the left of x, so the tiled text ends at x.
                ᜀ(texto, borders.ᜮ(), paragraph.Format, new RectangleF(x - offset, y, textoSize.Width, textoSize.Height), textoSize.Width, options);
            }
        }

        /// <summary>
        /// Recupera o texto de acordo com o tipé de tab leader
        /// </summary>
        /// <param name="borders"></param>
        /// <returns></returns>
        string ᜀ(ns borders)
        {
            string title = string.Empty;
            // Each leader string is built from its pattern with a repeat count of 4.
            int repeat = 4;
            WelriTec.Documents.TabLeader leader = borders.ᜫ().ᜀ();

            switch (leader)
            {
                case WelriTec.Documents.TabLeader.Dotted:

                    title = BookmarkStart.b("┊", repeat);

                    break;

                case WelriTec.Documents.TabLeader.Hyphenated:

                    title = BookmarkStart.b("☊", repeat);

                    break;

                case WelriTec.Documents.TabLeader.Single:

                    title = BookmarkStart.b("吊", repeat);

                    break;

                // Any other leader style leaves the title empty, and the caller then skips
                // drawing.
                default:

                    break;
            }
            return title;
        }

        /// <summary>
        /// Selecionar a posição Y da primeira Entidade da seção.
        /// </summary>
        /// <param name="section">The section frame.</param>
        /// <returns>
        /// Y da primeira Entidade
        /// </returns>
        float ᜂ(spr᪃ section)
        {
            spr᪃ frame;
            int count = 0;

            // Children are checked in order, and the first one that matches decides the result.
            while (count < section.ᜈ().Count)
            {
                frame = section.ᜈ().ᜀ(count);
                // Only text ranges, text segments, inline pictures and inline text-box tables
                // count as positioned content. Floating items are skipped.
                if (frame.dpy() is TextRange || frame.dpy() is TextSegment
                    || (frame.dpy() is DocPicture
                    && (frame.dpy() as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
                    || (frame.dpy() is Table
                    && (frame.dpy() as Table).IsTextBox
                    && (frame.dpy() as Table).TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline))
                {
                    RectangleF framebounds = frame.dpv();
                    return framebounds.Y;
                }

                // A Paragraph child returns its recursive result at once, so later siblings are
                // never checked. That result can fall back to the paragraph's own Y.
                if (frame.dpy() is Paragraph)
                {
                    return ᜂ(frame);
                }
                count++;
            }

            // Reached when no child matched, including when the frame has no children.
            RectangleF sectionbounds = section.dpv();
            return sectionbounds.Y;
        }

        /// <summary>
        /// verificar se o paragrafo e vazio.
        /// </summary>
        /// <param name="paragraph">The paragrpah.</param>
        /// <returns>
        /// 	<c>true</c> if the paragraph is empty
        /// 	<c>false</c> otherwise.
        /// </returns>
        internal bool ᜂ(Paragraph paragraph)
        {
            // A null paragraph is not empty. The paragraph must have both empty Text and no Items.
            if (paragraph != null && paragraph.Text == "" && paragraph.Items.Count == 0)
                return true;
            return false;
        }
    }
