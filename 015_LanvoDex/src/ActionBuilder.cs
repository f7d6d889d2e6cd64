/// <summary>
/// Builds a scalable or a plain shape element from the element the reader is on, or returns null
/// when its local name does not match the expected name. Each Build method stores the reader in the
/// inherited nkj field before reading, because every private reader works only through nkj.
/// ReadCommon reads the attributes both kinds share, then child elements go to the size and
/// position readers, and unnamed or unrecognised children go to nkn.
/// </summary>
class ActionBuilder : ActionBase, FormatterAction
{
	public ActionBuilder(ActionContext context) : base(context)
	{
	}

	public ScalableElement BuildScalable(XmlContentReader reader)
	{
		int key = 0;
		if (reader.LocalName() != LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			// A null result means nothing was read and nkj was not reassigned.
			return null;
		}

		base.nkj = reader;
		ScalableElement element = new ScalableElement();
		ReadScalable(element);
		return element;
	}

	public Element2 BuildShape(XmlContentReader reader)
	{
		int key = 10;
		if (reader.LocalName() != LanvoDex.Actions.PdfNamedAction.b("", key))
		{
			return null;
		}
		base.nkj = reader;
		Element2 element = new Element2();
		ReadElement(element);
		return element;
	}

	private void ReadScalable(ScalableElement element)
	{
		int key = 19;
		// ScalableElement is passed where Element2 is expected, so the shared readers fill its
		// common part, and only base size and offsets are read here. Unlike ReadElement, this loop
		// tests a name from PdfNamedAction.b rather than one captured at entry.
		ReadCommon(element);
		while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", key)))
		{
			string text = nkj.LocalName();
			if (text == null)
			{
				nkn();
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				ReadSize(element);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				ReadPosition(element);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				element.BaseWidth(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", key), 0.0));
				element.BaseHeight(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", key), 0.0));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				element.OffsetX(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", key), 0.0));
				element.OffsetY(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", key), 0.0));
			}
			else
			{
				nkn();
			}
		}
	}

	private void ReadElement(Element2 element)
	{
		int key = 2;
		// The name is captured before ReadCommon, so the loop keeps going while the reader is on
		// start elements named like this element itself.
		string name = nkj.LocalName();
		ReadCommon(element);
		while (nkj.IsStartElement(name))
		{
			string text = nkj.LocalName();
			if (text == null)
			{
				nkn();
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				ReadSize(element);
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", key))
			{
				ReadPosition(element);
			}
			else
			{
				nkn();
			}
		}
	}

	private void ReadCommon(Element2 element)
	{
		int key = 8;
		element.Visible(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", key), false));
		element.Enabled(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", key), false));
		element.Fill(Angle.FromDegrees(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", key), 0.0)));
	}

	private void ReadPosition(Element2 element)
	{
		int key = 14;
		element.X(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", key), 0.0));
		element.Y(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", key), 0.0));
	}

	private void ReadSize(Element2 element)
	{
		int key = 9;
		element.Width(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", key), 0.0));
		element.Height(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", key), 0.0));
	}
}
