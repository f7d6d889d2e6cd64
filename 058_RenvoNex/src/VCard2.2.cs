using System;
using System.Collections;
using System.Collections.Specialized;

/// <summary> Vcard class. </summary>
internal sealed class VCard2
{
 /// <summary> Title name. </summary>
 private string title;

 /// <summary> Role name. </summary>
 private string role;

 private VCardPhoto logo;

 /// <summary> Agent. </summary>
 private AgentProperty agent;

 /// <summary> Organization name. </summary>
 private string organization;

 private StringCollection organizationalUnits = new StringCollection();

 public VCard2()
 {
 }

 /// <summary> Initializes a new instance of the VCard2 class. </summary>
 internal VCard2(VCardHeaderList properties)
 {
  // A null list throws ArgumentNullException.
  if (properties != null)
  {
   if (properties.Contains("ORG"))
   {
    // The first semicolon-separated value is the organization and any later values are its units;
    // for "Acme;Sales;West", organization is "Acme" and the units are "Sales" and "West".
    string[] values = ContentLine.SplitSemicolons(properties.GetHeader("ORG").Content());

    if (values.Length != 0)
    {
     this.organization = values[0];

     if (values.Length > 1)
     {
      // All values are added and the first is then removed, so the units keep their order without
      // the organization.
      this.organizationalUnits.AddRange(values);
      this.organizationalUnits.RemoveAt(0);
     }
    }

    // Each consumed property is removed from the caller's list, so afterwards the list holds only
    // properties this class did not read.
    properties.Remove("ORG");
   }
   if (properties.Contains("TITLE"))
   {
    this.title = properties.GetHeader("TITLE").Content();
    properties.Remove("TITLE");
   }
   if (properties.Contains("ROLE"))
   {
    this.role = properties.GetHeader("ROLE").Content();
    properties.Remove("ROLE");
   }
   if (properties.Contains("LOGO"))
   {
    this.logo = new VCardPhoto(properties.GetHeader("LOGO"));
    properties.Remove("LOGO");
   }

   if (properties.Contains("AGENT"))
   {
    this.agent = new AgentProperty(properties.GetHeader("AGENT"));
    properties.Remove("AGENT");
   }
  }
  else
   throw new ArgumentNullException("properties");
 }

 /// <summary> Gets or sets the title of the vcard object. </summary>
 /// <returns>return vcard title.</returns>
 public string Title()
 {
  return this.title;
 }

 /// <summary> Gets or sets the title of the vcard object. </summary>
 /// <param name="value">value title.</param>
 public void Title(string value)
 {
  this.title = value;
 }

 /// <summary> Gets or sets the role of the vcard object. </summary>
 /// <returns>return vcard role.</returns>
 public string Role()
 {
  return this.role;
 }

 /// <summary> Gets or sets the role of the vcard object. </summary>
 /// <param name="value">value role.</param>
 public void Role(string value)
 {
  this.role = value;
 }

 /// <summary> Gets or sets the logo of the vcard object. </summary>
 /// <returns>return vcard logo.</returns>
 public VCardPhoto Logo()
 {
  return this.logo;
 }

 /// <summary> Gets or sets the logo of the vcard object. </summary>
 /// <param name="value">value logo.</param>
 public void Logo(VCardPhoto value)
 {
  this.logo = value;
 }

 /// <summary> Gets or sets the agent of the vcard object. </summary>
 /// <returns>return vcard agent.</returns>
 public AgentProperty Agent()
 {
  return this.agent;
 }

 /// <summary> Gets or sets the agent of the vcard object. </summary>
 /// <param name="value">value agent.</param>
 public void Agent(AgentProperty value)
 {
  this.agent = value;
 }

 /// <summary> Gets or sets the organization of the vcard object. </summary>
 /// <returns>return vcard organization.</returns>
 public string Organization()
 {
  return this.organization;
 }

 /// <summary> Gets or sets the organization of the vcard object. </summary>
 /// <param name="value">value organization.</param>
 public void Organization(string value)
 {
  this.organization = value;
 }

 /// <summary> Gets.Sets the organizational units within the organization of the
 /// vcard object. </summary>
 /// <returns>return vcard organizational.</returns>
 public StringCollection OrganizationalUnits()
 {
  return this.organizationalUnits;
 }

 /// <summary> Gets.Sets the organizational units within the organization of the
 /// vcard object. </summary>
 /// <param name="value">value organizational.</param>
 public void OrganizationalUnits(StringCollection value)
 {
  this.organizationalUnits = value;
 }

 /// <summary>
 /// Empty or null title, role and organization are not written, and nothing is written for a null
 /// agent or logo.
 /// </summary>
 internal void WriteProperties(VCardHeaderList properties)
 {
  if (properties != null)
  {
   if (this.title != null && this.title.Length != 0)
   {
    ContentLine titleLine = new ContentLine();
    titleLine.Name("TITLE");
    titleLine.Content(this.title);
    properties.__n5feceb66ffc86f38d952786c("TITLE", titleLine);
   }

   if (this.role != null && this.role.Length != 0)
   {
    ContentLine roleLine = new ContentLine();
    roleLine.Name("ROLE");
    roleLine.Content(this.role);
    properties.__n5feceb66ffc86f38d952786c("ROLE", roleLine);
   }

   if (this.agent != null)
    properties.__n5feceb66ffc86f38d952786c("AGENT", this.agent.ToContentLine());

   ArrayList names = new ArrayList();

   // Units are copied into a fresh list so that inserting the organization below leaves the stored
   // collection unchanged.
   if (this.organizationalUnits != null && this.organizationalUnits.Count > 0)
    names.AddRange(this.organizationalUnits);

   if (this.organization != null && this.organization.Length != 0 || names.Count > 0)
   {
    // With units but no organization, the first slot holds a null organization, so the written
    // value starts with an empty field before the units.
    names.Insert(0, this.organization);
    ContentLine orgLine = new ContentLine();
    orgLine.Name("ORG");
    orgLine.Content(ContentLine.JoinSemicolons((string[])names.ToArray(typeof(string))));
    properties.__n5feceb66ffc86f38d952786c("ORG", orgLine);
   }

   if (this.logo != null)
    properties.__n5feceb66ffc86f38d952786c("LOGO", this.logo.BuildProperty("LOGO"));
  }
  else
   throw new ArgumentNullException("properties");
 }
}
