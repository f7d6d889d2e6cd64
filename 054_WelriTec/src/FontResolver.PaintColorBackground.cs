internal partial class FontResolver : DocumentPaginator, System.IDisposable {
	internal void PaintColorBackground(WelriTec.Documents.Paragraph paragraph, System.Drawing.RectangleF bounds) {
		WelriTec.DocumentObject documentObject = FindAncestorBlock(paragraph.Owner);
		// Painting happens only when the nearest ancestor block is a Section; any other container
		// returns without drawing.
		if (!(documentObject is WelriTec.Section)) {
			return;
		}
		System.Drawing.Color color;
		// A value set directly on the paragraph format wins over the style's back color.
		if (paragraph.Format.HasValue(21)) {
			color = paragraph.Format.BackColor;
		} else if (paragraph.ParaStyle != null) {
			color = paragraph.ParaStyle.ParagraphFormat.BackColor;
		} else {
			color = System.Drawing.Color.Empty;
		}
		// Empty means no color was found, so nothing is filled.
		if (!color.IsEmpty) {
			this.FillSolidRectangle(color, bounds);
		}
	}

	internal System.Drawing.RectangleF MeasureParagraph(WelriTec.Documents.Paragraph paragraph, LayoutBlock node) {
		bool first = true;
		bool second = true;
		// Both out flags are discarded, and their initial values are overwritten.
		return this.CalculateParagraphBounds(paragraph, node, out first, out second);
	}
}
