internal class FieldLayoutBuilder : EmfRecordHandlerBase
{
	private MetafilePlayer player;

	public FieldLayoutBuilder(MetafileImage image, PageRecorder recorder)
		: base(image, recorder)
	{
	}

	protected override void __n4e07408562bedb8b60ce05c1()
	{
		player = new MetafilePlayer(GetResource(), GetSize(), StreamReader, GetSurface(), GetHost());
	}

	protected override ChartSeriesElement __nef2d127de37b942baad06145()
	{
		return player.GetPrimaryStack();
	}

	protected override void OnEnd()
	{
		player.ProcessRecord(RecordReader.adot());
		PageRecorder recorder = GetHost();
		recorder.IsHidden(recorder.IsHidden() | player.HasWarnings());
	}
}
