using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class SettingsPartWriter
{
	private SettingsPartWriter()
	{
	}

	internal static void WriteDocument(DocumentHost host)
	{
		const int key = 18;
		Document document = host.__n9ba8e90e2376b82eff7294a5();
		DocumentSettings settings = document.Settings;
		ElementWriter writer = host.__n01485efd6a05ab365aec7ee8();
		writer.ᜊ(BookmarkStart.b("", key));
		writer.ᜆ(BookmarkStart.b("", key), EnumFormatter.ᜀ(document.ViewSetup.DocumentViewType));
		WriteZoom(document.ViewSetup, writer);
		writer.ᜂ(BookmarkStart.b("", key), settings.ixu);
		writer.ᜂ(BookmarkStart.b("", key), document.ViewSetup.DoNotDisplayPageBoundaries);
		writer.ᜂ(BookmarkStart.b("", key), document.ViewSetup.DisplayBackgroundShape);
		writer.ᜂ(BookmarkStart.b("", key), settings.ixx);
		writer.ᜂ(BookmarkStart.b("", key), settings.ixy);
		writer.ᜂ(BookmarkStart.b("", key), settings.iya);
		writer.ᜂ(BookmarkStart.b("", key), settings.iyb);
		writer.ᜂ(BookmarkStart.b("", key), settings.ᜟ);
		writer.ᜂ(BookmarkStart.b("", key), settings.ᜠ);
		writer.ᜂ(BookmarkStart.b("", key), settings.ᜡ);
		writer.ᜂ(BookmarkStart.b("", key), settings.ᜢ);
		writer.ᜂ(BookmarkStart.b("", key), settings.ᜣ);
		WriteFormattedPair(settings, writer);
		writer.ᜂ(BookmarkStart.b("", key), document.ViewSetup.FormsDesign);
		writer.ᜂ(BookmarkStart.b("", key), settings.ᜦ);
		writer.ᜆ(BookmarkStart.b("", key), EnumFormatter.ᜀ(settings.ᜬ));
		writer.ᜂ(BookmarkStart.b("", key), settings.ᜮ);
		WriteProtection(document, writer);
		writer.ᜁ(BookmarkStart.b("", key), (object)document.Settings.iye);
		writer.ᜂ(BookmarkStart.b("", key), settings.iyf);
		writer.ᜁ(BookmarkStart.b("", key), settings.iyg);
		writer.ᜀ(BookmarkStart.b("", key), settings.iyh, 360);
		writer.ᜂ(BookmarkStart.b("", key), settings.iyi);
		writer.ᜂ(BookmarkStart.b("", key), settings.ᝃ);
		writer.ᜀ(BookmarkStart.b("", key), settings.ᝇ, 180);
		writer.ᜀ(BookmarkStart.b("", key), settings.ᝈ, 180);
		writer.ᜀ(BookmarkStart.b("", key), settings.ᝉ, 1);
		writer.ᜀ(BookmarkStart.b("", key), settings.ᝊ, 1);
		writer.ᜂ(BookmarkStart.b("", key), !settings.ᝋ);
		if (!settings.ᝋ)
		{
			writer.ᜀ(BookmarkStart.b("", key), settings.ᝌ, 1800);
			writer.ᜀ(BookmarkStart.b("", key), settings.ᝍ, 1440);
		}
		writer.ᜂ(BookmarkStart.b("", key), settings.ᝎ);
		writer.ᜂ(BookmarkStart.b("", key), settings.ᝏ);
		writer.ᜆ(BookmarkStart.b("", key), EnumFormatter.ᜀ(settings.ᝐ));
		writer.ᜂ(BookmarkStart.b("", key), settings.ᝑ);
		writer.ᜂ(BookmarkStart.b("", key), settings.iyq);
		SettingsSectionWriter.ᜀ(settings, writer, FlagConverter.ᜀ((int)settings.iyr, false));
		host.ᜀ(document.FootnoteOptions, true);
		host.ᜀ(document.EndnoteOptions, true);
		writer.ᜂ(BookmarkStart.b("", key), settings.ixz);
		writer.ᜂ(BookmarkStart.b("", key), settings.iyj);
		writer.ᜁ(BookmarkStart.b("", key), settings.ᝠ);
		writer.ᜂ(BookmarkStart.b("", key), settings.ᝡ);
		writer.ᜂ(BookmarkStart.b("", key), settings.ᝤ);
		writer.ᜂ(BookmarkStart.b("", key), settings.ᝧ);
		if (StringUtil.ᜋ(settings.ᝨ))
		{
			writer.ᜊ(BookmarkStart.b("", key));
			writer.ᜇ(BookmarkStart.b("", key), settings.ᝨ);
			writer.ᜐ();
		}
		writer.ᜂ(BookmarkStart.b("", key), settings.iyv);
		writer.ᜂ(BookmarkStart.b("", key), settings.iyw);
		writer.ᜂ(BookmarkStart.b("", key), settings.iyx);
		writer.ᜂ(BookmarkStart.b("", key), settings.iyy);
		writer.ᜂ(BookmarkStart.b("", key), settings.iyz);
		writer.ᜂ(BookmarkStart.b("", key), settings.iza);
		writer.ᜂ(BookmarkStart.b("", key), settings.izb);
		if (settings.izc != 96)
		{
			writer.ᜂ(BookmarkStart.b("", key), settings.izc);
		}
		if (settings.izd != ScreenSize.Size800x600)
		{
			writer.ᜆ(BookmarkStart.b("", key), ScreenSizeFormatter.ᜀ(settings.izd));
		}
		writer.ᜂ(BookmarkStart.b("", key), settings.ᝩ);
		writer.ᜂ(BookmarkStart.b("", key), settings.ᝥ);
		writer.ᜂ(BookmarkStart.b("", key), settings.ᝅ);
		writer.ᜂ(BookmarkStart.b("", key), settings.ᝄ);
		if (settings.ᝅ || settings.ᝄ)
		{
			writer.ᜂ(BookmarkStart.b("", key), settings.ᝆ);
		}
		writer.ᜂ(BookmarkStart.b("", key), settings.ᝦ);
		writer.ᜂ(BookmarkStart.b("", key), settings.ᜧ);
		writer.ᜂ(BookmarkStart.b("", key), settings.ixw);
		writer.ᜂ(BookmarkStart.b("", key), settings.ixv);
		WriteCompatibility(settings.ᜃ(), writer);
		WriteVariables(document.Variables, writer);
		writer.ᜐ();
	}

	private static void WriteZoom(ViewSetup viewSetup, ElementWriter writer)
	{
		const int key = 13;
		writer.ᜊ(BookmarkStart.b("", key));
		if (viewSetup.ZoomType != ZoomType.None)
		{
			writer.ᜃ(BookmarkStart.b("", key), EnumFormatter.ᜀ(viewSetup.ZoomType));
		}
		writer.ᜀ(BookmarkStart.b("", key), viewSetup.ZoomPercent);
		writer.ᜐ();
	}

	private static void WriteFormattedPair(DocumentSettings settings, ElementWriter writer)
	{
		const int key = 5;
		writer.ᜀ(BookmarkStart.b("", key), new object[]
		{
			BookmarkStart.b("", key),
			EnumFormatter.ᜀ(settings.ᜤ),
			BookmarkStart.b("", key),
			EnumFormatter.ᜀ(settings.ᜥ)
		});
	}

	private static void WriteProtection(Document document, ElementWriter writer)
	{
		const int key = 10;
		string edit = string.Empty;
		ProtectionType protectionType = document.Settings.ᜁ();
		switch (protectionType)
		{
		case ProtectionType.AllowOnlyRevisions:
			edit = BookmarkStart.b("", key);
			break;
		case ProtectionType.AllowOnlyComments:
			edit = BookmarkStart.b("", key);
			break;
		case ProtectionType.AllowOnlyFormFields:
			edit = BookmarkStart.b("", key);
			break;
		case ProtectionType.AllowOnlyReading:
			edit = BookmarkStart.b("", key);
			break;
		}
		if (edit != string.Empty)
		{
			writer.ᜊ(BookmarkStart.b("", key));
			writer.ᜃ(BookmarkStart.b("", key), edit);
			writer.ᜃ(BookmarkStart.b("", key), document.Settings.ixs);
			string name = BookmarkStart.b("", key);
			string enforcement = document.EnforceDocProt ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
			writer.ᜃ(name, enforcement);
			writer.ᜃ(BookmarkStart.b("", key), sprᩨ.ᜀ((object)document.Settings.iyp));
			writer.ᜐ();
		}
	}

	private static void WriteCompatibility(CompatibilityOptions options, ElementWriter writer)
	{
		const int key = 8;
		writer.ᜊ(BookmarkStart.b("", key));
		writer.ᜂ(BookmarkStart.b("", key), options.ᜉ());
		writer.ᜂ(BookmarkStart.b("", key), options.ᝇ());
		writer.ᜂ(BookmarkStart.b("", key), options.izy());
		writer.ᜂ(BookmarkStart.b("", key), options.ᜬ());
		writer.ᜂ(BookmarkStart.b("", key), options.ᜆ());
		writer.ᜂ(BookmarkStart.b("", key), options.ᜢ());
		writer.ᜂ(BookmarkStart.b("", key), options.jal());
		writer.ᜂ(BookmarkStart.b("", key), options.ᜮ());
		writer.ᜂ(BookmarkStart.b("", key), options.ᝊ());
		writer.ᜂ(BookmarkStart.b("", key), options.ᝍ());
		writer.ᜂ(BookmarkStart.b("", key), options.jak());
		writer.ᜂ(BookmarkStart.b("", key), options.jaj());
		writer.ᜂ(BookmarkStart.b("", key), options.ᜑ());
		writer.ᜂ(BookmarkStart.b("", key), options.jad());
		writer.ᜂ(BookmarkStart.b("", key), options.jan());
		writer.ᜂ(BookmarkStart.b("", key), options.ᝑ());
		writer.ᜂ(BookmarkStart.b("", key), options.jag());
		writer.ᜂ(BookmarkStart.b("", key), options.jai());
		writer.ᜂ(BookmarkStart.b("", key), options.ᜊ());
		writer.ᜂ(BookmarkStart.b("", key), options.ᜰ());
		writer.ᜂ(BookmarkStart.b("", key), options.ᜥ());
		writer.ᜂ(BookmarkStart.b("", key), options.ᜇ());
		writer.ᜂ(BookmarkStart.b("", key), options.ᜨ());
		writer.ᜂ(BookmarkStart.b("", key), options.jaa());
		writer.ᜂ(BookmarkStart.b("", key), options.jae());
		writer.ᜂ(BookmarkStart.b("", key), options.jaf());
		writer.ᜂ(BookmarkStart.b("", key), options.ᜣ());
		writer.ᜂ(BookmarkStart.b("", key), options.jab());
		writer.ᜂ(BookmarkStart.b("", key), options.ᝋ());
		writer.ᜂ(BookmarkStart.b("", key), options.jaq());
		writer.ᜂ(BookmarkStart.b("", key), options.jac());
		writer.ᜂ(BookmarkStart.b("", key), options.jav());
		writer.ᜂ(BookmarkStart.b("", key), options.ᝁ());
		writer.ᜂ(BookmarkStart.b("", key), options.ᝏ());
		writer.ᜂ(BookmarkStart.b("", key), options.ᝉ());
		writer.ᜂ(BookmarkStart.b("", key), !options.ᝂ());
		writer.ᜂ(BookmarkStart.b("", key), options.ᜍ());
		writer.ᜂ(BookmarkStart.b("", key), options.izz());
		writer.ᜂ(BookmarkStart.b("", key), options.ᝐ());
		writer.ᜂ(BookmarkStart.b("", key), options.jau());
		writer.ᜂ(BookmarkStart.b("", key), options.ᜐ());
		writer.ᜂ(BookmarkStart.b("", key), options.ᜋ());
		writer.ᜁ(BookmarkStart.b("", key), !options.ᝅ());
		writer.ᜂ(BookmarkStart.b("", key), !options.jah());
		writer.ᜂ(BookmarkStart.b("", key), options.ᝆ());
		writer.ᜂ(BookmarkStart.b("", key), options.jap());
		writer.ᜂ(BookmarkStart.b("", key), !options.jaw());
		writer.ᜂ(BookmarkStart.b("", key), !options.jay());
		writer.ᜂ(BookmarkStart.b("", key), options.ᜅ());
		writer.ᜂ(BookmarkStart.b("", key), !options.ᜯ());
		writer.ᜂ(BookmarkStart.b("", key), options.ᝎ());
		writer.ᜐ();
	}

	private static void WriteVariables(VariableCollection variables, ElementWriter writer)
	{
		const int key = 11;
		if (variables.Count > 0)
		{
			writer.ᜊ(BookmarkStart.b("", key));
			foreach (KeyValuePair<string, string> current in variables.Items)
			{
				writer.ᜀ(BookmarkStart.b("", key), new object[]
				{
					BookmarkStart.b("", key),
					current.Key.ToString(),
					BookmarkStart.b("", key),
					current.Value.ToString()
				});
			}
			writer.ᜐ();
		}
	}
}
