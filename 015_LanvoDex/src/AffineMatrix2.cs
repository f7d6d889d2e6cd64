/// <summary>
/// Six public float fields whose ToString joins them in declaration order, with the text from
/// PdfNamedAction.b with id 18 between each pair.
/// </summary>
internal struct AffineMatrix2
{
    public float ScaleX;
    public float ShearY;
    public float ShearX;
    public float ScaleY;
    public float TranslateX;
    public float TranslateY;
    
    public override string ToString()
    {
        int id = 18;
        return ScaleX + LanvoDex.Actions.PdfNamedAction.b("", id) + ShearY + LanvoDex.Actions.PdfNamedAction.b("", id) + ShearX + LanvoDex.Actions.PdfNamedAction.b("", id) + ScaleY + LanvoDex.Actions.PdfNamedAction.b("", id) + TranslateX + LanvoDex.Actions.PdfNamedAction.b("", id) + TranslateY;
    }
}
