/*
 * Carries the details of one URL action query as public fields on a cancellable event argument.
 * Reset sets every field, Cancel included, to fixed defaults. Initialize overwrites them all for a
 * new query.
 */
using System;
using System.ComponentModel;
using LanvoDex.HtmlConverter.Natives;

internal class UrlActionEventArgs : CancelEventArgs
{
    public Guid Context;
    public ProcessUrlActionFlags Flags;
    public bool Handled;
    public bool Reserved;
    public string Url;
    public URLACTION ActionType;
    public URLPOLICY Policy;

    public void Reset()
    {
        Cancel = false;
        Handled = false;
        Url = string.Empty;
        ActionType = URLACTION.DOWNLOAD_MIN;
        Policy = URLPOLICY.ALLOW;
        Context = Guid.Empty;
        Flags = ProcessUrlActionFlags.PUAF_DEFAULT;
        Reserved = false;
    }

    /// <summary>
    /// Cancel and Handled are cleared here too, though they are not parameters.
    /// </summary>
    public void Initialize(string url, URLACTION action, URLPOLICY policy, Guid context, ProcessUrlActionFlags flags, bool reserved)
    {
        Cancel = false;
        Handled = false;
        Url = url;
        ActionType = action;
        Policy = policy;
        Context = context;
        Flags = flags;
        Reserved = reserved;
    }
}
