/*
 * Wraps an ITextLayer state held by LayerBase and forwards each text getter and setter to it.
 * Every setter first updates the wrapped state, then calls RecordAttributeChange with an attribute
 * name. A decorator is built either around a new DefaultLayer for a LayerType or around an
 * existing state. CloneLayer clones the wrapped state and wraps the copy in a new decorator.
 */
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class TextStateDecorator : LayerBase, ITextLayer
{
	/// <summary>
	/// This starts from a new DefaultLayer for the given layer type.
	/// </summary>
	public TextStateDecorator(LayerType layer)
		: base(new DefaultLayer(layer))
	{
	}
	public TextStateDecorator(ITextLayer state)
		: base(state)
	{
	}
	public double GetLineWidth()
	{
		return CurrentState.GetLineWidth();
	}
	public void SetLineWidth(double value)
	{
		CurrentState.SetLineWidth(value);
		RecordAttributeChange("LineWidth");
	}
	public double GetCharacterSpacing()
	{
		return CurrentState.GetCharacterSpacing();
	}
	public void SetCharacterSpacing(double value)
	{
		CurrentState.SetCharacterSpacing(value);
		// The recorded key is CharacterSpace, which differs from the method name; the same holds
		// for WordSpace and TextRise.
		RecordAttributeChange("CharacterSpace");
	}
	public double GetWordSpacing()
	{
		return CurrentState.GetWordSpacing();
	}
	public void SetWordSpacing(double value)
	{
		CurrentState.SetWordSpacing(value);
		RecordAttributeChange("WordSpace");
	}
	public ConvertedValue GetFont()
	{
		return CurrentState.GetFont();
	}
	public void SetFont(ConvertedValue value)
	{
		CurrentState.SetFont(value);
		RecordAttributeChange("Font");
	}
	public double GetHorizontalScale()
	{
		return CurrentState.GetHorizontalScale();
	}
	public void SetFontSize(double value)
	{
		CurrentState.SetFontSize(value);
		RecordAttributeChange("FontSize");
	}
	public TextRenderingMode GetRenderingMode()
	{
		return CurrentState.GetRenderingMode();
	}
	public void SetRenderingMode(TextRenderingMode value)
	{
		CurrentState.SetRenderingMode(value);
		RecordAttributeChange("TextRenderingMode");
	}
	public double GetTextLeading()
	{
		return CurrentState.GetTextLeading();
	}
	public void SetHorizontalScale(double value)
	{
		CurrentState.SetHorizontalScale(value);
		RecordAttributeChange("HorizontalScale");
	}
	public double GetWordScaling()
	{
		return CurrentState.GetWordScaling();
	}
	public void SetRise(double value)
	{
		CurrentState.SetRise(value);
		// SetRise records its change under the TextRise key.
		RecordAttributeChange("TextRise");
	}
	public AffineTransform GetFontResource()
	{
		return CurrentState.GetFontResource();
	}
	public AffineTransform GetStrokePaint()
	{
		return CurrentState.GetStrokePaint();
	}
	public object GetUserData()
	{
		return CurrentState.GetUserData();
	}
	public void SetUserData(object value)
	{
		CurrentState.SetUserData(value);
		RecordAttributeChange("UserData");
	}
	private ITextLayer CurrentState
	{
		// The result of GetState is cast on every access, so a state that is not an ITextLayer
		// throws InvalidCastException here.
		get { return (ITextLayer)GetState(); }
	}
	public override object CloneLayer()
	{
		// The copy is wrapped through the ITextLayer constructor rather than a new DefaultLayer,
		// so the clone keeps the cloned attribute values.
		var newState = (ITextLayer)CurrentState.Clone();
		return new TextStateDecorator(newState);
	}
}
