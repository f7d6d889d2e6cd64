/*
 * Carries the details of a URL action to event handlers. Set and Reset both clear Cancel and
 * IsHandled, so a reused instance starts fresh for each event.
 */
#region Using directives

using System;
using System.ComponentModel;
using LanvoDex.HtmlConverter.Natives;

#endregion

#region Events
internal class UrlActionEventArgs : CancelEventArgs
{
	public Guid ContextId;

	public ProcessUrlActionFlags ActionFlags;

	public bool IsHandled;

	public bool IsAllowed;

	public string Url;

	public URLACTION ActionType;

	public URLPOLICY Policy;

	/// <summary>
	/// Reset puts every field back to a default, including an empty URL, an ALLOW policy and
	/// IsAllowed false.
	/// </summary>
	public void Reset()
	{
		Cancel = false;
		IsHandled = false;
		Url = string.Empty;
		ActionType = URLACTION.DOWNLOAD_MIN;
		Policy = URLPOLICY.ALLOW;
		ContextId = System.Guid.Empty;
		ActionFlags = ProcessUrlActionFlags.PUAF_DEFAULT;
		IsAllowed = false;
	}

	public void Set(string url, URLACTION urlAction, URLPOLICY policy, Guid contextId, ProcessUrlActionFlags flags, bool allowed)
	{
		Cancel = false;
		IsHandled = false;
		Url = url;
		ActionType = urlAction;
		Policy = policy;
		ContextId = contextId;
		ActionFlags = flags;
		IsAllowed = allowed;
	}
}
#endregion
