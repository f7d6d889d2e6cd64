/*
 * Describes one command option: its name, whether it is a flag or required, and how a value is
 * tested against it. Matches checks excluded values first, then accepted values, both ignoring
 * case, and otherwise defers to the OptionMatcher. A dictionary of argument definitions must be
 * supplied through BuildIndex before Lookup is used, or Lookup throws.
 */
using System;
using System.Collections.Generic;

internal class CommandOption
{
	private string name;

	private bool isFlag;

	private bool isRequired;

	private OptionMatcher matcher;

	private string[] acceptedValues;

	private string[] excludedValues;

	private Dictionary<string, ArgumentDefinition> index;

	public string Name
	{
		get
		{
			return name;
		}
	}

	public OptionMatcher Matcher
	{
		get
		{
			return matcher;
		}
	}

	public bool IsRequired
	{
		get
		{
			return isRequired;
		}
	}

	public bool IsFlag
	{
		get
		{
			return isFlag;
		}
	}

	public CommandOption(string name, bool isFlag, bool isRequired, OptionMatcher matcher, string[] acceptedValues, string[] excludedValues)
	{
		this.name = name;
		this.isFlag = isFlag;
		this.isRequired = isRequired;
		this.matcher = matcher;
		this.acceptedValues = acceptedValues;
		this.excludedValues = excludedValues;
	}

	/// <summary>
	/// The key is uppercased with the invariant culture, so only entries stored under uppercase
	/// keys can be found; a miss returns null.
	/// </summary>
	public ArgumentDefinition Lookup(string key)
	{
		ArgumentDefinition result;
		if (index == null)
		{
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 12));
		}
		index.TryGetValue(key.ToUpperInvariant(), out result);
		return result;
	}

	/// <summary>
	/// The first call adopts the given dictionary itself as the index; later calls merge its values
	/// in by Code, keeping any entry already present with the same code.
	/// </summary>
	public void BuildIndex(Dictionary<string, ArgumentDefinition> definitions)
	{
		if (definitions == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 12));
		}
		if (index == null)
		{
			index = definitions;
			return;
		}
		foreach (ArgumentDefinition item in definitions.Values)
		{
			if (!index.ContainsKey(item.Code))
			{
				index.Add(item.Code, item);
			}
		}
	}

	/// <summary>
	/// An exclusion wins over acceptance: a value in both lists gives false.
	/// </summary>
	public bool Matches(string value, ParseContext context)
	{
		if (excludedValues != null)
		{
			foreach (string excluded in excludedValues)
			{
				if (string.Equals(excluded, value, StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
			}
		}
		if (acceptedValues != null)
		{
			foreach (string accepted in acceptedValues)
			{
				if (string.Equals(accepted, value, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
		}
		return matcher.prf(value, context);
	}
}
