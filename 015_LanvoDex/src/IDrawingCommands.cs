/// <summary>
/// Command sink for drawing. BeginText and EndText bracket text, and Save and Restore bracket
/// state, with Depth returning an int. Path and rectangle calls sit beside Stroke, Fill, Clip and
/// Discard. Three text calls take either a font name with size, bold and italic flags or a
/// FontMetrics2, plus a color and an integer mode.
/// </summary>
internal interface IDrawingCommands
{
	void BeginText();

	void EndText();

	void SetProperty(string name, string value);

	void Save();

	void DrawNode(LayoutNode2 node, float offset, int index);

	int Depth();

	void Restore();

	void Clip();

	void AddRectangle(float x, float y, float width, float height);

	void ApplyAttributes(AttributeSet attributes);

	void Stroke();

	void Fill();

	void BeginPath();

	void DrawPath(AttributeSet attributes);

	void Close();

	void Reset();

	void Discard();

	void ShowText(string text, string fontName, float fontSize, bool bold, bool italic, System.Drawing.Color color, int mode);

	void ShowStyledText(string text, string fontName, float fontSize, bool bold, bool italic, System.Drawing.Color color, int mode);

	void ShowTextWithFont(string text, FontMetrics2 font, System.Drawing.Color color, int mode);
}
