internal partial class ColumnBalancer : LayoutBase
{
	/// <summary>
	/// Casts the inherited eid field to CellLayout2. The result is null when eid is another type,
	/// and the index-based helpers below call members on it without a check.
	/// </summary>
	protected CellLayout2 GetElementList()
	{
		return eid as CellLayout2;
	}

	/// <summary>
	/// Returns the element at index htk, with two substitutions. A field of unknown type that has
	/// non-empty code and no field mark after it becomes a new text range carrying its code,
	/// character format and owner. A separator mark with no field before it, followed by a text
	/// range whose aec check passes, is skipped up to the next field end, and htk is moved past
	/// that end.
	/// </summary>
	protected IIndexable FindFieldRange()
	{
		IIndexable current = null;
		// When htk is out of range, current stays null and the method returns null.
		if (htk > -1 && htk < GetElementList().__nd4735e3a265e16eee03f5971())
		{
			current = GetElementList().__n5feceb66ffc86f38d952786c(htk);
		}
		if (current is WelriTec.Fields.Field && (current as WelriTec.Fields.Field).Type == WelriTec.FieldType.FieldUnknown && !string.IsNullOrEmpty((current as WelriTec.Fields.Field).Code) && ((current as WelriTec.Fields.Field).NextSibling == null || !((current as WelriTec.Fields.Field).NextSibling is WelriTec.Fields.FieldMark)))
		{
			WelriTec.Fields.TextRange textRange = new WelriTec.Fields.TextRange((current as WelriTec.Fields.Field).Document);
			textRange.Text = (current as WelriTec.Fields.Field).Code;
			textRange.ApplyCharacterFormat((current as WelriTec.Fields.Field).CharacterFormat);
			textRange.IsFieldToTextRange = true;
			textRange.FieldOwner = (current as WelriTec.Fields.Field).Owner;
			if ((current as WelriTec.Fields.Field).aec != null)
			{
				textRange.aec = (current as WelriTec.Fields.Field).aec;
			}
			return textRange;
		}
		if (!(current is WelriTec.Fields.FieldMark))
		{
			return current;
		}
		WelriTec.Fields.FieldMark fieldMark = current as WelriTec.Fields.FieldMark;
		// Any other mark type, a separator that directly follows a field, or a separator not
		// followed by a text range is returned unchanged.
		if (fieldMark.Type != WelriTec.Documents.FieldMarkType.FieldSeparator || fieldMark.PreviousSibling is WelriTec.Fields.Field || !(fieldMark.NextSibling is WelriTec.Fields.TextRange))
		{
			return current;
		}
		WelriTec.Fields.TextRange nextText = fieldMark.NextSibling as WelriTec.Fields.TextRange;
		if (nextText.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TextRange || nextText.aec == null || !nextText.aec.__n6b86b273ff34fce19d6b804e())
		{
			return current;
		}
		int index = htk + 1;
		int count = GetElementList().__nd4735e3a265e16eee03f5971();
		WelriTec.Fields.FieldMark endMark = null;
		// Stops at the first field mark of any type after htk. The skip happens only if that mark
		// is a field end; any other first mark leaves current as the result.
		while (index < count)
		{
			if (GetElementList().__n5feceb66ffc86f38d952786c(index) is WelriTec.Fields.FieldMark)
			{
				endMark = GetElementList().__n5feceb66ffc86f38d952786c(index) as WelriTec.Fields.FieldMark;
				break;
			}
			index++;
		}
		if (endMark == null || endMark.Type != WelriTec.Documents.FieldMarkType.FieldEnd)
		{
			return current;
		}
		// Example: a separator at 3, a field end at 6 and a count of 10 set htk to 7, and element
		// 7 is returned. If the end is at 9, htk becomes 10 and null is returned.
		htk = index + 1;
		if (htk >= count)
		{
			return null;
		}
		return GetElementList().__n5feceb66ffc86f38d952786c(htk);
	}

	/// <summary>
	/// Looks at the element after htk without changing htk. Returns null when htk + 1 is outside
	/// the list.
	/// </summary>
	private IIndexable GetNextElement()
	{
		bool flag = false;
		if (htk + 1 > -1)
		{
			flag = htk + 1 < GetElementList().__nd4735e3a265e16eee03f5971();
		}
		if (!flag)
		{
			return null;
		}
		return GetElementList().__n5feceb66ffc86f38d952786c(htk + 1);
	}

	internal int GetCurrentIndex()
	{
		return htk;
	}

	/// <summary>
	/// Stores the value without a range check. FindFieldRange returns null for an out-of-range
	/// index.
	/// </summary>
	internal void SetCurrentIndex(int index)
	{
		htk = index;
	}

	public ColumnBalancer(CellLayout2 layout, LayoutOptions options)
		: base(layout, options)
	{
	}

	/// <summary>
	/// Lays out elements into A_0 one at a time until ArrangeElement returns null or ein() reports
	/// a non-Top alignment. It sets the layout state, then calls BalanceColumns before returning
	/// eie.
	/// </summary>
	public override LayoutElement LayoutArea(System.Drawing.RectangleF A_0)
	{
		LayoutBase element = null;
		ShapeGeometry geometry = null;
		float spacing = 0f;
		System.Drawing.RectangleF area = System.Drawing.RectangleF.Empty;
		System.Drawing.RectangleF wrapped = System.Drawing.RectangleF.Empty;
		bool flag = true;
		// flag is cleared only when these all hold: hyi has more than one entry, vjn has at least
		// two entries, and the first entry's bottom equals A_0's top.
		if (eiq().hyi().Count > 1 && eiq().hyv() != null && eiq().hyv().vjn().Count >= 2)
		{
			System.Drawing.RectangleF firstBounds = eiq().hyv().vjn()[0].sli();
			if (firstBounds.Bottom == A_0.Top)
			{
				flag = false;
			}
		}
		eix(A_0, flag);
		eix(A_0.Location, flag);
		while (true)
		{
			element = ArrangeElement();
			if (element == null)
			{
				break;
			}
			element.eix(eiw());
			// Only text ranges, text segments, bookmark starts and ends, and breaks are checked
			// against shapes; other elements skip the wrapping step.
			if (element.eiu() is WelriTec.Fields.TextRange || element.eiu() is TextSegment || element.eiu() is WelriTec.BookmarkStart || element.eiu() is WelriTec.BookmarkEnd || element.eiu() is WelriTec.Break)
			{
				spacing = 0f;
				if (element.eiu() is WelriTec.Fields.ParagraphBase && (element.eiu() as WelriTec.Fields.ParagraphBase).OwnerParagraph != null)
				{
					spacing = (((IIndexable)(element.eiu() as WelriTec.Fields.ParagraphBase).OwnerParagraph).Indexer() as CellContentMetrics).ccq();
				}
				System.Drawing.PointF location = eip().hvb().Location;
				float width = A_0.Width;
				System.Drawing.SizeF sizeF = MeasureTextSize(element);
				area = new System.Drawing.RectangleF(location, new System.Drawing.SizeF(width, sizeF.Height));
				geometry = eiq().hyv().vjr(area, element.eiu());
				// Loops while vjr returns a geometry with non-empty bounds, moving the area to
				// each wrapped rectangle. An empty wrapped result replaces the geometry with a new
				// ShapeGeometry before the next check.
				while (!geometry.Bounds().IsEmpty)
				{
					wrapped = ComputeWrappedBounds(geometry, eip().hvb(), A_0, spacing);
					if (wrapped.IsEmpty)
					{
						geometry = new ShapeGeometry();
						continue;
					}
					ejd(wrapped);
					// When the wrapped rectangle starts left of the geometry, the area takes the
					// wrapped width. Otherwise it keeps its old size at the new location.
					if (wrapped.Left < geometry.Bounds().Left)
					{
						area = new System.Drawing.RectangleF(wrapped.Location, new System.Drawing.SizeF(wrapped.Width, area.Height));
					}
					else
					{
						area = new System.Drawing.RectangleF(wrapped.Location, area.Size);
					}
					geometry = eiq().hyv().vjr(area, element.eiu());
				}
			}
			element.eio().__n4b227777d4dd1fc61c6f884f(eio().__ne7f6c011776e8db7cd330b54());
			element.eiq().rqj(eip());
			ResolveSourceElement(element);
			HandleLayoutState(element);
			// A non-Top alignment returns early after balancing, so eib is not set below.
			if (ein() != WelriTec.InlineContentAlignment.Top)
			{
				BalanceColumns();
				return eie;
			}
		}
		// With htn set, eib becomes Breaked if either paragraph check passes, and Fitted
		// otherwise. Without htn, eib keeps its value.
		if (htn)
		{
			if (eie.skh() is WelriTec.Section && htl is WelriTec.Documents.Paragraph && htl.__n6b86b273ff34fce19d6b804e() is WelriTec.Documents.Paragraph.k && (htl.__n6b86b273ff34fce19d6b804e() as WelriTec.Documents.Paragraph.k).cck())
			{
				eib = Spire.Layouting.LayoutState.Breaked;
			}
			else if (eie.skh() is WelriTec.Documents.Paragraph && eie.skh().__n6b86b273ff34fce19d6b804e() is WelriTec.Documents.Paragraph.k && (eie.skh().__n6b86b273ff34fce19d6b804e() as WelriTec.Documents.Paragraph.k).cck() && (eie.skh().__n6b86b273ff34fce19d6b804e() as WelriTec.Documents.Paragraph.k).cdn())
			{
				eib = Spire.Layouting.LayoutState.Breaked;
			}
			else
			{
				eib = Spire.Layouting.LayoutState.Fitted;
			}
		}
		BalanceColumns();
		return eie;
	}
}
