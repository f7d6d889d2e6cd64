using System;

/// <summary>
/// OCG Layer Type
/// </summary>
internal class OptionalContentLayer : IProvider2
{
	/// <summary>
	/// The ocg layer dictionary.
	/// </summary>
	private PdfObjectDictionary dictionary;
    /// <summary>
    /// Defines whether the layer was created rather than loaded
    /// from the document dictionary.
    /// </summary>
    private bool isCreated;

    #region Constructor

    public OptionalContentLayer(PdfObjectDictionary dictionary, bool isCreated)
    {
        this.dictionary = dictionary;
        this.isCreated = isCreated;
    }

    public OptionalContentLayer(string identifier, string name, bool visible)
    {
        this.dictionary = new PdfObjectDictionary();
        this.dictionary.SetItem("Type", new PdfString(identifier));
        this.dictionary.SetItem("Name", new PdfName("Name"));
        this.dictionary.SetItem("Name", new PdfName(name));
        this.dictionary.SetItem("Visible", new PdfActionState(visible));
        this.isCreated = true;
    }
    #endregion

    #region Internal Properties
    [System.Runtime.CompilerServices.SpecialName]
    public IEnabledState Content()
    {
        return this.dictionary;
    }

    /// <summary>
    /// Defines whether the layer was created rather than loaded
    /// from the document dictionary.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsCreated()
    {
        return this.isCreated;
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Gets or sets the operate context for this layer.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string Identifier()
    {
        string contextString = "";
        if (this.dictionary.ContainsName("Intent"))
        {
            if (this.dictionary.GetItem("Intent") is PdfString)
            {
                contextString = (this.dictionary.GetItem("Intent") as PdfString).GetText();
            }
            else if (this.dictionary.GetItem("Intent") is IndirectObjectEntry)
            {
                contextString = ((this.dictionary.GetItem("Intent") as IndirectObjectEntry).GetOrCreateObject() as PdfString).GetText();
            }
        }
        return contextString;
    }
    /// <summary>
    /// Gets or sets the operate context for this layer.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Identifier(string value)
    {
        if (value == null)
        {
            return;
        }
        if (value.Trim() != "")
        {
            this.dictionary.SetItem("Intent", new PdfString(value));
        }
    }
    /// <summary>
    /// Gets the kind of this layer.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string Kind()
    {
        return "Name";
    }
    /// <summary>
    /// Gets or sets ocg name for this layer.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string Name()
    {
        string name;
        if (this.dictionary.ContainsName("Name"))
        {
            name = (this.dictionary.GetItem("Name") as PdfName).Encoded;
        }
        else
        {
            name = "";
        }
        return name;
    }
    /// <summary>
    /// Gets or sets ocg name for this layer.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Name(string value)
    {
        if (value == null)
        {
            return;
        }
        if (value.Trim() != "")
        {
            this.dictionary.SetItem("Name", new PdfString(value));
        }
    }
    /// <summary>
    /// Determines whether the OCG is drawn or not.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool Visible()
    {
        bool visible;
        if (this.dictionary.ContainsName("Visible"))
        {
            visible = (this.dictionary.GetItem("Visible") as PdfActionState).Enabled;
        }
        else
        {
            visible = true;
        }
        return visible;
    }
    /// <summary>
    /// Determines whether the OCG is drawn or not.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Visible(bool value)
    {
        this.dictionary.SetItem("Visible", new PdfActionState(value));
    }
    #endregion
}
