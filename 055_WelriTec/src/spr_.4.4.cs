/*
 * Works out where pictures sit inside a table cell and what width limits apply to content laid out
 * in a cell. The picture methods cast the picture's owning text body to TableCell and read that
 * cell's layout object, so they need the picture to be in a cell. FitTextRangeToCell and
 * LayoutLine act on the shared eka, ekc and ekg values. LayoutLine stores its outcome in ejx and
 * any leftover part of the line in ejy.
 */
using System.Drawing;
using Spire.Layouting;
using WelriTec.Fields;
using WelriTec;
using WelriTec.Documents;
internal class sprᷞ : sprℬ
{
	/// <summary>
	/// The result is never above the uo() value of the cell layout. For example, with a cellTop of
	/// 100 and a computed position of 90, it returns 100.
	/// </summary>
	private double GetPictureTop(DocPicture picture)
	{
		double position = 0.0;
		double cellTop = (((DocumentBase)(picture.OwnerParagraph.OwnerTextBody as TableCell)).ᜀ as sprᶾ).uo();
		switch (picture.VerticalOrigin)
		{
		case VerticalOrigin.Margin:
		case VerticalOrigin.Page:
			// Margin and Page origins both measure the offset from the cell's uo() value, so
			// inside a cell they give the same result.
			position = cellTop + picture.VerticalPosition;
			break;
		case VerticalOrigin.Paragraph:
		{
			Paragraph paragraph = picture.OwnerParagraph;
			if (paragraph == null)
			{
				DocumentObject owner = picture.Owner;
				// Walks up the owner chain to the nearest Paragraph ancestor.
				while (owner != null && !(owner is Paragraph))
				{
					owner = owner.Owner;
				}
				paragraph = owner as Paragraph;
			}
			if (paragraph != null)
			{
				position = (((e)paragraph).ᜀ() as bs).ᜣ() + picture.VerticalPosition;
			}
			else
			{
				// With no paragraph found, the offset is added to the Y of ekc.ᜈ().
				RectangleF bounds = ekc.ᜈ();
				position = bounds.Y + picture.VerticalPosition;
			}
			break;
		}
		default:
		{
			RectangleF bounds = ekc.ᜈ();
			position = bounds.Y + picture.VerticalPosition;
			break;
		}
		}
		if (position < cellTop)
		{
			return cellTop;
		}
		return position;
	}
	private double GetPictureLeft(DocPicture picture)
	{
		double position = 0.0;
		aw cellLayout = ((DocumentBase)(picture.OwnerParagraph.OwnerTextBody as TableCell)).ᜀ;
		// Example: eki().ᜃ(picture) of 100 plus ᜃ() of 5 and ᜂ() of 5 gives an availableWidth of
		// 110.
		double availableWidth = eki().ᜃ((DocumentObject)picture) + cellLayout.ᜀ().ᜃ() + cellLayout.ᜀ().ᜂ();
		// Subtracting ᜃ() here means that cellLeft + ᜃ() gets back the un() value of the cell
		// layout.
		double cellLeft = (((DocumentBase)(picture.OwnerParagraph.OwnerTextBody as TableCell)).ᜀ as sprᶾ).un() - cellLayout.ᜀ().ᜃ();
		switch (picture.HorizontalOrigin)
		{
		case HorizontalOrigin.Margin:
		case HorizontalOrigin.Column:
			switch (picture.HorizontalAlignment)
			{
			case ShapeHorizontalAlignment.None:
				position = cellLeft + cellLayout.ᜀ().ᜃ() + picture.HorizontalPosition;
				break;
			case ShapeHorizontalAlignment.Left:
				position = cellLeft + cellLayout.ᜀ().ᜃ();
				break;
			case ShapeHorizontalAlignment.Center:
				// The parenthesised width reduces to eki().ᜃ(picture). With 100 and a picture
				// width of 40, the picture sits 30 past cellLeft + ᜃ().
				position = cellLeft + cellLayout.ᜀ().ᜃ() + (availableWidth - cellLayout.ᜀ().ᜃ() - cellLayout.ᜀ().ᜂ() - picture.Width) / 2.0;
				break;
			case ShapeHorizontalAlignment.Right:
				position = cellLeft + cellLayout.ᜀ().ᜃ() + (availableWidth - cellLayout.ᜀ().ᜃ() - cellLayout.ᜀ().ᜂ() - picture.Width);
				break;
			}
			break;
		case HorizontalOrigin.Page:
			// This value is kept only when the alignment matches none of the four cases below.
			position = picture.HorizontalPosition;
			switch (picture.HorizontalAlignment)
			{
			case ShapeHorizontalAlignment.None:
				position = cellLeft + picture.HorizontalPosition;
				break;
			case ShapeHorizontalAlignment.Left:
				position = cellLeft;
				break;
			case ShapeHorizontalAlignment.Center:
				// Page alignment spans the whole availableWidth from cellLeft, including both ᜀ()
				// amounts.
				position = cellLeft + (availableWidth - picture.Width) / 2.0;
				break;
			case ShapeHorizontalAlignment.Right:
				position = cellLeft + (availableWidth - picture.Width);
				break;
			}
			break;
		default:
			position = cellLeft + cellLayout.ᜀ().ᜃ() + picture.HorizontalPosition;
			break;
		}
		// The left clamp applies only to Column origin and only when the wrapping style is neither
		// Behind nor InFrontOfText.
		if (picture.HorizontalOrigin == HorizontalOrigin.Column
			&& picture.TextWrappingStyle != TextWrappingStyle.Behind
			&& picture.TextWrappingStyle != TextWrappingStyle.InFrontOfText
			&& position < cellLeft)
		{
			position = cellLeft;
		}
		return position;
	}
	private void FitTextRangeToCell()
	{
		// Nothing changes unless eka.ᜐ() is a TextRange in a cell paragraph whose X lies left of
		// the un() value of the cell layout.
		if (!(eka.ᜐ() is TextRange))
		{
			return;
		}
		if ((eka.ᜐ() as TextRange).OwnerParagraph == null)
		{
			return;
		}
		if (!(eka.ᜐ() as TextRange).OwnerParagraph.IsInCell)
		{
			return;
		}
		TableCell tableCell = (ᜟ() as TextRange).OwnerParagraph.Owner as TableCell;
		sprἷ cellLayout = ((e)tableCell).ᜀ();
		RectangleF bounds = eka.ᜏ();
		if (!(bounds.X < (cellLayout as sprᶾ).un()))
		{
			return;
		}
		float spacing;
		// Positive cell spacing is counted twice. Zero or negative spacing adds nothing.
		if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
		{
			spacing = tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
		}
		else
		{
			spacing = 0f;
		}
		float padding = (float)(((aw)cellLayout).ᜀ().ᜃ() + ((aw)cellLayout).ᜁ().ᜃ() - spacing);
		float cellRight = (cellLayout as sprᶾ).un();
		RectangleF currentBounds = eka.ᜏ();
		// Example: un() of 300, an X of 120 and a padding of 10 pass 170.
		eka.ᜂ(cellRight - currentBounds.X - padding);
	}
	private double GetClientWidth(double width, e item)
	{
		ParagraphBase paragraphItem = item as ParagraphBase;
		// spr᭑ items are measured through the ParagraphBase returned by ᜂ().
		if (item is spr᭑)
		{
			paragraphItem = (item as spr᭑).ᜂ() as ParagraphBase;
		}
		Paragraph paragraph = paragraphItem.OwnerParagraph;
		if (paragraphItem.Owner is SDTInlineContent)
		{
			// For inline SDT content, the paragraph is taken three owners up.
			paragraph = paragraphItem.Owner.Owner.Owner as Paragraph;
		}
		// A non-picture item wider than a positive ekc.ᜈ() width is capped to it. Right and
		// Centered tabs skip the cap, except that a Right tab is still capped when ᜆ() is true.
		if (!(item is DocPicture))
		{
			RectangleF clientBounds = ekc.ᜈ();
			if (width > clientBounds.Width)
			{
				RectangleF bounds = ekc.ᜈ();
				if (bounds.Width > 0f)
				{
					TabJustification justification = (ekd as sprΈ).ᜋ().ᜁ();
					if (justification != TabJustification.Right && justification != TabJustification.Centered)
					{
						return ekc.ᜈ().Width;
					}
					if (ᜆ() && (ekd as sprΈ).ᜋ().ᜁ() == TabJustification.Right)
					{
						return ekc.ᜈ().Width;
					}
				}
			}
		}
		DocPicture picture = item as DocPicture;
		// Which dimension is compared depends on ekg().ᜊ(): when it is false, width is checked
		// against the Width of ekc.ᜆ() plus ᜂ(); when it is true, against the Height plus ᜀ().
		if (picture != null && picture.LayoutInCell && ekg().ᜂ())
		{
			aw cellLayout = (aw)((DocumentBase)(paragraph.Owner as TableCell)).ᜀ;
			RectangleF widthBounds = ekc.ᜆ();
			if (width > widthBounds.Width + cellLayout.ᜀ().ᜂ() && !ekg().ᜊ())
			{
				return ekc.ᜈ().Width + cellLayout.ᜀ().ᜂ();
			}
			RectangleF heightBounds = ekc.ᜆ();
			if (width > heightBounds.Height + cellLayout.ᜀ().ᜀ() && ekg().ᜊ())
			{
				return ekc.ᜈ().Height + cellLayout.ᜀ().ᜀ();
			}
		}
		return width;
	}
	private void LayoutLine(sprᨰ line, float offset)
	{
		sprᨰ[] parts = null;
		// Here the line is not split, so only the first part holds the line.
		if (ekg() is sprᦕ)
		{
			parts = new sprᨰ[]
			{
				line,
				null
			};
		}
		else
		{
			RectangleF clientBounds = ekc.ᜈ();
			RectangleF tabBounds = (ekd as sprΈ).ᜍ();
			// Otherwise ᜀ splits the line using the client size, the tab width and the offset.
			parts = line.ᜀ(eki(), clientBounds.Size, tabBounds.Width, offset);
		}
		// Preset so that a null parts result leaves the state as NotFitted.
		ejx = LayoutState.NotFitted;
		if (parts == null)
		{
			return;
		}
		SizeF size = ((sprℒ)parts[0]).ᜀ(eki());
		if (!ekc.ᜀ(size))
		{
			// When ᜂ() holds, an overflowing part is not placed. eke records whether its height
			// exceeds the client height.
			if (ᜂ())
			{
				ejx = LayoutState.NotFitted;
				RectangleF bounds = ekc.ᜈ();
				eke = size.Height > bounds.Height;
				return;
			}
			// An empty spr᭑ part takes the full client width.
			if (parts[0] is spr᭑ && string.IsNullOrEmpty((parts[0] as spr᭑).ᜃ()))
			{
				RectangleF bounds = ekc.ᜈ();
				size.Width = bounds.Width;
			}
		}
		ᜀ(size, (e)parts[0]);
		// ejy receives parts[1] even when that value is null and Splitted is set only because
		// ekg().ᜈ() is true.
		if (ekg().ᜈ() || parts[1] != null)
		{
			ejy = parts[1];
			ejx = LayoutState.Splitted;
		}
		else
		{
			ejx = LayoutState.Fitted;
		}
	}
}
