// Members the .doc save driver DocExporter reads, held by no file (WT328 S32): the picture's source shape (DocPicture.ShapeBase,
// named alike in the three driver renderings: DocumentExporter.3.2 ProcessPicture/WritePicture2, 3.3 ExportPicture/
// ExportFloatingPicture, 055 DocumentExporter.4) and the writer side of the document variables' reader (VariableCollection.ToBytes,
// DocumentExporter.6.3 WriteDocumentProperties; 6.2 called it bjv).
using System;
using System.Collections.Generic;
using System.Text;

namespace WelriTec.Fields
{
	public partial class DocPicture
	{
		/// <summary>
		/// The floating picture shape of a .doc file the picture was read from (DocumentChunkReader.CreatePicture builds it,
		/// DocumentWriterBase.AppendShapePicture makes the picture of it); null for other pictures. The .doc writers read its
		/// picture format's wrapping style (3.2 ShapeBase.lnk().GetWrapStyle(), 3.3 ShapeBase.GetShapeFormat().GetWrappingStyle())
		/// to write an inline picture whose shape was floating as a floating one.
		/// </summary>
		internal PictureComponent ShapeBase { get; set; }
	}
}

namespace WelriTec.Collections
{
	public partial class VariableCollection
	{
		/// <summary>
		/// The StwUser of a .doc ([MS-DOC] 2.9.294), as bkm reads it: an STTB of the names (fExtend 0xFFFF, cData, cbExtra 0,
		/// per name its cch and UTF-16 characters) followed by one Xst per name (cch and UTF-16 characters), the values.
		/// </summary>
		internal byte[] ToBytes()
		{
			List<byte> data = new List<byte>();
			data.AddRange(BitConverter.GetBytes((ushort)0xFFFF));
			data.AddRange(BitConverter.GetBytes((ushort)this.Items.Count));
			data.AddRange(BitConverter.GetBytes((ushort)0));
			foreach (KeyValuePair<string, string> item in this.Items)
			{
				AddXst(data, item.Key);
			}
			foreach (KeyValuePair<string, string> item in this.Items)
			{
				AddXst(data, item.Value);
			}
			return data.ToArray();
		}

		private static void AddXst(List<byte> data, string text)
		{
			if (text == null)
			{
				text = string.Empty;
			}
			data.AddRange(BitConverter.GetBytes((ushort)text.Length));
			data.AddRange(Encoding.Unicode.GetBytes(text));
		}
	}
}
