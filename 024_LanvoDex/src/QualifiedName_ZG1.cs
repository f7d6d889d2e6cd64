/*
 * Holds a prefix, local name and namespace URI tied to a Document2 (ajkt), computing the full name
 * and namespace lazily and caching them. FullName joins prefix and local name through the
 * document's shared table under a lock. NamespaceUri asks the document to resolve the prefix.
 * TryResolve folds an unknown prefix into the local name.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Events;

internal partial class QualifiedName
{
	private string localName;

	private string fullName;

	private string namespaceUri;

	private string prefix;

	internal QualifiedName(string prefixName, string name, string uri, Document2 document)
	{
		prefix = prefixName;
		localName = name;
		namespaceUri = uri;
		ajkt = document;
	}

	public string LocalName()
	{
		return localName;
	}

	public string FullName()
	{
		if (fullName == null)
		{
			// An empty local name yields just the prefix and an empty prefix yields just the local
			// name; neither path uses the shared table.
			if (localName.Length <= 0)
			{
				fullName = prefix;
			}
			else if (prefix.Length <= 0)
			{
				fullName = localName;
			}
			else
			{
				// The lock guards the shared table while the joined text is added, and the result
				// of Add becomes the cached full name.
				lock (ajkt.ajlt())
				{
					string text = prefix + ",." + localName;
					fullName = ajkt.ajlt().Add(text);
					return fullName;
				}
			}
		}
		return fullName;
	}

	public string NamespaceUri()
	{
		if (namespaceUri == null)
		{
			// A null result stays null, so the lookup runs again on the next call.
			namespaceUri = Scope().jnh(Prefix());
		}
		return namespaceUri;
	}

	public Document2 Scope()
	{
		return ajkt;
	}

	public string Prefix()
	{
		return prefix;
	}

	public void SetPrefix(string value)
	{
		prefix = value;
	}

	public bool TryResolve()
	{
		// Succeeds at once when the document accepts the namespace or ajlw() begins with
		// Keywords.DoubleColon.
		if (ajkt.jng(NamespaceUri()) || ajkt.ajlw().StartsWith(Keywords.DoubleColon, StringComparison.Ordinal))
		{
			return true;
		}
		if (!string.IsNullOrEmpty(Prefix()))
		{
			// With no namespace for the prefix, the prefix merges into the local name, the empty
			// prefix is kept and the namespace is cleared for later re-resolution.
			if (string.IsNullOrEmpty(Scope().ajlu().LookupNamespace(Prefix())))
			{
				string text2 = (localName = string.Format(Keywords.Star, prefix, localName));
				fullName = text2;
				prefix = "";
				namespaceUri = null;
				return false;
			}
			return true;
		}
		return true;
	}
}
