/*
 * Writes values from a Document's ViewSetup, its SettingsData, the option flags returned by
 * settings.drl() and its Variables to the AttributeWriter that the AuthorSource supplies.
 * WriteDocument is the entry point: it opens a group with omd, writes values in a fixed order,
 * calls WriteZoom, WriteProofState, WriteCompatibility and WriteVariables at set points, and
 * closes the group with ome. Some values are written only under a condition, such as a setting
 * that differs from a fixed value, a pair of flags or a non-empty collection, so the output's
 * shape depends on the data. No state is kept between calls, and everything comes from the source
 * argument.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class DocumentSettingsWriter
{
	/// <summary>
	/// The private constructor blocks instances, so the class is used only through its static
	/// methods.
	/// </summary>
	private DocumentSettingsWriter()
	{
	}

	/// <summary>
	/// Takes the Document and the AttributeWriter from the source, then writes every value between
	/// the omd at the start and the ome at the end. Write order is output order, so moving a line
	/// moves its value in the output, and any new write must stay before the final ome.
	/// </summary>
	internal static void WriteDocument(AuthorSource source)
	{
		// Every call in this method passes the same string and this num to ColumnCollection.b, and
		// each helper below uses its own num value.
		int num = 11;
		Document document = source.__n9400f1b21cb527d7fa3d3eab();
		SettingsData settings = document.Settings;
		AttributeWriter writer = source.__n4523540f1504cd17100c4835();

		// Opens the outer group that the ome at the end of this method closes, so the helper calls
		// below write inside it.
		writer.omd(ColumnCollection.b("ƛƚƙ", num));
		writer.omu(ColumnCollection.b("ƛƚƙ", num), ValueConverter2.aaev(document.ViewSetup.DocumentViewType));
		// Writes a nested group of its own inside the outer one, at this exact point in the
		// sequence.
		WriteZoom(document.ViewSetup, writer);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dnb);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), document.ViewSetup.DoNotDisplayPageBoundaries);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), document.ViewSetup.DisplayBackgroundShape);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dne);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dnf);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dnh);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dni);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dnj);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dnk);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dnl);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dnm);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dnn);
		WriteProofState(settings, writer);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), document.ViewSetup.FormsDesign);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dnq);
		writer.omu(ColumnCollection.b("ƛƚƙ", num), ValueConverter2.aaev(settings.dnw));
		new RecipientDataWriter();
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dny);
		// The cast to object makes the compiler bind to an oms overload whose parameter is object
		// instead of a more specific one.
		writer.oms(ColumnCollection.b("ƛƚƙ", num), (object)document.Settings.dof);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dog);
		writer.oms(ColumnCollection.b("ƛƚƙ", num), settings.doh);
		// The third integer argument to omt differs per value (360 here, 180 and 1 below) and goes
		// to the writer with that value, so keep each constant paired with its setting when
		// editing.
		writer.omt(ColumnCollection.b("ƛƚƙ", num), settings.doi, 360);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.doj);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dou);
		writer.omt(ColumnCollection.b("ƛƚƙ", num), settings.doy, 180);
		writer.omt(ColumnCollection.b("ƛƚƙ", num), settings.doz, 180);
		writer.omt(ColumnCollection.b("ƛƚƙ", num), settings.dpa, 1);
		writer.omt(ColumnCollection.b("ƛƚƙ", num), settings.dpb, 1);
		// The negation of dpc is written, and dpd and dpe follow only when dpc is false. For
		// example, dpc true writes false and skips both values.
		writer.omv(ColumnCollection.b("ƛƚƙ", num), !settings.dpc);
		if (!settings.dpc)
		{
			writer.omt(ColumnCollection.b("ƛƚƙ", num), settings.dpd, 1800);
			writer.omt(ColumnCollection.b("ƛƚƙ", num), settings.dpe, 1440);
		}
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dpf);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dpg);
		writer.omu(ColumnCollection.b("ƛƚƙ", num), ValueConverter2.aaev(settings.dph));
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dpi);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dpj);
		// The locale name passed on is looked up from dpk converted to int, with false as the
		// second argument.
		OptionWriter.wdn(settings, writer, EnumTextMappings.GetLocaleName((int)settings.dpk, false));
		// Hands dql, as a FormatBase, to the source in the middle of the writes, so it sits
		// between dpj and dng in the sequence.
		source.__n5feceb66ffc86f38d952786c((FormatBase)settings.dql, true);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dng);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dok);
		writer.oms(ColumnCollection.b("ƛƚƙ", num), settings.dpx);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dpy);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dqb);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dqe);
		// dqf is written, inside its own nested omd/ome pair, only when StringHelper.gnq returns
		// true for it. Otherwise nothing at all appears here.
		if (StringHelper.gnq(settings.dqf))
		{
			writer.omd(ColumnCollection.b("ƛƚƙ", num));
			writer.omf(ColumnCollection.b("ƛƚƙ", num), settings.dqf);
			writer.ome();
		}
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dpo);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dpp);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dpq);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dpr);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dps);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dpt);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dpu);
		// A dpv of 96 leaves no entry, while any other value, such as 120, is written.
		if (settings.dpv != 96)
		{
			writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dpv);
		}
		// Same pattern: Size800x600 is omitted, and any other size is converted by
		// ScreenSizeConverter.tbe and written.
		if (settings.dpw != ScreenSize.Size800x600)
		{
			writer.omu(ColumnCollection.b("ƛƚƙ", num), ScreenSizeConverter.tbe(settings.dpw));
		}
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dqg);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dqc);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dow);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dov);
		// dox depends on the two flags written just above. For example, dow false and dov true
		// still writes dox, and only both false omits it.
		if (settings.dow || settings.dov)
		{
			writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dox);
		}
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dqd);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dnr);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dnd);
		writer.omv(ColumnCollection.b("ƛƚƙ", num), settings.dnc);
		// The option flags come from settings.drl() and are written as one nested group.
		WriteCompatibility(settings.drl(), writer);
		// Writes nothing when there are no variables, so the variables group is absent rather than
		// empty.
		WriteVariables(document.Variables, writer);
		// Closes the outer group opened at the top of the method. It must stay the last write.
		writer.ome();
	}

	/// <summary>
	/// Always writes a nested group. The zoom type is omitted when it is ZoomType.None, but
	/// ZoomPercent is always written.
	/// </summary>
	private static void WriteZoom(ViewSetup viewSetup, AttributeWriter writer)
	{
		int num = 10;
		writer.omd(ColumnCollection.b("ƛƚƙ", num));
		if (viewSetup.ZoomType != ZoomType.None)
		{
			writer.omx(ColumnCollection.b("ƛƚƙ", num), ValueConverter2.aaev(viewSetup.ZoomType));
		}
		writer.omt(ColumnCollection.b("ƛƚƙ", num), viewSetup.ZoomPercent);
		writer.ome();
	}

	/// <summary>
	/// A single omt call carries a name followed by two name/value pairs, with dno and dnp each
	/// converted by ValueConverter2.aaev.
	/// </summary>
	private static void WriteProofState(SettingsData settings, AttributeWriter writer)
	{
		int num = 7;
		writer.omt(ColumnCollection.b("ƛƚƙ", num), ColumnCollection.b("ƛƚƙ", num), ValueConverter2.aaev(settings.dno), ColumnCollection.b("ƛƚƙ", num), ValueConverter2.aaev(settings.dnp));
	}

	/// <summary>
	/// Writes 51 flag values in a fixed order inside one nested group. Nine of them (dvg, dvj, duo,
	/// dvt, dwu, dvb, dwr, dxa, dwt) are negated first, so, for example, dvg returning true writes
	/// false, and dropping a ! flips that output.
	/// </summary>
	private static void WriteCompatibility(DocumentOptionFlags flags, AttributeWriter writer)
	{
		int num = 4;
		writer.omd(ColumnCollection.b("ƛƚƙ", num));
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.duy());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dwf());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dui());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dvr());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), !flags.dvg());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dus());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dvl());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dva());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dwb());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dvf());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), !flags.dvj());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dvh());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dut());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dup());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dvp());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.duq());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.duz());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dvc());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dvk());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dwd());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.duw());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dvn());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dux());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dum());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dur());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.duu());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dvv());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dun());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dwh());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dvz());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), !flags.duo());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dwl());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dwj());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dwq());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dwn());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), !flags.dvt());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dwp());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.duk());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dwm());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dwi());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dws());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dvq());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), !flags.dwu());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), !flags.dvb());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dwx());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dvx());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), !flags.dwr());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), !flags.dxa());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dxb());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), !flags.dwt());
		writer.omv(ColumnCollection.b("ƛƚƙ", num), flags.dxf());
		writer.ome();
	}

	/// <summary>
	/// Writes one omt call per entry, each with three names plus the entry's key and value, all
	/// wrapped in a single group.
	/// </summary>
	private static void WriteVariables(VariableCollection variables, AttributeWriter writer)
	{
		int num = 8;
		if (variables.Count > 0)
		{
			writer.omd(ColumnCollection.b("ƛƚƙ", num));
			// Entries are written in the order that variables.Items enumerates them.
			foreach (KeyValuePair<string, string> current in variables.Items)
			{
				writer.omt(ColumnCollection.b("ƛƚƙ", num), ColumnCollection.b("ƛƚƙ", num), current.Key.ToString(), ColumnCollection.b("ƛƚƙ", num), current.Value.ToString());
			}
			writer.ome();
		}
	}
}
