/*
 * Lays out a document and finishes each laid-out page, in a partial class that shares fields such
 * as balanceColumns, firstPass, currentSection and document with its other parts. The
 * LayoutDocument entry points store the document and its first section, call the parameterless
 * LayoutDocument, then set the document's DocLayoter back to null. Header and footer bodies are
 * chosen by walking back through linked sections, then laid out in two LayoutContext passes.
 * Vertical page alignment shifts laid-out entries down, and the last box decides whether columns
 * get balanced. CreatePageImage builds an empty bitmap or metafile sized to a page setup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

#region All Classes/Structs/Enums (non-public)

internal partial class DocumentLayouter : IHasSource, System.IDisposable {

    /// <summary>
    /// Looks at the last leaf box of the final entry in nrt().scm() to decide column balancing: a
    /// page break turns balanceColumns on, a column break shrinks the boxes above it, and otherwise
    /// the paragraph owning that leaf supplies the flags. Lists of two or fewer entries are left
    /// untouched.
    /// </summary>
    private void LayoutPageBreaks() {
        if (nrt().scm().Count <= 2) {
            return;
        }

		int a = nrt().scm().Count;
		// Follow the last child at every level down to a box with no children.
		LayoutBox3 b = nrt().scm()[(a - 1)];
		while ((b.Children.Count != 0)) {
			b = b.Children[(b.Children.Count - 1)];
		}

        if ((b.Container is WelriTec.Break)) {
            if ((((WelriTec.Break)(b.Container)).BreakType == WelriTec.Documents.BreakType.PageBreak)) {
                balanceColumns = true;
                return;
            }

            if ((((WelriTec.Break)(b.Container)).BreakType == WelriTec.Documents.BreakType.ColumnBreak)) {
				System.Drawing.RectangleF s = b.Bounds;
				var height = s.Height;
				// Walks the same last-child chain from the top, subtracting the break box's height
				// from each box that still has children; the leaf keeps its height because the
				// loop stops on reaching it. E.g. a chain of heights 500, 300 and a 20 high break
				// becomes 480, 280, 20.
				LayoutBox3 tempC = nrt().scm()[(a - 1)];
				while ((tempC.Children.Count != 0)) {
					tempC.Bounds = new System.Drawing.RectangleF(tempC.Bounds.Location, new System.Drawing.SizeF(tempC.Bounds.Width, (tempC.Bounds.Height - height)));
					tempC = tempC.Children[(tempC.Children.Count - 1)];
				}
            }

            return;
        }

        // Resolve the paragraph that owns the leaf: a paragraph is used directly, a text piece via
        // the owner of wvi(), a layout container via oyz() or its owner, and any other document
        // object via its owner; anything else leaves e null and ends the method.
        WelriTec.DocumentObject e = null;
        if ((b.Container is WelriTec.Documents.Paragraph)) {
            e = b.Container as WelriTec.Documents.Paragraph;
        }
        else {
            if ((b.Container is TextPiece)) {
                e = ((b.Container as TextPiece).wvi() as WelriTec.DocumentObject).Owner;
            }
            else {
                if ((b.Container is LayoutContainer)) {
                    if (((b.Container as LayoutContainer).oyz() is WelriTec.Documents.Paragraph)) {
                        e = (b.Container as LayoutContainer).oyz() as WelriTec.DocumentObject;
                    }
                    else {
                        e = ((b.Container as LayoutContainer).oyz() as WelriTec.DocumentObject).Owner;
                    }
                }
                else {
                    if ((b.Container is WelriTec.DocumentObject)) {
                        e = (b.Container as WelriTec.DocumentObject).Owner;
                    }
                }
            }
        }

        if ((e == null) || !(e is WelriTec.Documents.Paragraph)) {
            return;
        }

        // With ioy() true, a zero iqe() or false ipg() stops here; otherwise both ipg() and ipc()
        // must be true to continue.
        LayoutBox p = (e as LayoutItem).__n6b86b273ff34fce19d6b804e() as LayoutBox;
        if (p.ioy()) {
            if ((p.iqe() == 0) || !p.ipg()) {
                return;
            }
        }
        else {
            if (!p.ipg() || !p.ipc()) {
                return;
            }
        }

        // balanceColumns takes ipg(), and ipc() is cleared through ipd(false) after being read.
        balanceColumns = p.ipg();
        if (p.ipc()) {
            p.ipd(false);
        }
    }

    /// <summary>
    /// Shifts content for Middle or Bottom vertical alignment. Needs at least three entries in
    /// nrt().scm(): the space between the bottom of entry 0 and the top of entry 1 is the available
    /// gap, and the height of entry 2 is the content height.
    /// </summary>
    private void AlignVerticalContent() {
        if ((nrt() == null)) {
            return;
        }

		int i_num = nrt().scm().Count;
		if ((nrt().sdf() == null)) {
			return;
		}

		if ((i_num < 3)) {
			return;
		}

		WelriTec.Documents.PageAlignment alignment = nrt().sdf().PageSetup.VerticalAlignment;
		if ((alignment == WelriTec.Documents.PageAlignment.Top)) {
			return;
		}

		System.Drawing.RectangleF d = nrt().scm()[0].Bounds;
		float b = d.Bottom;
		System.Drawing.RectangleF e = nrt().scm()[1].Bounds;
		float f = e.Top;
		System.Drawing.RectangleF g = nrt().scm()[2].Bounds;
		float c = g.Height;
		// Only content shorter than the gap moves. E.g. entry 0 ending at 72 and entry 1 starting
		// at 720 give a gap of 648; a 400 high entry 2 moves by 124 for Middle and 248 for Bottom.
		float a = (f - b);
		if (!(c < a)) {
			return;
		}

		switch (alignment) {
			case WelriTec.Documents.PageAlignment.Middle: {
				float mid = ((a - c) / 2f);
				// Every entry from index 2 on gets the same offset, so their positions relative to
				// each other stay unchanged.
				for (int i = 2; (i < i_num); i = (i + 1)) {
					nrt().scm()[i].OffsetBy(0d, mid, true);
				}

				break;
			}
			case WelriTec.Documents.PageAlignment.Bottom: {
				float mid = (a - c);
				for (int i = 2; (i < i_num); i = (i + 1)) {
					nrt().scm()[i].OffsetBy(0d, mid, true);
				}

				break;
			}
        }

    }

    /// <summary>
    /// The header body is laid out within normalBoundary and the footer body within secondaryBlock,
    /// each in its own LayoutContext, with KeepPicturesOnPage passed to iip before and to iiq after
    /// the body call. engine.now.sdj() runs before both and engine.nvc(false) after both.
    /// </summary>
    private void LayoutHeadersAndFooters() {
		WelriTec.Body firstPageHeaderFooterBody = GetHeaderBody();
		WelriTec.Body firstPageFooterBody = GetFooterBody();

		engine.now.sdj();

		LayoutContext a = new LayoutContext();
		a.iip(new LayoutContext.BatchCallback(KeepPicturesOnPage));
		a.iip(firstPageHeaderFooterBody, normalBoundary, engine);
		a.iiq(new LayoutContext.BatchCallback(KeepPicturesOnPage));

		LayoutContext b = new LayoutContext();
		b.iip(new LayoutContext.BatchCallback(KeepPicturesOnPage));
		b.iip(firstPageFooterBody, secondaryBlock, engine);
		b.iiq(new LayoutContext.BatchCallback(KeepPicturesOnPage));

		engine.nvc(false);
    }

    /// <summary>
    /// Starts from the section's Header. When its headers and footers link to the previous section
    /// and one exists, walks back to the nearest earlier section whose LinkToPrevious is false,
    /// taking its OddHeader, and records that section's LinkToPrevious through bnt(). Even-page and
    /// first-page variants then override the choice; on the linked path a FirstPageHeader is
    /// returned at once when nqx() holds a single entry.
    /// </summary>
    private WelriTec.Body GetHeaderBody() {
        WelriTec.HeadersFooters a = nrv().HeadersFooters;
        WelriTec.Section sp = null;
        WelriTec.Body h = GetHeaderFooterBody(nrv(), a.Header);
        if (a.LinkToPrevious) {
			WelriTec.Interface.IDocumentObject firstSec = nrv();
			if ((firstSec != null) 
						&& (firstSec.PreviousSibling is WelriTec.Section)) {
				int n = nrv().Document.Sections.IndexOf(nrv());
				// If every earlier section is linked, the loop ends at n == 0 with the first
				// section's header kept.
				while ((n > 0)) {
					sp = nrv().Document.Sections[(n - 1)];
					h = GetHeaderFooterBody(sp, sp.HeadersFooters.OddHeader);
					if ((sp.HeadersFooters.LinkToPrevious == false)) {
						break;
					}

					n -= 1;
				}

				a.bnt(nrv().Document.Sections[n].HeadersFooters.LinkToPrevious);
			}

			if (nrv().PageSetup.DifferentOddAndEvenPagesHeaderFooter && nrx()) {
				h = GetHeaderFooterBody(sp, sp.HeadersFooters.EvenHeader);
			}

			if (sp.PageSetup.DifferentFirstPageHeaderFooter && (nqx().Count == 1)) {
				return GetHeaderFooterBody(sp, sp.HeadersFooters.FirstPageHeader);
			}

			if (nrv().PageSetup.DifferentFirstPageHeaderFooter && firstPass) {
				h = GetHeaderFooterBody(sp, sp.HeadersFooters.FirstPageHeader);
			}

			return h;
        }

        if (nrv().PageSetup.DifferentOddAndEvenPagesHeaderFooter && nrx()) {
            h = GetHeaderFooterBody(nrv(), a.EvenHeader);
        }

        if (nrv().PageSetup.DifferentFirstPageHeaderFooter && firstPass) {
            h = GetHeaderFooterBody(nrv(), a.FirstPageHeader);
        }

        return h;
    }

    /// <summary>
    /// Mirrors GetHeaderBody for footers, starting from OddFooter and using EvenFooter and
    /// FirstPageFooter for the overrides; unlike the header path it does not call bnt().
    /// </summary>
    private WelriTec.Body GetFooterBody() {
        WelriTec.HeadersFooters a = nrv().HeadersFooters;
        WelriTec.Section sp = null;
        WelriTec.Body k = GetHeaderFooterBody(nrv(), a.OddFooter);
        if (a.LinkToPrevious) {
			WelriTec.Interface.IDocumentObject firstSec = nrv();
			if ((firstSec != null) 
						&& (firstSec.PreviousSibling is WelriTec.Section)) {
				int n = nrv().Document.Sections.IndexOf(nrv());
				while ((n > 0)) {
					sp = nrv().Document.Sections[(n - 1)];
					k = GetHeaderFooterBody(sp, sp.HeadersFooters.OddFooter);
					if ((sp.HeadersFooters.LinkToPrevious == false)) {
						break;
					}

					n -= 1;
				}
			}

			if (nrv().PageSetup.DifferentOddAndEvenPagesHeaderFooter && nrx()) {
				k = GetHeaderFooterBody(sp, sp.HeadersFooters.EvenFooter);
			}

			if (sp.PageSetup.DifferentFirstPageHeaderFooter && (nqx().Count == 1)) {
				return GetHeaderFooterBody(sp, sp.HeadersFooters.FirstPageFooter);
			}

			if (nrv().PageSetup.DifferentFirstPageHeaderFooter && firstPass) {
				k = GetHeaderFooterBody(sp, sp.HeadersFooters.FirstPageFooter);
			}

			return k;
        }

        if (nrv().PageSetup.DifferentOddAndEvenPagesHeaderFooter && nrx()) {
            k = GetHeaderFooterBody(nrv(), a.EvenFooter);
        }

        if (nrv().PageSetup.DifferentFirstPageHeaderFooter && firstPass) {
            k = GetHeaderFooterBody(nrv(), a.FirstPageFooter);
        }

        return k;
    }

    /// <summary>
    /// Restores per-section state: flags, column index and running heights go to false or zero
    /// except firstPass, which goes back to true, and the current section's page count is reset.
    /// </summary>
    private void ResetLayoutState() {
        forceBreak = false;
        isFirstPass = forceBreak;
        columnIndex = 0;
        firstPass = true;
        accumulatedHeight = 0;
        childHeightTotal = 0;
        ((WelriTec.Section)(currentSection)).SectionCountPages = 0;
        return;
    }

    /// <summary>
    /// Resolves a linked header or footer to the one actually used: while linked and a previous
    /// section exists, it steps back one section at a time and takes the entry of the same Type
    /// there, stopping at the first that is not linked. E.g. with A_0 at index 2, section 1 linked
    /// and section 0 not, the result is section 0's entry; an unlinked A_1 is returned as is.
    /// </summary>
    private WelriTec.Body GetHeaderFooterBody(WelriTec.Interface.ISection A_0, WelriTec.HeaderFooter A_1) {
        WelriTec.Body r = A_1;
        WelriTec.Section sp = null;
        if (A_1.LinkToPrevious) {
            WelriTec.Interface.IDocumentObject d = A_0;
            if (d != null) {
                if ((d.PreviousSibling is WelriTec.Section)) {
                    int n = A_0.Document.Sections.IndexOf(A_0);
                    while ((n > 0)) {
						sp = A_0.Document.Sections[(n - 1)];
                        r = sp.HeadersFooters[A_1.Type];
                        if ((sp.HeadersFooters[A_1.Type].LinkToPrevious == false)) {
                            break;
                        }

                        n -= 1;
                    }


                }

            }

        }

        return r;
    }

    /// <summary>
    /// Runs a full layout with IsFullLayout set, sets the document's DocLayoter back to null, then
    /// returns the int values of nsd() in its enumeration order.
    /// </summary>
    internal System.Collections.Generic.List<int> LayoutDocumentPages(WelriTec.Document A_0) {
        document = A_0;
        A_0.DocLayoter = this;
        A_0.aul = nrn().UsePSCoversion;
		currentSection = A_0.Sections[0];
        ((WelriTec.Section)(currentSection)).SectionCountPages = 0;
        IsFullLayout = true;
        LayoutDocument();
        A_0.DocLayoter = null;
        System.Collections.Generic.List<int> colStart = new System.Collections.Generic.List<int>();
		foreach (System.Collections.Generic.KeyValuePair<WelriTec.Documents.Paragraph, int> kvp in nsd()) {
			colStart.Add(kvp.Value);
		}

		return colStart;
    }

    /// <summary>
    /// The product is taken in long so large sizes cannot overflow int; e.g. 5000 by 5000 gives
    /// 25,000,000, which is above the limit.
    /// </summary>
    internal bool IsAreaExceeded(int A_0, int A_1) {
        long lng = ((long)A_0 * A_1);
        return (lng > 10485760);
    }

    /// <summary>
    /// Same setup as LayoutDocumentPages, but leaves IsFullLayout and IsPartialLayout as they are
    /// and returns nothing.
    /// </summary>
    internal void LayoutDocument(WelriTec.Document A_0) {
        document = A_0;
        A_0.DocLayoter = this;
        A_0.aul = nrn().UsePSCoversion;
        currentSection = A_0.Sections[0];
        ((WelriTec.Section)(currentSection)).SectionCountPages = 0;
        LayoutDocument();
        A_0.DocLayoter = null;
        return;
    }

    internal void LayoutDocumentIncremental(WelriTec.Document A_0) {
        document = A_0;
        A_0.DocLayoter = this;
        A_0.aul = nrn().UsePSCoversion;
        currentSection = A_0.Sections[0];
        ((WelriTec.Section)(currentSection)).SectionCountPages = 0;
        // Differs from LayoutDocument(A_0) only in setting IsPartialLayout before layout.
        IsPartialLayout = true;
        LayoutDocument();
        A_0.DocLayoter = null;
        return;
    }

    /// <summary>
    /// Sizes the image from PageSize; with GraphicsUnit.Point the sizes go through
    /// PrintUnitConverter, otherwise they are truncated to int as given. A_3 is the resolution of
    /// the bitmap used as the metafile's reference device.
    /// </summary>
    private System.Drawing.Image CreatePageImage(WelriTec.PageSetup A_0, WelriTec.Documents.ImageType A_1, System.IO.MemoryStream A_2, int A_3, System.Drawing.GraphicsUnit A_4) {
        System.Drawing.SizeF z = A_0.PageSize;
        int x = ((int)(z.Width));
        z = A_0.PageSize;
        int y = ((int)(z.Height));
        if ((A_4 == System.Drawing.GraphicsUnit.Point)) {
            PrintUnitConverter q = PrintUnitConverter.zxu();
            z = A_0.PageSize;
            x = ((int)(q.zxv(z.Width, Spire.Layouting.PrintUnits.Point)));
            PrintUnitConverter r = PrintUnitConverter.zxu();
            z = A_0.PageSize;
            y = ((int)(r.zxv(z.Height, Spire.Layouting.PrintUnits.Point)));
        }

        System.Drawing.Image im;
        switch (A_1) {
            case WelriTec.Documents.ImageType.Metafile: {
                if ((A_2 == null)) {
                    A_2 = new System.IO.MemoryStream();
                }

                // The metafile records against this temporary bitmap's device context into A_2,
                // which is created when null; the bitmap and Graphics are disposed once the
                // metafile is constructed.
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(x, y, System.Drawing.Imaging.PixelFormat.Format32bppPArgb)) {
                    bitmap.SetResolution(A_3, A_3);
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap)) {
                        System.IntPtr hdc = g.GetHdc();
                        System.Drawing.RectangleF rectangle = new System.Drawing.RectangleF(0, 0, x, y);
                        im = new System.Drawing.Imaging.Metafile(A_2, hdc, rectangle, System.Drawing.Imaging.MetafileFrameUnit.Pixel, System.Drawing.Imaging.EmfType.EmfPlusDual);
                    }
                }

                break;
            }

            case WelriTec.Documents.ImageType.Bitmap: {
                // Bitmap output uses the computed size directly and does not apply A_3 as its
                // resolution.
                im = new System.Drawing.Bitmap(x, y, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                break;
            }

            default: {
                // Any ImageType other than Metafile or Bitmap is rejected.
                throw new System.ArgumentOutOfRangeException("type");
            }

        }

        return im;
    }

    /// <summary>
    /// Defaults the unit to Point, so sizes always go through the conversion.
    /// </summary>
    private System.Drawing.Image CreatePageImage(WelriTec.PageSetup A_0, WelriTec.Documents.ImageType A_1, System.IO.MemoryStream A_2, int A_3) {
        return CreatePageImage(A_0, A_1, A_2, A_3, System.Drawing.GraphicsUnit.Point);
    }

}

#endregion
