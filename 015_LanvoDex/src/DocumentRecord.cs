/*
 * Reads and writes a record as a header followed by a body, and searches the body's root group for
 * an entry by id. Serialize and Deserialize must keep the same header-then-body order, or a
 * written record will not read back.
 */
using System.IO;

internal class DocumentRecord : BinaryRecord
{
	private RecordHeader header = new RecordHeader();

	private RecordBody body = new RecordBody();

	internal RecordHeader Header()
	{
		return header;
	}

	internal RecordBody Body()
	{
		return body;
	}

	protected override void Deserialize(BinaryReader reader)
	{
		header.Deserialize(reader);
		body.Deserialize(reader);
	}

	protected override void Serialize(BinaryWriter writer)
	{
		header.Serialize(writer);
		body.Serialize(writer);
	}

	/// <summary>
	/// Returns a matching element directly, or a group when its first child element has the id, and
	/// returns null when nothing matches.
	/// </summary>
	public object FindById(int id)
	{
		int index = 0;
		RecordItem item = null;
		RecordElement element = null;
		RecordGroup group = null;
		RecordGroup root = body.Root().Items;
		if (root != null)
		{
			for (index = 1; index < root.Children().Count; index++)
			{
				item = root.Children()[index] as RecordItem;
				if (item == null || item.Content() == null)
				{
					continue;
				}
				element = item.Content() as RecordElement;
				if (element == null)
				{
					group = item.Content() as RecordGroup;
					if (group == null || group.Children().Count == 0)
					{
						continue;
					}
					element = group.Children()[0] as RecordElement;
					if (element == null || element.Reference().Id() != id)
					{
						continue;
					}
					return group;
				}
				if (element.Reference().Id() == id)
				{
					return element;
				}
			}
		}
		return null;
	}
}
