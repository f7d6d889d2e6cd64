/*
 * Manages stacks of importer state while an XML tree is converted into document objects, and turns
 * link and image elements into bookmarks, hyperlink fields and picture layout. The state methods
 * work in pairs: SaveTableState pushes onto three stacks that RestoreTableState pops in the same
 * order, and ProcessElementContext pushes onto HiddenStates and possibly ContainerStack for
 * RestoreContext to undo. ConvertHyperlink wraps an element's children between a bookmark start
 * and end and, when a target is present, between a field opened by AppendHyperlinkField and closed
 * by EndField through fieldStack. Most exit methods clear currentParagraph so that
 * GetOrCreateParagraph supplies a new paragraph afterwards.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Xml;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
	private void EndParagraphContext()
	{
		// Outside table cells, closing an East Asian context sets a page break after the paragraph
		// and clears IsBoldText.
		if (this.currentContext != null && this.currentContext.IsEastAsian && this.currentParagraph != null && !this.currentParagraph.IsInCell)
		{
			this.GetOrCreateParagraph().Format.PageBreakAfter = true;
			this.IsBoldText = false;
		}
		this.currentContext = ((this.SavedElements.Count > 0) ? this.SavedElements.Pop() : null);
		// When OpenElements has an entry it replaces whatever SavedElements supplied; otherwise
		// the popped saved element, or null, is kept.
		this.currentContext = ((this.OpenElements.Count > 0) ? this.OpenElements.Pop() : this.currentContext);
		// ItalicStates and ElementStack are popped without a count check, so each call must match
		// an earlier push or Stack.Pop throws InvalidOperationException.
		this.ItalicStates.Pop();
		// IsListItemOpen stays true only while outer ItalicStates entries remain.
		this.IsListItemOpen = (this.ItalicStates.Count > 0);
		this.ElementStack.Pop();
		if (this.SectionStack.Count > 0)
		{
			this.SectionStack.Pop();
		}
		if (this.ListStates.Count > 0)
		{
			this.ListStates.Pop();
		}
		this.currentParagraph = null;
	}

	private void ProcessElementContext(XmlNode A_0)
	{
		// A nested call first saves the outer PendingContainer clone, or null, so RestoreContext
		// can bring it back.
		if (this.IsParagraphDirty)
		{
			HtmlImporter.ElementContext context = (this.PendingContainer != null) ? this.PendingContainer.Clone() : null;
			this.ContainerStack.Push(context);
		}
		this.IsParagraphDirty = true;
		bool flag = this.ConvertXmlValue(A_0);
		if (flag)
		{
			this.PendingContainer = this.ElementStack.Peek().Clone();
			this.ApplyParentBorders();
		}
		// Exactly one HiddenStates entry is pushed per call, matching the single pop in
		// RestoreContext.
		this.HiddenStates.Push(flag);
	}

	private void RestoreContext()
	{
		this.PendingContainer = ((this.ContainerStack.Count > 0) ? this.ContainerStack.Pop() : null);
		// Starting clean, two nested calls leave one ContainerStack entry; the inner restore pops
		// it to zero, so IsParagraphDirty becomes false.
		this.IsParagraphDirty = (this.ContainerStack.Count > 0);
		this.HiddenStates.Pop();
		this.currentParagraph = null;
	}

	/// <summary>
	/// Must follow a matching SaveTableState, since the three pops are unguarded and throw on empty
	/// stacks.
	/// </summary>
	private void RestoreTableState()
	{
		this.currentTable.bja();
		this.currentTable = this.TableStack.Pop();
		this.bodyRegions = this.BodyStack.Pop();
		this.IsUnderlineText = this.BoldStates.Pop();
		this.currentParagraph = null;
	}

	private void SaveTableState()
	{
		this.BodyStack.Push(this.bodyRegions);
		this.TableStack.Push(this.currentTable);
		this.BoldStates.Push(this.IsUnderlineText);
	}

	private void ConvertHyperlink(XmlNode A_0)
	{
		HyperlinkType type = HyperlinkType.None;
		string target = string.Empty;
		string bookmarkName = string.Empty;
		string id = string.Empty;
		bool hasTarget = false;
		foreach (XmlAttribute xmlAttribute in A_0.Attributes)
		{
			// Names are lowercased before matching, so attribute case is ignored; a later
			// duplicate attribute overwrites an earlier one.
			string name = xmlAttribute.Name.ToLower();
			if (name == ColumnCollection.b("", 14))
			{
				target = xmlAttribute.Value;
				hasTarget = true;
			}
			else if (name == ColumnCollection.b("", 14))
			{
				bookmarkName = xmlAttribute.Value;
			}
			else if (name == ColumnCollection.b("", 14))
			{
				id = xmlAttribute.Value;
			}
		}
		// Falls back to the id value when the bookmark name is not listed in Warnings but the id
		// is.
		if (!this.Warnings.Contains(bookmarkName) && this.Warnings.Contains(id))
		{
			bookmarkName = id;
		}
		this.AppendBookmark(bookmarkName, true);
		// The target's prefix picks the hyperlink type; a bookmark target loses that prefix and
		// its name is recorded in Warnings.
		if (target.StartsWith(ColumnCollection.b("", 14)))
		{
			type = HyperlinkType.Bookmark;
			target = target.Replace(ColumnCollection.b("", 14), string.Empty);
			if (!this.Warnings.Contains(target))
			{
				this.Warnings.Add(target);
			}
		}
		else if (target.StartsWith(ColumnCollection.b("", 14)))
		{
			type = HyperlinkType.EMailLink;
		}
		else if (target.StartsWith(ColumnCollection.b("", 14)) || target.StartsWith(ColumnCollection.b("", 14)))
		{
			type = HyperlinkType.WebLink;
		}
		else
		{
			type = HyperlinkType.FileLink;
			// Any other target is treated as a file path and prefixed with the base directory.
			target = this.GetBaseDirectory() + target;
		}
		if (A_0.HasChildNodes)
		{
			// A field is opened only when the element has children and a target attribute, so
			// child text lands between the separator and the end mark.
			if (hasTarget)
			{
				this.AppendHyperlinkField(target, type);
			}
			this.ProcessChildNodes(A_0.ChildNodes);
			// Closes the most recent open field on fieldStack, if any remains.
			if (this.fieldStack.Count > 0)
			{
				this.EndField();
			}
		}
		this.AppendBookmark(bookmarkName, false);
	}

	private void AppendBookmark(string A_0, bool A_1)
	{
		if (string.IsNullOrEmpty(A_0))
		{
			return;
		}
		if (A_1)
		{
			this.GetOrCreateParagraph().AppendBookmarkStart(A_0);
		}
		else
		{
			this.GetOrCreateParagraph().AppendBookmarkEnd(A_0);
		}
	}

	private void AppendHyperlinkField(string A_0, HyperlinkType A_1)
	{
		// Field and separator are added to the current paragraph immediately; the end mark is
		// added later by EndField.
		Field field = new Field(this.GetOrCreateParagraph().Document);
		field.Type = FieldType.FieldHyperlink;
		this.fieldStack.Push(field);
		this.GetOrCreateParagraph().Items.Add(field);
		FieldMark fieldMark = new FieldMark(this.GetOrCreateParagraph().Document, FieldMarkType.FieldSeparator);
		this.GetOrCreateParagraph().Items.Add(fieldMark);
		field.Separator = fieldMark;
		Hyperlink hyperlink = new Hyperlink(field);
		hyperlink.Type = A_1;
		if (A_1 == HyperlinkType.WebLink || A_1 == HyperlinkType.EMailLink)
		{
			hyperlink.Uri = A_0;
		}
		else if (hyperlink.Type == HyperlinkType.Bookmark)
		{
			hyperlink.BookmarkName = A_0;
			// Only bookmark links receive a field code; the other types store the target on the
			// Hyperlink object.
			field.Code = ColumnCollection.b("", 14) + A_0 + ColumnCollection.b("", 14);
		}
		else if (hyperlink.Type == HyperlinkType.FileLink)
		{
			hyperlink.FilePath = A_0;
		}
	}

	private void EndField()
	{
		FieldMark item = new FieldMark(this.GetOrCreateParagraph().Document, FieldMarkType.FieldEnd);
		this.GetOrCreateParagraph().Items.Add(item);
		this.fieldStack.Pop().End = item;
	}

	private void ApplyHyperlinkStyle(ITextRange A_0)
	{
		// Styling applies only while a hyperlink field is open.
		if (this.fieldStack.Count <= 0)
		{
			return;
		}
		A_0.CharacterFormat.TextColor = Color.Blue;
		A_0.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
	}

	private void ApplyPictureAttributes(XmlNode A_0, IPicture A_1)
	{
		bool heightSet = false;
		bool widthSet = false;
		string floatValue = string.Empty;
		string alignValue = string.Empty;
		foreach (XmlAttribute xmlAttribute in A_0.Attributes)
		{
			string name = xmlAttribute.Name.ToLower();
			if (name == ColumnCollection.b("", 4))
			{
				A_1.Height = System.Convert.ToSingle(this.NormalizeMeasure(xmlAttribute.Value));
				heightSet = true;
			}
			else if (name == ColumnCollection.b("", 4))
			{
				A_1.Width = System.Convert.ToSingle(this.NormalizeMeasure(xmlAttribute.Value));
				widthSet = true;
			}
			else if (name == ColumnCollection.b("", 4))
			{
				// Splitting on both ';' and ':' makes keys and values alternate: "a:1;b:2" gives
				// [a,1,b,2], read at i=0 and i=2; a trailing lone part is skipped by the Length-1
				// bound.
				string[] parts = xmlAttribute.Value.Split(new char[]
				{
					';',
					':'
				});
				for (int i = 0; i < parts.Length - 1; i += 2)
				{
					string key = parts[i].ToLower().Trim();
					string value = parts[i + 1].ToLower().Trim();
					if (key == ColumnCollection.b("", 4))
					{
						A_1.Height = System.Convert.ToSingle(this.NormalizeMeasure(value));
						heightSet = true;
					}
					else if (key == ColumnCollection.b("", 4))
					{
						float width = System.Convert.ToSingle(this.NormalizeMeasure(value));
						// A zero or negative width from the style is ignored, leaving widthSet
						// false so the image-size fallback can apply.
						if (width > 0f)
						{
							A_1.Width = width;
							widthSet = true;
						}
					}
					else if (key == ColumnCollection.b("", 4))
					{
						floatValue = value;
					}
				}
			}
			else if (name == ColumnCollection.b("", 4))
			{
				alignValue = xmlAttribute.Value.ToLower();
			}
		}
		// A float value takes precedence; the first align value is used only when no float was
		// given.
		if (floatValue == ColumnCollection.b("", 4) || (alignValue == ColumnCollection.b("", 4) && string.IsNullOrEmpty(floatValue)))
		{
			A_1.TextWrappingStyle = TextWrappingStyle.Square;
			A_1.HorizontalAlignment = ShapeHorizontalAlignment.Right;
			A_1.HorizontalOrigin = HorizontalOrigin.Column;
			A_1.VerticalAlignment = ShapeVerticalAlignment.None;
			A_1.VerticalOrigin = VerticalOrigin.Line;
		}
		else if (floatValue == ColumnCollection.b("", 4) || alignValue == ColumnCollection.b("", 4))
		{
			A_1.TextWrappingStyle = TextWrappingStyle.Square;
			A_1.HorizontalAlignment = ShapeHorizontalAlignment.Left;
			A_1.HorizontalOrigin = HorizontalOrigin.Column;
			A_1.VerticalAlignment = ShapeVerticalAlignment.None;
			A_1.VerticalOrigin = VerticalOrigin.Line;
		}
		if (!widthSet && A_1.Image != null)
		{
			// Without an explicit width the image width is scaled by 0.75, so a 200-wide image
			// gets Width 150; height follows the same rule.
			A_1.Width = A_1.Image.Width * 0.75f;
		}
		if (!heightSet && A_1.Image != null)
		{
			A_1.Height = A_1.Image.Height * 0.75f;
		}
	}
}
