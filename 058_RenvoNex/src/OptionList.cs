using System;
using System.Collections;
using System.Text;

/// <summary>
/// Ordered list of parameters whose names match case-insensitively; duplicates are allowed and
/// insertion order is kept.
/// </summary>
internal class OptionList
{
	private ArrayList items;

	public virtual bool IsEmpty
	{
		get
		{
			return this.items.Count == 0;
		}
	}

	public OptionList() : this(false)
	{
	}

	internal OptionList(bool flag)
	{
		this.items = new ArrayList();
	}

	/// <summary>
	/// Clones every entry of source first; when empty is true the clones are dropped and the list
	/// starts empty.
	/// </summary>
	public OptionList(OptionList source, bool empty)
	{
		this.items = new ArrayList();
		IEnumerator enumerator = source.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ParameterBase parameter = (ParameterBase)enumerator.Current;
			this.items.Add(parameter.Clone());
		}
		if (empty)
		{
			this.items = new ArrayList();
		}
	}

	/// <summary>
	/// Each entry is preceded by ';', so two entries give ";a=1;b=2" and an empty list gives "".
	/// </summary>
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		IEnumerator enumerator = this.items.GetEnumerator();
		while (enumerator.MoveNext())
		{
			stringBuilder.Append(';');
			stringBuilder.Append(enumerator.Current.ToString());
		}
		return stringBuilder.ToString();
	}

	public ParameterBase FindByName(string name)
	{
		IEnumerator enumerator = this.items.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ParameterBase parameter = (ParameterBase)enumerator.Current;
			// Returns the first match only, or null when no entry has the name.
			if (string.Compare(name, parameter.GetName(), true) == 0)
			{
				return parameter;
			}
		}
		return null;
	}

	/// <summary>
	/// The result shares the same parameter objects, so changing them changes this list too.
	/// </summary>
	public OptionList FilterByName(string name)
	{
		OptionList list = new OptionList();
		IEnumerator enumerator = this.items.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ParameterBase parameter = (ParameterBase)enumerator.Current;
			if (string.Compare(parameter.GetName(), name, true) == 0)
			{
				list.Add(parameter);
			}
		}
		return list;
	}

	public bool Add(ParameterBase parameter)
	{
		return this.items.Add(parameter) >= 0;
	}

	public bool AddOrReplace(ParameterBase parameter)
	{
		if (parameter == null)
		{
			return false;
		}
		// Enumerates a separate filtered list, so removing from items during the loop does not
		// disturb it.
		IEnumerator enumerator = this.FilterByName(parameter.GetName()).GetEnumerator();
		while (enumerator.MoveNext())
		{
			this.Remove((ParameterBase)enumerator.Current);
		}
		// The new entry goes to the end, not to the position of the replaced one.
		return this.Add(parameter);
	}

	public IEnumerator GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	public bool Remove(ParameterBase parameter)
	{
		bool result = this.items.Contains(parameter);
		this.items.Remove(parameter);
		return result;
	}

	/// <summary>
	/// Removes and returns only the first match; later duplicates stay.
	/// </summary>
	public ParameterBase TakeByName(string name)
	{
		ParameterBase result = null;
		int num = -1;
		for (int i = 0; i < this.items.Count; i++)
		{
			result = (ParameterBase)this.items[i];
			if (string.Compare(result.GetName(), name, true) == 0)
			{
				num = i;
				break;
			}
		}
		if (num > -1)
		{
			this.items.RemoveAt(num);
			return result;
		}
		return null;
	}

	public void RemoveByName(string name)
	{
		OptionList list = this.FilterByName(name);
		foreach (object value in list.items)
		{
			this.items.Remove(value);
		}
	}

	public int Count
	{
		get
		{
			return this.items.Count;
		}
	}

	internal static OptionList Parse(string[] entries)
	{
		OptionList result = new OptionList();
		OptionFactory factory = OptionFactory.GetInstance();
		string[] array = entries;
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i];
			if (!string.IsNullOrEmpty(text))
			{
				int num = text.IndexOf('=');
				string name;
				if (num < 0)
				{
					name = text;
				}
				else
				{
					name = text.Substring(0, num);
				}
				string value;
				// "a" and "a=" both yield an empty value; "a=b=c" splits at the first '=', giving
				// value "b=c".
				if (num < 0 || num >= text.Length - 1)
				{
					value = string.Empty;
				}
				else
				{
					value = text.Substring(num + 1);
				}
				result.Add(factory.Create(name, value));
			}
		}
		return result;
	}
}
