using System;
using System.Text.RegularExpressions;

/// <summary>
/// Holds the business details of a contact.
/// </summary>
internal sealed class ContactInfo
{
	private string title ;
	private string company ;
	private string department ;
	private string office ;
	private string managers_name ;
	private string assistants_name ;
	private string role ;

	public ContactInfo()
	{
	}

	/// <summary>
	/// Creates a ContactInfo object containing the contact-specific
	/// tags found in the message.
	/// </summary>
	/// <param name="contact">Outlook contact info to read.</param>
	internal ContactInfo( OutlookMessage contact )
	{
		// all of these tags are specific to Contact objects
		title = contact.ReadAuto( ConstantHolder.Title ) ;
		company = contact.ReadAuto( ConstantHolder.CompanyName ) ;
		department = contact.ReadAuto( ConstantHolder.DepartmentName ) ;
		office = contact.ReadAuto( ConstantHolder.OfficeLocation ) ;
		managers_name = contact.ReadAuto( ConstantHolder.ManagerName ) ;
		assistants_name = contact.ReadAuto( ConstantHolder.AssistantName ) ;
		role = contact.ReadAuto( ConstantHolder.Profession ) ;
	}

	/// <summary>
	/// Creates a ContactInfo object containing the tags found in the property bag.
	/// </summary>
	/// <param name="bag">Properties to read.</param>
	public ContactInfo( PropertyBag2 bag )
	{
		// Fields whose tag is absent from the bag stay null rather than empty.
		if( bag.Contains( ConstantHolder.Title ) )
			title = bag.GetValue( ConstantHolder.Title ).ToString() ;

		if( bag.Contains( ConstantHolder.CompanyName ) )
			company = bag.GetValue( ConstantHolder.CompanyName ).ToString() ;

		if( bag.Contains( ConstantHolder.DepartmentName ) )
			department = bag.GetValue( ConstantHolder.DepartmentName ).ToString() ;

		if( bag.Contains( ConstantHolder.OfficeLocation ) )
			office = bag.GetValue( ConstantHolder.OfficeLocation ).ToString() ;

		if( bag.Contains( ConstantHolder.ManagerName ) )
			managers_name = bag.GetValue( ConstantHolder.ManagerName ).ToString() ;

		if( bag.Contains( ConstantHolder.AssistantName ) )
			assistants_name = bag.GetValue( ConstantHolder.AssistantName ).ToString() ;

		if( bag.Contains( ConstantHolder.Profession ) )
			role = bag.GetValue( ConstantHolder.Profession ).ToString() ;
	}

	/// <summary>
	/// Creates a ContactInfo object from the given contact.
	/// </summary>
	/// <param name="contact">Contact to read.</param>
	internal ContactInfo( Contact contact )
	{
		title = contact.Title ;
		company = contact.Company ;
		department = contact.Department ;
		office = contact.Office ;
		managers_name = contact.Manager ;
		assistants_name = contact.Assistant ;
		role = contact.Role ;
	}

	/// <summary>
	/// Creates a ContactInfo object containing the contact-specific
	/// tags found in card.
	/// </summary>
	/// <param name="card">vCard file to read.</param>
	internal ContactInfo( VCardDocument card )
	{
		// Later checks overwrite earlier ones, so when several manager, assistant or role lines
		// exist the last one checked wins, e.g. ROLE beats X-KADDRESSBOOK-X-Profession.
		if( card.Contains( "TITLE" ) )
		{
			Title = card.GetLine( "TITLE" ).Value ;
		}

		if( card.Contains( "ORG" ) )
		{
			// ORG holds company then department separated by semicolons; any further parts are
			// ignored.
			string [] orgs = ContentLine.SplitSemicolons( card.GetLine( "ORG" ).Value ) ;

			if( orgs.Length > 0 )
			{
				Company = orgs[0] ;

				if( orgs.Length > 1 )
				{
					Department = orgs[1] ;
				}
			}
		}

		if( card.Contains( "X-MANAGER" ) )
		{
			Manager = card.GetLine( "X-MANAGER" ).Value ;
		}

		if( card.Contains( "X-MS-MANAGER" ) )
		{
			Manager = card.GetLine( "X-MS-MANAGER" ).Value ;
		}

		if( card.Contains( "X-EVOLUTION-MANAGER" ) )
		{
			Manager = card.GetLine( "X-EVOLUTION-MANAGER" ).Value ;
		}

		if( card.Contains( "X-KADDRESSBOOK-X-ManagersName" ) )
		{
			Manager = card.GetLine( "X-KADDRESSBOOK-X-ManagersName" ).Value ;
		}

		if( card.Contains( "X-ASSISTANT" ) )
		{
			Assistant = card.GetLine( "X-ASSISTANT" ).Value ;
		}

		if( card.Contains( "X-MS-ASSISTANT" ) )
		{
			Assistant = card.GetLine( "X-MS-ASSISTANT" ).Value ;
		}

		if( card.Contains( "X-EVOLUTION-ASSISTANT" ) )
		{
			Assistant = card.GetLine( "X-EVOLUTION-ASSISTANT" ).Value ;
		}

		if( card.Contains( "X-KADDRESSBOOK-X-AssistantsName" ) )
		{
			Assistant = card.GetLine( "X-KADDRESSBOOK-X-AssistantsName" ).Value ;
		}

		if( card.Contains( "X-KADDRESSBOOK-X-Profession" ) )
		{
			Role = card.GetLine( "X-KADDRESSBOOK-X-Profession" ).Value ;
		}

		if( card.Contains( "ROLE" ) )
		{
			Role = card.GetLine( "ROLE" ).Value ;
		}
	}

	/// <summary>
	/// Creates a ContactInfo object containing the given contact data.
	/// </summary>
	/// <param name="company">Company.</param>
	/// <param name="department">Department.</param>
	/// <param name="office">Office.</param>
	/// <param name="title">Business title for this contact.</param>
	internal ContactInfo( string company, string department,
		string office, string title )
	{
		this.company = company;
		this.department = department;
		this.office = office;
		this.title = title;
	}

	/// <summary>
	/// Returns the business title
	/// </summary>
	public string Title
	{
		get
		{
			return title ;
		}
		set
		{
			title = value ;
		}
	}

	/// <summary>
	/// Returns the company
	/// </summary>
	public string Company
	{
		get
		{
			return company ;
		}
		set
		{
			company = value ;
		}
	}

	/// <summary>
	/// Returns the department
	/// </summary>
	public string Department
	{
		get
		{
			return department;
		}
		set
		{
			department = value ;
		}
	}

	/// <summary>
	/// Returns the office
	/// </summary>
	public string Office
	{
		get
		{
			return office ;
		}
		set
		{
			office = value ;
		}
	}

	/// <summary>
	/// Returns the manager's name
	/// </summary>
	public string Manager
	{
		get
		{
			return managers_name ;
		}
		set
		{
			managers_name = value ;
		}
	}

	/// <summary>
	/// Returns the assistant's name
	/// </summary>
	public string Assistant
	{
		get
		{
			return assistants_name ;
		}
		set
		{
			assistants_name = value ;
		}
	}

	/// <summary>
	/// Returns the role
	/// </summary>
	public string Role
	{
		get
		{
			return role ;
		}
		set
		{
			role = value ;
		}
	}

	#region Mapi -> VCard

	/// <summary>
	/// Appends lines to the given card; fields that are null or empty produce no line.
	/// </summary>
	internal void WriteVCard( VCardDocument existing )
	{
		if( string.IsNullOrEmpty( title ) == false )
		{
			ContentLine line = new ContentLine() ;
			line.Name = "TITLE" ;
			line.Value = title ;
			existing.Add( line ) ;
		}

		if( string.IsNullOrEmpty( Role ) == false )
		{
			ContentLine line = new ContentLine() ;
			line.Name = "ROLE" ;
			line.Value = Role ;
			existing.Add( line ) ;
		}

		// Company and department are joined with a semicolon and trailing semicolons removed, e.g.
		// "Acme" and null give "Acme", while null and "Sales" give ";Sales".
		string temp = string.Format( "{0};{1}", Company, Department ) ;
		temp = Regex.Replace( temp, ";+$", string.Empty ) ;
		if( string.IsNullOrEmpty( temp ) == false )
		{
			ContentLine line = new ContentLine() ;
			line.Name = "ORG" ;
			line.Value = temp ;
			existing.Add( line ) ;
		}

		if( string.IsNullOrEmpty( Manager ) == false )
		{
			ContentLine line = new ContentLine() ;
			line.Name = "X-MS-MANAGER" ;
			// Manager and assistant are written under the X-MS names, which the vCard constructor
			// also reads back.
			line.Parameters = new string[] { "TYPE=N" } ;
			line.Value = Manager ;
			existing.Add( line ) ;
		}

		if( string.IsNullOrEmpty( Assistant ) == false )
		{
			ContentLine line = new ContentLine() ;
			line.Name = "X-MS-ASSISTANT" ;
			line.Parameters = new string[] { "TYPE=N" } ;
			line.Value = Assistant ;
			existing.Add( line ) ;
		}
	}

	#endregion
}
