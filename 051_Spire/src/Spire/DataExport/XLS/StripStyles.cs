using System;
using Spire.DataExport.Utils;
using Spire.DataExport.Collections;

namespace Spire.DataExport.XLS
{
	/// <summary>
	/// Collection of strip styles.
	/// </summary>
	public class StripStyles : Collection
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="StripStyles"/> class.
		/// </summary>
		/// <param name="Holder">The owner of the collection.</param>
		public StripStyles(object Holder)
		{
			m_holder = Holder;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds the specified strip style to the collection.
		/// </summary>
		/// <param name="Item">The strip style to add.</param>
		/// <returns>The added strip style.</returns>
		public StripStyle Add(StripStyle Item)
		{
			base.Add(Item);
			return Item;
		}

		/// <summary>
		/// Determines whether the specified StripStyle is equal.
		/// </summary>
		/// <param name="Styles">The Styles.</param>
		/// <returns>
		/// 	<c>true</c> if the specified StripStyle is equal; otherwise, <c>false</c>.
		/// </returns>
		public bool IsEqual(StripStyles Styles)
		{
			bool Result = Count == Styles.Count;
			for (int i = 0; i < Count; i++)
				Result = Result && this[i].IsEqual(Styles[i]);
			return Result;
		}

		/// <summary>
		/// Saves to XML file.
		/// </summary>
		/// <param name="File">The File.</param>
		/// <param name="SectionPrefix">The SectionPrefix.</param>
		public void SaveToXmlFile(XMLFile File, string SectionPrefix)
		{
			for (int i = 0; i < Count; i ++)
				this[i].SaveToXmlFile(File, (SectionPrefix + i.ToString()));
		}

		/// <summary>
		/// Loads from XML file.
		/// </summary>
		/// <param name="File">The File.</param>
		/// <param name="SectionPrefix">The SectionPrefix.</param>
		public void LoadFromXmlFile(XMLFile File, string SectionPrefix)
		{
			Array TmpOb = null;
			string[] Sections;

			Clear();
			File.ReadSections(ref TmpOb);
			if (TmpOb != null)
			{
				Sections = TmpOb as string[];
				foreach (string Section in Sections)
				{
					string SectionName;

					if (Section.Length < SectionPrefix.Length)
						continue;
					SectionName = Section.Substring(0, SectionPrefix.Length);
					if (String.Compare(SectionName, SectionPrefix) == 0)
						Add(new StripStyle()).LoadFromXmlFile(File, Section);
				}
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets an item at the specified index.
		/// </summary>
		public StripStyle this[int Index]
		{
			get { return base[Index] as StripStyle; }
			set { base[Index] = value; }
		}

		#endregion
	}
}
