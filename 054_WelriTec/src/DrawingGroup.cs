/// <summary>
/// Top-level container created with the msofbtDggContainer record type. Its two accessors return
/// the first direct child whose exact type is DrawingDataRecord or DrawingGroupContainer, or null
/// if there is none.
/// </summary>
internal class DrawingGroup : ShapeGroup2
{
	[System.Runtime.CompilerServices.SpecialName]
	internal DrawingDataRecord GroupRecord()
	{
		return this.FindShapeByType(typeof(DrawingDataRecord)) as DrawingDataRecord;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal DrawingGroupContainer DrawingRecord()
	{
		return this.FindShapeByType(typeof(DrawingGroupContainer)) as DrawingGroupContainer;
	}

	internal DrawingGroup(WelriTec.Document document)
		: base(WelriTec.Core.Escher.MSOFBT.msofbtDggContainer, document)
	{
	}
}
