/*
 * Provides a singleton MsgNodeFactory, created once in the static constructor. Its root node is an
 * AttachPropertySetCodec, and both its recipient node and recipient entry are new
 * NoOpPropertyWriter instances.
 */
#pragma warning disable 1591
using RenvoNex.Outlook;

internal class DefaultHandlerFactory : MsgNodeFactory
{
	private static DefaultHandlerFactory instance;

	/// <summary>
	/// Returns the single instance; the private constructor stops other code from making more.
	/// </summary>
	public static DefaultHandlerFactory GetInstance2()
	{
		return instance;
	}

	private DefaultHandlerFactory()
	{
	}

	public override IRemoteEntity CreateRootNode()
	{
		return new AttachPropertySetCodec();
	}

	public override IRemoteEntity CreateRecipientNode()
	{
		return new NoOpPropertyWriter();
	}

	public override IRemoteEntity CreateRecipientEntry()
	{
		return new NoOpPropertyWriter();
	}

	static DefaultHandlerFactory()
	{
		instance = new DefaultHandlerFactory();
	}
}
#pragma warning restore 1591
