/*
 * A ComponentBase3 subclass whose only content is one DmlFontCollectionIndex held through a
 * read-write property.
 */
#region Imports


using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles;

#endregion

internal class FontCollectionHolder : ComponentBase3
{
	#region Constructors

	public FontCollectionHolder() : base()
	{
	}

	#endregion

	#region Methods and Properties

	/// <summary>
	/// Stays null until FontCollection is assigned, and the property does no checking on get or
	/// set.
	/// </summary>
	LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles.DmlFontCollectionIndex dmlFontCollectionIndex;
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Styles.DmlFontCollectionIndex FontCollection
	{
		get { return dmlFontCollectionIndex; }
		set { dmlFontCollectionIndex = value; }
	}

	#endregion
}
