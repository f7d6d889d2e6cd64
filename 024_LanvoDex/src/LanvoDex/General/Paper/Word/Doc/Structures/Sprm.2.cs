/*
 * Represents one property modifier, made of an opcode descriptor and its raw operand bytes, read
 * from and written to a binary stream. Read takes the descriptor first and then picks the operand
 * length from its operand type. For variable-length types it copies the length prefix into Operand
 * and records the prefix width in SizeCode. Write emits the opcode, adds a length only when
 * Operand carries no prefix, and then writes the operand bytes, so after a Read the prefix is
 * written once. Equals compares the opcode and the operand contents.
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
	internal class Sprm : SerializableBase {
		/// <summary>
		/// Number of length-prefix bytes at the start of Operand: 0 for fixed-size operands, 1 for
		/// most variable ones and 2 for sprmTDefTable.
		/// </summary>
		private short sizeCode;
		private byte[] operand;
		private int operandLength;
		private SprmOpcode descriptor;

		public short SizeCode {
			get { return sizeCode; }
			set { sizeCode = value; }
		}

		public byte[] Operand {
			get { return operand; }
			set { operand = value; }
		}

		public SprmOpcode Descriptor {
			get { return descriptor; }
			// Setting a descriptor recomputes SizeCode from its type, and the sprmPChgTabs branch
			// keeps the value of 1 set just above.
			set {
				descriptor = value;
				SizeCode = 0;
				if (SprmOpcode.SpraType.Variable != descriptor.xdn()) {
					return;
				}
				SizeCode = 1;
				SprmEnum code = (SprmEnum)descriptor.xdk();
				if (code == SprmEnum.sprmPChgTabs) {
					SizeCode = 1;
				} else if (code == SprmEnum.sprmTDefTable) {
					SizeCode = 2;
				}
			}
		}

		internal Sprm() {
			descriptor = new SprmOpcode();
			Descriptor = new SprmOpcode();
			operand = null;
			sizeCode = 0;
		}

		internal byte[] OperandBytes {
			get { return Operand; }
			set { Operand = value; }
		}

		/// <summary>
		/// Operand length plus two; Operand must be non-null, since reading Length on null throws.
		/// </summary>
		internal short TotalSize {
			get { return (short)(Operand.Length + 2); }
		}

		protected override void Read(BinaryReader A_0) {
			// SizeCode is not reset for fixed-size types, so they read operandLength plus the
			// current SizeCode bytes, which is 0 after construction.
			Descriptor.__n5feceb66ffc86f38d952786c(A_0);
			switch (Descriptor.xdn()) {
			case SprmOpcode.SpraType.ToggleOperand:
			case SprmOpcode.SpraType.Byte1:
				operandLength = 1;
				break;
			case SprmOpcode.SpraType.Byte2:
			case SprmOpcode.SpraType.Byte24:
			case SprmOpcode.SpraType.Byte25:
				operandLength = 2;
				break;
			case SprmOpcode.SpraType.Byte4:
				operandLength = 4;
				break;
			case SprmOpcode.SpraType.Byte3:
				operandLength = 3;
				break;
			case SprmOpcode.SpraType.Variable:
				switch ((SprmEnum)Descriptor.xdk()) {
				case SprmEnum.sprmTDefTable:
					// The stream is moved back two bytes, so ReadBytes below copies the size
					// prefix into Operand too. For example, if hnv yields 10, operandLength
					// becomes 9 and 11 bytes are read.
					operandLength = BinaryHelpers.hnv(A_0) - 1;
					A_0.BaseStream.Position -= 2L;
					SizeCode = 2;
					break;
				case SprmEnum.sprmTBrcTopCv:
				case SprmEnum.sprmTBrcLeftCv:
				case SprmEnum.sprmTBrcBottomCv:
				case SprmEnum.sprmTBrcRightCv:
				case SprmEnum.sprmTCellPaddingDefault:
				case SprmEnum.sprmTDefTableShdRaw:
				case SprmEnum.sprmTTableBorders:
				case SprmEnum.sprmTTableBorders80:
				case SprmEnum.sprmPChgTabs:
				case SprmEnum.sprmPTIstdInfo:
					operandLength = BinaryHelpers.hnt(A_0);
					// A one-byte rewind keeps the prefix that hnt read, matching a SizeCode of 1.
					A_0.BaseStream.Position -= 1L;
					SizeCode = 1;
					break;
				default:
					// Example: a length byte of 5 is read again together with the five operand
					// bytes, so Operand gets 6 bytes.
					operandLength = A_0.ReadByte();
					A_0.BaseStream.Position -= 1L;
					SizeCode = 1;
					break;
				}
				break;
			}
			Operand = A_0.ReadBytes(operandLength + SizeCode);
		}

		protected override void Write(BinaryWriter A_0) {
			SprmEnum sprmEnum = (SprmEnum)Descriptor.xdk();
			// The opcode from xdk() is written for every type before any operand bytes.
			BinaryHelpers.hnt(A_0, (int)sprmEnum);
			if (Descriptor.xdn() == SprmOpcode.SpraType.Variable) {
				switch (sprmEnum) {
				case SprmEnum.sprmTDefTable:
				case SprmEnum.sprmPChgTabs:
				case SprmEnum.sprmTTableBorders80:
				case SprmEnum.sprmTTableBorders:
				case SprmEnum.sprmTBrcLeftCv:
				case SprmEnum.sprmTBrcTopCv:
				case SprmEnum.sprmTBrcRightCv:
				case SprmEnum.sprmTBrcBottomCv:
				case SprmEnum.sprmTCellPaddingDefault:
				case SprmEnum.sprmTDefTableShdRaw:
				case SprmEnum.sprmPTIstdInfo:
					break;
				default:
					// A length is written only when SizeCode is 0, meaning no prefix sits in
					// Operand; TotalSize - 2 equals Operand.Length.
					if (SizeCode == 0) {
						BinaryHelpers.hnt(A_0, TotalSize - 2);
					}
					break;
				}
			}
			// With a null Operand only the opcode is written.
			if (Operand != null) {
				A_0.Write(Operand);
			}
		}

		/// <summary>
		/// Two modifiers are equal when xdk() matches and their operand bytes match one by one. Two
		/// null operands count as equal, but a single null does not.
		/// </summary>
		public override bool Equals(object A_0) {
			Sprm other = A_0 as Sprm;
			if (other == null) {
				return false;
			}
			if (Descriptor.xdk() != other.Descriptor.xdk()) {
				return false;
			}
			if (Operand == null || other.Operand == null) {
				return Operand == null && other.Operand == null;
			}
			if (Operand.Length != other.Operand.Length) {
				return false;
			}
			for (int i = 0; i < Operand.Length; i++) {
				if (Operand[i] != other.Operand[i]) {
					return false;
				}
			}
			return true;
		}
	}
}
