/*
 * Models a text paragraph as optional paragraph properties, an ordered list of runs and optional
 * end-of-paragraph run properties, and converts it to and from XML and a tagged binary form.
 * LoadFromXml clears Runs and hands the node to ReadChildren. ReadChildren recurses into the
 * chosen branch of an AlternateContent block, so that branch's runs join the same list. ReadBinary
 * rebuilds each run from its kind byte and wraps the inner run object in a RunElement.
 */
using System;
using System.Collections.Generic;

internal class Paragraph2 : ElementBase
{
	internal override string ToXmlString(string tagName)
	{
		this.stringBuilder_0.Append("<").Append(tagName).Append(">");
		this.vmethod_39(this.Properties, "a:pPr");
		foreach (RunElement run in this.Runs)
		{
			this.vmethod_39(run, "a:r");
		}
		this.vmethod_39(this.EndProperties, "a:endParaRPr");
		this.stringBuilder_0.Append("</").Append(tagName).Append(">");
		return this.stringBuilder_0.ToString();
	}

	/// <summary>
	/// clear is true only for the top-level call. The recursive calls from AlternateContent pass
	/// false so that runs from the chosen branch are added after those already read.
	/// </summary>
	private void ReadChildren(System.Xml.XmlNode node, bool clear)
	{
		if (clear)
		{
			this.Runs.Clear();
		}
		foreach (object obj in node.ChildNodes)
		{
			System.Xml.XmlNode xmlNode = (System.Xml.XmlNode)obj;
			string localName = xmlNode.LocalName;
			switch (localName)
			{
			case "AlternateContent":
			{
				System.Xml.XmlNode choiceNode = null;
				System.Xml.XmlNode fallbackNode = null;
				// If several Choice or Fallback children exist, the last of each is kept. Without
				// a Choice the whole block is skipped, even when a Fallback is present.
				foreach (object obj2 in xmlNode.ChildNodes)
				{
					System.Xml.XmlNode childNode = (System.Xml.XmlNode)obj2;
					string childName = childNode.LocalName;
					if (!(childName == "Choice"))
					{
						if (childName == "Fallback")
						{
							fallbackNode = childNode;
						}
					}
					else
					{
						choiceNode = childNode;
					}
				}
				if (choiceNode == null)
				{
					break;
				}
				foreach (object obj3 in choiceNode.Attributes)
				{
					System.Xml.XmlAttribute xmlAttribute = (System.Xml.XmlAttribute)obj3;
					// Only a Requires attribute leads to a decision. The Choice branch is read
					// when the Choice element's own prefix contains a14, otherwise the Fallback is
					// read if one exists. Each read is followed by a break, so at most one branch
					// is read, and a Choice without Requires adds nothing.
					if (xmlAttribute.LocalName == "Requires")
					{
						if (choiceNode.Prefix.IndexOf("a14") != -1)
						{
							this.ReadChildren(choiceNode, false);
							break;
						}
						if (fallbackNode != null)
						{
							this.ReadChildren(fallbackNode, false);
							break;
						}
					}
				}
				break;
			}
			case "endParaRPr":
				this.EndProperties = new RunProperties();
				this.EndProperties.ReadXml(xmlNode);
				break;
			case "pPr":
				this.Properties = new ParagraphProperties();
				this.Properties.vmethod_7(xmlNode);
				break;
			// All four run kinds become a RunElement, and RunElement.Load receives the node as it
			// is.
			case "br":
			case "fld":
			case "r":
			case "m":
			{
				RunElement run = new RunElement();
				run.Load(xmlNode);
				this.Runs.Add(run);
				break;
			}
			}
		}
	}

	internal override void LoadFromXml(System.Xml.XmlNode node)
	{
		base.LoadFromXml(node);
		this.ReadChildren(node, true);
	}

	internal override byte[] ToBytes()
	{
		this.method_10(0, this.Properties);
		this.method_10(1, this.EndProperties);
		// The binary order is properties, then end properties, then the runs under tag 2; in XML
		// the end properties come last instead.
		this.method_9<RunElement>(2, 0, this.Runs);
		return this.class121_0.method_121();
	}

	internal override void ReadBinary(BinaryStream stream)
	{
		long end = stream.method_116() + (long)stream.method_99() + 4L;
		while (stream.method_116() < end)
		{
			byte b = stream.method_93();
			switch (b)
			{
			case 0:
				this.Properties = new ParagraphProperties();
				this.Properties.vmethod_10(stream);
				break;
			case 1:
				this.EndProperties = new RunProperties();
				this.EndProperties.method_3("a:endParaRPr");
				this.EndProperties.ReadBinary(stream);
				break;
			case 2:
			{
				// The run list skips four bytes and reads the count with method_98. For each item
				// it skips five bytes before the kind byte: 1 is text, 2 field, 3 break, and 4 and
				// 5 are both rebuilt as MathRun. Items are appended to Runs.
				stream.method_92(4L);
				long count = (long)stream.method_98();
				for (long i = 0L; i < count; i += 1L)
				{
					stream.method_92(5L);
					byte kind = stream.method_93();
					switch (kind)
					{
					case 1:
					{
						// A text run has its own end offset and one skipped byte. Then comes an
						// attribute section closed by ElementEndMarker, where tag 0 carries the
						// text, and after that child tag 0 carries the run properties.
						long textEnd = stream.method_116() + (long)stream.method_99() + 4L;
						stream.method_92(1L);
						TextRun textRun = new TextRun();
						for (;;)
						{
							byte attributeTag = stream.method_93();
							if (attributeTag == UnitConverter.ElementEndMarker)
							{
								break;
							}
							if (attributeTag == 0)
							{
								textRun.SetText(stream.method_108());
							}
						}
						while (stream.method_116() < textEnd)
						{
							byte childTag = stream.method_93();
							if (childTag == 0)
							{
								textRun.runProperties = new RunProperties();
								textRun.runProperties.method_3("");
								textRun.runProperties.ReadBinary(stream);
							}
							else
							{
								stream.method_115();
							}
						}
						RunElement textElement = new RunElement();
						textElement.SetInnerElement(textRun);
						this.Runs.Add(textElement);
						stream.method_90(textEnd);
						break;
					}
					case 2:
					{
						// Field attributes are tag 0 for fieldId, 1 for fieldType and 2 for the
						// text. Its children are tag 0 for run properties and tag 1 for paragraph
						// properties.
						long fieldEnd = stream.method_116() + (long)stream.method_99() + 4L;
						stream.method_92(1L);
						FieldRun fieldRun = new FieldRun();
						for (;;)
						{
							byte attributeTag = stream.method_93();
							if (attributeTag == UnitConverter.ElementEndMarker)
							{
								break;
							}
							if (attributeTag == 0)
							{
								fieldRun.fieldId = stream.method_108();
							}
							else if (attributeTag == 1)
							{
								fieldRun.fieldType = stream.method_108();
							}
							else if (attributeTag == 2)
							{
								fieldRun.SetText(stream.method_108());
							}
						}
						while (stream.method_116() < fieldEnd)
						{
							byte childTag = stream.method_93();
							if (childTag == 0)
							{
								fieldRun.runProperties = new RunProperties();
								fieldRun.runProperties.method_3("");
								fieldRun.runProperties.ReadBinary(stream);
							}
							else if (childTag == 1)
							{
								fieldRun.paragraphProperties = new ParagraphProperties();
								fieldRun.paragraphProperties.method_3("");
								fieldRun.paragraphProperties.vmethod_10(stream);
							}
							else
							{
								stream.method_115();
							}
						}
						RunElement fieldElement = new RunElement();
						fieldElement.SetInnerElement(fieldRun);
						this.Runs.Add(fieldElement);
						stream.method_90(fieldEnd);
						break;
					}
					case 3:
					{
						// A break run has no attribute section, so no byte is skipped and only
						// child tags are read up to breakEnd.
						long breakEnd = stream.method_116() + (long)stream.method_99() + 4L;
						BreakRun breakRun = new BreakRun();
						while (stream.method_116() < breakEnd)
						{
							byte childTag = stream.method_93();
							if (childTag == 0)
							{
								breakRun.runProperties = new RunProperties();
								breakRun.runProperties.method_3("");
								breakRun.runProperties.ReadBinary(stream);
							}
							else
							{
								stream.method_115();
							}
						}
						RunElement breakElement = new RunElement();
						breakElement.SetInnerElement(breakRun);
						this.Runs.Add(breakElement);
						stream.method_90(breakEnd);
						break;
					}
					case 4:
					{
						// No end offset is computed here; the whole item is left to
						// MathRun.vmethod_10.
						MathRun mathRun = new MathRun();
						mathRun.vmethod_10(stream);
						RunElement mathElement = new RunElement();
						mathElement.SetInnerElement(mathRun);
						this.Runs.Add(mathElement);
						break;
					}
					case 5:
					{
						MathRun otherRun = new MathRun();
						otherRun.vmethod_10(stream);
						RunElement otherElement = new RunElement();
						otherElement.SetInnerElement(otherRun);
						this.Runs.Add(otherElement);
						break;
					}
					}
				}
				break;
			}
			}
		}
		stream.method_90(end);
	}

	internal ParagraphProperties Properties;

	internal List<RunElement> Runs = new List<RunElement>();

	internal RunProperties EndProperties;
}
