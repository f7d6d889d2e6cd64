/*
 * Holds a border's color and width as two plain fields.
 */
using System.Drawing;

internal class BorderStyle4 {
	internal Color BorderColor;

	internal int BorderWidth;

	public BorderStyle4() {
	}
}
