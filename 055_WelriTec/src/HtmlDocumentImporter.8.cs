using System;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using WelriTec.FieldForm;
using WelriTec.Tables;
using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Collections;

internal partial class HtmlDocumentImporter : HtmlReaderBase, IDisposable
{
	#region Private Methods

	//------------------------------------------------
	/// <summary>
	/// set border to model
	/// </summary>
	/// <param name="propModel"></param>
	/// <param name="borders"></param>
	private void ApplyBorders(ElementState propModel, Borders borders)
	{
		//process borders
		borders.Top.LineWidth =
			propModel.Borders.AllWidth != -1 ? propModel.Borders.AllWidth :
			propModel.Borders.TopWidth != -1 ? propModel.Borders.TopWidth :
			0;
		borders.Top.BorderType = propModel.Borders.TopStyle;
		borders.Top.Color = propModel.Borders.TopColor;
		borders.Top.Space = propModel.SpaceAfter();
		borders.Right.LineWidth = propModel.Borders.AllWidth != -1 ? propModel.Borders.AllWidth : propModel.Borders.RightWidth != -1 ? propModel.Borders.RightWidth : 0;
		borders.Right.BorderType = propModel.Borders.RightStyle;
		borders.Right.Color = propModel.Borders.RightColor;
		borders.Right.Space = propModel.LineSpacing();
		borders.Bottom.LineWidth = propModel.Borders.AllWidth != -1 ? propModel.Borders.AllWidth : propModel.Borders.BottomWidth != -1 ? propModel.Borders.BottomWidth : 0;
		borders.Bottom.BorderType = propModel.Borders.BottomStyle;
		borders.Bottom.Color = propModel.Borders.BottomColor;
		borders.Bottom.Space = propModel.Indent();
		borders.Left.LineWidth = propModel.Borders.AllWidth != -1 ? propModel.Borders.AllWidth : propModel.Borders.LeftWidth != -1 ? propModel.Borders.LeftWidth : 0;
		borders.Left.BorderType = propModel.Borders.LeftStyle;
		borders.Left.Color = propModel.Borders.LeftColor;
		borders.Left.Space = propModel.SpaceBefore();
	}

	private void EndFrame()
	{
		//add a page break to last paragraph in sequence(not in cell)
		if (currentState != null && currentState.IsRightToLeft && currentParagraph != null && !currentParagraph.IsInCell)
		{
			//generate a page break in last paragraph finished.
			GetOrCreateParagraph().Format.PageBreakAfter = true;

			//we onlye need the last page break
			hasNestedStyle = false;
		}

		currentState = savedStates.Count > 0 ? savedStates.Pop() : null;
		currentState = floatStates.Count > 0 ? floatStates.Pop() : currentState;

		floatFlags.Pop();
		ShouldFlush = floatFlags.Count > 0 ? true : false;

		//pop paragraph level
		formatStack.Pop();

		if (divContexts.Count > 0)
		{
			divContexts.Pop();
		}
		
		if (SpanFlagStack.Count > 0)
		{
			SpanFlagStack.Pop();
		}

		//set current paragraph to null incase the next paragraph point this paragraph, the paragraph will treat as a table 
		currentParagraph = null;
	}

	private void ProcessNode2(XmlNode node)
	{
		ElementState tmpPropModel;
		if (SkipContent)
		{
			tmpPropModel = activeFrame != null ? activeFrame.Clone() : null;
			activeFrameStack.Push(tmpPropModel);
		}

		SkipContent = true;
		bool cellStartOfRow = TryImportNode(node);
		if (cellStartOfRow)
		{
			activeFrame = formatStack.Peek().Clone();
			ApplyStyleFormat();
		}
		ListStateStack.Push(cellStartOfRow);
	}

	private void PopActiveFrame()
	{
		activeFrame = activeFrameStack.Count > 0 ? activeFrameStack.Pop() : null;
		SkipContent = (activeFrameStack.Count > 0 ? true : false);
		ListStateStack.Pop();
		currentParagraph = null;
	}
	#endregion

	/// <summary>
	/// Restores the enclosing table state when a nested table ends
	/// </summary>
	private void RestoreSavedState()
	{
		currentTable.CompleteTable();

		//table is end
		currentTable = savedTables.Pop();
		bodyRegions = regionStack.Pop();

		HasPendingBreak = flagStack.Pop();

		currentParagraph = null;
	}

	#region Private Functions

	/// <summary>
	/// In new model if we encounter with a nested table we should store the table using in the current table
	/// </summary>
	private void SaveState()
	{
		regionStack.Push(bodyRegions);
		savedTables.Push(currentTable);
		flagStack.Push(HasPendingBreak);
	}
	#endregion
	#region new added to control hyperlink

	/// <summary>
	/// Read the column's hyperlink attribute and child attributes
	/// set hyperlink property to control
	/// </summary>
	private void ReadHyperlink(XmlNode node)
	{
		//check for hyperlink
		WelriTec.Documents.HyperlinkType linkType = WelriTec.Documents.HyperlinkType.None;
		string url = string.Empty, bookMarkName = string.Empty, bookMarkId = string.Empty;
		bool hasLink = false;
		foreach (XmlAttribute prop in node.Attributes)
		{
			string propName = prop.Name.ToLower();
			if (propName == Tracker.Format(___Formatting._u849, 158567))
			{
				url = prop.Value;
				hasLink = true;
			}
			else if (propName == Tracker.Format(___Formatting._u849, 158567))
			{
				bookMarkName = prop.Value;
			}
			else if (propName == Tracker.Format(___Formatting._u849, 158567))
			{
				bookMarkId = prop.Value;
			}
		}

		if (!bookmarkNames.Contains(bookMarkName) && bookmarkNames.Contains(bookMarkId))
			bookMarkName = bookMarkId;

		AppendBookmark(bookMarkName, true);

		// first need check this is a bookmark or weblink
		if (url.StartsWith(Tracker.Format(___Formatting._u849, 158567)))
		{
			linkType = WelriTec.Documents.HyperlinkType.Bookmark;
			url = url.Replace(Tracker.Format(___Formatting._u849, 158567), string.Empty);
			if (!bookmarkNames.Contains(url))
				bookmarkNames.Add(url);
		}
		else if (url.StartsWith(Tracker.Format(___Formatting._u849, 158567)))
		{
			linkType = WelriTec.Documents.HyperlinkType.EMailLink;
		}
		else if (url.StartsWith(Tracker.Format(___Formatting._u849, 158567)) ||
			url.StartsWith(Tracker.Format(___Formatting._u849, 158567)))
		{
			linkType = WelriTec.Documents.HyperlinkType.WebLink;
		}
		else
		{
			linkType = WelriTec.Documents.HyperlinkType.FileLink;
			url = GetBaseDirectory() + url;
		}

		if (node.HasChildNodes)
		{
			if (hasLink)
				AppendHyperlinkField(url, linkType);

			this.ConvertNodes(node.ChildNodes);

			//append an end to it
			if (FieldStack.Count > 0)
				EndHyperlinkField();
		}

		AppendBookmark(bookMarkName, false);
	}

	/// <summary>
	/// Start or end a book mark
	/// Add it to current paragraph
	/// </summary>
	/// <param name="bookMarkName"></param>
	/// <param name="isStart"></param>
	private void AppendBookmark(string bookMarkName, bool isStart)
	{
		if (string.IsNullOrEmpty(bookMarkName))
			return;

		if (isStart)
		{
			GetOrCreateParagraph().AppendBookmarkStart(bookMarkName);
		}
		else
		{
			GetOrCreateParagraph().AppendBookmarkEnd(bookMarkName);
		}
	}

	/// <summary>
	/// Add hyper link
	/// </summary>
	/// <param name="hyperLinkName">It can be url or bookmark name</param>
	/// <param name="linkType"></param>
	private void AppendHyperlinkField(string hyperLinkName, WelriTec.Documents.HyperlinkType linkType)
	{
		Field field = new Field(GetOrCreateParagraph().Document);
		//set field type
		field.Type = FieldType.FieldHyperlink;
		//store the field
		FieldStack.Push(field);
		//add field to control items
		GetOrCreateParagraph().Items.Add(field);

		//create a seprator
		FieldMark separator = new FieldMark(GetOrCreateParagraph().Document, FieldMarkType.FieldSeparator);
		GetOrCreateParagraph().Items.Add(separator);
		field.Separator = separator;

		WelriTec.Hyperlink hyperlink = new WelriTec.Hyperlink(field);
		hyperlink.Type = linkType;

		//set the string to the model
		if (linkType == WelriTec.Documents.HyperlinkType.WebLink || linkType == WelriTec.Documents.HyperlinkType.EMailLink)
			hyperlink.Uri = hyperLinkName;
		else if (linkType == WelriTec.Documents.HyperlinkType.FileLink)
			hyperlink.FilePath = hyperLinkName;
		else if (linkType == WelriTec.Documents.HyperlinkType.Bookmark)
		{
			hyperlink.BookmarkName = hyperLinkName;
			field.Code = Tracker.Format(___Formatting._u849, 158567) + hyperLinkName + Tracker.Format(___Formatting._u849, 159063);
		}
	}

	/// <summary>
	/// end a hyper link
	/// add a field mark to paragraph indicate the hyper link(field) end
	/// </summary>
	private void EndHyperlinkField()
	{
		FieldMark fieldEnd = new FieldMark(GetOrCreateParagraph().Document, FieldMarkType.FieldEnd);
		GetOrCreateParagraph().Items.Add(fieldEnd);

		//del the stored hyper link
		FieldStack.Pop().End = fieldEnd;
	}
	#endregion

	/// <summary>
	/// If we process a hyper link we change the text range
	/// </summary>
	/// <param name="textRange"></param>
	private void ApplyHyperlinkStyle(WelriTec.Interface.ITextRange textRange)
	{
		//make it look like a hyper links
		if (FieldStack.Count > 0)
		{
			textRange.CharacterFormat.TextColor = Color.Blue;
			textRange.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
		}
	}
	#region insert picture

	/// <summary>
	/// Insert a picture info to pic class
	/// Controled by text node
	/// </summary>
	/// <param name="node"></param>
	/// <param name="pic"></param>
	private void ApplyPictureProperties(XmlNode node, WelriTec.Interface.IPicture pic)
	{
		bool heightSet = false;
		bool widthSet = false;
		string floatValue = string.Empty;
		string alignValue = string.Empty;
		foreach (XmlAttribute prop in node.Attributes)
		{
			string propName = prop.Name.ToLower();
			if (propName == Tracker.Format(___Formatting._u849, 158961))
			{
				pic.Height = Convert.ToSingle(ConvertLength(prop.Value));
				heightSet = true;
			}
			else if (propName == Tracker.Format(___Formatting._u849, 159226))
			{
				pic.Width = Convert.ToSingle(ConvertLength(prop.Value));
				widthSet = true;
			}
			else if (propName == Tracker.Format(___Formatting._u849, 158629))
			{
				string[] parts = prop.Value.Split(';', ':');
				for (int i = 0; i < parts.Length - 1; i += 2)
				{
					string 
						key = parts[i].ToLower().Trim(),
						value = parts[i + 1].ToLower().Trim();
					if (key == Tracker.Format(___Formatting._u849, 158961))
					{
						pic.Height = Convert.ToSingle(ConvertLength(value));
						heightSet = true;
					}
					else if (key == Tracker.Format(___Formatting._u849, 159226))
					{
						float width = Convert.ToSingle(ConvertLength(value));
						if (width > 0)
						{
							pic.Width = width;
							widthSet = true;
						}
					}
					else if (key == Tracker.Format(___Formatting._u849, 159208))
					{
						floatValue = value;
					}
				}
			}
			else if (propName == Tracker.Format(___Formatting._u849, 158547))
			{
				alignValue = prop.Value.ToLower();
			}
		}

		if (floatValue == Tracker.Format(___Formatting._u849, 158565)
			|| (alignValue == Tracker.Format(___Formatting._u849, 158565) && string.IsNullOrEmpty(floatValue)))
		{
			pic.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Square;
			pic.HorizontalAlignment = ShapeHorizontalAlignment.Right;
			pic.HorizontalOrigin = WelriTec.Documents.HorizontalOrigin.Column;
			pic.VerticalAlignment = ShapeVerticalAlignment.None;
			pic.VerticalOrigin = WelriTec.Documents.VerticalOrigin.Line;
		}
		else if (floatValue == Tracker.Format(___Formatting._u849, 158601)
			|| alignValue == Tracker.Format(___Formatting._u849, 158601))
		{
			pic.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Square;
			pic.HorizontalAlignment = ShapeHorizontalAlignment.Left;
			pic.HorizontalOrigin = WelriTec.Documents.HorizontalOrigin.Column;
			pic.VerticalAlignment = ShapeVerticalAlignment.None;
			pic.VerticalOrigin = WelriTec.Documents.VerticalOrigin.Line;
		}

		//generate the default height and width
		if (!widthSet && pic.Image != null)
		{
			pic.Width = pic.Image.Width * 0.75f;
		}
		if (!heightSet && pic.Image != null)
		{
			pic.Height = pic.Image.Height * 0.75f;
		}
	}
	#endregion
}
