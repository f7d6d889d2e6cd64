/*
 * Keeps an ordered list of sprfm entries, found by the key each returns from f(), and read,
 * replaced or removed by position. The three-int method updates the entry for a key with two more
 * values and ignores unknown keys.
 */
using System.Collections;
using System.Reflection;

 [DefaultMember("Item")]
internal class sprep : IEnumerable
{
	// Fields
	private ArrayList items = new ArrayList();

	//
	// Constructors
	//
	public sprep()
	{
	}

	//
	// Methods
	//
	public IEnumerator GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	public int a(sprfm A_0)
	{
		return this.items.Add(A_0);
	}

	public void a(int A_0, int A_1, int A_2)
	{
		int index = this.a(A_0);
		if (index <= -1)
		{
			return;
		}
		sprfm entry = this.b(index);
		// Each value is passed to a setter when it lies beyond its getter's result, or when that
		// getter returns -1.
		if (A_1 < entry.h() || entry.h() == -1)
		{
			entry.a(A_1);
		}
		if (A_1 > entry.c() || entry.c() == -1)
		{
			entry.b(A_1);
		}
		if (A_2 < entry.e() || entry.e() == -1)
		{
			entry.g(A_2);
		}
		if (A_2 > entry.g() || entry.g() == -1)
		{
			entry.d(A_2);
		}
	}

	public void c(int A_0)
	{
		this.items.RemoveAt(A_0);
	}

	public int a(int A_0)
	{
		for (int i = 0; i < this.b(); i++)
		{
			if (this.b(i).f() == A_0)
			{
				return i;
			}
		}
		return -1;
	}

	public sprfm b(int A_0)
	{
		return this.items[A_0] as sprfm;
	}

	public void a(int A_0, sprfm A_1)
	{
		this.items[A_0] = A_1;
	}

	public int b()
	{
		return this.items.Count;
	}
};
