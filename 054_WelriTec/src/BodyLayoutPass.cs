/// <summary>
/// Walks an indexed collection of document elements using the index held in oxz, and FindFieldRange
/// decides which object layout should get at that index. A hyperlink field is cloned into oxl().ekw
/// and cleared when that same field's end mark is reached. An unknown-type field whose first code
/// word names no bookmark is replaced by a new text range that carries its code and character
/// format. A field mark of the default type that follows a non-field and precedes a qualifying text
/// range makes the pass jump past the next end mark, which moves oxz. An OLE object with a
/// non-default wrapping style is replaced by its picture, and GetPosition and SetPosition let
/// callers read or move the index.
/// </summary>
internal class BodyLayoutPass : LayoutBase2
{
	[System.Runtime.CompilerServices.SpecialName]
	protected IIndexedCollection Elements()
    {
		// The `as` cast yields null if oww holds any other type.
		return this.oww as IIndexedCollection;
	}
	[System.Runtime.CompilerServices.SpecialName]
	protected IHasIdentity FindFieldRange()
    {
		IHasIdentity spr = null;
		// An out-of-range index leaves spr null, so every later test fails and the method returns
		// null.
		if (this.oxz > -1 && this.oxz < this.Elements().__nd4735e3a265e16eee03f5971())
        {
            spr = this.Elements().__n5feceb66ffc86f38d952786c(this.oxz);
        }
		WelriTec.Fields.Field field = spr as WelriTec.Fields.Field;
		if (field != null && field.Type == WelriTec.FieldType.FieldHyperlink)
        {
			this.oxl().ekw = field.Clone() as WelriTec.Fields.Field;
        }
		else
        {
			WelriTec.Fields.FieldMark endMark = spr as WelriTec.Fields.FieldMark;
			// The stored hyperlink is cleared only by its own end mark, compared by reference, so
			// end marks of other fields leave it set.
			if (endMark != null && endMark.Type == WelriTec.Documents.FieldMarkType.FieldEnd && this.oxl().ekw != null && object.ReferenceEquals(this.oxl().ekw.End, spr))
            {
				this.oxl().ekw = null;
            }
        }
		if (field != null && field.Type == WelriTec.FieldType.FieldUnknown && !string.IsNullOrEmpty(field.Code)
			&& (field.NextSibling == null || !(field.NextSibling is WelriTec.Fields.FieldMark)))
        {
            // Only the first space-separated word of the trimmed text is used as the bookmark
            // name, so "Intro \h" is looked up as "Intro".
            string str = field.pj().Trim();
            string[] array = str.Split(new char[]
            {
                ' '
            }, System.StringSplitOptions.RemoveEmptyEntries);
			if (array.Length > 1)
            {
				str = array[0];
            }
			WelriTec.Bookmark bookmark = field.Document.Bookmarks.FindByName(str);
			if (bookmark == null)
            {
                // The replacement range is newly built and is not in the collection, so oxz stays
                // where it is.
                WelriTec.Fields.TextRange result = new WelriTec.Fields.TextRange(field.Document);
                result.Text = field.Code;
                result.ApplyCharacterFormat(field.CharacterFormat);
                result.IsFieldToTextRange = true;
                result.FieldOwner = field.Owner;
				if (field.hk != null)
                {
					result.hk = field.hk;
                }
                return result;
            }
        }
		WelriTec.Fields.FieldMark fieldMark = spr as WelriTec.Fields.FieldMark;
		if (fieldMark != null && fieldMark.Type == default(WelriTec.Documents.FieldMarkType) && !(fieldMark.PreviousSibling is WelriTec.Fields.Field))
        {
			WelriTec.Fields.TextRange nextRange = fieldMark.NextSibling as WelriTec.Fields.TextRange;
			if (nextRange != null && nextRange.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange && nextRange.hk != null && nextRange.hk.__n6b86b273ff34fce19d6b804e())
            {
				int index = this.oxz + 1;
				int count = this.Elements().__nd4735e3a265e16eee03f5971();
				WelriTec.Fields.FieldMark nextMark = null;
				// Scans forward from the element after the current one and stops at the first
				// field mark of any type.
				for (; index < count; index++)
                {
					nextMark = this.Elements().__n5feceb66ffc86f38d952786c(index) as WelriTec.Fields.FieldMark;
					if (nextMark != null)
                    {
						break;
                    }
                }
				if (nextMark != null && nextMark.Type == WelriTec.Documents.FieldMarkType.FieldEnd)
                {
					// Jumps to the element after the end mark. For example, with oxz at 3 and the
					// end mark found at 6, oxz becomes 7, and with 7 elements the method returns
					// null.
					this.oxz = index + 1;
					if (this.oxz >= count)
                    {
						return null;
                    }
					return this.Elements().__n5feceb66ffc86f38d952786c(this.oxz);
                }
            }
        }
		WelriTec.Fields.DocOleObject oleObject = spr as WelriTec.Fields.DocOleObject;
		if (oleObject != null && oleObject.OlePicture != null && oleObject.OlePicture.TextWrappingStyle != default(WelriTec.Documents.TextWrappingStyle))
        {
			return oleObject.OlePicture;
        }
		return spr;
    }
	private IHasIdentity GetNextElement()
    {
        // Reads one element ahead without moving oxz, and returns null past the end.
        bool flag = this.oxz + 1 > -1 && this.oxz + 1 < this.Elements().__nd4735e3a265e16eee03f5971();
        IHasIdentity spr = null;
		if (flag)
        {
            spr = this.Elements().__n5feceb66ffc86f38d952786c(this.oxz + 1);
        }
		return spr;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int GetPosition()
    {
		return this.oxz;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPosition(int position)
    {
		// No range check is done here, and FindFieldRange returns null for an out-of-range index.
		this.oxz = position;
	}
	public BodyLayoutPass(IIndexedCollection elements, IRegion region) : base(elements, region)
    {
    }
}
