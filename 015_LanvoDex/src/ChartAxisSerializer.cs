/// <summary>
/// Reads one chart axis element into an Axis. WriteAxis passes the reader to ikp, turns the
/// element's local name into an axis type, then loops while ikn.TryMoveToAttribute accepts that
/// name. Each child name is looked up in a static table that is built on first use. The matching
/// index picks one attribute read and axis setter, or a nested read handed to the lazily created
/// AxisModel. ReadAction runs the same loop for a nested element.
/// </summary>
internal class ChartAxisSerializer : ChartElementReaderBase {
	/// <summary>
	/// Created only by GetAxisModel, then reused for every nested read made by this serializer
	/// instance.
	/// </summary>
	private AxisModel axisModel;

	public ChartAxisSerializer(ReaderContext context)
		: base(context)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	private AxisModel GetAxisModel()
	{
		// Built from iko() on first need, so an axis with no nested content never creates a model.
		if (axisModel == null)
		{
			axisModel = new AxisModel(iko());
		}
		return axisModel;
	}

	public Axis WriteAxis(XmlElementReader reader)
	{
		ikp(reader);
		string localName = reader.LocalName();
		// ParseAxisType throws ArgumentException for any name outside its four cases, so an
		// unexpected element ends the whole axis read before the loop starts.
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType axisType = ParseAxisType(localName);
		Axis axis = new Axis(axisType);
		while (ikn.TryMoveToAttribute(localName))
		{
			string name = ikn.LocalName();
			// A null name is skipped with ikr before the lookup, because Dictionary.TryGetValue
			// throws on a null key.
			if (name == null)
			{
				ikr();
				continue;
			}
			// The table is static, so it is filled once and then shared by every serializer
			// instance.
			if (GlyphNameMaps.aent == null)
			{
				// The capacity of 30 matches the thirty keys added below, indices 0 to 29, so the
				// table never grows.
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(30);
				dictionary.Add("c:and", 0);
				dictionary.Add("c:err", 1);
				dictionary.Add("c:firstPt", 2);
				dictionary.Add("c:gapDepth", 3);
				dictionary.Add("c:gapWidth", 4);
				dictionary.Add("c:idx", 5);
				dictionary.Add("c:invertIfNegative", 6);
				dictionary.Add("c:lblOffset", 7);
				dictionary.Add("c:majorUnit", 8);
				dictionary.Add("c:marker", 9);
				dictionary.Add("c:noMultiLvlLbl", 10);
				dictionary.Add("c:order", 11);
				dictionary.Add("c:overlap", 12);
				dictionary.Add("c:overlapBetween", 13);
				dictionary.Add("c:plus", 14);
				dictionary.Add("c:prstDash", 15);
				dictionary.Add("c:pt", 16);
				dictionary.Add("a:ahLst", 17);
				dictionary.Add("a:alpha", 18);
				dictionary.Add("a:alphaMode", 19);
				dictionary.Add("a:angleRange", 20);
				dictionary.Add("c:varyColors", 21);
				dictionary.Add("a:bevel", 22);
				dictionary.Add("a:bezTo", 23);
				dictionary.Add("a:blackTo", 24);
				dictionary.Add("a:blueTo", 25);
				dictionary.Add("a:bodyPr", 26);
				dictionary.Add("a:close", 27);
				dictionary.Add("a:col", 28);
				dictionary.Add("a:colOff", 29);
				GlyphNameMaps.aent = dictionary;
			}
			// Keys include their prefix. For example, "c:idx" gives 5, and case 5 stores the
			// result of ReadAction("x") through lvh. A bare "idx" finds nothing and is skipped.
			if (GlyphNameMaps.aent.TryGetValue(name, out int value))
			{
				// Most cases read one attribute with a stated default. For example, case 22 yields
				// 100 when "val" is absent, and the boolean cases default to true.
				switch (value)
				{
				case 0:
					axis.lvf(ikn.GetAttributeInt("tickLblSkip", 0));
					break;
				case 1:
					// Cases 1, 11 and 12 give ikn and an existing object from the axis (lwd, lwe
					// or lwi) to AxisModel, rather than calling a setter with a new value.
					GetAxisModel().oqy(ikn, axis.lwd());
					break;
				case 2:
					axis.lvp(ikn.GetAttributeBool("majorGridlines", defaultValue: true));
					break;
				case 3:
					axis.lvh(ChartEnumParser.ziw(ikn.GetAttribute("axId", "")));
					break;
				case 4:
					// Case 4 gets its element name from PdfNamedAction.b, while case 5 passes a
					// literal.
					axis.lvp(ReadAction(LanvoDex.Actions.PdfNamedAction.b("5e-9;5_i", 19)));
					break;
				case 5:
					axis.lvh(ReadAction("x"));
					break;
				case 6:
					axis.__n4b227777d4dd1fc61c6f884f(GetAxisModel().orj(ikn));
					break;
				case 7:
					axis.lvh(GetAxisModel().ork(ikn));
					break;
				case 8:
					axis.lvh(ChartEnumParser.zjw(ikn.GetAttribute("crossAx", "")));
					break;
				case 9:
					axis.lvp(ChartEnumParser.zjw(ikn.GetAttribute("axId", "")));
					break;
				case 10:
					axis.lvh(ChartEnumParser.zjv(ikn.GetAttribute("crosses", "")));
					break;
				case 11:
					GetAxisModel().oqz(ikn, axis.lwe());
					break;
				case 12:
					GetAxisModel().oqy(ikn, axis.lwi());
					break;
				case 13:
					axis.lvk(ikn.GetAttributeInt("lblOffset", 0));
					break;
				case 14:
					axis.lvh(ChartEnumParser.zjb(ikn.GetAttribute("axId", "")));
					break;
				case 15:
					axis.lvk(ikn.GetAttributeDouble("crossBetween", 0.0));
					break;
				case 16:
					axis.lvh(ChartEnumParser.zja(ikn.GetAttribute("crossBetween", "")));
					break;
				case 17:
					axis.lvd(ikn.GetAttributeDouble("sz", 0.0));
					break;
				case 18:
					axis.lvp(ikn.GetAttributeDouble("vertOverlap", 0.0));
					break;
				case 19:
					axis.lvh(GetAxisModel().orl(ikn));
					break;
				case 20:
					axis.lvd(ikn.GetAttributeBool("title:delete", defaultValue: true));
					break;
				case 21:
					axis.lvh(ChartEnumParser.zjh(ikn.GetAttribute("axId", "")));
					break;
				case 22:
					axis.lvh(ikn.GetAttributeInt("val", 100));
					break;
				case 23:
					axis.lvd(ikn.GetAttributeInt("invertIfNegative", 0));
					break;
				case 24:
					axis.lvp(ikn.GetAttributeInt("gapDepth", 0));
					break;
				case 25:
					axis.lvd(ikn.GetAttributeBool("title:delete", defaultValue: true));
					break;
				case 26:
					axis.lvd(ChartEnumParser.zjx(ikn.GetAttribute("axId", "")));
					break;
				case 27:
					axis.lvp(ChartEnumParser.zjx(ikn.GetAttribute("axId", "")));
					break;
				case 28:
					axis.lvh(ChartEnumParser.zjx(ikn.GetAttribute("axId", "")));
					break;
				case 29:
					// Case 29 calls ikq where other unhandled names call ikr. The default branch
					// is never reached with this table, because every index from 0 to 29 has its
					// own case.
					ikq();
					break;
				default:
					ikr();
					break;
				}
			}
			else
			{
				// Names missing from the table are skipped, so unknown children do not stop the
				// loop.
				ikr();
			}
		}
		// Properties whose child elements were absent keep whatever the Axis constructor set.
		return axis;
	}

	/// <summary>
	/// Builds an ActionElement from the children of the named element. Only a child whose name
	/// equals the value from PdfNamedAction.b is handed to AxisModel.oqz, and every other child
	/// goes to ikr.
	/// </summary>
	private ActionElement ReadAction(string elementName)
	{
		ActionElement action = new ActionElement();
		while (ikn.TryMoveToAttribute(elementName))
		{
			string text = ikn.LocalName();
			if (text != null && text == LanvoDex.Actions.PdfNamedAction.b("I@9-", 3))
			{
				GetAxisModel().oqz(ikn, action);
			}
			else
			{
				ikr();
			}
		}
		return action;
	}

	/// <summary>
	/// Compares exactly and case-sensitively against four strings from PdfNamedAction.b, returning
	/// the first match. A name that matches none of them throws.
	/// </summary>
	private static LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType ParseAxisType(string name)
	{
		if (name == LanvoDex.Actions.PdfNamedAction.b("e^k8cu`L_t", 13))
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType.Category;
		}
		if (name == LanvoDex.Actions.PdfNamedAction.b("d_k0`e}[u", 13))
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType.Date;
		}
		if (name == LanvoDex.Actions.PdfNamedAction.b("ZUk0`Cw|Kb|i", 13))
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType.Series;
		}
		if (name == LanvoDex.Actions.PdfNamedAction.b("`dlKIIl", 13))
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAxisType.Value;
		}
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("e^k8cu`L>:cdt8s^Oc_8+", 13));
	}
}
