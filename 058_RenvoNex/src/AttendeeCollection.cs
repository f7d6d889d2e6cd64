using System;

/// <summary>
/// Elements must be CalendarProperty2. Add casts, so other types throw InvalidCastException, while
/// null passes the cast.
/// </summary>
internal class AttendeeCollection : System.Collections.ArrayList {
	public AttendeeCollection() {
	}
	
	public AttendeeCollection(int capacity) : base(capacity) {
	}

	public AttendeeCollection(AttendeeCollection other) {

		System.Collections.IEnumerator it =
			 other.GetEnumerator();
		while(it.MoveNext())
		{
			CalendarProperty2 item =
				(CalendarProperty2)it.Current;
			
			// Each element is cast to CalendarProperty2, so a foreign element in the source
			// throws.
			this.AddProperty(item.Copy());
		}
	}
	
	/// <summary>
	/// Creates a String containing all the items joined together.
	/// </summary>
	public override string ToString() {
		System.Text.StringBuilder tmp =
			 new System.Text.StringBuilder();

		System.Collections.IEnumerator it =
			 this.GetEnumerator();
		while(it.MoveNext())
		{
			// Items are joined with no separator, and a null item throws.
			tmp.Append(it.Current.ToString());
		}
		return tmp.ToString();
	}

	/// <summary>
	/// Returns the first item with the given name, or null if there is none.
	/// </summary>
	public CalendarProperty2 FindByName(string name) {
		System.Collections.IEnumerator it =
			this.GetEnumerator();
		while (it.MoveNext())
		{
			CalendarProperty2 item =
				(CalendarProperty2)it.Current;

			// Names match case-insensitively, and the first match in list order wins.
			if(String.Compare(item.GetName(), name, true) == 0)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns all the items with the given name.
	/// </summary>
	public AttendeeCollection FilterByName(string name) {
		AttendeeCollection tmp = new AttendeeCollection();
		System.Collections.IEnumerator it =
			this.GetEnumerator();
		
		while(it.MoveNext())
		{
			CalendarProperty2 item =
				(CalendarProperty2)it.Current;
			
			if(
				String.Compare(item.GetName(),
				name, true) == 0)
			{
				// The filtered collection holds the same item objects, not copies.
				tmp.AddProperty(item);
			}
		}
		return tmp;
	}
	
	public bool AddProperty(CalendarProperty2 property) {
		// ArrayList.Add returns a non-negative index, so this is true unless it throws.
		return(base.Add(property) >= 0);
	}

	public override int Add(System.Object value) {
		return base.Add((CalendarProperty2)value);
	}

	/// <summary>
	/// Removes the first item with the given name and returns it.
	/// </summary>
	public CalendarProperty2 RemoveByName(string name) {
		CalendarProperty2 result = null;
		
		int index = (-1);
		CalendarProperty2 item = null;
		
		// Only the first match is removed, and null is returned when nothing matches.
		for(int i = 0; i < this.Count; i++)
		{
			item = (CalendarProperty2)this[i];
			if(item.GetName() == name)
			{
				index = i;
				result = item;
				break;
			}
		}

		if(index > -1)
		{
			this.RemoveAt(index);
		}
		return result;
	}	

	/**
	 * <summary>
	 * Creates Properties from a list of Strings.
	 * </summary>
	 * <param name="lines"> Array of Strings to create from.</param>
	 * <returns> The created collection.</returns>
	 */ internal static AttendeeCollection ParseProperties(string[] lines) {
		AttendeeCollection result = new AttendeeCollection();
		PropertyFactory2 factory = PropertyFactory2.nao();

		for(int i = 0; i < lines.Length; i++)
		{
			string line = lines[i];
			// Null and empty lines are skipped.
			if(string.IsNullOrEmpty(line))
			{
				continue;
			}

			int mailtoIndex = 0;
			if(line.StartsWith("ORGANIZER;"))
			{
				// When the parameters carry a mailto: (as in SENT-BY="mailto:..."), the first ':'
				// lies six characters past its start, so the next ':' is taken as the separator.
				mailtoIndex = line.IndexOf("mailto:", 
					System.StringComparison.OrdinalIgnoreCase);
			}

			int colon = line.IndexOf(':');
			if(mailtoIndex > 0 && mailtoIndex + "mailto:".IndexOf(':') == colon)
			{
				// The first ':' belongs to a mailto: inside the parameters
				colon = line.IndexOf(':', colon + 1);
			}

			// Lines with no separator, or one at the start that would leave an empty name, are
			// dropped.
			if(colon <= 0)
			{
				continue;
			}

			// Splits on ';' not preceded by a backslash, so escaped semicolons stay inside a
			// parameter. The first piece is the name.
			System.Collections.ArrayList parts = new System.Collections.ArrayList(System.Text.RegularExpressions.Regex.Split(
				line.Substring(0, colon), "(?<!\\\\);"));
			string name = (string)parts[0];

			parts.RemoveAt(0);
			OptionList parameters = OptionList.Parse((string[])parts.ToArray(typeof(string)));

			colon++; // Move past ':'

			string value;
			if(colon < line.Length)
			{
				value = line.Substring(colon);
			}
			else
			{
				// A line ending in ':' yields a property with an empty value.
				value = string.Empty;
			}

			result.AddProperty(factory.__n5feceb66ffc86f38d952786c(name, parameters, value));
		}

		return result;
	}
}
