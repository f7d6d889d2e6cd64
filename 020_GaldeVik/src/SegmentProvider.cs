/// <summary>
/// When the context mode has the Pdf417 flag, collects segments with a new SegmentCollector on each
/// call and appends them to the context results. Otherwise it does nothing.
/// </summary>
internal class SegmentProvider : AsyncOperation
{
	internal SegmentProvider()
	{
	}

	private static PathBuilderList CollectSegments(ScanContext context)
	{
		return BuildSegments(context);
	}

	internal override void Invoke(ScanContext context)
	{
		// This is a bit test, so any combined mode that includes Pdf417 also passes.
		if ((context.GetMode() & EncodingMode.Pdf417) != EncodingMode.Pdf417)
		{
			return;
		}
		PathBuilderList collection = CollectSegments(context);
		context.GetResults().AddRange(collection);
	}

	private static PathBuilderList BuildSegments(ScanContext context)
	{
		return new SegmentCollector().Collect(context);
	}

	internal override AsyncOperationBase Clone()
	{
		return new SegmentProvider();
	}
}
