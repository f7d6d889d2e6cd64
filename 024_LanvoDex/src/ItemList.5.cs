using System;
using System.Collections;
using System.IO;

	/// <summary>
	/// Representation of a length-prefixed list of entries.
	/// </summary>
	
	internal partial class ItemList : RecordBase
	{
		/// <summary>
		/// Returns list of entries.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public System.Collections.ArrayList Items ()
		{
			return uaa;
		}
		
		/// <summary>
		/// Sets list of entries.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public void SetItems (System.Collections.ArrayList value)
		{
			uaa = value;
		}
		
		/// <summary>
		/// Reads a structure from the stream.
		/// </summary>
		/// <param name="reader">Buffer for the structure.</param>
		protected override void ReadItems (System.IO.BinaryReader reader)
		{
			int count = BinaryHelper.hth (reader);
			long position = reader.BaseStream.Position + count;
			SprmRecord item;
			while (reader.BaseStream.Position < position)
			{
				item = new SprmRecord ();
				item.__n5feceb66ffc86f38d952786c (reader);
				Items ().Add (item);
			}
		}
		/// <summary>
		/// Writes a structure to the stream.
		/// </summary>
		/// <param name="writer">Buffer for the structure.</param>
		protected override void WriteItems (System.IO.BinaryWriter writer)
		{
			int count = 0;
			foreach (SprmRecord item in Items ())
			{
				count += item.GetSize ();
			}
			
			BinaryHelper.htf (writer, count);
			foreach (SprmRecord value in Items ())
			{
				value.__n06de973bb45531d52cdbd483 (writer);
			}
		}
		
		/// <summary>
		/// Method compares objects.
		/// </summary>
		public override bool Equals2 (object obj)
		{
			ItemList value = obj as ItemList;
			int i;
			
			if (value == null) {
				return false;
			}
			if (Items ().Count != value.Items ().Count) {
				return false;
			}
   
			for (i = 0; i < Items ().Count; i++) {
				if (! Items ()[i].Equals (value.Items ()[i])) {
					return false;
				}
			}
			
			return true;
		}

		public ItemList ()
		{
			uaa = new System.Collections.ArrayList();
		}
	}
