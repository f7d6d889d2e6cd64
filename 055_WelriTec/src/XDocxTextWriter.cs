/*
 * Writes three character typography settings (ligatures, number form and number spacing) as child
 * elements through the shared xmlWriter, one method per setting. Each method writes its element
 * only when the CharacterFormat reports its property number as set, then maps the enum value to a
 * string in a "val" attribute. Nothing here depends on the order the three methods are called in.
 */
using System;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class XDocxTextWriter : IDisposable
{
	/// <summary>
	/// Emits the ligatures element with a "val" string chosen from format.LigaturesType; writes
	/// nothing if property 121 is not set.
	/// </summary>
	private void WriteLigatures(CharacterFormat format)
	{
		if (format.HasValue(121))
		{
			xmlWriter.WriteStartElement("a", "ligatures");

			// An enum value with no matching case still produces the element, but with no "val"
			// attribute.
			switch (format.LigaturesType)
			{
				case LigatureType.None:
					xmlWriter.WriteAttributeString("val", "none");
					break;
				case LigatureType.Standard:
					xmlWriter.WriteAttributeString("val", "standard");
					break;
				case LigatureType.Contextual:
					xmlWriter.WriteAttributeString("val", "contextual");
					break;
				// Members with the Default prefix map to strings starting with "standard"; for
				// example, DefaultContextualDiscretional becomes "standardContextualDiscretional".
				case LigatureType.DefaultContextual:
					xmlWriter.WriteAttributeString("val", "standardContextual");
					break;
				case LigatureType.Historical:
					xmlWriter.WriteAttributeString("val", "historical");
					break;
				case LigatureType.DefaultHistorical:
					xmlWriter.WriteAttributeString("val", "standardHistorical");
					break;
				case LigatureType.ContextualHistorical:
					xmlWriter.WriteAttributeString("val", "contextualHistorical");
					break;
				case LigatureType.DefaultContextualHistorical:
					xmlWriter.WriteAttributeString("val", "standardContextualHistorical");
					break;
				case LigatureType.Discretional:
					xmlWriter.WriteAttributeString("val", "discretional");
					break;
				case LigatureType.DefaultDiscretional:
					xmlWriter.WriteAttributeString("val", "standardDiscretional");
					break;
				case LigatureType.ContextualDiscretional:
					xmlWriter.WriteAttributeString("val", "contextualDiscretional");
					break;
				case LigatureType.DefaultContextualDiscretional:
					xmlWriter.WriteAttributeString("val", "standardContextualDiscretional");
					break;
				case LigatureType.HistoricalDiscretional:
					xmlWriter.WriteAttributeString("val", "historicalDiscretional");
					break;
				case LigatureType.DefaultHistoricalDiscretional:
					xmlWriter.WriteAttributeString("val", "standardHistoricalDiscretional");
					break;
				case LigatureType.ContextualHistoricalDiscretional:
					xmlWriter.WriteAttributeString("val", "contextualHistoricalDiscretional");
					break;
				case LigatureType.All:
					xmlWriter.WriteAttributeString("val", "all");
					break;
			}

			// The element is always closed once opened, so the start and end calls stay balanced
			// whichever case ran.
			xmlWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Emits the number-form element when property 122 is set.
	/// </summary>
	private void WriteNumberForm(CharacterFormat format)
	{
		if (format.HasValue(122))
		{
			xmlWriter.WriteStartElement("a", "numForm");

			switch (format.NumberFormType)
			{
				case NumberFormType.Default:
					xmlWriter.WriteAttributeString("val", "default");
					break;

				case NumberFormType.Lining:
					xmlWriter.WriteAttributeString("val", "lining");
					break;

				// The Old member is written as "oldStyle", not as the member name.
				case NumberFormType.Old:
					xmlWriter.WriteAttributeString("val", "oldStyle");
					break;
			}

			xmlWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Emits the number-spacing element when property 123 is set, with Default, Proportional or
	/// Tabular written as lower-case strings.
	/// </summary>
	private void WriteNumberSpacing(CharacterFormat format)
	{
		if (format.HasValue(123))
		{
			xmlWriter.WriteStartElement("a", "numSpace");

			switch (format.NumberSpaceType)
			{
				case NumberSpaceType.Default:
					xmlWriter.WriteAttributeString("val", "default");
					break;
				case NumberSpaceType.Proportional:
					xmlWriter.WriteAttributeString("val", "proportional");
					break;
				case NumberSpaceType.Tabular:
					xmlWriter.WriteAttributeString("val", "tabular");
					break;
			}

			xmlWriter.WriteEndElement();
		}
	}
}
