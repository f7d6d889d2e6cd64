using System;
using System.IO;

	/// <summary>
	/// Class that represents a header read from and written to a stream.
	/// </summary>
	
	internal partial class SegmentHeader : RecordBase
	{
		/// <summary>
		/// Method returns code of the object.
		/// </summary>
		/// <returns>Represents object code.</returns>
		[System.Runtime.CompilerServices.SpecialName]
		public short GetCode ()
		{
			return tzs;
		}
		
		/// <summary>
		/// Method sets code of the object.
		/// </summary>
		/// <param name="value">Represents object code.</param>
		[System.Runtime.CompilerServices.SpecialName]
		public void SetCode (short value)
		{
			tzs = value;
		}
		
		/// <summary>
		/// Indicates if the flag bit is set in the object.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public bool GetIsEnabled ()
		{
			return tzt;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetIsEnabled (bool value)
		{
			tzt = value;
		}
		
		/// <summary>
		/// Represents Size field of the object.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public uint GetSize ()
		{
			return tzu;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetSize (uint value)
		{
			tzu = value;
		}
		
		/// <summary>
		/// Represents Level field of the object.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public short GetLevel ()
		{
			return tzv;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetLevel (short value)
		{
			tzv = value;
		}
		
		/// <summary>
		/// Reads a structure from the stream.
		/// </summary>
		/// <param name="reader">Buffer for the structure.</param>
		protected override void ReadFields (System.IO.BinaryReader reader)
		{
			ushort buffer = reader.ReadUInt16 ();
			tzs = (short)(buffer & ((0x1000 - 1) & 0xFFFF));
			tzt = (((buffer >> 12) & 1) == 1);
			tzu = reader.ReadUInt32 ();
			buffer = reader.ReadUInt16 ();
			tzv = (short)(buffer >> 4);
		}
		
		/// <summary>
		/// Writes a structure to the stream.
		/// </summary>
		/// <param name="writer">Buffer for the structure.</param>
		protected override void WriteFields (System.IO.BinaryWriter writer)
		{
			ushort buffer = (ushort)(tzs | ((tzt ? 0x1000 : (0)) & 0xFFFF));
			writer.Write (buffer);
			writer.Write (tzu);
			writer.Write ((ushort)(tzv << 4));
		}
	}
