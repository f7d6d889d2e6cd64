using System;
using System.IO;

	/// <summary>
	/// Class represents a range given by a start and an end value.
	/// </summary>
	
	internal partial class IndexRange : RecordBase
	{
		/// <summary>
		/// Initializes a new instance of the IndexRange class.
		/// </summary>
		internal IndexRange ()
		{
		}

		/// <summary>
		/// Initializes a new instance of the IndexRange class.
		/// </summary>
		/// <param name="start">Start of the range.</param>
		/// <param name="end">End of the range.</param>
		internal IndexRange (int start, int end)
		{
			uae = start;
			uaf = end;
		}

		/// <summary>
		/// Represents start of the range.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal int GetStart ()
		{
			return uae;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetStart (int value)
		{
			uae = value;
		}
		
		/// <summary>
		/// Represents end of the range.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal int GetEnd ()
		{
			return uaf;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetEnd (int value)
		{
			uaf = value;
		}
		
		/// <summary>
		/// Method loads one entry of the structure from the stream.
		/// </summary>
		/// <param name="reader">Buffer with needed data.</param>
		protected override void ReadFields (System.IO.BinaryReader reader)
		{
			SetStart (reader.ReadInt32 ());
			SetEnd (reader.ReadInt32 ());
		}
		
		/// <summary>
		/// Writes one entry of the structure to the stream.
		/// </summary>
		/// <param name="writer">Buffer with prepared element data.</param>
		protected override void WriteFields (BinaryWriter writer)
		{
			writer.Write (GetStart ());
			writer.Write (GetEnd ());
		}
	}
