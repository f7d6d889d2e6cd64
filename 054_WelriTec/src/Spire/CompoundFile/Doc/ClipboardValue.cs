// Written from its callers (the property-set reader PropertyValue.2 GetClipboardValue and the
// property-type tests in CompoundDocumentFile and DocumentProperty): the
// clipboard value of a property set ([MS-OLEPS] 2.11 ClipboardData: Size, Format, Data). The callers named it
// ClipboardData, which is also the name of the hidden-string helper in this namespace; its other renderings, ClipboardData2
// and the global CLIPDATA (both out), read and write it only through native handles and base-64 text.
using System.IO;

namespace Spire.CompoundFile.Doc
{
	internal class ClipboardValue
	{
		private int format;

		private byte[] data;

		/// <summary>
		/// Reads the value at the stream's position: its size (of format and data), the clipboard format and the data.
		/// </summary>
		internal void Parse(Stream stream)
		{
			byte[] buffer = new byte[4];
			int size = StreamHelper.ReadInt32(stream, buffer);
			format = StreamHelper.ReadInt32(stream, buffer);
			data = new byte[size - 4];
			stream.Read(data, 0, data.Length);
		}
	}
}
