using System;

/// <summary>
/// Carries a name, a handled flag and optional detail strings and validation exception between
/// event raisers and handlers; handled starts false, while details and message stay null until set.
/// </summary>
internal class MailEventArgs : EventArgs
{
	public MailEventArgs(string name)
	{
		this.name = name;
	}

	public string Name()
	{
		return name;
	}

	public bool IsHandled()
	{
		return handled;
	}

	public void SetHandled(bool value)
	{
		handled = value;
	}

	internal string[] Details()
	{
		return details;
	}

	internal void SetDetails(string[] value)
	{
		details = value;
	}

	public EmailValidationException Message()
	{
		return message;
	}

	public void SetMessage(EmailValidationException value)
	{
		message = value;
	}

	private string name;

	private bool handled;

	private string[] details;

	private EmailValidationException message;
}
