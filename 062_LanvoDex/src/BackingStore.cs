/*
 * Serves a list of color components as scan lines: each NextScanBytes call flattens all blocks of
 * the next component into one byte array, casting each value to a byte. Rewind must run first,
 * because the index starts at -1.
 */
using System.Collections.Generic;

using LanvoDex.General.Render.Decode.Jpeg;

//
// Reads scan lines from a list of color components.
//
internal class BackingStore : IBitReader
{
	private List<ColorComponent> _codes;
	private Colorspace _cs;
	private int _index = -1;

	internal BackingStore (List<ColorComponent> code, Colorspace cs) 
	{
		_codes = code;
		_cs = cs;
	}

	#region Interface IBitReader
	public int FirstComponentCount
	{
		get
		{
			// Height reuses this block count of the first component, so an empty list throws here.
			return _codes [0].BlockCount;
		}
	}

	int IBitReader.Height
	{
		get
		{
			return FirstComponentCount;
		}
	}

	public int ComponentCount
	{
		get
		{
			return _codes.Count;
		}
	}

	int IBitReader.Components
	{
		get
		{
			return ComponentCount;
		}
	}

	public Colorspace Colorspace
	{
		get
		{
			return _cs;
		}
	}

	public int SubsampleFactor
	{
		get
		{
			return _codes [0].Block (0).Count;
		}
	}

	public void Rewind()
	{
		_index = 0;
	}

	public byte [] NextScanBytes() 
	{
		ColorComponent code = _codes [_index];
		List<byte> line = new List<byte>();
		
		for (int i = 0; i < code.BlockCount; i ++) 
		{
			ByteBlock b = code.Block (i);

			for (int j = 0; j < b.Count; j ++) 
			{
				line.Add ((byte) b [j]);
			}
		}

		// Moves on, so the next call returns the following component; calling past the last
		// component throws.
		_index ++;
		return line.ToArray();
	}

	public void Reset() 
	{

	}
	#endregion
}
