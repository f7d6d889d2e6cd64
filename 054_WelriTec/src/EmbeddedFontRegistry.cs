/*
 * Wraps a GDI+ PrivateFontCollection so fonts can be loaded from files or memory and found by
 * family name or position. Each member that adds or reads fonts first recreates the collection if
 * the field is null, so no extra setup is needed. Lookups read the Families array again on each
 * access instead of keeping a copy.
 */
using System.Collections.Generic;
using System.Drawing.Text;
using System.Drawing;
using WelriTec.Documents;
using FontFamily = System.Drawing.FontFamily;

class EmbeddedFontRegistry : System.IDisposable
{
	private PrivateFontCollection fontCollection;

	public int Count
	{
		get
		{
			return Families.Length;
		}
	}

	private FontFamily[] Families
	{
		get
		{
			if (fontCollection == null)
				fontCollection = new PrivateFontCollection();
			return fontCollection.Families;
		}
	}

	public EmbeddedFontRegistry()
	{
		this.fontCollection = new PrivateFontCollection();
	}

	public void Dispose()
	{
		if (this.fontCollection != null)
		{
			this.fontCollection.Dispose();
		}
	}

	public void LoadFromFile(string path)
	{
		if (this.fontCollection == null)
			this.fontCollection = new PrivateFontCollection();
		this.fontCollection.AddFontFile(path);
	}

	public void LoadFromMemory(System.IntPtr ptr, int FileSize)
	{
		if (this.fontCollection == null)
			this.fontCollection = new PrivateFontCollection();
		this.fontCollection.AddMemoryFont(ptr, FileSize);
	}

	/// <summary>
	/// Matches a case-sensitive substring and returns the first hit, so "Arial" also finds "Arial
	/// Black" if that family comes first. Returns -1 when nothing matches.
	/// </summary>
	public int IndexOfFamily(string FontFamilyName)
	{
		for (int i = 0; i < this.Families.Length; i++)
		{
			if (this.Families[i].Name.Contains(FontFamilyName))
				return i;
		}
		return -1;
	}

	/// <summary>
	/// Returns null instead of throwing for an out-of-range index, so the -1 from a failed
	/// GetFamily lookup becomes null.
	/// </summary>
	public FontFamily FamilyAt(int index)
	{
		if (index >= 0 && this.Families.Length > index)
		{
			return this.Families[index];
		}
		return null;
	}

	public FontFamily GetFamily(string FontFamilyName)
	{
		return this.FamilyAt(this.IndexOfFamily(FontFamilyName));
	}

	/// <summary>
	/// Compares case-insensitively with each family's default name and then with its name in each
	/// language id from ids. Returns the first family that matches either way. ids must not be
	/// null.
	/// </summary>
	public FontFamily FindFamily(string FontFamilyName, List<int> ids)
	{
		string fontLower = FontFamilyName.ToLowerInvariant();
		for (int i = 0; i < this.Families.Length; i++)
		{
			FontFamily fontFamily = this.Families[i];
			if (fontLower.Equals(fontFamily.Name.ToLowerInvariant()))
			{
				return fontFamily;
			}
			if (ids.Count > 0)
			{
				using (List<int>.Enumerator enumerator = ids.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						string fontLower2 = fontFamily.GetName(enumerator.Current).ToLowerInvariant();
						if (fontLower.Equals(fontLower2))
						{
							return fontFamily;
						}
					}
				}
			}
		}
		return null;
	}
}
