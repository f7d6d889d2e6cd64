/*
 * Serializes a text box and its formatting into the writer's header output as text tokens.
 * WriteTextBox builds the opening markup from the box's character and shape format, using the
 * position, line and style helpers here. It then appends that markup to HeaderBuilder(), hands the
 * body items to WriteBody, and appends a closing token. Sizes and positions are multiplied by 20,
 * and the line width by 12700, before being written.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;


internal partial class RtfWriter : DocumentWriterBase
{
	#region Methods
	/// <summary>
	/// Maps each of the four known horizontal origins to a pair built by BuildPairMarkup.
	/// </summary>
	private string HorizontalOriginToken(WelriTec.Documents.HorizontalOrigin A_0) {
		switch (A_0) {
		case WelriTec.Documents.HorizontalOrigin.Margin:
			return BuildPairMarkup(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
		case WelriTec.Documents.HorizontalOrigin.Page:
			return BuildPairMarkup(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
		case WelriTec.Documents.HorizontalOrigin.Column:
			return BuildPairMarkup(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
		case WelriTec.Documents.HorizontalOrigin.Character:
			return BuildPairMarkup(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
		}
		// Any origin value outside the four cases yields an empty string, so callers append
		// nothing for it.
		return string.Empty;
	}

	/// <summary>
	/// Vertical counterpart of HorizontalOriginToken: four origins map to a pair, and anything else
	/// maps to an empty string.
	/// </summary>
	private string VerticalOriginToken(WelriTec.Documents.VerticalOrigin A_0) {
		switch (A_0) {
		case WelriTec.Documents.VerticalOrigin.Margin:
			return BuildPairMarkup(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		case WelriTec.Documents.VerticalOrigin.Page:
			return BuildPairMarkup(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		case WelriTec.Documents.VerticalOrigin.Paragraph:
			return BuildPairMarkup(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		case WelriTec.Documents.VerticalOrigin.Line:
			return BuildPairMarkup(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
		}
		return string.Empty;
	}

	/// <summary>
	/// A_0 and A_1 are positions that are multiplied by 20 here. A_2 and A_3 are width and height
	/// that the caller has already multiplied by 20.
	/// </summary>
	private string PositionAndSizeToken(float A_0, float A_1, int A_2, int A_3) {
		TextBuilder str = new TextBuilder();
		// Four values are written when either position is nonzero. For example, positions 10.5 and
		// 0 with A_2 = 1440 give 210, 0, 1650 and 0 + A_3.
		if ((A_0 != 0) || (A_1 != 0)) {
			str.Append((this.Separator + BookmarkStart.b("", 8)));
			str.Append((A_0 * 20));
			str.Append((this.Separator + BookmarkStart.b("", 8)));
			str.Append((A_1 * 20));
			str.Append((this.Separator + BookmarkStart.b("", 8)));
			// The far edges are the scaled start plus the size, so they are float sums rather than
			// integers.
			str.Append(((A_0 * 20) + A_2));
			str.Append((this.Separator + BookmarkStart.b("", 8)));
			str.Append(((A_1 * 20) + A_3));
		} else {
			// When both positions are zero, only the width and height values follow their tokens.
			str.Append((this.Separator + BookmarkStart.b("", 8)));
			str.Append(A_2);
			str.Append((this.Separator + BookmarkStart.b("", 8)));
			str.Append(A_3);
		}
		return str.ToString();
	}

	/// <summary>
	/// The opening markup is collected in a local builder and appended in one step, so the text
	/// box's settings precede its body content.
	/// </summary>
	private void WriteTextBox(TextBox A_0) {
		TextBuilder sb = new TextBuilder();
		sb.Append(BookmarkStart.b("", 7));
		sb.Append(BuildCharacterStyle((A_0.CharacterFormat)));
		sb.Append(((BookmarkStart.b("", 7) + this.Separator) + BookmarkStart.b("", 7)));
		sb.Append((((BookmarkStart.b("", 7) + this.Separator) + BookmarkStart.b("", 7)) + this.Separator + BookmarkStart.b("", 7)));
		// Width and Height are truncated to int before scaling, so 72.9 becomes 72 and then 1440.
		// The positions keep their fractions.
		sb.Append(PositionAndSizeToken(A_0.Format.HorizontalPosition, A_0.Format.VerticalPosition, (((int)(A_0.Format.Width)) * 20), (((int)(A_0.Format.Height)) * 20)));
		if (A_0.Format.IsHeaderTextBox) {
			sb.Append((this.Separator + BookmarkStart.b("", 7)));
		} else {
			sb.Append((this.Separator + BookmarkStart.b("", 7)));
		}
		// Only Page, Margin and Column add a horizontal token here. Character and other origins
		// add nothing.
		if ((A_0.Format.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Page)) {
			sb.Append((this.Separator + BookmarkStart.b("", 7)));
		} else if ((A_0.Format.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Margin)) {
			sb.Append((this.Separator + BookmarkStart.b("", 7)));
		} else if ((A_0.Format.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Column)) {
			sb.Append((this.Separator + BookmarkStart.b("", 7)));
		}
		// Only Page, Margin and Paragraph add a vertical token. Line and other origins add
		// nothing.
		if ((A_0.Format.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Page)) {
			sb.Append((this.Separator + BookmarkStart.b("", 7)));
		} else if ((A_0.Format.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Margin)) {
			sb.Append((this.Separator + BookmarkStart.b("", 7)));
		} else if ((A_0.Format.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph)) {
			sb.Append((this.Separator + BookmarkStart.b("", 7)));
		}
		sb.Append(GetTextWrapMarkup(A_0.Format.TextWrappingStyle, A_0.Format.TextWrappingType));
		if (A_0.Format.IsBelowText) {
			sb.Append((this.Separator + BookmarkStart.b("", 7)));
		} else {
			sb.Append((this.Separator + BookmarkStart.b("", 7)));
		}
		sb.Append(BuildPairMarkup(BookmarkStart.b("", 7), BookmarkStart.b("", 7)));
		// This pair comes in addition to the one written just above, which is added on every call.
		if (A_0.Format.NoLine) {
			sb.Append(BuildPairMarkup(BookmarkStart.b("", 7), BookmarkStart.b("", 7)));
		}
		sb.Append(LineFormatToken(A_0.Format.LineColor, A_0.Format.LineDashing, A_0.Format.LineWidth));
		sb.Append(LineStyleToken(A_0.Format.LineStyle));
		sb.Append(FormatBackground(A_0.Format.FillEfects));
		sb.Append(((BookmarkStart.b("", 7) + this.Separator) + BookmarkStart.b("", 7)));
		// Opening markup goes to HeaderBuilder() before WriteBody runs, and the closing token goes
		// after it. Any output WriteBody adds to the same builder therefore lands between them.
		this.HeaderBuilder().Append(sb.ToString());
		this.WriteBody(A_0.Body.Items);
		// Clears the builder so it can be reused for the closing token without carrying the
		// opening text along.
		sb.Remove(0, sb.Length());
		sb.Append(BookmarkStart.b("", 7));
		sb.Append(Environment.NewLine);
		this.HeaderBuilder().Append(sb.ToString());
	}

	/// <summary>
	/// Four named styles each map to their own case. Every other value falls through to the final
	/// pair.
	/// </summary>
	private string LineStyleToken(TextBoxLineStyle A_0) {
		switch (A_0) {
		case TextBoxLineStyle.Double:
			return BuildPairMarkup(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		case TextBoxLineStyle.ThickThin:
			return BuildPairMarkup(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		case TextBoxLineStyle.ThinThick:
			return BuildPairMarkup(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		case TextBoxLineStyle.Triple:
			return BuildPairMarkup(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
		}
		return BuildPairMarkup(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
	}

	/// <summary>
	/// Emits an optional color pair, a dashing pair when A_1 matches one of the listed cases, and a
	/// width pair on every call.
	/// </summary>
	private string LineFormatToken(Color A_0, LineDashing A_1, float A_2) {
		TextBuilder buffer = new TextBuilder();
		// Color is skipped when it is empty or its Name matches Color.Black's name, so black lines
		// write no color pair.
		if ((!A_0.IsEmpty) && (A_0.Name != Color.Black.Name)) {
			buffer.Append(BuildPairMarkup(BookmarkStart.b("", 19), FormatColorHex(A_0)));
		}
		LineDashing dashing = A_1;
		switch (dashing) {
		case LineDashing.Solid:
			buffer.Append(BuildPairMarkup(BookmarkStart.b("", 19), BookmarkStart.b("", 19)));
			break;
		case LineDashing.Dash:
			buffer.Append(BuildPairMarkup(BookmarkStart.b("", 19), BookmarkStart.b("", 19)));
			break;
		case LineDashing.Dot:
			buffer.Append(BuildPairMarkup(BookmarkStart.b("", 19), BookmarkStart.b("", 19)));
			break;
		case LineDashing.DashDot:
			buffer.Append(BuildPairMarkup(BookmarkStart.b("", 19), BookmarkStart.b("", 19)));
			break;
		case LineDashing.DashDotDot:
			buffer.Append(BuildPairMarkup(BookmarkStart.b("", 19), BookmarkStart.b("", 19)));
			break;
		case LineDashing.DotGEL:
			buffer.Append(BuildPairMarkup(BookmarkStart.b("", 19), BookmarkStart.b("", 19)));
			break;
		case LineDashing.DashGEL:
			buffer.Append(BuildPairMarkup(BookmarkStart.b("", 19), BookmarkStart.b("", 19)));
			break;
		case LineDashing.LongDashGEL:
			buffer.Append(BuildPairMarkup(BookmarkStart.b("", 19), BookmarkStart.b("", 19)));
			break;
		case LineDashing.DashDotGEL:
			buffer.Append(BuildPairMarkup(BookmarkStart.b("", 19), BookmarkStart.b("", 19)));
			break;
		case LineDashing.LongDashDotGEL:
			buffer.Append(BuildPairMarkup(BookmarkStart.b("", 19), BookmarkStart.b("", 19)));
			break;
		case LineDashing.LongDashDotDotGEL:
			buffer.Append(BuildPairMarkup(BookmarkStart.b("", 19), BookmarkStart.b("", 19)));
			break;
		}
		// The width is multiplied by 12700 before conversion to text, so 0.75 becomes 9525.
		buffer.Append(BuildPairMarkup(BookmarkStart.b("", 19), (A_2 * 12700).ToString()));
		return buffer.ToString();
	}
	#endregion
}
