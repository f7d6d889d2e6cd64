/*
 * Emits a document's view and configuration settings through one element writer obtained from the
 * context at construction. WriteSettings makes four olz().vcs calls, then writes one outer element
 * enclosing the view block and then the configuration block, and finishes with omc. Every block is
 * a chain of omd and omf calls that stay balanced, each omd matched by a later omf. Each setting
 * goes through WriteConfigItem as a name, a type and a value.
 */
using WelriTec;

internal class ViewSettingsWriter
{
	private readonly ElementWriter3 writer;

	private readonly DocumentContext context;

	internal ViewSettingsWriter(DocumentContext documentContext)
	{
		int key = 13;
		context = documentContext;
		// The writer is fetched once here and every method below appends to it, so their call
		// order is the order of the writes.
		writer = documentContext.afbj(WelriTec.Collections.ColumnCollection.b("", key));
	}

	internal void WriteSettings()
	{
		int key = 5;
		// These four calls come before onf and the outer omd, so they are issued ahead of any
		// settings content.
		writer.olz().vcs(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		writer.olz().vcs(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		writer.olz().vcs(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		writer.olz().vcs(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		writer.onf();
		writer.omd(WelriTec.Collections.ColumnCollection.b("", key));
		WriteViewSettings();
		WriteConfigurationSettings();
		// Closes the outer element after both settings blocks and before omc ends the write.
		writer.omf(WelriTec.Collections.ColumnCollection.b("", key));
		writer.omc();
	}

	private void WriteViewSettings()
	{
		int key = 17;
		Document document = context.afbq();
		// Opens three nested levels: this one, a second after the optional item and a third
		// holding the fixed items; the three omf calls at the end close them in reverse.
		writer.omd(WelriTec.Collections.ColumnCollection.b("", key));
		writer.omx(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		// The extra item is written only when the settings' dri check is true; otherwise the first
		// level holds just its omx pair.
		if (document.Settings.dri())
		{
			WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		}
		writer.omd(WelriTec.Collections.ColumnCollection.b("", key));
		writer.omx(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		writer.omd(WelriTec.Collections.ColumnCollection.b("", key));
		WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		// Zoom type is written as the enum's integer value passed through NumberParser.wak, while
		// zoom percent uses its plain ToString text.
		WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), NumberParser.wak((int)document.ViewSetup.ZoomType));
		WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), document.ViewSetup.ZoomPercent.ToString());
		writer.omf(WelriTec.Collections.ColumnCollection.b("", key));
		writer.omf(WelriTec.Collections.ColumnCollection.b("", key));
		writer.omf(WelriTec.Collections.ColumnCollection.b("", key));
	}

	private void WriteConfigurationSettings()
	{
		int key = 1;
		// Option flags are read once and drive three of the items below.
		DocumentOptionFlags flags = context.afbq().Settings.drl();
		writer.omd(WelriTec.Collections.ColumnCollection.b("", key));
		writer.omx(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		// Passes the negation of dvr to NumberParser.wae, so a true flag writes the false form.
		WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), NumberParser.wae(!flags.dvr()));
		WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		// This item appears only when the context's afdh check holds, and the last item only when
		// dwm is false, so the item count varies.
		if (context.afdh())
		{
			WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		}
		WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), flags.dvx() ? WelriTec.Collections.ColumnCollection.b("", key) : WelriTec.Collections.ColumnCollection.b("", key));
		if (!flags.dwm())
		{
			WriteConfigItem(WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key), WelriTec.Collections.ColumnCollection.b("", key));
		}
		writer.omf(WelriTec.Collections.ColumnCollection.b("", key));
	}

	private void WriteConfigItem(string name, string type, string value)
	{
		int key = 18;
		// Each item is one complete element: it is opened, given name then type through omx and
		// the value through omm, and closed, so callers need no extra cleanup.
		writer.omd(WelriTec.Collections.ColumnCollection.b("", key));
		writer.omx(WelriTec.Collections.ColumnCollection.b("", key), name);
		writer.omx(WelriTec.Collections.ColumnCollection.b("", key), type);
		writer.omm(value);
		writer.omf(WelriTec.Collections.ColumnCollection.b("", key));
	}
}
