/*
 * Holds one run's text, font, color and kind together with size and bounds fields for layout, with
 * get and set methods for the private text, font and color.
 */
using System;
using System.Drawing;

internal class TextLabel2{
	internal RunKind Kind;
	internal SizeF Size;
	private Font labelFont ;
	private Color labelColor ;
	internal RectangleF Bounds = new RectangleF(0F, 0F, 0F, 0F);
	private String labelText = "";

	internal TextLabel2(String text , Font font , Color color , RunKind kind){
		labelText = text;
		labelFont = font;
		labelColor = color;
		Kind = kind;

		// A Text run with null or empty text becomes Empty here only. SetText does not revisit
		// Kind afterwards.
		if (kind == RunKind.Text && (text == null || text == "")) {
			Kind = RunKind.Empty;
		}
	}

	public String GetText() {
		return labelText;
	}

	public void SetText(String text) {
		labelText = text;
	}

	public Font GetLabelFont() {
		return labelFont;
	}

	public void SetLabelFont(Font font) {
		labelFont = font;
	}

	public Color GetLabelColor() {
		return labelColor;
	}

	public void SetLabelColor(Color color) {
		labelColor = color;
	}
}
