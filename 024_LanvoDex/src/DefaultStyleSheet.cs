/*
 * An internal LabeledObject subclass that adds nothing beyond a constructor calling its base.
 */
#region Imports


using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles;

#endregion

internal class DefaultStyleSheet : LabeledObject
{
	#region Constructors

	public DefaultStyleSheet() : base()
	{
	}

	#endregion
}
