/*
 * Abstract base for a scanned document: subclasses supply the row data, row index, start and end
 * points, shape list and the Render step, and the non-abstract methods let decoders reach these
 * under several call names.
 */
using System.Drawing;

internal abstract class Document2
{
	internal abstract PointSequence Sequence { get; }

	internal abstract RunArray ComputeRow(int threshold);

	internal abstract int GetValue();

	internal abstract void SetResolved(int value);

	internal abstract void Render(BarcodeItem item);

	internal abstract PathBuilderList Builders { get; }

	internal abstract Point Start { get; }

	internal abstract Point End { get; }

	internal abstract ShapeList2 Shapes { get; set; }

	// The same members in the call forms the decoders use.
	internal void Add(BarcodeItem item) { Render(item); }
	internal void AddItem(BarcodeItem item) { Render(item); }
	internal void AddResult(BarcodeItem item) { Render(item); }
	internal void ᜁ(BarcodeItem item) { Render(item); }
	/// <summary>
	/// All five row-index forms return the same GetValue result, so overriding GetValue changes
	/// them together.
	/// </summary>
	internal int GetCenterRow() { return GetValue(); }
	internal int RowIndex() { return GetValue(); }
	internal int GetRowIndex() { return GetValue(); }
	internal int GetCurrentRowIndex() { return GetValue(); }
	internal int ᜃ() { return GetValue(); }
	internal RunArray GetRow(int threshold) { return ComputeRow(threshold); }
	internal RunArray ᜀ(int threshold) { return ComputeRow(threshold); }
	internal Point GetStartPoint() { return Start; }
	internal Point Position() { return Start; }
	internal Point GetEndPoint() { return End; }
	internal Point Margin() { return End; }

	/// <summary>
	/// Protected, so only subclasses can be created; it sets no state.
	/// </summary>
	protected Document2()
	{
	}
}
