internal partial class ColumnBalancer : LayoutBase2
{
	/// <summary>
	/// Returns true only for a DocPicture or ShapeObject whose wrapping style is Behind or
	/// InFrontOfText; any other item or style gives false.
	/// </summary>
	private bool IsInFrontOrBehindText(LayoutItem2 item)
	{
		if ((object)item is WelriTec.Fields.DocPicture)
		{
			switch (((object)item as WelriTec.Fields.DocPicture).TextWrappingStyle)
			{
			case WelriTec.Documents.TextWrappingStyle.Behind:
				return true;
			case WelriTec.Documents.TextWrappingStyle.InFrontOfText:
				return true;
			}
		}
		if (!((object)item is WelriTec.Fields.ShapeObject))
		{
			return false;
		}
		switch (((object)item as WelriTec.Fields.ShapeObject).TextWrappingStyle)
		{
		default:
			return false;
		case WelriTec.Documents.TextWrappingStyle.Behind:
			return true;
		case WelriTec.Documents.TextWrappingStyle.InFrontOfText:
			return true;
		}
	}

	private float GetLineSpacing(LayoutItem item, ref bool isExactly)
	{
		float height = -1f;
		WelriTec.LineSpacingRule lineSpacingRule = WelriTec.LineSpacingRule.Multiple;
		// The rule starts as Multiple and the height as -1, and MeasureBlockHeight may overwrite
		// both.
		float result = MeasureBlockHeight(item, ref lineSpacingRule, ref height);
		// This only ever sets the flag to true and never clears it, so the caller's initial value
		// stays unless the rule comes back as Exactly.
		if (lineSpacingRule == WelriTec.LineSpacingRule.Exactly)
		{
			isExactly = true;
		}
		return result;
	}
}
