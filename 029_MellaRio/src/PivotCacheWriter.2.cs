/*
 * Serializes a pivot cache held in an ArrayTable into one XML document through an XmlTextWriter.
 * WriteDocument is the only entry point and fixes the order of the output: root attributes, then
 * the cache source, then the cache fields, then the formula items, then an optional raw fragment.
 * Each Write method opens its element, writes every attribute and then any children, and closes
 * the element itself, so the nesting follows the call tree. The only state is the cache passed to
 * the constructor; WriteCacheField also writes to its CurrentField, and WriteCacheField can change
 * flags on the fields it writes.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;

using System.Globalization;

internal partial class PivotCacheWriter
	{
		/// <summary>
		/// Source of every value written; set once by the constructor and read by all Write
		/// methods.
		/// </summary>
		private ArrayTable cache;

		/// <summary>
		/// Does not check cache for null; the first use in WriteRootAttributes would fail instead.
		/// </summary>
		internal PivotCacheWriter(ArrayTable cache)
		{
			this.cache = cache;
		}

		/// <summary>
		/// The caller owns the writer; this method writes a complete document, flushes it and
		/// leaves the writer open.
		/// </summary>
		internal void WriteDocument(XmlTextWriter writer)
		{
			// Passing true makes the XML declaration carry standalone="yes".
			writer.WriteStartDocument(true);
			writer.WriteStartElement(RecordTableEnumerator.b("窻凹冐冃凅刋冞冿凱刡凿函凡冄刎冂冾刃冘凕", 15));
			writer.WriteAttributeString(RecordTableEnumerator.b("泦泛注測洷汽沱沩欜欙", 15), CellTokenMapper.CachedValue1);
			// Root attributes must come before WriteCacheSource opens the first child, because
			// XmlWriter throws if an attribute is written after element content.
			WriteRootAttributes(writer);
			WriteCacheSource(writer);
			WriteCacheFields(writer);
			WriteFormulaItems(writer);
			// Key holds ready-made markup that is copied out unescaped with WriteRaw, so it must
			// already be well-formed XML for the document to stay valid.
			if (cache.Key != null)
			{
				writer.WriteRaw(cache.Key);
			}
			// Closes the root element opened at the start, after every child section has closed
			// its own elements.
			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Flush();
		}

		private void WriteRootAttributes(XmlTextWriter writer)
		{
			// Uses the prefix, local name, namespace overload with a null namespace URI, so the
			// attribute is written under an explicit prefix.
			writer.WriteAttributeString(RecordTableEnumerator.b("斣斚斾旈斞料斖斣斞斒旎旈旁旇旌旊旂袲袪袺袟袢袞袢袷旑旋旕旖旔旇斞斒旊旌旓旗", 0), RecordTableEnumerator.b("斣斚斾旈斞料斖斣斞斒旎旈旁旇旌旊旂袲袪袺袟袢袞袢袷旑旋旕旖旔旇斞斒旊旌旓旗", 0), (string)null, RecordTableEnumerator.b("斣斚斾旈斞料斖斣斞斒旎旈旁旇旌旊旂袲袪袺袟袢袞袢袷旑旋旕旖旔旇斞斒旊旌旓旗", 0));
			// This attribute is present only when ItemStoreData exists.
			if (cache.ItemStoreData != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("斣斚斾旈斞料斖斣斞斒旎旈旁旇旌旊旂袲袪袺袟袢袞袢袷旑旋旕旖旔旇斞斒旊旌旓旗", 0), RecordTableEnumerator.b("斣斚斾旈斞料斖斣斞斒旎旈旁旇旌旊旂袲袪袺袟袢袞袢袷旑旋旕旖旔旇斞斒旊旌旓旗", 0));
			}
			// -1 marks a missing stream index, and the attribute is left out.
			if (cache.StreamIndex != -1)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("斣斚斾旈斞料斖斣斞斒旎旈旁旇旌旊旂袲袪袺袟袢袞袢袷旑旋旕旖旔旇斞斒旊旌旓旗", 0), CellTokenMapper.ToInvariantString(cache.StreamIndex));
			}
			writer.WriteAttributeString(RecordTableEnumerator.b("斣斚斾旈斞料斖斣斞斒旎旈旁旇旌旊旂袲袪袺袟袢袞袢袷旑旋旕旖旔旇斞斒旊旌旓旗", 0), cache.Description);
			if (cache.OptionFlag)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("斣斚斾旈斞料斖斣斞斒旎旈旁旇旌旊旂袲袪袺袟袢袞袢袷旑旋旕旖旔旇斞斒旊旌旓旗", 0), RecordTableEnumerator.b("斣斚斾旈斞料斖斣斞斒旎旈旁旇旌旊旂袲袪袺袟袢袞袢袷旑旋旕旖旔旇斞斒旊旌旓旗", 0));
			}
			// Written when bit flag 1 is not set or when there is no ItemStoreData; only the case
			// with both the flag and the data present omits it.
			if (!cache.HasFlag(1) || cache.ItemStoreData == null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("斣斚斾旈斞料斖斣斞斒旎旈旁旇旌旊旂袲袪袺袟袢袞袢袷旑旋旕旖旔旇斞斒旊旌旓旗", 0), RecordTableEnumerator.b("斣斚斾旈斞料斖斣斞斒旎旈旁旇旌旊旂袲袪袺袟袢袞袢袷旑旋旕旖旔旇斞斒旊旌旓旗", 0));
			}
			// The record count is always written, through the invariant-culture converter, so the
			// digits do not depend on the current locale.
			writer.WriteAttributeString(RecordTableEnumerator.b("斣斚斾旈斞料斖斣斞斒旎旈旁旇旌旊旂袲袪袺袟袢袞袢袷旑旋旕旖旔旇斞斒旊旌旓旗", 0), CellTokenMapper.ToInvariantString(cache.RecordCount));
		}

		/// <summary>
		/// Nothing is written when Items is null or empty, so the container never appears with a
		/// zero count.
		/// </summary>
		private void WriteFormulaItems(XmlTextWriter writer)
		{
			int num = 0;
			EntryList2 formulas;
			int i;
			FormulaCell4 formula;
			if (cache.Items != null)
			{
				num = cache.Items.Count;
				if (num == 0)
				{
					return;
				}
				writer.WriteStartElement(RecordTableEnumerator.b("爮爊爫牅牢爨爪牱牬牧牮牣牢牜牠牜牱牯玊牱牟牟牣牢牡牯牖", 6));
				// The count attribute comes from Items.Count, read before the loop walks the same
				// list, so it equals the number of WriteFormulaItem calls; items that write
				// nothing are still counted.
				writer.WriteAttributeString(RecordTableEnumerator.b("爮爊爫牅牢爨爪牱牬牧牮牣牢牜牠牜牱牯玊牱牟牟牣牢牡牯牖", 6), CellTokenMapper.ToInvariantString(num));
				formulas = cache.Items;
				for (i = 0; i < formulas.Count; i++)
				{
					formula = formulas[i];
					WriteFormulaItem(writer, formula);
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes three nested elements for one formula: an outer one with the formula text, an
		/// inner one with deleted, enabled and index values, and inside that a counted list of
		/// group items.
		/// </summary>
		private void WriteFormulaItem(XmlTextWriter writer, FormulaCell4 formula)
		{
			string text;
			RecordFlags2 settings;
			ArrayList items;
			int count;
			CellFormat6 item;
			int num;
			settings = formula.Tokens;
			items = settings.aluz;
			count = items.Count;
			// A formula whose token settings hold no items is skipped entirely, with no element at
			// all.
			if (count == 0)
			{
				return;
			}
			writer.WriteStartElement(RecordTableEnumerator.b("摜摌摘摏摇摢摦搃搰搮搧", 12));
			text = formula.Formula;
			// When the formula starts with this prefix, Substring(1) removes exactly one leading
			// character, whatever the prefix's length.
			if (text.StartsWith(RecordTableEnumerator.b("煆熆熗燇熗燌煍煎燧燊燕熑煎煃煒燇煓煍煗熚燚揞搊搊握捳揞", 12)))
			{
				text = text.Substring(1);
			}
			writer.WriteAttributeString(RecordTableEnumerator.b("摜摌摘摏摇摢摦搃搰搮搧", 12), text);
			writer.WriteStartElement(RecordTableEnumerator.b("摜摌摘摏摇摢摦搃搰搮搧", 12));
			// The booleans are written as the integers 1 and 0 rather than as true and false.
			writer.WriteAttributeString(RecordTableEnumerator.b("摜摌摘摏摇摢摦搃搰搮搧", 12), CellTokenMapper.ToInvariantString(settings.IsDeleted() ? 1 : 0));
			writer.WriteAttributeString(RecordTableEnumerator.b("摜摌摘摏摇摢摦搃搰搮搧", 12), CellTokenMapper.ToInvariantString(settings.IsEnabled() ? 1 : 0));
			writer.WriteAttributeString(RecordTableEnumerator.b("摜摌摘摏摇摢摦搃搰搮搧", 12), CellTokenMapper.ToInvariantString(settings.Index));
			writer.WriteStartElement(RecordTableEnumerator.b("摜摌摘摏摇摢摦搃搰搮搧", 12));
			// The count is the full size of the token item list, taken before the loop; entries
			// that WriteGroupItem skips because they are empty still count.
			writer.WriteAttributeString(RecordTableEnumerator.b("摜摌摘摏摇摢摦搃搰搮搧", 12), CellTokenMapper.ToInvariantString(count));
			for (num = 0; num < count; num++)
			{
				// The cast assumes that every entry in the list is a CellFormat6; any other type
				// throws InvalidCastException.
				item = (CellFormat6)items[num];
				WriteGroupItem(writer, item);
			}
			// The three closes run in reverse order of opening: the item list, then the inner
			// element, then the outer formula element.
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one group item with its span and a child element per index value; an item with no
		/// values writes nothing.
		/// </summary>
		private void WriteGroupItem(XmlTextWriter writer, CellFormat6 item)
		{
			int i;
			int num;
			ArrayList values;
			values = item.Items;
			num = values.Count;
			if (num == 0)
			{
				return;
			}
			writer.WriteStartElement(RecordTableEnumerator.b("瀈瀋瀁瀄瀌瀅瀊瀎瀕瀙瀋瀉瀌瀅瀂瀒瀅瀕瀖瀋瀉瀌瀕瀙瀔碹碏碼碈碙", 19));
			// Span() is cast to int before conversion, so only the integer part of its result is
			// written.
			writer.WriteAttributeString(RecordTableEnumerator.b("瀈瀋瀁瀄瀌瀅瀊瀎瀕瀙瀋瀉瀌瀅瀂瀒瀅瀕瀖瀋瀉瀌瀕瀙瀔碹碏碼碈碙", 19), CellTokenMapper.ToInvariantString((int)item.Span()));
			writer.WriteAttributeString(RecordTableEnumerator.b("瀈瀋瀁瀄瀌瀅瀊瀎瀕瀙瀋瀉瀌瀅瀂瀒瀅瀕瀖瀋瀉瀌瀕瀙瀔碹碏碼碈碙", 19), CellTokenMapper.ToInvariantString(num));
			for (i = 0; i < num; i++)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("瀈瀋瀁瀄瀌瀅瀊瀎瀕瀙瀋瀉瀌瀅瀂瀒瀅瀕瀖瀋瀉瀌瀕瀙瀔碹碏碼碈碙", 19));
				// Each entry is unboxed straight to int, so it must hold a boxed int; a boxed long
				// or short would throw InvalidCastException.
				writer.WriteAttributeString(RecordTableEnumerator.b("瀈瀋瀁瀄瀌瀅瀊瀎瀕瀙瀋瀉瀌瀅瀂瀒瀅瀕瀖瀋瀉瀌瀕瀙瀔碹碏碼碈碙", 19), CellTokenMapper.ToInvariantString((int)item.Items[i]));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The container element is always written; when Fields is null it has no count attribute
		/// and no children.
		/// </summary>
		private void WriteCacheFields(XmlTextWriter writer)
		{
			int i;
			ArrayList fields;
			int count;
			SheetRecord field;
			writer.WriteStartElement(RecordTableEnumerator.b("穫穭穳積穡穣稈稖稊稐稖積穭稆稈穽穻", 3));
			if (cache.Fields != null)
			{
				count = cache.Fields.Count;
				// The count is written before any field, as XmlWriter requires attributes before
				// children; an empty list gives a count of 0.
				writer.WriteAttributeString(RecordTableEnumerator.b("穫穭穳積穡穣稈稖稊稐稖積穭稆稈穽穻", 3), CellTokenMapper.ToInvariantString(count));
				fields = cache.Fields;
				for (i = 0; i < fields.Count; i++)
				{
					// Each entry must be a SheetRecord, or the cast throws.
					field = (SheetRecord)fields[i];
					WriteCacheField(writer, field);
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one shared item for a cache field, choosing the element by the payload's runtime
		/// type; a null entry writes nothing.
		/// </summary>
		private void WriteSharedItem(XmlTextWriter writer, object value)
		{
			if (value == null)
			{
				return;
			}
			SharedState holder = (SharedState)value;
			object payload = holder.Payload;
			// IsActive decides whether each typed element gets its extra flag attribute.
			bool isDirty = holder.IsActive;
			if (payload == null)
			{
				// A null payload is written as an empty element with no attributes.
				writer.WriteElementString(RecordTableEnumerator.b("夬央夨夷夞夫央大尾夼夷夵尦夭央大", 11), (string)null);
				return;
			}
			if (payload is string)
			{
				string text = (string)payload;
				// Strings go through EncodeName before writing, unlike WriteGroupValue, which
				// writes the raw text.
				string encoded = CellTokenMapper.EncodeName(text);
				int index;
				// An encoded string that is a key in FunctionTable.azjb is written with the
				// element used for the other typed values instead of the string element; a null
				// encoded string or a null table falls through to the string element.
				if (encoded != null && FunctionTable.azjb != null && FunctionTable.azjb.TryGetValue(encoded, out index))
				{
					writer.WriteStartElement(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11));
					writer.WriteAttributeString(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11), encoded);
					if (isDirty)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11), RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11));
					}
					writer.WriteEndElement();
				}
				else
				{
					writer.WriteStartElement(RecordTableEnumerator.b("夬央夨夷夞夫央大尾夼夷夵尦夭央大", 11));
					writer.WriteAttributeString(RecordTableEnumerator.b("夬央夨夷夞夫央大尾夼夷夵尦夭央大", 11), encoded);
					if (isDirty)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("夬央夨夷夞夫央大尾夼夷夵尦夭央大", 11), RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11));
					}
					writer.WriteEndElement();
				}
			}
			else if (payload is double)
			{
				// Doubles, decimals and ints are formatted with invariant culture, so the decimal
				// separator is always a period.
				string value2 = CellTokenMapper.ToInvariantString((double)payload);
				writer.WriteStartElement(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11));
				writer.WriteAttributeString(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11), value2);
				if (isDirty)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11), RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11));
				}
				writer.WriteEndElement();
			}
			else if (payload is decimal)
			{
				decimal num = (decimal)payload;
				string value3 = num.ToString(CultureInfo.InvariantCulture);
				writer.WriteStartElement(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11));
				writer.WriteAttributeString(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11), value3);
				if (isDirty)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11), RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11));
				}
				writer.WriteEndElement();
			}
			else if (payload is int)
			{
				string value4 = CellTokenMapper.ToInvariantString((int)payload);
				writer.WriteStartElement(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11));
				writer.WriteAttributeString(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11), value4);
				if (isDirty)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11), RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11));
				}
				writer.WriteEndElement();
			}
			else if (payload is DateTime)
			{
				// The DateTime is formatted with an explicit pattern and invariant culture, so the
				// text does not follow the machine's calendar or locale settings.
				string value5 = ((DateTime)payload).ToString(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11), CultureInfo.InvariantCulture);
				writer.WriteStartElement(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11));
				writer.WriteAttributeString(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11), value5);
				if (isDirty)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11), RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11));
				}
				writer.WriteEndElement();
			}
			else if (payload is bool)
			{
				// The boolean is written as one of two fixed literal strings, not through
				// bool.ToString.
				string value6 = ((bool)payload) ? RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11) : RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11);
				writer.WriteStartElement(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11));
				writer.WriteAttributeString(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11), value6);
				if (isDirty)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11), RecordTableEnumerator.b("壹夣壷壺壨壥壢夣本壥壿壱", 11));
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes one grouped value with the same pattern as WriteSharedItem, except that strings
		/// are written without encoding, short is handled and decimal is not; any other payload
		/// type writes nothing.
		/// </summary>
		private void WriteGroupValue(XmlTextWriter writer, object value)
		{
			string text;
			SharedState obj;
			object payload;
			bool isDirty;
			if (value == null)
			{
				return;
			}
			obj = (SharedState)value;
			payload = obj.Payload;
			isDirty = obj.IsActive;
			if (payload == null)
			{
				// A null payload becomes an empty element with no attributes.
				writer.WriteElementString(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5), (string)null);
				return;
			}
			if (payload is string)
			{
				text = (string)payload;
				writer.WriteStartElement(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5));
				writer.WriteAttributeString(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5), text);
				if (isDirty)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5), RecordTableEnumerator.b("檱檳檵檸檵檵", 5));
				}
				writer.WriteEndElement();
			}
			else if (payload is double)
			{
				string value2 = CellTokenMapper.ToInvariantString((double)payload);
				writer.WriteStartElement(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5));
				writer.WriteAttributeString(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5), value2);
				if (isDirty)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5), RecordTableEnumerator.b("檱檳檵檸檵檵", 5));
				}
				writer.WriteEndElement();
			}
			else if (payload is int)
			{
				string value5 = CellTokenMapper.ToInvariantString((int)payload);
				writer.WriteStartElement(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5));
				writer.WriteAttributeString(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5), value5);
				if (isDirty)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5), RecordTableEnumerator.b("檱檳檵檸檵檵", 5));
				}
				writer.WriteEndElement();
			}
			else if (payload is short)
			{
				// A boxed short needs its own branch because is int does not match a short.
				string value4 = CellTokenMapper.ToInvariantString((short)payload);
				writer.WriteStartElement(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5));
				writer.WriteAttributeString(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5), value4);
				if (isDirty)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5), RecordTableEnumerator.b("檱檳檵檸檵檵", 5));
				}
				writer.WriteEndElement();
			}
			else if (payload is DateTime)
			{
				string value6 = ((DateTime)payload).ToString(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5), CultureInfo.InvariantCulture);
				writer.WriteStartElement(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5));
				writer.WriteAttributeString(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5), value6);
				if (isDirty)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5), RecordTableEnumerator.b("檱檳檵檸檵檵", 5));
				}
				writer.WriteEndElement();
			}
			else if (payload is bool)
			{
				// The true and false texts differ from those in WriteSharedItem, so the two
				// methods are not interchangeable.
				string value3 = ((bool)payload) ? RecordTableEnumerator.b("檱檳檵檸檵檵", 5) : RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5);
				writer.WriteStartElement(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5));
				writer.WriteAttributeString(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5), value3);
				if (isDirty)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 5), RecordTableEnumerator.b("檱檳檵檸檵檵", 5));
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes one cache field: a formula field gets only attributes, and any other field gets a
		/// shared-items child; either kind can then get a field-group child when Range is set.
		/// </summary>
		private void WriteCacheField(XmlTextWriter writer, SheetRecord field)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6));
			writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), field.Name);
			// ReadText is called twice, here and again for the attribute, so it must return the
			// same text on both calls.
			if (field.ReadText() != null)
			{
				// Stores the field on the shared cache before normalizing; nothing here resets it,
				// so it keeps the last formula field written.
				cache.CurrentField = field;
				writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), CellTokenMapper.NormalizeFormula(field.ReadText()));
				writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
			}
			else
			{
				if (field.IsExcluded)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
				}
				// The shared-items element opens here, so every flag attribute below must be
				// written before the loop at the end adds child items.
				writer.WriteStartElement(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6));
				// A single-entry field gets a fixed set of attributes; the other flag tests in the
				// else branch are not made for it.
				if (field.HasSingleEntry())
				{
					if (field.IsProtected())
					{
						// For protected fields, the first attribute appears only when editing is
						// not allowed, and the second appears for every protected field.
						if (!field.CanEdit())
						{
							writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
						}
						writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
					}
					writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
					writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
				}
				else
				{
					if (!field.HasPendingChanges())
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
					}
					if (field.IsProtected())
					{
						if (!field.CanEdit())
						{
							writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
						}
						writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
					}
					if (!field.IsDeleted())
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
					}
					if (field.HasEntries())
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
					}
					// CanSave chooses one of two values for the same attribute, so exactly one is
					// written.
					if (field.CanSave())
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
					}
					else
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
					}
					// Besides writing its attribute, a highlighted field has its pinned state set
					// from its numeric items: it is pinned unless some int or double, formatted
					// invariantly, contains a period. For items 1, 2 and 3.5, the text "3.5"
					// contains '.', so the field is unpinned, made visible and the scan stops; for
					// 1 and 2 it stays pinned.
					if (field.IsHighlighted())
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
						if (field.Items != null)
						{
							field.SetPinned(true);
							// The foreach casts each entry to SharedState, so a null or foreign
							// entry in Items would throw here.
							foreach (SharedState entry in field.Items)
							{
								// Strings, dates and other payloads are ignored by the scan and
								// leave the pinned state unchanged.
								if (!(entry.Payload is int) && !(entry.Payload is double))
								{
									continue;
								}
								string text = "";
								if (entry.Payload is int)
								{
									text = CellTokenMapper.ToInvariantString((int)entry.Payload);
								}
								else
								{
									text = CellTokenMapper.ToInvariantString((double)entry.Payload);
								}
								if (text.IndexOf('.') != -1)
								{
									field.SetPinned(false);
									field.UpdateVisibility(true);
									break;
								}
							}
						}
					}
					if (field.IsMarked())
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
					}
					if (field.HasLongText)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), RecordTableEnumerator.b("檱檳檵檸檵檵", 6));
					}
				}
				// The item count must come before the children; when Items is null the
				// shared-items element stays empty.
				if (field.Items != null)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("橺橉橠橅橺橣橄橺橊橏橎橎橕", 6), CellTokenMapper.ToInvariantString(field.Items.Count));
					foreach (object current in field.Items)
					{
						WriteSharedItem(writer, current);
					}
				}
				writer.WriteEndElement();
			}
			// The field group is written inside the field element but after the shared-items
			// element has closed.
			if (field.Range != null)
			{
				WriteFieldGroup(writer, field);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a field's grouping: optional base and parent indices, then either a discrete list
		/// of group-type names or the settings of a range grouping, then the grouped values.
		/// </summary>
		private void WriteFieldGroup(XmlTextWriter writer, SheetRecord field)
		{
			int i;
			PivotRange range = field.Range;
			writer.WriteStartElement(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4));
			// -1 means no base or parent index, and that attribute is left out.
			if (range.baseIndex != -1)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), CellTokenMapper.ToInvariantString(range.baseIndex));
			}
			if (range.parentIndex != -1)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), CellTokenMapper.ToInvariantString(range.parentIndex));
			}
			// When groupTypeItems is present it wins, and the range settings are not written even
			// if groupItems is also set.
			if (range.groupTypeItems != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4));
				writer.WriteAttributeString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), CellTokenMapper.ToInvariantString(range.groupTypeItems.Count));
				for (i = 0; i < range.groupTypeItems.Count; i++)
				{
					writer.WriteStartElement(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4));
					// Each entry is cast to string; a non-string entry throws
					// InvalidCastException.
					writer.WriteAttributeString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), (string)range.groupTypeItems[i]);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			else if (range.groupItems != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4));
				writer.WriteAttributeString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), SpreadsheetCodec.KindToText(range.groupLevel));
				// autoEnd and autoStart always produce an attribute, with one of two values each,
				// so both are present in every range grouping.
				if (range.autoEnd)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4));
				}
				else
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4));
				}
				if (range.autoStart)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4));
				}
				else
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4));
				}
				// A groupLevel of 0 writes numeric start and end values, and any other level
				// writes formatted dates.
				if (range.groupLevel != 0)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), range.startDate.ToString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), CultureInfo.InvariantCulture));
					writer.WriteAttributeString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), range.endDate.ToString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), CultureInfo.InvariantCulture));
				}
				else
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), CellTokenMapper.ToInvariantString(range.startNumber));
					writer.WriteAttributeString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), CellTokenMapper.ToInvariantString(range.endNumber));
				}
				// The interval is left out when it equals exactly 1.
				if (range.groupInterval != 1d)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("坁坄坣坫坱坩坣坒坿坅坮坲坥", 4), CellTokenMapper.ToInvariantString(range.groupInterval));
				}
				writer.WriteEndElement();
			}
			// groupItems is tested again here, so the grouped values are written whether or not
			// groupTypeItems was used above.
			if (range.groupItems != null)
			{
				WriteGroupItems(writer, range);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The caller makes sure groupItems is not null; the count covers every entry, including
		/// those that WriteGroupValue writes nothing for.
		/// </summary>
		private void WriteGroupItems(XmlTextWriter writer, PivotRange range)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 11));
			writer.WriteAttributeString(RecordTableEnumerator.b("檉檼檾檹檽涍檶檤檾檺檭檧", 11), CellTokenMapper.ToInvariantString(range.groupItems.Count));
			foreach (object item in range.groupItems)
			{
				WriteGroupValue(writer, item);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The source type attribute is always written, and only the worksheet and consolidation
		/// kinds add child content.
		/// </summary>
		private void WriteCacheSource(XmlTextWriter writer)
		{
			CacheSourceType sourceType;
			writer.WriteStartElement(RecordTableEnumerator.b("殒毓毋毉毉殚毕毎毐毎殡毆殗毩", 17));
			sourceType = cache.SourceKind;
			writer.WriteAttributeString(RecordTableEnumerator.b("殒毓毋毉毉殚毕毎毐毎殡毆殗毩", 17), CellTokenMapper.GetPatternLabel(sourceType));
			if (sourceType == CacheSourceType.Worksheet)
			{
				WriteWorksheetSource(writer);
			}
			else if (sourceType == CacheSourceType.Consolidation)
			{
				WriteConsolidation(writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a consolidation source: an attribute when items are not retained, then optional
		/// pages and range sets.
		/// </summary>
		private void WriteConsolidation(XmlTextWriter writer)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("扛扣扦批扑扎扐扳扎扉扎扏扌扗扛扞扅扛扅扊扞杍扎手手", 9));
			if (!cache.RetainItems)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("扛扣扦批扑扎扐扳扎扉扎扏扌扗扛扞扅扛扅扊扞杍扎手手", 9), RecordTableEnumerator.b("扛扣扦批扑扎扐扳扎扉扎扏扌扗扛扞扅扛扅扊扞杍扎手手", 9));
			}
			if (cache.ItemNames != null)
			{
				WritePages(writer);
			}
			if (cache.ItemIndexes != null)
			{
				WriteRangeSets(writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// ItemNames is an array of string arrays; each inner array becomes one page element
		/// holding its names.
		/// </summary>
		private void WritePages(XmlTextWriter writer)
		{
			int num;
			string[] array;
			writer.WriteStartElement(RecordTableEnumerator.b("扩扎扠扒扐扑扣扚", 19));
			writer.WriteAttributeString(RecordTableEnumerator.b("扩扎扠扒扐扑扣扚", 19), CellTokenMapper.ToInvariantString(cache.ItemNames.Length));
			num = 0;
			while (num < cache.ItemNames.Length)
			{
				array = cache.ItemNames[num];
				WritePageItems(writer, array);
				num++;
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one page with a count and a child element per name, in array order.
		/// </summary>
		private void WritePageItems(XmlTextWriter writer, string[] items)
		{
			string text;
			writer.WriteStartElement(RecordTableEnumerator.b("扩扎扣扱扰扠扮扬扦扡扰扭扖扤扏扴扪扣扱扰扠", 16));
			writer.WriteAttributeString(RecordTableEnumerator.b("扩扎扣扱扰扠扮扬扦扡扰扭扖扤扏扴扪扣扱扰扠", 16), CellTokenMapper.ToInvariantString(items.Length));
			for (int num = 0; num < items.Length; num++)
			{
				text = items[num];
				writer.WriteStartElement(RecordTableEnumerator.b("扩扎扣扱扰扠扮扬扦扡扰扭扖扤扏扴扪扣扱扰扠", 16));
				writer.WriteAttributeString(RecordTableEnumerator.b("扩扎扣扱扰扠扮扬扦扡扰扭扖扤扏扴扪扣扱扰扠", 16), text);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Areas is indexed in parallel with ItemIndexes, so it must have at least as many entries,
		/// or the loop throws IndexOutOfRangeException.
		/// </summary>
		private void WriteRangeSets(XmlTextWriter writer)
		{
			int[] array;
			writer.WriteStartElement(RecordTableEnumerator.b("斣斚斾旈斞料斖斣斞斒旎旈旁旇旌旊旂袲袪袺袟袢袞袢袷旑旋旕旖旔旇斞斒旊旌旓旗", 0));
			writer.WriteAttributeString(RecordTableEnumerator.b("斣斚斾旈斞料斖斣斞斒旎旈旁旇旌旊旂袲袪袺袟袢袞袢袷旑旋旕旖旔旇斞斒旊旌旓旗", 0), CellTokenMapper.ToInvariantString(cache.ItemIndexes.Length));
			for (int num = 0; num < cache.ItemIndexes.Length; num++)
			{
				array = cache.ItemIndexes[num];
				WriteRangeSet(writer, array, cache.Areas[num]);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Index attributes are written from position 3 down to 0, each only when the array is long
		/// enough; position 1 is also skipped when it is -1. For [5, -1, 2], index 2 writes 2,
		/// index 1 is skipped and index 0 writes 5.
		/// </summary>
		private void WriteRangeSet(XmlTextWriter writer, int[] indexes, ReferenceToken2 source)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("斢斔料斾斖斣料斲斒斣斕斤斠斜斘斪斝斾斔斒斗斚斣斞斒", 9));
			if (indexes.Length >= 4)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("斢斔料斾斖斣料斲斒斣斕斤斠斜斘斪斝斾斔斒斗斚斣斞斒", 9), CellTokenMapper.ToInvariantString(indexes[3]));
			}
			if (indexes.Length >= 3)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("斢斔料斾斖斣料斲斒斣斕斤斠斜斘斪斝斾斔斒斗斚斣斞斒", 9), CellTokenMapper.ToInvariantString(indexes[2]));
			}
			if (indexes.Length >= 2 && indexes[1] != -1)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("斢斔料斾斖斣料斲斒斣斕斤斠斜斘斪斝斾斔斒斗斚斣斞斒", 9), CellTokenMapper.ToInvariantString(indexes[1]));
			}
			if (indexes.Length >= 1)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("斢斔料斾斖斣料斲斒斣斕斤斠斜斘斪斝斾斔斒斗斚斣斞斒", 9), CellTokenMapper.ToInvariantString(indexes[0]));
			}
			if (source.Area != null)
			{
				// A non-empty area name is preferred; otherwise the area's Reference text is
				// written.
				if (source.Area.Name() != null && source.Area.Name().Length > 0)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("斢斔料斾斖斣料斲斒斣斕斤斠斜斘斪斝斾斔斒斗斚斣斞斒", 9), source.Area.Name());
				}
				else
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("斢斔料斾斖斣料斲斒斣斕斤斠斜斘斪斝斾斔斒斗斚斣斞斒", 9), source.Area.Reference);
				}
			}
			// The sheet name is added whenever a name token exists, even when an area was written
			// above.
			if (source.Name != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("斢斔料斾斖斣料斲斒斣斕斤斠斜斘斪斝斾斔斒斗斚斣斞斒", 9), source.Name.SheetName());
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Only the first entry of Areas describes a worksheet source; when Areas is null, a
		/// cache-level Alias is written instead, and when both are null nothing is written.
		/// </summary>
		private void WriteWorksheetSource(XmlTextWriter writer)
		{
			if (cache.Areas != null)
			{
				ReferenceToken2 source = cache.Areas[0];
				writer.WriteStartElement(RecordTableEnumerator.b("横檶檼橅橄橛橘橎檂檾檰橃橅橂橑橄橊橑橍橝檲檾檹檸橚橐橄橛橍", 1));
				if (source.Area != null)
				{
					if (source.Area.Name() != null && source.Area.Name().Length > 0)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("橜檝檟橓檅橜橋橈橖橘檝橞橮橍橜檟橛檝橞橮橍歟橏橓橑橔機橘檝橞橮橍橜檟橛檝橞橮橍", 1), source.Area.Name());
					}
					else
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("橜檝檟橓檅橜橋橈橖橘檝橞橮橍橜檟橛檝橞橮橍歟橏橓橑橔機橘檝橞橮橍橜檟橛檝橞橮橍", 1), source.Area.Reference);
					}
				}
				else if (source.SecondArea != null)
				{
					if (source.SecondArea.Name() != null && source.SecondArea.Name().Length > 0)
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("檕檳檺橏檰檲檼檵檎橆檴檸檱檽檱檳檵檸檵檵", 1), source.SecondArea.Name());
					}
				}
				// The sheet name is left out when the source is marked as quoted.
				if (source.Name != null && !source.IsQuoted)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("檇檹檅橏檼橃橑橞檾檲檹檸", 1), source.Name.SheetName());
				}
				if (source.Alias != null)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("橉檿檶檯檽檾檹檸檀檽檶橇檼檰檳檹檾檰檲檼檵檎橆檴檸檱檽纊", 1), source.Alias);
				}
				writer.WriteEndElement();
			}
			else if (cache.Alias != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("橜檝檟橓檅橜橋橈橖橘檝橞橮橍橜檟橛檝橞橮橍歟橏橓橑橔機橘檝橞橮橍橜檟橛檝橞橮橍", 1));
				writer.WriteAttributeString(RecordTableEnumerator.b("橜檝檟橓檅橜橋橈橖橘檝橞橮橍橜檟橛檝橞橮橍歟橏橓橑橔機橘檝橞橮橍橜檟橛檝橞橮橍", 1), cache.Alias);
				writer.WriteEndElement();
			}
		}
	}
