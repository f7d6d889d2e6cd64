// Written from its callers: the text range the column balancer makes in place of an unknown field
// (ColumnBalancer.PeekNextItem: the field's code as text, its character format, IsFieldToTextRange set, FieldOwner = the field's
// owner) is not inserted into the paragraph, so the measurer (ColumnBalancer.ComputeWrappedRectangle MeasureElementSize) takes the
// paragraph from FieldOwner instead of the range's own owner.
namespace WelriTec.Fields
{
	public partial class TextRange
	{
		/// <summary>
		/// Whether this range stands for a field's code (made by the layouter, not part of the document).
		/// </summary>
		internal bool IsFieldToTextRange { get; set; }

		/// <summary>
		/// The owner of the field this range stands for (its paragraph), set with IsFieldToTextRange.
		/// </summary>
		internal DocumentObject FieldOwner { get; set; }
	}
}
