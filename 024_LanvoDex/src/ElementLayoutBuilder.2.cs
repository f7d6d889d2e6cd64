/*
 * Lays out an element either as flow or as box content. Flow is tried only when parameters.yhi()
 * is true. Box layout runs whenever flow was skipped or its result was rejected.
 */
using System.Drawing;

/// <summary>
/// Chooses between flow and box layout for an element.
/// </summary>
internal class ElementLayoutBuilder : LayoutProviderBase
{
	#region Constructors

	#region Constructors: Public

	public ElementLayoutBuilder( FontContext context, LayoutOptions options )
		: base( context, options ) {}

	#endregion

	#endregion

	#region Methods

	#region Methods: Protected

	protected override DefaultSeriesLayout LayoutElement( SizeF bounding, LayoutParameters parameters )
	{
		if ( parameters.yhi() ) {
			ILayoutEngine flowLayout = new PdfFlowLayout( dmo(), dmm );
			DefaultSeriesLayout result = flowLayout.djp( bounding, parameters.yhj() || parameters.yhe() );

			// The flow result is rejected only when both dmm.abhe() and parameters.yhj() are true.
			// In that case dmm.abha(false) is called before box layout.
			if ( !dmm.abhe() || !parameters.yhj() ) {
				return result;
			}
		}

		dmm.abha( false );
		ILayoutEngine boxLayout = new PdfBoxLayout( dmo(), dmm );
		return boxLayout.djp( bounding, parameters.yhe() );
	}

	#endregion

	#endregion
}
