/*
 * Wraps an ILayer, either a new StandardLayer of a given type or a supplied layer, and hands it to
 * LayerBase. Getters forward to the wrapped layer through Inner. Setters forward first and then
 * call NotifyChanged with a name from PdfNamedAction.DecodeString. Clone2 wraps a clone of the
 * inner layer in a new proxy.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

sealed class ViewLayerProxy:LayerBase,ILayer
{
	public ViewLayerProxy( ViewLayer.LayerType type )
		: base( new StandardLayer( type ))
	{

	}
	public ViewLayerProxy( ILayer layer )
		: base( layer )
	{

	}
	public double HorizontalScale()
	{
		return Inner().HorizontalScale();
	}
	public void HorizontalScale( double value )
	{
		Inner().HorizontalScale( value );
		// The notification follows the inner update, so listeners run after the value has changed.
		// Each property passes its own DecodeString index, except the two rendering-mode setters,
		// which both pass 14.
		NotifyChanged( PdfNamedAction.DecodeString
		 ( "", 18 ));
	}
	public double CharacterSpacing()
	{
		return Inner()
		  .CharacterSpacing();
	}
	public void CharacterSpacing( double value )
	{
		Inner()
		  .CharacterSpacing( value );
		NotifyChanged( PdfNamedAction.DecodeString
		 ( "", 2 ));
	}
	public double WordSpacing()
	{
		return Inner()
		  .WordSpacing();
	}
	public void WordSpacing( double value )
	{
		Inner()
		  .WordSpacing( value );
		NotifyChanged( PdfNamedAction.DecodeString
		 ( "", 9 ));
	}
	public TextMatrixValue TextMatrix()
	{
		return Inner()
		  .TextMatrix();
	}
	public void SetTextMatrix( TextMatrixValue value )
	{
		Inner().
		   SetTextMatrix( value );
		NotifyChanged( PdfNamedAction.DecodeString
		 ( "", 3 ));
	}
	public double TextRise()
	{
		return Inner()
		  .TextRise();
	}
	public void Leading( double value )
	{
		Inner()
		  .Leading( value );
		NotifyChanged( PdfNamedAction.DecodeString
		 ( "", 1 ));
	}
	public TextRenderingMode RenderingMode()
	{
		return Inner()
		  .RenderingMode();
	}
	public void SetRenderingMode( TextRenderingMode value )
	{
		Inner()
		  .SetRenderingMode( value );
		NotifyChanged( PdfNamedAction.DecodeString
		 ( "", 14 ));
	}
	public double FontSize()
	{
		return Inner()
		  .FontSize();
	}
	public void TextRise( double value )
	{
		Inner()
		  .TextRise( value );
		NotifyChanged( PdfNamedAction.DecodeString
		 ( "", 8 ));
	}
	public double HorizontalStretch()
	{
		return Inner()
		  .HorizontalStretch();
	}
	/// <summary>
	/// This double-typed overload forwards to the inner RenderingMode(double) and raises the same
	/// notification as SetRenderingMode.
	/// </summary>
	public void RenderingMode( double value )
	{
		Inner()
		  .RenderingMode( value );
		NotifyChanged( PdfNamedAction.DecodeString
		 ( "", 14 ));
	}
	public Transform2 Transform()
	{
		return Inner()
		  .Transform();
	}
	public Transform2 InverseTransform()
	{
		return Inner()
		  .InverseTransform();
	}
	public object Tag()
	{
		return Inner()
		  .Tag();
	}
	public void SetTag( object value )
	{
		Inner()
		  .SetTag( value );
		NotifyChanged( PdfNamedAction.DecodeString
		 ( "", 13 ));
	}
	/// <summary>
	/// Every member reaches the wrapped layer through this cast of GetLayer's result.
	/// </summary>
	ILayer Inner()
	{
		return ( ILayer )GetLayer();
	}
	/// <summary>
	/// Clones the inner layer rather than this proxy, then wraps the copy through the ILayer
	/// constructor.
	/// </summary>
	public override object Clone2()
	{
		var prev = ( ILayer )
		  Inner().Clone();
		return new ViewLayerProxy( prev );
	}
}
