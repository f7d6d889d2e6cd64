using WelriTec.Documents;

internal class GroupControlProperties : SdtControlProperties
{
    internal override SdtType GroupType
    {
        get
        {
            return SdtType.Group;
        }
    }
    public GroupControlProperties()
    {
    }
}
