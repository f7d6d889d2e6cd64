/*
 * Turns the text gathered for the current RTF group into document content. Each method picks its
 * action from the string state in bookmarkName (and, for pictures, bookmarkName2): text goes to
 * form-field builder members, to the document's built-in or custom properties, or into pictures.
 * Text runs and pictures are added to the charProps or fontInfo lists, which hold texts and
 * formats side by side. When a group closes, CloseFieldGroup flushes pending text according to the
 * top of ansiCodeStack, and for BookmarkEnd it restores paragraphState from nodeStack.
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Globalization;

internal partial class RtfReader : IDisposable
{
	private void ApplyFieldText(string text)
	{
		currentText = currentText.TrimStart();
		// Each known state sends the text to one builder member; any other bookmarkName drops it.
		switch (bookmarkName)
		{
		case "SpireCFFileEnd":
			builder.Result(text);
			break;
		case "SpireCFFileStart":
			builder.ExitMacro(text);
			break;
		case "DocProperty":
			builder.HelpText(text);
			break;
		case "DocStyleProperty":
			builder.Label(text);
			break;
		case "SpireControlProperty":
			builder.DropDowns.Add(text);
			break;
		case "SpireFileStart":
			builder.Name(text);
			break;
		case "SpireFileEnd":
			builder.Format(text);
			break;
		case "SpireFileContent":
			builder.EntryMacro(text);
			break;
		}
	}

	private void CloseFieldGroup()
	{
		// Peek leaves the entry on the stack, and nothing happens when the stack is empty.
		if (ansiCodeStack.Count > 0)
		{
			string s = ansiCodeStack.Peek();
			switch (s)
			{
			case "BookmarkEnd":
				if (!string.IsNullOrEmpty(collectedBookmark))
				{
					// The text and format lists stay aligned by index. If the only entry is a
					// string, the new text is appended to it, so ["ab"] plus "cd" becomes
					// ["abcd"], and its format is replaced; otherwise a new text/format pair is
					// added.
					if (charProps.GetTexts().Count == 1 && charProps.GetTexts()[0] is string)
					{
						charProps.GetTexts()[0] += collectedBookmark;
						charProps.GetFormats()[0] = paragraphState;
					}
					else
					{
						charProps.GetTexts().Add(collectedBookmark);
						charProps.GetFormats().Add(paragraphState);
					}
					collectedBookmark = string.Empty;
				}
				// This restore runs for every BookmarkEnd, even when no text was collected.
				paragraphState = nodeStack.Pop();
				break;
			case "BookmarkStart":
				if (!string.IsNullOrEmpty(imageExtension))
				{
					if (fontInfo.GetTexts().Count == 1 && fontInfo.GetTexts()[0] is string)
					{
						fontInfo.GetTexts()[0] += imageExtension;
						// fontInfo stores paragraphState.Clone2() rather than paragraphState
						// itself.
						fontInfo.GetFormats()[0] = paragraphState.Clone2();
					}
					else
					{
						fontInfo.GetTexts().Add(imageExtension);
						fontInfo.GetFormats().Add(paragraphState.Clone2());
					}
					imageExtension = string.Empty;
				}
				break;
			}
		}
	}

	private void ProcessPictureToken()
	{
		if (ignoreGroup)
		{
			if (isFontPending)
			{
				DocPicture docPicture = new DocPicture(document);
				// A picture is built unless bookmarkName is BookmarkEnd while bookmarkName2 is not
				// HyperlinkEnd; a picture without positive height and width is not added.
				if (!(bookmarkName == "BookmarkEnd") || bookmarkName2 == "HyperlinkEnd")
				{
					docPicture = CreatePicture(currentText);
				}
				if (docPicture.Height > 0f && docPicture.Width > 0f)
				{
					charProps.GetTexts().Add(docPicture);
					charProps.GetFormats().Add(paragraphState);
				}
			}
			else if (hasFieldCode)
			{
				DocPicture docPicture = new DocPicture(document);
				if (!(bookmarkName == "BookmarkStart") || bookmarkName2 == "HyperlinkStart")
				{
					docPicture = CreatePicture(currentText);
				}
				if (docPicture.Width > 0f && docPicture.Height > 0f)
				{
					fontInfo.GetTexts().Add(docPicture);
					fontInfo.GetFormats().Add(paragraphState.Clone2());
				}
			}
			else if (bookmarkName2 == "DocPicture")
			{
				// Hex text is decoded, loaded and laid out into currentPicture instead of being
				// added to a list.
				binaryData = DecodeHex(currentText);
				currentPicture = new DocPicture(document);
				currentPicture.LoadImage(binaryData);
				ApplyLayout(currentPicture, layout);
			}
		}
		else if (!hasNestedGroup)
		{
			// The image is inserted unless bookmarkName is PageBorderStart while bookmarkName2 is
			// not PageBorders.
			if (!(bookmarkName == "PageBorderStart") || bookmarkName2 == "PageBorders")
			{
				InsertImage(currentText);
			}
		}
	}

	private void WriteCustomProperty()
	{
		switch (bookmarkName)
		{
		case "CustomName":
			customPropertyName = currentText;
			break;
		case "CustomValue":
			// The declared type picks the conversion. Bool text is parsed as an integer first, so
			// "1" gives true and "0" gives false. Text that cannot be parsed makes Convert throw.
			switch (customPropertyType)
			{
			case Spire.CompoundFile.Doc.PropertyType.Int16:
			case Spire.CompoundFile.Doc.PropertyType.Int32:
			case Spire.CompoundFile.Doc.PropertyType.Int:
				customPropertyValue = Convert.ToInt32(currentText);
				break;
			case Spire.CompoundFile.Doc.PropertyType.Double:
				customPropertyValue = Convert.ToDouble(currentText);
				break;
			case Spire.CompoundFile.Doc.PropertyType.DateTime:
				customPropertyValue = Convert.ToDateTime(currentText);
				break;
			case Spire.CompoundFile.Doc.PropertyType.Bool:
				customPropertyValue = Convert.ToBoolean(Convert.ToInt32(currentText));
				break;
			default:
				customPropertyValue = currentText;
				break;
			}
			if (customPropertyName != null && customPropertyValue != null)
			{
				if (document.CustomDocumentProperties.ContainsName(customPropertyName))
				{
					// Replacing an existing name builds a property whose type is inferred from the
					// value, so PropertyType is then set back to the declared type.
					DocumentProperty documentProperty = new DocumentProperty(customPropertyName, customPropertyValue, DocumentProperty.GetPropertyType(customPropertyValue));
					document.CustomDocumentProperties.ReplaceProperty(customPropertyName, documentProperty);
					document.CustomDocumentProperties[customPropertyName].PropertyType = customPropertyType;
				}
				else
				{
					document.CustomDocumentProperties.Add(customPropertyName, customPropertyValue);
					document.CustomDocumentProperties[customPropertyName].PropertyType = customPropertyType;
				}
			}
			// Both fields are cleared after every value, so the next property needs its own name.
			customPropertyName = null;
			customPropertyValue = null;
			break;
		}
	}

	private void ApplyBuiltinProperties()
	{
		// Names not listed here leave the built-in properties unchanged.
		switch (bookmarkName)
		{
		case "Title":
			document.BuiltinDocumentProperties.Title = currentText;
			break;
		case "Subject":
			document.BuiltinDocumentProperties.Subject = currentText;
			break;
		case "Author":
			document.BuiltinDocumentProperties.Author = currentText;
			break;
		case "Manager":
			document.BuiltinDocumentProperties.Manager = currentText;
			break;
		case "Company":
			document.BuiltinDocumentProperties.Company = currentText;
			break;
		case "Category":
			document.BuiltinDocumentProperties.Category = currentText;
			break;
		case "Keywords":
			document.BuiltinDocumentProperties.Keywords = currentText;
			break;
		case "Comments":
			document.BuiltinDocumentProperties.Comments = currentText;
			break;
		}
	}

	private string GetNormalizedKey(string key)
	{
		string result;
		// The key is cut at its first "(" and upper-cased invariantly: "Foo(bar)" becomes "FOO"
		// and "(x)" becomes "".
		if (key.Contains("("))
		{
			int length = key.IndexOf("(");
			result = key.Substring(0, length);
		}
		else
		{
			result = key;
		}
		return result.ToUpper(CultureInfo.InvariantCulture);
	}
}
