using System;
using System.Collections;
using System.Data;

using System.Text;
using System.Windows.Forms;
using System.Xml;
// The load options of the Workbook3 model (content kind of the file: package, document, text, markup, portable);
// named RowRecord in the code, which is the name of the BIFF ROW record the workbook model reads and writes.
class FileLoadOptions
	{
		protected ContentKind Payload;
		private string label;
		private bool visible;
		private bool collapsed;
		private ViewOptions3 formatting;
		private bool locked;
		private BorderStyle2 style;
		private BorderStyle2 outline;
		private bool enabled;
		internal bool nameChanged;
		internal bool heightChanged;
		private string name;
		private ushort height;
		private DirtyTracker format;
		private bool wrapped;
		private bool merged;

		public ContentKind	Content()
		{
			return Payload;
		}

#if MELLARIO_UNSETTLED_FILEKIND // FromCode switches over a file-kind enum (package, document, text, markup, portable, image and web kinds) that no folder declares: RecordContext is the record writers' context class; nothing calls FromCode
		internal static FileLoadOptions FromCode(RecordContext A_0)
		{
			FileLoadOptions a = null;
            switch (A_0)
            {
                case RecordContext.Package1:
                case RecordContext.Package2:
                case RecordContext.Package3:
                case RecordContext.Package4:
                    {
                        a = new FileLoadOptions(ContentKind.Package);
                    }
                    break;
                case RecordContext.Document1:
                case RecordContext.Document2:
                case RecordContext.Document3:
                case RecordContext.Document4:
                    {
                        a = new FileLoadOptions(ContentKind.Document);
                    }
                    break;
                case RecordContext.Text:
                    {
                        a = new FileLoadOptions(ContentKind.Text);
                    }
                    break;
                case RecordContext.Markup:
                    {
                        a = new FileLoadOptions(ContentKind.Markup);
                    }
                    break;
                case RecordContext.Portable:
                    {
                        a = new FileLoadOptions(ContentKind.Portable);
                    }
                    break;
                case RecordContext.Legacy:
                case RecordContext.Image1:
                case RecordContext.Image2:
                case RecordContext.Image3:
                case RecordContext.Image4:
                case RecordContext.Image5:
                case RecordContext.Image6:
                case RecordContext.Web:
                    {
                        throw new RecordException(ErrorCode.NotSupported, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                    }
                default:
                    {
                        a = new FileLoadOptions();
                    }
                    break;
            }
			return a;
		}
#endif

		internal void SetContent(ContentKind A_0)
		{
			Payload = A_0;
		}

		public FileLoadOptions()
		{
			visible = true;
			enabled = true;
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
			height = 200;
			Payload = ContentKind.None;
		}

		public FileLoadOptions(ContentKind A_0)
		{
			visible = true;
			enabled = true;
			name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
			height = 200;
			Payload = A_0;
		}

		public string Label()
		{
			return label;
		}

		public void SetLabel(string A_0)
		{
			label = A_0;
		}

		public bool Visible()
		{
			return visible;
		}

		public void SetVisible(bool A_0)
		{
			visible = A_0;
		}

		public bool Collapsed()
		{
			return collapsed;
		}

		public void SetCollapsed(bool A_0)
		{
			collapsed = A_0;
		}

		public bool Locked()
		{
			return locked;
		}

		public void SetLocked(bool A_0)
		{
			locked = A_0;
		}

		internal ViewOptions3 Formatting()
		{
			if (formatting == null)
				formatting = new ViewOptions3();
			return formatting;
		}

		internal void SetFormatting(ViewOptions3 A_0)
		{
			formatting = A_0;
		}

		public BorderStyle2 Style()
		{
			return style;
		}

		public void SetStyle(BorderStyle2 A_0)
		{
			style = A_0;
		}

		public BorderStyle2 Outline()
		{
			return outline;
		}

		public void SetOutline(BorderStyle2 A_0)
		{
			outline = A_0;
		}

		public bool Enabled()
		{
			return enabled;
		}

		public void SetEnabled(bool A_0)
		{
			enabled = A_0;
		}

		public string Name()
		{
			return name;
		}

		public void SetName(string A_0)
		{
			name = A_0;
			nameChanged = true;
		}

		public double Height()
		{
			return height / 20f;
		}

		public void SetHeight(double A_0)
		{
			height = (ushort)(A_0 * 20d + 0.5);
			heightChanged = true;
		}

		public DirtyTracker Format()
		{
			return format;
		}

		public void SetFormat(DirtyTracker A_0)
		{
			format = A_0;
		}

		public bool Wrapped()
		{
			return wrapped;
		}

		public void SetWrapped(bool A_0)
		{
			wrapped = A_0;
		}

		internal bool Merged()
		{
			return merged;
		}

		internal void SetMerged(bool A_0)
		{
			merged = A_0;
		}
	}
class StringCellRecord2 : PacketBase
    {
		internal StringCellRecord2()
		{
			Tag(2175);
		}


#if SORTSTATE_B
		// Out: the SORTDATA record of the B sort state (GridSorter's condition FormulaReference, out); StringCellRecord2 is
		// named by no built file (its writer WorksheetRecordWriter.cs is out).
		/// <summary>
		/// Fills the array with associated data.
		/// </summary>
		internal void WriteRecord(FormulaReference A_0, CellRange7 A_1)
		{
			int a = 42;
			byte[] b = null;
			if (A_0.Kind() == CellValueKind.None)
			{
				string c = A_0.Label();
				if (c != null && c != "")
				{
					b = System.Text.Encoding.Unicode.GetBytes(c);
					a += b.Length + 1;
				}
			}
			Size((short)a);
			data = new byte[a];

			data[0] = 0x7f;
			data[1] = 0x08;

			if (A_0.Target() == CellTarget.Synchronized)
			{
				data[12] |= 0x01;
			}

			CellValueKind d = A_0.Kind();
			if (d == CellValueKind.None)
			{
				if (b != null)
				{
					System.Array.Copy(System.BitConverter.GetBytes((Int32)b.Length), 0, data, 38, 4);
					data[42] = 1;
					System.Array.Copy(b, 0, data, 43, b.Length);
				}
			}
			else if (d == CellValueKind.Reference)
			{
				data[12] |= 0x06;


				System.Array.Copy(System.BitConverter.GetBytes(ValueConverter2.ToCode(A_0.Range())), 0, data, 30, 4);
				System.Array.Copy(System.BitConverter.GetBytes(A_0.Position()), 0, data, 34, 4);
			}

			System.Array.Copy(System.BitConverter.GetBytes(A_1.StartRow), 0, data, 14, 4);
			System.Array.Copy(System.BitConverter.GetBytes(A_1.StartColumn), 0, data, 18, 4);
			System.Array.Copy(System.BitConverter.GetBytes(A_1.EndRow), 0, data, 22, 4);
			System.Array.Copy(System.BitConverter.GetBytes(A_1.EndColumn), 0, data, 26, 4);
		}
#endif
	}
class PrefixRecord : PacketBase
	{
		internal PrefixRecord(RecordContext A_0)
		{
			Tag(449);
			Size(8);
			data = new byte[8];
			data[0] = 0xc1;
			data[1] = 0x01;
			data[4] = 0x22;
			data[5] = 0xbe;
			data[6] = 0x01;
		}

	}
#if MELLARIO_SHEETMODEL_UNUSED // the chart-group flags record over ChartFormat (out with the chart SheetModel); no file constructs it
class SheetFlagsRecord : PacketBase
	{
		internal SheetFlagsRecord(ChartFormat A_0)
		{
			Tag((short)4158);
			Size(4);
			data = new byte[4];
			if (A_0.GetSnapToGrid())
				data[0] = 1;
			if (A_0.IsStable())
				data[0] |= 0x2;
			data[2] = 0x12;
		}
	}
#endif
class OptionRecord : PacketBase
	{
		internal OptionRecord()
		{
			Tag(4107);
			Size(2);
			data = new byte[2];
		}

		internal void WriteCount(IndecydaRel A_0)
		{
			System.Array.Copy(System.BitConverter.GetBytes((UInt16)A_0.mxk()), 0, data, 0, 2);
		}

		internal void WriteOption(TokenKind3 A_0)
		{
            switch (A_0)
            {
                case TokenKind3.Months:
                case TokenKind3.Years:
                case TokenKind3.Points:
                case TokenKind3.Characters:
                    data[0] = 0x19;
                    break;
            }
		}
	}
#if MELLARIO_UNSETTLED_NAMERECORD_WRITERS // the BIFF NAME record writer over a defined-name model with menu, description, help and status texts that no folder holds (the built NameRecord is the BIFF record itself); no file constructs it
 class HyperlinkRecord3 : PacketBase
    {
		internal HyperlinkRecord3(NameRecord A_0)
		{
			Tag((short)24);
			string a = A_0.xui();
			Size(14);
			if (A_0.xtx() != null)
				Size((short)(Size() + A_0.xtx().Length - 2));
			if (A_0.xut() == spr1026.All)
				Size((short)(Size() + 2));
			else
				Size((short)(Size() + (SpreadsheetUtilities.IsLatin1Compatible(A_0.xui()) ? 1 + A_0.xui().Length : 1 + (A_0.xui().Length * 2))));
			if (A_0.xty() != null)
				Size((short)(Size() + (SpreadsheetUtilities.IsLatin1Compatible(A_0.xty()) ? 1 + A_0.xty().Length : 1 + (A_0.xty().Length * 2))));
			if (A_0.xua() != null)
				Size((short)(Size() + (SpreadsheetUtilities.IsLatin1Compatible(A_0.xua()) ? 1 + A_0.xua().Length : 1 + (A_0.xua().Length * 2))));
			if (A_0.xuc() != null)
                Size((short)(Size() + (SpreadsheetUtilities.IsLatin1Compatible(A_0.xuc()) ? 1 + A_0.xuc().Length : 1 + (A_0.xuc().Length * 2))));
			if (A_0.xud() != null)
				Size((short)(Size() + (SpreadsheetUtilities.IsLatin1Compatible(A_0.xud()) ? 1 + A_0.xud().Length : 1 + (A_0.xud().Length * 2))));
			data = new byte[Size()];
			System.Array.Copy(System.BitConverter.GetBytes(A_0.xtv()), data, 2);
			data[2] = A_0.xug();
			if (A_0.xut() == spr1026.All)
				data[3] = 1;
			else
				data[3] = (byte)(A_0.xui().Length);
			if (A_0.xtx() != null)
				System.Array.Copy(A_0.xtx(), 0, data, 4, 2);
			System.Array.Copy(System.BitConverter.GetBytes(A_0.xuu()), 0, data, 8, 2);
			data[10] = (byte)((A_0.xty() != null) ? A_0.xty().Length : 0);
			data[11] = (byte)((A_0.xua() != null) ? A_0.xua().Length : 0);
			data[12] = (byte)((A_0.xuc() != null) ? A_0.xuc().Length : 0);
			data[13] = (byte)((A_0.xud() != null) ? A_0.xud().Length : 0);
			int b = 14;

			if (A_0.xut() == spr1026.All)
			{
				data[15] = A_0.xuw();
				b = 16;
			}
			else
			{
				a = A_0.xui();
				if (a != "")
				{
					byte[] c = SpreadsheetUtilities.EncodeAsSingleByteChars(a);
					data[b++] = (byte)((c.Length == a.Length) ? 0 : 1);
					System.Array.Copy(c, 0, data, b, c.Length);
					b += c.Length;
				}
				else
					data[b++] = 0;
			}
			if (A_0.xtx() != null)
			{
				System.Array.Copy(A_0.xtx(), 2, data, b, A_0.xtx().Length - 2);
				b += A_0.xtx().Length - 2;
			}
			if (A_0.xty() != null)
			{
				string d = A_0.xty();
				byte[] e = SpreadsheetUtilities.EncodeAsSingleByteChars(d);
				data[b++] = (byte)((e.Length == d.Length) ? 0 : 1);
				System.Array.Copy(e, 0, data, b, e.Length);
				b += e.Length;
			}
			if (A_0.xua() != null)
			{
				a = A_0.xua();
				byte[] e = SpreadsheetUtilities.EncodeAsSingleByteChars(a);
				data[b++] = (byte)((e.Length == a.Length) ? 0 : 1);
				System.Array.Copy(e, 0, data, b, e.Length);
				b += e.Length;
			}
			if (A_0.xuc() != null)
			{
				a = A_0.xuc();
				byte[] e = SpreadsheetUtilities.EncodeAsSingleByteChars(a);
				data[b++] = (byte)((e.Length == a.Length) ? 0 : 1);
				System.Array.Copy(e, 0, data, b, e.Length);
				b += e.Length;
			}
			if (A_0.xud() != null)
			{
				a = A_0.xud();
                byte[] e = SpreadsheetUtilities.EncodeAsSingleByteChars(a);
				data[b++] = (byte)((e.Length == a.Length) ? 0 : 1);
				System.Array.Copy(e, 0, data, b, e.Length);
				b += e.Length;
			}
		}
	}
#endif
 class UnicodeStringRecord4 : PacketBase
    {
		internal UnicodeStringRecord4()
		{
			Tag(442);
		}

		internal void WriteText(string A_0)
		{
			byte[] str = StringCodec.GetCompactBytes(A_0);
			Size((short)(str.Length + 3));
			data = new byte[Size()];
			System.Array.Copy(System.BitConverter.GetBytes(A_0.Length), data, 2);

			if (str.Length != A_0.Length)
				data[2] = 1;

			System.Array.Copy(str, 0, data, 3, Size() - 3);
		}
	}
#if MELLARIO_UNSETTLED_CHARTFLAG // the sheet BOF record over the sheet kind ChartFlag, held nowhere; made only by WorksheetRecordWriter.cs and SheetRecordWriter.27.cs (out)
class PatternRecord : PacketBase
    {
		internal PatternRecord(ChartFlag A_0, RecordContext A_1)
		{
			WriteHeader(A_1);
			WriteSheetKind(A_0);
			data[13] = 3;
		}

		private void WriteHeader(RecordContext A_0)
		{
			Tag((short)2057);
			Size(16);
			data = new byte[16];
			data[1] = 0x06;
			if (A_0 != RecordContext.Package4)
			{
				data[4] = 0x17;
				data[5] = 0x19;
			}
			else
			{
				data[4] = 0x7C;
				data[5] = 0x20;
			}
			data[6] = 0xCD;
			data[7] = 0x07;
			data[8] = 0xC9;
			data[9] = 0xC0;
			data[12] = 0x06;
			data[13] = 0x04;
		}

		internal PatternRecord(RecordContext A_0)
		{
			WriteHeader(A_0);
			data[2] = 0x05;
			data[3] = 0x00;
		}

		private void WriteSheetKind(ChartFlag A_0)
		{
			switch (A_0)
			{
				case ChartFlag.Left:
					data[2] = 0x10;
					data[3] = 0x00;
					break;
				case ChartFlag.Center:
					data[2] = 0x20;
					data[3] = 0x00;
					break;
				case ChartFlag.Right:
					data[2] = 0x40;
					data[3] = 0x00;
					break;
				default:
					data[2] = 0x10;
					data[3] = 0x00;
					break;
			}
		}

		internal void WriteValue(int A_0)
		{
			System.Array.Copy(System.BitConverter.GetBytes(A_0), 0, data, 12, 4);
		}
	}
#endif
class SharedStringTable2 : BiffRecord
	{
		internal SharedStringTable2(ExternalReference2 A_0)
		{
			recordId = 359;

			int len = A_0.SheetNames().Length;
			int size = 4;
			for (int i = 0; i < len; i++)
				size += A_0.SheetNames()[i].Length * 2 + 4;

			payload = new byte[size];
			System.Array.Copy(System.BitConverter.GetBytes(len), 0, payload, 0, 4);
			int k = 4;
			for (int i = 0; i < len; i++)
				BinarySerializer.WriteString(payload, ref k, A_0.SheetNames()[i]);
		}
	}
#if MELLARIO_UNSETTLED_NUMERICVALUE // the index/value record over NumericValue, held nowhere (made only by ChunkedPacket.cs, out); no file constructs it
class NumberRecord2 : BiffRecord
	{
		internal NumberRecord2()
		{
			recordId = 368;
		}

		internal void WriteDouble(NumericValue A_0)
		{
			payload = new byte[12];
			System.Array.Copy(System.BitConverter.GetBytes(A_0.pdz), 0, payload, 0, 4);
			System.Array.Copy(System.BitConverter.GetBytes((double)A_0.pea), 0, payload, 4, 8);
		}
	}
#endif
partial class ReferenceRecord : BiffRecord
	{

		internal ReferenceRecord()
		{
		}
		internal void WriteReference(bool A_0, Cell3 A_1, System.Collections.Hashtable A_2)
		{
			int index = 0;
			if (!A_0)
			{
				recordId = 12;
				payload = new byte[4];
			}
			else
			{
				recordId = 1;
				payload = new byte[8];
				System.Array.Copy(System.BitConverter.GetBytes(A_1.GetColumn()), 0, payload, 0, 4);
				index = 4;
			}
			int order = (int)A_2[A_1.ComputeIndex()];
			System.Array.Copy(System.BitConverter.GetBytes(order), 0, payload, index, 4);
		}
	}
class PaneRecord : BiffRecord
	{
		internal PaneRecord(CellRange7 A_0)
		{
			recordId = 161;
			payload = new byte[16];
			BinarySerializer.WriteBounds(A_0, payload, 0);
		}

	}
class ViewOptions2 : ConverterOptionsBase
	{
		private bool showGrid = true;

		private bool showHeaders = true;

		private bool printable;

		public ViewOptions2()
		{
			format = TokenKind4.Monday;
		}

		public ViewOptions2(TokenKind4 A_0)
		{
			format = A_0;
		}

		internal ViewOptions2(ConverterOptionsBase A_0)
		{
			format = TokenKind4.Monday;
			CopyFrom(A_0);
		}


		public bool ShowGrid()
		{
			return showGrid;
		}

		public void SetShowGrid(bool A_0)
		{
			showGrid = A_0;
		}

		public bool ShowHeaders()
		{
			return showHeaders;
		}

		public void SetShowHeaders(bool A_0)
		{
			showHeaders = A_0;
		}


		public bool Printable()
		{
			return printable;
		}

		public void SetPrintable(bool A_0)
		{
			printable = A_0;
		}
	}
