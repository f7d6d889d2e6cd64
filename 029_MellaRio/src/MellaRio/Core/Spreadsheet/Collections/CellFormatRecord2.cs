using System;
using System.Collections;

namespace MellaRio.Core.Spreadsheet.Collections
{
	#pragma warning disable
	internal class CellFormatRecord2
	{
		internal CellRange7 Owner;
		internal int FirstRow;
		internal int FirstColumn;
		internal int LastRow;
		internal int LastColumn;
		private byte flags;

		internal byte Flags
		{
			get
			{
				return flags;
			}
			set
			{
				flags = value;
			}
		}

		internal bool IsHidden
		{
			get
			{
				return (flags & 1) != 0;
			}
			set
			{
				if (value)
				{
					flags |= 1;
				}
				else
				{
					flags &= 254;
				}
			}
		}

		internal bool IsWrapped
		{
			get
			{
				return (flags & 16) != 0;
			}
			set
			{
				if (value)
				{
					flags |= 16;
				}
				else
				{
					flags &= 239;
				}
			}
		}

		internal bool IsShaded
		{
			get
			{
				return (flags & 32) != 0;
			}
			set
			{
				if (value)
				{
					flags |= 32;
				}
				else
				{
					flags &= 223;
				}
			}
		}

		internal bool IsBold
		{
			get
			{
				return (flags & 8) != 0;
			}
			set
			{
				if (value)
				{
					flags |= 8;
				}
				else
				{
					flags &= 247;
				}
			}
		}

		internal bool IsEmphasized
		{
			get
			{
				if (!IsBold)
				{
					return (flags & 4) != 0;
				}
				return true;
			}
		}

		internal bool IsItalic
		{
			set
			{
				if (value)
				{
					flags |= 4;
				}
				else
				{
					flags &= 251;
				}
			}
		}

		internal bool IsPlain()
		{
			if (!IsBold)
			{
				return (flags & 4) == 0;
			}
			return true;
		}

		internal string Address
		{
			get
			{
				if (!IsEmphasized)
				{
					return null;
				}
				if (FirstRow == 65535 || FirstColumn == 65535)
				{
					return RecordTableEnumerator.b("", 1);
				}
				return DateConverter.asia(FirstRow, FirstColumn);
			}
			set
			{
				DateConverter.asia(value, out FirstRow, out FirstColumn);
			}
		}

		internal string EndAddress
		{
			get
			{
				if (!IsPlain())
				{
					return null;
				}
				if (LastColumn == 65535 || LastRow == 65535)
				{
					return RecordTableEnumerator.b("", 0);
				}
				return DateConverter.asia(LastRow, LastColumn);
			}
			set
			{
				DateConverter.asia(value, out LastRow, out LastColumn);
			}
		}

		internal byte[] ToBytes()
		{
			byte[] result = new byte[10];
			result[0] = Flags;
			if (IsBold)
			{
				Array.Copy(BitConverter.GetBytes((ushort)FirstRow), 0, result, 2, 2);
				Array.Copy(BitConverter.GetBytes((ushort)FirstColumn), 0, result, 4, 2);
				Array.Copy(BitConverter.GetBytes((ushort)LastRow), 0, result, 6, 2);
				Array.Copy(BitConverter.GetBytes((ushort)LastColumn), 0, result, 8, 2);
			}
			else if (IsEmphasized)
			{
				Array.Copy(BitConverter.GetBytes((ushort)FirstRow), 0, result, 2, 2);
				Array.Copy(BitConverter.GetBytes((ushort)FirstColumn), 0, result, 4, 2);
			}
			else
			{
				Array.Copy(BitConverter.GetBytes((ushort)LastRow), 0, result, 2, 2);
				Array.Copy(BitConverter.GetBytes((ushort)LastColumn), 0, result, 4, 2);
			}
			return result;
		}

		internal void FromBytes(byte[] data)
		{
			Flags = data[0];
			if (IsBold)
			{
				FirstRow = BitConverter.ToUInt16(data, 2);
				FirstColumn = BitConverter.ToUInt16(data, 4);
				LastRow = BitConverter.ToUInt16(data, 6);
				LastColumn = BitConverter.ToUInt16(data, 8);
			}
			else if (IsPlain())
			{
				LastRow = BitConverter.ToUInt16(data, 2);
				LastColumn = BitConverter.ToUInt16(data, 4);
			}
			else
			{
				FirstRow = BitConverter.ToUInt16(data, 2);
				FirstColumn = BitConverter.ToUInt16(data, 4);
			}
		}
	}

	#pragma warning restore

	#pragma warning disable
	internal class RecordCollection3 : CollectionBase
	{
		public void AddRange(RecordCollection3 other)
		{
			InnerList.AddRange(other.InnerList);
		}

		public int Add(DrawingNode node)
		{
			InnerList.Add(node);
			return Count - 1;
		}

		public int AddKeyed(FieldId field, object value)
		{
			DrawingNode node = new DrawingNode();
			node.mqz = field;
			node.mra = value;
			InnerList.Add(node);
			return Count - 1;
		}

		public DrawingNode this[int index]
		{
			get
			{
				return (DrawingNode)InnerList[index];
			}
		}

		public DrawingNode this[FieldId field]
		{
			get
			{
				for (int i = 0; i < Count; i++)
				{
					if (this[i].mqz == field)
					{
						return this[i];
					}
				}
				return null;
			}
		}

		internal bool MatchesValue(Workbook2 workbook, ColorValue2 color)
		{
			FormulaErrorKind mode = color.Kind();
			if (mode == ColorMode.Rgb)
			{
				return !workbook.rdp().ContainsColor(color.ResolveColor(workbook.rdq()));
			}
			return false;
		}

		// the rule format's extended properties (the twin EntryCollection5.Capture: SheetShape's names -> CellFormat7's)
		internal void PopulateFrom(CellFormat7 shape)
		{
			Workbook2 drawing = shape.Workbook().GetBook();
			if (shape.IsChanged(RecordKind4.Indent) && shape.Indent() > 15)
			{
				AddKeyed(FieldId.Transparency, shape.Indent());
			}
			if (shape.IsChanged(RecordKind4.FontColor) && MatchesValue(drawing, shape.Rules().formatData))
			{
				AddKeyed(FieldId.FontColor, shape.Rules().formatData);
			}
			if (shape.IsSuperscript())
			{
				GradientFill fill = new GradientFill(null, null);
				fill.SetGradient(BindingMode.TwoColor, shape.FillProps, 0.0, shape.ForeProps, (Orientation3)shape.FillStyle(), shape.FillIndex());
				AddKeyed(FieldId.Gradient, fill);
			}
			else if (shape.IsChanged(RecordKind4.Pattern))
			{
				if (shape.IsChanged(RecordKind4.FillColor) && MatchesValue(drawing, shape.FillProps))
				{
					AddKeyed(FieldId.BackgroundColor, shape.FillProps);
				}
				if (shape.IsChanged(RecordKind4.FillBackColor) && MatchesValue(drawing, shape.ForeProps))
				{
					AddKeyed(FieldId.ForegroundColor, shape.ForeProps);
				}
			}
			if (!shape.IsChanged(RecordKind4.Borders))
			{
				return;
			}
			if (shape.IsChanged(RecordKind4.LeftBorder) && MatchesValue(drawing, shape.Annotation2()[BorderEdge.Left].line))
			{
				AddKeyed(FieldId.LeftBorderColor, shape.Annotation2()[BorderEdge.Left].line);
			}
			if (shape.IsChanged(RecordKind4.RightBorder) && MatchesValue(drawing, shape.Annotation2()[BorderEdge.Right].line))
			{
				AddKeyed(FieldId.RightBorderColor, shape.Annotation2()[BorderEdge.Right].line);
			}
			if (shape.IsChanged(RecordKind4.TopBorder) && MatchesValue(drawing, shape.Annotation2()[BorderEdge.Top].line))
			{
				AddKeyed(FieldId.TopBorderColor, shape.Annotation2()[BorderEdge.Top].line);
			}
			if (shape.IsChanged(RecordKind4.BottomBorder) && MatchesValue(drawing, shape.Annotation2()[BorderEdge.Bottom].line))
			{
				AddKeyed(FieldId.BottomBorderColor, shape.Annotation2()[BorderEdge.Bottom].line);
			}
			if (shape.IsChanged(RecordKind4.DiagonalBorder) && MatchesValue(drawing, shape.Annotation2().Fill))
			{
				AddKeyed(FieldId.DiagonalBorderColor, shape.Annotation2().Fill);
			}
		}

#if MELLARIO_SHEETSHAPE_UNUSED // to the cell format SheetShape (out, reached by nothing built); its one caller SheetRecordParser.2 is out
		internal bool ApplyTo(SheetShape shape)
		{
			bool result = false;
			for (int i = 0; i < Count; i++)
			{
				DrawingNode node = this[i];
				switch (node.mqz)
				{
				case FieldId.BackgroundColor:
					shape.BackgroundFill = (ColorSpec)node.mra;
					break;
				case FieldId.ForegroundColor:
					shape.ForegroundFill = (ColorSpec)node.mra;
					break;
				case FieldId.Gradient:
					{
						GradientFill fill = (GradientFill)node.mra;
						fill.DrawGradient(shape, shape.Drawing().rdq());
						break;
					}
				case FieldId.TopBorderColor:
					shape.TextBody()[BorderEdge.Top].aybo = (ColorSpec)node.mra;
					break;
				case FieldId.BottomBorderColor:
					shape.TextBody()[BorderEdge.Bottom].aybo = (ColorSpec)node.mra;
					break;
				case FieldId.LeftBorderColor:
					shape.TextBody()[BorderEdge.Left].aybo = (ColorSpec)node.mra;
					break;
				case FieldId.RightBorderColor:
					shape.TextBody()[BorderEdge.Right].aybo = (ColorSpec)node.mra;
					break;
				case FieldId.DiagonalBorderColor:
					shape.TextBody()[BorderEdge.DiagonalDown].aybo = (ColorSpec)node.mra;
					shape.TextBody()[BorderEdge.DiagonalUp].aybo = (ColorSpec)node.mra;
					break;
				case FieldId.FontColor:
					result = true;
					shape.ChildShapes().formatData = (ColorValue2)node.mra;
					break;
				case FieldId.Script:
					result = true;
					switch ((int)node.mra)
					{
					case 1:
						shape.ChildShapes().IsSuperscript(true);
						break;
					case 2:
						shape.ChildShapes().IsSubscript(true);
						break;
					}
					break;
				case FieldId.Transparency:
					shape.Transparency((short)node.mra);
					break;
				}
			}
			return result;
		}
#endif
	}

	#pragma warning restore
}
