/*
 * Escher record whose body is a table of shape properties, with the header's instance value
 * carrying the property count. Read clears and refills the table using that count, Write sets the
 * count before writing, and Describe adds one text entry per property.
 */
using System.IO;
using System.Text;

using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal partial class ShapeOptionsRecord : EscherRecord
{
	private readonly PropertyTable properties;

	internal ShapeOptionsRecord()
		: this(false)
	{
	}

	internal PropertyTable Properties
	{
		get
		{
			return properties;
		}
	}

	protected override void Read(BinaryReader reader)
	{
		properties.Clear();
		properties.Read(reader, Header.GetInstance());
	}

	protected override void Write(BinaryWriter writer)
	{
		// Setting the instance first keeps the header's count equal to the number of properties
		// written.
		Header.SetInstance(properties.Count);
		properties.Write(writer);
	}

	public override string Describe()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(base.Describe());
		stringBuilder.Append("");
		for (int i = 0; i < properties.Count; i++)
		{
			EscherProperty property = (EscherProperty)properties.Get(properties.GetKeyAt(i));
			stringBuilder.AppendFormat("", property.PropertyId, property.Value, property.IsBlip ? "true" : "false");
			int propertyId = property.PropertyId;
			// For these three ids, the value is also shown as a flags enum.
			if (propertyId == 511)
			{
				stringBuilder.AppendFormat("", (EscherLineFlags)property.Value);
			}
			else if (propertyId == 831)
			{
				stringBuilder.AppendFormat("", (EscherShapeFlags)property.Value);
			}
			else if (propertyId == 959)
			{
				stringBuilder.AppendFormat("", (EscherGroupShapeFlags)(uint)property.Value);
			}
			stringBuilder.Append("");
		}
		return stringBuilder.ToString();
	}
}
