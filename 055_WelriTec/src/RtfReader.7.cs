/*
 * Moves parsed RTF content from the reader's shared state into document objects: pending field
 * text, embedded pictures, and custom and built-in document properties. The methods read the
 * current tag through TagName, AttributeName and CurrentStyleName, which holds the tag's text
 * value. They write into GroupState or ParserState, each of which holds an items list and a
 * formats list kept in step by index. Custom properties need two calls in order: one for the name
 * tag, then one for the value tag.
 */
using System;
using System.Collections.Generic;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;

/// <summary>
/// Rtf parse document.
/// </summary>
internal partial class RtfReader : IDisposable
{
	/// <summary>
	/// Moves the pending text into the open field and restores the saved format.
	/// </summary>
	private void FlushFrame()
	{
		// With no open field there is nowhere to move text to.
		if (FieldStack2.Count <= 0)
		{
			return;
		}
		// Peek leaves the field key on the stack.
		string fieldKey = FieldStack2.Peek();
		if (fieldKey == ColumnCollection.b("", 9))
		{
			if (!string.IsNullOrEmpty(PendingText))
			{
				// A lone string item gets the new text appended and its format replaced, so
				// adjacent text stays one run; otherwise an item and a format are added together
				// so both lists stay the same length.
				if (GroupState.GetItems().Count == 1 && GroupState.GetItems()[0] is string)
				{
					List<object> items = GroupState.GetItems();
					items[0] = string.Concat(items[0], PendingText);
					GroupState.GetFormats()[0] = CurrentFrame;
				}
				else
				{
					GroupState.GetItems().Add(PendingText);
					GroupState.GetFormats().Add(CurrentFrame);
				}
				// Cleared so the same text is not added again on the next flush.
				PendingText = string.Empty;
			}
			// The saved frame is restored even when no text was moved, so SavedStateStack must
			// hold an entry here.
			CurrentFrame = SavedStateStack.Pop();
		}
		else if (fieldKey == ColumnCollection.b("", 9))
		{
			// An empty argument adds nothing and leaves CurrentFrame unchanged.
			if (string.IsNullOrEmpty(FieldArgument))
			{
				return;
			}
			// Same merge as above, but this target stores only the frame's character format.
			if (ParserState.GetItems().Count == 1 && ParserState.GetItems()[0] is string)
			{
				List<object> items = ParserState.GetItems();
				items[0] = string.Concat(items[0], FieldArgument);
				ParserState.GetFormats()[0] = CurrentFrame.GetCharacterFormat();
			}
			else
			{
				ParserState.GetItems().Add(FieldArgument);
				ParserState.GetFormats().Add(CurrentFrame.GetCharacterFormat());
			}
			FieldArgument = string.Empty;
		}
	}

	/// <summary>
	/// Parses the picture of the current tag.
	/// </summary>
	private void ApplyPictureField()
	{
		// With a pending tag the picture goes into a field target; without one it is inserted
		// directly unless IsDone is set.
		if (HasPendingTag)
		{
			if (IsPaused)
			{
				DocPicture picture = new DocPicture(document);
				if (TagName == ColumnCollection.b("", 17))
				{
					if (AttributeName == ColumnCollection.b("", 17))
					{
						picture = CreatePicture(CurrentStyleName);
					}
				}
				else if (TagName == ColumnCollection.b("", 17) || TagName.StartsWith(ColumnCollection.b("", 17)) || TagName == ColumnCollection.b("", 17) || TagName == ColumnCollection.b("", 17) || TagName == ColumnCollection.b("", 17))
				{
					picture = CreatePicture(CurrentStyleName);
				}
				else
				{
					picture = CreatePicture(CurrentStyleName);
				}
				// Pictures with zero or negative size are dropped, so items and formats are paired
				// only for real images.
				if (picture.Height > 0f && picture.Width > 0f)
				{
					GroupState.GetItems().Add(picture);
					GroupState.GetFormats().Add(CurrentFrame);
				}
			}
			else if (IsTrimmed)
			{
				DocPicture picture = new DocPicture(document);
				if (TagName == ColumnCollection.b("", 17))
				{
					if (AttributeName == ColumnCollection.b("", 17))
					{
						picture = CreatePicture(CurrentStyleName);
					}
				}
				else if (TagName == ColumnCollection.b("", 17) || TagName.StartsWith(ColumnCollection.b("", 17)) || TagName == ColumnCollection.b("", 17) || TagName == ColumnCollection.b("", 17) || TagName == ColumnCollection.b("", 17))
				{
					picture = CreatePicture(CurrentStyleName);
				}
				else
				{
					picture = CreatePicture(CurrentStyleName);
				}
				if (picture.Width > 0f && picture.Height > 0f)
				{
					ParserState.GetItems().Add(picture);
					ParserState.GetFormats().Add(CurrentFrame.GetCharacterFormat());
				}
			}
			else if (AttributeName == ColumnCollection.b("", 17))
			{
				// The tag text is hex image data, which is decoded into ImageBytes, loaded into
				// Picture2, and then laid out against PictureTarget.
				ImageBytes = HexToBytes(CurrentStyleName);
				Picture2 = new DocPicture(document);
				Picture2.LoadImage(ImageBytes);
				ApplyPictureLayout(Picture2, PictureTarget);
			}
		}
		else if (!IsDone)
		{
			if (TagName == ColumnCollection.b("", 17))
			{
				if (AttributeName == ColumnCollection.b("", 17))
				{
					InsertPicture(CurrentStyleName);
				}
			}
			else if (TagName == ColumnCollection.b("", 17) || TagName.StartsWith(ColumnCollection.b("", 17)) || TagName == ColumnCollection.b("", 17) || TagName == ColumnCollection.b("", 17) || TagName == ColumnCollection.b("", 17))
			{
				InsertPicture(CurrentStyleName);
			}
			else
			{
				InsertPicture(CurrentStyleName);
			}
		}
	}

	/// <summary>
	/// Parses a custom document property.
	/// </summary>
	private void WriteCustomProperty()
	{
		// The name tag only records the name for the following value tag.
		if (TagName == ColumnCollection.b("", 17))
		{
			PropertyName = CurrentStyleName;
			return;
		}
		if (TagName != ColumnCollection.b("", 17))
		{
			return;
		}
		// Convert throws FormatException on text that does not parse, for example "abc" as Int32.
		switch (PropertyType)
		{
			case PropertyType.Int16:
			case PropertyType.Int32:
			case PropertyType.Int:
				PropertyValue = Convert.ToInt32(CurrentStyleName);
				break;
			case PropertyType.Double:
				PropertyValue = Convert.ToDouble(CurrentStyleName);
				break;
			case PropertyType.Bool:
				// Booleans arrive as numbers: "0" gives false, while "1" or "2" gives true.
				PropertyValue = Convert.ToBoolean(Convert.ToInt32(CurrentStyleName));
				break;
			case PropertyType.DateTime:
				PropertyValue = Convert.ToDateTime(CurrentStyleName);
				break;
			default:
				PropertyValue = CurrentStyleName;
				break;
		}
		if (PropertyName != null && PropertyValue != null)
		{
			// An existing property is replaced instead of being added twice; its type is detected
			// from the value and then overwritten with the declared PropertyType.
			if (document.CustomDocumentProperties.HasProperty(PropertyName))
			{
				DocumentProperty property = new DocumentProperty(PropertyName, PropertyValue, DocumentProperty.DetectPropertyType(PropertyValue));
				document.CustomDocumentProperties.SetProperty(PropertyName, property);
				document.CustomDocumentProperties[PropertyName].PropertyType = PropertyType;
			}
			else
			{
				document.CustomDocumentProperties.Add(PropertyName, PropertyValue);
				document.CustomDocumentProperties[PropertyName].PropertyType = PropertyType;
			}
		}
		// Both are reset in every case, so a stale name cannot pair with a later value.
		PropertyName = null;
		PropertyValue = null;
	}

	/// <summary>
	/// Parses the meta data.
	/// </summary>
	private void WriteBuiltinProperties()
	{
		// Tag names must match exactly, including case; any other tag leaves the properties
		// untouched.
		switch (TagName)
		{
			case "title":
					document.BuiltinDocumentProperties.Title = CurrentStyleName;
					break;
				case "subject":
					document.BuiltinDocumentProperties.Subject = CurrentStyleName;
					break;
				case "author":
					document.BuiltinDocumentProperties.Author = CurrentStyleName;
					break;
				case "manager":
					document.BuiltinDocumentProperties.Manager = CurrentStyleName;
					break;
				case "company":
					document.BuiltinDocumentProperties.Company = CurrentStyleName;
					break;
				case "category":
					document.BuiltinDocumentProperties.Category = CurrentStyleName;
				break;
				case "keywords":
					document.BuiltinDocumentProperties.Keywords = CurrentStyleName;
					break;
				case "comment" :
					document.BuiltinDocumentProperties.Comments = CurrentStyleName;
					break;
				default:
					break;
		}
	}

	/// <summary>
	/// Gets the upper-cased part of a key before its separator.
	/// </summary>
	/// <param name="value">The key.</param>
	/// <returns></returns>
	private string GetUpperKeyPrefix(string value)
	{
		string prefix;
		// The key is cut at the first separator; without a separator the whole key is used.
		if (value.Contains(ColumnCollection.b(@".", 12)))
		{
			int index = value.IndexOf(ColumnCollection.b(@".", 12));
			prefix = value.Substring(0, index);
		}
		else
		{
			prefix = value;
		}
		// Invariant culture gives the same result on every machine; for example, "i" becomes "I"
		// even under a Turkish culture.
		return prefix.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
	}
}
