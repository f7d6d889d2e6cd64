/*
 * Opens and closes a source, resolves paths, and reads bytes, XML, data or fonts by path.
 */
using System.Drawing;
using System.Xml;

internal interface IDocumentLoader
{
	void Load(string path);

	void Close();

	string ResolvePath(string path);

	byte[] LoadBytes(string path);

	XmlDocument LoadXml(string path);

	byte[] LoadData(string path);

	ScaledFont CreateFont(string name, float size, FontStyle style);
}
