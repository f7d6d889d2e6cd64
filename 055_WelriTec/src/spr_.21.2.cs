internal partial class sprᷯ : sprℾ
{
	/// <summary>
	/// Builds the layout rectangle for one entity and stores it in a new elz. Width and height come
	/// from size plus four values read from ((sprᵂ)emf()).ᜀ(). A DocPicture that is not Inline gets
	/// its own x and y; every other entity is placed at the origin of emb.ᜈ(). Pictures then also
	/// get border growth, saved cell bounds, a bw wrap record and an au item that is handed to
	/// emh().ᜬ(). Which call receives that item depends on the wrapping style and the order index.
	/// </summary>
	private void ᜀ(System.Drawing.SizeF size, e entity)
	{
		// The margins and distances stay 0 unless the owner walk below reaches a Section. The
		// alignment cases use them either way, so a picture with no Section ancestor is placed as
		// if every margin were zero.
		float leftMargin = default, rightMargin = default, topMargin = default, bottomMargin = default, headerDistance = default, footerDistance = default;
		WelriTec.Section section = default(WelriTec.Section);
		float pageWidth = default, pageHeight = default, clientWidth = default, areaHeight = default;
		// This only matters for pictures. It is set true for each picture and cleared when the
		// section has more than one column, which turns off the alignment overrides in the Margin
		// and Column horizontal cases.
		bool singleColumn = default(bool);
		float pictureWidth = default, pictureHeight = default;
		WelriTec.Documents.Paragraph paragraph = default(WelriTec.Documents.Paragraph);
		WelriTec.Fields.ParagraphBase paragraphItem;
		WelriTec.Documents.Paragraph ownerParagraph;
		bool clampToArea;
		System.Drawing.RectangleF bounds;
		double width, height, x, y;
		bool positioned;
		WelriTec.Fields.DocPicture picture;

		// The ᜃ and ᜂ values widen the box and ᜁ and ᜀ make it taller. For example, if ᜃ and ᜂ
		// return 2 and 3, a width of 100 becomes 105. ᜃ and ᜁ are subtracted again from x and y
		// when the rectangle is built.
		width = size.Width + ((sprᵂ)emf()).ᜀ().ᜃ() + ((sprᵂ)emf()).ᜀ().ᜂ();
		height = size.Height + ((sprᵂ)emf()).ᜀ().ᜁ() + ((sprᵂ)emf()).ᜀ().ᜀ();
		x = 0d;
		y = 0d;
		positioned = false;
		picture = null;

		// Only DocPicture entities compute x and y. Every other entity keeps x = y = 0 and
		// positioned = false, so it lands exactly at the origin of emb.ᜈ().
		if ((object)entity is WelriTec.Fields.DocPicture)
		{
			positioned = true;
			picture = (object)entity as WelriTec.Fields.DocPicture;
			singleColumn = true;
			// The scales are percentages: a Width of 200 with a WidthScale of 50 gives a
			// pictureWidth of 100.
			pictureWidth = picture.Width * picture.WidthScale / 100f;
			pictureHeight = picture.Height * picture.HeightScale / 100f;

			if (picture.Owner != null)
			{
				WelriTec.DocumentObject owner = picture.Owner;
				// The walk climbs the owner chain until it reaches a Section. It stops early at a
				// table that is not an SDT table when the picture lays out in its cell, and also
				// at the top of the chain. Only a Section result loads the page setup.
				while (!(owner is WelriTec.Section))
				{
					if (owner is WelriTec.Table && picture.LayoutInCell && !(owner as WelriTec.Table).IsSDTTable)
					{
						break;
					}

					if (owner.Owner == null)
					{
						break;
					}

					owner = owner.Owner;
				}

				if (owner is WelriTec.Section)
				{
					section = owner as WelriTec.Section;
					leftMargin = section.PageSetup.Margins.Left;
					rightMargin = section.PageSetup.Margins.Right;
					topMargin = section.PageSetup.Margins.Top;
					bottomMargin = section.PageSetup.Margins.Bottom;
					footerDistance = section.PageSetup.FooterDistance;
					headerDistance = section.PageSetup.HeaderDistance;

					// Each value is positive only when ᜬ() exists and its ᜎ() or dsm() exceeds the
					// matching distance. For example, ᜎ() = 60 with headerDistance = 36 gives 24,
					// and then a topMargin of 20 is raised to 36.
					float headerBottom = emh().ᜬ() != null ? emh().ᜬ().ᜎ() - headerDistance : 0f;
					float footerTop = emh().ᜬ() != null ? emh().ᜬ().dsm() - footerDistance : 0f;
					if (headerBottom > 0f && topMargin < headerDistance)
					{
						topMargin = headerDistance;
					}

					if (footerTop > 0f && bottomMargin < footerDistance)
					{
						bottomMargin = footerDistance;
					}

					System.Drawing.SizeF pageSize = section.PageSetup.PageSize;
					pageHeight = pageSize.Height;
					pageWidth = pageSize.Width;
					clientWidth = section.PageSetup.ClientWidth;
					// areaHeight is used only by the Center, Bottom and Outside alignments of the
					// Margin vertical origin.
					areaHeight = (float)emb.ᜍ();
					if (section.Columns.Count > 1)
					{
						singleColumn = false;
					}
				}
			}

			// Inline pictures keep x = y = 0 and positioned = false, so they are placed relative
			// to the area like any other entity.
			if (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
			{
				positioned = false;
			}
			else
			{
				paragraph = picture.klv();
				// In a cell with LayoutInCell set, both coordinates come from the single-argument
				// ᜁ and ᜀ overloads, and the origin switches below are skipped.
				if (paragraph.IsInCell && picture.LayoutInCell && !(paragraph.Owner.Owner.Owner as WelriTec.Table).IsSDTTable)
				{
					y = ᜁ(picture);
					x = ᜀ(picture);
				}
				else
				{
					// Each origin sets a base value from VerticalPosition, and the alignment
					// switch then overrides it. Alignments not listed keep the base. The Margin,
					// BottomMarginArea and default cases subtract ᜁ(); the Page case does not.
					switch (picture.VerticalOrigin)
					{
						case WelriTec.Documents.VerticalOrigin.Margin:
							y = topMargin + picture.VerticalPosition;
							switch (picture.VerticalAlignment)
							{
								case WelriTec.ShapeVerticalAlignment.Top:
									y = picture.VerticalPosition + topMargin - ((sprᵂ)emf()).ᜀ().ᜁ();
									break;
								case WelriTec.ShapeVerticalAlignment.Center:
									// Example: topMargin 72, areaHeight 600 and pictureHeight 100
									// give 72 + 250 = 322, minus ᜁ().
									y = topMargin + (areaHeight - pictureHeight) / 2f - ((sprᵂ)emf()).ᜀ().ᜁ();
									break;
								case WelriTec.ShapeVerticalAlignment.Bottom:
									y = areaHeight - pictureHeight - ((sprᵂ)emf()).ᜀ().ᜁ();
									break;
								case WelriTec.ShapeVerticalAlignment.Inside:
									y = picture.VerticalPosition + topMargin - ((sprᵂ)emf()).ᜀ().ᜁ();
									break;
								case WelriTec.ShapeVerticalAlignment.Outside:
									y = areaHeight - pictureHeight - ((sprᵂ)emf()).ᜀ().ᜁ();
									break;
							}

							break;
						case WelriTec.Documents.VerticalOrigin.Page:
							y = picture.VerticalPosition;
							switch (picture.VerticalAlignment)
							{
								case WelriTec.ShapeVerticalAlignment.Top:
									y = 0d;
									break;
								case WelriTec.ShapeVerticalAlignment.Center:
									// Example: pageHeight 792 and pictureHeight 92 give y = 350.
									y = (pageHeight - pictureHeight) / 2f;
									break;
								case WelriTec.ShapeVerticalAlignment.Bottom:
									y = pageHeight - pictureHeight;
									break;
								case WelriTec.ShapeVerticalAlignment.Inside:
									y = headerDistance;
									break;
								case WelriTec.ShapeVerticalAlignment.Outside:
									y = pageHeight - bottomMargin - pictureHeight;
									break;
							}

							break;
						// The base is the paragraph's ᜀ() cast to sprᨩ, read through ᜣ(), plus
						// VerticalPosition. Without a paragraph the area top is used instead.
						case WelriTec.Documents.VerticalOrigin.Paragraph:
							if (paragraph == null)
							{
								bounds = emb.ᜈ();
								y = bounds.Y + picture.VerticalPosition;
							}
							else
							{
								y = ((object)((e)paragraph).ᜀ() as sprᨩ).ᜣ() + picture.VerticalPosition;
							}

							break;
						case WelriTec.Documents.VerticalOrigin.BottomMarginArea:
							float footerHeight;
							// When emh().ᜋ() is true, the footer band height is footerDistance.
							// Otherwise it is the height of the rectangle from element 1 of
							// ᜬ().ᜑ().
							if (emh().ᜋ())
							{
								footerHeight = footerDistance;
							}
							else
							{
								System.Drawing.RectangleF footerBounds = emh().ᜬ().ᜑ()[1].ᜐ();
								footerHeight = footerBounds.Height;
							}

							y = pageHeight - footerHeight - ((sprᵂ)emf()).ᜀ().ᜁ();
							switch (picture.VerticalAlignment)
							{
								case WelriTec.ShapeVerticalAlignment.Top:
									y = pageHeight - footerHeight - ((sprᵂ)emf()).ᜀ().ᜁ();
									break;
								case WelriTec.ShapeVerticalAlignment.Center:
									// Example: pageHeight 792, footerHeight 36 and pictureHeight
									// 20 give 756 + 8 = 764, minus ᜁ().
									y = pageHeight - footerHeight + (footerHeight - pictureHeight) / 2f - ((sprᵂ)emf()).ᜀ().ᜁ();
									break;
								case WelriTec.ShapeVerticalAlignment.Bottom:
									y = pageHeight - pictureHeight - ((sprᵂ)emf()).ᜀ().ᜁ();
									break;
								case WelriTec.ShapeVerticalAlignment.Inside:
									y = pageHeight - footerHeight - ((sprᵂ)emf()).ᜀ().ᜁ();
									break;
								case WelriTec.ShapeVerticalAlignment.Outside:
									y = pageHeight - pictureHeight - ((sprᵂ)emf()).ᜀ().ᜁ();
									break;
							}

							break;
						// Any other vertical origin is measured from the top of emb.ᜈ().
						default:
							System.Drawing.RectangleF areaBounds = emb.ᜈ();
							y = areaBounds.Y - ((sprᵂ)emf()).ᜀ().ᜁ() + picture.VerticalPosition;
							break;
					}

					switch (picture.HorizontalOrigin)
					{
						// The base is leftMargin plus HorizontalPosition, or the area's X when
						// there is no Section. Right alignment puts the picture flush with the
						// area's right edge, and Left alignment keeps the base.
						case WelriTec.Documents.HorizontalOrigin.Margin:
							if (section == null)
							{
								bounds = emb.ᜈ();
								x = bounds.X + picture.HorizontalPosition;
							}
							else
							{
								x = leftMargin + picture.HorizontalPosition;
							}

							if (singleColumn)
							{
								switch (picture.HorizontalAlignment)
								{
									case WelriTec.ShapeHorizontalAlignment.Center:
										x = leftMargin + (clientWidth - pictureWidth) / 2f;
										break;
									case WelriTec.ShapeHorizontalAlignment.Right:
										bounds = emb.ᜈ();
										x = bounds.Right - pictureWidth;
										break;
								}
							}

							break;
						case WelriTec.Documents.HorizontalOrigin.Page:
							x = picture.HorizontalPosition;
							switch (picture.HorizontalAlignment)
							{
								case WelriTec.ShapeHorizontalAlignment.Left:
									// The picture's right edge meets the left margin unless the
									// picture is wider than the margin. For example, leftMargin 72
									// with width 50 gives 22, while width 100 gives 0.
									x = pictureWidth > leftMargin ? 0f : leftMargin - pictureWidth;
									break;
								case WelriTec.ShapeHorizontalAlignment.Center:
									x = (pageWidth - pictureWidth) / 2f;
									break;
								case WelriTec.ShapeHorizontalAlignment.Right:
									// A picture narrower than the right margin starts at the
									// margin line; a wider one sits flush with the page edge. For
									// example, pageWidth 612 and rightMargin 72 give 540 for width
									// 50 and 512 for width 100.
									x = pictureWidth < rightMargin ? pageWidth - rightMargin : pageWidth - pictureWidth;
									break;
							}

							break;
						case WelriTec.Documents.HorizontalOrigin.Column:
							float columnLeft = 0f;
							bool columnFlag = false;
							if (section == null)
							{
								// A columnLeft of 0 or a set columnFlag means no column edge was
								// found, so the left edge of the area is used instead.
								columnLeft = emh().ᜬ().ᜀ(paragraph, new System.Drawing.PointF(emb.ᜈ().X, (float)y), emh(), ref columnFlag);
								if (columnLeft == 0f || columnFlag)
								{
									bounds = emb.ᜈ();
									x = bounds.X + picture.HorizontalPosition;
									bounds = emb.ᜈ();
									columnLeft = bounds.X;
								}
								else
								{
									x = columnLeft + picture.HorizontalPosition;
								}
							}
							else
							{
								// For frame paragraphs, the ᜱ() value is used as the column left
								// whenever it is not float.MinValue. Otherwise the column is
								// looked up from the left margin.
								if (paragraph.Format.IsFrame && ((object)ᜅ().emi().ᜑ().ᜀ() as WelriTec.Documents.Paragraph.mw).ᜱ() != float.MinValue)
								{
									columnLeft = ((object)ᜅ().emi().ᜑ().ᜀ() as WelriTec.Documents.Paragraph.mw).ᜱ();
								}
								else
								{
									columnLeft = emh().ᜬ().ᜀ(paragraph, new System.Drawing.PointF(section.PageSetup.Margins.Left, (float)y), emh(), ref columnFlag);
								}

								// The fallback resets columnLeft too, so the alignment cases below
								// also measure from the section's left margin.
								if (columnLeft == 0f || columnFlag)
								{
									x = section.PageSetup.Margins.Left + picture.HorizontalPosition;
									columnLeft = section.PageSetup.Margins.Left;
								}
								else
								{
									x = columnLeft + picture.HorizontalPosition;
								}
							}

							if (singleColumn)
							{
								switch (picture.HorizontalAlignment)
								{
									case WelriTec.ShapeHorizontalAlignment.Left:
										x = columnLeft;
										break;
									case WelriTec.ShapeHorizontalAlignment.Center:
										x = columnLeft + (clientWidth - pictureWidth) / 2f;
										break;
									case WelriTec.ShapeHorizontalAlignment.Right:
										// Example: columnLeft 72, clientWidth 468 and width 100
										// give 440.
										x = columnLeft + clientWidth - pictureWidth;
										break;
								}
							}

							break;
						case WelriTec.Documents.HorizontalOrigin.LeftMarginArea:
							x = leftMargin;
							switch (picture.HorizontalAlignment)
							{
								case WelriTec.ShapeHorizontalAlignment.Left:
									x = 0d;
									break;
								case WelriTec.ShapeHorizontalAlignment.Center:
									// Example: leftMargin 72 and width 50 center the picture at 11
									// inside the left margin band.
									x = (leftMargin - pictureWidth) / 2f;
									break;
								case WelriTec.ShapeHorizontalAlignment.Right:
									x = leftMargin - pictureWidth;
									break;
							}

							break;
						default:
							// Any other horizontal origin is measured from the area's X.
							bounds = emb.ᜈ();
							x = bounds.X + picture.HorizontalPosition;
							break;
					}
				}
			}
		}

		width = ᜀ(width, entity);
		paragraphItem = (object)entity as WelriTec.Fields.ParagraphBase;
		// spr᭘ wrappers are unwrapped through Source, and an owner of type SDTInlineContent
		// supplies its own OwnerParagraph.
		if ((object)entity is spr᭘)
		{
			paragraphItem = (object)((object)entity as spr᭘).Source as WelriTec.Fields.ParagraphBase;
		}

		ownerParagraph = paragraphItem.OwnerParagraph;
		if ((object)paragraphItem.Owner is WelriTec.Documents.SDTInlineContent)
		{
			ownerParagraph = ((object)paragraphItem.Owner as WelriTec.Documents.SDTInlineContent).OwnerParagraph;
		}

		if ((object)entity is WelriTec.Fields.DocPicture)
		{
			// Non-picture entities are always limited to the area's height. A picture is limited
			// only when it lays out in a cell and does not float behind or in front of text.
			clampToArea = ownerParagraph.IsInCell
				&& picture.LayoutInCell
				&& picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Behind
				&& picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.InFrontOfText;
		}
		else
		{
			clampToArea = true;
		}

		if (clampToArea)
		{
			bounds = emb.ᜈ();
			if (height > bounds.Height)
			{
				bounds = emb.ᜈ();
				height = bounds.Height;
			}
		}

		// When emf().ᜊ() is true and the entity is an inline picture, a height greater than the
		// area width is replaced. The new value is the area width plus ᜂ() from the owner
		// paragraph, minus twice the sum of the cell's ᜁ() and ᜀ(), minus the cell's ᜃ() and ᜂ().
		if (emf().ᜊ()
			&& (object)entity is WelriTec.Fields.DocPicture
			&& ((object)ᜆ() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
		{
			bounds = emb.ᜈ();
			if (height > bounds.Width)
			{
				sprὉ cellInfo = ((WelriTec.DocumentObject)((object)ownerParagraph.OwnerTextBody as WelriTec.TableCell)).ᜀ;
				bounds = emb.ᜈ();
				height = bounds.Width + ((sprᵂ)((WelriTec.DocumentObject)ownerParagraph).ᜀ).ᜁ().ᜂ() - 2d * (((sprᵂ)cellInfo).ᜁ().ᜁ() + ((sprᵂ)cellInfo).ᜁ().ᜀ()) - (((sprᵂ)cellInfo).ᜁ().ᜃ() + ((sprᵂ)cellInfo).ᜁ().ᜂ());
			}
		}

		// A fresh elz is created on each call, so anything from an earlier entity is discarded
		// here.
		elz = new sprἺ(entity);
		if (positioned)
		{
			// Positioned pictures use absolute coordinates; everything else is offset from the
			// area origin. For example, area X 100, ᜃ() 2 and x 0 give a left of 98.
			elz.ᜀ(new System.Drawing.RectangleF((float)(x - ((sprᵂ)emf()).ᜀ().ᜃ()), (float)(y - ((sprᵂ)emf()).ᜀ().ᜁ()), (float)width, (float)height));
		}
		else
		{
			bounds = emb.ᜈ();
			float left = (float)(bounds.X - ((sprᵂ)emf()).ᜀ().ᜃ() + x);
			bounds = emb.ᜈ();
			elz.ᜀ(new System.Drawing.RectangleF(left, (float)(bounds.Y - ((sprᵂ)emf()).ᜀ().ᜁ() + y), (float)width, (float)height));
		}

		elz.ᜀ(((object)emc as bp).ᜋ().ᜁ());
		// Non-picture entities are complete at this point; the border, wrap and registration steps
		// apply to pictures only.
		if (!((object)entity is WelriTec.Fields.DocPicture))
		{
			return;
		}

		if (!picture.Borders.NoBorder)
		{
			WelriTec.Documents.Borders borders = picture.Borders;
			// Borders grow only the size and keep the location. For example, LineWidth 1 and Space
			// 4 on each side add 10.
			float borderWidth = borders.Left.LineWidth + borders.Left.Space + (borders.Right.LineWidth + borders.Right.Space);
			float borderHeight = borders.Top.LineWidth + borders.Top.Space + (borders.Bottom.LineWidth + borders.Bottom.Space);
			bounds = elz.ᜐ();
			elz.ᜀ(new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(bounds.Width + borderWidth, bounds.Height + borderHeight)));
		}

		// When ᜅ().ᜟ() is true, the bounds saved earlier are reused for wrapping pictures anchored
		// to a paragraph with a negative offset. Otherwise the current bounds are saved, and a
		// wrapping picture outside a cell that starts more than 1 above the area top is flagged
		// through elz.ᜆ(true). HasRelayout is set as well, so the flag happens only once.
		if (ᜅ().ᜟ())
		{
			bounds = picture.InTableCellBounds;
			if (!bounds.IsEmpty
				&& picture.TextWrappingStyleEx != WelriTec.Documents.TextWrappingStyle.Inline
				&& picture.TextWrappingStyleEx != WelriTec.Documents.TextWrappingStyle.Behind
				&& picture.TextWrappingStyleEx != WelriTec.Documents.TextWrappingStyle.InFrontOfText
				&& picture.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph
				&& picture.VerticalPosition < 0f)
			{
				elz.ᜀ(picture.InTableCellBounds);
			}
		}
		else
		{
			picture.InTableCellBounds = elz.ᜐ();
			if (!picture.HasRelayout
				&& picture.OwnerParagraph != null
				&& !picture.OwnerParagraph.IsInCell
				&& picture.TextWrappingStyleEx != WelriTec.Documents.TextWrappingStyle.Inline
				&& picture.TextWrappingStyleEx != WelriTec.Documents.TextWrappingStyle.Behind
				&& picture.TextWrappingStyleEx != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
			{
				bounds = emb.ᜈ();
				float areaTop = bounds.Y;
				bounds = elz.ᜐ();
				if (areaTop - bounds.Y > 1f)
				{
					elz.ᜆ(true);
					picture.HasRelayout = true;
				}
			}
		}

		if (picture.ShapeInfo != null)
		{
			bounds = elz.ᜐ();
			picture.ShapeInfo.ᜀ(bounds.Location);
		}

		float wrapTop = picture.WrapDistanceTop;
		float wrapBottom = picture.WrapDistanceBottom;
		float wrapLeft = picture.WrapDistanceLeft;
		float wrapRight = picture.WrapDistanceRight;
		bw wrapInfo = new bw();
		bounds = elz.ᜐ();
		// Example: bounds (100, 200, 50, 40) with every wrap distance at 5 give (95, 195, 60, 50).
		wrapInfo.ᜀ(new System.Drawing.RectangleF(bounds.X - wrapLeft, bounds.Y - wrapTop, bounds.Width + wrapLeft + wrapRight, bounds.Height + wrapTop + wrapBottom));
		wrapInfo.ᜋ().ᜀ(picture.TextWrappingStyle);
		wrapInfo.ᜋ().ᜀ(picture.TextWrappingType);
		wrapInfo.ᜀ(entity);
		wrapInfo.ᜁ(picture.LayoutInCell);

		// Only wrapping styles that push text aside are registered through ᜬ().ᜀ.
		if (wrapInfo.ᜋ().ᜁ() != WelriTec.Documents.TextWrappingStyle.Inline
			&& wrapInfo.ᜋ().ᜁ() != WelriTec.Documents.TextWrappingStyle.Behind
			&& wrapInfo.ᜋ().ᜁ() != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
		{
			emh().ᜬ().ᜀ(wrapInfo);
		}

		long orderIndex;
		// Pictures with an image use OrderIndex, shapes fall back to ShapeInfo.dum(), and anything
		// else gets 0.
		if (picture.HasImage)
		{
			orderIndex = picture.OrderIndex;
		}
		else if (picture.ShapeInfo != null)
		{
			orderIndex = picture.ShapeInfo.dum();
		}
		else
		{
			orderIndex = 0L;
		}

		au floatingItem = new au();
		floatingItem.ᜀ(picture);
		floatingItem.ᜀ(true);
		floatingItem.ᜀ(elz);
		floatingItem.ᜁ(emh().ᜋ());
		floatingItem.ᜀ(orderIndex);

		// InFrontOfText and TopAndBottom go to ᜂ, and Behind (by either style property) goes to ᜁ.
		// For the remaining styles, a positive index goes to ᜂ and a negative one to ᜁ. Inline
		// style or an index of 0 registers nothing.
		if (wrapInfo.ᜋ().ᜁ() == WelriTec.Documents.TextWrappingStyle.InFrontOfText
			|| wrapInfo.ᜋ().ᜁ() == WelriTec.Documents.TextWrappingStyle.TopAndBottom)
		{
			emh().ᜬ().ᜂ(floatingItem);
			return;
		}

		if (wrapInfo.ᜋ().ᜁ() == WelriTec.Documents.TextWrappingStyle.Behind
			|| floatingItem.ᜂ().TextWrappingStyleEx == WelriTec.Documents.TextWrappingStyle.Behind)
		{
			emh().ᜬ().ᜁ(floatingItem);
			return;
		}

		if (orderIndex > 0L && wrapInfo.ᜋ().ᜁ() != WelriTec.Documents.TextWrappingStyle.Inline)
		{
			emh().ᜬ().ᜂ(floatingItem);
			return;
		}

		if (orderIndex < 0L && wrapInfo.ᜋ().ᜁ() != WelriTec.Documents.TextWrappingStyle.Inline)
		{
			emh().ᜬ().ᜁ(floatingItem);
		}
	}
}
