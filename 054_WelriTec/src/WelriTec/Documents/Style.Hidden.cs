// Written from its callers: the w:style flags (ECMA-376 17.7.4: hidden, locked, personal, personalCompose, personalReply, rsid) the WordML style writer reads and the style readers set.
namespace WelriTec.Documents
{
	public abstract partial class Style
	{
		/// <summary>
		/// The style is hidden from the user interface (w:hidden).
		/// </summary>
		internal bool Hidden { get; set; }

		/// <summary>
		/// The style cannot be applied while style locking is on (w:locked).
		/// </summary>
		internal bool Locked { get; set; }

		/// <summary>
		/// The style is an e-mail message style (w:personal), one for composing (w:personalCompose), one for replying (w:personalReply).
		/// </summary>
		internal bool Personal { get; set; }

		internal bool PersonalCompose { get; set; }

		internal bool PersonalReply { get; set; }

		/// <summary>
		/// The revision save id of the session that last changed the style (w:rsid); 0 when none.
		/// </summary>
		internal int Rsid { get; set; }
	}
}
