/// <summary>
/// Collects the Writer of each FontObjectWriter field into a Type1ObjectList and passes every field
/// on to the base class. The node starts with one FontObjectWriter child and no start or end
/// markers. NewField must run before ApplyValue, because NewField creates the list that ApplyValue
/// adds to.
/// </summary>
class CollectionWriter : SourcedNode, IByteWriter
{
    private Type1ObjectList _form;

    public CollectionWriter(FontContext document)
        : base(document, null)
    {
        SetChildren(new SourcedNode[] { new FontObjectWriter(document, this, true, true) });

        this.StartMarkers = new byte[0][];
        this.EndMarkers = new byte[0][];
    }

    #region Properties
    public Type1ObjectList GetState()
    {
        return _form;
    }

    public void SetState(Type1ObjectList value)
    {
        _form = value;
    }
    #endregion

    #region Override methods
    public override void NewField()
    {
        SetState(new Type1ObjectList());
        base.Reset();
    }
    public override void ApplyValue(object field)
    {
        FontObjectWriter pdfTextBoxField = field as FontObjectWriter;
        if (pdfTextBoxField != null)
            GetState().Add(pdfTextBoxField.Writer);
        base.AddField(field);
    }
    protected override void SetOptions(int index)
    {
        base.AdvancePosition(index);
    }
    #endregion
}
