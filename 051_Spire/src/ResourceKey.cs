using Spire.DataExport.Common;

internal class ResourceKey
{
    private ushort firstCode;

    private ushort secondCode;

    private ushort thirdCode;

    private ushort fourthCode;

    public ResourceKey(ushort first, ushort second, ushort third, ushort fourth)
    {

        this.firstCode = first;
        this.secondCode = second;
        this.thirdCode = third;
        this.fourthCode = fourth;
    }

    /// <summary>
    /// Determines whether the second, third and fourth codes of the specified key equal those of this key.
    /// </summary>
    /// <param name="other">The key to compare with.</param>
    /// <returns>
    /// 	<c>true</c> if the codes match; otherwise, <c>false</c>.
    /// </returns>
    public bool MatchesKey(ResourceKey other)
    {
        if (this.thirdCode != other.ThirdCode)
        {
            return false;
        }

        if (this.secondCode != other.SecondCode)
        {
            return false;
        }

        return this.fourthCode == other.FourthCode;
    }

    public ushort FirstCode
    {
        get { return this.firstCode; }
        set { this.firstCode = value; }
    }

    public ushort SecondCode
    {
        get { return this.secondCode; }
        set { this.secondCode = value; }
    }

    public ushort ThirdCode
    {
        get { return this.thirdCode; }
        set { this.thirdCode = value; }
    }

    public ushort FourthCode
    {
        get { return this.fourthCode; }
        set { this.fourthCode = value; }
    }
}
