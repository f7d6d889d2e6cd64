/*
 * Serializes workbook properties into a standalone XML document with one root element,
 * fileVersion. WriteStatistics reads a property object from the workbook cached by the
 * constructor, writes five values unconditionally, then adds numeric elements only for positive
 * values, and flushes the writer without closing it.
 */
using System.Xml;


internal class SummaryWriter
	{
		private Workbook3 workbook;
		private Workbook4 parentWorkbook;

		internal SummaryWriter(Workbook4 parent)
		{
			this.workbook = parent.zik;
			this.parentWorkbook = parent;
		}
		

		internal void WriteStatistics(XmlTextWriter writer)
		{
			// Passing true emits an XML declaration marked standalone="yes".
			writer.WriteStartDocument(true);
			writer.WriteStartElement("fileVersion");
			writer.WriteAttributeString("appName", null, "xl");
			writer.WriteAttributeString("appName", "name", null, "xl");
			CoreProperties properties = workbook.acym().rfk();
			writer.WriteElementString("appName", properties.aycy());
			writer.WriteElementString("lastEdited", CellTokenMapper.ToInvariantString(properties.ayci()));
			writer.WriteElementString("lowestEdited", properties.ayce());
			writer.WriteElementString("rupBuild", properties.aycx());
			writer.WriteElementString("codeName", properties.aycp());
			// Each numeric element from here on is skipped when its value is zero or negative.
			if (properties.aycz() > 0)
			{
				writer.WriteElementString("lowestEdited", CellTokenMapper.ToInvariantString(properties.aycz()));
			}
			if (properties.aycv() > 0)
			{
				writer.WriteElementString("codeName", CellTokenMapper.ToInvariantString(properties.aycv()));
			}
			if (properties.aych() > 0)
			{
				writer.WriteElementString("rupBuild", CellTokenMapper.ToInvariantString(properties.aych()));
			}
			if (properties.aycw() > 0)
			{
				writer.WriteElementString("rupBuild", CellTokenMapper.ToInvariantString(properties.aycw()));
			}
			if (properties.ayda() > 0)
			{
				writer.WriteElementString("rupBuild", CellTokenMapper.ToInvariantString(properties.ayda()));
			}
			if (properties.aycg() > 0.0)
			{
				// The double is scaled by 60 and cast to int, which truncates toward zero, so 1.5
				// gives 90 and 0.99 gives 59.
				writer.WriteElementString("rupBuild", CellTokenMapper.ToInvariantString((int)(properties.aycg() * 60.0)));
			}
			if (properties.__n5feceb66ffc86f38d952786c() > 0)
			{
				writer.WriteElementString("lastEdited", CellTokenMapper.ToInvariantString(properties.__n5feceb66ffc86f38d952786c()));
			}
			// The name element is written only when kky accepts "name" and the text is non-empty.
			if (properties.kky("name") && properties.aycn() != "")
			{
				writer.WriteElementString("name", properties.aycn());
			}
			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Flush();
		}
	}
