using System.Text;
using LanvoDex.Actions;

/// <summary>
/// Collects the bytes found between the start and end markers as ASCII text.
/// </summary>
internal class StringPageWriter : PatternNode
{
    #region Fields
    private string value;
    private StringBuilder tempValue;
    #endregion


    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="StringPageWriter"/> class.
    /// </summary>
    /// <param name="page">The parent node.</param>
    public StringPageWriter(PatternNode page, byte[] data)
        : base(page ,data)
    {
        string ss = "";
        SetFinished(true);
        StartMarkers = new byte[][] { Encoding.ASCII.GetBytes(PdfNamedAction.b(ss, 11)) };
        EndMarkers = new byte[][] { Encoding.ASCII.GetBytes(PdfNamedAction.b(ss, 11)) };
        tempValue = new StringBuilder();
    }
    #endregion


    #region Propties
    /// <summary>
    /// Gets or sets the collected text.
    /// </summary>
    public string Value
    {
        get { return value; }
        set { this.value = value; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// reset resource.
    /// </summary>
    public override void Reset()
    {
        value = null;
        tempValue = new StringBuilder();
        base.Reset();
    }
    protected override void AdvancePosition(int ch)
    {
        tempValue.Append(Encoding.ASCII.GetString(new byte[] { Data[ch] }));
        base.AdvancePosition(ch);
    }
    protected override void NotifyOwner()
    {
        value = tempValue.ToString();
        base.NotifyOwner();
    }
    #endregion
}
