/// <summary>
/// A MEMBER parameter wrapping a DelegateAddress: the string constructor unquotes its input before
/// building the address, and __n5feceb66ffc86f38d952786c renders the address with ToString through
/// the virtual GetMember.
/// </summary>
internal class MemberProperty : ParameterBase
{
    private DelegateAddress member;

    public virtual DelegateAddress GetMember()
	{
		return member;
	}

    public MemberProperty(string value)
		: this(new DelegateAddress(ValueEscaper.Unquote(value)))
	{
	}

    public MemberProperty(DelegateAddress member)
		: base("MEMBER")
	{
		this.member = member;
	}

    protected internal override string __n5feceb66ffc86f38d952786c()
	{
		return GetMember().ToString();
	}
}
