/*
 * Stores values by key in a Hashtable and, on lookup, falls back to the parent scope when this
 * scope holds no non-null value for the key. A null key reads as null and is ignored on write.
 */
using System.Collections;

internal class PropertyScope : sprᲈ
{
	private readonly Hashtable values = new Hashtable();

	private sprḝ parent;

	public object ᜀ(object key)
	{
		if (key == null)
		{
			return null;
		}

		object value = this.values[key];
		// A key stored with a null value counts as absent, so the parent's value shows through.
		if (value != null || this.Parent() == null)
		{
			return value;
		}

		sprᲈ parentScope = this.Parent().ᜀ();
		if (parentScope == null)
		{
			return value;
		}
		return parentScope.ᜀ(key);
	}

	public void ᜀ(object key, object value)
	{
		if (key == null)
		{
			return;
		}
		this.values[key] = value;
	}

	public sprḝ Parent()
	{
		return this.parent;
	}

	sprḝ sprᲈ.ᜀ()
	{
		return this.Parent();
	}

	public void Parent(sprḝ value)
	{
		this.parent = value;
	}
}
