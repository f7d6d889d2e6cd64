using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

/// <summary>
/// Content buffer of a form, written as an XObject resource.
/// </summary>
internal class FormContentBuffer : ContentBuilder
{
	#region Constructors

	#region Constructors: Internal

	internal FormContentBuffer( ContextWrapper context )
		: base( context, false ) {}

	#endregion

	#endregion

	#region Methods

	internal override PdfResourceType GetResourceType()
	{
		return PdfResourceType.XObject;
	}

	#endregion
}
