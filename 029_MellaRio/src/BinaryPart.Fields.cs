partial class BinaryPart {
	internal string  title;
	internal string  contentType;
	internal string  fileName;
	/// <summary>
	/// Content bytes, stored with their title, content type and file name.
	/// </summary>
	internal byte[] data;
}
