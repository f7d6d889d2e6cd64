/*
 * Writes one XML document to the given XmlTextWriter from the workbook's document properties. The
 * names and fixed values come from RecordTableEnumerator.b. The root element carries fixed
 * attributes and one attribute per entry of the properties' itemList, followed by a child per
 * entry and a nested block listing every property item. Then comes one group element per itemList
 * entry, holding the items whose FindIndex equals that entry's position, and finally a fixed
 * trailing block that does not depend on the properties. The writer is flushed at the end but not
 * closed, so the caller keeps ownership of it and its stream.
 */
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
	/// <summary>
	/// Workbook taken from the owning package writer; WriteXml reads its document properties on
	/// every call.
	/// </summary>
	private Workbook2 workbook;

	/// <summary>
	/// Reference to the owning package writer, kept alongside the workbook taken from it.
	/// </summary>
	private PackageWriter5 packageWriter;

	/// <summary>
	/// Reads owner.Workbook at once, so owner must be non-null and should already have its workbook
	/// set; a later change of that workbook on the owner is not seen here.
	/// </summary>
	internal SheetXmlWriter2(PackageWriter5 owner)
	{
		workbook = owner.Workbook;
		packageWriter = owner;
	}

	/// <summary>
	/// Emits the whole document in one pass with balanced start and end calls. Each
	/// WriteStartElement is matched by a WriteEndElement in the same branch, and the root is closed
	/// just before WriteEndDocument. Attributes for an element are always written before its first
	/// child, as XmlTextWriter requires.
	/// </summary>
	internal void WriteXml(XmlTextWriter writer)
	{
		// Fetched once and shared by every loop below: itemList supplies the group entries, and
		// the indexer with Count supplies the property items, each of which refers to a group
		// through FindIndex.
		NamedValueCollection properties = workbook.DocumentProperties();
		// Writes the XML declaration with standalone="yes" before any element.
		writer.WriteStartDocument(standalone: true);
		// Root element; it stays open through the group elements and the trailing block and is
		// closed by the last WriteEndElement before WriteEndDocument.
		writer.WriteStartElement(RecordTableEnumerator.b("怓怒恹怯悹悪", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("怓怒恹怯悹昪", 14), null, "");
		writer.WriteAttributeString(RecordTableEnumerator.b("悢您怺悄怽悡悎悴", 14), null, "");
		writer.WriteAttributeString(RecordTableEnumerator.b("怖恖恘恚恒憆忨忸忾怆", 14), null, RecordTableEnumerator.b("懲怆憀慴恚恆怆怆怌憀慴", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("怖恖恘恚恒憆忨忸忾怆惴怨恾恀忊忊恂恇怆怀怆怅爀昀你夀倀", 14), null, RecordTableEnumerator.b("懲怆憀慴恚恆怆怆怌憀慴惴儨匾労娾娾傺刾奀庆舀", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("怖恖恘恚恒憆忨忸忾怆惴惪悲心怜态忀怑怑恾忋怆怜恁怆怊怆怃怊怆恁怄恂态恈恅怆恃快恃", 14), null, RecordTableEnumerator.b("憵擄敲摲搴擤搤摤摀憀朆妆嬨巰搴擤搤摤摀憀朆妆嬨巰", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("怖恖恘恚恒惸恂忪悠悼恂恆恅怎怍怆怂快忰戰恞恆怆怇忈怆怃怊恕态恈恅怆悡悎悴", 14), null, RecordTableEnumerator.b("惿惀愸惲愶惸惖惻愴惾寕峄澂烸憀澂烸憀愀袀", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("怖恖恘恚恒惸恂忪悠悼恂恆恅怎怍怆怂快忰戰恞恆怆怇忈怆怃怊恕态恈恅怆悡悎悴荨奀夀倀", 14), null, "");
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
		// Opens the first child of the root; it is closed together with the six elements opened
		// after it, once the property listing is done.
		writer.WriteStartElement(RecordTableEnumerator.b("悡悎悴", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("憂悄悎恏憀恂忊恆恆忦怆戸怆恿恚快憀慴恚恆怆怆怌憀慴夫", 14), RecordTableEnumerator.b("悡憄悎恔憀恆快恬怆慲怉憀愾忀怆怆恿恚快", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("憓悑怑懲怆憀慴恚恆怆怆怌憀慴喨悢您怺悄怽悚悎悴悁怰惺悂怢悂", 14), RecordTableEnumerator.b("恚恆怆怆怌慤忀惰慴恆忈惮恙恆恁惮恂悲怯怱悚悤", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("慃恅惪恂忪惪悼恂恆恅怎怍怆怂快忰忀怑怱悚悤", 14), RecordTableEnumerator.b("掺揸恃恔怆怇怆朆碨昀你夀倀暑昐樀一倀倍娀昀", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("慃恅惪恂忪惪悼恂恆恅怎怍怆怂快忰忀怑怱", 14), "");
		writer.WriteAttributeString(RecordTableEnumerator.b("憂悄悎恏憀恂忊恆恆忦怆夫憀眀欀攀昀礀嬀梄一礄", 14), RecordTableEnumerator.b("恇怆怔怤愀恥昿愀恥琿", 14), null, RecordTableEnumerator.b("愀恥势戄梄", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("憓悑怑懲怆憀慴恚恆怆怆怌憀慴姬搀愀戄梄愀", 14), RecordTableEnumerator.b("憿昿挀戄梄崀梄愀", 14), null, RecordTableEnumerator.b("戀梄愀漿昀你夀倀涀梄愀", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("憓悑怑懲怆憀慴恚恆怆怆怌憀慴姬搀崀愀娀昀叀梄", 14), RecordTableEnumerator.b("戀昀倀礀昀澀昀琕昀", 14), null, RecordTableEnumerator.b("怀昀", 14));
		// With no entries, a single fixed attribute is written and a fixed entry is added to
		// itemList. This means the child loop and the group loop below each run exactly once
		// instead of producing nothing.
		if (properties.itemList.Count == 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
			// This changes the collection returned by DocumentProperties, so the added entry is
			// visible to every later use of properties.itemList in this method.
			properties.itemList.Add(RecordTableEnumerator.b("", 14));
		}
		else
		{
			// These attributes must be written here, before the child loop below starts, because
			// XmlTextWriter throws InvalidOperationException for an attribute written after
			// element content.
			for (int index = 0; index < properties.itemList.Count; index++)
			{
				// The attribute name is a fixed prefix plus a one-based number, and the value is
				// the entry itself: with three entries the suffixes are 1, 2 and 3, for indexes 0,
				// 1 and 2.
				writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14) + (index + 1), null, (string)properties.itemList[index]);
			}
		}
		// One self-contained child element per itemList entry, carrying the entry as its attribute
		// value.
		for (int index = 0; index < properties.itemList.Count; index++)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("怸怹恻怛态怵怱悚悤", 14), null);
			writer.WriteAttributeString(RecordTableEnumerator.b("怸怹恻怛", 14), (string)properties.itemList[index]);
			writer.WriteEndElement();
		}
		// Starts a chain of six nested elements, each opened inside the previous one, with the
		// property listing at the innermost level.
		writer.WriteStartElement(RecordTableEnumerator.b("搀昀倀礀昀澀昀琕昀", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("搀昀", 14), RecordTableEnumerator.b("怀昀", 14));
		writer.WriteStartElement(RecordTableEnumerator.b("才夀倀", 14), null);
		writer.WriteStartElement(RecordTableEnumerator.b("搀眀欀昀你夀倀", 14), null);
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("搀昀", 14), RecordTableEnumerator.b("怀昀", 14));
		writer.WriteStartElement(RecordTableEnumerator.b("搀崀梄暀倀礀昀澀昀琕昀", 14), null);
		writer.WriteStartElement(RecordTableEnumerator.b("搀崀梄暀倀礀昀澀昀琕昀", 14), null);
		// Iterates the property items (properties.Count), not the group entries; the two counts
		// are independent.
		for (int index = 0; index < properties.Count; index++)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("戀倀缀一一怭恑快惊恄愬恿快恬怆", 14), null);
			RecordCursor2 item = properties[index];
			// The value joins a fixed prefix, the one-based group number and the title: an item
			// with FindIndex 2 and title T gives prefix + "3" + fixed separator + "T".
			writer.WriteAttributeString(RecordTableEnumerator.b("戀昀", 14), RecordTableEnumerator.b("", 14) + (item.FindIndex + 1) + RecordTableEnumerator.b("恿昀", 14) + item.Title);
			writer.WriteAttributeString(RecordTableEnumerator.b("怀昀", 14), RecordTableEnumerator.b("", 14));
			writer.WriteEndElement();
		}
		// These seven calls close the six-element chain and the element opened before it, leaving
		// only the root open. The group elements below are therefore direct children of the root.
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		// One group element per itemList entry, in list order; the loop variable is the zero-based
		// position that item FindIndex values are compared with.
		for (int group = 0; group < properties.itemList.Count; group++)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("慃恅惪恔怆怇怆", 14), null);
			writer.WriteAttributeString(RecordTableEnumerator.b("怰憂悄悎恏憀恂忊恆恆忦怆夫", 14), (string)properties.itemList[group]);
			writer.WriteAttributeString(RecordTableEnumerator.b("怖恖愀恄恅怗怗喀喀", 14), RecordTableEnumerator.b("怖恖恘恚恒憆忨忸忾怆惴怨恾恀忊忊恂恇怆怀怆怅爀昀你夀倀", 14));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
			writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
			writer.WriteEndElement();
			writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
			writer.WriteEndElement();
			// Scans every property item for each group, so output order inside a group follows the
			// items' overall order. An item whose FindIndex is negative or not below
			// itemList.Count is listed above but written in no group here.
			for (int index = 0; index < properties.Count; index++)
			{
				RecordCursor2 item = properties[index];
				if (item.FindIndex != group)
				{
					continue;
				}
				writer.WriteStartElement(RecordTableEnumerator.b("慓昀缀愀忀忀恃恇", 14), null);
				writer.WriteAttributeString(RecordTableEnumerator.b("戀昀", 14), item.Title);
				// Writes the item's position in the whole collection, not within its group: if
				// items 0 and 3 belong to group 1, that group gets the values "0" and "3".
				writer.WriteAttributeString(RecordTableEnumerator.b("怳倀缀洀氀", 14), index.ToString());
				writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 14), item.Title);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 14), item.Value);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 14), item.Title);
				// A non-null Tag replaces the generated content completely; Text and Items are
				// then ignored for this item.
				if (item.Tag != null)
				{
					writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
					// WriteRaw inserts Tag verbatim without escaping or checking it, so it has to
					// be well-formed markup on its own or the document becomes malformed.
					writer.WriteRaw(item.Tag);
					writer.WriteEndElement();
				}
				else
				{
					writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
					writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
					// A null Text falls back to a fixed value, so the attribute is present in both
					// cases.
					if (item.Text != null)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("", 14), item.Text);
					}
					else
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
					}
					// One child per Items entry; each entry is cast to string, so a non-string
					// entry throws InvalidCastException in the middle of the output.
					for (int entry = 0; entry < item.Items.Count; entry++)
					{
						writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
						writer.WriteAttributeString(RecordTableEnumerator.b("", 14), (string)item.Items[entry]);
						writer.WriteEndElement();
					}
					// Closes the inner and then the outer element opened for the generated
					// content.
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
				// Closes the element written for this item.
				writer.WriteEndElement();
			}
			// Closes this group's element.
			writer.WriteEndElement();
		}
		// Trailing block under the root; it is opened only after all group elements are closed,
		// and its content is entirely fixed.
		writer.WriteStartElement(RecordTableEnumerator.b("怓怒恹怯悹悪恄恹怽", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("慃恅惪怰憂悄悎恏憀恂忊恆恆忦怆夫", 14), RecordTableEnumerator.b("澀昀琕昀欰梄琕缿洀저昀", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("怓怒恹怯悹怔恙恆催恂恅恄怛恑恚忪恙", 14), RecordTableEnumerator.b("最琕礀一洀洀琕洀一倀", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("憗昀", 14), RecordTableEnumerator.b("洀一倀夀", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("挀梄挄", 14), RecordTableEnumerator.b("琀洀缀怚怰恃快恬怆刪一", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("缀怖憀一缀今砀樀闆萀昀梄缀窀笀搀倀缄梄挄缀昄笀带倀晀笀愀焙梄礄惀一", 14), null, RecordTableEnumerator.b("怖恖恘恚恒憆忨忸忾怆惴怨恾恀忊忊恂恇怆怀怆怅爀昀你夀倀", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
		writer.WriteStartElement(RecordTableEnumerator.b("慃恅惪恂忪惪悼恂恆恅怎怍怆怂快忰怓怒恹怯悹悪怓怒恹怯悹昪", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("挀梄挄帀萀昀", 14), RecordTableEnumerator.b("琀洀缀怴恥恥恂忈", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("慃恅惪恂忪惪悼恂恆恅怎怍怆怂快忰怓怒恹怯悹悪", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("挀梄挄帀萀昀", 14), RecordTableEnumerator.b("琀洀缀怴恥恥恂忈", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteEndElement();
		// Opens an element that holds a long run of siblings, each opened and closed in turn.
		writer.WriteStartElement(RecordTableEnumerator.b("怓怒恹怯悹悪", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("慃恅惪恂忪惪悼恂恆恅怎怍怆怂快忰恆快愀恔恁恅恃", 14), RecordTableEnumerator.b("瀀琏憌昨涵戹戹恡恃房瀀", 14));
		// Opens the container element for the self-closed siblings that follow; its end comes
		// after the last of them.
		writer.WriteStartElement(RecordTableEnumerator.b("慃恅惪恂忪惪悼恂恆恅怎怍怆怂快忰恆快愀恔恁恅恃", 14), null);
		writer.WriteStartElement(RecordTableEnumerator.b("慃恅惪恂忪惪悼恂恆恅怎怍怆怂快忰恆快愀恔恁恅恃", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("憗昀", 14), RecordTableEnumerator.b("琀洀缀怑恘懍拀愀昀昀", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("怓怒恹怯悹怔恙恆催恂恅恄怛恑恚忪恙", 14), RecordTableEnumerator.b("戀快恙忰", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("挀梄挄帀萀昀", 14), RecordTableEnumerator.b("帀一夀倀", 14));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("慃恅惪恂忪惪悼恂恆恅怎怍怆怂快忰恆快愀恔恁恅恃", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("憗昀", 14), RecordTableEnumerator.b("洀琀缀怷恘恁恅恃", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("怓怒恹怯悹怔恙恆催恂恅恄怛恑恚忪恙", 14), RecordTableEnumerator.b("愀昀", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("挀梄挄帀萀昀", 14), RecordTableEnumerator.b("晀愀洀一夀倀", 14));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("慃恅惪恂忪惪悼恂恆恅怎怍怆怂快忰恆快愀恔恁恅恃", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("憗昀", 14), RecordTableEnumerator.b("琀洀缀怭恖恘恚恒憆", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("怓怒恹怯悹怔恙恆催恂恅恄怛恑恚忪恙", 14), RecordTableEnumerator.b("愀", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("挀梄挄帀萀昀", 14), RecordTableEnumerator.b("搀愀洀漀倀", 14));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteEndElement();
		// This sibling has a nested element with one element-string child, and both are closed
		// before the next sibling starts.
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
		writer.WriteElementString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		writer.WriteEndElement();
		// Closes, in order, the container, the element opened before it, the trailing-block
		// element and the root.
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		// WriteEndDocument would also close any element still open, but with the calls above
		// balanced it only finishes the document.
		writer.WriteEndDocument();
		// Pushes buffered output to the underlying stream; the writer stays open for the caller to
		// close.
		writer.Flush();
	}
}
