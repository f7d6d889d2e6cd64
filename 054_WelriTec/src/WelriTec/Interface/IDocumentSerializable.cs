namespace WelriTec.Interface
{
	/// <summary>
	/// An object the XDLS reader can create and fill (styles, document objects, list entries).
	/// </summary>
	public interface IDocumentSerializable
	{
	}
}
