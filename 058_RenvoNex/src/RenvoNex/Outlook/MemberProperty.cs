/*
 * MEMBER property that stores a MailAddress2 and renders it through ToString; a string argument is
 * first unquoted by FieldCodec and then wrapped in an address.
 */
namespace RenvoNex.Outlook
{
	internal class MemberProperty : TextProperty2
	{
		public virtual MailAddress2 GetMember()
		{
			return this.member;
		}

		public MemberProperty(string value) : this(new MailAddress2(FieldCodec.Unquote(value)))
		{
		}

		public MemberProperty(MailAddress2 member) : base("MEMBER")
		{
			this.member = member;
		}

		protected internal override string GetValue()
		{
			return this.GetMember().ToString();
		}

		private MailAddress2 member;
	}
}
