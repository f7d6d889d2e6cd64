using System;
using LanvoDex.HtmlConverter.Natives;

/// <summary>
/// Carries one URL action request with cancel support. Reset and Initialize both clear Cancel and
/// Handled, so a reused instance keeps no earlier outcome.
/// </summary>
internal class UrlActionEventArgs : System.ComponentModel.CancelEventArgs
{
	public Guid Context;

	public ProcessUrlActionFlags Flags;

	public Boolean Handled;

	public Boolean Reserved;

	public String Url;

	public URLACTION Action;

	public URLPOLICY Policy;

	/// <summary>
	/// Sets the defaults: empty URL and context, DOWNLOAD_MIN action, ALLOW policy and default
	/// flags.
	/// </summary>
	public void Reset()
	{
		Cancel = false;
		Handled = false;
		Url = String.Empty;
		Action = URLACTION.DOWNLOAD_MIN;
		Policy = URLPOLICY.ALLOW;
		Context = Guid.Empty;
		Flags = ProcessUrlActionFlags.PUAF_DEFAULT;
		Reserved = false;
	}

	public void Initialize(String url, URLACTION action, URLPOLICY policy, Guid context, ProcessUrlActionFlags flags, Boolean reserved)
	{
		Cancel = false;
		Handled = false;
		Url = url;
		Action = action;
		Policy = policy;
		Context = context;
		Flags = flags;
		Reserved = reserved;
	}
}
