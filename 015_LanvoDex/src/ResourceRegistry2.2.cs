/*
 * Holds a page context's resources in five name-keyed sorted lists, one for each resource type,
 * and writes them out. Fonts are reused when name, style and embedding match, ExtGStates when the
 * requested opacity matches, and images when the caller's long key matches; every other Add call
 * stores a new entry. Names come from PdfResource.GenerateName, which counts the list for that
 * type, so each resource must be added before the next one of its type is created. Output happens
 * in two passes with the same type order: first a name-to-reference dictionary per type, then each
 * resource's own object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

class ResourceRegistry2
{
	/// <summary>
	/// SortedList orders by name, so both write passes emit a type's resources in key order, not in
	/// the order they were added.
	/// </summary>
	private SortedList fonts = new SortedList();

	private SortedList patterns = new SortedList();

	private SortedList extGStates = new SortedList();

	private SortedList xObjects = new SortedList();

	private SortedList shadings = new SortedList();

	/// <summary>
	/// Maps a caller's image key to its image object. The object is also stored in xObjects; this
	/// table only prevents duplicates.
	/// </summary>
	private Hashtable imagesByKey = new Hashtable();

	private PdfPageContext context;

	/// <summary>
	/// Holds the name and alias for each type and is filled once by the static constructor. A type
	/// missing from it, such as None, yields null, and reading Name or Alias on that null throws.
	/// </summary>
	private static Hashtable kinds;

	internal ResourceRegistry2(PdfPageContext context)
	{
		this.context = context;
	}

	internal int CountResources(PdfResourceType type)
	{
		return GetList(type).Count;
	}

	internal PdfResource GetResource(PdfResourceType type, int index)
	{
		return (PdfResource)GetList(type).GetByIndex(index);
	}

	internal FontHandle GetFont(string name, FontStyle style, bool embedded)
	{
		string key = MakeFontKey(name, style, embedded);
		SortedList list = GetList(PdfResourceType.Font);
		// The non-generic SortedList indexer returns null for a missing key, which leads to
		// creating and caching the font.
		FontHandle font = (FontHandle)list[key];
		if (font != null)
		{
			return font;
		}
		font = FontHandle.Create(context, name, style, embedded);
		list.Add(key, font);
		return font;
	}

	internal PdfResourceRecord AddShading(Brush2 brush)
	{
		GradientBrush2 shading = brush as GradientBrush2;
		// A brush that is not a gradient registers nothing, and the caller receives null.
		if (shading == null)
		{
			return null;
		}
		PdfResourceRecord record = new PdfResourceRecord(context, shading);
		SortedList list = GetList(PdfResourceType.Shading);
		// Add throws on a duplicate name. The count-based names stay distinct because this class
		// only adds entries and never removes them.
		list.Add(record.Name, record);
		return record;
	}

	internal PatternResource AddPattern(Brush2 brush)
	{
		PatternResource pattern = PatternResource.Create(brush, context);
		SortedList list = GetList(PdfResourceType.Pattern);
		list.Add(pattern.Name, pattern);
		return pattern;
	}

	internal ExtGStateResource AddExtGState()
	{
		ExtGStateResource state = new ExtGStateResource(context);
		SortedList list = GetList(PdfResourceType.ExtGState);
		list.Add(state.Name, state);
		return state;
	}

	internal ExtGStateResource FindExtGState(float opacity, bool forStroke)
	{
		SortedList list = GetList(PdfResourceType.ExtGState);
		// Linear scan that returns the first state in name order whose stroke or fill opacity
		// equals the request exactly. A state whose other side matches is not reused.
		foreach (DictionaryEntry item in list)
		{
			ExtGStateResource state = (ExtGStateResource)item.Value;
			float current = forStroke ? state.GetStrokeOpacity() : state.GetFillOpacity();
			if (current.Equals(opacity))
			{
				return state;
			}
		}
		// The new state sets only the requested side, so a later request for the other side with
		// the same value creates another state.
		ExtGStateResource created = new ExtGStateResource(context);
		if (forStroke)
		{
			created.SetStrokeOpacity(opacity);
		}
		else
		{
			created.SetFillOpacity(opacity);
		}
		list.Add(created.Name, created);
		return created;
	}

	internal PdfImageObject AddXObject(BitmapDecoderBase image)
	{
		SortedList list = GetList(PdfResourceType.XObject);
		PdfImageObject imageObject = new PdfImageObject(context, image);
		list.Add(imageObject.Name, imageObject);
		return imageObject;
	}

	internal PdfImageObject GetXObject(BitmapDecoderBase image, long key)
	{
		SortedList list = GetList(PdfResourceType.XObject);
		// Only the first image seen for a key is stored. A later call with the same key returns
		// that first object and ignores its image argument.
		if (!imagesByKey.ContainsKey(key))
		{
			PdfImageObject imageObject = new PdfImageObject(context, image);
			imagesByKey[key] = imageObject;
			list.Add(imageObject.Name, imageObject);
			return imageObject;
		}
		return (PdfImageObject)imagesByKey[key];
	}

	internal void WriteResourceDictionaries(PdfWriter writer)
	{
		WriteDictionary(PdfResourceType.Font, writer);
		WriteDictionary(PdfResourceType.Shading, writer);
		WriteDictionary(PdfResourceType.Pattern, writer);
		WriteDictionary(PdfResourceType.ExtGState, writer);
		WriteDictionary(PdfResourceType.XObject, writer);
	}

	internal void WriteResourceObjects(PdfWriter writer)
	{
		WriteObjects(PdfResourceType.Font, writer);
		WriteObjects(PdfResourceType.Shading, writer);
		WriteObjects(PdfResourceType.Pattern, writer);
		WriteObjects(PdfResourceType.ExtGState, writer);
		WriteObjects(PdfResourceType.XObject, writer);
	}

	private void WriteDictionary(PdfResourceType type, PdfWriter writer)
	{
		SortedList list = GetList(type);
		// A type with no resources writes nothing, not even its key, so an empty page emits no
		// entries.
		if (list.Count == 0)
		{
			return;
		}
		writer.WriteEntry(LanvoDex.Actions.PdfNamedAction.GetString("", 18), (object)GetKindName(type));
		writer.BeginDictionary();
		foreach (DictionaryEntry item in list)
		{
			PdfResource resource = (PdfResource)item.Value;
			// Each entry is keyed by the formatted resource name and holds the resource's IdText
			// as its value.
			writer.WriteEntry(string.Format(LanvoDex.Actions.PdfNamedAction.GetString("", 18), resource.Name), resource.IdText);
		}
		writer.EndDictionary();
	}

	private void WriteObjects(PdfResourceType type, PdfWriter writer)
	{
		SortedList list = GetList(type);
		if (list.Count == 0)
		{
			return;
		}
		foreach (DictionaryEntry item in list)
		{
			PdfResource resource = (PdfResource)item.Value;
			resource.WriteTo(writer);
		}
	}

	internal static string GetKindName(PdfResourceType type)
	{
		return ((ResourceKindInfo)kinds[type]).Name;
	}

	internal static string GetKindAlias(PdfResourceType type)
	{
		return ((ResourceKindInfo)kinds[type]).Alias;
	}

	private static string MakeFontKey(string name, FontStyle style, bool embedded)
	{
		return string.Format(LanvoDex.Actions.PdfNamedAction.GetString("", 5), name, (int)style, embedded);
	}

	private SortedList GetList(PdfResourceType type)
	{
		// Any other type, including None, throws here, so every public method that takes a type
		// fails for it.
		switch (type)
		{
		case PdfResourceType.Font:
			return fonts;
		case PdfResourceType.Pattern:
			return patterns;
		case PdfResourceType.ExtGState:
			return extGStates;
		case PdfResourceType.XObject:
			return xObjects;
		case PdfResourceType.Shading:
			return shadings;
		default:
			throw new Exception(LanvoDex.Actions.PdfNamedAction.GetString("", 11));
		}
	}

	static ResourceRegistry2()
	{
		kinds = new Hashtable();
		kinds.Add(PdfResourceType.Font, new ResourceKindInfo(LanvoDex.Actions.PdfNamedAction.GetString("", 10), LanvoDex.Actions.PdfNamedAction.GetString("", 10)));
		kinds.Add(PdfResourceType.Pattern, new ResourceKindInfo(LanvoDex.Actions.PdfNamedAction.GetString("", 10), LanvoDex.Actions.PdfNamedAction.GetString("", 10)));
		kinds.Add(PdfResourceType.ExtGState, new ResourceKindInfo(LanvoDex.Actions.PdfNamedAction.GetString("", 10), LanvoDex.Actions.PdfNamedAction.GetString("", 10)));
		kinds.Add(PdfResourceType.XObject, new ResourceKindInfo(LanvoDex.Actions.PdfNamedAction.GetString("", 10), LanvoDex.Actions.PdfNamedAction.GetString("", 10)));
		kinds.Add(PdfResourceType.Shading, new ResourceKindInfo(LanvoDex.Actions.PdfNamedAction.GetString("", 10), LanvoDex.Actions.PdfNamedAction.GetString("", 10)));
	}
}
