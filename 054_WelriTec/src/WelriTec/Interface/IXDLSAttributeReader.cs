using System;

namespace WelriTec.Interface
{
	/// <summary>
	/// Reads the attributes of the current XDLS element.
	/// </summary>
	public interface IXDLSAttributeReader
	{
		bool HasAttribute(string name);

		int ReadInt(string name);

		bool ReadBoolean(string name);

		Enum ReadEnum(string name, Type enumType);
	}
}
