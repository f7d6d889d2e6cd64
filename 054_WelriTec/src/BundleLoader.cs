/// <summary>
/// Each Run call builds a new loader and hands the context to the inherited ᜃ method; the overrides
/// accept every case, report version 2 and delegate shape resolution to
/// DashedPathBuilder.SplitDashes.
/// </summary>
internal class BundleLoader : ke
{
	internal static void Run(__n485a3a962c001edef4762ea5 context)
	{
		BundleLoader loader = new BundleLoader();
		loader.ᜃ(context);
	}

	protected override ConnectorShape[] Resolve(ConnectorShape shape)
	{
		return DashedPathBuilder.SplitDashes(shape);
	}

	protected override bool CanHandle()
	{
		return true;
	}

	protected override int GetVersion()
	{
		return 2;
	}
}
