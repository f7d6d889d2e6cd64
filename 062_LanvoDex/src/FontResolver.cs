/*
 * Resolves a font request, given either as an existing file path or as a font name, to a loaded
 * font face. BuildFileIndex scans the directory in CachedName and reads each file's four-byte tag:
 * single fonts are indexed by full name and collections by each part's family name. It then groups
 * those (name, path) pairs into fileIndex under normalized keys. FindEntry looks a name up in the
 * FontTable() index, falls back to a name derived from style flags, and narrows the candidates
 * with FilterKeys and style suffixes. OpenResource then picks a loader by file extension and
 * stores the result in Encoding and Metrics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

internal partial class FontResolver
{
	/// <summary>
	/// 根据字体样板信息创建字体
	/// </summary>
	/// <param name="name">字体样板信息</param>
	/// <returns>字体</returns>
	public IFontFace OpenResource(string name)
	{
		IFontFace ret = null;
		// When Encoding already holds a face, the method returns null and loads nothing.
		if (Encoding != null)
			return ret;
		string fp = null;
		if (File.Exists(name))
		{
			fp = name;
		}
		else
		{
			// FindEntry throws ArgumentException when no index key matches, so a name with no
			// candidate font never reaches the extension checks.
			DictionaryEntry de = FindEntry(name);
			fp = (string)de.Value;
		}

		string ex = Path.GetExtension(fp);
		// The .pfa and .afm branches run only for paths found through FindEntry, never for a
		// direct path. A .pfa file is searched for a part named after the request, and an .afm
		// file yields its first part. Any other extension leaves ret null, and Encoding and
		// Metrics are then overwritten with null.
		if (ex.ToLower() == ".pfa" && fp != name)
			ret = OpenEntry(fp, name);
		if (ex.ToLower() == ".afm" && fp != name)
			ret = OpenEntryAt(fp, 0);
		if (ex.ToLower() == ".ttf")
			ret = OpenFile(fp);

		Encoding = ret;
		Metrics = ret as OpenTypeFace;
		return ret;
	}

	/// <summary>
	/// 获得字体的名称
	/// </summary>
	/// <param name="name">字体的名称</param>
	/// <returns>字体的名称</returns>
	static string NormalizeName(string name)
	{
		// Removes hyphens, commas, underscores and spaces, so "Arial-Bold, Italic" becomes
		// "ArialBoldItalic" and several spellings share one index key.
		return name.Replace("-", "").Replace(",", "").Replace("_", "").Replace(" ", "").TrimEnd(' ');
	}

	/// <summary>
	/// 搜索字体
	/// </summary>
	/// <param name="name">字体名称</param>
	/// <returns>匹配的字体(字体名称，完整路径)</returns>
	DictionaryEntry FindEntry(string name)
	{
		string name1 = NormalizeName(name);
		ArrayList fl = null;
		if (FontTable().ContainsKey(name1))
		{
			fl = FontTable()[name1] as ArrayList;
		}
		else
		{
			#region Seach a font for the similar name

			// The fallback tries an exact key equal to the flag-derived name first. Only if none
			// exists does it take the first key that contains that name, in the order the
			// Hashtable enumerates its keys.
			string def = GetFontNameFromFlags(name);
			string sn = string.Empty;
			foreach (object key in FontTable().Keys)
			{
				if (key.ToString().Equals(def))
				{
					sn = key.ToString();
					break;
				}
			}

			if (sn == string.Empty)
			{
				foreach (object key in FontTable().Keys)
				{
					if (key.ToString().Contains(def))
					{
						sn = key.ToString();
						break;
					}
				}
			}
			#endregion

			// If both searches fail, sn stays empty. The Hashtable indexer then returns null for
			// the missing key, which leads to the ArgumentException below.
			fl = FontTable()[sn] as ArrayList;
		}

		if (fl == null)
			throw new ArgumentException(name);

		string fontName = FilterKeys(fl, name);
		if (string.IsNullOrEmpty(fontName))
			return (DictionaryEntry)fl[0];

		// Style suffixes are appended in bold-then-italic order. For example, "Arial" with both
		// styles set becomes "Arialbolditalic" before it is compared with the candidate keys.
		if ((GetStyle() & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
			if (!StringUtil.Matches(fontName, "bold"))
				fontName += "bold";
		if ((GetStyle() & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
			if (!StringUtil.Matches(fontName, "italic"))
				fontName += "italic";

		// The comparison ignores hyphens but is case-sensitive. When no candidate matches, the
		// first entry in the list is used.
		for (int i = 0; i < fl.Count; i++)
		{
			DictionaryEntry de = (DictionaryEntry)fl[i];
			string fn = (string)de.Key;
			fontName = fontName.Replace("-", "");
			fn = fn.Replace("-", "");
			if (fontName.Equals(fn))
				return de;
		}

		return (DictionaryEntry)fl[0];
	}

	/// <summary>
	/// 在搜索字体的集合中搜索匹配的字体
	/// </summary>
	/// <param name="fds">已搜索过的字体的集合</param>
	/// <param name="name">字体名称</param>
	/// <returns>匹配的字体名称</returns>
	string FilterKeys(ArrayList fds, string name)
	{
		// The first pass compares keys and the name with all hyphens stripped, and returns the
		// stripped key on an exact match.
		for (int i = 0; i < fds.Count; i++)
		{
			DictionaryEntry def = (DictionaryEntry)fds[i];
			string fn = (string)def.Key;
			fn = fn.Replace("-", "");
			name = name.Replace("-", "");
			if (name.Equals(fn))
				return fn;
		}

		// fds1 starts as a copy of every candidate key. The next loop removes each key from it
		// unless StringUtil.Includes reports a hyphen in name; in that case the current key is
		// returned at once.
		List<string> fds1 = new List<string>();
		for (int i = 0; i < fds.Count; i++)
		{
			DictionaryEntry def = (DictionaryEntry)fds[i];
			fds1.Add(def.Key.ToString());
		}

		for (int i = 0; i < fds.Count; i++)
		{
			DictionaryEntry def = (DictionaryEntry)fds[i];
			string fn = (string)def.Key;
			if (StringUtil.Includes(name, "-"))
				return fn;
			fds1.Remove(fn);
		}

		foreach (string fn in fds1)
		{
			if (!StringUtil.Includes(fn, "-"))
				continue;
			for (int i = 0; i < fds.Count; i++)
			{
				DictionaryEntry def = (DictionaryEntry)fds[i];
				string key = (string)def.Key;
				if (key.Equals(fn))
					return fn;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// 将字体名称和完整的路径缓存到hash表中
	/// </summary>
	static void BuildFileIndex()
	{
		// The index is built only once, and later calls reuse fileIndex.
		if (fileIndex != null)
			return;
		string path = CachedName;
		if (Directory.Exists(path) == false)
			throw new InvalidOperationException("Global::LanvoDex.Font.Directory.CommonFontDirectory");
		Hashtable names = new Hashtable();
		string[] fonts1 = Directory.GetFiles(path, "*.ttf");
		string[] fonts2 = Directory.GetFiles(path, "*.TTF");
		// Uppercase .TTF files go through IndexFile, which handles both single fonts and
		// collections. Lowercase .ttf files go through IndexDirectory, which indexes only
		// collections.
		foreach (string fn in fonts2)
			IndexFile(names, fn);
		foreach (string fn in fonts1)
			IndexDirectory(names, fn);

		//将字体名称及其样式保存到hash表中
		fileIndex = new Hashtable();
		foreach (DictionaryEntry de in names)
		{
			string fp = (string)de.Key;
			string key = NormalizeName(fp);
			ArrayList al = null;
			if (fileIndex.ContainsKey(key))
				al = (ArrayList)fileIndex[key];
			else
			{
				al = new ArrayList();
				fileIndex.Add(key, al);
			}
			al.Add(de);
		}
	}

	#region 加载字体

	/// <summary>
	/// 将字体名称加载到名称集合中
	/// </summary>
	/// <param name="names">字体名称集合【字体名称，完整的路径】</param>
	/// <param name="fp">完整的字体路径</param>
	static void IndexFile(Hashtable names, string fp)
	{
		FileStreamSource ff = new FileStreamSource(fp);
		using (BigEndianReader fr = new BigEndianReader(ff))
		{
			string tmp = fr.ReadEncodedString(4, "<tag-encoding>");
			if (string.IsNullOrEmpty(tmp))//读取不到数据
				return;

			string version = string.Empty;
			// Each character's numeric code is appended as decimal digits, so codes 65 and 66 give
			// "6566". The result is then compared with the known version strings.
			for (int i = 0; i < tmp.Length; i++)
				version = version + (int)tmp[i];

			if (version == "<sfnt-version-1>" || version == "<sfnt-version-2>")
			{
				FontHandle fkey = new FontHandle(SharedRegistry.Context(), ff);
				IFontFace face = ServiceRegistry.Instance().Factory().LoadWithOptions(fkey, fr);
				// If two files report the same full name, the first file indexed keeps the entry.
				if (!names.ContainsKey(face.FullName()))
					names.Add(face.FullName(), fp);
			}
			else if (tmp.ToLower() == "ntfn")
			{
				IndexStream(names, ff, fr, fp);
			}
		}
	}

	/// <summary>
	/// 将字体集合中的字体名称加载到名称集合中
	/// </summary>
	/// <param name="names">字体名称集合【字体名称，完整的路径】</param>
	/// <param name="fp">完整的字体路径</param>
	static void IndexDirectory(Hashtable names, string fp)
	{
		FileStreamSource ff = new FileStreamSource(fp);
		using (BigEndianReader fr = new BigEndianReader(ff))
		{
			string tmp = fr.ReadEncodedString(4, "<tag-encoding>");
			if (tmp.ToLower() == "ntfn")
				IndexStream(names, ff, fr, fp);
		}
	}

	/// <summary>
	/// Reads the Font names from the table
	/// </summary>
	/// <param name="names">Table to store the font names</param>
	/// <param name="fp">Font file source</param>
	/// <param name="fr">字体读取器</param>
	/// <param name="mainPath">Font file path</param>
	static void IndexStream(Hashtable names, FileStreamSource fp, BigEndianReader fr, string mainPath)
	{
		IPartProvider handle = new FontCollection(fp, fr);
		FontHandle[] fileHandles = handle.Parts();
		FontHandle fileHandle;
		OpenTypeFace parser;
		// Every part of the collection is registered under its family name and mapped to the
		// collection's own path. When a family name repeats, only its first part is registered.
		for (int i = 0; i < fileHandles.Length; i++)
		{
			fileHandle = fileHandles[i];
			parser = ServiceRegistry.Instance().Factory().Load(fileHandle) as OpenTypeFace;
			if (names.ContainsKey(parser.FamilyName()))
			{
				continue;
			}
			names.Add(parser.FamilyName(), mainPath);
		}
	}

	public static IFontFace OpenEntry(string filepath, string resourcename)
	{
		FontHandle cmapkey = null;
		IPartProvider handle = new FontCollection(new FileStreamSource(filepath));
		OpenTypeFace font = null;
		FontHandle[] fileHandles = handle.Parts();
		// The loop does not stop at a match, so when several parts share the name, the last one
		// wins.
		for (int i = 0; i < fileHandles.Length; i++)
		{
			cmapkey = fileHandles[i];
			if (cmapkey.Name() == resourcename)
				font = ServiceRegistry.Instance().Factory().Load(cmapkey) as OpenTypeFace;
		}
		if (font == null)
			throw new ArgumentException("PDF_FONT_NO_FONTFILE");
		return font;
	}

	/// <summary>
	/// 按序号创建字体集合中的字体
	/// </summary>
	public static IFontFace OpenEntryAt(string filepath, int index)
	{
		IPartProvider handle = new FontCollection(new FileStreamSource(filepath));
		OpenTypeFace font = null;
		// An index outside the collection's part array throws from the array access.
		FontHandle cmapkey = handle.Parts()[index];
		font = ServiceRegistry.Instance().Factory().Load(cmapkey) as OpenTypeFace;
		return font;
	}

	/// <summary>
	/// 创建TruteType字体
	/// </summary>
	public static IFontFace OpenFile(string filepath)
	{
		// Single TrueType files are parsed with a FontTableParser created for this call, not with
		// the shared factory used for collections.
		FontTableParser creator = new FontTableParser();
		ResourceFile lf = new ResourceFile(new FileStreamSource(filepath));
		FontHandle fkey = new FontHandle(SharedRegistry.Context(), lf);
		return creator.Load(fkey) as OpenTypeFace;
	}
	#endregion
}
