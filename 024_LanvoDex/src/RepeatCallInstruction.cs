/// <summary>
/// Calls kop.apaz repeatedly; kol.ncy() is re-read before every iteration.
/// </summary>
internal class RepeatCallInstruction : DecoderBase
{
	public RepeatCallInstruction(DecoderContext context)
		: base(context)
	{
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		for (int i = 0; i < kol.ncy(); i++)
		{
			kop.apaz();
		}
	}
}
