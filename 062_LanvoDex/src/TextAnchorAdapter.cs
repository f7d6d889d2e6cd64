/*
 * Exposes a TextBodyProperties through ITextAnchor, reading each value from the properties on
 * every call rather than storing copies. Anchoring values are mapped from the DML enumeration to
 * the layout enumeration.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class TextAnchorAdapter : ITextAnchor
{
	#region "Fields and constructors"

	private readonly TextBodyProperties _properties;

	public TextAnchorAdapter(TextBodyProperties properties)
	{
		_properties = properties;
	}

	#endregion

	#region "Members"

	TextAnchoringType ITextAnchor.AnchoringType()
	{
		return ConvertToTextAnchoringType(_properties.Anchoring());
	}

	int ITextAnchor.Index()
	{
		return _properties.Rotation();
	}

	double ITextAnchor.Offset()
	{
		return _properties.ColumnCount();
	}

	#endregion

	#region "Methods"

	private static TextAnchoringType ConvertToTextAnchoringType(DmlTextAnchoringType dmlAnchoringType)
	{
		switch (dmlAnchoringType)
		{
			case DmlTextAnchoringType.Top:
				return TextAnchoringType.Top;

			case DmlTextAnchoringType.Center:
				return TextAnchoringType.Center;

			case DmlTextAnchoringType.Bottom:
				return TextAnchoringType.Bottom;

			// Any DML anchoring other than Top, Center or Bottom falls back to Top.
			default:
				return TextAnchoringType.Top;
		}
	}

	#endregion
}
