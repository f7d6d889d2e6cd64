/// <summary>
/// Collects, for one drawing object, what writing it needs: anchor kind, relationship id, resolved
/// image name and picture index, all read from the given PictureCache in the constructor. When the
/// cache has a drawing part the kind is Relative. Otherwise it follows the workbook's print mode:
/// worksheet gives TwoCell, or OneCell when the offset id matches the looked-up value, and chart
/// gives Absolute. Any other mode leaves Kind at its default.
/// </summary>
internal class CellValueContext
{
	internal DrawingObject Drawing;

	internal SizeKind Kind;

	internal int PictureIndex;

	internal string RelationId;

	internal bool IsAlternate;

	internal string ResolvedName;

	internal SheetContext Sheet;

	internal PackageWriter4 Source;

	internal PackageWriter5 Writer;

	internal PictureCache Context;

	internal bool Handled;

	internal CellValueContext(PictureCache cache, DrawingObject drawing)
	{
		this.Context = cache;
		this.Writer = cache.Writer;
		this.Drawing = drawing;
		if (cache.DrawingPart != null)
		{
			this.Sheet = cache.DrawingPart;
			this.Kind = SizeKind.Relative;
		}
		else
		{
			this.Source = cache.SheetWriter;
			BoundSheetType mode = cache.SheetWriter.Workbook.PrintMode();
			if (mode == BoundSheetType.Worksheet)
			{
				this.Kind = SizeKind.TwoCell;
				if (drawing.Offset != null && drawing.Offset.Id == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
				{
					this.Kind = SizeKind.OneCell;
				}
			}
			else if (mode == BoundSheetType.Chart)
			{
				this.Kind = SizeKind.Absolute;
			}
		}
		if (drawing.Mode() == ShapeKind.Picture)
		{
			PictureShape picture = (PictureShape)drawing;
			if (picture.IsHidden4())
			{
				// Hidden pictures are looked up by alternative text rather than part count, and
				// are marked as alternates.
				this.RelationId = (string)cache.ImageCache[picture.AlternativeText2()];
				this.IsAlternate = true;
			}
			else
			{
				int index = picture.PartCount();
				this.RelationId = (string)cache.ImageCache[index];
			}
		}
		else if (drawing.Mode() == ShapeKind.Chart)
		{
			// The loop never stops early, so the last matching context wins; with no match
			// RelationId stays null.
			for (int i = 0; i < cache.Contexts.Count; i++)
			{
				PictureContext context = (PictureContext)cache.Contexts[i];
				if (context.Shape.StyledCell == drawing)
				{
					this.RelationId = context.ShapeRelationId;
				}
			}
		}
		if (drawing.GetImageData() != null)
		{
			this.ResolvedName = (string)cache.ResolvedCache[drawing.GetImageData()];
		}
		this.PictureIndex = cache.NextPictureIndex(drawing);
	}
}
