using System.IO;

abstract class VariableLengthRecord : Record
{
    private int options;

    /// <summary>
    /// Initializes state from the specified reader.
    /// </summary>
    /// <param name="reader">The reader.</param>
    internal abstract void ReadPayload(BinaryReader reader);
    /// <summary>
    /// Saves itself to the specified writer.
    /// </summary>
    /// <param name="writer">The writer.</param>
    internal abstract void WritePayload(BinaryWriter writer);
    /// <summary>
    /// Initializes a new instance of the <see cref="VariableLengthRecord"/> class.
    /// </summary>
    /// <param name="Identifier">The identifier.</param>
    /// <param name="Options">The options.</param>
    protected VariableLengthRecord(int Identifier, int Options) : base(Identifier)
    {
        options = Options;
    }
    /// <summary>
    /// Gets a value indicating whether this instance is variable length record.
    /// </summary>
    /// <value>
    /// 	<see langword="true"/> if this is a variable length record; otherwise, <see langword="false"/>.
    /// </value>
    internal override bool IsVariableLength
    {
        get
        {
            return true;
        }
    }
    /// <summary>
    /// Gets the payload size.
    /// </summary>
    internal override int PayloadSize
    {
        get
        {
            return 0;
        }
    }
    /// <summary>
    /// Gets or sets the options.
    /// </summary>
    internal int Options
    {
        get
        {
            return options;
        }
        set
        {
            options = value;
        }
    }
}
