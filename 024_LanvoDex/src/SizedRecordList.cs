using System;
using System.Collections;
using System.IO;

	/// <summary>
	/// Class is used to store records and offsets to them.
	/// </summary>
	
	internal class SizedRecordList : SizedRecordBase
	{
		/// <summary>
		/// Initializes a new instance of the SizedRecordList class.
		/// </summary>
		public SizedRecordList (long offset) : base (offset)
		{
			hrt (26);
		}

		/// <summary>
		/// Initializes a new instance of the SizedRecordList class.
		/// </summary>
		public SizedRecordList () : base ()
		{
			hrt (26);
		}
		
		/// <summary>
		/// Returns array of offsets of the records.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal System.Collections.ArrayList Records ()
		{
			return hro;
		}
		
		/// <summary>
		/// Returns array of loaded records.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal System.Collections.ArrayList Indexes ()
		{
			return hrq;
		}

		/// <summary>
		/// Method loads one element of the array from the stream.
		/// </summary>
		/// <param name="reader">Buffer with needed data.</param>
		/// <returns>Loaded element.</returns>
		protected override object ReadValue (BinaryReader reader)
		{
			return BinaryHelper.htg (reader);
		}
		
		/// <summary>
		/// Method loads one element of the array from the stream.
		/// </summary>
		/// <param name="reader">Buffer with needed data.</param>
		/// <returns>Loaded element.</returns>
		protected override object ReadRecord (BinaryReader reader)
		{
			long position = reader.BaseStream.Position;
			
			Record assign = new Record ();
			assign.__n5feceb66ffc86f38d952786c (reader);
			
			reader.BaseStream.Position = position + hrs ();
			
			return assign;
		}
		
		/// <summary>
		/// Writes the cuurent element of the array.
		/// </summary>
		/// <param name="writer">Buffer with prepared element data.</param>
		/// <param name="data">Element data.</param>
		protected override void WriteValue (System.IO.BinaryWriter writer, object data)
		{
			BinaryHelper.htf (writer, (long)(data));
		}
		
		/// <summary>
		/// Writes the cuurent element of the array.
		/// </summary>
		/// <param name="writer">Buffer with prepared element data.</param>
		/// <param name="data">Element data.</param>
		protected override void WriteRecord (BinaryWriter writer, object data)
		{
			long start;
			
			start = writer.BaseStream.Position;
			Record assign = (Record)(data);
			assign.__n06de973bb45531d52cdbd483 (writer);
			
			long length = writer.BaseStream.Position - start;
			if (length < 22) {
				writer.Write (new byte[22 - length]);
			}
		}
		
		/// <summary>
		/// Method returns loaded element with specified offset.
		/// </summary>
		/// <param name="index">Offset of the element that should be returned.</param>
		/// <returns>Element with specified offset.</returns>
		internal Record FindRecord (long index)
		{
			int i;
			int newIndex = -1;

			for (i = 0; i < Records ().Count; i++)
			{
				if ((long) (Records ()[i]) == index)	{
					newIndex = i;
					break;
				}
			}

			if (newIndex == -1) {
				return null;
			}
			
			return Indexes () [newIndex] as Record;
		}
	}
