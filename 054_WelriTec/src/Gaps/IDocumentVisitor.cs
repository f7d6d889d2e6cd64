using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Receives the events raised while a binary document is read (sections, paragraphs, runs, fields, shapes,
/// tables, ...); DocumentModelBuilder builds the document model from them.
/// </summary>
internal interface IDocumentVisitor
{
	void ᜀ();

	void ᜀ(bool recycleResource);

	void ᜀ(SectionFormat dop);

	void ᜁ();

	void ᜂ();

	void ᜃ();

	void ᜀ(WelriTec.Documents.HeaderFooterType type);

	void ᜄ();

	void ᜀ(WelriTec.FootnoteSeparatorType type);

	void ᜅ();

	void ᜆ();

	void ᜀ(WelriTec.Formatting.ParagraphFormat parFormat, WelriTec.Formatting.CharacterFormat breakCharFormat);

	void ᜀ(string formattingString, WelriTec.Formatting.CharacterFormat charFormat);

	void ᜀ(char ch, WelriTec.Formatting.CharacterFormat charFmt);

	void ᜀ(CharacterFormatRef symbol, WelriTec.Formatting.CharacterFormat charFormat);

	void ᜀ(sprᣄ checkBox, WelriTec.Formatting.CharacterFormat charFormat);

	void ᜀ(WelriTec.Formatting.CharacterFormat charFormat, WelriTec.FieldType fieldType);

	void ᜀ(WelriTec.Formatting.CharacterFormat charFormat, sprἤ storage);

	void ᜀ(WelriTec.Formatting.CharacterFormat charFormat, bool fLockedResult, bool fPrivateResult);

	WelriTec.FieldType ᜐ();

	void ᜀ(WelriTec.Fields.Shape.ShapeBase shapeBase);

	void ᜀ(global::ShapeObject shape);

	void ᜁ(global::ShapeObject shape);

	void ᜀ(WelriTec.FootnoteType type, bool isAutoNumbered, string customMarker, WelriTec.Formatting.CharacterFormat markerFormat);

	void ᜇ();

	void ᜀ(int commentId, string initial, string author, DateTime dateTime, WelriTec.Formatting.CharacterFormat charFormat);

	void ᜈ();

	void ᜀ(int commentId);

	void ᜁ(int commentId);

	void ᜀ(string name, int flags);

	void ᜀ(string name);

	void ᜉ();

	void ᜊ();

	void ᜋ();

	void ᜀ(WelriTec.Formatting.RowFormat rowFormat);

	void ᜌ();

	void ᜍ();

	void ᜎ();

	void ᜀ(BookmarkSource markup);

	void ᜏ();
}
