/*
 * Imports field markup during document import. ProcessFieldCode reads the current element's
 * attributes, where one attribute's value selects begin, separator or end handling, and then scans
 * child elements for base64 field data. Field state is kept on the reader returned by
 * importer.Owner(): a stack of field-char markers, a stack of open Field objects and a stack of
 * field data. Begin pushes a marker. The separator creates or reuses a Field, turns a
 * table-of-contents field into a TableOfContent and inserts a separator mark. End inserts an end
 * mark, unwinds the marker stack and then completes or finalizes the field.
 */
using WelriTec;

using WelriTec.Collections;

using WelriTec.Documents;

using WelriTec.Fields;

using WelriTec.Formatting;

using System;

internal class FieldWriter

{

	#region Field

	/// <summary>
	/// Static, so it is shared by every call and only holds the marker most recently pushed by
	/// ProcessFieldBegin or ProcessFieldSeparator.
	/// </summary>
	private static FieldCharType fieldCharType;

	#endregion

	

	#region Contructor

	/// <summary>
	/// Every member is static, so no instance is created.
	/// </summary>
	private FieldWriter()

	{

	}

	#endregion

	

	#region Public Methods

	internal static void ProcessFieldCode(DocumentImporterBase importer, CharacterFormat format)

	{

		byte[] fieldData = null;

		string name, value, childName;

		

		ShapeAttributeReader reader = importer.Owner();



		// End handling waits until every attribute is read, so a flag attribute that comes after
		// the type attribute has already been applied.
		bool isEnd = false;

		bool isBegin = false;

		while (reader.MoveToNextAttribute())

		{

			// Attributes without a local name are skipped.
			if ((name = reader.GetLocalName()) == null)

				continue;



			// This attribute's value picks begin, separator or end; any other value is ignored.
			if (name == ColumnCollection.b("㼞㶠㺢㸤㲦㴨㲪㰬㮮㨰", 19))

			{

				if ((value = reader.GetAttributeValue()) == null)

					continue;



				if (value == ColumnCollection.b("㞺㮼㶾㺀㸂", 19))

				{

					ProcessFieldBegin(importer, format);



					isBegin = true;

				}



				else if (value == ColumnCollection.b("㴨☪㢬㼮㮰㼲", 19))

					ProcessFieldSeparator(importer, format);



				else if (value == ColumnCollection.b("㰪㤬㬮㬰㤲", 19))

					isEnd = true;

			}



			else if (name == ColumnCollection.b("㾞㲠㪢㮤", 19))

				continue;



			else if (name == ColumnCollection.b("㺪㴬㲮㲰㰲㸴", 19))

				reader.SetFieldFlag(reader.ReadFlagValue());

		}



		if (isEnd)

			ProcessFieldEnd(importer, format);



		// Children without a name, and children whose name matches neither recognised name, are
		// skipped.
		while (reader.ReadNextChild(ColumnCollection.b("㶪㰬", 19)))

		{

			if ((childName = reader.GetLocalName()) == null)

			{

				reader.SkipElement();

				continue;

			}



			// Convert.FromBase64String throws FormatException on malformed text; with no such
			// child, fieldData stays null.
			if (childName == ColumnCollection.b("㾞㴠㺢㸤㲦㰨㶪㺬㶮㨰㾲", 19))

				fieldData = System.Convert.FromBase64String(reader.ReadElementText());



			else if (childName != ColumnCollection.b("㵞㱠㳢㰤", 19))

				reader.SkipElement();

		}



		// A begin element pushes its data, which may be null, and returns, so it never pops.
		if (isBegin)

		{

			reader.FieldDataStack().Push(fieldData);

			return;

		}



		// An end element pops the entry pushed by the matching begin, which keeps the data stack
		// balanced.
		if (isEnd)

			reader.FieldDataStack().Pop();

	}



	/// <summary>
	/// Only records that a field is open; no Field object exists until a separator or end arrives.
	/// </summary>
	private static void ProcessFieldBegin(DocumentImporterBase importer, CharacterFormat format)

	{

		fieldCharType = FieldCharType.Begin;



		importer.Owner().IsFieldOpen = true;



		importer.Owner().FieldCharStack().Push(fieldCharType);

	}



	private static void ProcessFieldSeparator(DocumentImporterBase importer, CharacterFormat format)

	{

		bool isAfterBegin;

		ParagraphBase item;

		bool isToc;

		TableOfContent toc;

		FieldMark separator;



		// A second separator for the same field is ignored once the top marker is already
		// Seperate.
		if (importer.Owner().FieldCharStack().Count > 0

			&& importer.Owner().PeekFieldChar() == FieldCharType.Seperate)

			return;



		// Checked before the push below, because afterwards the top would always be Seperate.
		isAfterBegin = importer.Owner().PeekFieldChar() == FieldCharType.Begin;



		fieldCharType = FieldCharType.Seperate;



		importer.Owner().FieldCharStack().Push(fieldCharType);



		item = importer.CurrentObject().LastChild as ParagraphBase;



		// An open field on the reader takes priority; otherwise a new Field is created only
		// directly after a begin, and it is pushed so ProcessFieldEnd can find it.
		if (importer.Owner().CurrentField() != null)

		{

			item = importer.Owner().CurrentField();

		}

		else if (isAfterBegin)

		{

			item = new Field(importer.Document());

			importer.Owner().FieldStack().Push(item as Field);

			importer.InsertAtEnd(item);

		}



		if (!(item is Field) && !(item is TextRange))

			return;



		// Merge fields get no separator mark.
		if (item is MergeField)

			return;



		isToc = item is Field ? (item as Field).Type == FieldType.FieldTOC : false;



		if (isToc)

		{

			// A table-of-contents field that has no owner is left untouched.
			if (item.Owner == null)

				return;



			(item as Field).ParseFieldCode((item as Field).Code);

			// The TableOfContent replaces the field object in the current container and is
			// registered on the document.
			toc = new TableOfContent(importer.Document(), importer.Owner().CurrentField().FormattingString);

			importer.Document().TOC = toc;

			toc.FormattingString = importer.Owner().CurrentField().FormattingString;

			importer.CurrentObject().ChildObjects.Remove(item);

			importer.InsertAtEnd(toc);



			// When the current object is not a Paragraph, the flag goes on its owning paragraph.
			if (importer.CurrentObject() is Paragraph)

				(importer.CurrentObject() as Paragraph).IsTOCPara = true;

			else

				(importer.CurrentObject() as ParagraphBase).OwnerParagraph.IsTOCPara = true;



			// The separator is then linked to the TOC's own field instead of the removed one.
			item = toc.TOCField;

		}



		separator = new FieldMark(importer.Document(), format, FieldMarkType.FieldSeparator);

		importer.InsertAtEnd(separator);



		// A TextRange gets a separator mark inserted, but nothing is linked to it.
		if (item is Field)

			(item as Field).Separator = separator;

	}



	private static void ProcessFieldEnd(DocumentImporterBase importer, CharacterFormat format)

	{

		FieldMark endMark;

		Field current;

		Field pending;

		ShapeAttributeReader reader = importer.Owner();



		// Merge fields, and the case with no open field, skip the end mark.
		if (!(reader.CurrentField() is MergeField) && reader.CurrentField() != null)

		{

			endMark = new FieldMark(importer.Document(), format, FieldMarkType.FieldEnd);

			importer.InsertAtEnd(endMark);



			// With no markers left, the end mark is inserted but not linked to any field.
			if (reader.FieldCharStack().Count == 0)

				return;



			current = reader.CurrentField();

			current.End = endMark;



			// For markers [Begin, Seperate], Seperate is popped first, leaving one entry; Begin is
			// then popped and FinalizeField runs. For [Seperate] alone, the stack empties and
			// CompleteImport runs.
			if (reader.FieldCharStack().Count > 0

				&& reader.PeekFieldChar() == FieldCharType.Seperate)

				reader.FieldCharStack().Pop();



			if (reader.FieldCharStack().Count == 0)

			{

				current.CompleteImport();

				return;

			}



			reader.FieldCharStack().Pop();

			FinalizeField(importer, current);

		}



		// Runs even when the block above was skipped: the most recently created field is popped
		// and parsed, and date and time results are recomputed.
		if ((reader.FieldStack() != null)

			&& (reader.FieldStack().Count > 0))

		{

			pending = reader.FieldStack().Pop();

			pending.ParseFieldCode(pending.Code);



			if (pending.Type == FieldType.FieldDate ||

				pending.Type == FieldType.FieldTime)

				pending.UpdateResult();

		}

	}

	#endregion

	

	#region Private method

	/// <summary>
	/// Only the three form-field types do any work; the other types do nothing.
	/// </summary>
	private static void FinalizeField(DocumentImporterBase importer, Field field)

	{

		switch (field.Type)

		{

			case FieldType.FieldFormTextInput:

			case FieldType.FieldFormCheckBox:

			case FieldType.FieldFormDropDown:

				ApplyFormFieldData(importer, field);

				break;



			case FieldType.FieldIncludePicture:

			case FieldType.FieldIncludeText:

			case FieldType.FieldFileSize:

				break;



			default:

				break;

		}

	}



	private static void ApplyFormFieldData(DocumentImporterBase importer, Field field)

	{

		bool hasPendingRevision = importer.HasPendingRevision();



		ShapeAttributeReader reader = importer.Owner();



		if (reader.FormFieldData() != null || hasPendingRevision)

		{

			CharacterFormat _ = (CharacterFormat)field.CharacterFormat.Clone();



			// Form data is copied only into FormField instances.
			if (field is FormField && reader.FormFieldData() != null)

				(field as FormField).SetFormFieldData(reader.FormFieldData());

		}

	}



	private static void PrepareIncludePicture(DocumentImporterBase importer, Field field)

	{

		ShapeObject shape = null;



		DocumentObject documentObject = (DocumentObject)field.Separator.NextSibling;



		DocumentObjectType objectType = documentObject.DocumentObjectType;



		// When the separator is followed directly by a mark, the result is empty, so a 1×1 inline
		// shape is inserted next to the separator.
		if (objectType == DocumentObjectType.FieldMark)

		{

			shape = new ShapeObject(importer.Document());



			shape.Width = 1d;

			shape.Height = 1d;

			shape.TextWrappingStyle = TextWrappingStyle.Inline;



			importer.InsertObjectTracked(field.Separator.ParentObject, shape, field.Separator);

		}

		else

		{

			switch (objectType)

			{

				case DocumentObjectType.BookmarkStart:

					// Walks siblings until the next one is a DocPicture, which is then taken as
					// the shape.
					while (documentObject != null && !(documentObject.NextSibling is DocPicture))

						documentObject = documentObject.NextSibling as DocumentObject;



					shape = documentObject.NextSibling as DocPicture;

					break;



				case DocumentObjectType.BookmarkEnd:

					return;



				case DocumentObjectType.Shape:

					shape = (ShapeObject)documentObject;

					break;



				case DocumentObjectType.ShapeGroup:

					// For a group, the sibling after it is taken.
					shape = (ShapeObject)documentObject.NextSibling;

					break;



				default:

					return;

			}

		}



		shape.TextWrappingStyle = TextWrappingStyle.Inline;



		CompleteFieldResult(field);

	}



	private static void CompleteFieldResult(Field field)

	{

		DocumentObject current = field.Separator;



		// The walk includes the end mark. next is read before CompleteImport so that the walk
		// follows the original sibling chain.
		while (current != field.End.NextSibling)

		{

			DocumentObject next = (DocumentObject)current.NextSibling;



			DocumentObjectType objectType = current.DocumentObjectType;



			if (objectType != DocumentObjectType.Shape

				&& objectType != DocumentObjectType.ShapeGroup)

				current.CompleteImport();



			current = next;

		}

	}

	#endregion

}
