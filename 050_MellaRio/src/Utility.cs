/*
 * Shared helpers for conversion: passing a workbook's license on to a PDF document, lazy casting,
 * single-item sequences, building a regular font, trimming strings, and copying properties by
 * reflection under MappingAttribute rules. CopyProperties uses TrimAndCheckEmpty to decide when a
 * mapping names no source property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using Spire.License;
using LanvoDex;
using MellaRio;

#region  RecordBase
internal class RecordBase
{
	public RecordBase()
	{
	}
}
#endregion

#region  ConversionHelpers
internal static class ConversionHelpers
{
	/// <summary>
	/// Returns at once for a null workbook and swallows any exception, so a failed lookup leaves
	/// the PDF document unchanged.
	/// </summary>
	internal static void ApplyLicense(Workbook workbook, PdfDocument pdfDocument)
	{
		if (workbook == null)
		{
			return;
		}
		try
		{
			System.ComponentModel.License license = null;
			LicenseManager.IsValid(typeof(Workbook), workbook, out license);
			LicenseType licenseType = LicenseResolver.__n5feceb66ffc86f38d952786c(license);
			// Passed on only when the resolved type has the bit with value 2 set.
			if (((int)licenseType & 2) == 2)
			{
				InternalLicense internalLicense = new InternalLicense();
				internalLicense.License = (LicenseInfo)(object)license;
				internalLicense.LicenseType = licenseType;
				internalLicense.ProductName = MellaRio.Converter.SheetFinishedEventHandler.b("", 17);
				internalLicense.AssemblyList = new string[] { MellaRio.Converter.SheetFinishedEventHandler.b("", 17) };
				pdfDocument.__n5feceb66ffc86f38d952786c(internalLicense);
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Each item is cast only when enumerated, so a wrong-typed item throws then, not at the call.
	/// </summary>
	internal static IEnumerable<T> Cast<T>(IEnumerable sourceEnumerable)
	{
		foreach (object item in sourceEnumerable)
		{
			yield return (T)item;
		}
	}

	internal static IEnumerable<T> WrapObject<T>(object sourceObject)
	{
		yield return (T)sourceObject;
	}

	internal static Font CreateFont(string fontName, float fontSize)
	{
		FontBuilder builder = new FontBuilder();
		builder.ay(fontName);
		builder.ba(fontSize);
		builder.ba(FontStyle.Regular);
		return builder.bi();
	}

	/// <summary>
	/// True for null, empty or whitespace-only input; otherwise the caller's string becomes its
	/// trimmed form, so "  a " becomes "a" and returns false.
	/// </summary>
	internal static bool TrimAndCheckEmpty(ref string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			return true;
		}
		value = value.Trim();
		return value.Length == 0;
	}
}
#endregion

#region  ReflectionHelpers
internal static class ReflectionHelpers
{
	internal static void CopyAllProperties<T0, T1>(T0 target, T1 source)
	{
		CopyProperties<T0, T1>(target, source, true);
	}

	internal static void CopyProperties<T0, T1>(T0 target, T1 source)
	{
		CopyProperties<T0, T1>(target, source, false);
	}

	/// <summary>
	/// Only properties with a MappingAttribute are filled. Without copyAll, non-null target values
	/// are kept, and boxed value-type properties are never null, so they are copied only by
	/// CopyAllProperties.
	/// </summary>
	private static void CopyProperties<T0, T1>(T0 target, T1 source, bool copyAll)
	{
		if (target == null || source == null)
		{
			return;
		}
		Type targetType = typeof(T0);
		Type sourceType = typeof(T1);
		Type attributeType = typeof(MappingAttribute);
		PropertyInfo[] properties = targetType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		for (int i = 0; i < properties.Length; i++)
		{
			PropertyInfo property = properties[i];
			object currentValue = property.GetValue(target, null);
			if (!copyAll && currentValue != null)
			{
				continue;
			}
			MappingAttribute[] attributes = property.GetCustomAttributes(attributeType, true) as MappingAttribute[];
			if (attributes.Length <= 0)
			{
				continue;
			}
			MappingAttribute mapping = attributes[0];
			// If the chosen name trims to empty, the whole source object becomes the value.
			string sourceName = mapping.bn() != null ? mapping.bn() : property.Name;
			object value = null;
			if (ConversionHelpers.TrimAndCheckEmpty(ref sourceName))
			{
				value = source;
			}
			else
			{
				// A property declared on the source type itself wins; inherited ones are searched
				// only if that fails.
				PropertyInfo sourceProperty = sourceType.GetProperty(sourceName, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (sourceProperty == null)
				{
					sourceProperty = sourceType.GetProperty(sourceName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				}
				if (sourceProperty != null)
				{
					value = sourceProperty.GetValue(source, null);
				}
			}
			if (value == null)
			{
				continue;
			}
			// A method named by mapping.bo() on the target type converts the value before it is
			// stored.
			if (!string.IsNullOrEmpty(mapping.bo()))
			{
				MethodInfo converter = targetType.GetMethod(mapping.bo(), BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				value = converter.Invoke(target, new object[] { value });
			}
			property.SetValue(target, value, null);
		}
	}
}
#endregion
