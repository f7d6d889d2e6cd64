// Column types of the export components (no folder holds them), written from the writers'
// calls: ColumnExport (Index, ColExportType) and ColExport (ColumnIndex).
using System;
using System.Data;

namespace Spire.DataExport.Common
{
	internal class ColumnExport
	{
		private int index;

		private string name;

		private ColExportType colExportType;

		public ColumnExport(int index, DataColumn column)
		{
			this.index = index;
			name = column.ColumnName;
			colExportType = TypeOf(column.DataType);
		}

		public int Index
		{
			get { return index; }
		}

		public string Name
		{
			get { return name; }
		}

		public ColExportType ColExportType
		{
			get { return colExportType; }
		}

		private static ColExportType TypeOf(Type type)
		{
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
					return ColExportType.Integer;
				case TypeCode.Int64:
				case TypeCode.UInt64:
					return ColExportType.Bigint;
				case TypeCode.Single:
				case TypeCode.Double:
					return ColExportType.Float;
				case TypeCode.Decimal:
					return ColExportType.Currency;
				case TypeCode.DateTime:
					return ColExportType.DateTime;
				case TypeCode.String:
				case TypeCode.Char:
					return ColExportType.String;
				case TypeCode.Boolean:
					return ColExportType.Boolean;
			}
			if (type == typeof(Guid))
			{
				return ColExportType.Guid;
			}
			if (type == typeof(byte[]))
			{
				return ColExportType.Binary;
			}
			if (type == typeof(TimeSpan))
			{
				return ColExportType.Time;
			}
			return ColExportType.Unknown;
		}
	}

	public class ColExport
	{
		private int columnIndex;

		internal ColExport(int columnIndex)
		{
			this.columnIndex = columnIndex;
		}

		public int ColumnIndex
		{
			get { return columnIndex; }
		}
	}

	internal static class ReaderState
	{
		public static IDataReader CurrentReader;

		public static DataRow CurrentRow;
	}
}
