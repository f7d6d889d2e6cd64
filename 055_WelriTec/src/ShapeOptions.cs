/// <summary>
/// Options of the shape
/// </summary>
internal class ShapeOptions : PropertySetBase
{
	/// <summary>
	/// Each constant is the index in the int array ber that the matching SlotN property reads and
	/// writes; the constants run from 0 to 21, one per property.
	/// </summary>
	private const int	Slot0Index = 0;
	private const int	Slot1Index = 1;
	private const int	Slot2Index = 2;
	private const int	Slot3Index = 3;
	private const int	Slot4Index = 4;

	private const int	Slot5Index = 5;
	private const int	Slot6Index = 6;
	private const int	Slot7Index = 7;
	private const int	Slot8Index = 8;
	private const int	Slot9Index = 9;

	private const int	Slot10Index = 10;
	private const int	Slot11Index = 11;
	private const int	Slot12Index = 12;
	private const int	Slot13Index = 13;
	private const int	Slot14Index = 14;
	private const int	Slot15Index = 15;
	private const int	Slot16Index = 16;
	private const int	Slot17Index = 17;
	private const int	Slot18Index = 18;
	private const int	Slot19Index = 19;
	private const int	Slot20Index = 20;
	private const int	Slot21Index = 21;

	/// <summary>
	/// Each SlotN property reads or writes one element of ber directly, with no check of its own,
	/// so it only works while Capacity is above its index; with a Capacity of 10, reading Slot10
	/// throws IndexOutOfRangeException.
	/// </summary>
	internal int Slot0
	{
		get{ return ber[Slot0Index];}
		set{ ber[Slot0Index] = value;}
	}

	internal int Slot1
	{
		get{ return ber[Slot1Index];}
		set{ ber[Slot1Index] = value;}
	}

	internal int Slot2
	{
		get{ return ber[Slot2Index];}
		set{ ber[Slot2Index] = value;}
	}

	internal int Slot3
	{
		get{ return ber[Slot3Index];}
		set{ ber[Slot3Index] = value;}
	}

	internal int Slot4
	{
		get{ return ber[Slot4Index];}
		set{ ber[Slot4Index] = value;}
	}

	internal int Slot5
	{
		get{ return ber[Slot5Index];}
		set{ ber[Slot5Index] = value;}
	}

	internal int Slot6
	{
		get{ return ber[Slot6Index];}
		set{ ber[Slot6Index] = value;}
	}

	internal int Slot7
	{
		get{ return ber[Slot7Index];}
		set{ ber[Slot7Index] = value;}
	}

	internal int Slot8
	{
		get{ return ber[Slot8Index];}
		set{ ber[Slot8Index] = value;}
	}

	/// <summary>
	/// Unlike its neighbours, Slot9 uses spaced braces, but it follows the same pattern of direct
	/// access to one element of ber.
	/// </summary>
	internal int Slot9
	{
		get { return ber[Slot9Index]; }
		set { ber[Slot9Index] = value; }
	}

	internal int Slot10
	{
		get{ return ber[Slot10Index];}
		set{ ber[Slot10Index] = value;}
	}

	internal int Slot11
	{
		get{ return ber[Slot11Index];}
		set{ ber[Slot11Index] = value;}
	}

	internal int Slot12
	{
		get{ return ber[Slot12Index];}
		set{ ber[Slot12Index] = value;}
	}

	internal int Slot13
	{
		get{ return ber[Slot13Index];}
		set{ ber[Slot13Index] = value;}
	}

	internal int Slot14
	{
		get{ return ber[Slot14Index];}
		set{ ber[Slot14Index] = value;}
	}

	internal int Slot15
	{
		get{ return ber[Slot15Index];}
		set{ ber[Slot15Index] = value;}
	}

	internal int Slot16
	{
		get{ return ber[Slot16Index];}
		set{ ber[Slot16Index] = value;}
	}

	internal int Slot17
	{
		get{ return ber[Slot17Index];}
		set{ ber[Slot17Index] = value;}
	}

	internal int Slot18
	{
		get{ return ber[Slot18Index];}
		set{ ber[Slot18Index] = value;}
	}

	internal int Slot19
	{
		get{ return ber[Slot19Index];}
		set{ ber[Slot19Index] = value;}
	}

	internal int Slot20
	{
		get{ return ber[Slot20Index];}
		set{ ber[Slot20Index] = value;}
	}

	internal int Slot21
	{
		get{ return ber[Slot21Index];}
		set{ ber[Slot21Index] = value;}
	}

	/// <summary>
	/// Length of array; setting it resizes the array.
	/// </summary>
	internal int Capacity
	{
		// The getter reports the current length of ber, so it follows any resize done through the
		// setter.
		get
		{
			return ber.Length;
		}
		set
		{
			// The setter hands the new length to bes and does not touch ber itself, so any
			// resizing and any copying of existing slots is left to bes.
			bes(value);
		}
	}

	/// <summary>
	/// Length of array in bytes.
	/// </summary>
	internal int ByteSize
	{
		// Each slot is a 4-byte int, so the byte size is Capacity times 4; 22 slots give 88 bytes.
		get{ return Capacity * 4;}
	}
}
