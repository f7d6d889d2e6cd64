/// <summary>
/// Gathers parse state in plain fields with no behaviour of its own: long offset and length pairs,
/// tag bytes, ulong and double values, naming strings, an index, a Parent link to another context
/// and a run of boolean flags. The parameterless constructor assigns false or zero to IsReset,
/// Kind, Revision and IsFlag4 through IsFlag31. Those are the values the fields already hold by
/// default, so every field starts at its default. The index overload runs that constructor first
/// and then stores Index, the only field it sets from a caller's value.
/// </summary>
internal class ParseContext
{
	internal bool IsReset;

	internal string Text;

	internal uint Revision;

	internal byte Kind;

	internal long StartPosition;

	internal long EndPosition;

	internal byte Mode;

	internal bool IsClosed;

	internal long ValueOffset;

	internal long ValueLength;

	internal long ChildOffset;

	internal long ChildLength;

	internal bool IsNested;

	internal ulong Checksum;

	internal bool IsEmpty;

	internal long HeaderOffset;

	internal long HeaderLength;

	internal long BodyOffset;

	internal long BodyLength;

	internal long TrailerOffset;

	internal long TrailerLength;

	internal byte FirstTag;

	internal byte SecondTag;

	internal long Extent;

	internal double Ratio;

	internal byte ThirdTag;

	internal byte FourthTag;

	internal long Marker;

	internal double Scale;

	internal long Anchor;

	internal long Horizon;

	internal string Prefix;

	internal string Namespace;

	internal string Label;

	internal int Index;

	internal string Alias;

	internal string Source;

	internal ParseContext Parent;

	internal bool IsFlag4;

	internal bool IsFlag5;

	internal bool IsFlag6;

	internal bool IsFlag7;

	internal bool IsFlag8;

	internal bool IsFlag9;

	internal bool IsFlag10;

	internal bool IsFlag11;

	internal bool IsFlag12;

	internal bool IsFlag13;

	internal bool IsFlag14;

	internal bool IsFlag15;

	internal bool IsFlag16;

	internal bool IsFlag17;

	internal bool IsFlag18;

	internal bool IsFlag19;

	internal bool IsFlag20;

	internal bool IsFlag21;

	internal bool IsFlag22;

	internal bool IsFlag23;

	internal bool IsFlag24;

	internal bool IsFlag25;

	internal bool IsFlag26;

	internal bool IsFlag27;

	internal bool IsFlag28;

	internal bool IsFlag29;

	internal bool IsFlag30;

	internal bool IsFlag31;

	internal bool IsFlag32;

	internal ParseContext()
	{
		IsReset = false;
		Kind = 0;
		Revision = 0u;
		IsFlag4 = false;
		IsFlag5 = false;
		IsFlag6 = false;
		IsFlag7 = false;
		IsFlag8 = false;
		IsFlag9 = false;
		IsFlag10 = false;
		IsFlag11 = false;
		IsFlag12 = false;
		IsFlag13 = false;
		IsFlag14 = false;
		IsFlag15 = false;
		IsFlag16 = false;
		IsFlag17 = false;
		IsFlag18 = false;
		IsFlag19 = false;
		IsFlag20 = false;
		IsFlag21 = false;
		IsFlag22 = false;
		IsFlag23 = false;
		IsFlag24 = false;
		IsFlag25 = false;
		IsFlag26 = false;
		IsFlag27 = false;
		IsFlag28 = false;
		IsFlag29 = false;
		IsFlag30 = false;
		IsFlag31 = false;
	}

	internal ParseContext(int index)
		: this()
	{
		Index = index;
	}
}
