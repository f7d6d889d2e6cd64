internal partial class DocumentXmlWriter
{
	/// <summary>
	/// Sends one inline paragraph item to the writer that matches its DocumentObjectType. A_1
	/// becomes true whenever text is written. A_2 receives a break that is not a middle item, so
	/// the caller can handle it. Types not listed here write nothing.
	/// </summary>
	private void WriteParagraph(WelriTec.Fields.ParagraphBase A_0, ref bool A_1, ref WelriTec.Fields.ParagraphBase A_2)
	{
		switch (A_0.DocumentObjectType)
		{
			case WelriTec.Documents.DocumentObjectType.StructureDocumentTagInline:
			{
				// In an inline structured tag, each child is read using the writer's shared field
				// and hyperlink flags. p records that a mark with the default FieldMarkType value
				// was seen inside a hyperlink, and e records that a page-ref field was met there.
				bool p;
				bool e = false;
				p = false;
				System.Collections.IEnumerator by = ((WelriTec.Documents.StructureDocumentTagInline)A_0).SDTContent.ChildObjects.GetEnumerator();
				try
				{
					while (by.MoveNext())
					{
						WelriTec.Fields.ParagraphBase s = (WelriTec.Fields.ParagraphBase)by.Current;
						// While inField is set, children are skipped up to a field mark whose type
						// is FieldEnd or the default value. That mark clears the flag and then
						// falls through to the checks below.
						if (inField)
						{
							if (s.DocumentObjectType != WelriTec.Documents.DocumentObjectType.FieldMark)
							{
								continue;
							}
							if (((WelriTec.Fields.FieldMark)s).Type != WelriTec.Documents.FieldMarkType.FieldEnd && ((WelriTec.Fields.FieldMark)s).Type != default(WelriTec.Documents.FieldMarkType))
							{
								continue;
							}
							inField = false;
						}
						// Inside a hyperlink, a FieldEnd closes the open element and resets both
						// local flags. Every other child is handled here and never reaches the
						// recursive call.
						if (inHyperlink)
						{
							if (s.DocumentObjectType == WelriTec.Documents.DocumentObjectType.FieldMark && ((WelriTec.Fields.FieldMark)s).Type == WelriTec.Documents.FieldMarkType.FieldEnd)
							{
								writer.WriteEndElement();
								inHyperlink = false;
								e = false;
								p = false;
							}
							else if (s.DocumentObjectType == WelriTec.Documents.DocumentObjectType.FieldMark && ((WelriTec.Fields.FieldMark)s).Type == default(WelriTec.Documents.FieldMarkType))
							{
								p = true;
							}
							else
							{
								// Text is written only after a default-type mark and before any
								// page-ref field. For the children mark, text, PageRef field,
								// text, only the first text is written. Pictures are written
								// whatever the flags are.
								if (e == false && s.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange && p == true)
								{
									A_1 = true;
									WriteParagraphText((WelriTec.Fields.TextRange)s);
								}
								else if (s.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Picture)
								{
									WritePictureInline((WelriTec.Fields.DocPicture)s);
								}
								else if (s is WelriTec.Fields.Field && ((WelriTec.Fields.Field)s).Type == WelriTec.FieldType.FieldPageRef)
								{
									e = true;
								}
								continue;
							}
						}
						// After a form field has been written, children are skipped until a
						// FieldEnd. That mark clears the flag and then goes on to the field-stack
						// handling below.
						if (formFieldWritten)
						{
							if (s.DocumentObjectType != WelriTec.Documents.DocumentObjectType.FieldMark || ((WelriTec.Fields.FieldMark)s).Type != WelriTec.Documents.FieldMarkType.FieldEnd)
							{
								continue;
							}
							formFieldWritten = false;
						}
						// Any child that is not a field mark, including a nested structured tag,
						// is written recursively with the same A_1 and A_2.
						if (s.DocumentObjectType != WelriTec.Documents.DocumentObjectType.FieldMark)
						{
							WriteParagraph(s, ref A_1, ref A_2);
							continue;
						}
						// A pending start consumes one default-type mark and leaves the stack
						// unchanged.
						if (hasPendingStart && ((WelriTec.Fields.FieldMark)s).Type == default(WelriTec.Documents.FieldMarkType))
						{
							hasPendingStart = false;
							continue;
						}
						if (fieldStack.Count <= 0)
						{
							continue;
						}
						// A FieldEnd pops the innermost field. hasPendingStart then takes the flag
						// now on top of the stack, or false when the stack is empty.
						if (((WelriTec.Fields.FieldMark)s).Type == WelriTec.Documents.FieldMarkType.FieldEnd)
						{
							fieldStack.Pop();
							bool @or = fieldStack.Count > 0 ? fieldStack.Peek() : false;
							hasPendingStart = @or;
						}
					}
				}
				finally
				{
					// The enumerator is disposed only if it implements IDisposable, as foreach
					// would do.
					System.IDisposable dc = by as System.IDisposable;
					if (dc != null)
					{
						dc.Dispose();
					}
				}
				return;
			}
			case WelriTec.Documents.DocumentObjectType.TextRange:
			{
				A_1 = true;
				WriteParagraphText((WelriTec.Fields.TextRange)A_0);
				return;
			}
			case WelriTec.Documents.DocumentObjectType.Picture:
			{
				WritePictureInline((WelriTec.Fields.DocPicture)A_0);
				return;
			}
			case WelriTec.Documents.DocumentObjectType.Field:
			{
				WriteField((WelriTec.Fields.Field)A_0);
				return;
			}
			case WelriTec.Documents.DocumentObjectType.MergeField:
			{
				WriteField((WelriTec.Fields.MergeField)A_0);
				return;
			}
			case WelriTec.Documents.DocumentObjectType.TextFormField:
			case WelriTec.Documents.DocumentObjectType.DropDownFormField:
			case WelriTec.Documents.DocumentObjectType.CheckBox:
			{
				WriteFormField((WelriTec.Fields.FormField)A_0);
				return;
			}
			case WelriTec.Documents.DocumentObjectType.BookmarkStart:
			{
				WriteBookmarkSpan(((WelriTec.BookmarkStart)A_0).Name);
				// The extra element is opened, and bookmarkWritten set, only when the document's
				// HTMLSentenceIdentifier option is on and IsStandaloneText accepts the bookmark
				// name.
				if (document.HTMLSentenceIdentifier && IsStandaloneText(((WelriTec.BookmarkStart)A_0).Name))
				{
					writer.WriteStartElement(zyo.az.aab(17290));
					writer.WriteAttributeString(zyo.az.aab(17290), zyo.az.aab(17290));
					bookmarkWritten = true;
				}
				WriteBookmarkStart((WelriTec.BookmarkStart)A_0);
				// The name is recorded so that the matching BookmarkEnd can be recognised.
				headingTexts.Add(((WelriTec.BookmarkStart)A_0).Name);
				return;
			}
			case WelriTec.Documents.DocumentObjectType.BookmarkEnd:
			{
				// The end element is written only when inBookmark is set and the name was recorded
				// by a start. inBookmark then takes the previous value from nestingStack, or false
				// when that stack is empty.
				if (inBookmark && headingTexts.Contains(((WelriTec.BookmarkEnd)A_0).Name))
				{
					writer.WriteEndElement();
					headingTexts.Remove(((WelriTec.BookmarkEnd)A_0).Name);
					bool @is = nestingStack.Count > 0 ? nestingStack.Pop() : false;
					inBookmark = @is;
				}
				return;
			}
			case WelriTec.Documents.DocumentObjectType.Shape:
			{
				WriteShape((global::ShapeObject)A_0);
				return;
			}
			case WelriTec.Documents.DocumentObjectType.Comment:
			{
				// Comments whose CommentId is already a key in commentAttributes are skipped.
				if (document.HTMLCustomComment && !commentAttributes.ContainsKey(((WelriTec.Fields.Comment)A_0).Format.CommentId))
				{
					WriteCommentTree((WelriTec.Fields.Comment)A_0);
				}
				return;
			}
			case WelriTec.Documents.DocumentObjectType.Footnote:
			{
				WriteFootnote((WelriTec.Fields.Footnote)A_0);
				return;
			}
			case WelriTec.Documents.DocumentObjectType.TextBox:
			{
				WriteTextBox((WelriTec.Fields.TextBox)A_0);
				return;
			}
			case WelriTec.Documents.DocumentObjectType.Break:
			{
				if (IsMiddleItem(A_0))
				{
					WriteBreak(A_0);
					return;
				}
				// The break is not written here; it is returned through A_2.
				A_2 = A_0;
				return;
			}
			case WelriTec.Documents.DocumentObjectType.Symbol:
			{
				byte a = ((WelriTec.Fields.Symbol)A_0).CharacterCode;
				// The character code is placed as decimal text between two fixed strings. WriteRaw
				// emits it without escaping.
				string b = string.Concat(zyo.az.aab(17290), a.ToString(), zyo.az.aab(17290));
				string c = ((WelriTec.Fields.Symbol)A_0).FontName;
				string d = ToStyleString(((WelriTec.Fields.Symbol)A_0).CharacterFormat);
				writer.WriteStartElement(zyo.az.aab(17290));
				// The attribute value is the character-format style string, a fixed separator and
				// then the symbol's font name.
				writer.WriteAttributeString(zyo.az.aab(17290), string.Concat(d, zyo.az.aab(17290), c));
				writer.WriteRaw(b);
				writer.WriteEndElement();
				return;
			}
			case WelriTec.Documents.DocumentObjectType.CommentMark:
			{
				if (document.HTMLCustomComment)
				{
					WriteCommentMarks((WelriTec.Documents.CommentMark)A_0);
				}
				return;
			}
			case WelriTec.Documents.DocumentObjectType.Ruby:
			{
				// The cast goes through object because ParagraphBase is not converted directly to
				// BlockProperties.
				WriteRuby((BlockProperties)(object)A_0);
				return;
			}
		}
		return;
	}
	private void WriteShape(global::ShapeObject A_0)
	{
		// Only rectangles whose HorizontalRule reports a horizontal rule produce output. All other
		// shapes are dropped.
		if (A_0.ShapeType == WelriTec.Documents.ShapeType.Rectangle && A_0.HorizontalRule.IsHorizontalRule())
		{
			WriteShapeStyle(A_0);
		}
	}
	/// <summary>
	/// Builds one style string from the character format, then size, colour and alignment parts. It
	/// is written as a single attribute on an element with no content.
	/// </summary>
	private void WriteShapeStyle(global::ShapeObject A_0)
	{
		writer.WriteStartElement(zyo.az.aab(17283));
		string a = string.Empty;
		a += ToStyleString(A_0.CharacterFormat);
		// Width comes from WidthPercent when key 1984 is present. Otherwise it comes from Width,
		// but only when key 4131 is present and the width is non-zero.
		if (A_0.ShapePr.HasKey(1984))
		{
			a += string.Format(zyo.az.aab(17283), A_0.WidthPercent);
		}
		else
		{
			if (A_0.ShapePr.HasKey(4131) && A_0.Width != 0d)
			{
				a += string.Format(zyo.az.aab(17283), A_0.Width);
			}
		}
		if (A_0.ShapePr.HasKey(4132))
		{
			a += string.Format(zyo.az.aab(17283), A_0.Height);
		}
		string @as;
		// For an unshaded rule, the colour is FillColor when key 385 is present, otherwise gray.
		// The same hex value fills both placeholders of the format.
		if (A_0.HorizontalRule.NoShade())
		{
			if (A_0.ShapePr.HasKey(385))
			{
				@as = ColorToHex(A_0.FillColor);
			}
			else
			{
				@as = ColorToHex(System.Drawing.Color.Gray);
			}
			string b = @as;
			a += string.Format(zyo.az.aab(17283), b, b);
		}
		WelriTec.ShapeHorizontalAlignment c = A_0.HorizontalRule.GetAlignment();
		// Only Left and Right alignment append a part; any other alignment adds nothing.
		switch (c)
		{
			case WelriTec.ShapeHorizontalAlignment.Left:
			{
				a += zyo.az.aab(17291);
				break;
			}
			case WelriTec.ShapeHorizontalAlignment.Right:
			{
				a += zyo.az.aab(16596);
				break;
			}
		}
		writer.WriteAttributeString(zyo.az.aab(17283), a);
		writer.WriteEndElement();
	}
}
