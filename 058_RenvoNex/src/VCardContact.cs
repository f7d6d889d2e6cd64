/*
 * Holds a contact's job fields. They can be filled from an OutlookMessage2, a LongKeyDictionary, a
 * ContactRecord, a vCard HeaderList, or four direct values. WriteLines emits them as vCard lines.
 * Manager and assistant go out under X-MS-* names, which the HeaderList constructor also reads
 * back. Office can be set from every source except headers, but it never reaches the output.
 */
#pragma warning disable 1591
using System;
using System.Text.RegularExpressions;

/// <summary>
/// A contact's job details (title, organization, department, office, manager, assistant, role = profession)
/// and their mapping to vCard lines.
/// </summary>
internal sealed class VCardContact
{
	private string title;

	private string organization;

	private string department;

	private string office;

	private string manager;

	private string assistant;

	private string role;

	public VCardContact()
	{
	}

	internal VCardContact(OutlookMessage2 message)
	{
		// Each field takes whatever ReadTextByKey returns for its key; nothing is checked or
		// trimmed here.
		title = message.ReadTextByKey(ConstantTable.Title);
		organization = message.ReadTextByKey(ConstantTable.CompanyName);
		department = message.ReadTextByKey(ConstantTable.DepartmentName);
		office = message.ReadTextByKey(ConstantTable.OfficeLocation);
		manager = message.ReadTextByKey(ConstantTable.ManagerName);
		assistant = message.ReadTextByKey(ConstantTable.AssistantName);
		role = message.ReadTextByKey(ConstantTable.Profession);
	}

	public VCardContact(LongKeyDictionary properties)
	{
		// Only keys that are present are copied, using ToString on the entry. A missing key leaves
		// its field null.
		if (properties.ContainsKey(ConstantTable.Title))
		{
			title = properties.GetEntry(ConstantTable.Title).ToString();
		}
		if (properties.ContainsKey(ConstantTable.CompanyName))
		{
			organization = properties.GetEntry(ConstantTable.CompanyName).ToString();
		}
		if (properties.ContainsKey(ConstantTable.DepartmentName))
		{
			department = properties.GetEntry(ConstantTable.DepartmentName).ToString();
		}
		if (properties.ContainsKey(ConstantTable.OfficeLocation))
		{
			office = properties.GetEntry(ConstantTable.OfficeLocation).ToString();
		}
		if (properties.ContainsKey(ConstantTable.ManagerName))
		{
			manager = properties.GetEntry(ConstantTable.ManagerName).ToString();
		}
		if (properties.ContainsKey(ConstantTable.AssistantName))
		{
			assistant = properties.GetEntry(ConstantTable.AssistantName).ToString();
		}
		if (properties.ContainsKey(ConstantTable.Profession))
		{
			role = properties.GetEntry(ConstantTable.Profession).ToString();
		}
	}

	internal VCardContact(ContactRecord record)
	{
		title = record.JobTitle;
		organization = record.CompanyName;
		department = record.Department;
		office = record.OfficeLocation;
		manager = record.Manager;
		assistant = record.AssistantName;
		role = record.Profession;
	}

	internal VCardContact(HeaderList headers)
	{
		if (headers.Contains("TITLE"))
		{
			Title = headers.GetHeader("TITLE").GetEncodedValue();
		}
		if (headers.Contains("ORG"))
		{
			// ORG is split on semicolons: the first part becomes Organization and the second
			// becomes Department, and any further parts are ignored. For example,
			// "Acme;Sales;East" gives "Acme" and "Sales".
			string[] array = VCardProperty.SplitSemicolons(headers.GetHeader("ORG").GetEncodedValue());
			if (array.Length > 0)
			{
				Organization = array[0];
				if (array.Length > 1)
				{
					Department = array[1];
				}
			}
		}
		// Every present manager header overwrites the one before it. The last present one, in the
		// order X-MANAGER, X-MS-MANAGER, X-EVOLUTION-MANAGER, X-KADDRESSBOOK-X-ManagersName, wins.
		if (headers.Contains("X-MANAGER"))
		{
			Manager = headers.GetHeader("X-MANAGER").GetEncodedValue();
		}
		if (headers.Contains("X-MS-MANAGER"))
		{
			Manager = headers.GetHeader("X-MS-MANAGER").GetEncodedValue();
		}
		if (headers.Contains("X-EVOLUTION-MANAGER"))
		{
			Manager = headers.GetHeader("X-EVOLUTION-MANAGER").GetEncodedValue();
		}
		if (headers.Contains("X-KADDRESSBOOK-X-ManagersName"))
		{
			Manager = headers.GetHeader("X-KADDRESSBOOK-X-ManagersName").GetEncodedValue();
		}
		// Assistant follows the same rule: the last present header in this order wins.
		if (headers.Contains("X-ASSISTANT"))
		{
			Assistant = headers.GetHeader("X-ASSISTANT").GetEncodedValue();
		}
		if (headers.Contains("X-MS-ASSISTANT"))
		{
			Assistant = headers.GetHeader("X-MS-ASSISTANT").GetEncodedValue();
		}
		if (headers.Contains("X-EVOLUTION-ASSISTANT"))
		{
			Assistant = headers.GetHeader("X-EVOLUTION-ASSISTANT").GetEncodedValue();
		}
		if (headers.Contains("X-KADDRESSBOOK-X-AssistantsName"))
		{
			Assistant = headers.GetHeader("X-KADDRESSBOOK-X-AssistantsName").GetEncodedValue();
		}
		if (headers.Contains("X-KADDRESSBOOK-X-Profession"))
		{
			Role = headers.GetHeader("X-KADDRESSBOOK-X-Profession").GetEncodedValue();
		}
		// ROLE is checked after the profession header, so it overrides it when both exist. No
		// header sets Office, which stays null.
		if (headers.Contains("ROLE"))
		{
			Role = headers.GetHeader("ROLE").GetEncodedValue();
		}
	}

	internal VCardContact(string organization, string department, string office, string title)
	{
		// Manager, assistant and role are left null by this constructor.
		this.organization = organization;
		this.department = department;
		this.office = office;
		this.title = title;
	}

	public string Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}

	public string Organization
	{
		get
		{
			return organization;
		}
		set
		{
			organization = value;
		}
	}

	public string Department
	{
		get
		{
			return department;
		}
		set
		{
			department = value;
		}
	}

	public string Office
	{
		get
		{
			return office;
		}
		set
		{
			office = value;
		}
	}

	public string Manager
	{
		get
		{
			return manager;
		}
		set
		{
			manager = value;
		}
	}

	public string Assistant
	{
		get
		{
			return assistant;
		}
		set
		{
			assistant = value;
		}
	}

	public string Role
	{
		get
		{
			return role;
		}
		set
		{
			role = value;
		}
	}

	/// <summary>
	/// Adds a line only for fields that are neither null nor empty. Office is never written.
	/// </summary>
	internal void WriteLines(HeaderList headers)
	{
		// Lines are added in a fixed order: TITLE, ROLE, ORG, X-MS-MANAGER, X-MS-ASSISTANT.
		if (!string.IsNullOrEmpty(title))
		{
			VCardProperty item = new VCardProperty();
			item.SetName("TITLE");
			item.SetEncodedValue(title);
			headers.Add(item);
		}
		if (!string.IsNullOrEmpty(Role))
		{
			VCardProperty roleProperty = new VCardProperty();
			roleProperty.SetName("ROLE");
			roleProperty.SetEncodedValue(Role);
			headers.Add(roleProperty);
		}
		string text = $"{Organization};{Department}";
		// Trailing semicolons are stripped. Organization "Acme" with a null Department gives
		// "Acme;", which becomes "Acme". If both are null, ";" becomes empty and no ORG line is
		// written. A null Organization with "Sales" keeps ";Sales".
		text = Regex.Replace(text, ";+$", string.Empty);
		if (!string.IsNullOrEmpty(text))
		{
			VCardProperty orgProperty = new VCardProperty();
			orgProperty.SetName("ORG");
			orgProperty.SetEncodedValue(text);
			headers.Add(orgProperty);
		}
		if (!string.IsNullOrEmpty(Manager))
		{
			VCardProperty managerProperty = new VCardProperty();
			managerProperty.SetName("X-MS-MANAGER");
			// Manager and assistant lines carry a TYPE=N parameter, set through SetValues before
			// the value.
			managerProperty.SetValues(new string[] { "TYPE=N" });
			managerProperty.SetEncodedValue(Manager);
			headers.Add(managerProperty);
		}
		if (!string.IsNullOrEmpty(Assistant))
		{
			VCardProperty assistantProperty = new VCardProperty();
			assistantProperty.SetName("X-MS-ASSISTANT");
			assistantProperty.SetValues(new string[] { "TYPE=N" });
			assistantProperty.SetEncodedValue(Assistant);
			headers.Add(assistantProperty);
		}
	}
}
#pragma warning restore 1591
