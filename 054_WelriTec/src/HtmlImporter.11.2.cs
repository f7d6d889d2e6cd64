/*
 * Turns attribute text from the HTML being imported into values the importer uses: numeric or date
 * strings become a DateTime, and CSS-style length strings become point values returned as text.
 * ConvertMeasure does the length work, and NormalizeMeasure calls it with auto handling off.
 * Percent lengths are resolved against a width read from shared importer state: the current
 * paragraph, the table stack, the current context or the body regions, in that order of
 * precedence.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
	#region Private Methods

    /// <summary>
    /// An 18-character integer is read as ticks. Any other integer gives DateTime.Now. Non-numeric
    /// text is parsed with the current culture and adjusted to UTC, falling back to DateTime.Now if
    /// it does not parse.
    /// </summary>
    private DateTime ParseTimestamp(string value)
    {
        long date;
        if (!long.TryParse(value, out date))
            date = long.MinValue;
        // long.MinValue marks a failed integer parse, so input equal to long.MinValue also takes
        // the date-parse path.
        if (date == long.MinValue)
        {
            DateTime result;
            if (DateTime.TryParse(value, DateTimeFormatInfo.CurrentInfo, DateTimeStyles.AdjustToUniversal, out result))
                return result;
            return DateTime.Now;
        }
        if (value.Length == 18)
            return new DateTime(date);
        return DateTime.Now;
    }

    private bool ConvertXmlValue(XmlNode node)
    {
        bool isNoAuto = false;
        return ParseNode(node, ref isNoAuto);
    }

	#endregion
	
	#region Internal Methods
	
	internal string NormalizeMeasure(string emsString)
	{
		bool isNoAuto = true;
		return ConvertMeasure(emsString, false, ref isNoAuto);
	}

    /// <summary>
    /// The unit is found by suffix and stripped, and the number goes through Convert.ToSingle, so
    /// malformed numbers throw. isNoAuto is set false only for percent input and for unitless input
    /// when isAuto is true.
    /// </summary>
    internal string ConvertMeasure(string emsString, bool isAuto, ref bool isNoAuto)
	{
		float value;
		if (emsString == "%")
		{
			return "%";
		}
		isNoAuto = true;
		value = float.MinValue;
		if (emsString.EndsWith("pt"))
		{
			// Points are already the target unit, so the suffix is removed and nothing is
			// converted.
			return emsString.Replace("pt", string.Empty);
		}
		else if (emsString.EndsWith("%"))
		{	
			isNoAuto = false;
			float percentValue = Convert.ToSingle(emsString.Replace("%", string.Empty));
			float TotalContentWidth = float.MinValue;
			if(isAuto == true)
			{
				// With auto, a percentage becomes a fraction, so "50%" gives "0.5".
				value = percentValue / 100;
				return value.ToString();
			}
			
			Table table = null;		
			if(tableStack.Count>0)	
			{
				table = tableStack.Peek();
			}
			// When a paragraph exists, only its point-width cell supplies a width. Otherwise the
			// width stays float.MinValue and the table and context sources are not consulted.
			if(currentParagraph != null)
			{
				if(currentParagraph.IsInCell && (currentParagraph.Owner as TableCell).WidthType == FtsWidth.Point)
				{
					TotalContentWidth = (currentParagraph.Owner as TableCell).Width;
				}
			}
			else if(table != null)
			{
				TotalContentWidth = table.Document.Sections[0].PageSetup.ClientWidth;
			}
			else if(currentContext != null)
			{
				TotalContentWidth = currentContext.GetOffset();
			}
			else if(bodyRegions.aicz() != null)
			{
				TotalContentWidth = bodyRegions.aicz().PageSetup.ClientWidth;
			}
			else
			{
				TotalContentWidth = 0;
			}
			// For example, "50%" against a width of 400 gives "200".
			value = (percentValue /100) * TotalContentWidth;
			return value.ToString();
		}
		else if (emsString.EndsWith("em"))
		{
			float em = Convert.ToSingle(emsString.Replace("em", string.Empty));
			// One em is taken as 12 points, so "2em" gives 24.
			value = (float)(em * 12);
       	}
		else if (emsString.EndsWith("in"))
		{
			float inch = Convert.ToSingle(emsString.Replace("in", string.Empty));
			value = PointsConverter.FromInch(inch);
		}
		else if (emsString.EndsWith("cm"))
		{
			float cm = Convert.ToSingle(emsString.Replace("cm", string.Empty));
			value = PointsConverter.FromCm(cm);
		}
		else if (emsString.EndsWith("pc"))
		{
			float pc = Convert.ToSingle(emsString.Replace("pc", string.Empty));
			value = (float)(pc * 12);
		}
		else if (emsString.EndsWith("mm"))
		{
			// Millimetres are divided by 10 to get centimetres, so "25mm" becomes 2.5 cm before
			// conversion.
			float mm = Convert.ToSingle(emsString.Replace("mm", string.Empty)) / 10;
			value = PointsConverter.FromCm(mm);
		}
		else if (emsString.EndsWith("px"))
		{
			float px = Convert.ToSingle(emsString.Replace("px", string.Empty));
		    value = PointsConverter.FromPixel(px);
		}
		else if (isAuto)
		{
			isNoAuto = false;
			value = Convert.ToSingle(emsString);
		}
		else
		{
			// Unitless input without auto is treated as pixels.
			float px = Convert.ToSingle(emsString);
			value = PointsConverter.FromPixel(px);
		}
		return value.ToString();
	}
	
	#endregion
}
