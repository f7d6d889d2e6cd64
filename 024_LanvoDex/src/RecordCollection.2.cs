/// <summary>
/// Stores records in a table keyed by each record's own key and fills their unset parts from the
/// builder's default record. A positional read falls back to the default record when the table
/// returns null, so First on an empty collection yields the default. Synchronize fills only the
/// records present when it runs, so records added later stay unfilled until it runs again.
/// </summary>
internal class RecordCollection
{
	private readonly ActionBuilder builder;

	private readonly RecordTable records = new RecordTable();

	internal RecordCollection(ActionBuilder builder)
	{
		this.builder = builder;
	}

	internal Record this[int index]
	{
		get
		{
			Record result = (Record)records.GetByIndex(index);
			if (result == null)
			{
				return builder.GetDefaultRecord();
			}
			return result;
		}
	}

	internal Record First
	{
		get
		{
			return this[0];
		}
	}

	internal bool HasItems
	{
		get
		{
			return records.GetCount() > 0;
		}
	}

	internal void Add(Record record)
	{
		records.Add(record.GetKey(), record);
	}

	internal void Synchronize()
	{
		foreach (Record record in records.GetValues())
		{
			if (!record.HasFormat() && builder.GetDefaultRecord().HasFormat())
			{
				record.SetFormat(builder.GetDefaultRecord().GetFormat());
			}
			if (record.HasFormat() && builder.GetDefaultRecord().HasFormat())
			{
				// A kind of 0 counts as unset and takes the default record's kind.
				if ((int)record.GetFormat().GetKind() == 0)
				{
					record.GetFormat().SetKind(builder.GetDefaultRecord().GetFormat().GetKind());
				}
				// Runs after the copy above, so an overridden kind is reset to GetDefaultKind of
				// the default record's format whenever that format does not override its own kind.
				if (record.GetFormat().IsKindOverridden() && !builder.GetDefaultRecord().GetFormat().IsKindOverridden())
				{
					record.GetFormat().SetKind(builder.GetDefaultRecord().GetFormat().GetDefaultKind());
				}
			}
			// Action and destination are copied only when both are missing, so a record with
			// either one set keeps its own pair.
			if (record.GetTarget().GetDestination() == null && record.GetTarget().GetAction() == null)
			{
				if (builder.GetDefaultRecord().GetTarget().GetAction() != null)
				{
					record.GetTarget().SetAction(builder.GetDefaultRecord().GetTarget().GetAction());
				}
				if (builder.GetDefaultRecord().GetTarget().GetDestination() != null)
				{
					record.GetTarget().SetDestination(builder.GetDefaultRecord().GetTarget().GetDestination());
				}
			}
			// A negative level counts as unset.
			if (record.GetLevel() < 0 && builder.GetDefaultRecord().GetLevel() >= 0)
			{
				record.SetLevel(builder.GetDefaultRecord().GetLevel());
			}
		}
	}
}
