/*
 * Builds a mail message from an Outlook message through two MessageConverter overrides.
 * ApplyHeaders first loads stored raw header bytes, when present, and then sets subject,
 * description, date, sender and Bcc from single properties, which replaces the loaded values.
 * ApplyContent writes a plain-text body that lists each entry of a recipient collection as
 * unreachable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RenvoNex;
using RenvoNex.Outlook;

internal class RecipientWriter : MessageConverter
{
	public RecipientWriter()
	{
	}

	/// <summary>
	/// Returns a new RecipientWriter each time, so no state is shared between conversions.
	/// </summary>
	public override MessageConverter __n5feceb66ffc86f38d952786c()
	{
		return new RecipientWriter();
	}

	protected override void ApplyHeaders(MailMessage2 message, OutlookMessage2 source)
	{
		// Checks that the key exists in the entries before reading its bytes, and a null entry
		// table skips the header load.
		if (source.GetEntries() != null && source.GetEntries().__nd4735e3a265e16eee03f5971(ConstantTable.zxv))
		{
			byte[] headers = source.GetBytes2(ConstantTable.zxv);
			if (headers != null)
			{
				using (MemoryStream stream = new MemoryStream(headers))
				{
					message.LoadFromStream(stream);
				}
			}
		}
		if (source.__nb17ef6d19c7a5b1ee83b907c() != null)
		{
			message.Subject(source.__nb17ef6d19c7a5b1ee83b907c());
		}
		if (source.__n2c624232cdd221771294dfbb() != null)
		{
			message.SetDescription(source.__n2c624232cdd221771294dfbb());
		}
		DateTime date = DateTime.MinValue;
		if (source.TryGetDateTime(ConstantTable.yyg, ref date))
		{
			message.Date(date);
		}
		// When the first sender value is null, the second is used as both the display name and the
		// address.
		if (source.__n3fdba35f04dc8c462986c992() != null)
		{
			message.From(MailAddress.CreateFromParts(source.__n3fdba35f04dc8c462986c992(), source.__n44cb730c420480a0477b505a(), true));
		}
		else if (source.__n44cb730c420480a0477b505a() != null)
		{
			message.From(MailAddress.CreateFromParts(source.__n44cb730c420480a0477b505a(), source.__n44cb730c420480a0477b505a(), true));
		}
		string address = source.ReadTextByKey(ConstantTable.zrd);
		string name = source.ReadTextByKey(ConstantTable.zqz);
		if (address != null)
		{
			// The clear replaces any Bcc taken from the loaded headers with this one address, and
			// the name falls back to the address.
			message.BccAddresses().Clear();
			if (name == null)
			{
				name = address;
			}
			message.BccAddresses().Add(MailAddress.CreateFromParts(name, address, true));
		}
	}

	/// <summary>
	/// Adds a tab and the display name, or the email address when the name is empty, then " On" and
	/// the formatted date. After that comes a newline, a tab, the recipient's text for key ztd and
	/// a newline.
	/// </summary>
	private void AppendRecipient(OutlookRecipient recipient, MailMessage2 message, StringBuilder builder)
	{
		string displayName = recipient.__n7902699be42c8a8e46fbbb45();
		if (displayName != null && displayName.Length > 0)
		{
			builder.Append("\t").Append(displayName);
		}
		else
		{
			string emailAddress = recipient.__n4b227777d4dd1fc61c6f884f();
			if (emailAddress != null && emailAddress.Length > 0)
			{
				builder.Append("\t").Append(emailAddress);
			}
		}
		DateTime date = message.Date();
		// Zero ticks means DateTime.MinValue, which is treated as no date, so the " On …" suffix
		// is left out.
		if (date.Ticks != 0L)
		{
			builder.Append(" On ").Append(message.Date().ToString("dddd, MMMM dd, yyyy h:mm tt"));
		}
		builder.Append("\n\t").Append(recipient.ReadTextByKey(ConstantTable.ztd)).Append("\n");
	}

	protected override void ApplyContent(MailMessage2 message, OutlookMessage2 source)
	{
		// The body is set only for a non-null, non-empty collection, and otherwise any existing
		// body is left as it is.
		if (source.__n8527a891e224136950ff32ca() != null && source.__n8527a891e224136950ff32ca().Count > 0)
		{
			StringBuilder builder = new StringBuilder(100);
			builder.Append("The following recipient(s) could not be reached:\n");
			using (IEnumerator<IOutlookRecipient> enumerator = source.__n8527a891e224136950ff32ca().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					AppendRecipient((OutlookRecipient)(object)enumerator.Current, message, builder);
				}
			}
			message.PlainBody(builder.ToString());
		}
	}
}
