/*
 * Reads an XML element's attributes into the importer's element state and converts length strings
 * with unit suffixes into numeric strings. ImportAttributes first runs ApplyNodeStyle through
 * TryImportNode, and when that returns false it pushes a list state before looking at any
 * attribute. It then compares each lowercased attribute name with strings from ColumnCollection.b
 * and stores alignment, keep-with-next, style name or last-modified values in the state from
 * GetOrCreateState. ConvertUnitValue picks a conversion by the value's suffix. Percentages are
 * scaled by a width taken from the current cell, table, element state or body region.
 */
using System;
using System.Xml;
using System.Globalization;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class HtmlDocumentImporter
{
	ElementState ImportAttributes(XmlNode n)
	{
		// The same index is passed to every ColumnCollection.b call in this method.
		const int index = 5;
		bool isft = TryImportNode(n);
		if (!isft)
		{
			this.PushListState();
		}
		foreach (XmlAttribute i in n.Attributes)
		{
			// Lowercasing the local name makes each name comparison case-insensitive.
			string name = i.LocalName.ToLower();
			if (name == ColumnCollection.b("", index))
			{
				this.GetOrCreateState().Alignment = this.ParseHorizontalAlignment(i.Value);
			}
			else if (name == ColumnCollection.b("", index))
			{
				// Values that match neither compared string leave KeepWithNext as it was.
				if (i.Value.ToLower() == ColumnCollection.b("", index))
				{
					this.GetOrCreateState().KeepWithNext = true;
				}
				else if (i.Value.ToLower() == ColumnCollection.b("", index))
				{
					this.GetOrCreateState().KeepWithNext = false;
				}
			}
			else if (name == ColumnCollection.b("", index))
			{
				// The style name is stored only while the document's HTMLTrackChanges flag is set.
				if (this.bodyRegions.Document.HTMLTrackChanges)
				{
					this.GetOrCreateState().StyleName = i.Value;
				}
			}
			else if (name == ColumnCollection.b("", index))
			{
				if (this.bodyRegions.Document.HTMLTrackChanges)
				{
					this.GetOrCreateState().LastModified = ParseTimestamp(i.Value);
				}
			}
			else if (name == ColumnCollection.b("", index))
			{
				this.GetOrCreateState().LastModified = ParseTimestamp(i.Value);
			}
		}
		// Returns the same state object that the loop wrote into.
		return this.GetOrCreateState();
	}

	/// <summary>
	/// An integer string of exactly 18 characters is read as DateTime ticks, so
	/// "638000000000000000" becomes new DateTime(638000000000000000). Other integer strings give
	/// the current local time. Non-integer strings are parsed with the current culture and adjusted
	/// to UTC, and a failed parse also gives the current time.
	/// </summary>
	private DateTime ParseTimestamp(string value)
	{
		long result;
		if (long.TryParse(value, out result))
		{
			if (value.Length == 18)
				return new DateTime(result);
			else
				return DateTime.Now;
		}
		DateTime dateValue;
		if (DateTime.TryParse(value, DateTimeFormatInfo.CurrentInfo, System.Globalization.DateTimeStyles.AdjustToUniversal, out dateValue))
		{
			return dateValue;
		}
		return DateTime.Now;
	}

	/// <summary>
	/// Discards the isAbsoluteValue result and keeps em handling on by passing withoutEm as false.
	/// </summary>
	internal string ConvertLength(string value)
	{
		bool result1 = true;
		return this.ConvertUnitValue(value, false, ref result1);
	}
	/// <summary>
	/// The first suffix that matches through EndsWith picks the branch. Convert.ToSingle reads the
	/// remaining text with the current culture and throws FormatException if that text is not a
	/// number.
	/// </summary>
	internal string ConvertUnitValue(string value, bool withoutEm, ref bool isAbsoluteValue)
	{
		float preValue, curValue, widthTotal;
		const int index = 19;
		if (value == ColumnCollection.b("", index))
		{
			return ColumnCollection.b("", index);
		}
		// The early return above leaves the caller's flag untouched. Every later branch starts
		// from true.
		isAbsoluteValue = true;
		curValue = float.MinValue;
		if (value.EndsWith(ColumnCollection.b("", index)))
		{
			return value.Replace(ColumnCollection.b("", index), string.Empty);
		}
		else if (value.EndsWith(ColumnCollection.b("", index)))
		{

			float valueType;
			isAbsoluteValue = false;
			valueType = Convert.ToSingle(value.Replace(ColumnCollection.b("", index), string.Empty));
			widthTotal = float.MinValue;
			// With withoutEm set, the percentage comes back as a fraction, so 50 becomes 0.5.
			if (withoutEm)
			{
				curValue = valueType / 100f;
				return curValue.ToString();
			}
			Table currTb;
			if (this.tableStack.Count > 0)
			{
				currTb = this.tableStack.Peek();
			}
			else
			{
				currTb = null;
			}
			// The width source is tried in order: paragraph, table, state, body region. A current
			// paragraph takes precedence even when it is not in a point-width cell.
			if (this.currentParagraph != null)
			{
				if (this.currentParagraph.IsInCell)
				{
					if ((this.currentParagraph.Owner as TableCell).WidthType == FtsWidth.Point)
					{
						widthTotal = (this.currentParagraph.Owner as TableCell).Width;
					}
				}
			}
			else if (currTb != null)
			{
				widthTotal = currTb.Document.Sections[0].PageSetup.ClientWidth;
			}
			else if (this.currentState != null)
			{
				widthTotal = this.currentState.Columns;
			}
			else if (this.bodyRegions.ᝊ() != null)
			{
				widthTotal = this.bodyRegions.ᝊ().PageSetup.ClientWidth;
			}
			else
			{
				widthTotal = 0f;
			}
			// For example, 50 percent of a width of 400 gives 0.5 * 400 = 200.
			curValue = valueType / 100f * widthTotal;
			return curValue.ToString();
		}
		else if (value.EndsWith(ColumnCollection.b("", index)))
		{
			float valueType;
			valueType = Convert.ToSingle(value.Replace(ColumnCollection.b("", index), string.Empty));
			// Scales by 12, so 2 becomes 24.
			curValue = (float)(valueType * 12f);
			return curValue.ToString();
		}
		else if (value.EndsWith(ColumnCollection.b("", index)))
		{
			float valueType;
			valueType = Convert.ToSingle(value.Replace(ColumnCollection.b("", index), string.Empty));
			curValue = PointsConverter.FromInch(valueType);
			return curValue.ToString();
		}
		else if (value.EndsWith(ColumnCollection.b("", index)))
		{
			float valueType;
			valueType = Convert.ToSingle(value.Replace(ColumnCollection.b("", index), string.Empty));
			curValue = PointsConverter.FromCm(valueType);
			return curValue.ToString();
		}
		else if (value.EndsWith(ColumnCollection.b("", index)))
		{
			float valueType;
			valueType = Convert.ToSingle(value.Replace(ColumnCollection.b("", index), string.Empty));
			curValue = (float)(valueType * 12f);
			return curValue.ToString();
		}
		else if (value.EndsWith(ColumnCollection.b("", index)))
		{
			float valueType;
			// Divides by 10 before the centimetre conversion, so 25 becomes 2.5 cm.
			valueType = Convert.ToSingle(value.Replace(ColumnCollection.b("", index), string.Empty)) / 10f;
			curValue = PointsConverter.FromCm(valueType);
			return curValue.ToString();
		}
		else if (value.EndsWith(ColumnCollection.b("", index)))
		{
			preValue = Convert.ToSingle(value.Replace(ColumnCollection.b("", index), string.Empty));
			curValue = PointsConverter.FromPixel(preValue);
			return curValue.ToString();
		}
		else if (!withoutEm)
		{
			preValue = Convert.ToSingle(value);
			curValue = PointsConverter.FromPixel(preValue);
			return curValue.ToString();
		}
		else
		{
			isAbsoluteValue = false;
			curValue = Convert.ToSingle(value);
			return curValue.ToString();
		}
	}
	/// <summary>
	/// Passes a throwaway flag to ApplyNodeStyle and returns its result.
	/// </summary>
	private bool TryImportNode(XmlNode n)
	{
		bool result = false;
		return this.ApplyNodeStyle(n, ref result);
	}
}
