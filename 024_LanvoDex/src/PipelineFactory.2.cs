/// <summary>
/// Builds the pipeline as a new LabelPart targeting a fresh OffsetVector.
/// </summary>
internal class PipelineFactory : BaseEntries {
	protected override Element2 BuildPipeline () {
		LabelPart labelPart;
		labelPart = new LabelPart ();
		labelPart.SetTarget (new OffsetVector ());
		return labelPart;
	}
}
