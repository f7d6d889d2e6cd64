/*
 * Holds a cell format's borders in fixed slots: 0 DiagonalDown, 1 DiagonalUp, 2 EdgeBottom, 3
 * EdgeLeft, 4 EdgeRight, 5 EdgeTop, then 6 vertical and 7 horizontal. The format constructor fills
 * slots 0 to 5 in that order, and the createEmpty constructor reserves eight null slots; the
 * indexer and SetBorder both depend on this layout. The aggregate getters return the first
 * border's value when all borders agree, otherwise None or transparent, and the setters push the
 * value to every border.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;

namespace MellaRio.Core.Spreadsheet.Collections
{
	public class XlsBordersCollection : CollectionExtended<IBorder>, IBorders
	{
		/// <summary>
		/// Resolved once in FindParents; construction throws without an XlsWorkbook ancestor.
		/// </summary>
		private XlsWorkbook workbook;

		public ExcelColors KnownColor
		{
			get
			{
				// An empty collection, or null slots from createEmpty, make this first read throw.
				ExcelColors knownColor = InnerList[0].KnownColor;
				for (int num = 1; num < Count; num++)
				{
					if (knownColor != InnerList[num].KnownColor)
					{
						return ExcelColors.None;
					}
				}
				return knownColor;
			}
			set
			{
				// Each entry is cast to XlsBorder, so any other IBorder implementation here throws
				// InvalidCastException.
				for (int num = 0; num < Count; num++)
				{
					((XlsBorder)InnerList[num]).KnownColor = value;
				}
			}
		}

		public Color Color
		{
			get
			{
				Color color = InnerList[0].Color;
				// Colors are compared by ARGB, so the same color reached through different names
				// still counts as equal.
				int argb = color.ToArgb();
				for (int num = 1; num < Count; num++)
				{
					if (argb != InnerList[num].Color.ToArgb())
					{
						return PresetColors.Transparent;
					}
				}
				return color;
			}
			set
			{
				for (int num = 0; num < Count; num++)
				{
					((XlsBorder)InnerList[num]).Color = value;
				}
			}
		}

		public IBorder this[BordersLineType index]
		{
			get
			{
				// Vertical and horizontal (slots 6 and 7) are not mapped here and give null, like
				// any other value.
				switch (index)
				{
				case BordersLineType.EdgeLeft:
					return InnerList[3];
				case BordersLineType.EdgeBottom:
					return InnerList[2];
				case BordersLineType.DiagonalDown:
					return InnerList[0];
				case BordersLineType.EdgeTop:
					return InnerList[5];
				case BordersLineType.EdgeRight:
					return InnerList[4];
				case BordersLineType.DiagonalUp:
					return InnerList[1];
				default:
					return null;
				}
			}
		}

		public LineStyleType LineStyle
		{
			get
			{
				LineStyleType lineStyle = InnerList[0].LineStyle;
				for (int num = 1; num < Count; num++)
				{
					if (lineStyle != InnerList[num].LineStyle)
					{
						return LineStyleType.None;
					}
				}
				return lineStyle;
			}
			set
			{
				for (int num = 0; num < Count; num++)
				{
					InnerList[num].LineStyle = value;
				}
			}
		}

		public LineStyleType Value
		{
			get
			{
				return LineStyle;
			}
			set
			{
				LineStyle = value;
			}
		}

		internal XlsBordersCollection(IApplicationContext application, object parent, bool createEmpty)
			: base(application, parent)
		{
			FindParents();
			if (createEmpty)
			{
				// Eight null entries let SetBorder write any of slots 0 to 7 by index.
				InnerList.AddRange(new XlsBorder[8]);
			}
		}

		internal XlsBordersCollection(IApplicationContext application, object parent, IInternalAddtionalFormat format)
			: this(application, parent, false)
		{
			// The order of these Add calls must match the slot numbers used by the indexer and
			// SetBorder.
			InnerList.Add(new XlsBorder(application, this, format, BordersLineType.DiagonalDown));
			InnerList.Add(new XlsBorder(application, this, format, BordersLineType.DiagonalUp));
			InnerList.Add(new XlsBorder(application, this, format, BordersLineType.EdgeBottom));
			InnerList.Add(new XlsBorder(application, this, format, BordersLineType.EdgeLeft));
			InnerList.Add(new XlsBorder(application, this, format, BordersLineType.EdgeRight));
			InnerList.Add(new XlsBorder(application, this, format, BordersLineType.EdgeTop));
		}

		/// <summary>
		/// Compares only the first Count slots of the other collection, each using the border's own
		/// Equals.
		/// </summary>
		public override bool Equals(object obj)
		{
			XlsBordersCollection xlsBordersCollection = obj as XlsBordersCollection;
			if (xlsBordersCollection == null)
			{
				return false;
			}
			List<IBorder> list = InnerList;
			List<IBorder> list2 = xlsBordersCollection.InnerList;
			int count = Count;
			for (int num = 0; num < count; num++)
			{
				if (!list[num].Equals(list2[num]))
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			// XOR of the border hashes does not depend on order; for example, hashes 5 and 3 give
			// 6 either way.
			int num = 0;
			List<IBorder> list = InnerList;
			int count = Count;
			for (int num2 = 0; num2 < count; num2++)
			{
				num ^= list[num2].GetHashCode();
			}
			return num;
		}

		private void FindParents()
		{
			int index = 14;
			workbook = (FindParent(typeof(XlsWorkbook)) as XlsWorkbook);
			if (workbook == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("What\a", index));
			}
		}

		internal void SetBorder(BordersLineType borderType, IBorder border)
		{
			// The six main edges go to slots 0 to 5, vertical and horizontal go to 6 and 7, and
			// any other type is appended. Slots 6 and 7 exist only in the createEmpty layout, so
			// with six entries writing them throws ArgumentOutOfRangeException.
			switch (borderType)
			{
			case BordersLineType.DiagonalDown:
				InnerList[0] = border;
				return;
			case BordersLineType.DiagonalUp:
				InnerList[1] = border;
				return;
			case BordersLineType.EdgeBottom:
				InnerList[2] = border;
				return;
			case BordersLineType.EdgeLeft:
				InnerList[3] = border;
				return;
			case BordersLineType.EdgeRight:
				InnerList[4] = border;
				return;
			case BordersLineType.EdgeTop:
				InnerList[5] = border;
				return;
			}
			switch (borderType)
			{
			case BordersLineType.vertical:
				InnerList[6] = border;
				return;
			case BordersLineType.horizontal:
				InnerList[7] = border;
				return;
			}
			Add(border);
		}
	}
}
