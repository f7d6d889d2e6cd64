// Written from its callers (the .doc text import SubdocumentWriters.ConvertDocument, WriteViewAndSettings and WriteComments):
// whether the lists use picture bullets, the flag the reader hands on at the end of the load, the document variables of the file's
// StwUser ([MS-DOC] 2.9.294), a fresh bookmark tag for a comment that has none, and the file's digital signatures (CompoundDocumentFile.Signatures,
// Document.DigitalSignatures; the signature readers DigitalSignatureLoader/SignatureReader are out, so none are read yet).
using System;
using System.Text;

namespace WelriTec
{
	public partial class Document
	{
		// The bool the .doc reader hands on after the body is read (SubdocumentWriters.WriteViewAndSettings); nothing reads it yet.
		internal bool arx;

		// The digital signatures of the file the document was loaded from, kept for saving.
		internal WelriTec.Fields.Shape.DigitalSignatures DigitalSignatures { get; set; }

		// True when a level of the document's lists names a picture bullet (ListLevel.PicBulletId): the import then gives those
		// levels their pictures.
		internal bool azs()
		{
			foreach (WelriTec.Documents.ListStyle listStyle in this.ListStyles)
			{
				for (int i = 0; i < listStyle.Levels.Count; i++)
				{
					if (listStyle.Levels[i].PicBulletId >= 0)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}

namespace WelriTec.Collections
{
	public partial class VariableCollection
	{
		// Reads the StwUser of a .doc: an STTB of the names (fExtend 0xFFFF, cData, cbExtra, then per name its cch, its UTF-16
		// characters and cbExtra bytes of extra data) followed by one Xst per name (cch and UTF-16 characters), the values.
		internal void bkm(byte[] data)
		{
			int count = BitConverter.ToUInt16(data, 2);
			int extra = BitConverter.ToUInt16(data, 4);
			int position = 6;
			string[] names = new string[count];
			for (int i = 0; i < count; i++)
			{
				int length = BitConverter.ToUInt16(data, position);
				names[i] = Encoding.Unicode.GetString(data, position + 2, length * 2);
				position += 2 + length * 2 + extra;
			}
			for (int i = 0; i < count; i++)
			{
				int length = BitConverter.ToUInt16(data, position);
				this.Add(names[i], Encoding.Unicode.GetString(data, position + 2, length * 2));
				position += 2 + length * 2;
			}
		}
	}
}

namespace WelriTec.Formatting
{
	public partial class CommentFormat
	{
		// Tags given to comments that had none, above the tags files use, so that a comment's start and end marks pair up.
		private static int s_lastNewTag = 0x40000000;

		// Gives the comment a new bookmark tag (TagBkmk), distinct from the others.
		internal void acl()
		{
			this.TagBkmk = System.Threading.Interlocked.Increment(ref s_lastNewTag);
		}
	}
}

namespace WelriTec.Fields.Shape
{
	/// <summary>
	/// The digital signatures a .doc file holds (its signature storage); CompoundStorage hands them to the reader.
	/// </summary>
	internal class DigitalSignatures
	{
	}
}

internal partial class CompoundStorage
{
	// The file's signatures under the name the .doc reader (CompoundDocumentFile.Signatures) calls them by; null unless set (the
	// read layer keeps no signature storage, as it keeps no Macros or ObjectPool image).
	private WelriTec.Fields.Shape.DigitalSignatures signatures;

	internal WelriTec.Fields.Shape.DigitalSignatures duj()
	{
		return this.signatures;
	}
}
