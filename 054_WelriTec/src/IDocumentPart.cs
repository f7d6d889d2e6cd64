#nullable disable
using System;
using WelriTec;
using WelriTec.Core;
using WelriTec.Fields;

[CLSCompliant(false)]
internal interface IDocumentPart
{
    [System.Runtime.CompilerServices.SpecialName]
    StyleSheet Styles();

    [System.Runtime.CompilerServices.SpecialName]
    int Position();

    /// <summary>
    /// <para>Gets or sets header footers in this document.</para>
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    ChildReader HeaderFooters();

	/// <summary>
	/// <para>Gets or sets header footers in this document.</para>
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	void SetHeaderFooters(ChildReader value);

	/// <summary>
	/// <para>Gets or sets story type which will receive text inserted from a keyboard.</para>
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	CharacterFormatState Layout();

	/// <summary>
	/// <para>Gets or sets story type which will receive text inserted from a keyboard.</para>
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	void SetLayout(CharacterFormatState value);

	[System.Runtime.CompilerServices.SpecialName]
	ChildReader ParentBody();

	[System.Runtime.CompilerServices.SpecialName]
	void ParentBody(ChildReader value);

	[System.Runtime.CompilerServices.SpecialName]
	ContentWriter2 Sections();

	[System.Runtime.CompilerServices.SpecialName]
	BookmarkCollection Bookmarks();

	void WriteText(string text);

	void WriteChunk(WordChunkType chunkType);

	void WriteChar(char value);

	void WriteValue(int first, int second);

	/// <summary>
	/// <para>Writes string.</para>
	/// </summary>
	void WriteString(string text, Field field, bool flag);

	bool IsEmpty();

	/// <summary>
	/// <para>Writes new page.</para>
	/// </summary>
	void WritePageBreak();

	/// <summary>
	/// <para>Writes <see cref="T:WelriTec.Fields.DocPicture"></see> .</para>
	/// </summary>
	void WritePicture(DocPicture picture);

	/// <summary>
	/// <para>Writes <see cref="T:WelriTec.Fields.DocPicture"></see> with size.</para>
	/// </summary>
	void WritePicture(DocPicture picture, int width, int height);

	/// <summary>
	/// <para>Writes <see cref="T:WelriTec.Fields.DocPicture"></see> .</para>
	/// </summary>
	void WritePicture(DocPicture picture, PictureSettings settings);

	void WriteField(string text, FieldSpan span);

	/// <summary>
	/// <para>Starts bookmark in text.</para>
	/// </summary>
	void StartBookmark(string name, BookmarkStart start);

	void WriteWatermark(WatermarkBase watermark, PrintUnitConverter converter, float value);

	void RemoveBookmark(string name);
}
