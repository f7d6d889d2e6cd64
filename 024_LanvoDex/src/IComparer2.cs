/// <summary>
/// Builds a FontProgram3 from a field descriptor and a binary stream.
/// </summary>
internal interface IComparer2
{
	FontProgram3 Create(FieldDescriptor descriptor, BinaryStream stream);
}
