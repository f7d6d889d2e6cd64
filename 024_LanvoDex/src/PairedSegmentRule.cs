/// <summary>
/// Layout rule that stores a segment position and offset and exposes them through a single
/// FieldDescriptorB, together with two values inherited from LayoutBase.
/// </summary>
internal class PairedSegmentRule : LayoutBase {
	private int segmentPosition;

	private int segmentOffset;

	public PairedSegmentRule(ParentContext2 parent, int index, int segmentPosition, int segmentOffset) : base(parent, index) {
		this.segmentPosition = segmentPosition;
		this.segmentOffset = segmentOffset;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsPositionMatch() {
		if (this.segmentPosition == 3) {
			return this.segmentOffset == 0;
		}
		return false;
	}

	protected override FieldDescriptor[] CreateFieldDescriptors() {
		return new FieldDescriptor[]
		{
			new FieldDescriptorB(this.segmentPosition, this.segmentOffset, base.tup, base.tuo)
		};
	}
}
