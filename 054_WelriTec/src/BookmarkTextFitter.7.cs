/*
 * Decides whether a text run, field result or picture fits the space it is being laid out in, and
 * splits a text run in two when it must wrap. NeedsTextSplit is the main size test: it tries
 * FitsPageWidth and CanFitFrameSize on the raw size and then again on a trimmed, adjusted size.
 * Sizes are compared with FloatComparer against rectangles from PageGeometry, and the rules change
 * for table cells, text boxes and framed paragraphs. SplitTextRuns lays out the first half through
 * LayoutWrappedPicture, keeps the rest in owv and moves owu from Fitted to Splitted.
 */
using System;

internal partial class BookmarkTextFitter : LayoutBase2
{
	/// <summary>
	/// Walks up the owner chain from A_0 and returns the first stopping point. It stops at a framed
	/// paragraph when A_0 is an inline picture, at a table when the picture is laid out in a cell
	/// or is inline, or at an object with no owner; otherwise it reaches the enclosing Section.
	/// </summary>
	private WelriTec.DocumentObject FindWrappingOwner(WelriTec.DocumentObject A_0)
	{
		WelriTec.DocumentObject documentObject = A_0;
		// Stays null when A_0 is not a picture, so the framed-paragraph stop cannot fire for other
		// objects.
		WelriTec.Fields.DocPicture docPicture = A_0 as WelriTec.Fields.DocPicture;
		while (!(documentObject is WelriTec.Section))
		{
			WelriTec.Documents.Paragraph paragraph = documentObject as WelriTec.Documents.Paragraph;
			if (paragraph != null && paragraph.Format != null && paragraph.Format.IsFrame && docPicture != null && docPicture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
			{
				return documentObject;
			}
			if (documentObject is WelriTec.Table && (docPicture.LayoutInCell || docPicture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline))
			{
				return documentObject;
			}
			if (documentObject.Owner == null)
			{
				return documentObject;
			}
			documentObject = documentObject.Owner;
		}
		return documentObject;
	}

	/// <summary>
	/// The text range comes either directly from adwe() or from a FieldWrapper's mlt(). The result
	/// is true only when its paragraph sits in a table cell that belongs to a text box and the
	/// width is not larger than the width of the tmv() rectangle.
	/// </summary>
	private bool FitsPageWidth(System.Drawing.SizeF A_0)
	{
		WelriTec.Fields.TextRange textRange = null;
		if (adwe() is WelriTec.Fields.TextRange)
		{
			textRange = adwe() as WelriTec.Fields.TextRange;
		}
		else if (adwe() is FieldWrapper && (adwe() as FieldWrapper).mlt() is WelriTec.Fields.TextRange)
		{
			textRange = (adwe() as FieldWrapper).mlt() as WelriTec.Fields.TextRange;
		}
		// A range with no owner paragraph falls back to OwnerEmptyParagraph.
		WelriTec.Documents.Paragraph paragraph;
		if (textRange.OwnerParagraph != null)
		{
			paragraph = textRange.OwnerParagraph;
		}
		else
		{
			paragraph = textRange.OwnerEmptyParagraph;
		}
		if (paragraph == null || !(paragraph.Owner is WelriTec.TableCell))
		{
			return false;
		}
		WelriTec.TableCell tableCell = paragraph.Owner as WelriTec.TableCell;
		if (tableCell.OwnerRow == null || tableCell.OwnerRow.OwnerTable == null || tableCell.OwnerRow.OwnerTable.TextBoxFormat == null)
		{
			// Only when the cell's own table lacks TextBoxFormat is the text-box test widened to
			// an enclosing one.
			if (!IsNestedInTextBox(tableCell.OwnerRow.OwnerTable))
			{
				return false;
			}
		}
		double width = A_0.Width;
		System.Drawing.RectangleF rectangleF = PageGeometry.tmv();
		return FloatComparer.cnf(width, (double)rectangleF.Width) <= 0;
	}

	/// <summary>
	/// Returns true at once if either test accepts the untouched size. If not, the size is measured
	/// again for the text without trailing whitespace; when adwc does not match, a
	/// paragraph-derived amount is also taken off the width, and CanFitFrameSize decides.
	/// </summary>
	private bool NeedsTextSplit(System.Drawing.SizeF A_0)
	{
		if (FitsPageWidth(A_0))
		{
			return true;
		}
		if (CanFitFrameSize(A_0))
		{
			return true;
		}
		WelriTec.Fields.TextRange textRange = null;
		string text = null;
		if (adwe() is WelriTec.Fields.TextRange)
		{
			textRange = adwe() as WelriTec.Fields.TextRange;
			text = textRange.Text;
		}
		else if (adwe() is FieldWrapper && (adwe() as FieldWrapper).mlt() is WelriTec.Fields.TextRange)
		{
			textRange = (adwe() as FieldWrapper).mlt() as WelriTec.Fields.TextRange;
			text = (adwe() as FieldWrapper).mls();
		}
		if (textRange == null || text == null)
		{
			return false;
		}
		string str = text.TrimEnd();
		System.Drawing.SizeF sizeF = A_0;
		// Measure again only when trimming removed something and left text behind; a run of only
		// spaces keeps its original size.
		if (text != str && !string.IsNullOrEmpty(str))
		{
			sizeF = oxl().elx(textRange, str);
		}
		if (!adwc.IsMatch(str))
		{
			WelriTec.Documents.Paragraph ownerParagraph = textRange.OwnerParagraph;
			if (ownerParagraph != null)
			{
				// Narrows the width by the ipv() value of the paragraph's identity, so the second
				// CanFitFrameSize check is looser than the first.
				sizeF.Width = (float)(sizeF.Width - ((IHasIdentity)ownerParagraph).Identity().__ne29c9c180c6279b0b02abd6a().ipv());
			}
		}
		return CanFitFrameSize(sizeF);
	}

	/// <summary>
	/// Text in a table cell is past the edge when the current position gnt().evt() reaches the
	/// cell's peu() plus the elt() width. In every case, reaching the Right of the tmv() rectangle
	/// also counts.
	/// </summary>
	private bool IsBeyondRightEdge()
	{
		if (IsInTableCellText())
		{
			if ((oxc as LayoutContext2).gnt().evt() >= ((((adwe() as WelriTec.Fields.TextRange).OwnerParagraph.OwnerTextBody as WelriTec.TableCell).hk as CellLayout2).peu() + oxl().elt(adwe() as WelriTec.DocumentObject)))
			{
				return true;
			}
		}
		float num = (oxc as LayoutContext2).gnt().evt();
		System.Drawing.RectangleF tableCellContentArea = PageGeometry.tmv();
		return num >= tableCellContentArea.Right;
	}

	/// <summary>
	/// Passes at once when the oxj() flag is set and both sides are within tml()/tmm(), or when the
	/// current position is beyond |Right|. After that, framed paragraphs and table cells each have
	/// their own rule.
	/// </summary>
	private bool CanFitFrameSize(System.Drawing.SizeF A_0)
	{
		bool result = false;
		System.Drawing.RectangleF tableCellContentArea;
		if (oxj().__n5feceb66ffc86f38d952786c() && FloatComparer.cnf((double)A_0.Width, PageGeometry.tml()) <= 0 && FloatComparer.cnf((double)A_0.Height, PageGeometry.tmm(), false) <= 0)
		{
			result = true;
		}
		else
		{
			double num = (oxc as LayoutContext2).gnt().evt();
			tableCellContentArea = PageGeometry.tmv();
			if (FloatComparer.cnf(num, (double)System.Math.Abs(tableCellContentArea.Right)) > 0)
			{
				result = true;
			}
		}
		if (result)
		{
			return true;
		}
		WelriTec.Fields.TextRange textRange = null;
		if (adwe() is WelriTec.Fields.TextRange)
		{
			textRange = adwe() as WelriTec.Fields.TextRange;
		}
		else if (adwe() is FieldWrapper && (adwe() as FieldWrapper).mlt() is WelriTec.Fields.TextRange)
		{
			textRange = (adwe() as FieldWrapper).mlt() as WelriTec.Fields.TextRange;
		}
		if (textRange == null)
		{
			return false;
		}
		WelriTec.Documents.Paragraph paragraph = textRange.OwnerParagraph;
		if (paragraph != null && paragraph.Format != null && paragraph.Format.IsFrame)
		{
			// A positive FrameHeight checks only the width, and a zero FrameHeight rejects. A
			// negative one needs the width to fit and the height to be within the negated
			// rectangle height; for example, a height of 12 is compared with -Height.
			if (paragraph.Format.FrameHeight > 0)
			{
				double width = A_0.Width;
				tableCellContentArea = PageGeometry.tmv();
				return FloatComparer.cnf(width, (double)tableCellContentArea.Width) <= 0;
			}
			if (paragraph.Format.FrameHeight >= 0)
			{
				return false;
			}
			double frameWidth = A_0.Width;
			tableCellContentArea = PageGeometry.tmv();
			if (FloatComparer.cnf(frameWidth, (double)tableCellContentArea.Width) > 0)
			{
				return false;
			}
			double height = A_0.Height;
			tableCellContentArea = PageGeometry.tmv();
			return FloatComparer.cnf(height, (double)(-tableCellContentArea.Height), false) <= 0;
		}
		if (paragraph == null || !paragraph.IsInCell)
		{
			return false;
		}
		// Only ordinary tables are tested further, not text-box or SDT tables.
		WelriTec.Table table = (paragraph.Owner as WelriTec.TableCell).OwnerRow.OwnerTable;
		if (table == null || table.IsTextBox || table.IsSDTTable)
		{
			return false;
		}
		WelriTec.TableCell tableCell = paragraph.Owner as WelriTec.TableCell;
		System.Drawing.RectangleF bounds = PageGeometry.tmv();
		if (textRange is WelriTec.Fields.CheckBoxFormField || textRange is WelriTec.Fields.DropDownFormField)
		{
			// Check boxes and drop-downs may be wider than the cell by the tolerance of 2 passed
			// to cng, or be accepted when they are wider than both the cell and their elt() width.
			if (FloatComparer.cng((double)A_0.Width, (double)bounds.Width, 2d) <= 0)
			{
				return true;
			}
			if (FloatComparer.cnf(A_0.Width, bounds.Width, 0.001f) > 0 && FloatComparer.cnf(A_0.Width, oxl().elt((WelriTec.DocumentObject)textRange), 0.001f) > 0)
			{
				return true;
			}
		}
		// In a row with an exact height, text that is too tall still fits when its width fits, or
		// when the text ends with the given suffix.
		if (tableCell != null && tableCell.OwnerRow != null && tableCell.OwnerRow.HeightType == WelriTec.Documents.TableRowHeightType.Exactly && FloatComparer.cnf((double)A_0.Height, (double)bounds.Height, false) > 0)
		{
			if (FloatComparer.cnf((double)A_0.Width, (double)bounds.Width) <= 0)
			{
				return true;
			}
			return textRange.Text.EndsWith(WelriTec.BookmarkStart.b("3", 7));
		}
		if (FloatComparer.cnf((double)A_0.Width, (double)bounds.Width) > 0)
		{
			return false;
		}
		return FloatComparer.cnf((double)A_0.Height, (double)bounds.Height, false) <= 0;
	}

	/// <summary>
	/// Ignores both arguments: it drops any pending owx and always returns null.
	/// </summary>
	internal LayoutNode ClearPendingLayout(System.Drawing.RectangleF A_0, System.Drawing.SizeF A_1)
	{
		LayoutNode result = null;
		owx = null;
		return result;
	}

	/// <summary>
	/// A field wrapped in a FieldWrapper is not counted here, only a plain TextRange.
	/// </summary>
	internal bool IsInTableCellText()
	{
		if (!(adwe() is WelriTec.Fields.TextRange))
		{
			return false;
		}
		WelriTec.Documents.Paragraph ownerParagraph = (adwe() as WelriTec.Fields.TextRange).OwnerParagraph;
		return ownerParagraph != null && ownerParagraph.IsInCell;
	}

	internal bool HasTextSibling(WelriTec.Fields.TextRange A_0)
	{
		return A_0.NextSibling is WelriTec.Fields.TextRange;
	}

	internal void SplitTextRuns(DocElement A_0, System.Drawing.SizeF A_1)
	{
		// With no element, or when the height exceeds tmu(), nothing is split: the state becomes
		// Fitted and oxd records whether the height overflowed.
		if (A_0 == null || !(A_1.Height <= PageGeometry.tmu().Height))
		{
			owu = LayoutState.Fitted;
			oxd = A_1.Height > PageGeometry.tmu().Height;
			return;
		}
		DocElement[] array;
		// The available width starts from gno() minus the paragraph's ipq(), ipv() and pce(), plus
		// paz() when pbw() holds. In a table cell the elt() width of the run replaces it.
		float num = (oxc as LayoutContext2).gno().Width;
		WelriTec.Documents.Paragraph ownerParagraph = (adwe() as WelriTec.Fields.TextRange).OwnerParagraph;
		if (ownerParagraph != null)
		{
			ParagraphLayoutInfo layoutInfo = ((IHasIdentity)ownerParagraph).Identity() as ParagraphLayoutInfo;
			if (!layoutInfo.pbw())
			{
				num = (oxc as LayoutContext2).gno().Width - (float)(layoutInfo.__nc6f3ac57944a531490cd3990().ipq() + layoutInfo.__nc6f3ac57944a531490cd3990().ipv() + layoutInfo.pce());
			}
			else
			{
				num = (oxc as LayoutContext2).gno().Width - (float)(layoutInfo.__nc6f3ac57944a531490cd3990().ipq() + layoutInfo.__nc6f3ac57944a531490cd3990().ipv() + layoutInfo.paz() + layoutInfo.pce());
			}
			if (ownerParagraph.IsInCell)
			{
				num = oxl().elt((WelriTec.DocumentObject)(adwe() as WelriTec.Fields.TextRange));
			}
		}
		// Under a tab stop layout both halves are the same element.
		if (oxj() is TabStopLayout)
		{
			array = new DocElement[2];
			array[0] = A_0;
			array[1] = A_0;
		}
		else
		{
			ITextRenderer renderer = adwe() as ITextRenderer;
			string leadingText = "";
			string text = (adwe() as WelriTec.Fields.TextRange).Text;
			char[] separator = new char[1]
			{
				' '
			};
			string[] words = text.Split(separator);
			DocElement[] parts = new DocElement[2];
			// A single word wider than the available width goes whole into the first part, with an
			// empty remainder. Otherwise every word but the last, each followed by the separator
			// string, forms the first part. For example, "alpha beta gamma" leaves "gamma" as the
			// remainder, and a single word that fits yields an empty first part.
			if (words.Length == 1 && A_1.Width > num)
			{
				parts[0] = new FieldWrapper(renderer, words[0]);
				parts[1] = new FieldWrapper(renderer, leadingText.TrimStart());
			}
			else
			{
				for (int i = 0; i < words.Length - 1; i++)
				{
					leadingText = leadingText + words[i] + WelriTec.BookmarkStart.b("3", 12);
				}
				parts[0] = new FieldWrapper(renderer, leadingText);
				parts[1] = new FieldWrapper(renderer, words[words.Length - 1].TrimStart());
			}
			array = parts;
		}
		owu = LayoutState.Fitted;
		// The first part is measured again; if tmq() rejects that size, the width is set to the
		// tmu() width before layout.
		A_1 = array[0].__nd4735e3a265e16eee03f5971(oxl());
		if (!PageGeometry.tmq(A_1))
		{
			A_1.Width = PageGeometry.tmu().Width;
		}
		LayoutWrappedPicture(A_1, (IHasIdentity)array[0]);
		owv = array[1];
		// Splitted is set only after the remainder is stored in owv, so LayoutWrappedPicture runs
		// while the state still reads Fitted.
		owu = LayoutState.Splitted;
	}

	/// <summary>
	/// Returns true as soon as any character is above U+00FF, and false for null, empty or text
	/// with all characters at or below U+00FF: "abc" gives false, "a中" gives true.
	/// </summary>
	internal bool IsLatin1Text(string A_0)
	{
		if (string.IsNullOrEmpty(A_0))
		{
			return false;
		}
		char[] array = A_0.ToCharArray();
		bool result = false;
		for (int num = 0; num < array.Length; num++)
		{
			if (array[num] > 'ÿ')
			{
				result = true;
				break;
			}
		}
		return result;
	}
}
