/*
 * Serializes a marker byte, a file offset and a nested ChunkOffset built from that offset. Read
 * checks that the first byte is 2, reads the offset, then creates a fresh ChunkOffset seeded with
 * it and lets that object read the rest of the stream through its __n5feceb66ffc86f38d952786c
 * member. Write emits the same three parts in the same order, passing the nested part to
 * __n353767b239099863e13ca954.
 */
using System;
using System.Web;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;
using Ionic.Zlib;
using mshtml;
using Spire.License;
using LanvoDex;
using LanvoDex.General;
using LanvoDex.Tables;
using LanvoDex.Widget;
using LanvoDex.Graphics;
using LanvoDex.Exporting;
using LanvoDex.Exporting.Text;
using LanvoDex.Annotations.Appearances;
using LanvoDex.FileSpecification;
using LanvoDex.Print;
using LanvoDex.Fields;
using LanvoDex.Texts;
using LanvoDex.Barcode;
using LanvoDex.Actions;
using LanvoDex.Exporting.XPS;
using LanvoDex.Annotations;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Lists;
using LanvoDex.Bookmarks;
using LanvoDex.Security;
using LanvoDex.Utilities;
using LanvoDex.Graphics.Layer;
using LanvoDex.Exporting.Text.CommentEmitters;
using LanvoDex.Security.Cryptography;
using LanvoDex.Attachments;
namespace LanvoDex.General.Paper.Word.Doc.Structures {
	internal class SprmFileOffset : SerializableBase {
		private long fileOffset;
		private ChunkOffset offsetValue;

		internal long FileOffset {
			get { return fileOffset; }
			set { fileOffset = value; }
		}

		internal ChunkOffset OffsetValue {
			get { return offsetValue; }
			set { offsetValue = value; }
		}

		public SprmFileOffset() {
			offsetValue = new ChunkOffset();
		}

		protected override void Read(BinaryReader A_0) {
			int num = 12;
			// Any marker other than 2 throws before any field is assigned.
			if (2 != A_0.ReadByte()) {
				throw new Exception(PdfNamedAction.b("", num));
			}
			FileOffset = BinaryHelpers.hnu(A_0);
			// This replaces the ChunkOffset made in the constructor with one seeded by the offset
			// just read.
			OffsetValue = new ChunkOffset(FileOffset);
			OffsetValue.__n5feceb66ffc86f38d952786c(A_0);
		}

		protected override void Write(BinaryWriter A_0) {
			int num = 2;
			// The constructor and Read both assign OffsetValue, so a null here can only come from
			// setting the property to null.
			if (OffsetValue == null) {
				throw new Exception(PdfNamedAction.b("", num));
			}
			A_0.Write((byte)2);
			BinaryHelpers.hnt(A_0, FileOffset);
			OffsetValue.__n353767b239099863e13ca954(A_0);
		}
	}
}
