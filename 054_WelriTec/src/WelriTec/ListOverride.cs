// The list overrides of the model (.doc LFO, docx w:num overrides, RTF \listoverride): a named override of a list style whose levels may restart or be reformatted; Document.ListOverrides holds them.
// The .doc list reader (ListStyleWriter) and the docx/RTF readers name the override so.
global using OverrideEntry = WelriTec.ListOverride;
global using ListOverrideStyle = WelriTec.ListOverride;
using System.Collections;
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Formatting;


namespace WelriTec
{
	/// <summary>
	/// A list override: its name (what ListFormat.LFOStyleName refers to), its id, the index of the list it
	/// overrides, and the levels it overrides.
	/// </summary>
	public class ListOverride
	{
		private readonly Document m_document;

		private readonly OverrideLevelCollection m_levels = new OverrideLevelCollection();

		private string m_name;

		private int m_id;

		private int m_listStyleIndex;

		internal ListOverride(Document document)
		{
			m_document = document;
		}

		internal ListOverride(Document document, int id)
			: this(document)
		{
			m_id = id;
		}

		internal Document Document
		{
			get { return m_document; }
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		internal int Id
		{
			get { return m_id; }
			set { m_id = value; }
		}

		/// <summary>
		/// The index of the list style the override applies to.
		/// </summary>
		internal int ListStyleIndex
		{
			get { return m_listStyleIndex; }
			set { m_listStyleIndex = value; }
		}

		/// <summary>
		/// The two 4-byte fields of the .doc LFO after its lsid, kept for writing back.
		/// </summary>
		internal int Identifier { get; set; }

		internal int Flags { get; set; }

		internal void SetListStyleIndex(int index)
		{
			m_listStyleIndex = index;
		}

		internal void SetListIndex(int index)
		{
			m_listStyleIndex = index;
		}

		internal OverrideLevelCollection GetLevels()
		{
			return m_levels;
		}

		internal OverrideLevelCollection GetOverrideLevels()
		{
			return m_levels;
		}

		internal OverrideLevelCollection OverrideLevels()
		{
			return m_levels;
		}
	}
}

namespace WelriTec.Formatting
{
	/// <summary>
	/// One overridden level of a list override: a new start value and/or a whole new level format.
	/// </summary>
	public class OverrideLevelFormat
	{
		private readonly Document m_document;

		private ListLevel m_overrideListLevel;

		internal OverrideLevelFormat(Document document)
		{
			m_document = document;
			m_overrideListLevel = new ListLevel((ListStyle)null);
		}

		internal Document Document
		{
			get { return m_document; }
		}

		/// <summary>
		/// Whether the level's formatting is replaced by <see cref="OverrideListLevel" />.
		/// </summary>
		public bool OverrideFormatting { get; set; }

		/// <summary>
		/// Whether the numbering restarts at <see cref="StartAt" />.
		/// </summary>
		public bool OverrideStartAtValue { get; set; }

		public int StartAt { get; set; }

		/// <summary>
		/// The three bytes of the .doc LFOLVL after its level and flags byte, kept for writing back.
		/// </summary>
		internal byte Reserved1 { get; set; }

		internal byte Reserved2 { get; set; }

		internal byte Reserved3 { get; set; }

		public ListLevel OverrideListLevel
		{
			get { return m_overrideListLevel; }
			set { m_overrideListLevel = value; }
		}
	}

	/// <summary>
	/// The overridden levels of a list override, by level number, in the order they were set.
	/// </summary>
	public class OverrideLevelCollection : IEnumerable
	{
		private readonly List<OverrideLevelFormat> m_items = new List<OverrideLevelFormat>();

		// Level number to position in m_items.
		private readonly Dictionary<int, int> m_indices = new Dictionary<int, int>();

		public int Count
		{
			get { return m_items.Count; }
		}

		internal List<OverrideLevelFormat> Items()
		{
			return m_items;
		}

		internal Dictionary<int, int> GetIndices()
		{
			return m_indices;
		}

		internal bool ContainsLevel(int levelNumber)
		{
			return m_indices.ContainsKey(levelNumber);
		}

		internal bool Contains(int levelNumber)
		{
			return ContainsLevel(levelNumber);
		}

		internal OverrideLevelFormat GetLevel(int levelNumber)
		{
			return m_items[m_indices[levelNumber]];
		}

		internal OverrideLevelFormat Get(int levelNumber)
		{
			return GetLevel(levelNumber);
		}

		internal void Add(int levelNumber, OverrideLevelFormat levelFormat)
		{
			m_indices[levelNumber] = m_items.Count;
			m_items.Add(levelFormat);
		}

		internal void SetLevel(int levelNumber, OverrideLevelFormat levelFormat)
		{
			if (m_indices.ContainsKey(levelNumber))
			{
				m_items[m_indices[levelNumber]] = levelFormat;
				return;
			}
			Add(levelNumber, levelFormat);
		}

		public IEnumerator GetEnumerator()
		{
			return m_items.GetEnumerator();
		}
	}
}

namespace WelriTec.Collections
{
	/// <summary>
	/// The list overrides of a document (Document.ListOverrides), found by name or id.
	/// </summary>
	public class ListOverrideCollection : IEnumerable
	{
		private readonly List<ListOverride> m_items = new List<ListOverride>();

		internal ListOverrideCollection()
		{
		}

		public int Count
		{
			get { return m_items.Count; }
		}

		public ListOverride this[int index]
		{
			get { return m_items[index]; }
		}

		public int Add(ListOverride listOverride)
		{
			m_items.Add(listOverride);
			return m_items.Count - 1;
		}

		internal int AddOverride(ListOverride listOverride)
		{
			return Add(listOverride);
		}

		public ListOverride FindByName(string name)
		{
			foreach (ListOverride item in m_items)
			{
				if (item.Name == name)
				{
					return item;
				}
			}
			return null;
		}

		internal ListOverride FindByStyleName(string name)
		{
			return FindByName(name);
		}

		internal ListOverride FindListOverride(string name)
		{
			return FindByName(name);
		}

		internal ListOverride FindOverride(string name)
		{
			return FindByName(name);
		}

		internal ListOverride FindById(int id)
		{
			foreach (ListOverride item in m_items)
			{
				if (item.Id == id)
				{
					return item;
				}
			}
			return null;
		}

		public IEnumerator GetEnumerator()
		{
			return m_items.GetEnumerator();
		}
	}
}
