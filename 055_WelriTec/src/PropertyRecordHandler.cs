/// <summary>
/// Handles the property records of an owner.
/// </summary>
internal class PropertyRecordHandler : RecordHandlerBase
{
	/// <summary>
	/// Processes the records of the specified owner.
	/// </summary>
	/// <param name="owner">The owner.</param>
	internal static void Process(PropertyOwner owner)
	{
		PropertyRecordHandler handler = new PropertyRecordHandler();
		handler.Handle(owner);
	}

	protected override PropertyRecord[] TransformItems(PropertyRecord record)
	{
		return PropertyHelper.Expand(record);
	}

	protected override bool ShouldProcess()
	{
		return true;
	}

	protected override int GetRecordType()
	{
		return 2;
	}
}
