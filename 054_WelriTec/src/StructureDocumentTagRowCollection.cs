using WelriTec.Collections;
using WelriTec.Documents;

internal class StructureDocumentTagRowCollection : DocumentSubsetCollection
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StructureDocumentTagRowCollection" /> class.
		/// </summary>
		/// <param name="row">The row.</param>
		public StructureDocumentTagRowCollection(WelriTec.Collections.CellCollection row)
			: base(row, DocumentObjectType.StructureDocumentTagRow)
		{
		}

		/// <summary>
		/// Determines whether [contains] [the specified item].
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>
		///   <c>true</c> if [contains] [the specified item]; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(StructureDocumentTagRow item)
		{
			return ᜅ(item);
		}

		/// <summary>
		/// Gets the index of the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>The index.</returns>
		public int IndexOf(StructureDocumentTagRow item)
		{
			return ᜆ(item);
		}

		/// <summary>
		/// Gets the <see cref="StructureDocumentTagRow"/> at the specified index.
		/// </summary>
		public StructureDocumentTagRow this[int index]
		{
			get
			{
				return (StructureDocumentTagRow)GetByIndex(index);
			}
		}
	}
