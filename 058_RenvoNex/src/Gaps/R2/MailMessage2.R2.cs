// Members of MailMessage2 that its callers use and no chosen copy declares.
using System.Text;

internal partial class MailMessage2
{
	/// <summary>
	/// IMailMessage: the message encoding (UTF-8 unless one was set).
	/// </summary>
	public Encoding GetEncoding()
	{
		return MessageEncoding();
	}

	/// <summary>
	/// The save options used when the caller gives none.
	/// </summary>
	internal AccessFlags3 BuildOptions()
	{
		return AccessFlags3.None;
	}

	// The alternate views (AlternateViews2) under the names the message-building code uses for them.
	internal DisposableItemList GetAlternateViews()
	{
		return AlternateViews2();
	}

	internal DisposableItemList AlternateViewList()
	{
		return AlternateViews2();
	}

	internal DisposableItemList GetAttachmentParts()
	{
		return AlternateViews2();
	}

	internal DisposableItemList BodyParts()
	{
		return AlternateViews2();
	}

	/// <summary>
	/// IMailbocydaRel: loads the message from a file.
	/// </summary>
	void IMailbocydaRel.Load(string path)
	{
		using (System.IO.FileStream stream = System.IO.File.OpenRead(path))
		{
			Load(stream);
		}
	}
}
