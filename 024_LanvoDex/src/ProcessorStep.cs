/// <summary>
/// Replays the source's records through a player built in Initialize, returns the player's object
/// table as the result, and ORs its unsupported-record flag into the shared clip context.
/// </summary>
internal class ProcessorStep : PipelineStepBase
{
	private EmfRecordPlayer player;

	public ProcessorStep(PageInfo pageInfo, ClipContext clipContext)
		: base(pageInfo, clipContext)
	{
	}

	protected override void Initialize()
	{
		this.player = new EmfRecordPlayer(this.GetRenderer(), this.GetPageInfo(), this.settings, this.GetTransform(), this.GetClipContext());
	}

	protected override LayoutElement2 CreateResult()
	{
		return this.player.ObjectTable();
	}

	protected override void Execute()
	{
		this.player.Play(this.source.GetRecords());
		ClipContext clipContext = this.GetClipContext();
		// The OR keeps a flag already set in the clip context, so this step can raise it but never
		// clear it.
		clipContext.SetHasUnsupportedRecords(clipContext.GetHasUnsupportedRecords() | this.player.HasUnsupportedRecords());
	}
}
