/*
 * Keeps one registry per thread holding two int-to-string maps that callers fill and read directly
 * through the properties. ContainsValue searches only the primary map, linearly, and stops at the
 * first match.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class NameRegistry
{
	private NameRegistry()
	{
		this.m_primaryNames = new Dictionary<int, string>();
		this.m_secondaryNames = new Dictionary<int, string>();
	}

	internal static NameRegistry Instance
	{
		get
		{
			bool flag = NameRegistry.m_instance == null;
			if (flag)
			{
				NameRegistry.m_instance = new NameRegistry();
			}
			return NameRegistry.m_instance;
		}
	}

	internal Dictionary<int, string> PrimaryNames
	{
		get
		{
			return this.m_primaryNames;
		}
	}

	internal Dictionary<int, string> SecondaryNames
	{
		get
		{
			return this.m_secondaryNames;
		}
	}

	internal bool ContainsValue(string text)
	{
		bool result = false;
		IDictionaryEnumerator enumerator = this.m_primaryNames.GetEnumerator();
		while (enumerator.MoveNext())
		{
			// The comparison is ordinal and case-sensitive; a null stored value throws here, while
			// a null text simply never matches.
			bool flag = ((string)enumerator.Value).Equals(text);
			if (flag)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// ThreadStatic gives each thread its own instance with empty maps, so the unlocked lazy
	/// creation in Instance never races across threads.
	/// </summary>
	[ThreadStatic]
	private static NameRegistry m_instance;

	private Dictionary<int, string> m_primaryNames;

	private Dictionary<int, string> m_secondaryNames;
}
