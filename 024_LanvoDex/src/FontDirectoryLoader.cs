/*
 * Collects font file paths from the platform's font directories and wraps each one in a
 * FontFileItem. GetFontDirectories chooses the directory list by platform. LoadFonts lists the
 * files in each existing directory and stores each path as a dictionary key, so repeated paths
 * collapse into one entry. On Windows it also adds registered fonts to that dictionary, then wraps
 * each key. Any exception gives an empty array rather than a partial list.
 */
using System;
using System.IO;
using System.Web;
using Spire.License;
using LanvoDex.Widget;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;
using LanvoDex.FormFields;
using System.Collections.Generic;
using System.Collections.Specialized;

internal class FontDirectoryLoader : FontLoaderBase
{
	internal override FontFile[] LoadFonts()
	{
		try
		{
			IDictionary dictionary = DictionaryFactory.CreateDictionary();
			string[] array = GetFontDirectories();
			for (int i = 0; i < array.Length; i++)
			{
				string path = array[i];
				// Blank or nonexistent directories are skipped so that one bad entry does not stop
				// the scan.
				if (!StringHelper.HasText(path) || !Directory.Exists(path))
				{
					continue;
				}
				StringEnumerator enumerator = StringHelper.GetFiles(path, true).GetEnumerator();
				while (enumerator.MoveNext())
				{
					string text = enumerator.Current;
					// The path serves as both key and value, so a file reached twice is kept once.
					dictionary[text] = text;
				}
			}
			if (PlatformHelper.GetPlatform() == LanvoDex.General.Paper.Base.Platform.Windows)
			{
				// Registered fonts go into the same dictionary, so any that match scanned paths
				// merge with them.
				PlatformHelper.AddRegisteredFonts(dictionary);
			}
			ArrayList arrayList = new ArrayList();
			IEnumerator enumerator2 = dictionary.Keys.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					string fileName = (string)enumerator2.Current;
					arrayList.Add(new FontFileItem(fileName));
				}
			}
			finally
			{
				// The enumerator is disposed only if it implements IDisposable, as a foreach loop
				// would do.
				IDisposable disposable = enumerator2 as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return (FontFile[])arrayList.ToArray(typeof(FontFile));
		}
		catch (Exception)
		{
			return new FontFile[0];
		}
	}

	internal static string[] GetFontDirectories()
	{
		switch (PlatformHelper.GetPlatform())
		{
		case LanvoDex.General.Paper.Base.Platform.Windows:
			return new string[1] { PlatformHelper.GetWindowsFontDirectory() };
		case LanvoDex.General.Paper.Base.Platform.Unix:
			return PlatformHelper.GetUnixFontDirectories();
		case LanvoDex.General.Paper.Base.Platform.MacOS:
			return new string[1] { LanvoDex.Actions.PdfNamedAction.b("복뿈뎍뼗됙뚛럝럟떡렣믥랧렩몫럭蘯⾱旳뺵", 9) };
		// An unrecognised platform has no directories and adds no registered fonts, so LoadFonts
		// returns an empty array.
		default:
			return new string[0];
		}
	}
}
