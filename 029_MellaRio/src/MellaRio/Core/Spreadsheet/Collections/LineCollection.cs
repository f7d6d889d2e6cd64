/*
 * Holds a worksheet's line shapes. Construction throws unless an XlsWorksheetBase ancestor is
 * found, AddLine rejects null before appending, and lines are looked up by position or by name.
 */
using System;
using MellaRio;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet.Collections
{
	public class LineCollection : CollectionExtended<ILineShape>, ILines
	{
		private XlsWorksheetBase worksheet;

		internal LineCollection(IApplicationContext application, object parent)
			: base(application, parent)
		{
			int index = 12;
			worksheet = (FindParent(typeof(XlsWorksheetBase), true) as XlsWorksheetBase);
			if (worksheet == null)
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("G]~z\fGup-Bv\u007fhb#j\0Xy5", index));
			}
		}

		public void AddLine(ILineShape line)
		{
			int index = 8;
			if (line == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("Ni!/\0dj~-\rjl~z\a{k", index));
			}
			base.Add(line);
		}

		public ILineShape this[int index]
		{
			get
			{
				return List[index];
			}
		}

		public ILineShape this[string name]
		{
			get
			{
				// This is a linear scan that returns the first line whose Name matches with
				// ordinal ==. Later duplicates are never returned by name, and no match gives
				// null.
				int count = Count;
				for (int num = 0; num < count; num++)
				{
					ILineShape result = this[num];
					if (result.Name == name)
					{
						return result;
					}
				}
				return null;
			}
		}
	}
}
