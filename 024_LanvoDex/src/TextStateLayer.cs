/*
 * Wraps an inner ILayer and exposes its text state, including character and word spacing, scaling,
 * font, leading, rise, rendering mode, matrices and attached data. Getters forward straight to the
 * inner layer. Each setter first forwards the value and then calls ond with a string from
 * PdfNamedAction.b chosen by a small index. Some setters share an index, so they pass the same
 * string to ond. Cloning copies the inner layer and wraps the copy, so the clone does not share it
 * with the original.
 */
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class TextStateLayer : LayerBase, ILayer
{
    /// <summary>
    /// Builds a fresh LayerImpl of the given type as the inner layer.
    /// </summary>
    public TextStateLayer(LayerType A_0 ) : base(new LayerImpl(A_0))
    {
    }        

    /// <summary>
    /// Wraps an existing layer as the inner layer.
    /// </summary>
    public TextStateLayer(ILayer A_0)
        : base(A_0)
    {
    }
    
    public double CharacterSpacing()
    {
        return InnerLayer().CharacterSpacing();
    }
    
    public void CharacterSpacing(double A_0)
    {    
        int i;                
        i = 1;
        InnerLayer().CharacterSpacing(A_0);
        // The inner value is set before ond runs, so anything ond triggers already sees the new
        // spacing.
        ond(LanvoDex.Actions.PdfNamedAction.b("", i));
    }
    
    public double WordSpacing()
    {    
        return InnerLayer().WordSpacing();
    }
    
    public void WordSpacing(double A_0)
    {    
        int i;
        i = 10;
        InnerLayer().WordSpacing(A_0);
        ond(LanvoDex.Actions.PdfNamedAction.b("", i));
    }
    
    public double HorizontalScaling()
    {    
        return InnerLayer().HorizontalScaling();
    }
    
    public void HorizontalScaling(double A_0)
    {    
        int i;
        i = 18;
        InnerLayer().HorizontalScaling(A_0);
        ond(LanvoDex.Actions.PdfNamedAction.b("", i));
    }
    
    public FontDescriptor Font()
    {    
        return InnerLayer().Font();
    }
    
    public void SetFontDescriptor(FontDescriptor A_0)
    {    
        int i;
        // Uses the same index as SetRenderingMode, so both pass the same string to ond.
        i = 7;
        InnerLayer().SetFontDescriptor(A_0);
        ond(LanvoDex.Actions.PdfNamedAction.b("", i));
    }
    
    public double Leading()
    {    
        return InnerLayer().Leading();
    }
    
    public void FontSize(double A_0)
    {    
        int i;
        i = 17;
        InnerLayer().FontSize(A_0);
        ond(LanvoDex.Actions.PdfNamedAction.b("", i));
    }
    
    public TextRenderingMode Rise()
    {    
        return InnerLayer().Rise();
    }
    
    public void SetRenderingMode(TextRenderingMode A_0)
    {    
        int i;
        i = 7;
        InnerLayer().SetRenderingMode(A_0);
        ond(LanvoDex.Actions.PdfNamedAction.b("", i));
    }
    
    public double Tag()
    {    
        return InnerLayer().Tag();
    }
    
    public void Leading(double A_0)
    {
        int i;
        i = 15;
        InnerLayer().Leading(A_0);
        ond(LanvoDex.Actions.PdfNamedAction.b("", i));           
    }
    
    public double Ratio()
    {    
        return InnerLayer().Ratio();
    }
    
    public void Rise(double A_0)
    {
        int i;
        // Uses the same index as WordSpacing.
        i = 10;
        InnerLayer().Rise(A_0);
        ond(LanvoDex.Actions.PdfNamedAction.b("", i));          
    }
    
    public TextMatrix Matrix()
    {    
        return InnerLayer().Matrix();
    }
    
    public TextMatrix InverseMatrix()
    {    
        return InnerLayer().InverseMatrix();
    }
    
    public object Data()
    {    
        return InnerLayer().Data();
    }
    
    public void SetData(object A_0)
    {    
        int i;
        i = 14;
        InnerLayer().SetData(A_0); 
        ond(LanvoDex.Actions.PdfNamedAction.b("", i));
    }
    
    ILayer InnerLayer()
    {    
        // Throws InvalidCastException if the object returned by onc is not an ILayer.
        return (ILayer)onc();
    }
    
    public override object Clone2()
    {    
        // The inner layer is cloned through its own Clone, and the result must again be an ILayer.
        ILayer a = (ILayer)InnerLayer().Clone();
        return new TextStateLayer(a); 
    }
}
