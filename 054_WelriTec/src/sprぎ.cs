// Written from its callers (ShapeAttributes: GetDefComposite/GetDefValue make one per colour key 4170, 4178, 4200, 6010, 6015, 6040, 6042, 6050-6053; GetFullKey, OnChange, CloneRelationsTo).
using WelriTec.Formatting;

/// <summary>
/// A shape colour kept inside the shape attributes under its own key (fill, line, shadow, glow, extrusion...): its sub-key 0
/// holds the colour (ShapeAttributes.GetFullKey maps the colour keys 385, 387, 448, 647 and 513 to it); once such a colour key
/// changes, ShapeAttributes.OnChange marks it as no longer default.
/// </summary>
internal class sprぎ : FormatBase
{
	private bool isDefault = true;

	internal sprぎ(FormatBase owner, int key)
		: base(owner, key)
	{
	}

	/// <summary>
	/// True while nothing is set here and no change of its colour key marked it edited.
	/// </summary>
	internal new bool IsDefault
	{
		get { return isDefault && base.IsDefault; }
		set { isDefault = value; }
	}
}
