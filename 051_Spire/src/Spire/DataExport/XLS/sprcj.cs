/*
 * Keeps sprfe items ordered by their b() value through a lazy sort: the sprfe Add and Insert clear
 * the sorted flag, and Find, both Write overloads and Size sort first while it is clear. Find
 * binary-searches that order for a column, Write emits a header plus an 11-byte jc record per
 * item, and Size totals header and record bytes per run of items joined by a().
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Spire.DataExport.XLS;

namespace Spire.DataExport.XLS
{
	internal partial class sprcj : ItemList
	{
		private bool sorted;

		public sprcj(sprf9 owner) : base(owner)
		{
		}

		public int Add(sprfe item)
		{
			this.sorted = false;
			return base.Add(item);
		}

		public void Insert(int index, sprfe item)
		{
			this.sorted = false;
			base.Insert(index, item);
		}

		public bool Find(int column, ref int index)
		{
			if (!this.sorted)
			{
				this.Sort();
			}
			bool result = false;
			int low = 0;
			int high = this.Count - 1;
			int compare = 0;
			while (low <= high)
			{
				// On a match, high drops below low, so the loop ends with index at that match;
				// otherwise low ends as the insertion point. For columns 2, 5 and 9, seeking 6
				// gives index 2 and false.
				int middle = (low + high) >> 1;
				if (this[middle].b() < column)
				{
					compare = -1;
				}
				else if (this[middle].b() <= column)
				{
					compare = 0;
				}
				else
				{
					compare = 1;
				}
				if (compare >= 0)
				{
					high = middle - 1;
					if (compare == 0)
					{
						result = true;
						low = middle;
					}
				}
				else
				{
					low = middle + 1;
				}
			}
			index = low;
			return result;
		}

		public new void Sort()
		{
			// ArrayList.Sort is not stable, so items that share a column may change order.
			base.Sort(new ColumnComparer());
			this.sorted = true;
		}

		public unsafe void Write(spref stream, int index, ref int position)
		{
			if (!this.sorted)
			{
				this.Sort();
			}
			int current = 0;
			while (current < this.Count)
			{
				// position gets the stream offset just before the item at index is written, and
				// stays unchanged when index is not below Count.
				if (current == index)
				{
					position = (int)stream.Position;
				}
				int next = current + 1;
				sprgx header;
				header.so = 125;
				// jc is laid out with Pack=1, so this length is five ushorts plus one byte, which
				// is 11.
				header.b = (ushort)(sizeof(jc));
				byte[] array = sprgx.a(header);
				stream.b(array, array.Length);
				jc record;
				record.kq = this[current].b();
				// next - 1 equals current here, so both fields take the same item's b().
				record.b = this[next - 1].b();
				record.c = this[current].d();
				record.d = this[current].c();
				record.e = this[current].a();
				record.f = 0;
				array = jc.a(record);
				stream.b(array, array.Length);
				current = next;
			}
		}

		public unsafe void Write(spref stream)
		{
			if (!this.sorted)
			{
				this.Sort();
			}
			int current = 0;
			while (current < this.Count)
			{
				int next = current + 1;
				sprgx header;
				header.so = 125;
				header.b = (ushort)(sizeof(jc));
				byte[] array = sprgx.a(header);
				stream.b(array, array.Length);
				jc record;
				record.kq = this[current].b();
				record.b = this[next - 1].b();
				record.c = this[current].d();
				record.d = this[current].c();
				record.e = this[current].a();
				record.f = 0;
				array = jc.a(record);
				stream.b(array, array.Length);
				current = next;
			}
		}

		public new sprfe this[int index]
		{
			get
			{
				return base[index] as sprfe;
			}
			set
			{
				base[index] = value;
			}
		}

		public unsafe int Size
		{
			get
			{
				int size = 0;
				if (!this.sorted)
				{
					this.Sort();
				}
				int current = 0;
				while (current < this.Count)
				{
					int next = current + 1;
					// Consecutive items for which a() of the current item returns true with the
					// next item are counted as one record.
					while (next < this.Count && this[current].a(this[next]))
					{
						next++;
					}
					size += sizeof(sprgx) + sizeof(jc);
					current = next;
				}
				return size;
			}
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		private partial struct jc
		{
			public ushort kq;
			public ushort b;
			public ushort c;
			public ushort d;
			public ushort e;
			public byte f;
			[DllImport("kernel32", EntryPoint = "CopyMemory")]
			private static extern void CopyMemory(IntPtr A_1, IntPtr A_2, int A_3);
			public unsafe static int a()
			{
				return sizeof(jc);
			}
		}

		private class ColumnComparer : IComparer
		{
			int IComparer.Compare(object obj1, object obj2)
			{
				// Throws NullReferenceException if either argument is not an sprfe.
				if ((obj1 as sprfe).b() < (obj2 as sprfe).b())
				{
					return -1;
				}
				if ((obj1 as sprfe).b() <= (obj2 as sprfe).b())
				{
					return 0;
				}
				return 1;
			}
		}
	}
}
