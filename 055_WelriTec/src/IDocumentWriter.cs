/*
 * Declares the writer that document content goes through. Formatting state is exposed as
 * properties: level, bold, italic and shading can be replaced, while style, border and highlight
 * are read-only. Write methods cover text, characters, breaks, bookmarks, field results, pictures,
 * text boxes, content controls, hyperlinks, watermarks, comments and footnotes. Bookmark and
 * field-result writes take a start or end flag, and WriteTextBox returns an int.
 */
using System;
using WelriTec;
using WelriTec.Core;
using WelriTec.Fields;
using WelriTec.Formatting;

[CLSCompliant(false)]
internal interface IDocumentWriter
{
	FontFormat Style { get; }

	int Level { get; set; }

	BoolSetting Bold { get; set; }

	ShadingFormat Shading { get; set; }

	BoolSetting Italic { get; set; }

	BorderFormat Border { get; }

	HighlightFormat Highlight { get; }

	void WriteText(string text);

	void WriteChunk(WordChunkType chunkType);

	void WriteChar(char value);

	void WriteBreak(int breakType);

	void WriteSpacing(int before, int after);

	void WriteBookmark(string name, bool isStart);

	void WriteFieldResult(string text, Field field, bool isEnd);

	bool HasContent();

	void EndSection();

	void WritePicture(DocPicture picture);

	void WritePictureSized(DocPicture picture, int width, int height);

	void WritePictureWithOptions(DocPicture picture, PictureOptions options);

	int WriteTextBox(TextBoxFormat format);

	void WriteContentControl(string text, ContentValue value);

	void WriteBookmarkStart(string name, BookmarkStart bookmarkStart);

	void WriteHyperlink(string url);

	void WriteWatermark(WatermarkBase watermark, WatermarkLayout layout, float scale);

	void WriteComment(string text);

	void WriteFootnote(string text);
}
