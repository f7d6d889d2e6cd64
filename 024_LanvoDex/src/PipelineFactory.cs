/// <summary>
/// Builds a read pipeline from one options object: an adapter, a source stage wrapping it and a
/// buffered reader wrapping the stage. The adapter is then pointed at the reader, and the reader is
/// returned as the DataSource.
/// </summary>
internal class PipelineFactory
{
	internal static DataSource BuildPipeline(SourceOptions options)
	{
		ByteSourceAdapter adapter = new ByteSourceAdapter(options);
		SourceStage stage = new SourceStage(adapter, options);
		BufferedReader reader = new BufferedReader(stage, options);
		// This link can only be made once the reader exists, which is after the stage that holds
		// the adapter has been built.
		adapter.SetNext(reader);
		return reader;
	}
}
