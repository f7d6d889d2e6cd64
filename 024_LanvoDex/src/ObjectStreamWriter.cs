/*
 * Collects the bytes in a container's decrypted data at which NumericParser finds a number start.
 * On Finish, it stores them as the byte array of an ArrayItem typed AutoFillInstruction.
 * TryReadItem marks each match, CollectItem records its byte, and Finish packs them before the
 * base class encodes and finishes.
 */
using System.Collections;
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class ObjectStreamWriter : ContainerBase
{
    private ArrayItem mCharstring;
    private ArrayList mDecodedArray;

    public ObjectStreamWriter(DocumentContext context, ContainerBase parent) : base(context, parent)
    {
        mOpenTokens = new byte[0][];
        mCloseTokens = new byte[][] { Encoding.ASCII.GetBytes("") };
    }

    public ArrayItem Writer
    {
        get
        {
            return mCharstring;
        }

        set
        {
            mCharstring = value;
        }
    }

    /// <summary>
    /// Must run first: mDecodedArray is created only here, and this replaces any ArrayItem set
    /// through Writer.
    /// </summary>
    public override void Initialize()
    {
        mCharstring = new ArrayItem();
        mDecodedArray = new ArrayList();
        base.InitializeState();
    }

    protected override bool TryReadItem(int offset, out byte[] command,
        out int decryptedOffset)
    {
        decryptedOffset = -1;
        command = null;
        if (NumericParser.IsNumberStart(mDecryptedArray, offset))
        {
            decryptedOffset = offset;
            command = new byte[0];
            return true;
        }

        return false;
    }

    protected override void CollectItem(int offset)
    {
        mDecodedArray.Add(mDecryptedArray[offset]);
        base.AddDecodedToCollection(offset);
    }

    protected override void Finish()
    {
        // ToArray(typeof(byte)) needs every collected element to be a byte.
        mCharstring.Value = (byte[])mDecodedArray.ToArray(typeof(byte));
        mCharstring.ItemType = ArrayItemTypeEnum.AutoFillInstruction;

        EncodeDecodedContents(false);
        base.DoFinishSpecializedInit();
    }
}
