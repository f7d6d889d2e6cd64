/*
 * Reacts to parser events for one partial class. The reacting methods route on the shared
 * currentBookmark key, and ProcessPicture and CloseElement also check ActiveTag, flags and
 * LanguageStack. They copy text from CurrentStyleName or from buffers into document properties,
 * form-field metadata, pictures and two value/format lists. Two key-to-int tables are built lazily
 * in the static LookupTables, so the first call fills each one and later calls reuse it. EmitText
 * trims leading whitespace off CurrentStyleName, which is the same value the other handlers read.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using Spire.CompoundFile.Doc;
using PropertyType = Spire.CompoundFile.Doc.PropertyType;
using WelriTec.Formatting;
using System.Globalization;
using WelriTec.Fields.Shapes;
using WelriTec.Documents;

internal partial class DocumentConverter : IDisposable
{
	private void EmitText(string text)
	{
		// The trim runs before the null-bookmark check, so it happens even when no property is
		// routed.
		CurrentStyleName = CurrentStyleName.TrimStart();
		if (currentBookmark == null)
		{
			return;
		}
		if (LookupTables.EmitTextKeys == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add("BuiltInDocumentPropertyId.Title", 0);
			dictionary.Add("BuiltInDocumentPropertyId.Comments", 1);
			dictionary.Add("BuiltInDocumentPropertyId.Keywords", 2);
			dictionary.Add("BuiltInDocumentPropertyId.Author", 3);
			dictionary.Add("BuiltInDocumentPropertyId.Company", 4);
			dictionary.Add("BuiltInDocumentPropertyId.LastSavedBy", 5);
			dictionary.Add("BuiltInDocumentPropertyId.Manager", 6);
			dictionary.Add("BuiltInDocumentPropertyId.Category", 7);
			LookupTables.EmitTextKeys = dictionary;
		}
		// Keys outside the table fall through silently. Categories (7) appends to a list, while
		// every other case overwrites a single value.
		if (LookupTables.EmitTextKeys.TryGetValue(currentBookmark, out int value))
		{
			switch (value)
			{
			case 2:
				formFieldSource.SetKeywords(text);
				break;
			case 0:
				formFieldSource.SetTitle(text);
				break;
			case 5:
				formFieldSource.SetLastSavedBy(text);
				break;
			case 4:
				formFieldSource.SetCompany(text);
				break;
			case 1:
				formFieldSource.SetComments(text);
				break;
			case 6:
				formFieldSource.SetManager(text);
				break;
			case 3:
				formFieldSource.SetAuthor(text);
				break;
			case 7:
				formFieldSource.Categories.Add(text);
				break;
			}
		}
	}
	/// <summary>
	/// The element name on top of LanguageStack is only peeked, not popped here. An empty stack or
	/// a null top makes this a no-op.
	/// </summary>
	private void CloseElement()
	{
		if (LanguageStack.Count <= 0)
		{
			return;
		}
		string text = LanguageStack.Peek();
		if (text == null)
		{
			return;
		}
		if (text == "Title")
		{
			if (!string.IsNullOrEmpty(pendingPictureData))
			{
				// When the list holds exactly one string, the pending text is glued onto it and
				// its format replaced. For example, values ["ab"] plus pending "cd" gives
				// ["abcd"]. Any other shape, such as an empty list or a picture first, gets a new
				// entry.
				if (CurrentParserContext.GetValues().Count == 1 && CurrentParserContext.GetValues()[0] is string)
				{
					List<object> values = CurrentParserContext.GetValues();
					values[0] = values[0] + pendingPictureData;
					CurrentParserContext.GetFormats()[0] = CurrentBuilder;
				}
				else
				{
					CurrentParserContext.GetValues().Add(pendingPictureData);
					CurrentParserContext.GetFormats().Add(CurrentBuilder);
				}
				// The buffer is reset so the same text is not appended twice on the next close.
				pendingPictureData = string.Empty;
			}
			// The builder saved when this element opened is restored, even when there was no
			// pending text.
			CurrentBuilder = SavedBuilderStack.Pop();
		}
		else if (text == "ApplicationName")
		{
			if (string.IsNullOrEmpty(textBuffer))
			{
				return;
			}
			// This uses the same merge-or-append rule as the Title branch, but targets the image
			// context and records a clone of the builder.
			if (CurrentImageContext.GetItems().Count == 1 && CurrentImageContext.GetItems()[0] is string)
			{
				List<object> items = CurrentImageContext.GetItems();
				items[0] = items[0] + textBuffer;
				CurrentImageContext.GetFormats()[0] = CurrentBuilder.Clone();
			}
			else
			{
				CurrentImageContext.GetItems().Add(textBuffer);
				CurrentImageContext.GetFormats().Add(CurrentBuilder.Clone());
			}
			textBuffer = string.Empty;
		}
	}
	/// <summary>
	/// The three flags are tested in order (hasCellSpacing, hasLayout, hasCaption), so the first
	/// matching one decides where the picture goes.
	/// </summary>
	private void ProcessPicture()
	{
		if (!hasCellSpacing)
		{
			if (IsSkipping)
			{
				return;
			}
			// Inside a picture-bullet property, only the PictureBulletPicture tag inserts. Other
			// tags there are consumed without effect.
			if (currentBookmark == "BuiltInDocumentPropertyId.PictureBullet")
			{
				if (ActiveTag == "BuiltInDocumentPropertyId.PictureBulletPicture")
				{
					InsertPicture(CurrentStyleName);
				}
				return;
			}
			InsertPicture(CurrentStyleName);
			return;
		}
		if (hasLayout)
		{
			DocPicture docPicture = new DocPicture(document);
			// Under the HeightCm key, the bitmap is decoded only for the HeightEmu tag. Otherwise
			// the fresh DocPicture created above is kept.
			if (currentBookmark == "BuiltInDocumentPropertyId.HeightCm")
			{
				if (ActiveTag == "BuiltInDocumentPropertyId.HeightEmu")
				{
					docPicture = CreateBitmapPicture(CurrentStyleName);
				}
			}
			else
			{
				docPicture = CreateBitmapPicture(CurrentStyleName);
			}
			// A picture is recorded only when both sides are positive.
			if (docPicture.Height > 0f && docPicture.Width > 0f)
			{
				CurrentParserContext.GetValues().Add(docPicture);
				CurrentParserContext.GetFormats().Add(CurrentBuilder);
			}
			return;
		}
		if (hasCaption)
		{
			DocPicture docPicture2 = new DocPicture(document);
			if (currentBookmark == "BuiltInDocumentPropertyId.WidthCm")
			{
				if (ActiveTag == "BuiltInDocumentPropertyId.WidthEmu")
				{
					docPicture2 = CreateBitmapPicture(CurrentStyleName);
				}
			}
			else
			{
				docPicture2 = CreateBitmapPicture(CurrentStyleName);
			}
			if (docPicture2.Width > 0f && docPicture2.Height > 0f)
			{
				CurrentImageContext.GetItems().Add(docPicture2);
				CurrentImageContext.GetFormats().Add(CurrentBuilder.Clone());
			}
			return;
		}
		if (ActiveTag == "BuiltInDocumentPropertyId.Id")
		{
			// CurrentStyleName holds the picture as hex text here. The decoded bytes are kept in
			// imageBytes as well as loaded into pendingPicture.
			imageBytes = HexToBytes(CurrentStyleName);
			pendingPicture = new DocPicture(document);
			pendingPicture.LoadImage(imageBytes);
			ApplyLayout(pendingPicture, paragraphTarget);
		}
	}
	private void ApplyCustomProperty()
	{
		if (currentBookmark != null)
		{
			// A BackgroundColor key supplies the property name. The value comes in a later
			// BuiltInOrCustomProperty call, which pairs it with this stored name.
			if (currentBookmark == "BackgroundColor")
			{
				propertyName = CurrentStyleName;
				return;
			}
			if (currentBookmark == "BuiltInOrCustomProperty")
			{
				switch (propertyType)
				{
				case PropertyType.Int16:
				case PropertyType.Int32:
				case PropertyType.Int:
					propertyValue = Convert.ToInt32(CurrentStyleName);
					break;
				case PropertyType.Double:
					propertyValue = Convert.ToDouble(CurrentStyleName);
					break;
				case PropertyType.Bool:
					// Booleans arrive as integers, so "0" becomes false and any other integer such
					// as "1" or "2" becomes true. Non-numeric text throws FormatException from
					// Convert.
					propertyValue = Convert.ToBoolean(Convert.ToInt32(CurrentStyleName));
					break;
				case PropertyType.DateTime:
					// Double and DateTime parsing use the current culture, because no format
					// provider is passed.
					propertyValue = Convert.ToDateTime(CurrentStyleName);
					break;
				default:
					propertyValue = CurrentStyleName;
					break;
				}
				if (propertyName != null && propertyValue != null)
				{
					if (!document.CustomDocumentProperties.Contains(propertyName))
					{
						document.CustomDocumentProperties.Add(propertyName, propertyValue);
						// PropertyType is reassigned after adding, so the declared type wins over
						// whatever type Add infers.
						document.CustomDocumentProperties[propertyName].PropertyType = propertyType;
					}
					else
					{
						// For an existing name the property is rebuilt and replaced, and then
						// given the declared type.
						DocumentProperty documentProperty = new DocumentProperty(propertyName, propertyValue, DocumentProperty.GetPropType(propertyValue));
						document.CustomDocumentProperties.SetProperty(propertyName, documentProperty);
						document.CustomDocumentProperties[propertyName].PropertyType = propertyType;
					}
				}
				// Name and value are cleared even when nothing was stored, so each value needs its
				// own preceding name.
				propertyName = null;
				propertyValue = null;
			}
		}
	}
	private void ApplyBuiltinProperties()
	{
		if (currentBookmark == null)
		{
			return;
		}
		if (LookupTables.BuiltinPropertyKeys == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add("FormatProperty.Author", 0);
			dictionary.Add("FormatProperty.Category", 1);
			dictionary.Add("FormatProperty.Comment", 2);
			dictionary.Add("FormatProperty.Company", 3);
			dictionary.Add("FormatProperty.Key", 4);
			dictionary.Add("FormatProperty.Manager", 5);
			dictionary.Add("FormatProperty.Subject", 6);
			dictionary.Add("FormatProperty.Title", 7);
			LookupTables.BuiltinPropertyKeys = dictionary;
		}
		if (LookupTables.BuiltinPropertyKeys.TryGetValue(currentBookmark, out int value))
		{
			switch (value)
			{
			case 7:
				document.BuiltinDocumentProperties.Title = CurrentStyleName;
				break;
			case 1:
				document.BuiltinDocumentProperties.Category = CurrentStyleName;
				break;
			case 2:
				document.BuiltinDocumentProperties.Comments = CurrentStyleName;
				break;
			case 6:
				document.BuiltinDocumentProperties.Subject = CurrentStyleName;
				break;
			case 0:
				document.BuiltinDocumentProperties.Author = CurrentStyleName;
				break;
			case 3:
				document.BuiltinDocumentProperties.Company = CurrentStyleName;
				break;
			// The "Key" entry fills Keywords.
			case 4:
				document.BuiltinDocumentProperties.Keywords = CurrentStyleName;
				break;
			case 5:
				document.BuiltinDocumentProperties.Manager = CurrentStyleName;
				break;
			}
		}
	}
	/// <summary>
	/// Returns the text before the first dot, upper-cased with invariant rules. For example,
	/// "png.bin" gives "PNG", "abc" gives "ABC" and ".x" gives "".
	/// </summary>
	private string ExtractUpperPrefix(string value)
	{
		string text = value;
		if (value.Contains("."))
		{
			int num = value.IndexOf(".");
			text = value.Substring(0, num);
		}
		return text.ToUpper(CultureInfo.InvariantCulture);
	}
}
