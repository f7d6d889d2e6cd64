internal partial class sprᷯ : sprℾ {
	private bool ᜀ(System.Drawing.SizeF A_0)
	{
		WelriTec.Fields.TextRange textRange = null;
		WelriTec.Documents.Paragraph paragraph = null;
		// result stays false unless one of the two opening checks succeeds, and once it is true
		// the method returns at once without looking at paragraphs, so every later "return result"
		// returns false.
		bool result = false;
		if (emf().ᜂ() && sprἋ.ᜀ((double)A_0.Width, emb.ᜁ()) <= 0 && sprἋ.ᜀ((double)A_0.Height, emb.ᜍ(), false) <= 0)
		{
			result = true;
		}
		else if (sprἋ.ᜀ((emc as bp).ᜋ().ᜂ(), (double)System.Math.Abs(emb.ᜆ().Right)) > 0)
		{
			result = true;
		}
		if (result)
		{
			return result;
		}
		// The text range is taken from ᜆ() itself or from the Source of an spr᭘ that wraps one;
		// any other object ends the method with false.
		if (ᜆ() is WelriTec.Fields.TextRange)
		{
			textRange = ᜆ() as WelriTec.Fields.TextRange;
		}
		else if (ᜆ() is spr᭘ && (ᜆ() as spr᭘).Source is WelriTec.Fields.TextRange)
		{
			textRange = (ᜆ() as spr᭘).Source as WelriTec.Fields.TextRange;
		}
		if (textRange == null)
		{
			return result;
		}
		paragraph = textRange.OwnerParagraph;
		if (paragraph != null && paragraph.Format != null && paragraph.Format.IsFrame)
		{
			// Frame paragraphs: a positive FrameHeight tests only width against emb.ᜆ(), a zero
			// FrameHeight gives false, and a negative FrameHeight tests width and then compares
			// the height with the negated rectangle height.
			if (paragraph.Format.FrameHeight > 0)
			{
				return sprἋ.ᜀ((double)A_0.Width, (double)emb.ᜆ().Width) <= 0;
			}
			if (paragraph.Format.FrameHeight >= 0)
			{
				return result;
			}
			if (sprἋ.ᜀ((double)A_0.Width, (double)emb.ᜆ().Width) > 0)
			{
				return false;
			}
			return sprἋ.ᜀ((double)A_0.Height, (double)(-emb.ᜆ().Height), false) <= 0;
		}
		// Outside frames, only a paragraph in a cell whose third owner up is a Table goes on;
		// text-box and SDT tables also give false.
		if (paragraph == null || !paragraph.IsInCell || !(paragraph.Owner.Owner.Owner is WelriTec.Table))
		{
			return result;
		}
		WelriTec.Table table = paragraph.Owner.Owner.Owner as WelriTec.Table;
		if (table.IsTextBox || table.IsSDTTable)
		{
			return result;
		}
		_ = table.TableFormat.CellSpacing;
		if (paragraph.Owner is WelriTec.TableCell && !(paragraph.Owner as WelriTec.TableCell).CellFormat.SamePaddingsAsTable)
		{
			_ = (paragraph.Owner as WelriTec.TableCell).CellFormat.Paddings.Right;
		}
		else
		{
			_ = table.TableFormat.Paddings.Right;
		}
		System.Drawing.RectangleF rectangleF = emb.ᜆ();
		// In a row whose height type is Exactly, a positive height comparison returns true before
		// the width test; otherwise a positive width comparison gives false and the height
		// comparison decides.
		if ((paragraph.Owner.Owner as WelriTec.TableRow).HeightType == WelriTec.Documents.TableRowHeightType.Exactly && sprἋ.ᜀ((double)A_0.Height, (double)rectangleF.Height, false) > 0)
		{
			return true;
		}
		if (sprἋ.ᜀ((double)A_0.Width, (double)rectangleF.Width) > 0)
		{
			return false;
		}
		return sprἋ.ᜀ((double)A_0.Height, (double)rectangleF.Height, false) <= 0;
	}

	internal sprἺ ᜀ(System.Drawing.RectangleF A_0, System.Drawing.SizeF A_1)
	{
		// Acts only for a nonzero width on a TextRange that is outside a cell and followed by
		// another TextRange; ᜁ() returning true ends early with null, and text holding a character
		// above U+00FF skips the call below. Both other paths clear elz and return null.
		if (A_1.Width != 0f && ᜆ() is WelriTec.Fields.TextRange && !ᜇ() && ᜀ(ᜆ() as WelriTec.Fields.TextRange))
		{
			if (ᜁ())
			{
				return null;
			}
			if (!ᜃ((ᜆ() as WelriTec.Fields.TextRange).Text))
			{
				ᜀ(A_1, A_0);
			}
		}
		this.elz = null;
		return null;
	}

	internal bool ᜇ()
	{
		if (ᜆ() is WelriTec.Fields.TextRange && ((WelriTec.Fields.TextRange)ᜆ()).OwnerParagraph != null && ((WelriTec.Fields.TextRange)ᜆ()).OwnerParagraph.IsInCell)
		{
			return true;
		}
		return false;
	}

	internal bool ᜀ(WelriTec.Fields.TextRange A_0)
	{
		if (A_0.NextSibling != null && A_0.NextSibling is WelriTec.Fields.TextRange)
		{
			return true;
		}
		return false;
	}

	internal void ᜀ(sprᨻ A_0, System.Drawing.SizeF A_1)
	{
		// A null A_0, or a height above emb.ᜈ().Height, marks the state NotFitted without
		// splitting; emd is true only when the height was the reason, so a null A_0 with a height
		// that passes leaves emd false.
		if (A_0 == null || !(A_1.Height <= emb.ᜈ().Height))
		{
			elw = global::LayoutState.NotFitted;
			float height = A_1.Height;
			this.emd = height > emb.ᜈ().Height;
			return;
		}
		sprᨻ[] array = null;
		// num starts as the width of (emc as bp).ᜍ() and loses the sprᨩ values, including clf()
		// only when ᜰ() is true; inside a cell it is replaced by emh().ᜃ for the range.
		float num = (emc as bp).ᜍ().Width;
		WelriTec.Fields.TextRange textRange = ᜆ() as WelriTec.Fields.TextRange;
		if (textRange.OwnerParagraph != null)
		{
			sprᨩ sprᨩ = ((e)textRange.OwnerParagraph).ᜀ() as sprᨩ;
			if (sprᨩ.ᜰ())
			{
				num = (emc as bp).ᜍ().Width - (float)(sprᨩ.__ne2b4ca2484e9486a5fed8934().ᜃ() + sprᨩ.__ne2b4ca2484e9486a5fed8934().ᜂ() + sprᨩ.clf() + sprᨩ.ᜯ());
			}
			else
			{
				num = (emc as bp).ᜍ().Width - (float)(sprᨩ.__ne2b4ca2484e9486a5fed8934().ᜃ() + sprᨩ.__ne2b4ca2484e9486a5fed8934().ᜂ() + sprᨩ.ᜯ());
			}
			if (textRange.OwnerParagraph.IsInCell)
			{
				num = emh().ᜃ((WelriTec.DocumentObject)textRange);
			}
		}
		// For an sprᦠ both halves are A_0 itself.
		if (emf() is sprᦠ)
		{
			array = new sprᨻ[2];
			array[0] = A_0;
			array[1] = A_0;
		}
		else
		{
			sprẂ B_ = ᜆ() as sprẂ;
			string text = "";
			// The text is split on single spaces: for "a b c" the first half joins "a" and "b",
			// each followed by the BookmarkStart.b string, and the second half is "c". A single
			// word wider than num becomes the first half with an empty second half; a single word
			// that is not wider gives an empty first half.
			string[] array2 = (ᜆ() as WelriTec.Fields.TextRange).Text.Split(' ');
			array = new sprᨻ[2];
			if (array2.Length == 1 && A_1.Width > num)
			{
				array[0] = new spr᭘(B_, array2[0]);
				array[1] = new spr᭘(B_, text.TrimStart());
			}
			else
			{
				for (int num2 = 0; num2 < array2.Length - 1; num2++)
				{
					text = string.Concat(text, array2[num2], WelriTec.BookmarkStart.b("┄", 6));
				}
				array[0] = new spr᭘(B_, text);
				array[1] = new spr᭘(B_, array2[array2.Length - 1].TrimStart());
			}
		}
		elw = global::LayoutState.NotFitted;
		// The first half is measured, its width clamped to emb.ᜈ().Width when emb.ᜀ rejects the
		// size, then laid out; the second half is kept in elx and the state becomes Splitted.
		A_1 = ((h)array[0]).ᜀ(emh());
		if (!emb.ᜀ(A_1))
		{
			A_1.Width = emb.ᜈ().Width;
		}
		ᜀ(A_1, (e)array[0]);
		elx = array[1];
		elw = global::LayoutState.Splitted;
	}

	internal bool ᜃ(string A_0)
	{
		if (!string.IsNullOrEmpty(A_0))
		{
			// True at the first character above U+00FF; null or empty text gives false.
			char[] array = A_0.ToCharArray();
			for (int num = 0; num < array.Length; num++)
			{
				if (array[num] > 'ÿ')
				{
					return true;
				}
			}
			return false;
		}
		return false;
	}

	internal bool ᜀ(System.Drawing.SizeF A_0, System.Drawing.RectangleF A_1)
	{
		// ᜈ() is the default; each pattern check on this range and its neighbours returns it when
		// the pattern does not hold.
		bool result = ᜈ();
		WelriTec.Fields.TextRange textRange = ᜆ() as WelriTec.Fields.TextRange;
		if (textRange.PreviousSibling != null && !(textRange.PreviousSibling is WelriTec.Fields.TextRange && (textRange.PreviousSibling as WelriTec.Fields.TextRange).Text.EndsWith(WelriTec.BookmarkStart.b("", 14))))
		{
			return result;
		}
		if (!textRange.Text.StartsWith(WelriTec.BookmarkStart.b("", 14)) || !textRange.Text.EndsWith(WelriTec.BookmarkStart.b("", 14)))
		{
			return result;
		}
		WelriTec.Fields.TextRange textRange2 = textRange.NextSibling as WelriTec.Fields.TextRange;
		if (!textRange2.Text.StartsWith(WelriTec.BookmarkStart.b("", 14)) || !textRange2.Text.EndsWith(WelriTec.BookmarkStart.b("", 14)))
		{
			return result;
		}
		if (textRange2.Text.IndexOf(WelriTec.BookmarkStart.b("ⴌ", 14)) == -1)
		{
			return result;
		}
		// A zero font size on the next range is copied from this range before measuring.
		if (textRange2.CharacterFormat.FontSize == 0f)
		{
			textRange2.CharacterFormat.FontSize = textRange.CharacterFormat.FontSize;
		}
		System.Drawing.SizeF B_2 = emh().ᜁ(textRange2.Text.Substring(0, textRange2.Text.IndexOf(WelriTec.BookmarkStart.b("ⴌ", 14)) + 1), emh().ᜃ(textRange2), (System.Drawing.StringFormat)null);
		// With A_0 width 80, measured width 30 and A_1 width 100, 110 > 100 gives true; an A_0
		// already wider than A_1 gives false.
		if (A_0.Width > A_1.Width)
		{
			return false;
		}
		System.Drawing.SizeF B_3 = A_0 + B_2;
		return B_3.Width > A_1.Width;
	}
}
