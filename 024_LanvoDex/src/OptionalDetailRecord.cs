internal partial class OptionalDetailRecord : RecordBase
{
internal bool HasDetail
{
	get
	{
		return pdd;
	}
	set
	{
		pdd = value;
	}
}
internal DetailRecord Detail
{
	get
	{
		return pde;
	}
	set
	{
		// Assigning null clears the flag, keeping HasDetail in step.
		pdd = value != null;
		pde = value;
	}
}
protected override void Deserialize(System.IO.BinaryReader A_0)
{
	// Nothing here reads the flag from the stream; when false, no bytes are consumed.
	if (!pdd)
	{
		return;
	}
	Detail = new DetailRecord();
	Detail.__n5feceb66ffc86f38d952786c(A_0);
}
protected override void Serialize(System.IO.BinaryWriter A_0)
{
	// Mirrors Deserialize: nothing is written without the flag.
	if (!pdd)
	{
		return;
	}
	Detail.__n0e6523810856a138a75dec70(A_0);
}
public OptionalDetailRecord (){}
}
