/*
 * Reads shape markup into a ShapeBase by walking an AttributeReader and storing each recognised
 * attribute under a numeric property id, either through __n5feceb66ffc86f38d952786c or through the
 * SetBooleanAttribute and SetTokenAttribute helpers. WriteShapeElement takes its reader from the
 * host, applies the element's own attributes first and then visits its child elements.
 * WriteShapeStyle likewise drains attributes before descending into children, which
 * WriteShapeChildren and ReadShapeChild turn into an IntTriple array. Every attribute loop skips
 * null names and ignores names it does not recognise, so unknown markup leaves the shape
 * unchanged. ParseLayoutValue and ParseWrapValue turn a single text value into a coordinate or
 * handle-position record, testing exact matches before prefixes.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections;
using WelriTec.Interface;
using WelriTec.Fields.Shape;
using System.Drawing;

internal partial class ShapeImporter2
{
	/// <summary>
	/// Three exact strings map to the fixed indexes 0, 1 and 2 with the flag set. These exact tests
	/// run before the prefix tests, so those strings never fall through to conversion. A value that
	/// matches no string is converted as it stands and flagged false.
	/// </summary>
	private static CoordinateValue ParseLayoutValue(string value)
	{
		if (value == BookmarkStart.b("鵬퀄縆翈㫊⠌爎Ꮐ踒巔視⵨奚剜⹠嚢础㙦㡨唪烬଴⍶⵸瑺啼咾㡂坄沆荈辊汌球紖虎阐綒予⩔繖㸘㔚戜剞岠", 17))
		{
			return new CoordinateValue(0, true);
		}
		if (value == BookmarkStart.b("鵬퀄縆翈㫊⠌爎Ꮐ踒巔視⵨奚剜⹠嚢础㙦㡨唪烬଴⍶⵸瑺啼咾㡂坄沆荈辊汌球紖虎阐綒予⩔繖㸘㔚戜剞", 17))
		{
			return new CoordinateValue(1, true);
		}
		if (value == BookmarkStart.b("鵬퀄縆翈㫊⠌爎Ꮐ踒巔視⵨奚剜⹠嚢础㙦㡨唪烬଴⍶⵸瑺啼咾㡂坄沆荈辊汌球紖🀸阐綒予⩔繖㸘㔚戜剞", 17))
		{
			return new CoordinateValue(2, true);
		}
		if (value.StartsWith(BookmarkStart.b("鵬퀄縆翈㫊⠌爎Ꮐ踒巔視⵨奚剜⹠嚢础㙦㡨唪烬଴⍶⵸瑺啼咾㡂坄沆荈辊汌球紖虎阐綒予⩔繖㸘㔚戜剞䙠", 17)))
		{
			char[] trimChars = new char[]{'@'};
			// TrimStart drops every leading '@', not just one. The offset of 3 keeps numbered
			// values clear of the fixed indexes 0 to 2: if adfc yields 2, the result is 5.
			return new CoordinateValue(ValueConverter.adfc(value.TrimStart(trimChars)) + 3, true);
		}
		if (value.StartsWith(BookmarkStart.b("鵬퀄縆翈㫊⠌爎Ꮐ踒巔視⵨奚剜⹠嚢础㙦㡨唪烬଴⍶⵸瑺啼咾㡂坄沆荈辊汌球紖", 17)))
		{
			char[] trimChars = new char[]{'#'};
			// These values are offset by 256, so if adfc yields 4, the result is 260.
			return new CoordinateValue(ValueConverter.adfc(value.TrimStart(trimChars)) + 256, true);
		}
		return new CoordinateValue(ValueConverter.adfc(value), false);
	}

	/// <summary>
	/// Follows the same order as ParseLayoutValue, but the result is a HandlePositionType. The
	/// three fixed strings carry 0, and prefixed values keep their converted number under Formula
	/// or Adjust. Anything else becomes Unknown and keeps its converted value.
	/// </summary>
	private static DimensionValue ParseWrapValue(string value)
	{
		if (value == BookmarkStart.b("⴬剮卯奡錳抵⺷晹昻楽穿㛁促㈅Զ搉拋⁍《ᠭ⼯礱⋳秵㤷狹摻䥽癿襁蕃⮅之衍踏刑䖓ꈕ湗蚙怛桝ⴋ瑑輓⤕礗㛙驛剝刟⤡", 10))
		{
			return new DimensionValue(HandlePositionType.LeftTop, 0);
		}
		if (value == BookmarkStart.b("⴬剮卯奡錳抵⺷晹昻楽穿㛁促㈅Զ搉拋⁍《ᠭ⼯礱⋳秵㤷狹摻䥽癿襁蕃⮅之衍踏刑䖓ꈕ湗", 10))
		{
			return new DimensionValue(HandlePositionType.RightBottom, 0);
		}
		if (value == BookmarkStart.b("⴬剮卯奡錳抵⺷晹昻楽穿㛁促㈅Զ搉拋⁍《ᠭ⼯礱⋳秵㤷狹摻䥽癿襁蕃⮅之衍踏刑䖓ꈕ湗蚙怛桝ⴋ瑑輓⤕礗㛙驛剝刟⤡蔣", 10))
		{
			return new DimensionValue(HandlePositionType.Center, 0);
		}
		if (value.StartsWith(BookmarkStart.b("⴬剮卯奡錳抵⺷晹昻楽穿㛁促㈅Զ搉拋⁍《ᠭ⼯礱⋳秵㤷狹摻䥽癿襁蕃⮅之衍踏刑䖓ꈕ湗蚙怛桝ⴋ瑑輓⤕礗㛙驛剝刟⤡蔣", 10)))
		{
			char[] trimChars = new char[]{'@'};
			return new DimensionValue(HandlePositionType.Formula, ValueConverter.adfc(value.TrimStart(trimChars)));
		}
		if (value.StartsWith(BookmarkStart.b("⴬剮卯奡錳抵⺷晹昻楽穿㛁促㈅Զ搉拋⁍《ᠭ⼯礱⋳秵㤷狹摻䥽癿襁蕃⮅之衍踏刑䖓ꈕ湗蚙怛桝ⴋ瑑輓⤕礗㛙驛剝刟", 10)))
		{
			char[] trimChars = new char[]{'#'};
			return new DimensionValue(HandlePositionType.Adjust, ValueConverter.adfc(value.TrimStart(trimChars)));
		}
		return new DimensionValue(HandlePositionType.Unknown, ValueConverter.adfc(value));
	}

	private static void WriteShapeAttributes(ShapeBase shape, AttributeReader reader)
	{
		// On each pass the value is read before the name. An attribute whose name matches none of
		// the branches is dropped.
		while (reader.jhb())
		{
			string value = reader.jgs();
			string name = reader.jgq();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("腵䕷ﻹ傻㰽", 4))
			{
				SetBooleanAttribute(shape, 120, value);
			}
			else if (name == BookmarkStart.b("腵䕷ﻹ傻㰽", 4))
			{
				SetBooleanAttribute(shape, 124, value);
			}
			else if (name == BookmarkStart.b("腵䕷ﻹ傻㰽", 4))
			{
				SetBooleanAttribute(shape, 125, value);
			}
			else if (name == BookmarkStart.b("腵䕷ﻹ傻㰽", 4))
			{
				SetBooleanAttribute(shape, 828, value);
			}
		}
	}

	private static void WriteShapeElement(IDocumentHost host, ShapeBase shape)
	{
		// The switch from rectangle to text box happens before any attribute is applied, so the
		// options written below land on a text-box shape.
		if (shape.ShapeType == ShapeType.Rectangle)
		{
			shape.SetShapeType(ShapeType.TextBox);
		}
		AttributeReader reader = host.GetDocumentState();
		while (reader.jhb())
		{
			string name = reader.jgq();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("쌍", 16))
			{
				WriteShapeOption(host, shape, reader.jgs());
			}
			else if (name == BookmarkStart.b("쌍", 16))
			{
				ApplyDelimitedValues(shape, reader.jgs());
			}
		}
		// Child elements are visited only after all attributes are drained; matching children are
		// handed back to the host along with the same shape.
		while (reader.jgy(BookmarkStart.b("쌍", 16)))
		{
			string childName = reader.jgq();
			if (childName == BookmarkStart.b("쌍", 16))
			{
				host.__n785f3ec7eb32f30b90cd0fcf(shape);
			}
			else
			{
				reader.jgy();
			}
		}
	}

	/// <summary>
	/// Two of the listed items are only remembered here and applied after the loop, because the
	/// layout flow depends on both of them. If an item repeats, the later value wins.
	/// </summary>
	private static void WriteShapeOption(IDocumentHost host, ShapeBase shape, string value)
	{
		NameValue[] array = ParseItemList(value);
		string text = null;
		string text2 = null;
		for (int i = 0; i < array.Length; i++)
		{
			string text3 = array[i].GetValue();
			string name = array[i].GetName();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("㴷ぃ", 11))
			{
				text = text3;
			}
			else if (name == BookmarkStart.b("㴷ぃ", 11))
			{
				text2 = text3;
			}
			else if (name == BookmarkStart.b("㴷ぃ", 11))
			{
				SetBooleanAttribute(shape, 190, text3);
			}
			else if (name == BookmarkStart.b("㴷ぃ", 11))
			{
				// Trim strips '#' from both ends of the value, not just the start.
				shape.__n5feceb66ffc86f38d952786c(142, text3.Trim(new char[]
				{
					'#'
				}));
			}
		}
		// Without the first remembered item, property 136 is left untouched, even if the second
		// item was given.
		if (text == null)
		{
			return;
		}
		// Only this exact pair of values forces BottomToTop; any other first value goes through
		// ParseLayoutFlow.
		if (text == BookmarkStart.b("縀", 11) && text2 == BookmarkStart.b("縀", 11))
		{
			shape.__n5feceb66ffc86f38d952786c(136, LayoutFlow.BottomToTop);
		}
		else
		{
			shape.__n5feceb66ffc86f38d952786c(136, ShapeEnumConverter.ParseLayoutFlow(text));
		}
	}

	private static void WriteShapeStyle(ShapeBase shape, AttributeReader reader)
	{
		while (reader.jhb())
		{
			string text = reader.jgq();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("Ⓛ⟺ⱎ", 15))
			{
				shape.__n5feceb66ffc86f38d952786c(1281, reader.jgt());
			}
			else if (text == BookmarkStart.b("Ⓛ⟺ⱎ", 15))
			{
				shape.__n5feceb66ffc86f38d952786c(1285, reader.jgt());
			}
			else if (text == BookmarkStart.b("Ⓛ⟺ⱎ", 15))
			{
				shape.__n5feceb66ffc86f38d952786c(1286, reader.jgt());
			}
			else if (text == BookmarkStart.b("Ⓛ⟺ⱎ", 15))
			{
				shape.__n5feceb66ffc86f38d952786c(1287, reader.jgt());
			}
			else if (text == BookmarkStart.b("Ⓛ⟺ⱎ", 15))
			{
				// This attribute is stored as a list built by ParseIntList rather than through jgt
				// like its neighbours.
				shape.__n5feceb66ffc86f38d952786c(1288, ParseIntList(reader.jgs()));
			}
			else if (text == BookmarkStart.b("Ⓛ⟺ⱎ", 15))
			{
				SetBooleanAttribute(shape, 1340, reader.jgs());
			}
			else if (text == BookmarkStart.b("Ⓛ⟺ⱎ", 15))
			{
				SetBooleanAttribute(shape, 1341, reader.jgs());
			}
		}
		// Child elements are read only after every attribute, and the matching children build the
		// list stored under 1284.
		while (reader.jgy(BookmarkStart.b("Ⓛ⟺ⱎ", 15)))
		{
			string childName = reader.jgq();
			if (childName == BookmarkStart.b("Ⓛ⟺ⱎ", 15))
			{
				WriteShapeChildren(shape, reader);
			}
		}
	}

	private static void WriteShapeChildren(ShapeBase shape, AttributeReader reader)
	{
		// An ArrayList gathers the triples because their count is unknown until the loop ends.
		// ToArray with the IntTriple type then gives a typed array; it is empty when no child
		// matched and is still written to 1284.
		ArrayList arrayList = new ArrayList();
		while (reader.jgy(BookmarkStart.b("玆楈崊ꖌ峎子䱒竔䙖穘䝚空崞砠제", 4)))
		{
			string name = reader.jgq();
			if (name == BookmarkStart.b("玆楈崊ꖌ峎子䱒竔䙖穘䝚空崞砠제", 4))
			{
				arrayList.Add(ReadShapeChild(reader));
			}
		}
		IntTriple[] value = (IntTriple[])arrayList.ToArray(typeof(IntTriple));
		shape.__n5feceb66ffc86f38d952786c(1284, value);
	}

	private static IntTriple ReadShapeChild(AttributeReader reader)
	{
		// Any field that the element does not supply keeps whatever value the new IntTriple starts
		// with.
		IntTriple result = new IntTriple();
		while (reader.jhb())
		{
			string text = reader.jgs();
			string name = reader.jgq();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("푺ꢼ胾ﶀ", 1))
			{
				result.First = ValueFormatter.rxv(text);
			}
			else if (name == BookmarkStart.b("푺ꢼ胾ﶀ", 1))
			{
				result.Second = ValueFormatter.rxv(text);
			}
			else if (name == BookmarkStart.b("푺ꢼ胾ﶀ", 1))
			{
				result.Third = ValueFormatter.rxv(text);
			}
		}
		return result;
	}

	/// <summary>
	/// Maps attribute names onto ids 832 to 837 and 889 to 895: three go through parsers on
	/// ShapeEnumConverter, three are stored as tokens and seven as booleans.
	/// </summary>
	private static void WriteShapeExtras(ShapeBase shape, AttributeReader reader)
	{
		while (reader.jhb())
		{
			string text = reader.jgs();
			string name = reader.jgq();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("䧾᯼䵾", 11))
			{
				shape.__n5feceb66ffc86f38d952786c(832, ShapeEnumConverter.ParseCalloutType(text));
			}
			else if (name == BookmarkStart.b("䧾᯼䵾", 11))
			{
				SetTokenAttribute(shape, 833, text);
			}
			else if (name == BookmarkStart.b("䧾᯼䵾", 11))
			{
				shape.__n5feceb66ffc86f38d952786c(834, ShapeEnumConverter.ParseCalloutAngle(text));
			}
			else if (name == BookmarkStart.b("䧾᯼䵾", 11))
			{
				shape.__n5feceb66ffc86f38d952786c(835, ShapeEnumConverter.ParseCalloutDropType(text));
			}
			else if (name == BookmarkStart.b("䧾᯼䵾", 11))
			{
				SetTokenAttribute(shape, 836, text);
			}
			else if (name == BookmarkStart.b("䧾᯼䵾", 11))
			{
				SetTokenAttribute(shape, 837, text);
			}
			else if (name == BookmarkStart.b("䧾᯼䵾", 11))
			{
				SetBooleanAttribute(shape, 889, text);
			}
			else if (name == BookmarkStart.b("䧾᯼䵾", 11))
			{
				SetBooleanAttribute(shape, 890, text);
			}
			else if (name == BookmarkStart.b("䧾᯼䵾", 11))
			{
				SetBooleanAttribute(shape, 891, text);
			}
			else if (name == BookmarkStart.b("䧾᯼䵾", 11))
			{
				SetBooleanAttribute(shape, 892, text);
			}
			else if (name == BookmarkStart.b("䧾᯼䵾", 11))
			{
				SetBooleanAttribute(shape, 893, text);
			}
			else if (name == BookmarkStart.b("䧾᯼䵾", 11))
			{
				SetBooleanAttribute(shape, 894, text);
			}
			else if (name == BookmarkStart.b("䧾᯼䵾", 11))
			{
				SetBooleanAttribute(shape, 895, text);
			}
		}
	}
}
