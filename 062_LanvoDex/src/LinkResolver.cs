/*
 * Turns a url into a full address by putting PathPrefix in front of it unless the url already
 * contains that prefix.
 */
using LanvoDex.Actions;
using System;

internal class LinkResolver
{
	private string url;
	internal Type OwnerType;
	internal string PathPrefix;
	public LinkResolver(string url, Type ownerType, string pathPrefix)
	{
		this.url = url;
		this.OwnerType = ownerType;
		this.PathPrefix = pathPrefix;
	}
	internal string ResolveUrl()
	{
		int key = 19;
		// Leading slashes are stripped first, so a prefix "/docs" matches any url containing
		// "docs".
		if (this.url.IndexOf(this.PathPrefix.TrimStart(new char[]
		{
			'/'
		})) >= 0)
		{
			return this.url;
		}
		// The result joins the prefix, the string returned by DecryptString and the url.
		return this.PathPrefix + PdfNamedAction.DecryptString("", key) + this.url;
	}
}
