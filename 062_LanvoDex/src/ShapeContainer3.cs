/*
 * A shape record with up to three parts in fixed order: geometry, style, then transform. The
 * count, 3 by default, gives how many leading parts are read or written. For example, count 2
 * handles geometry and style but skips the transform, which keeps its default instance.
 */
using System.IO;

internal class ShapeContainer3 : Record, IShapeContainer {
	#region Fields.
	private short count = 3;
	private ValueRecord geometry = new ValueRecord();
	private StyleRecord style = new StyleRecord();
	private LengthPrefixedRecord transform = new LengthPrefixedRecord();
	#endregion

	#region IShapeContainer Members.
	public ValueRecord GetGeometry() {
		return geometry;
	}
	/// <summary>
	/// A part replaced here is still governed by the count; with count 0 it is never saved.
	/// </summary>
	public void SetGeometry(ValueRecord value) {
		geometry = value;
	}
	public StyleRecord GetStyle() {
		return style;
	}
	public void SetStyle(StyleRecord value) {
		style = value;
	}
	public LengthPrefixedRecord GetTransform() {
		return transform;
	}
	public void SetTransform(LengthPrefixedRecord value) {
		transform = value;
	}
	#endregion

	#region Methods.
	protected override void Read(BinaryReader A_0) {
		if (count > 0) {
			geometry.Load(A_0);
		}
		if (count > 1) {
			style.Load(A_0);
		}
		if (count > 2) {
			transform.Load(A_0);
		}
	}
	protected override void Write(BinaryWriter A_0) {
		if (count > 0) {
			geometry.Save(A_0);
		}
		if (count > 1) {
			style.Save(A_0);
		}
		if (count > 2) {
			transform.Save(A_0);
		}
	}
	/// <summary>
	/// Read and Write must use the same count for a saved record to load back with the same layout.
	/// </summary>
	public void SetCount(short A_0) {
		count = A_0;
	}
	#endregion
}
