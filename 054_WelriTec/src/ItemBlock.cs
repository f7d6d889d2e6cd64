using System.IO;
using System.Collections;

/// <summary>
/// Provides methods and properties for a block of linked items.
/// </summary>
internal class ItemBlock
{
    private const int DefaultGroupShapeContentLength = 12;

	private readonly FieldKind type;
	private readonly int shapeObjectsStartPosition;
	private readonly int shapeObjectsEndPosition;
	private readonly string shapeName;
	private readonly int dataLength;
	private readonly ArrayList shapeObjectsContent = new ArrayList();

	/// <summary>
	/// Initializes a new instance of the <see cref="ItemBlock"/> class.
	/// </summary>
	/// <param name="type">The kind.</param>
	/// <param name="shapeObjectsStartPosition">The first code.</param>
	/// <param name="shapeObjectsEndPosition">The second code.</param>
	/// <param name="shapeName">The text.</param>
	internal ItemBlock(FieldKind type, int shapeObjectsStartPosition, 
        int shapeObjectsEndPosition, string shapeName)
	{
        this.type = type;
        this.shapeObjectsStartPosition = shapeObjectsStartPosition;
        this.shapeObjectsEndPosition = shapeObjectsEndPosition;
        this.shapeName = shapeName;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ItemBlock"/> class.
	/// </summary>
	/// <param name="reader">The memory stream reader.</param>
	internal ItemBlock(BinaryReader reader)
	{
        reader.ReadInt16(); 

        this.dataLength = reader.ReadInt32();

        this.shapeObjectsStartPosition = reader.ReadInt32();
        this.shapeObjectsEndPosition = reader.ReadInt32();
        this.type = (FieldKind)reader.ReadInt32();

        int shapeCount = reader.ReadInt32();

        int shapeLay = reader.ReadInt32();
        for (int i = 0; i < shapeCount; i++)
        {
            shapeObjectsContent.Add(new LinkTarget(reader));
        }
        if(0 < shapeLay)
        {
            shapeName = StringCodec.uqr(reader,shapeLay);
        }
	}

    internal void WriteTo(BinaryWriter writer, int length)
    {
        writer.Write((short)DefaultGroupShapeContentLength);

        writer.Write(length);

        writer.Write(shapeObjectsStartPosition);
        writer.Write(shapeObjectsEndPosition);
        writer.Write((int)Kind);
        writer.Write(shapeObjectsContent.Count);
        if (SupportUtils.HasText(shapeName))
        {
            writer.Write(shapeName.Length * 2 + 2);
        }
        else
        {
            writer.Write((int)0);
        }
        
        foreach (LinkTarget sift in shapeObjectsContent)
        {
            sift.dmz(writer);
        }
        if (SupportUtils.HasText(shapeName))
        {
            StringCodec.uqs(shapeName, writer);
        }
    }

	/// <summary>
	/// Gets the kind.
	/// </summary>
	/// <value>The kind.</value>
	internal FieldKind Kind
	{
		get 
        {
            return type;
        }
	}

	/// <summary>
	/// Gets the first code.
	/// </summary>
	/// <value>The first code.</value>
	internal int FirstCode
	{
		get 
        {
            return shapeObjectsStartPosition;
        }
	}

	/// <summary>
	/// Gets the second code.
	/// </summary>
	/// <value>The second code.</value>
	internal int SecondCode
	{
		get 
        {
            return shapeObjectsEndPosition;
        }
	}

	/// <summary>
	/// Gets the text.
	/// </summary>
	/// <value>The text, or an empty string.</value>
	internal string Text
	{
		get 
        {
            if (!SupportUtils.HasText(shapeName))
            {
                return string.Empty;
            }
            else
            {
                return shapeName;
            }
        }
	}

	/// <summary>
	/// Gets the items.
	/// </summary>
	/// <value>The items.</value>
	internal ArrayList Items
	{
		get 
        {
            return shapeObjectsContent;
        }
	}

    /// <summary>
    /// Gets the flags.
    /// </summary>
    /// <value>The flags.</value>
    internal int Flags
    {
        get 
        {
            return dataLength;
        }
    }
}
