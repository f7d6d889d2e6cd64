/*
 * Converts a contact's title, role, logo, agent and organization between a HeaderList and typed
 * properties. The internal constructor reads each recognized header and removes it from the list,
 * so the caller is left holding only the headers it has not consumed. Save does the reverse
 * through SetHeader and skips empty values. ORG carries semicolon-separated parts: the first
 * becomes Organization and the rest become OrganizationUnits, so "Acme;Sales;East" yields Acme
 * plus the units Sales and East.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

internal sealed class ContactName
{
	string title;
	string role;
	Photo logo;
	Agent agent;
	string organization;
	StringCollection organizationUnits = new StringCollection();

	public ContactName()
	{
	}

	internal ContactName(HeaderList properties)
	{
		if (properties == null)
		{
			throw new ArgumentNullException("properties");
		}
		if (properties.Contains("TITLE"))
		{
			title = properties.GetHeader("TITLE").GetEncodedValue();
			properties.Remove("TITLE");
		}
		if (properties.Contains("ROLE"))
		{
			role = properties.GetHeader("ROLE").GetEncodedValue();
			properties.Remove("ROLE");
		}
		if (properties.Contains("LOGO"))
		{
			logo = new Photo(properties.GetHeader("LOGO"));
			properties.Remove("LOGO");
		}
		if (properties.Contains("AGENT"))
		{
			agent = new Agent(properties.GetHeader("AGENT"));
			properties.Remove("AGENT");
		}
		if (properties.Contains("ORG"))
		{
			string[] parts = VCardProperty.SplitSemicolons(properties.GetHeader("ORG").GetEncodedValue());
			if (parts.Length > 0)
			{
				organization = parts[0];
				if (parts.Length > 1)
				{
					// All parts are copied, then the first one is removed, which leaves only the
					// units. A one-part ORG leaves the units empty.
					organizationUnits.AddRange(parts);
					organizationUnits.RemoveAt(0);
				}
			}
			properties.Remove("ORG");
		}
	}

	public string Title
	{
		get { return title; }
		set { title = value; }
	}

	public string Role
	{
		get { return role; }
		set { role = value; }
	}

	public Photo Logo
	{
		get { return logo; }
		set { logo = value; }
	}

	public Agent Agent
	{
		get { return agent; }
		set { agent = value; }
	}

	public string Organization
	{
		get { return organization; }
		set { organization = value; }
	}

	public StringCollection OrganizationUnits
	{
		get { return organizationUnits; }
		set { organizationUnits = value; }
	}

	internal void Save(HeaderList properties)
	{
		if (properties == null)
		{
			throw new ArgumentNullException("properties");
		}
		// A null or empty title or role is not written, so a round trip drops those headers.
		if (!string.IsNullOrEmpty(title))
		{
			VCardProperty titleProperty = new VCardProperty();
			titleProperty.SetName("TITLE");
			titleProperty.SetEncodedValue(title);
			properties.SetHeader("TITLE", titleProperty);
		}
		if (!string.IsNullOrEmpty(role))
		{
			VCardProperty roleProperty = new VCardProperty();
			roleProperty.SetName("ROLE");
			roleProperty.SetEncodedValue(role);
			properties.SetHeader("ROLE", roleProperty);
		}
		if (agent != null)
		{
			properties.SetHeader("AGENT", agent.ToVCardProperty());
		}
		ArrayList values = new ArrayList();
		if (organizationUnits != null && organizationUnits.Count > 0)
		{
			values.AddRange(organizationUnits);
		}
		// ORG is written when either an organization or a unit exists. The organization goes first
		// so that the constructor's split reads it back as Organization.
		if (!string.IsNullOrEmpty(organization) || values.Count > 0)
		{
			values.Insert(0, organization);
			VCardProperty orgProperty = new VCardProperty();
			orgProperty.SetName("ORG");
			orgProperty.SetEncodedValue(VCardProperty.JoinSemicolons((string[])values.ToArray(typeof(string))));
			properties.SetHeader("ORG", orgProperty);
		}
		if (logo != null)
		{
			// LOGO is saved through the Photo's own MIME conversion rather than as a plain
			// VCardProperty.
			properties.SetHeader("LOGO", logo.ToMimeEntity("LOGO"));
		}
	}
}
