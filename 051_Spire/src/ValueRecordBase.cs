/// <summary>
/// Abstract sprg1 record holding a protected int; subclasses report validity and an sprdr target.
/// </summary>
internal abstract class ValueRecordBase : sprg1
{
	protected int number;

	public ValueRecordBase(spraz parent, ushort type, ushort instance, byte[] data)
		: base(parent, type, instance, data)
	{
	}

	public abstract bool IsValid { get; }

	public abstract sprdr Target { get; }
}
