internal partial class WorksheetXmlWriter5
{
	/// <summary>
	/// Writes a worksheet's OLE objects as one wrapper element around a list of per-object
	/// elements. Nothing is written when the worksheet's flag says it has no OLE objects or when
	/// its collection is empty. A null writer or worksheet throws before any output is produced.
	/// </summary>
	private void WriteOleObjectsElement(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0000\u0010ࠄ\u001fఈ7ࢊ࣌ेࡎ\u0011ந∲ꉴPᅶᙸɺ\ue21c呾뉀늂᡺㽆\u0003案棊᩼텎蹐㽒岄沖꥘ꭚᡜꙞ궠ᝢ읤䁦䕨1ࠬ&౮9\u0fb0࢒्ࡔ\u0015", 18));
		}
		if (worksheet != null)
		{
			// The flag is checked first, so when it is false the OleObjects collection is never
			// read.
			if (!worksheet.HasOleObjects)
			{
				return;
			}
			// If the flag is set but the collection is empty, nothing is written, so no empty
			// wrapper element appears.
			if (worksheet.OleObjects.Count != 0)
			{
				// The start here and the end two lines down must stay paired. If
				// WriteOleObjectList throws, the wrapper element is left open on the writer.
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0000\u0010ࠄ\u001fఈ7ࢊ࣌ेࡎ\u0011ந∲\ua9b6Ꚙ⑜՞선檢⹤ᜦ␨㍪Đ䝬䱮❰䡲閴bޚⱜīᆞྠ徢ᝤ虦ꥨ᫪Ƭキꍮɰǲ゠啴慶㝸⩺4摼㥾憀⥂Ᾰ㹲脴冶⭸昺缼", 18));
				this.WriteOleObjectList(writer, worksheet);
				writer.WriteEndElement();
			}
		}
		else
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0000\u0010ࠄ\u001fఈ7ࢊ࣌ेࡎ\u0011ந∲ꉴPᅶᙸɺ\ue21c呾뉀늂᡺㽆\u0003案棊᩼텎蹐㽒岄沖ꕘS틚ݜ㕞ᱠ畢晤ᥦ鹨㩪\u001dަ᭰ᎢִЮⱸloₔ摖默톚高湜潞ᖠു袢⩤⥦ନ遪本ථ൰徲睴父੸柺發ཾ᥀", 18));
		}
	}

	/// <summary>
	/// Walks the worksheet's OLE objects in enumeration order and writes one element per object.
	/// Each element holds that object's properties block followed by its picture block. A null
	/// writer or worksheet throws before the loop starts.
	/// </summary>
	public void WriteOleObjectList(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
	{
		if (writer != null)
		{
			if (worksheet != null)
			{
				// The collection is cast to OleObjectCollection, so any other concrete type throws
				// InvalidCastException. The using block disposes the enumerator even if a write
				// throws partway through.
				using (var enumerator = ((OleObjectCollection)worksheet.OleObjects).GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						var oleObject = (OleObject)enumerator.Current;
						// This is the two-argument overload, so the same string is passed as both
						// the local name and the namespace URI.
						writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0000\u000e\u0ff0", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0000\u000e\u0ff0", 14));
						// Properties must come before the picture. For an embedded object, the
						// properties pass creates and stores the relation id, and the picture pass
						// then reads that same stored id.
						this.WriteOleObjectProperties(writer, worksheet, oleObject);
						this.WriteOleObjectPicture(writer, worksheet, oleObject);
						writer.WriteEndElement();
					}
				}
			}
			else
			{
				throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0000\u000e\u0ff0\u0fea\u1ce8\u186a\u2b6c\u38ee\u30f0᜞ᢠDŢ㸤剦", 14));
			}
		}
		else
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0000\u000e\u0ff0\u0fea\u1ce8\u186a\u2b6c\u38ee\u30f0᜞ᢠDŢ㸤剦", 14));
		}
	}

	/// <summary>
	/// Writes a wrapper element carrying one fixed attribute, then delegates the object's contents
	/// to WriteOleObjectDetails. A null oleObject raises a plain Exception rather than
	/// ArgumentNullException.
	/// </summary>
	public void WriteOleObjectProperties(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet, OleObject oleObject)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0000\u0010\u0ff8", 17));
		}
		if (worksheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0000\u0010\u0ff8", 17));
		}
		{
			if (oleObject == null)
			{
				throw new System.Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0000\u0010\u0ff8ခ႒FꦶУт᳄Թvѕ킐㽒搔⅖噘㭚ޜߞ\u1580ⱸ⥢唤㍦࡯⡪搬녮㱰閲၄ﹶ哸跺᭼᝾᱀㑂⵴晆᥈聊謌㵎礐疒糔禖Ⅷǚ㸜柞杠ⵢ摤㩦ङà鉪㍬耮ګト乀䍂䬄⥆⩸影㱊ᩌ淎綐ࡲ摔ᙖ㵘ﵚ溜㱞素ᩢྤ敦䑨䱪ề得≤硶漸䥺ြ軾縀干で、稂碾컆㵈Ꝋ玌ೲ暎湐崒䞔❖रܘߚ代֜ኞ嵠ᙢ।ؖঘय़ΠДҦΨ㕲漴送豶稸", 17));
			}
		}
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0fe0ᠲ⑄⹦ᑨ㕪⩬呮㡰摲⥴", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0fe0ᠲ⑄⹦ᑨ㕪⩬呮㡰摲⥴", 17));
		// In the two-argument WriteAttributeString, the first string is the attribute name and the
		// second is its value; here both are the same constant.
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᜀ᠂ⱄ♦㥨牪汬㝮⡰慲\ue734孶⩸㍺崼\ue760㉂㜄敆㡈㡊㉌潎㔰摒㥔湖ᵘ浚攜底ᑞᵠ呢塤潦䝨㽪Ṭ瑮ᥰ稲挴încጶⅸ灺牼挾领⁄š⅄㑆㙈瑊ࡌ⡎䥐硒㡔㉖႘昚絜䪞匠䮢ᆤ", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᜀ᠂ⱄ♦㥨牪汬㝮⡰慲\ue734孶⩸㍺崼\ue760㉂㜄敆㡈㡊㉌潎㔰摒㥔湖ᵘ浚攜底ᑞᵠ呢塤潦䝨㽪Ṭ瑮ᥰ稲挴încጶⅸ灺牼挾领⁄š⅄㑆㙈瑊ࡌ⡎䥐硒㡔㉖႘昚絜䪞匠䮢ᆤ", 17));
		this.WriteOleObjectDetails(writer, worksheet, oleObject);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the detail element for one object: its program id, an optional display-aspect
	/// attribute, the shape id, and, for embedded objects, the relation id. When the object has
	/// properties, it also writes a nested properties element that can carry the owner's row,
	/// column and two rectangles.
	/// </summary>
	public void WriteOleObjectDetails(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet, OleObject oleObject)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		if (worksheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		if (oleObject == null)
		{
			throw new System.Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		// For linked objects (link type not 0) this stays null, and the relation attribute below
		// is skipped.
		string relationId = null;
		WorksheetPartWriter partWriter = worksheet.DataHolder;
		// Link type 0 needs a relation id. The id is generated once from the part writer's
		// relations and cached on the object, so repeated writes of the same object reuse one id
		// instead of minting a new one each time.
		if (oleObject.GetOleLinkType() == 0)
		{
			relationId = oleObject.GetRelationId();
			if (relationId == null)
			{
				relationId = partWriter.GetRelations().GenerateRelationId();
				oleObject.SetRelationId(relationId);
			}
		}
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		// The attribute value is the program id that OleObjectTypeMapper gives for the object's
		// type.
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), OleObjectTypeMapper.GetProgId(oleObject.GetObjectType()));
		// The aspect attribute is written only for icon display and is omitted for every other
		// aspect. Calling ToString on the enum writes the member name, DVASPECT_ICON.
		if (oleObject.GetDisplayAspect() == MellaRio.DVAspect.DVASPECT_ICON)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), oleObject.GetDisplayAspect().ToString());
		}
		oleObject.GetShape();
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), oleObject.GetShape().ShapeId.ToString());
		// This uses the same link-type test as the id lookup above, so relationId is non-null
		// whenever this attribute is written.
		if (oleObject.GetOleLinkType() == 0)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), relationId);
		}
		// The properties element is written only when the object has properties. Inside it, the
		// owner element is written only when Owner is not null.
		if (oleObject.GetObjectProperties() != null)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), oleObject.GetObjectProperties().Index.ToString());
			if (oleObject.GetObjectProperties().Label != null)
			{
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), oleObject.GetObjectProperties().Label);
			}
			if (oleObject.GetObjectProperties().Owner != null)
			{
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				// The row index is written before the column index.
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), oleObject.GetObjectProperties().Owner.RowIndex().ToString());
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), oleObject.GetObjectProperties().Owner.ColumnIndex().ToString());

				// The rectangle is written as X, Width, Y, Height, not X, Y, Width, Height. For
				// example, a rectangle at (10, 20) sized 100 by 50 produces 10, 100, 20, 50.
				System.Drawing.Rectangle fromRect = oleObject.GetObjectProperties().Owner.OuterBounds();
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), fromRect.X.ToString());
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), fromRect.Width.ToString());
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), fromRect.Y.ToString());
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), fromRect.Height.ToString());
				writer.WriteEndElement();

				// The inner bounds go into a second sibling element, using the same X, Width, Y,
				// Height order.
				System.Drawing.Rectangle toRect = oleObject.GetObjectProperties().Owner.InnerBounds();
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), toRect.X.ToString());
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), toRect.Width.ToString());
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), toRect.Y.ToString());
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), toRect.Height.ToString());
				writer.WriteEndElement();

				// The end calls here and on the next two statements close the owner, properties
				// and detail elements, in that order.
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the picture block for one object as an outer element wrapping an inner element. The
	/// inner element repeats the detail element's attributes: program id, the aspect attribute
	/// (icon display only), shape id, and the relation id for embedded objects.
	/// </summary>
	public void WriteOleObjectPicture(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet, OleObject oleObject)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᜀ਀҂Ԅ߆ଈ乊㹌慎ㅐ㉒㵔㵖慘㕚⑜㥞", 2));
		}
		if (worksheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᜀ਀҂Ԅ߆ଈ乊㹌慎ㅐ㉒㵔㵖慘㕚⑜㥞", 2));
		}
		if (oleObject == null)
		{
			throw new System.Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᜀ਀҂Ԅ߆ଈ乊㹌慎ㅐ㉒㵔㵖慘㕚⑜㥞", 2));
		}
		string relationId = null;
		WorksheetPartWriter partWriter = worksheet.DataHolder;
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᜀ਀҂Ԅ߆ଈ乊㹌慎ㅐ㉒㵔㵖慘㕚⑜㥞", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᜀ਀҂Ԅ߆ଈ乊㹌慎ㅐ㉒㵔㵖慘㕚⑜㥞", 2));
		// This resolves the relation id the same way as WriteOleObjectDetails. When the properties
		// pass has already run, the cached id is found and nothing new is generated.
		if (oleObject.GetOleLinkType() == 0)
		{
			relationId = oleObject.GetRelationId();
			if (relationId == null)
			{
				relationId = partWriter.GetRelations().GenerateRelationId();
				oleObject.SetRelationId(relationId);
			}
			partWriter.GetRelations()[relationId] = null;
		}
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᜀ਀Ӏᔂᘄᜆᄈ㉊㩌彎慐搒摔摖瀘晚噜㍞㱠形ᩤ", 2));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᜀ਀Ӏᔂᘄᜆᄈ㉊㩌彎慐搒摔摖瀘晚噜㍞㱠形ᩤ", 2), OleObjectTypeMapper.GetProgId(oleObject.GetObjectType()));
		if (oleObject.GetDisplayAspect() == MellaRio.DVAspect.DVASPECT_ICON)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᜀ਀҂Ԅ߆ଈ乊㹌慎ㅐ㉒㵔㵖慘㕚", 2), oleObject.GetDisplayAspect().ToString());
		}
		oleObject.GetShape();
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᜀ਀҂Ԅ߆ଈ乊㹌慎", 2), oleObject.GetShape().ShapeId.ToString());
		if (oleObject.GetOleLinkType() == 0)
		{
			// This is the three-argument overload, taking a local name, a namespace URI and a
			// value; here the first two are the same constant.
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᜀ਀Ӏ\u0800ࠂ\u0800୆⥈⵪㍬\u33ee漰氲", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᜀ਀Ӏ\u0800ࠂ\u0800୆⥈⵪㍬\u33ee漰氲", 2), relationId);
		}
		// The first call closes the inner element and the second closes the outer element opened
		// earlier in this method.
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
}
