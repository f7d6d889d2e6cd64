// Rest of IndexedReference (src/IndexedReference.cs): the fields its members set and read, which no rendering declares -
// the NAME record or formula record it refers to (told apart by the sign of index), the index, the ownership link
// (Provider/SetProvider) and the cell it is attached to (Lookup/AttachCell).
internal partial class IndexedReference
{
	private object record;

	private int index;

	private OwnershipLink link;

	private Cell3 cell;
}
