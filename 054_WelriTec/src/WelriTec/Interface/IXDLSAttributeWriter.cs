namespace WelriTec.Interface
{
	/// <summary>
	/// Writes the attributes of the current XDLS element.
	/// </summary>
	public interface IXDLSAttributeWriter
	{
		void WriteValue(string name, object value);
	}
}
