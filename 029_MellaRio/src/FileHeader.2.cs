/*
 * Holds a signature string and three integers (version, length and flags), filled from a stream or
 * written back to one through StreamHelper. The stream constructor and WriteTo handle the fields
 * in the same order, so both must change together. The parameterless constructor keeps the
 * defaults of version 16 and flags 4. Length has no setter and stays 0 unless it is read from a
 * stream.
 */
using System;

using System.IO;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class FileHeader
{	

	#region Fields
	string signature;
	int version = 16;
	int length;
	int flags = 4;

	#endregion

	#region Constructors
	public FileHeader ()
	{		
	}

	public FileHeader ( Stream stream )
	{
		if ( stream == null )
			throw new ArgumentNullException( Res.awsp );

		// Scratch buffer of sizeof(int) bytes, shared by all three integer reads.
		byte[] data = new byte[sizeof( int )];
		
		signature = StreamHelper.atoe( stream );			


		// Read order: version, then length, then flags.
		version = StreamHelper.atod( stream, data );
		length = StreamHelper.atod( stream, data );
		flags = StreamHelper.atod( stream, data );
	}
	#endregion

	#region Methods		
	public void WriteTo ( Stream stream )
	{
		if ( stream == null )
			throw new ArgumentNullException( Res.awsp );

		StreamHelper.atoe( stream, signature );
		StreamHelper.atod( stream, version );
		StreamHelper.atod( stream, length );
		StreamHelper.atod( stream, flags );
	}
	#endregion

	#region Properties
	public string Signature
	{
		get { return signature; }
		set { signature = value; }
	}

	public int Version
	{
		get { return version; }
		set { version = value; }
	}

	public int Length
	{
		get { return length; }
	}

	public int Flags
	{
		get { return flags; }
	}
	#endregion
	
}
