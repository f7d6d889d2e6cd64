// Rest of DefinedNameReference (src/DefinedNameReference.2.cs): the fields its members set and read, which no rendering
// declares - the name record it refers to (a sheet NAME record or an external name, told apart by the sign of nameIndex),
// that index, the handler binding (Owner/SetOwner) and the cell that resolves it (Resolver/SetResolver).
internal partial class DefinedNameReference
{
	private object source;

	private int nameIndex;

	private HandlerBinding owner;

	private Cell resolver;
}
