/// <summary>
/// Does nothing on Apply, clones to a new instance, and evaluates any request to Sample.nic.
/// </summary>
internal class DefaultHandler : HandlerBase2, IHandler
{
	public override void Apply(Context context)
	{
	}
	public override HandlerBase2 Clone()
	{
		return new DefaultHandler();
	}
	public override Sample Evaluate(Request request)
	{
		return Sample.nic;
	}
}
