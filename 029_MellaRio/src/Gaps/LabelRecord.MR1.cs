// Rest of LabelRecord (src/LabelRecord.2.cs): the cell text field its Text accessors, reader and writer use, which no
// rendering declares.
internal partial class LabelRecord
{
	private string euq;
}
