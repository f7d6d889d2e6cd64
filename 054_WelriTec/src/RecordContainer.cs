/*
 * Escher container record that holds an ordered list of child records. Its content is read as
 * child records filling the header's length and written back as that list. Lookup helpers search
 * children by record type, by exact class, or recursively for the container that owns a given
 * record.
 */
using System;
using System.Text;
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;

internal class RecordContainer : EscherRecord
{
	internal RecordContainer()
	{
	}

	/// <summary>
	/// Marks the header as a container and sets its type. The parameterless constructor leaves the
	/// header untouched.
	/// </summary>
	internal RecordContainer(EscherRecordType recordType)
	{
		this.Header().SetIsContainer(true);
		this.Header().SetRecordType(recordType);
	}

	public override string ToString2()
	{
		// Output is the class name, the base text, each child's text concatenated with no
		// separators, then the class name again.
		StringBuilder stringBuilder = new StringBuilder();
		string arg = base.GetType().Name;
		stringBuilder.AppendFormat("{0}", arg);
		string arg2 = base.ToString2();
		stringBuilder.AppendFormat(" {0}", arg2);
		for (int i = 0; i < this.records.Count; i++)
		{
			string arg3 = this.records.GetItem(i).ToString();
			stringBuilder.AppendFormat("{0}", arg3);
		}
		string arg4 = base.GetType().Name;
		stringBuilder.AppendFormat("{0}", arg4);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Searches only direct children and returns the first match, or null.
	/// </summary>
	internal EscherRecord FindByType(EscherRecordType type)
	{
		for (int i = 0; i < this.records.Count; i++)
		{
			EscherRecord record = this.records.GetItem(i);
			if (record.Header().GetRecordType() == type)
			{
				return record;
			}
		}
		return null;
	}

	/// <summary>
	/// Depth-first search by reference identity. It returns this container when the record is a
	/// direct child, otherwise the nearest nested container holding it, or null if no container
	/// holds it.
	/// </summary>
	internal RecordContainer FindParent(EscherRecord child)
	{
		for (int i = 0; i < this.records.Count; i++)
		{
			EscherRecord record = this.records.GetItem(i);
			if ((object)record == (object)child)
			{
				return this;
			}
			RecordContainer container = record as RecordContainer;
			if (container != null)
			{
				RecordContainer parent = container.FindParent(child);
				if (parent != null)
				{
					return parent;
				}
			}
		}
		return null;
	}

	internal EscherRecord FindByClass(Type type)
	{
		for (int i = 0; i < this.records.Count; i++)
		{
			EscherRecord record = this.records.GetItem(i);
			// The class must match exactly, so subclasses of the requested type are not returned.
			if (record.GetType() == type)
			{
				return record;
			}
		}
		return null;
	}

	/// <summary>
	/// The header's length bounds how many bytes the child list consumes.
	/// </summary>
	protected override void ReadContent(BinaryReader reader)
	{
		this.records.Read(reader, this.Header().GetLength());
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		this.records.Write(writer);
	}

	internal EscherRecordList GetRecords()
	{
		return this.records;
	}

	internal int GetCount()
	{
		return this.records.Count;
	}

	internal EscherRecord GetRecord(int index)
	{
		return this.records.GetItem(index);
	}

	internal void SetRecord(int index, EscherRecord value)
	{
		this.records.SetItem(index, value);
	}

	private EscherRecordList records = new EscherRecordList();
}
