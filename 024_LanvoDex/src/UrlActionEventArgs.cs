/*
 * Carries one URL action request (URL, action, policy, context, flags, interactive) to handlers,
 * which can cancel it or mark it handled; both Reset overloads let one instance be reused across
 * requests.
 */
using System;
using System.ComponentModel;
using LanvoDex.HtmlConverter.Natives;

internal class UrlActionEventArgs : CancelEventArgs
{
	public Guid ActionContext;
	public ProcessUrlActionFlags UrlActionFlags;
	public bool Handled;
	public bool Interactive;
	public string Url;
	public URLACTION Action;
	public URLPOLICY Policy;

	/// <summary>
	/// Returns every field to its default so a previous request's values never leak into the next.
	/// </summary>
	public void Reset()
	{
		Cancel = false;
		Handled = false;
		Url = string.Empty;
		Action = URLACTION.DOWNLOAD_MIN;
		Policy = URLPOLICY.ALLOW;
		ActionContext = Guid.Empty;
		UrlActionFlags = ProcessUrlActionFlags.PUAF_DEFAULT;
		Interactive = false;
	}

	public void Reset(string url, URLACTION action, URLPOLICY policy, Guid actionContext, ProcessUrlActionFlags urlActionFlags, bool interactive)
	{
		// Cancel and Handled are cleared so an earlier handler's decision does not carry over to
		// this request.
		Cancel = false;
		Handled = false;
		Url = url;
		Action = action;
		Policy = policy;
		ActionContext = actionContext;
		UrlActionFlags = urlActionFlags;
		Interactive = interactive;
	}
}
