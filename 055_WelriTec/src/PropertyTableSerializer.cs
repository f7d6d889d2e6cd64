/*
 * Reads a stored "KeepLines" list into a new Hashtable on the context, where each "KeepLine" child
 * adds its boundary value as key and its value as value.
 */
using System.Collections;

internal class PropertyTableSerializer
{
	private PropertyTableSerializer()
	{
	}

	internal static void SaveProperties(spr᳸ context)
	{
		MemoryFileSaver file = context.ᜏ().ᜂ("lh𛱳");
		if (file == null)
		{
			return;
		}
		context.ᜀ(new Hashtable());
		AttributeReader reader = new AttributeReader(file.Content());
		context.ᜀ(reader);
		while (reader.ᜃ("KeepLines"))
		{
			string text = reader.ᜭ();
			if (text == "KeepLine")
			{
				ReadEntry(context);
			}
			else
			{
				reader.ᜂ();
			}
		}
	}

	private static void ReadEntry(spr᳸ context)
	{
		AttributeReader reader = context.jmm();
		string key = null;
		string value = null;
		while (reader.ᜧ())
		{
			string text = reader.ᜭ();
			if (text == "boundary")
			{
				key = reader.ᜪ();
			}
			else if (text == "value")
			{
				value = reader.ᜪ();
			}
		}
		// An entry without a boundary is dropped, while a missing value is stored as null;
		// Hashtable.Add throws on a repeated key.
		if (key != null)
		{
			context.ᜢ().Add(key, value);
		}
	}
}
