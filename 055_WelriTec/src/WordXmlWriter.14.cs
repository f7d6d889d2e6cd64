/*
 * Writes locale and character-format data as XML through the shared xmlWriter field. Locale ids
 * from settings or a character format are turned into names by GetLocaleName. WriteToggleElement
 * writes a boolean property as an empty element when it is set, or as an element with val 0 when
 * it is false but stored.
 */
using System;
using WelriTec;
using WelriTec.Formatting;

internal partial class WordXmlWriter : IDisposable
{
	private void WriteLocaleSettings(LocaleSettings settings)
	{
		xmlWriter.WriteStartElement("", "j");
		xmlWriter.WriteAttributeString("", "h", "", GetLocaleName((int)settings.GetLocaleId()));
		xmlWriter.WriteAttributeString("", "i", "", GetLocaleName((int)settings.GetFarEastLocaleId()));
		xmlWriter.WriteAttributeString("", "i", "", GetLocaleName((int)settings.GetBidiLocaleId()));
		xmlWriter.WriteEndElement();
	}

	private string GetLocaleName(int localeId)
	{
		// Id 1034 maps straight to "en". Any other id becomes its LocaleIDs enum name with
		// underscores replaced by hyphens, so an id not defined in the enum yields its number as
		// text.
		return (1034 == localeId) ? "en" : ((LocaleIDs)localeId).ToString().Replace('_', '-');
	}

	private void WriteToggleElement(short key, string prefix, CharacterFormat format)
	{
		bool isSet = format.GetBoolValue(key);
		if (isSet)
		{
			xmlWriter.WriteStartElement(prefix, "d");
			xmlWriter.WriteEndElement();
			return;
		}
		// A false value is written only when the key is stored in the format; an absent key writes
		// nothing.
		if (format.HasKey(key))
		{
			xmlWriter.WriteStartElement(prefix, "i");
			xmlWriter.WriteAttributeString("val", "", "0");
			xmlWriter.WriteEndElement();
		}
	}

	private void WriteCharacterFormat(CharacterFormat format)
	{
		string text = "d";
		xmlWriter.WriteStartElement(text, "h");
		// Each locale attribute is written only when its key holds a value, so the element may
		// carry no attributes.
		if (format.HasValue(73))
		{
			string value = GetLocaleName((int)format.LocaleIdASCII);
			xmlWriter.WriteAttributeString("", "h", "", value);
		}
		if (format.HasValue(74))
		{
			string value2 = GetLocaleName((int)format.LocaleIdFarEast);
			xmlWriter.WriteAttributeString("", "h", "", value2);
		}
		if (format.HasValue(78))
		{
			string value3 = GetLocaleName((int)format.LocaleIdBi);
			xmlWriter.WriteAttributeString("", "h", "", value3);
		}
		xmlWriter.WriteEndElement();
	}
}
