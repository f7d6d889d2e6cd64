/*
 * Holds a document's descriptive metadata as plain get/set properties over private fields: ten
 * strings, three dates and an Info list for further entries. No setter checks or converts its
 * value, so whatever a caller stores, null included, comes back unchanged.
 */
using System;


internal class DocumentProperties {
	string title, subject, keywords, creator, producer, comments, category, company, manufacturer, version;

	/// <summary>
	/// The three dates start at DateTime.MinValue, so comparing with MinValue shows that no date
	/// has been stored.
	/// </summary>
	DateTime modifiedOn = DateTime.MinValue;

	/// <summary>
	/// Created up front, so Info is non-null until a caller replaces it.
	/// </summary>
	SortedListWithDefaults info = new SortedListWithDefaults(false);

	#region properties

	public string Title {
		get {
			return title;
		}
		set {
			title = value;
		}
	}

	public string Subject {
		get {
			return subject;
		}
		set {
			subject = value;
		}
	}

	public string Keywords {
		get {
			return keywords;
		}
		set {
			keywords = value;
		}
	}

	public string Creator {
		get {
			return creator;
		}
		set {
			creator = value;
		}
	}

	public string Producer {
		get {
			return producer;
		}
		set {
			producer = value;
		}
	}

	public string Comments {
		get {
			return comments;
		}
		set {
			comments = value;
		}
	}

	public string Category {
		get {
			return category;
		}
		set {
			category = value;
		}
	}

	public string Company {
		get {
			return company;
		}
		set {
			company = value;
		}
	}

	public string Manufacturer {
		get {
			return manufacturer;
		}
		set {
			manufacturer = value;
		}
	}

	public string Version {
		get {
			return version;
		}
		set {
			version = value;
		}
	}

	public DateTime CreatedOn {
		get {
			return createdOn;
		}
		set {
			createdOn = value;
		}
	}

	private DateTime createdOn = DateTime.MinValue;
	public DateTime ModifiedOn {
		get {
			return modifiedOn;
		}
		set {
			modifiedOn = value;
		}
	}

	public DateTime PrintedOn {
		get {
			return printedOn;
		}
		set {
			printedOn = value;
		}
	}
	private DateTime printedOn = DateTime.MinValue;

	/// <summary>
	/// The getter hands out the live list, so additions through it change this object; the setter
	/// swaps in a different list.
	/// </summary>
	public SortedListWithDefaults Info {
		get {
			return info;
		}
		set {
			info = value;
		}
	}
	#endregion
}
