/// <summary>
/// Measures the size of a layout item according to the object its oxp() returns: a TextRange, a
/// FieldWrapper wrapping one, or any other ParagraphBase, which measures itself through
/// IMeasurable. For the two text cases, the owning paragraph is found and adoe() is called on it
/// unless the range is a field-to-text range. The string is then measured with oxl().elx, and the
/// width is widened by a per-character amount taken from the character format.
/// </summary>
internal class BodyLayoutPass : LayoutBase2
	{
		private System.Drawing.SizeF MeasureItemSize(LayoutBase2 item)
		{
			// A null item yields an empty size instead of throwing.
			if (item == null)
			{
				return default(System.Drawing.SizeF);
			}
			System.Drawing.SizeF result = default(System.Drawing.SizeF);
			global::WelriTec.Documents.Paragraph paragraph = null;
			if (item.oxp() is global::WelriTec.Fields.TextRange)
			{
				string text;
				// Text is measured when it is non-empty; otherwise TextToSplit is measured.
				if ((item.oxp() as global::WelriTec.Fields.TextRange).Text.Length > 0)
				{
					text = (item.oxp() as global::WelriTec.Fields.TextRange).Text;
				}
				else
				{
					text = (item.oxp() as global::WelriTec.Fields.TextRange).TextToSplit;
				}
				global::WelriTec.Fields.TextRange textRange = item.oxp() as global::WelriTec.Fields.TextRange;
				if (textRange.IsFieldToTextRange)
				{
					paragraph = textRange.FieldOwner as global::WelriTec.Documents.Paragraph;
				}
				else
				{
					if (textRange.OwnerEmptyParagraph != null)
					{
						paragraph = textRange.OwnerEmptyParagraph;
					}
					else
					{
						paragraph = textRange.he();
					}
					paragraph.adoe();
				}
				// An empty range added for a break is measured with the string returned by
				// BookmarkStart.b instead of an empty one.
				if (string.IsNullOrEmpty(text) && textRange.IsAddForBreak)
				{
					text = global::WelriTec.BookmarkStart.b("", 16);
				}
				CharacterFormatAdapter format = ((IContentProvider)textRange.CharacterFormat).__n5feceb66ffc86f38d952786c() as CharacterFormatAdapter;
				result = oxl().elx(textRange, text);
				// A zero mzz() adds no spacing, so the measured size is returned unchanged.
				if (format.mzz() == 0f)
				{
					return result;
				}
				// For example, 5 characters with an mzz() of 0.5 add 2.5 to the width, and the
				// height stays the same.
				float spacing = (item.oxp() as global::WelriTec.Fields.TextRange).Text.Length * format.mzz();
				result = new System.Drawing.SizeF(result.Width + spacing, result.Height);
				return result;
			}
			if (item.oxp() is FieldWrapper)
			{
				global::WelriTec.Fields.TextRange textRange2 = (item.oxp() as FieldWrapper).mlt() as global::WelriTec.Fields.TextRange;
				if (textRange2.IsFieldToTextRange)
				{
					paragraph = textRange2.FieldOwner as global::WelriTec.Documents.Paragraph;
				}
				else
				{
					if (textRange2.OwnerEmptyParagraph != null)
					{
						paragraph = textRange2.OwnerEmptyParagraph;
					}
					else
					{
						paragraph = textRange2.he();
					}
					paragraph.adoe();
				}
				CharacterFormatAdapter format2 = ((IContentProvider)textRange2.CharacterFormat).__n5feceb66ffc86f38d952786c() as CharacterFormatAdapter;
				// The string from mls() is measured using the wrapped range's formatting.
				result = oxl().elx(textRange2, (item.oxp() as FieldWrapper).mls());
				if (format2.mzz() == 0f)
				{
					return result;
				}
				float spacing2 = ((item.oxp() as FieldWrapper).mlt() as global::WelriTec.Fields.TextRange).Text.Length * format2.mzz();
				result = new System.Drawing.SizeF(result.Width + spacing2, result.Height);
				return result;
			}
			// Any other item's oxp() must be both a ParagraphBase and an IMeasurable, because the
			// results of both as-casts are used without null checks.
			paragraph = (item.oxp() as global::WelriTec.Fields.ParagraphBase).he();
			paragraph.adoe();
			result = (item.oxp() as IMeasurable).Measure(oxl());
			return result;
		}
	}
