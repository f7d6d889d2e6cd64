using System;
using System.Collections.Generic;
using System.Collections;

internal partial class ItemRegistry: IEnumerable<CounterContext>
{
	private static ItemRegistry instance;

	public void Register(CounterContext context)
	{
		// Keys are lowercased, so names differing only in case share one entry and a later
		// registration replaces the earlier context.
		string text = context.GetName().ToLower();
		if (tmf.ContainsKey(text))
		{
			tmf[text] = context;
		}
		else
		{
			tmf.Add(text, context);
		}
		context.SetRegistry(this);
	}

	public CounterContext this[string name]
	{
		get
		{
			// Lowercasing here matches Register, so "Foo" finds "foo"; an unknown name returns
			// null instead of throwing.
			name = name.ToLower();
			if (!tmf.ContainsKey(name))
			{
				return null;
			}
			return tmf[name];
		}
	}

	public bool ContainsName(string name)
	{
		return tmf.ContainsKey(name.ToLower());
	}

	public IEnumerator<CounterContext> GetEnumerator()
	{
		// Yields one context per distinct lowercased name.
		return tmf.Values.GetEnumerator();
	}

	IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
