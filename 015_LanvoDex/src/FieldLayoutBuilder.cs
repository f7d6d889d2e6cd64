/// <summary>
/// Hooks a record processor into the base playback steps. BeginPlayback creates the processor and
/// must run first, EndPlayback passes it Records.RecordType() and marks the recorder hidden once
/// unsupported content is reported, and BuildResult returns its device context.
/// </summary>
internal class FieldLayoutBuilder : EmfRecordHandlerBase
{
	private EmfRecordProcessor player;

	public FieldLayoutBuilder(MetafileImage image, PageRecorder recorder)
		: base(image, recorder)
	{
	}

	protected override void BeginPlayback()
	{
		player = new EmfRecordProcessor(Stream(), Size(), Input, GetContext(), Host());
	}

	protected override DocumentNode BuildResult()
	{
		return player.GetDeviceContext();
	}

	protected override void EndPlayback()
	{
		player.ProcessRecord(Records.RecordType());
		PageRecorder recorder = Host();
		recorder.IsHidden = recorder.IsHidden | player.IsUnsupported();
	}
}
