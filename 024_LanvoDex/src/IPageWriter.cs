/*
 * A writer contract with paired calls: open and close, flush and reset, begin and end group, and
 * save and restore. Text is written either by font name, size and style flags, or by a font
 * descriptor, each with a colour and integer flags.
 */
using System.Drawing;
using System.Web;
using System.Web.SessionState;

internal interface IPageWriter
{
	void Open();

	void Close();

	void Flush();

	void Reset();

	void BeginGroup();

	void EndGroup();

	void Save();

	void Restore();

	void WriteText(string text, string fontName, float fontSize, bool bold, bool italic, Color color, int flags);

	void WriteLabel(string text, FontDescriptor2 font, Color color, int flags);
}
