/// <summary>
/// Applies the stored dash value and flag together with its format, writes each child element, then
/// calls BeginLayer on the writer.
/// </summary>
class StyledContainer : ElementList3 {
	private readonly float dashValue;

	private readonly bool dashFlag;

	internal StyledContainer(float A_0, bool A_1) {
		dashValue = A_0;
		dashFlag = A_1;
	}

	internal override void WriteTo(sprḦ A_0) {
		A_0.SetDash(dashValue, Format(), dashFlag);
		foreach (ElementList3 item in this) {
			item.WriteTo(A_0);
		}
		A_0.BeginLayer();
	}
}
