/*
 * An ArrayList-backed list of DocumentOptions2 with index access and enumeration. Add and SetItem
 * pass each value to StringHelper.nnn before storing it. GroupByIndex rebuilds the list so that
 * each entry sits at the index of the category parsed from its title.
 */
using System.Collections;
using System.Reflection;

using WelriTec;

	[DefaultMember("Item")]
	internal class ElementCollection : IEnumerable
	{
		internal const int SlotCount = 30;

		private readonly ArrayList items = new ArrayList();

		public ElementCollection()
		{

		}

		public int Count()
		{
			return this.items.Count;
		}

		internal DocumentOptions2 GetItem(int A_0)
		{
			return (DocumentOptions2)this.items[A_0];
		}

		internal void SetItem(int A_0, DocumentOptions2 A_1)
		{
			int value = 11;
			StringHelper.nnn(A_1, BookmarkStart.b("", value));
			this.items[A_0] = A_1;
		}

		public IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		public int Add(DocumentOptions2 A_0)
		{
			int value = 12;
			StringHelper.nnn(A_0, BookmarkStart.b("", value));
			return this.items.Add(A_0);
		}

		public void Clear()
		{
			this.items.Clear();
		}

		public void RemoveAt(int A_0)
		{
			this.items.RemoveAt(A_0);
		}

		internal void GroupByIndex()
		{
			// An empty list stays empty rather than gaining placeholder entries.
			if (Count() == 0)
			{
				return;
			}
			// This is the same size as SlotCount. Each parsed category value is used as an index,
			// so it must be below 30.
			DocumentOptions2[] array = new DocumentOptions2[30];
			foreach (DocumentOptions2 options in this)
			{
				if (options.GetFormatVersion() == FormatVersion.Hidden)
				{
					continue;
				}
				Category2 category = EnumConverter.ParseCategory(options.GetTitle());
				if (category == Category2.None)
				{
					continue;
				}
				// Hidden entries and entries of category None are dropped. A later entry with the
				// same category overwrites an earlier one. For example, entries parsing to
				// categories 2 and 5 produce 30 items, with new empty options at every other
				// index.
				array[(int)category] = options;
			}
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] == null)
				{
					array[i] = new DocumentOptions2();
				}
			}
			Clear();
			foreach (DocumentOptions2 item in array)
			{
				Add(item);
			}
		}
	}
