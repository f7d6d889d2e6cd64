/*
 * Collects the raw bytes that follow its start token into an ArrayItem tagged AutoFillInstruction.
 * GetSecond resets the item and the byte list before the base parse runs, SetFirst appends each
 * consumed byte, and NotifyOwner hands the bytes over. No end tokens are set, and TryMatchToken
 * reports a match only where a number begins.
 */
using System.Collections;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class CharStringCollector : TokenParserNode
{
    private ArrayItem charStrings;
    private ArrayList collectedBytes;

    public CharStringCollector(BinaryPayload payload, TokenParserNode parent) : base(payload, parent)
    {
        int key = 6;
        endTokens = new byte[0][];
        startTokens = new byte[][]{Encoding.ASCII.GetBytes(PdfNamedAction.DecryptString("", key))};
    }

    public ArrayItem CharStrings
    {
        get
        {
            return charStrings;
        }

        set
        {
            charStrings = value;
        }
    }

    public override void GetSecond()
    {
        charStrings = new ArrayItem();
        collectedBytes = new ArrayList();
        base.GetSecond();
    }

    /// <summary>
    /// Reports a zero-length match at index whenever a number starts there. Otherwise position
    /// stays -1 and false is returned.
    /// </summary>
    protected override bool TryMatchToken(int index, out byte[] token, out int position)
    {
        position = -1;
        token = null;
        if (NumberParser.IsNumericAt(content, index))
        {
            position = index;
            token = new byte[0];
            return true;
        }
        return false;
    }

    protected override void SetFirst(int index)
    {
        collectedBytes.Add(content[index]);
        base.SetFirst(index);
    }

    /// <summary>
    /// Copies the gathered bytes into the item in order and deactivates this node before the owner
    /// is told.
    /// </summary>
    protected override void NotifyOwner()
    {
        charStrings.Value = (byte[])collectedBytes.ToArray(typeof(byte));
        charStrings.ItemType = ArrayItemTypeEnum.AutoFillInstruction;
        SetActive(false);
        base.NotifyOwner();
    }
}
