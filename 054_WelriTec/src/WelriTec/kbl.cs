/*
 * Reads a document settings element and writes most of the children it recognises into the
 * document's Settings, ViewSetup, footnote and endnote options, variables and footnote separators.
 * The main method walks the child elements until the end element is reached. It turns each element
 * name into an index through a dictionary that is built on first use and kept in a static field of
 * aeu, then switches on that index; names it does not know are skipped with ᜂ(). Some indices hand
 * off to private helpers that read the current element's attributes with ᜧ(). Others go to nested
 * readers (options, variables, footnote formats) that run their own element loop with their own
 * cached map. The call to ᜃ().ᜦ() on the settings and the reset of ᝏ both happen before the loop.
 */
using System.Collections.Generic;
using WelriTec.Formatting;


namespace WelriTec
{
	/// <summary>
	/// Reads the document settings.
	/// </summary>
	internal class spr᪵
	{
		/// <summary>
		/// The constructor is private and empty, and every member shown is static, so the class is
		/// used only through its static methods.
		/// </summary>
		private spr᪵()
		{
			
		}
		/// <summary>
		/// Reads the document settings.
		/// </summary>
		/// <param name="context">The document reader.</param>
		internal static void ᜀ(yv context)
		{
			string attr = null;
			int index;
			// The same tag value goes to every BookmarkStart.b call in this method, both for the
			// map keys and for the end-element name, so keys and lookups are produced the same
			// way.
			int tag = 16;
		
			// The reader and the document both come from the context; documentSettings and
			// viewSetup are the two objects that most elements write to.
			spr᳧ reader = context.ᜏ();
			Document document = context.__n72e339a6c48df2d7f70e5ceb();
			wy documentSettings = document.Settings;
			ViewSetup viewSetup = document.ViewSetup;
			// ᜦ() runs on the object from ᜃ() before any element is read; protection below comes
			// from the same accessor and is later filled by ReadOptions when index 61 is met.
			documentSettings.ᜃ().ᜦ();
			wz protection = document.Settings.ᜃ();
		

			// ᝏ is cleared first, so it stays false unless the element mapped to index 53 is
			// present and sets it.
			documentSettings.ᝏ = false;
			// Each pass handles one child element, and the loop runs while reader.ᜃ reports that
			// the end element with the decoded name has not been reached.
			while(reader.ᜃ(BookmarkStart.b("", tag)))
			{
				attr = reader.ᜭ();
				// A null name means no element name is available here, so the reader is moved on
				// with ᜂ() and the loop continues.
				if(attr == null)
				{
					reader.ᜂ();
					continue;
				}
				// The map is built when the first element is read and cached in aeu.ᠸ, so later
				// calls reuse it; it has 72 entries with indices 0 to 71, matching the capacity
				// passed to the constructor.
				if(aeu.ᠸ == null)
				{
					var map = new Dictionary<string, int>(72)
					{
						{ BookmarkStart.b("d", tag), 0 },
						{ BookmarkStart.b("be", tag), 1 },
						{ BookmarkStart.b("bf", tag), 2 },
						{ BookmarkStart.b("bg", tag), 3 },
						{ BookmarkStart.b("bh", tag), 4 },
						{ BookmarkStart.b("bi", tag), 5 },
						{ BookmarkStart.b("bj", tag), 6 },
						{ BookmarkStart.b("bk", tag), 7 },
						{ BookmarkStart.b("bl", tag), 8 },
						{ BookmarkStart.b("br", tag), 9 },
						{ BookmarkStart.b("cl", tag), 10 },
						{ BookmarkStart.b("cm", tag), 11 },
						{ BookmarkStart.b("ch", tag), 12 },
						{ BookmarkStart.b("ci", tag), 13 },
						{ BookmarkStart.b("dl", tag), 14 },
						{ BookmarkStart.b("dm", tag), 15 },
						{ BookmarkStart.b("a", tag), 16 },
						{ BookmarkStart.b("b", tag), 17 },
						{ BookmarkStart.b("ea", tag), 18 },
						{ BookmarkStart.b("am", tag), 19 },
						{ BookmarkStart.b("an", tag), 20 },
						{ BookmarkStart.b("r", tag), 21 },
						{ BookmarkStart.b("z", tag), 22 },
						{ BookmarkStart.b("s", tag), 23 },
						{ BookmarkStart.b("t", tag), 24 },
						{ BookmarkStart.b("u", tag), 25 },
						{ BookmarkStart.b("v", tag), 26 },
						{ BookmarkStart.b("w", tag), 27 },
						{ BookmarkStart.b("bw", tag), 28 },
						{ BookmarkStart.b("bx", tag), 29 },
						{ BookmarkStart.b("by", tag), 30 },
						{ BookmarkStart.b("bz", tag), 31 },
						{ BookmarkStart.b("c", tag), 32 },
						{ BookmarkStart.b("o", tag), 33 },
						{ BookmarkStart.b("p", tag), 34 },
						{ BookmarkStart.b("cn", tag), 35 },
						{ BookmarkStart.b("av", tag), 36 },
						{ BookmarkStart.b("bt", tag), 37 },
						{ BookmarkStart.b("bu", tag), 38 },
						{ BookmarkStart.b("g", tag), 39 },
						{ BookmarkStart.b("Al", tag), 40 },
						{ BookmarkStart.b("Am", tag), 41 },
						{ BookmarkStart.b("Ao", tag), 42 },
						{ BookmarkStart.b("Ap", tag), 43 },
						{ BookmarkStart.b("Aq", tag), 44 },
						{ BookmarkStart.b("Ar", tag), 45 },
						{ BookmarkStart.b("Au", tag), 46 },
						{ BookmarkStart.b("An", tag), 47 },
						{ BookmarkStart.b("Ay", tag), 48 },
						{ BookmarkStart.b("AW", tag), 49 },
						{ BookmarkStart.b("cc", tag), 50 },
						{ BookmarkStart.b("Ba", tag), 51 },
						{ BookmarkStart.b("Ax", tag), 52 },
						{ BookmarkStart.b("Bi", tag), 53 },
						{ BookmarkStart.b("Bg", tag), 54 },
						{ BookmarkStart.b("Bj", tag), 55 },
						{ BookmarkStart.b("Bm", tag), 56 },
						{ BookmarkStart.b("Bn", tag), 57 },
						{ BookmarkStart.b("Bo", tag), 58 },
						{ BookmarkStart.b("Bp", tag), 59 },
						{ BookmarkStart.b("Bq", tag), 60 },
						{ BookmarkStart.b("Bs", tag), 61 },
						{ BookmarkStart.b("Br", tag), 62 },
						{ BookmarkStart.b("es", tag), 63 },
						{ BookmarkStart.b("j", tag), 64 },
						{ BookmarkStart.b("e", tag), 65 },
						{ BookmarkStart.b("Bx", tag), 66 },
						{ BookmarkStart.b("Bt", tag), 67 },
						{ BookmarkStart.b("P", tag), 68 },
						{ BookmarkStart.b("Q", tag), 69 },
						{ BookmarkStart.b("aF", tag), 70 },
						{ BookmarkStart.b("bb", tag), 71 }
					};
					aeu.ᠸ = map;
				}
				// Names missing from the map are skipped with ᜂ(), so an unknown element does not
				// stop the loop.
				if(!aeu.ᠸ.TryGetValue(attr, out index))
				{
					reader.ᜂ();
					continue;
				}
				// Most indices store the boolean read by ᜉ() into one settings or view field;
				// others store the value from dyj(), convert the value from dyi() through a
				// helper, or delegate to the readers below.
				switch(index)
				{
					case 0:
						documentSettings.ᝩ = reader.ᜉ();
						break;
					case 1:
						documentSettings.ᝥ = reader.ᜉ();
						break;
					// Indices 2 and 35 are in the map, so they do not take the unknown-name path,
					// but no value is stored for them.
					case 2:
					case 35:
						break;
					case 3:
						documentSettings.ᝅ = reader.ᜉ();
						break;
					case 4:
						documentSettings.ᝄ = reader.ᜉ();
						break;
					case 5:
						documentSettings.ᝆ = reader.dyj();
						break;
					case 6:
						documentSettings.ixx = reader.ᜉ();
						break;
					case 7:
						documentSettings.ixu = reader.ᜉ();
						break;
					case 8:
						documentSettings.ixt = reader.ᜉ();
						break;
					case 9:
						documentSettings.ixs = reader.ᜉ();
						break;
					case 10:
						documentSettings.iyh = reader.ᜉ();
						break;
					case 11:
						documentSettings.ᝠ = reader.ᜉ();
						break;
					case 12:
						documentSettings.ᝡ = reader.ᜉ();
						break;
					case 13:
						documentSettings.ᝤ = reader.ᜉ();
						break;
					case 14:
						documentSettings.ᝧ = reader.ᜉ();
						break;
					case 15:
						documentSettings.ᝨ = reader.ᜀ(BookmarkStart.b("", tag), "");
						break;
					case 16:
						// The raw value from dyi() is converted through fm.ᜂ before it becomes the
						// view type.
						viewSetup.DocumentViewType = fm.ᜂ(reader.dyi());
						break;
					case 17:
						// ReadZoom takes its values from this element's attributes rather than
						// from a single element value.
						ReadZoom(viewSetup, reader);
						break;
					case 18:
						viewSetup.DoNotDisplayPageBoundaries = reader.ᜉ();
						break;
					case 19:
						viewSetup.DisplayBackgroundShape = reader.ᜉ();
						break;
					case 20:
						documentSettings.ixv = reader.ᜉ();
						break;
					case 21:
						documentSettings.ixw = reader.ᜉ();
						break;
					case 22:
						documentSettings.ixy = reader.ᜉ();
						break;
					case 23:
						documentSettings.ixz = reader.ᜉ();
						break;
					case 24:
						documentSettings.ᜟ = reader.ᜉ();
						break;
					case 25:
						documentSettings.ᜠ = reader.ᜉ();
						break;
					case 26:
						documentSettings.ᜡ = reader.ᜉ();
						break;
					case 27:
						documentSettings.ᜢ = reader.ᜉ();
						break;
					case 28:
						documentSettings.ᝦ = reader.ᜉ();
						break;
					case 29:
						documentSettings.ᜣ = reader.ᜉ();
						break;
					case 30:
						ReadSettingAttributes(documentSettings, reader);
						break;
					case 31:
						viewSetup.FormsDesign = reader.ᜉ();
						break;
					case 32:
						documentSettings.ᜦ = reader.dyi();
						break;
					case 33:
						documentSettings.ᜧ = reader.ᜉ();
						break;
					case 34:
						documentSettings.ᜬ = fm.ᜀ(reader.dyi());
						break;
					case 36:
						documentSettings.ក = sprᩮ.ᜆ(reader.dyi());
						break;
					case 37:
						documentSettings.ᜮ = reader.ᜉ();
						break;
					case 38:
						ReadDocumentProtection(document, reader);
						break;
					case 39:
						documentSettings.iyc = reader.dyj();
						break;
					case 40:
						documentSettings.iyd = reader.ᜉ();
						break;
					case 41:
						documentSettings.iye = reader.dyj();
						break;
					case 42:
						documentSettings.iyf = reader.dyj();
						break;
					case 43:
						documentSettings.iyg = reader.ᜉ();
						break;
					case 44:
						documentSettings.ᝃ = reader.ᜉ();
						break;
					case 45:
						documentSettings.ᝇ = reader.dyj();
						break;
					case 46:
						documentSettings.ᝈ = reader.dyj();
						break;
					case 47:
						documentSettings.ᝉ = reader.dyj();
						break;
					case 48:
						documentSettings.ᝊ = reader.dyj();
						break;
					case 49:
						// The value is negated: a true value read here stores false in ᝋ.
						documentSettings.ᝋ = !reader.ᜉ();
						break;
					case 50:
						documentSettings.ᝌ = reader.dyj();
						break;
					case 51:
						documentSettings.ᝍ = reader.dyj();
						break;
					case 52:
						documentSettings.ᝎ = reader.ᜉ();
						break;
					case 53:
						documentSettings.ᝏ = reader.ᜉ();
						break;
					case 54:
						documentSettings.ᝐ = fm.ᜄ(reader.dyi());
						break;
					case 55:
						documentSettings.ᝑ = reader.ᜉ();
						break;
					case 56:
						documentSettings.iyo = reader.ᜉ();
						break;
					case 57:
						// Indices 57 and 58 both go through ReadLanguage, which returns the string
						// for iyq or iyr and may also set iyp, so iyp keeps whatever the later of
						// the two elements supplied.
						documentSettings.iyq = ReadLanguage(reader, documentSettings);
						break;
					case 58:
						documentSettings.iyr = ReadLanguage(reader, documentSettings);
						break;
					case 59:
						// The current element's name is passed as the end element, so the helper
						// reads children only until that same element closes; it fills
						// FootnoteOptions here and EndnoteOptions for index 60.
						ᜀ(context, reader.ᜭ(), document.FootnoteOptions);
						break;
					case 60:
						ᜀ(context, reader.ᜭ(), document.EndnoteOptions);
						break;
					case 61:
						// ReadOptions fills the object held in protection, which was taken from
						// document.Settings.ᜃ() at the start of the method.
						ReadOptions(protection, reader);
						break;
					case 62:
						// Variables are added straight into the document's collection as each
						// entry is read.
						ReadVariables(document.Variables, reader);
						break;
					case 63:
						documentSettings.iyt = reader.ᜉ();
						break;
					case 64:
						documentSettings.iyu = reader.ᜉ();
						break;
					case 65:
						documentSettings.iyv = reader.ᜉ();
						break;
					case 66:
						documentSettings.iyw = reader.ᜉ();
						break;
					case 67:
						documentSettings.iyx = reader.ᜉ();
						break;
					case 68:
						documentSettings.iyy = reader.ᜉ();
						break;
					case 69:
						documentSettings.iyz = reader.ᜉ();
						break;
					case 70:
						documentSettings.iza = reader.dyj();
						break;
					case 71:
						documentSettings.izb = hu.ᜄ(reader.dyi());
						break;
					// Every index the map can return has a case above, so this branch only moves
					// the reader on.
					default:
						reader.ᜂ();
						break;
				}
			}
		}
		/// <summary>
		/// Walks the attributes of the current element with ᜧ() and stores matching values in
		/// ZoomType, converted by fm.ᜁ, and in ZoomPercent, read by ᜩ(); other attribute names are
		/// passed over.
		/// </summary>
		private static void ReadZoom(ViewSetup viewSetup, spr᳧ reader)
		{
			string attr = default(string);
			int tag = 4;
			while(reader.ᜧ())
			{
				attr = reader.ᜭ();
				// A null name is passed over, and the loop relies on ᜧ() alone to move to the next
				// attribute.
				if(attr == null)
				{
					continue;
				}
				if(attr == BookmarkStart.b("", tag))
				{
					viewSetup.ZoomType = fm.ᜁ(reader.ᜪ());
				}
				else if(attr == BookmarkStart.b("", tag))
				{
					viewSetup.ZoomPercent = reader.ᜩ();
				}
			}
		}
		
		/// <summary>
		/// Reads the attributes of the current element. One attribute is returned as a string, and
		/// another is parsed by vg.ᜀ and cast to LocaleIDs into settings.iyp, so the caller gets
		/// one value back and a second one is written in place.
		/// </summary>
		private static string ReadLanguage(spr᳧ reader, wy settings)
		{
			string attr;
			// Starts empty, so a missing attribute gives the caller an empty string rather than
			// null.
			string strClass = string.Empty;
			int tag = 11;
			while(reader.ᜧ())
			{
				attr = reader.ᜭ();
				if(attr == null)
				{
					continue;
				}
				if(attr == BookmarkStart.b("", tag))
				{
					strClass = reader.ᜪ();
				}
				else if(attr == BookmarkStart.b("", tag))
				{
					settings.iyp = (LocaleIDs)vg.ᜀ(reader.ᜪ(), false);
				}
			}
			return strClass;
		}
		/// <summary>
		/// Reads two attributes of the current element, each converted by fm.ᜃ, into settings.ᜤ and
		/// settings.ᜥ; unmatched attributes are ignored.
		/// </summary>
		private static void ReadSettingAttributes(wy settings, spr᳧ reader)
		{
			string attr;
			int tag = 1;
			while(reader.ᜧ())
			{
				attr = reader.ᜭ();
				if(attr == null)
				{
					continue;
				}
				if(attr == BookmarkStart.b("", tag))
				{
					settings.ᜤ = fm.ᜃ(reader.ᜪ());
				}
				else if(attr == BookmarkStart.b("", tag))
				{
					settings.ᜥ = fm.ᜃ(reader.ᜪ());
				}
			}
		}
		
		/// <summary>
		/// Writes protection attributes straight into the document: one is converted by fm.ᜅ and
		/// passed to Settings.ᜀ, two are read with ᜃ() into Settings.ixq and EnforceDocProt, and
		/// one is converted by sprᩮ.ᜆ and cast to uint for Settings.iyn.
		/// </summary>
		private static void ReadDocumentProtection(Document document, spr᳧ reader)
		{
			string attr = default(string);
			int tag = 5;
			while(reader.ᜧ())
			{
				attr = reader.ᜭ();
				if(attr == null)
				{
					continue;
				}
				if(attr == BookmarkStart.b("", tag))
				{
					document.Settings.ᜀ(fm.ᜅ(reader.ᜪ()));
				}
				else if(attr == BookmarkStart.b("", tag))
				{
					document.Settings.ixq = reader.ᜃ();
				}
				else if(attr == BookmarkStart.b("", tag))
				{
					document.EnforceDocProt = reader.ᜃ();
				}
				else if(attr == BookmarkStart.b("", tag))
				{
					document.Settings.iyn = (uint)sprᩮ.ᜆ(reader.ᜪ());
				}
			}
		}
		/// <summary>
		/// Reads the child elements of an options element until the decoded end name, maps each
		/// name to an index through a map cached in aeu.ᠹ, and passes the boolean read by ᜉ() to
		/// one setter of options for each index.
		/// </summary>
		private static void ReadOptions(wz options, spr᳧ reader)
		{
			string attr;
			int index;
			int tag = 17;

			// ᜟ(true) is applied before any child is read, so it holds even when the element has
			// no children.
			options.ᜟ(true);
			while(reader.ᜃ(BookmarkStart.b("", tag)))
			{
				attr = reader.ᜭ();
				if(attr == null)
				{
					reader.ᜂ();
					continue;
				}
				// Built once on first use with 50 entries, indices 0 to 49, and reused by later
				// calls.
				if(aeu.ᠹ == null)
				{
					var map = new Dictionary<string, int>(50)
					{
						{ BookmarkStart.b("w", tag), 0 },
						{ BookmarkStart.b("lvl", tag), 1 },
						{ BookmarkStart.b("al", tag), 2 },
						{ BookmarkStart.b("exp", tag), 3 },
						{ BookmarkStart.b("f", tag), 4 },
						{ BookmarkStart.b("spt", tag), 5 },
						{ BookmarkStart.b("lin", tag), 6 },
						{ BookmarkStart.b("summ", tag), 7 },
						{ BookmarkStart.b("sty", tag), 8 },
						{ BookmarkStart.b("tlc", tag), 9 },
						{ BookmarkStart.b("oc", tag), 10 },
						{ BookmarkStart.b("cs", tag), 11 },
						{ BookmarkStart.b("rev", tag), 12 },
						{ BookmarkStart.b("sec", tag), 13 },
						{ BookmarkStart.b("fn", tag), 14 },
						{ BookmarkStart.b("en", tag), 15 },
						{ BookmarkStart.b("plc", tag), 16 },
						{ BookmarkStart.b("rsd", tag), 17 },
						{ BookmarkStart.b("Enf", tag), 18 },
						{ BookmarkStart.b("cft", tag), 19 },
						{ BookmarkStart.b("cached", tag), 20 },
						{ BookmarkStart.b("Ed", tag), 21 },
						{ BookmarkStart.b("EdAuth", tag), 22 },
						{ BookmarkStart.b("EdOnly", tag), 23 },
						{ BookmarkStart.b("spr", tag), 24 },
						{ BookmarkStart.b("com", tag), 25 },
						{ BookmarkStart.b("chr", tag), 26 },
						{ BookmarkStart.b("cts", tag), 27 },
						{ BookmarkStart.b("dEnf", tag), 28 },
						{ BookmarkStart.b("dPtr", tag), 29 },
						{ BookmarkStart.b("dTSRecord", tag), 30 },
						{ BookmarkStart.b("dLckAuth", tag), 31 },
						{ BookmarkStart.b("dm", tag), 32 },
						{ BookmarkStart.b("dPPwd", tag), 33 },
						{ BookmarkStart.b("dSPwd", tag), 34 },
						{ BookmarkStart.b("fUi", tag), 35 },
						{ BookmarkStart.b("fDyn", tag), 36 },
						{ BookmarkStart.b("dPct", tag), 37 },
						{ BookmarkStart.b("dHshPct", tag), 38 },
						{ BookmarkStart.b("nfcPs", tag), 39 },
						{ BookmarkStart.b("bct", tag), 40 },
						{ BookmarkStart.b("bpct", tag), 41 },
						{ BookmarkStart.b("bcfl", tag), 42 },
						{ BookmarkStart.b("bcfLI", tag), 43 },
						{ BookmarkStart.b("Fcc", tag), 44 },
						{ BookmarkStart.b("bsfl", tag), 45 },
						{ BookmarkStart.b("bbn", tag), 46 },
						{ BookmarkStart.b("bls", tag), 47 },
						{ BookmarkStart.b("ei", tag), 48 },
						{ BookmarkStart.b("tl", tag), 49 }
					};
					aeu.ᠹ = map;
				}
				// Unknown names are skipped with ᜂ() and reading goes on.
				if(!aeu.ᠹ.TryGetValue(attr, out index))
				{
					reader.ᜂ();
					continue;
				}
				switch(index)
				{
					case 0:
						options.jae(reader.ᜉ());
						break;
					case 1:
						options.jar(reader.ᜉ());
						break;
					case 2:
						options.ᜂ(reader.ᜉ());
						break;
					case 3:
						options.jam(reader.ᜉ());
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
						options.jaf(reader.ᜉ());
						break;
					case 8:
						options.jap(reader.ᜉ());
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
						options.jak(reader.ᜉ());
						break;
					case 13:
						options.ᝀ(reader.ᜉ());
						break;
					case 14:
						options.ᜋ(reader.ᜉ());
						break;
					case 15:
						options.jac(reader.ᜉ());
						break;
					case 16:
						options.jaq(reader.ᜉ());
						break;
					case 17:
						options.ᜎ(reader.ᜉ());
						break;
					case 18:
						options.jan(reader.ᜉ());
						break;
					case 19:
						options.jal(reader.ᜉ());
						break;
					case 20:
						options.ᜨ(reader.ᜉ());
						break;
					case 21:
						options.jaj(reader.ᜉ());
						break;
					case 22:
						options.ᜁ(reader.ᜉ());
						break;
					case 23:
						options.izz(reader.ᜉ());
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
						options.jas(reader.ᜉ());
						break;
					case 29:
						options.ᜭ(reader.ᜉ());
						break;
					case 30:
						options.jab(reader.ᜉ());
						break;
					case 31:
						options.ᜰ(reader.ᜉ());
						break;
					case 32:
						options.ᜩ(reader.ᜉ());
						break;
					case 33:
						options.jau(reader.ᜉ());
						break;
					case 34:
						options.ᜠ(reader.ᜉ());
						break;
					case 35:
						// Indices 35, 42, 43, 46, 47 and 49 pass the negated value; for example, a
						// true value read for index 35 calls jag(false).
						options.jag(!reader.ᜉ());
						break;
					case 36:
						options.ᜢ(reader.ᜉ());
						break;
					case 37:
						options.ᜌ(reader.ᜉ());
						break;
					case 38:
						options.jai(reader.ᜉ());
						break;
					case 39:
						options.ᜮ(reader.ᜉ());
						break;
					case 40:
						options.izy(reader.ᜉ());
						break;
					case 41:
						options.ᜯ(reader.ᜉ());
						break;
					case 42:
						options.ᜤ(!reader.ᜉ());
						break;
					case 43:
						options.jav(!reader.ᜉ());
						break;
					case 44:
						options.ᜧ(reader.ᜉ());
						break;
					case 45:
						options.ᜄ(reader.ᜉ());
						break;
					case 46:
						options.jad(!reader.ᜉ());
						break;
					case 47:
						options.jaa(!reader.ᜉ());
						break;
					case 48:
						options.izw(reader.ᜉ());
						break;
					case 49:
						options.ᜃ(!reader.ᜉ());
						break;
					// Every index 0 to 49 has a case, so this branch only moves the reader on.
					default:
						reader.ᜂ();
						break;
				}
			}
		}													

		/// <summary>
		/// For each child element whose name matches the decoded entry name, reads two attributes
		/// as a name and a value and adds them to variables; other children are skipped with ᜂ().
		/// </summary>
		private static void ReadVariables(VariableCollection variables, spr᳧ reader)
		{
			string name;
			string value;
			string attr;
			int tag = 19;
			while (reader.ᜃ(BookmarkStart.b("", tag)))
			{
				if (reader.ᜭ() != BookmarkStart.b("", tag))
				{
					reader.ᜂ();
					continue;
				}
				// Both are reset for each entry, so a value from the previous entry never carries
				// over.
				name = null;
				value = null;
				while (reader.ᜧ())
				{
					attr = reader.ᜭ();
					if (attr == null)
					{
						continue;
					}
					if (attr == BookmarkStart.b("", tag))
					{
						name = reader.ᜪ();
					}
					else if (attr == BookmarkStart.b("", tag))
					{
						value = reader.ᜪ();
					}
				}
				// An entry without a name attribute is dropped, while one with a name but no value
				// attribute is added with a null value.
				if (name != null)
				{
					variables.Add(name, value);
				}
			}
		}
		/// <summary>
		/// Reads the footnote or endnote settings.
		/// </summary>
		/// <param name="context">The reader.</param>
		/// <param name="endElement">The name of the element being read.</param>
		/// <param name="options">The format to fill.</param>
		internal static void ᜀ(sprῦ context, string endElement, FormatBase options)
		{
			string attr = default(string);
			int attrIndex = default(int);
	
			int tag = 19;
			spr᳧ xmlTextReader = context.ᜏ();
			// The loop stops when the end element named by the caller closes, so only the children
			// of that one element are read.
			while(xmlTextReader.ᜃ(endElement))
			{
				attr = xmlTextReader.ᜭ();
				if(attr == null)
				{
					xmlTextReader.ᜂ();
					continue;
				}
				// The six-name map is built on first use and kept in aeu.ᠺ for later calls.
				if(aeu.ᠺ == null)
				{
					var map = new Dictionary<string, int>(6)
					{
						{ BookmarkStart.b("rt", tag), 0 },
						{ BookmarkStart.b("pos", tag), 1 },
						{ BookmarkStart.b("nc", tag), 2 },
						{ BookmarkStart.b("ff", tag), 3 },
						{ BookmarkStart.b("fs", tag), 4 },
						{ BookmarkStart.b("cf", tag), 5 }
					};
					aeu.ᠺ = map;
				}
				if(!aeu.ᠺ.TryGetValue(attr, out attrIndex))
				{
					xmlTextReader.ᜂ();
					continue;
				}
				// Indices 0 to 3 store a converted value under SetAttr keys 2, 1, 4 and 3. Indices
				// 4 and 5 read separators as footnote or endnote, chosen by which name matched and
				// not by whether options is the footnote or endnote format.
				switch(attrIndex)
				{
					case 0:
						options.SetAttr(2, fs.ᜇ(xmlTextReader.dyi()));
						break;
					case 1:
						// The value from dyi() passes through xb.ᜃ and then xb.ᜀ before it is
						// stored under key 1.
						options.SetAttr(1, xb.ᜀ(xb.ᜃ(xmlTextReader.dyi())));
						break;
					case 2:
						options.SetAttr(4, xmlTextReader.dyj());
						break;
					case 3:
						options.SetAttr(3, fs.ᜉ(xmlTextReader.dyi()));
						break;
					case 4:
						ReadSeparator(context, FootnoteType.Footnote);
						break;
					case 5:
						ReadSeparator(context, FootnoteType.Endnote);
						break;
				}
			}
		}
		
		/// <summary>
		/// Reads the separator attribute of the current element with ᜧ(); if it matches more than
		/// once, the last value wins. xb.ᜀ parses it with a flag that is true only for the endnote
		/// case.
		/// </summary>
		private static void ReadSeparator(sprῦ context, FootnoteType footnoteType)
		{
			string attr = default(string);
			FootnoteSeparatorType separatorType = FootnoteSeparatorType.Normal;
	
			int tag = 6;
			bool isEndnote;
			sprᱛ fsop;
			spr᳧ xmlTextReader = context.ᜏ();
			while(xmlTextReader.ᜧ())
			{
				if((attr = xmlTextReader.ᜭ()) == null || attr != BookmarkStart.b("", tag))
				{
					continue;
				}
				isEndnote = (footnoteType == FootnoteType.Endnote);
				separatorType = xb.ᜀ(xmlTextReader.ᜪ(), isEndnote);
			}
			// Normal is both the starting value and a possible parsed result; in either case
			// nothing is registered, so a separator is added only for another type.
			if(separatorType == FootnoteSeparatorType.Normal)
			{
				return;
			}
			// A new sprᱛ is built for the document with the parsed type and stored in
			// FootnoteSeparators under that type through ᜀ.
			fsop = new sprᱛ(context.__n72e339a6c48df2d7f70e5ceb(), separatorType);
			context.__n72e339a6c48df2d7f70e5ceb().FootnoteSeparators.ᜀ(separatorType, fsop);
		}
	}
}
