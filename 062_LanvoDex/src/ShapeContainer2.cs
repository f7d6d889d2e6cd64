/*
 * A shape record with up to two parts, a length-prefixed transform and an extra record, loaded and
 * saved in that order. The count, 2 by default, sets how many parts are present: count 1 handles
 * only the transform, and count 0 or less handles neither.
 */
using System.IO;

internal class ShapeContainer2 : Record, IShapeContainer {
	#region Fields.
	private short count = 2;
	private LengthPrefixedRecord transform = new LengthPrefixedRecord();
	private ShapeExtraRecord extra = new ShapeExtraRecord();
	#endregion

	#region IShapeContainer Members.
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
			transform.Load(A_0);
		}
		if (count > 1) {
			extra.Load(A_0);
		}
	}
	protected override void Write(BinaryWriter A_0) {
		if (count > 0) {
			transform.Save(A_0);
		}
		if (count > 1) {
			extra.Save(A_0);
		}
	}
	/// <summary>
	/// Set this before Read or Write, since both of them consult the count.
	/// </summary>
	public void SetCount(short A_0) {
		count = A_0;
	}
	#endregion
}
