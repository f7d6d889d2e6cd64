// Excel export component (no folder holds it), written over the BIFF8 record layouts of
// XLSLibCore (FileVersion, FontRecord, SheetEntry, CellRange, NumberCell, SharedStringCell,
// BoolErrCell, WindowSettings): a workbook stream of one sheet, a caption row and one row per
// data row. The stream goes into an OLE compound file as its "Workbook" stream through the served
// OpenMcdf (the part's own container writers need the Windows structured-storage API).
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Spire.DataExport.Common;

namespace Spire.DataExport.XLS
{
	public class CellExport : ExportBase
	{
		private const int MaxRecordData = 8224;

		private const ushort CellXF = 15;

		private const ushort DateXF = 16;

		private string sheetName = "Sheet1";

		private Stream output;

		private MemoryStream cells;

		private ArrayList strings;

		private Hashtable stringIndex;

		private int totalStrings;

		private ushort row;

		public string SheetName
		{
			get { return sheetName; }
			set { sheetName = value; }
		}

		protected override void BeginExport(Stream stream)
		{
			if (DataTable.Rows.Count + 1 > 65536 || ColumnsExport.Length > 256)
			{
				throw new InvalidOperationException("The table does not fit in a BIFF8 sheet (65536 rows, 256 columns).");
			}
			output = stream;
			cells = new MemoryStream();
			strings = new ArrayList();
			stringIndex = new Hashtable();
			totalStrings = 0;
			row = 0;
			for (int i = 0; i < ColumnsExport.Length; i++)
			{
				WriteString((ushort)i, ColumnsExport[i].Name);
			}
			row++;
		}

		protected override void ExportRow(DataRow dataRow)
		{
			for (int i = 0; i < ColumnsExport.Length; i++)
			{
				object value = dataRow[i];
				if (value == null || value is DBNull)
				{
					continue;
				}
				switch (ColumnsExport[i].ColExportType)
				{
					case ColExportType.Integer:
					case ColExportType.Bigint:
					case ColExportType.Float:
					case ColExportType.Currency:
						WriteNumber((ushort)i, Convert.ToDouble(value), CellXF);
						break;
					case ColExportType.DateTime:
						WriteNumber((ushort)i, ((DateTime)value).ToOADate(), DateXF);
						break;
					case ColExportType.Boolean:
						BoolErrCell cell = new BoolErrCell();
						cell.Row = row;
						cell.Col = (ushort)i;
						cell.XFIndex = CellXF;
						cell.BoolErr = (byte)((bool)value ? 1 : 0);
						WriteRecord(cells, 0x0205, Bytes(cell));
						break;
					default:
						WriteString((ushort)i, GetText(dataRow, i));
						break;
				}
			}
			row++;
		}

		protected override void EndExport()
		{
			MemoryStream globals = new MemoryStream();
			WriteRecord(globals, 0x0809, Bytes(Version(0x0005)));
			WriteRecord(globals, 0x0042, BitConverter.GetBytes((ushort)1200));
			WriteRecord(globals, 0x003D, new byte[] { 0, 0, 0, 0, 0x00, 0x40, 0x00, 0x20, 0x38, 0, 0, 0, 0, 0, 1, 0, 0x58, 0x02 });
			for (int i = 0; i < 4; i++)
			{
				FontRecord font = new FontRecord();
				font.Height = 200;
				font.PaletteIndex = 0x7FFF;
				font.Boldness = 400;
				font.NameLen = 5;
				WriteRecord(globals, 0x0031, Join(Bytes(font), Encoding.ASCII.GetBytes("Arial")));
			}
			for (int i = 0; i < 17; i++)
			{
				byte[] xf = new byte[20];
				BitConverter.GetBytes((ushort)(i == DateXF ? 14 : 0)).CopyTo(xf, 2);
				BitConverter.GetBytes((ushort)(i < CellXF ? 0xFFF5 : 0x0001)).CopyTo(xf, 4);
				xf[6] = 0x20;
				xf[9] = (byte)(i == DateXF ? 0x04 : 0);
				BitConverter.GetBytes((ushort)0x20C0).CopyTo(xf, 18);
				WriteRecord(globals, 0x00E0, xf);
			}
			WriteRecord(globals, 0x0293, new byte[] { 0x00, 0x80, 0x00, 0xFF });
			SheetEntry sheet = new SheetEntry();
			sheet.NameLen = (byte)Math.Min(sheetName.Length, 31);
			sheet.NameOpt = 1;
			byte[] name = Encoding.Unicode.GetBytes(sheetName.Substring(0, sheet.NameLen));
			long sheetEntry = globals.Position + 4;
			WriteRecord(globals, 0x0085, Join(Bytes(sheet), name));
			WriteSharedStrings(globals);
			WriteRecord(globals, 0x000A, new byte[0]);
			byte[] position = BitConverter.GetBytes((int)globals.Length);
			globals.Position = sheetEntry;
			globals.Write(position, 0, 4);
			MemoryStream workbook = new MemoryStream();
			globals.WriteTo(workbook);

			MemoryStream sheetStream = new MemoryStream();
			WriteRecord(sheetStream, 0x0809, Bytes(Version(0x0010)));
			CellRange dimensions = new CellRange();
			dimensions.LastRow = row;
			dimensions.LastCol = (ushort)ColumnsExport.Length;
			WriteRecord(sheetStream, 0x0200, Bytes(dimensions));
			cells.WriteTo(sheetStream);
			WindowSettings window = new WindowSettings();
			window.Options = 0x06B6;
			window.GridLineColor = 0x40;
			WriteRecord(sheetStream, 0x023E, Bytes(window));
			WriteRecord(sheetStream, 0x000A, new byte[0]);
			sheetStream.WriteTo(workbook);
			MemoryStream container = new MemoryStream();
			using (OpenMcdf.RootStorage root = OpenMcdf.RootStorage.Create(container, OpenMcdf.Version.V3, OpenMcdf.StorageModeFlags.LeaveOpen))
			using (Stream entry = root.CreateStream("Workbook"))
			{
				workbook.WriteTo(entry);
			}
			container.WriteTo(output);
			output.Flush();
			output = null;
			cells = null;
		}

		private static FileVersion Version(ushort dataType)
		{
			FileVersion version = new FileVersion();
			version.Version = 0x0600;
			version.DataType = dataType;
			version.BuildID = 0x0DBB;
			version.BuildYear = 0x07CC;
			version.LowVersion = 0x06;
			return version;
		}

		private void WriteNumber(ushort column, double value, ushort xf)
		{
			NumberCell cell = new NumberCell();
			cell.Row = row;
			cell.Col = column;
			cell.XFIndex = xf;
			cell.Value = value;
			WriteRecord(cells, 0x0203, Bytes(cell));
		}

		private void WriteString(ushort column, string text)
		{
			object index = stringIndex[text];
			if (index == null)
			{
				index = strings.Add(text);
				stringIndex[text] = index;
			}
			totalStrings++;
			SharedStringCell cell = new SharedStringCell();
			cell.Row = row;
			cell.Col = column;
			cell.XFIndex = CellXF;
			cell.SSTIndex = (int)index;
			WriteRecord(cells, 0x00FD, Bytes(cell));
		}

		// SST: the counts, then each string as UTF-16. A string that crosses the record limit goes
		// on in a CONTINUE record that starts with its option byte again.
		private void WriteSharedStrings(Stream stream)
		{
			MemoryStream record = new MemoryStream();
			record.Write(BitConverter.GetBytes(totalStrings), 0, 4);
			record.Write(BitConverter.GetBytes(strings.Count), 0, 4);
			ushort code = 0x00FC;
			foreach (string text in strings)
			{
				if (record.Length + 3 + 2 > MaxRecordData)
				{
					WriteRecord(stream, code, record.ToArray());
					record = new MemoryStream();
					code = 0x003C;
				}
				record.Write(BitConverter.GetBytes((ushort)text.Length), 0, 2);
				record.WriteByte(1);
				byte[] chars = Encoding.Unicode.GetBytes(text);
				int offset = 0;
				while (offset < chars.Length)
				{
					int count = Math.Min(chars.Length - offset, (int)(MaxRecordData - record.Length) & ~1);
					if (count == 0)
					{
						WriteRecord(stream, code, record.ToArray());
						record = new MemoryStream();
						code = 0x003C;
						record.WriteByte(1);
						continue;
					}
					record.Write(chars, offset, count);
					offset += count;
				}
			}
			WriteRecord(stream, code, record.ToArray());
		}

		private static void WriteRecord(Stream stream, ushort code, byte[] data)
		{
			stream.Write(BitConverter.GetBytes(code), 0, 2);
			stream.Write(BitConverter.GetBytes((ushort)data.Length), 0, 2);
			stream.Write(data, 0, data.Length);
		}

		private static byte[] Join(byte[] first, byte[] second)
		{
			byte[] result = new byte[first.Length + second.Length];
			first.CopyTo(result, 0);
			second.CopyTo(result, first.Length);
			return result;
		}

		private static byte[] Bytes(object record)
		{
			byte[] result = new byte[Marshal.SizeOf(record)];
			GCHandle handle = GCHandle.Alloc(result, GCHandleType.Pinned);
			try
			{
				Marshal.StructureToPtr(record, handle.AddrOfPinnedObject(), false);
			}
			finally
			{
				handle.Free();
			}
			return result;
		}
	}
}
