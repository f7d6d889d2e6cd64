/*
 * Holds one fixed-layout binary record and moves it to and from a stream. Read fills the fields in
 * a set order and Write emits them in the same order, so a read-then-write round trip gives back
 * the record apart from what Read discards. The layout is a 32-bit identifier, a kind byte, a
 * packed flags byte, nine opaque bytes, a level byte, a 32-bit number, a skipped 32-bit slot and
 * four single bytes, 28 bytes in all.
 */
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
	internal class FormatBlock : SerializableBase {
		private int identifier;
		private byte kind;
		/// <summary>
		/// Holds bits 0–1 of the packed flags byte, so Read only ever gives it a value from 0 to 3.
		/// </summary>
		private byte mode;
		private bool bit2Flag;
		private bool bit3Flag;
		private bool bit4Flag;
		private bool bit5Flag;
		private bool bit6Flag;
		/// <summary>
		/// Opaque bytes kept only so Write can emit them again; the field is null until Read runs.
		/// </summary>
		private byte[] extraBytes;
		private byte level;
		private int numberValue;
		private byte spacing;
		private byte alignment;
		private byte trailingByte1;
		private byte trailingByte2;

		public int Identifier {
			get { return identifier; }
			set { identifier = value; }
		}

		public byte Kind {
			get { return kind; }
			set { kind = value; }
		}

		public byte Mode {
			get { return mode; }
			set { mode = value; }
		}

		public byte Level {
			get { return level; }
			set { level = value; }
		}

		public byte Spacing {
			get { return spacing; }
			set { spacing = value; }
		}

		public byte Alignment {
			get { return alignment; }
			set { alignment = value; }
		}

		public FormatBlock() {
		}

		protected override void Read(BinaryReader A_0) {
			identifier = A_0.ReadInt32();
			kind = A_0.ReadByte();
			int num2 = A_0.ReadByte();
			// Bits 0–1 become Mode and bits 2–6 the five flags, while bit 7 is dropped, so Write
			// always emits it as 0. Example: 0x5D gives mode 1 and sets the flags for 4, 8, 16 and
			// 64.
			mode = (byte)(num2 & 3);
			bit2Flag = ((num2 & 4) == 4);
			bit3Flag = ((num2 & 8) == 8);
			bit4Flag = ((num2 & 16) == 16);
			bit5Flag = ((num2 & 32) == 32);
			bit6Flag = ((num2 & 64) == 64);
			extraBytes = new byte[9];
			for (int num3 = 0; num3 < extraBytes.Length; num3++) {
				extraBytes[num3] = A_0.ReadByte();
			}
			level = A_0.ReadByte();
			numberValue = A_0.ReadInt32();
			// This 32-bit value is read and discarded, and Write puts 0 in its place.
			A_0.ReadInt32();
			spacing = A_0.ReadByte();
			alignment = A_0.ReadByte();
			trailingByte1 = A_0.ReadByte();
			trailingByte2 = A_0.ReadByte();
		}

		protected override void Write(BinaryWriter A_0) {
			A_0.Write(identifier);
			A_0.Write(kind);
			// Mode is ORed in without a mask, so a Mode above 3 would also set flag bits in the
			// packed byte.
			A_0.Write((byte)(mode | (bit2Flag ? 4 : 0) | (bit3Flag ? 8 : 0) | (bit4Flag ? 16 : 0) | (bit5Flag ? 32 : 0) | (bit6Flag ? 64 : 0)));
			foreach (byte value in extraBytes) {
				A_0.Write(value);
			}
			A_0.Write(level);
			A_0.Write(numberValue);
			A_0.Write(0);
			A_0.Write(spacing);
			A_0.Write(alignment);
			A_0.Write(trailingByte1);
			A_0.Write(trailingByte2);
		}
	}
}
