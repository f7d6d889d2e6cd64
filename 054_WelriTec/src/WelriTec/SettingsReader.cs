/*
 * Copies settings from a stream wrapper into a document: the document's settings object, its view
 * setup, compatibility options, protection, variables and footnote and endnote options. Read is
 * the entry point. It reads a name on each pass of its loop, maps the name through a lazily built
 * static name-to-index table to a switch case, and hands nested entries to the private helpers.
 * ReadCompatibilityOptions and ReadNoteOptions use the same table-then-switch pattern with their
 * own static tables, while the other helpers compare names directly. In the three table-driven
 * loops, null names and names missing from the table are passed to the reader's ᜂ method before
 * the loop continues.
 */
using System.Collections.Generic;

namespace WelriTec
{
	/// <summary>
	/// Only static members; the shared state is the three name tables in static fields of aec, each
	/// filled on first use and reused by every later call.
	/// </summary>
	internal class SettingsReader
	{
		/// <summary>
		/// Private, so the class is never instantiated.
		/// </summary>
		private SettingsReader()
		{
		}

		/// <summary>
		/// Takes both the reader and the target document from the same yk object, so they must
		/// belong together; every value read is written into that document in place and nothing is
		/// returned.
		/// </summary>
		internal static void Read(yk stream)
		{
			// This reader is the cursor for the main loop and is also handed to the nested
			// helpers, which read from it before control returns here.
			spr᳠ reader = stream.ᜏ();
			Document document = stream.__n72e339a6c48df2d7f70e5ceb();
			wo settings = document.Settings;
			Formatting.ViewSetup viewSetup = document.ViewSetup;
			settings.ᜃ().ᜦ();
			wp compatibility = document.Settings.ᜃ();
			// Set to false before the loop so that, when no entry reaches case 53, the flag ends
			// up false rather than keeping an earlier value.
			settings.ᝏ = false;

			while (reader.ᜃ(BookmarkStart.b("", 18)))
			{
				string name = reader.ᜭ();
				// A null name goes to ᜂ before the lookup, so TryGetValue never receives a null
				// key, which would make it throw ArgumentNullException.
				if (name == null)
				{
					reader.ᜂ();
					continue;
				}
				// Built on the first non-null name and then kept in the static field, so the key
				// order is the contract between each key and its case number below. The capacity
				// of 72 matches the entry count, and a repeated key would make Add throw
				// ArgumentException while the initializer runs.
				if (aec.ᠸ == null)
				{
					aec.ᠸ = new Dictionary<string, int>(72)
					{
						{ BookmarkStart.b("", 18), 0 },
						{ BookmarkStart.b("", 18), 1 },
						{ BookmarkStart.b("", 18), 2 },
						{ BookmarkStart.b("", 18), 3 },
						{ BookmarkStart.b("", 18), 4 },
						{ BookmarkStart.b("", 18), 5 },
						{ BookmarkStart.b("", 18), 6 },
						{ BookmarkStart.b("", 18), 7 },
						{ BookmarkStart.b("", 18), 8 },
						{ BookmarkStart.b("", 18), 9 },
						{ BookmarkStart.b("", 18), 10 },
						{ BookmarkStart.b("", 18), 11 },
						{ BookmarkStart.b("", 18), 12 },
						{ BookmarkStart.b("", 18), 13 },
						{ BookmarkStart.b("", 18), 14 },
						{ BookmarkStart.b("", 18), 15 },
						{ BookmarkStart.b("", 18), 16 },
						{ BookmarkStart.b("", 18), 17 },
						{ BookmarkStart.b("", 18), 18 },
						{ BookmarkStart.b("", 18), 19 },
						{ BookmarkStart.b("", 18), 20 },
						{ BookmarkStart.b("", 18), 21 },
						{ BookmarkStart.b("", 18), 22 },
						{ BookmarkStart.b("", 18), 23 },
						{ BookmarkStart.b("", 18), 24 },
						{ BookmarkStart.b("", 18), 25 },
						{ BookmarkStart.b("", 18), 26 },
						{ BookmarkStart.b("", 18), 27 },
						{ BookmarkStart.b("", 18), 28 },
						{ BookmarkStart.b("", 18), 29 },
						{ BookmarkStart.b("", 18), 30 },
						{ BookmarkStart.b("", 18), 31 },
						{ BookmarkStart.b("", 18), 32 },
						{ BookmarkStart.b("", 18), 33 },
						{ BookmarkStart.b("", 18), 34 },
						{ BookmarkStart.b("", 18), 35 },
						{ BookmarkStart.b("", 18), 36 },
						{ BookmarkStart.b("", 18), 37 },
						{ BookmarkStart.b("", 18), 38 },
						{ BookmarkStart.b("", 18), 39 },
						{ BookmarkStart.b("", 18), 40 },
						{ BookmarkStart.b("", 18), 41 },
						{ BookmarkStart.b("", 18), 42 },
						{ BookmarkStart.b("", 18), 43 },
						{ BookmarkStart.b("", 18), 44 },
						{ BookmarkStart.b("", 18), 45 },
						{ BookmarkStart.b("", 18), 46 },
						{ BookmarkStart.b("", 18), 47 },
						{ BookmarkStart.b("", 18), 48 },
						{ BookmarkStart.b("", 18), 49 },
						{ BookmarkStart.b("", 18), 50 },
						{ BookmarkStart.b("", 18), 51 },
						{ BookmarkStart.b("", 18), 52 },
						{ BookmarkStart.b("", 18), 53 },
						{ BookmarkStart.b("", 18), 54 },
						{ BookmarkStart.b("", 18), 55 },
						{ BookmarkStart.b("", 18), 56 },
						{ BookmarkStart.b("", 18), 57 },
						{ BookmarkStart.b("", 18), 58 },
						{ BookmarkStart.b("", 18), 59 },
						{ BookmarkStart.b("", 18), 60 },
						{ BookmarkStart.b("", 18), 61 },
						{ BookmarkStart.b("", 18), 62 },
						{ BookmarkStart.b("", 18), 63 },
						{ BookmarkStart.b("", 18), 64 },
						{ BookmarkStart.b("", 18), 65 },
						{ BookmarkStart.b("", 18), 66 },
						{ BookmarkStart.b("", 18), 67 },
						{ BookmarkStart.b("", 18), 68 },
						{ BookmarkStart.b("", 18), 69 },
						{ BookmarkStart.b("", 18), 70 },
						{ BookmarkStart.b("", 18), 71 }
					};
				}
				int index;
				// A name missing from the table is handled like a null name: passed to ᜂ, then the
				// loop moves on.
				if (!aec.ᠸ.TryGetValue(name, out index))
				{
					reader.ᜂ();
					continue;
				}
				// Each case label equals the value paired with a key in the table, so a new key
				// needs the next free number, 72, and a matching case. Renumbering existing
				// entries would route names to the wrong setter.
				switch (index)
				{
				case 0:
					settings.ᝩ = reader.ᜉ();
					break;
				case 1:
					settings.ᝥ = reader.ᜉ();
					break;
				case 2:
					break;
				case 3:
					settings.ᝅ = reader.ᜉ();
					break;
				case 4:
					settings.ᝄ = reader.ᜉ();
					break;
				case 5:
					settings.ᝆ = reader.dyb();
					break;
				case 6:
					settings.ixr = reader.ᜉ();
					break;
				case 7:
					settings.ixo = reader.ᜉ();
					break;
				case 8:
					settings.ixn = reader.ᜉ();
					break;
				case 9:
					settings.ixm = reader.ᜉ();
					break;
				case 10:
					settings.iyb = reader.ᜉ();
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
					settings.ᝨ = reader.ᜀ(BookmarkStart.b("", 18), "");
					break;
				case 16:
					viewSetup.DocumentViewType = fh.ᜂ(reader.dya());
					break;
				case 17:
					// Cases 17, 30 and 38 pass the reader to a helper that reads the nested
					// entries itself and writes straight into the target object.
					ReadZoom(viewSetup, reader);
					break;
				case 18:
					viewSetup.DoNotDisplayPageBoundaries = reader.ᜉ();
					break;
				case 19:
					viewSetup.DisplayBackgroundShape = reader.ᜉ();
					break;
				case 20:
					settings.ixp = reader.ᜉ();
					break;
				case 21:
					settings.ixq = reader.ᜉ();
					break;
				case 22:
					settings.ixs = reader.ᜉ();
					break;
				case 23:
					settings.ixt = reader.ᜉ();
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
					ReadSettingsPair(settings, reader);
					break;
				case 31:
					viewSetup.FormsDesign = reader.ᜉ();
					break;
				case 32:
					settings.ᜦ = reader.dya();
					break;
				case 33:
					settings.ᜧ = reader.ᜉ();
					break;
				case 34:
					settings.ᜬ = fh.ᜀ(reader.dya());
					break;
				case 35:
					break;
				case 36:
					settings.ក = sprᩫ.ᜆ(reader.dya());
					break;
				case 37:
					settings.ᜮ = reader.ᜉ();
					break;
				case 38:
					ReadDocumentProtection(document, reader);
					break;
				case 39:
					settings.ixw = reader.dyb();
					break;
				case 40:
					settings.ixx = reader.ᜉ();
					break;
				case 41:
					settings.ixy = reader.dyb();
					break;
				case 42:
					settings.ixz = reader.dyb();
					break;
				case 43:
					settings.iya = reader.ᜉ();
					break;
				case 44:
					settings.ᝃ = reader.ᜉ();
					break;
				case 45:
					settings.ᝇ = reader.dyb();
					break;
				case 46:
					settings.ᝈ = reader.dyb();
					break;
				case 47:
					settings.ᝉ = reader.dyb();
					break;
				case 48:
					settings.ᝊ = reader.dyb();
					break;
				case 49:
					// The value read is negated, so ᝋ holds the opposite sense of the stream's
					// value; this is the only inverted case in this switch.
					settings.ᝋ = !reader.ᜉ();
					break;
				case 50:
					settings.ᝌ = reader.dyb();
					break;
				case 51:
					settings.ᝍ = reader.dyb();
					break;
				case 52:
					settings.ᝎ = reader.ᜉ();
					break;
				case 53:
					settings.ᝏ = reader.ᜉ();
					break;
				case 54:
					settings.ᝐ = fh.ᜄ(reader.dya());
					break;
				case 55:
					settings.ᝑ = reader.ᜉ();
					break;
				case 56:
					settings.iyi = reader.ᜉ();
					break;
				case 57:
					// Both language cases use ReadLanguage, which returns one string and may also
					// overwrite settings.iyj, so whichever of the two entries is read later
					// decides iyj.
					settings.iyk = ReadLanguage(reader, settings);
					break;
				case 58:
					settings.iyl = ReadLanguage(reader, settings);
					break;
				case 59:
					// The yk argument is cast to sprῡ, which throws InvalidCastException if the
					// runtime object is not one. The name read here becomes the argument of the
					// loop condition in ReadNoteOptions.
					ReadNoteOptions((sprῡ)stream, reader.ᜭ(), (Formatting.FormatBase)document.FootnoteOptions);
					break;
				case 60:
					ReadNoteOptions((sprῡ)stream, reader.ᜭ(), (Formatting.FormatBase)document.EndnoteOptions);
					break;
				case 61:
					// Uses the compatibility object fetched before the loop; a repeated entry is
					// applied on top of the first, after ReadCompatibilityOptions calls ᜟ(true)
					// again.
					ReadCompatibilityOptions(compatibility, reader);
					break;
				case 62:
					ReadVariables(document.Variables, reader);
					break;
				case 63:
					settings.iyn = reader.ᜉ();
					break;
				case 64:
					settings.iyo = reader.ᜉ();
					break;
				case 65:
					settings.iyp = reader.ᜉ();
					break;
				case 66:
					settings.iyq = reader.ᜉ();
					break;
				case 67:
					settings.iyr = reader.ᜉ();
					break;
				case 68:
					settings.iys = reader.ᜉ();
					break;
				case 69:
					settings.iyt = reader.ᜉ();
					break;
				case 70:
					settings.iyu = reader.dyb();
					break;
				case 71:
					settings.iyv = hp.ᜄ(reader.dya());
					break;
				// Only reached if the table gains a value with no case; that name then goes to ᜂ
				// like an unknown one.
				default:
					reader.ᜂ();
					break;
				}
			}
		}

		/// <summary>
		/// Sets ZoomType from a string converted by fh.ᜁ and ZoomPercent from ᜩ. A property whose
		/// entry does not appear keeps its earlier value, and a repeated entry overwrites the
		/// first.
		/// </summary>
		private static void ReadZoom(Formatting.ViewSetup viewSetup, spr᳠ stream)
		{
			while (stream.ᜧ())
			{
				string text = stream.ᜭ();
				if (text == null)
				{
					continue;
				}
				if (text == BookmarkStart.b("", 5))
				{
					viewSetup.ZoomType = fh.ᜁ(stream.ᜪ());
				}
				else if (text == BookmarkStart.b("", 5))
				{
					viewSetup.ZoomPercent = stream.ᜩ();
				}
			}
		}

		/// <summary>
		/// Returns string.Empty when no matching entry appears; otherwise the last string read
		/// wins. The other branch writes a converted locale into settings.iyj and does not affect
		/// the returned text.
		/// </summary>
		private static string ReadLanguage(spr᳠ stream, wo settings)
		{
			string text = string.Empty;
			while (stream.ᜧ())
			{
				string name = stream.ᜭ();
				if (name == null)
				{
					continue;
				}
				if (name == BookmarkStart.b("", 15))
				{
					text = stream.ᜪ();
				}
				else if (name == BookmarkStart.b("", 15))
				{
					// uw.ᜀ is called with false, and its result is cast to LocaleIDs before
					// storing.
					settings.iyj = (LocaleIDs)uw.ᜀ(stream.ᜪ(), false);
				}
			}
			return text;
		}

		/// <summary>
		/// Both branches convert a string through fh.ᜃ, one into ᜤ and one into ᜥ; a field whose
		/// entry is absent keeps its earlier value.
		/// </summary>
		private static void ReadSettingsPair(wo settings, spr᳠ stream)
		{
			while (stream.ᜧ())
			{
				string text = stream.ᜭ();
				if (text == null)
				{
					continue;
				}
				if (text == BookmarkStart.b("", 19))
				{
					settings.ᜤ = fh.ᜃ(stream.ᜪ());
				}
				else if (text == BookmarkStart.b("", 19))
				{
					settings.ᜥ = fh.ᜃ(stream.ᜪ());
				}
			}
		}

		/// <summary>
		/// Writes to both the document and its settings: one branch passes a converted value to the
		/// settings' ᜀ method, one sets ixk, one sets EnforceDocProt and one stores a uint.
		/// </summary>
		private static void ReadDocumentProtection(Document document, spr᳠ stream)
		{
			while (stream.ᜧ())
			{
				string text = stream.ᜭ();
				if (text == null)
				{
					continue;
				}
				if (text == BookmarkStart.b("", 10))
				{
					document.Settings.ᜀ(fh.ᜅ(stream.ᜪ()));
				}
				else if (text == BookmarkStart.b("", 10))
				{
					document.Settings.ixk = stream.ᜃ();
				}
				else if (text == BookmarkStart.b("", 10))
				{
					document.EnforceDocProt = stream.ᜃ();
				}
				else if (text == BookmarkStart.b("", 10))
				{
					// The explicit uint cast runs unchecked by default, so a negative signed
					// result wraps; for example -1 becomes 4294967295.
					document.Settings.iyh = (uint)sprᩫ.ᜆ(stream.ᜪ());
				}
			}
		}

		private static void ReadCompatibilityOptions(wp compatibility, spr᳠ stream)
		{
			// Applied before any entry is read, so it runs even when no entry follows.
			compatibility.ᜟ(true);
			while (stream.ᜃ(BookmarkStart.b("", 4)))
			{
				string text = stream.ᜭ();
				if (text == null)
				{
					stream.ᜂ();
					continue;
				}
				// A separate 50-entry table, built once and kept in aec.ᠹ; its values 0 to 49 are
				// the case labels below.
				if (aec.ᠹ == null)
				{
					aec.ᠹ = new Dictionary<string, int>(50)
					{
						{ BookmarkStart.b("", 4), 0 },
						{ BookmarkStart.b("", 4), 1 },
						{ BookmarkStart.b("", 4), 2 },
						{ BookmarkStart.b("", 4), 3 },
						{ BookmarkStart.b("", 4), 4 },
						{ BookmarkStart.b("", 4), 5 },
						{ BookmarkStart.b("", 4), 6 },
						{ BookmarkStart.b("", 4), 7 },
						{ BookmarkStart.b("", 4), 8 },
						{ BookmarkStart.b("", 4), 9 },
						{ BookmarkStart.b("", 4), 10 },
						{ BookmarkStart.b("", 4), 11 },
						{ BookmarkStart.b("", 4), 12 },
						{ BookmarkStart.b("", 4), 13 },
						{ BookmarkStart.b("", 4), 14 },
						{ BookmarkStart.b("", 4), 15 },
						{ BookmarkStart.b("", 4), 16 },
						{ BookmarkStart.b("", 4), 17 },
						{ BookmarkStart.b("", 4), 18 },
						{ BookmarkStart.b("", 4), 19 },
						{ BookmarkStart.b("", 4), 20 },
						{ BookmarkStart.b("", 4), 21 },
						{ BookmarkStart.b("", 4), 22 },
						{ BookmarkStart.b("", 4), 23 },
						{ BookmarkStart.b("", 4), 24 },
						{ BookmarkStart.b("", 4), 25 },
						{ BookmarkStart.b("", 4), 26 },
						{ BookmarkStart.b("", 4), 27 },
						{ BookmarkStart.b("", 4), 28 },
						{ BookmarkStart.b("", 4), 29 },
						{ BookmarkStart.b("", 4), 30 },
						{ BookmarkStart.b("", 4), 31 },
						{ BookmarkStart.b("", 4), 32 },
						{ BookmarkStart.b("", 4), 33 },
						{ BookmarkStart.b("", 4), 34 },
						{ BookmarkStart.b("", 4), 35 },
						{ BookmarkStart.b("", 4), 36 },
						{ BookmarkStart.b("", 4), 37 },
						{ BookmarkStart.b("", 4), 38 },
						{ BookmarkStart.b("", 4), 39 },
						{ BookmarkStart.b("", 4), 40 },
						{ BookmarkStart.b("", 4), 41 },
						{ BookmarkStart.b("", 4), 42 },
						{ BookmarkStart.b("", 4), 43 },
						{ BookmarkStart.b("", 4), 44 },
						{ BookmarkStart.b("", 4), 45 },
						{ BookmarkStart.b("", 4), 46 },
						{ BookmarkStart.b("", 4), 47 },
						{ BookmarkStart.b("", 4), 48 },
						{ BookmarkStart.b("", 4), 49 }
					};
				}
				int index;
				if (!aec.ᠹ.TryGetValue(text, out index))
				{
					stream.ᜂ();
					continue;
				}
				// Cases 35, 42, 43, 46, 47 and 49 pass the negated value, so those setters receive
				// the inverse of what was read; all other cases pass it unchanged.
				switch (index)
				{
				case 0:
					compatibility.izy(stream.ᜉ());
					break;
				case 1:
					compatibility.jal(stream.ᜉ());
					break;
				case 2:
					compatibility.ᜂ(stream.ᜉ());
					break;
				case 3:
					compatibility.jag(stream.ᜉ());
					break;
				case 4:
					compatibility.ᝂ(stream.ᜉ());
					break;
				case 5:
					compatibility.ᜑ(stream.ᜉ());
					break;
				case 6:
					compatibility.ᝃ(stream.ᜉ());
					break;
				case 7:
					compatibility.izz(stream.ᜉ());
					break;
				case 8:
					compatibility.jaj(stream.ᜉ());
					break;
				case 9:
					compatibility.ᜆ(stream.ᜉ());
					break;
				case 10:
					compatibility.ᜊ(stream.ᜉ());
					break;
				case 11:
					compatibility.ᜫ(stream.ᜉ());
					break;
				case 12:
					compatibility.jae(stream.ᜉ());
					break;
				case 13:
					compatibility.ᝀ(stream.ᜉ());
					break;
				case 14:
					compatibility.ᜋ(stream.ᜉ());
					break;
				case 15:
					compatibility.izw(stream.ᜉ());
					break;
				case 16:
					compatibility.jak(stream.ᜉ());
					break;
				case 17:
					compatibility.ᜎ(stream.ᜉ());
					break;
				case 18:
					compatibility.jah(stream.ᜉ());
					break;
				case 19:
					compatibility.jaf(stream.ᜉ());
					break;
				case 20:
					compatibility.ᜨ(stream.ᜉ());
					break;
				case 21:
					compatibility.jad(stream.ᜉ());
					break;
				case 22:
					compatibility.ᜁ(stream.ᜉ());
					break;
				case 23:
					compatibility.izt(stream.ᜉ());
					break;
				case 24:
					compatibility.ᜪ(stream.ᜉ());
					break;
				case 25:
					compatibility.ᜈ(stream.ᜉ());
					break;
				case 26:
					compatibility.ᜦ(stream.ᜉ());
					break;
				case 27:
					compatibility.ᜀ(stream.ᜉ());
					break;
				case 28:
					compatibility.jam(stream.ᜉ());
					break;
				case 29:
					compatibility.ᜭ(stream.ᜉ());
					break;
				case 30:
					compatibility.izv(stream.ᜉ());
					break;
				case 31:
					compatibility.ᜰ(stream.ᜉ());
					break;
				case 32:
					compatibility.ᜩ(stream.ᜉ());
					break;
				case 33:
					compatibility.jao(stream.ᜉ());
					break;
				case 34:
					compatibility.ᜠ(stream.ᜉ());
					break;
				case 35:
					compatibility.jaa(!stream.ᜉ());
					break;
				case 36:
					compatibility.ᜢ(stream.ᜉ());
					break;
				case 37:
					compatibility.ᜌ(stream.ᜉ());
					break;
				case 38:
					compatibility.jac(stream.ᜉ());
					break;
				case 39:
					compatibility.ᜮ(stream.ᜉ());
					break;
				case 40:
					compatibility.izs(stream.ᜉ());
					break;
				case 41:
					compatibility.ᜯ(stream.ᜉ());
					break;
				case 42:
					compatibility.ᜤ(!stream.ᜉ());
					break;
				case 43:
					compatibility.jap(!stream.ᜉ());
					break;
				case 44:
					compatibility.ᜧ(stream.ᜉ());
					break;
				case 45:
					compatibility.ᜄ(stream.ᜉ());
					break;
				case 46:
					compatibility.izx(!stream.ᜉ());
					break;
				case 47:
					compatibility.izu(!stream.ᜉ());
					break;
				case 48:
					compatibility.izq(stream.ᜉ());
					break;
				case 49:
					compatibility.ᜃ(!stream.ᜉ());
					break;
				default:
					stream.ᜂ();
					break;
				}
			}
		}

		/// <summary>
		/// Each child whose name is not the expected one goes to ᜂ. For each matching child, the
		/// inner loop gathers a name and a value, and the last occurrence of each wins.
		/// </summary>
		private static void ReadVariables(VariableCollection variables, spr᳠ stream)
		{
			while (stream.ᜃ(BookmarkStart.b("", 17)))
			{
				if (stream.ᜭ() != BookmarkStart.b("", 17))
				{
					stream.ᜂ();
					continue;
				}
				string name = null;
				string value = null;
				while (stream.ᜧ())
				{
					string text = stream.ᜭ();
					if (text == null)
					{
						continue;
					}
					if (text == BookmarkStart.b("", 17))
					{
						name = stream.ᜪ();
					}
					else if (text == BookmarkStart.b("", 17))
					{
						value = stream.ᜪ();
					}
				}
				// An entry with no name is dropped. One with a name but no value reaches Add with
				// value still null.
				if (name != null)
				{
					variables.Add(name, value);
				}
			}
		}

		/// <summary>
		/// Internal, so callers can supply any element name and format. It gets its reader from
		/// data.ᜏ() rather than taking one as a parameter, and the element name only serves as the
		/// argument of the loop condition.
		/// </summary>
		internal static void ReadNoteOptions(sprῡ data, string elementName, Formatting.FormatBase format)
		{
			spr᳠ reader = data.ᜏ();
			while (reader.ᜃ(elementName))
			{
				string text = reader.ᜭ();
				if (text == null)
				{
					reader.ᜂ();
					continue;
				}
				if (aec.ᠺ == null)
				{
					aec.ᠺ = new Dictionary<string, int>(6)
					{
						{ BookmarkStart.b("", 19), 0 },
						{ BookmarkStart.b("", 19), 1 },
						{ BookmarkStart.b("", 19), 2 },
						{ BookmarkStart.b("", 19), 3 },
						{ BookmarkStart.b("", 19), 4 },
						{ BookmarkStart.b("", 19), 5 }
					};
				}
				int index;
				if (!aec.ᠺ.TryGetValue(text, out index))
				{
					reader.ᜂ();
					continue;
				}
				// Cases 0 to 3 store under attribute keys 2, 1, 4 and 3 in that order. Cases 4 and
				// 5 take the note type from the case, not from which options object was passed, so
				// a footnote options block can register an endnote separator.
				switch (index)
				{
				case 0:
					format.SetAttr(2, fn.ᜇ(reader.dya()));
					break;
				case 1:
					format.SetAttr(1, ws.ᜀ(ws.ᜃ(reader.dya())));
					break;
				case 2:
					format.SetAttr(4, reader.dyb());
					break;
				case 3:
					format.SetAttr(3, fn.ᜉ(reader.dya()));
					break;
				case 4:
					ReadNoteSeparator(data, FootnoteType.Footnote);
					break;
				case 5:
					ReadNoteSeparator(data, FootnoteType.Endnote);
					break;
				default:
					reader.ᜂ();
					break;
				}
			}
		}

		private static void ReadNoteSeparator(sprῡ data, FootnoteType noteType)
		{
			// Defaults to Normal; if no matching entry changes it, the method returns without
			// registering anything, so a Normal separator is never stored here.
			FootnoteSeparatorType separatorType = FootnoteSeparatorType.Normal;
			spr᳠ reader = data.ᜏ();
			while (reader.ᜧ())
			{
				string text = reader.ᜭ();
				// Null and non-matching names are skipped with no call to ᜂ, unlike the
				// table-driven loops.
				if (text == null || text != BookmarkStart.b("", 13))
				{
					continue;
				}
				bool isEndnote = noteType == FootnoteType.Endnote;
				// If the entry repeats, the last conversion wins; the note type only sets the flag
				// handed to ws.ᜀ.
				separatorType = ws.ᜀ(reader.ᜪ(), isEndnote);
			}
			if (separatorType == FootnoteSeparatorType.Normal)
			{
				return;
			}
			// The separator is built for the object returned by data.__n72e339a6c48df2d7f70e5ceb()
			// and registered in that same object's FootnoteSeparators under its separator type.
			spr᱗ separator = new spr᱗(data.__n72e339a6c48df2d7f70e5ceb(), separatorType);
			data.__n72e339a6c48df2d7f70e5ceb().FootnoteSeparators.ᜀ(separatorType, separator);
		}
	}
}
