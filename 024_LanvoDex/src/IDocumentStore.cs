/*
 * Store contract that opens and closes by path, reads raw bytes or XML documents, encodes strings
 * and builds scaled fonts.
 */
using System;
using System.Xml;
using System.Drawing;

internal interface IDocumentStore
{
	void Open(string path);
	void Close();
	string Encode(string value);
	Byte[] ReadBytes(string path);
	XmlDocument LoadXml(string path);
	Byte[] ReadRawBytes(string path);
	ScaledFont CreateFont(string name, float size, FontStyle style);
}
