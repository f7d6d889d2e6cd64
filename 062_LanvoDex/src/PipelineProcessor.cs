/// <summary>
/// Drives playback through a PageDrawer that is created in BeginPlayback, which BuildResult and
/// EndPlayback both depend on, then returns its device context and reports unsupported content to
/// the host.
/// </summary>
internal class PipelineProcessor : RecordReader2
{
	
	#region Fields
	
	private PageDrawer mll;
	
	#endregion
	
	#region Constructors
	
	public PipelineProcessor(MetafileReader reader, PlaybackHost host) : base(reader, host)
	{
	}
	
	#endregion

	#region Methods

	protected override void BeginPlayback()
	{
		mll = new PageDrawer(Stream(), Size(), Input, GetContext(), Host());
	}

	protected override DocumentNode BuildResult()
	{
		return mll.GetDeviceContext();
	}

	protected override void EndPlayback()
	{
		mll.ProcessRecord(Records.GetRecordType());
		PlaybackHost host = Host();
		// The OR keeps any unsupported flag the host already has, so this step can set the flag
		// but never clear it.
		host.SetHasUnsupported(host.GetHasUnsupported() | mll.IsUnsupported());
	}

	#endregion
}
