using System;

/// <summary>
/// Event data carrying a mail message
/// </summary>
class ResponseEventArgs : EventArgs
{
	/// <summary>
	/// Holds the message given to the constructor; this class never copies it.
	/// </summary>
	private readonly MailMessage2 m_value;

	/// <summary>
	/// Instantiates object containing the message
	/// </summary>
	/// <param name="value">The message</param>
	public ResponseEventArgs(MailMessage2 value)
	{
		m_value = value;
	}

	/// <summary>
	/// Gets the message
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public MailMessage2 Response()
	{
		return m_value;
	}
}
