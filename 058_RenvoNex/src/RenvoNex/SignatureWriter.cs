/*
 * Writes a tagged command line to the session's writer, with tokens separated by spaces and ending
 * in CRLF, and returns the tag so the server's reply can be matched to it.
 */
namespace RenvoNex
{
	internal class SignatureWriter : AuthCommandBase
	{
		internal SignatureWriter()
		{
		}

		protected override string WriteCommand(MailAuthSession A_0, string A_1)
		{
			// The tag is drawn from the session's read buffer before any byte is written. Byte 32
			// below is an ASCII space between tokens.
			string text = A_0.ReadBuffer().NextTag();
			A_0.GetWriter().Write(text);
			A_0.GetWriter().Write((byte)32);
			A_0.GetWriter().Write(ImapCommandBytes.CopyKeyword);
			A_0.GetWriter().Write((byte)32);
			A_0.GetWriter().Write(A_1);
			A_0.GetWriter().Write(ImapCommandBytes.CrLfBytes);
			return text;
		}

		protected override string WriteCommand(MailAuthSession A_0, bool A_1, string A_2)
		{
			string text = A_0.ReadBuffer().NextTag();
			A_0.GetWriter().Write(text);
			A_0.GetWriter().Write((byte)32);
			// Only when A_1 is true do the UID keyword and its space come before the CopyKeyword
			// bytes.
			if (A_1)
			{
				A_0.GetWriter().Write(ImapCommandBytes.UidKeyword);
				A_0.GetWriter().Write((byte)32);
			}
			A_0.GetWriter().Write(ImapCommandBytes.CopyKeyword);
			A_0.GetWriter().Write((byte)32);
			A_0.GetWriter().Write(A_2);
			A_0.GetWriter().Write(ImapCommandBytes.CrLfBytes);
			return text;
		}
	}
}
