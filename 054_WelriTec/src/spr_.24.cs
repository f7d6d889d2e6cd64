/*
 * Reads a settings element through the reader held by a context and applies each recognised child
 * to the document's settings, view setup, footnote and endnote options, compatibility options,
 * variables and note separators. The entry method loops until the reader reports the end of the
 * enclosing element. It maps each child name to an index through a dictionary that is built on
 * first use and cached in a static field of aeg, then switches on that index. Children whose name
 * is null or not in the map are passed to reader.ᜂ instead. Nested groups go to private helpers
 * that walk attributes with reader.ᜧ, or to the second ᜀ overload, which repeats the same
 * lookup-and-switch pattern with its own cache; the three caches ᠸ, ᠹ and ᠺ persist across calls
 * and documents.
 */
using System.Collections.Generic;

using WelriTec;
using WelriTec.Formatting;

/// <summary>
/// Every member is static, and the private constructor keeps the class from being instantiated.
/// </summary>
internal class spr᪰
{
	private spr᪰()
	{
	}

	/// <summary>
	/// Walks the child elements until reader.ᜃ returns false for the enclosing element name and
	/// stores each recognised value. A child name that appears twice is applied twice, so the later
	/// value overwrites the earlier one.
	/// </summary>
	internal static void ᜀ(yg context)
	{
		// Each method passes its own key to BookmarkStart.b with every literal, so a lookup line
		// moved into another method is called with a different key.
		int stringKey = 10;
		spr᳢ reader = context.ᜏ();
		Document document = context.__n72e339a6c48df2d7f70e5ceb();
		wh settings = document.Settings;
		ViewSetup viewSetup = document.ViewSetup;
		// This runs before any child is read, so it acts on the compatibility object before case
		// 61 applies values read from the document.
		settings.ᜃ().ᜦ();
		wi compatibility = document.Settings.ᜃ();
		// Cleared up front so the field ends true only when case 53 reads it as true; a document
		// without that child leaves it false.
		settings.ᝏ = false;
		while (reader.ᜃ(BookmarkStart.b("", stringKey)))
		{
			string name = reader.ᜭ();
			int index;
			// A null name is skipped before the lookup because Dictionary.TryGetValue throws
			// ArgumentNullException for a null key.
			if (name == null)
			{
				reader.ᜂ();
				continue;
			}
			// The map is built on the first non-null name and kept for every later call. Its
			// indices 0 to 71 match the switch cases one to one, so adding a child needs both a
			// dictionary entry and a case. The capacity of 72 equals the entry count.
			if (aeg.ᠸ == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(72);
				dictionary.Add(BookmarkStart.b("", stringKey), 0);
				dictionary.Add(BookmarkStart.b("", stringKey), 1);
				dictionary.Add(BookmarkStart.b("", stringKey), 2);
				dictionary.Add(BookmarkStart.b("", stringKey), 3);
				dictionary.Add(BookmarkStart.b("", stringKey), 4);
				dictionary.Add(BookmarkStart.b("", stringKey), 5);
				dictionary.Add(BookmarkStart.b("", stringKey), 6);
				dictionary.Add(BookmarkStart.b("", stringKey), 7);
				dictionary.Add(BookmarkStart.b("", stringKey), 8);
				dictionary.Add(BookmarkStart.b("", stringKey), 9);
				dictionary.Add(BookmarkStart.b("", stringKey), 10);
				dictionary.Add(BookmarkStart.b("", stringKey), 11);
				dictionary.Add(BookmarkStart.b("", stringKey), 12);
				dictionary.Add(BookmarkStart.b("", stringKey), 13);
				dictionary.Add(BookmarkStart.b("", stringKey), 14);
				dictionary.Add(BookmarkStart.b("", stringKey), 15);
				dictionary.Add(BookmarkStart.b("", stringKey), 16);
				dictionary.Add(BookmarkStart.b("", stringKey), 17);
				dictionary.Add(BookmarkStart.b("", stringKey), 18);
				dictionary.Add(BookmarkStart.b("", stringKey), 19);
				dictionary.Add(BookmarkStart.b("", stringKey), 20);
				dictionary.Add(BookmarkStart.b("", stringKey), 21);
				dictionary.Add(BookmarkStart.b("", stringKey), 22);
				dictionary.Add(BookmarkStart.b("", stringKey), 23);
				dictionary.Add(BookmarkStart.b("", stringKey), 24);
				dictionary.Add(BookmarkStart.b("", stringKey), 25);
				dictionary.Add(BookmarkStart.b("", stringKey), 26);
				dictionary.Add(BookmarkStart.b("", stringKey), 27);
				dictionary.Add(BookmarkStart.b("", stringKey), 28);
				dictionary.Add(BookmarkStart.b("", stringKey), 29);
				dictionary.Add(BookmarkStart.b("", stringKey), 30);
				dictionary.Add(BookmarkStart.b("", stringKey), 31);
				dictionary.Add(BookmarkStart.b("", stringKey), 32);
				dictionary.Add(BookmarkStart.b("", stringKey), 33);
				dictionary.Add(BookmarkStart.b("", stringKey), 34);
				dictionary.Add(BookmarkStart.b("", stringKey), 35);
				dictionary.Add(BookmarkStart.b("", stringKey), 36);
				dictionary.Add(BookmarkStart.b("", stringKey), 37);
				dictionary.Add(BookmarkStart.b("", stringKey), 38);
				dictionary.Add(BookmarkStart.b("", stringKey), 39);
				dictionary.Add(BookmarkStart.b("", stringKey), 40);
				dictionary.Add(BookmarkStart.b("", stringKey), 41);
				dictionary.Add(BookmarkStart.b("", stringKey), 42);
				dictionary.Add(BookmarkStart.b("", stringKey), 43);
				dictionary.Add(BookmarkStart.b("", stringKey), 44);
				dictionary.Add(BookmarkStart.b("", stringKey), 45);
				dictionary.Add(BookmarkStart.b("", stringKey), 46);
				dictionary.Add(BookmarkStart.b("", stringKey), 47);
				dictionary.Add(BookmarkStart.b("", stringKey), 48);
				dictionary.Add(BookmarkStart.b("", stringKey), 49);
				dictionary.Add(BookmarkStart.b("", stringKey), 50);
				dictionary.Add(BookmarkStart.b("", stringKey), 51);
				dictionary.Add(BookmarkStart.b("", stringKey), 52);
				dictionary.Add(BookmarkStart.b("", stringKey), 53);
				dictionary.Add(BookmarkStart.b("", stringKey), 54);
				dictionary.Add(BookmarkStart.b("", stringKey), 55);
				dictionary.Add(BookmarkStart.b("", stringKey), 56);
				dictionary.Add(BookmarkStart.b("", stringKey), 57);
				dictionary.Add(BookmarkStart.b("", stringKey), 58);
				dictionary.Add(BookmarkStart.b("", stringKey), 59);
				dictionary.Add(BookmarkStart.b("", stringKey), 60);
				dictionary.Add(BookmarkStart.b("", stringKey), 61);
				dictionary.Add(BookmarkStart.b("", stringKey), 62);
				dictionary.Add(BookmarkStart.b("", stringKey), 63);
				dictionary.Add(BookmarkStart.b("", stringKey), 64);
				dictionary.Add(BookmarkStart.b("", stringKey), 65);
				dictionary.Add(BookmarkStart.b("", stringKey), 66);
				dictionary.Add(BookmarkStart.b("", stringKey), 67);
				dictionary.Add(BookmarkStart.b("", stringKey), 68);
				dictionary.Add(BookmarkStart.b("", stringKey), 69);
				dictionary.Add(BookmarkStart.b("", stringKey), 70);
				dictionary.Add(BookmarkStart.b("", stringKey), 71);
				aeg.ᠸ = dictionary;
			}
			// An unrecognised name is handed to reader.ᜂ and the loop moves on, so unknown
			// children never reach the switch.
			if (!aeg.ᠸ.TryGetValue(name, out index))
			{
				reader.ᜂ();
				continue;
			}
			switch (index)
			{
			case 0:
				settings.ᝩ = reader.ᜉ();
				break;
			case 1:
				settings.ᝥ = reader.ᜉ();
				break;
			// Index 2 is matched but assigns nothing and makes no reader call, unlike the default
			// branch.
			case 2:
				break;
			case 3:
				settings.ᝅ = reader.ᜉ();
				break;
			case 4:
				settings.ᝄ = reader.ᜉ();
				break;
			case 5:
				settings.ᝆ = reader.dyh();
				break;
			case 6:
				settings.iyf = reader.ᜉ();
				break;
			case 7:
				settings.iyc = reader.ᜉ();
				break;
			case 8:
				settings.iyb = reader.ᜉ();
				break;
			case 9:
				settings.iya = reader.ᜉ();
				break;
			case 10:
				settings.iyp = reader.ᜉ();
				break;
			case 11:
				settings.ᝠ = reader.ᜉ();
				break;
			case 12:
				settings.ᝡ = reader.ᜉ();
				break;
			case 13:
				settings.ᝤ = reader.ᜉ();
				break;
			case 14:
				settings.ᝧ = reader.ᜉ();
				break;
			case 15:
				settings.ᝨ = reader.ᜀ(BookmarkStart.b("", stringKey), "");
				break;
			case 16:
				viewSetup.DocumentViewType = fi.ᜂ(reader.dyg());
				break;
			case 17:
				// The zoom child carries its values as attributes, so a helper reads both of them
				// rather than a single value.
				ReadZoom(viewSetup, reader);
				break;
			case 18:
				viewSetup.DoNotDisplayPageBoundaries = reader.ᜉ();
				break;
			case 19:
				viewSetup.DisplayBackgroundShape = reader.ᜉ();
				break;
			case 20:
				settings.iyd = reader.ᜉ();
				break;
			case 21:
				settings.iye = reader.ᜉ();
				break;
			case 22:
				settings.iyg = reader.ᜉ();
				break;
			case 23:
				settings.iyh = reader.ᜉ();
				break;
			case 24:
				settings.ᜟ = reader.ᜉ();
				break;
			case 25:
				settings.ᜠ = reader.ᜉ();
				break;
			case 26:
				settings.ᜡ = reader.ᜉ();
				break;
			case 27:
				settings.ᜢ = reader.ᜉ();
				break;
			case 28:
				settings.ᝦ = reader.ᜉ();
				break;
			case 29:
				settings.ᜣ = reader.ᜉ();
				break;
			case 30:
				// One child fills two settings fields from its attributes.
				ReadPairedValues(settings, reader);
				break;
			case 31:
				viewSetup.FormsDesign = reader.ᜉ();
				break;
			case 32:
				settings.ᜦ = reader.dyg();
				break;
			case 33:
				settings.ᜧ = reader.ᜉ();
				break;
			case 34:
				settings.ᜬ = fi.ᜀ(reader.dyg());
				break;
			// Like index 2, index 35 is recognised but stores nothing.
			case 35:
				break;
			case 36:
				settings.ក = sprᩨ.ᜆ(reader.dyg());
				break;
			case 37:
				settings.ᜮ = reader.ᜉ();
				break;
			case 38:
				ReadDocumentProtection(document, reader);
				break;
			case 39:
				settings.iyk = reader.dyh();
				break;
			case 40:
				settings.iyl = reader.ᜉ();
				break;
			case 41:
				settings.iym = reader.dyh();
				break;
			case 42:
				settings.iyn = reader.dyh();
				break;
			case 43:
				settings.iyo = reader.ᜉ();
				break;
			case 44:
				settings.ᝃ = reader.ᜉ();
				break;
			case 45:
				settings.ᝇ = reader.dyh();
				break;
			case 46:
				settings.ᝈ = reader.dyh();
				break;
			case 47:
				settings.ᝉ = reader.dyh();
				break;
			case 48:
				settings.ᝊ = reader.dyh();
				break;
			case 49:
				// The stored value is the negation of what is read: true read gives ᝋ = false.
				settings.ᝋ = !reader.ᜉ();
				break;
			case 50:
				settings.ᝌ = reader.dyh();
				break;
			case 51:
				settings.ᝍ = reader.dyh();
				break;
			case 52:
				settings.ᝎ = reader.ᜉ();
				break;
			case 53:
				settings.ᝏ = reader.ᜉ();
				break;
			case 54:
				settings.ᝐ = fi.ᜄ(reader.dyg());
				break;
			case 55:
				settings.ᝑ = reader.ᜉ();
				break;
			case 56:
				settings.iyw = reader.ᜉ();
				break;
			case 57:
				// Cases 57 and 58 both call ReadLanguage, which can also write settings.iyx. When
				// both children carry that attribute, the one read later decides iyx.
				settings.iyy = ReadLanguage(reader, settings);
				break;
			case 58:
				settings.iyz = ReadLanguage(reader, settings);
				break;
			case 59:
				// The context is cast to sprΰ, which throws InvalidCastException if it is another
				// yg. The current element's name, from reader.ᜭ, becomes the end marker the nested
				// loop stops at.
				ᜀ((sprΰ)context, reader.ᜭ(), (FormatBase)document.FootnoteOptions);
				break;
			case 60:
				ᜀ((sprΰ)context, reader.ᜭ(), (FormatBase)document.EndnoteOptions);
				break;
			case 61:
				ReadCompatibilityOptions(compatibility, reader);
				break;
			case 62:
				ReadVariables(document.Variables, reader);
				break;
			case 63:
				settings.izb = reader.ᜉ();
				break;
			case 64:
				settings.izc = reader.ᜉ();
				break;
			case 65:
				settings.izd = reader.ᜉ();
				break;
			case 66:
				settings.ize = reader.ᜉ();
				break;
			case 67:
				settings.izf = reader.ᜉ();
				break;
			case 68:
				settings.izg = reader.ᜉ();
				break;
			case 69:
				settings.izh = reader.ᜉ();
				break;
			case 70:
				settings.izi = reader.dyh();
				break;
			case 71:
				settings.izj = ho.ᜄ(reader.dyg());
				break;
			// Every index in the map has a case, so this branch is reached only if the map gains
			// an index without a matching case.
			default:
				reader.ᜂ();
				break;
			}
		}
	}

	/// <summary>
	/// Reads the zoom attributes into the view setup. A property is left unchanged when its
	/// attribute is absent, and a repeated attribute overwrites the earlier one.
	/// </summary>
	private static void ReadZoom(ViewSetup viewSetup, spr᳢ reader)
	{
		int stringKey = 19;
		// Null names are skipped without any further reader call, unlike the element loops, which
		// call reader.ᜂ.
		while (reader.ᜧ())
		{
			string name = reader.ᜭ();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", stringKey))
			{
				viewSetup.ZoomType = fi.ᜁ(reader.ᜪ());
			}
			else if (name == BookmarkStart.b("", stringKey))
			{
				viewSetup.ZoomPercent = reader.ᜩ();
			}
		}
	}

	/// <summary>
	/// Returns the value of one attribute, or string.Empty when it is absent. As a side effect it
	/// may set settings.iyx from another attribute, so the caller receives one value while a second
	/// lands on the settings object.
	/// </summary>
	private static string ReadLanguage(spr᳢ reader, wh settings)
	{
		int stringKey = 8;
		string result = string.Empty;
		while (reader.ᜧ())
		{
			string name = reader.ᜭ();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", stringKey))
			{
				result = reader.ᜪ();
			}
			else if (name == BookmarkStart.b("", stringKey))
			{
				// ur.ᜀ is called with false, and its result is cast to LocaleIDs before
				// assignment.
				settings.iyx = (LocaleIDs)ur.ᜀ(reader.ᜪ(), false);
			}
		}
		return result;
	}

	/// <summary>
	/// Reads two attributes, each converted by fi.ᜃ, into ᜤ and ᜥ. Either field keeps its earlier
	/// value when its attribute is missing.
	/// </summary>
	private static void ReadPairedValues(wh settings, spr᳢ reader)
	{
		int stringKey = 9;
		while (reader.ᜧ())
		{
			string name = reader.ᜭ();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", stringKey))
			{
				settings.ᜤ = fi.ᜃ(reader.ᜪ());
			}
			else if (name == BookmarkStart.b("", stringKey))
			{
				settings.ᜥ = fi.ᜃ(reader.ᜪ());
			}
		}
	}

	/// <summary>
	/// Reads up to four protection attributes; any that is missing leaves its target untouched.
	/// </summary>
	private static void ReadDocumentProtection(Document document, spr᳢ reader)
	{
		int stringKey = 19;
		while (reader.ᜧ())
		{
			string name = reader.ᜭ();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", stringKey))
			{
				// This value is applied through the settings method ᜀ rather than by assigning a
				// field like the other three.
				document.Settings.ᜀ(fi.ᜅ(reader.ᜪ()));
			}
			else if (name == BookmarkStart.b("", stringKey))
			{
				document.Settings.ixy = reader.ᜃ();
			}
			else if (name == BookmarkStart.b("", stringKey))
			{
				document.EnforceDocProt = reader.ᜃ();
			}
			else if (name == BookmarkStart.b("", stringKey))
			{
				// The converted value is cast to uint before it is stored in iyv.
				document.Settings.iyv = (uint)sprᩨ.ᜆ(reader.ᜪ());
			}
		}
	}

	/// <summary>
	/// Reads compatibility children into the options object using the same cached-map and switch
	/// pattern as the entry method, with a separate map of 50 names.
	/// </summary>
	private static void ReadCompatibilityOptions(wi options, spr᳢ reader)
	{
		int stringKey = 15;
		// Called with true once per call, before any child is read, so the children are applied
		// after it.
		options.ᜟ(true);
		while (reader.ᜃ(BookmarkStart.b("", stringKey)))
		{
			string name = reader.ᜭ();
			int index;
			if (name == null)
			{
				reader.ᜂ();
				continue;
			}
			// Built once and reused. Indices 0 to 49 pair with the cases below, and the capacity
			// matches the count.
			if (aeg.ᠹ == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(50);
				dictionary.Add(BookmarkStart.b("", stringKey), 0);
				dictionary.Add(BookmarkStart.b("", stringKey), 1);
				dictionary.Add(BookmarkStart.b("", stringKey), 2);
				dictionary.Add(BookmarkStart.b("", stringKey), 3);
				dictionary.Add(BookmarkStart.b("", stringKey), 4);
				dictionary.Add(BookmarkStart.b("", stringKey), 5);
				dictionary.Add(BookmarkStart.b("", stringKey), 6);
				dictionary.Add(BookmarkStart.b("", stringKey), 7);
				dictionary.Add(BookmarkStart.b("", stringKey), 8);
				dictionary.Add(BookmarkStart.b("", stringKey), 9);
				dictionary.Add(BookmarkStart.b("", stringKey), 10);
				dictionary.Add(BookmarkStart.b("", stringKey), 11);
				dictionary.Add(BookmarkStart.b("", stringKey), 12);
				dictionary.Add(BookmarkStart.b("", stringKey), 13);
				dictionary.Add(BookmarkStart.b("", stringKey), 14);
				dictionary.Add(BookmarkStart.b("", stringKey), 15);
				dictionary.Add(BookmarkStart.b("", stringKey), 16);
				dictionary.Add(BookmarkStart.b("", stringKey), 17);
				dictionary.Add(BookmarkStart.b("", stringKey), 18);
				dictionary.Add(BookmarkStart.b("", stringKey), 19);
				dictionary.Add(BookmarkStart.b("", stringKey), 20);
				dictionary.Add(BookmarkStart.b("", stringKey), 21);
				dictionary.Add(BookmarkStart.b("", stringKey), 22);
				dictionary.Add(BookmarkStart.b("", stringKey), 23);
				dictionary.Add(BookmarkStart.b("", stringKey), 24);
				dictionary.Add(BookmarkStart.b("", stringKey), 25);
				dictionary.Add(BookmarkStart.b("", stringKey), 26);
				dictionary.Add(BookmarkStart.b("", stringKey), 27);
				dictionary.Add(BookmarkStart.b("", stringKey), 28);
				dictionary.Add(BookmarkStart.b("", stringKey), 29);
				dictionary.Add(BookmarkStart.b("", stringKey), 30);
				dictionary.Add(BookmarkStart.b("", stringKey), 31);
				dictionary.Add(BookmarkStart.b("", stringKey), 32);
				dictionary.Add(BookmarkStart.b("", stringKey), 33);
				dictionary.Add(BookmarkStart.b("", stringKey), 34);
				dictionary.Add(BookmarkStart.b("", stringKey), 35);
				dictionary.Add(BookmarkStart.b("", stringKey), 36);
				dictionary.Add(BookmarkStart.b("", stringKey), 37);
				dictionary.Add(BookmarkStart.b("", stringKey), 38);
				dictionary.Add(BookmarkStart.b("", stringKey), 39);
				dictionary.Add(BookmarkStart.b("", stringKey), 40);
				dictionary.Add(BookmarkStart.b("", stringKey), 41);
				dictionary.Add(BookmarkStart.b("", stringKey), 42);
				dictionary.Add(BookmarkStart.b("", stringKey), 43);
				dictionary.Add(BookmarkStart.b("", stringKey), 44);
				dictionary.Add(BookmarkStart.b("", stringKey), 45);
				dictionary.Add(BookmarkStart.b("", stringKey), 46);
				dictionary.Add(BookmarkStart.b("", stringKey), 47);
				dictionary.Add(BookmarkStart.b("", stringKey), 48);
				dictionary.Add(BookmarkStart.b("", stringKey), 49);
				aeg.ᠹ = dictionary;
			}
			if (!aeg.ᠹ.TryGetValue(name, out index))
			{
				reader.ᜂ();
				continue;
			}
			switch (index)
			{
			case 0:
				options.jam(reader.ᜉ());
				break;
			case 1:
				options.jaz(reader.ᜉ());
				break;
			case 2:
				options.ᜂ(reader.ᜉ());
				break;
			case 3:
				options.jau(reader.ᜉ());
				break;
			case 4:
				options.ᝂ(reader.ᜉ());
				break;
			case 5:
				options.ᜑ(reader.ᜉ());
				break;
			case 6:
				options.ᝃ(reader.ᜉ());
				break;
			case 7:
				options.jan(reader.ᜉ());
				break;
			case 8:
				options.jax(reader.ᜉ());
				break;
			case 9:
				options.ᜆ(reader.ᜉ());
				break;
			case 10:
				options.ᜊ(reader.ᜉ());
				break;
			case 11:
				options.ᜫ(reader.ᜉ());
				break;
			case 12:
				options.jas(reader.ᜉ());
				break;
			case 13:
				options.ᝀ(reader.ᜉ());
				break;
			case 14:
				options.ᜋ(reader.ᜉ());
				break;
			case 15:
				options.jak(reader.ᜉ());
				break;
			case 16:
				options.jay(reader.ᜉ());
				break;
			case 17:
				options.ᜎ(reader.ᜉ());
				break;
			case 18:
				options.jav(reader.ᜉ());
				break;
			case 19:
				options.jat(reader.ᜉ());
				break;
			case 20:
				options.ᜨ(reader.ᜉ());
				break;
			case 21:
				options.jar(reader.ᜉ());
				break;
			case 22:
				options.ᜁ(reader.ᜉ());
				break;
			case 23:
				options.jah(reader.ᜉ());
				break;
			case 24:
				options.ᜪ(reader.ᜉ());
				break;
			case 25:
				options.ᜈ(reader.ᜉ());
				break;
			case 26:
				options.ᜦ(reader.ᜉ());
				break;
			case 27:
				options.ᜀ(reader.ᜉ());
				break;
			case 28:
				options.jba(reader.ᜉ());
				break;
			case 29:
				options.ᜭ(reader.ᜉ());
				break;
			case 30:
				options.jaj(reader.ᜉ());
				break;
			case 31:
				options.ᜰ(reader.ᜉ());
				break;
			case 32:
				options.ᜩ(reader.ᜉ());
				break;
			case 33:
				options.jbc(reader.ᜉ());
				break;
			case 34:
				options.ᜠ(reader.ᜉ());
				break;
			case 35:
				// Indices 35, 42, 43, 46, 47 and 49 pass the inverse of what is read, so a true
				// attribute sets false there. Every other index passes the value as read.
				options.jao(!reader.ᜉ());
				break;
			case 36:
				options.ᜢ(reader.ᜉ());
				break;
			case 37:
				options.ᜌ(reader.ᜉ());
				break;
			case 38:
				options.jaq(reader.ᜉ());
				break;
			case 39:
				options.ᜮ(reader.ᜉ());
				break;
			case 40:
				options.jag(reader.ᜉ());
				break;
			case 41:
				options.ᜯ(reader.ᜉ());
				break;
			case 42:
				options.ᜤ(!reader.ᜉ());
				break;
			case 43:
				options.jbd(!reader.ᜉ());
				break;
			case 44:
				options.ᜧ(reader.ᜉ());
				break;
			case 45:
				options.ᜄ(reader.ᜉ());
				break;
			case 46:
				options.jal(!reader.ᜉ());
				break;
			case 47:
				options.jai(!reader.ᜉ());
				break;
			case 48:
				options.jae(reader.ᜉ());
				break;
			case 49:
				options.ᜃ(!reader.ᜉ());
				break;
			default:
				reader.ᜂ();
				break;
			}
		}
	}

	/// <summary>
	/// Adds one variable for each matching child of the variables element, taking its name and
	/// value from attributes.
	/// </summary>
	private static void ReadVariables(VariableCollection variables, spr᳢ reader)
	{
		int stringKey = 7;
		while (reader.ᜃ(BookmarkStart.b("", stringKey)))
		{
			// Only children with the one expected name are read; any other child goes to reader.ᜂ.
			if (reader.ᜭ() != BookmarkStart.b("", stringKey))
			{
				reader.ᜂ();
				continue;
			}
			// Both values are reset for each child, so a child that lacks an attribute never
			// inherits a value from the previous child.
			string variableName = null;
			string variableValue = null;
			while (reader.ᜧ())
			{
				string attributeName = reader.ᜭ();
				if (attributeName == null)
				{
					continue;
				}
				if (attributeName == BookmarkStart.b("", stringKey))
				{
					variableName = reader.ᜪ();
				}
				else if (attributeName == BookmarkStart.b("", stringKey))
				{
					variableValue = reader.ᜪ();
				}
			}
			// A child without a name attribute is dropped. One with a name but no value attribute
			// is added with a null value.
			if (variableName != null)
			{
				variables.Add(variableName, variableValue);
			}
		}
	}

	/// <summary>
	/// Reads the note option children of elementName into format, stopping when reader.ᜃ returns
	/// false for that name. It serves both footnote and endnote options.
	/// </summary>
	internal static void ᜀ(sprΰ context, string elementName, FormatBase format)
	{
		int stringKey = 2;
		spr᳢ reader = context.ᜏ();
		while (reader.ᜃ(elementName))
		{
			string name = reader.ᜭ();
			int index;
			if (name == null)
			{
				reader.ᜂ();
				continue;
			}
			// Six names map to indices 0 to 5. The map is shared by footnote and endnote calls
			// because it is keyed only by child name.
			if (aeg.ᠺ == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add(BookmarkStart.b("", stringKey), 0);
				dictionary.Add(BookmarkStart.b("", stringKey), 1);
				dictionary.Add(BookmarkStart.b("", stringKey), 2);
				dictionary.Add(BookmarkStart.b("", stringKey), 3);
				dictionary.Add(BookmarkStart.b("", stringKey), 4);
				dictionary.Add(BookmarkStart.b("", stringKey), 5);
				aeg.ᠺ = dictionary;
			}
			if (!aeg.ᠺ.TryGetValue(name, out index))
			{
				reader.ᜂ();
				continue;
			}
			switch (index)
			{
			case 0:
				// The four value cases write attribute keys 2, 1, 4 and 3, each after its own
				// conversion. Case 1 passes the value through two wl calls.
				format.SetAttr(2, fo.ᜇ(reader.dyg()));
				break;
			case 1:
				format.SetAttr(1, wl.ᜀ(wl.ᜃ(reader.dyg())));
				break;
			case 2:
				format.SetAttr(4, reader.dyh());
				break;
			case 3:
				format.SetAttr(3, fo.ᜉ(reader.dyg()));
				break;
			case 4:
				// Cases 4 and 5 do not touch format. They read a separator and register it on the
				// document, choosing the note type by which child was found rather than by the
				// caller's options.
				ReadNoteSeparator(context, FootnoteType.Footnote);
				break;
			case 5:
				ReadNoteSeparator(context, FootnoteType.Endnote);
				break;
			default:
				reader.ᜂ();
				break;
			}
		}
	}

	/// <summary>
	/// Determines a separator type from the attributes and, unless it stays Normal, creates a
	/// separator and registers it on the document.
	/// </summary>
	private static void ReadNoteSeparator(sprΰ context, FootnoteType noteType)
	{
		int stringKey = 13;
		FootnoteSeparatorType separatorType = FootnoteSeparatorType.Normal;
		spr᳢ reader = context.ᜏ();
		while (reader.ᜧ())
		{
			string name = reader.ᜭ();
			// Other attributes are ignored. When the matching attribute repeats, the last one
			// wins.
			if (name == null || name != BookmarkStart.b("", stringKey))
			{
				continue;
			}
			// The endnote flag is passed along with the string, so the conversion receives both
			// the text and the note type.
			bool isEndnote = noteType == FootnoteType.Endnote;
			separatorType = wl.ᜀ(reader.ᜪ(), isEndnote);
		}
		// Normal means nothing is registered. This covers both a missing attribute and one whose
		// conversion gives Normal.
		if (separatorType == FootnoteSeparatorType.Normal)
		{
			return;
		}
		// The separator is built for the context's document and stored in its FootnoteSeparators
		// under the same type it was created with.
		spr᱗ separator = new spr᱗(context.__n72e339a6c48df2d7f70e5ceb(), separatorType);
		context.__n72e339a6c48df2d7f70e5ceb().FootnoteSeparators.ᜀ(separatorType, separator);
	}
}
