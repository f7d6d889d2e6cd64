/*
 * A drawing surface with path operations (begin, move, fill, stroke, clip), a save and restore
 * pair, rotation and format attributes. It also draws or measures text by font name, size, bold
 * and italic style, color and options, and draws labels from FontMetrics. MeasureText returns no
 * value.
 */
using System.Drawing;

interface IGraphicsContext
{
	void Begin();

	void Stroke();

	void MoveTo(float x, float y);

	void DrawAt(float x, float y, FormatAttributes attributes);

	void Fill();

	void DrawRectangle(float x, float y, float width, float height);

	void ApplyFormat(FormatAttributes attributes);

	void Clip();

	void Restore();

	void Save();

	void Draw(FormatAttributes attributes);

	void Reset();

	void Rotate();

	void Finish();

	void DrawText(string text, string fontName, float fontSize, bool bold, bool italic, Color color, int options);

	void MeasureText(string text, string fontName, float fontSize, bool bold, bool italic, Color color, int options);

	void DrawLabel(string text, FontMetrics metrics, Color color, int options);
}
