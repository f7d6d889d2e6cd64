/*
 * Keeps a set of names and ties each language code to the first name registered for it. A
 * LanguageStrings counts as equal to any string it contains. GetName prefers an English variant
 * and otherwise returns some registered name. The string operators settle null cases first and
 * then defer to Equals.
 */
using System.Collections;
internal class LanguageStrings
{
 /// <summary>
 /// Maps a LanguageID to its name; later names for the same language are ignored.
 /// </summary>
 private Hashtable namesByLanguage = new Hashtable();
/// <summary>
/// Used as a set, with each name stored as both key and value.
/// </summary>
private Hashtable knownNames = new Hashtable();
public LanguageStrings()
{
}
public LanguageStrings(string name)
{
Register(name, LanguageID.English_American);
}
/// <summary>
/// A name already known still gets recorded for a new language, and a language already taken still
/// gets the name added to the known set.
/// </summary>
public void Register(string name,LanguageID language)
{
if(!knownNames.ContainsKey(name))
{
knownNames.Add(name,name);
}
if(!namesByLanguage.ContainsKey(language))
{
namesByLanguage.Add(language,name);
}
}
public bool Contains(string name)
{
return knownNames.ContainsKey(name);
}
public string[] GetKnownNames()
{
string[] names = new string[knownNames.Keys.Count];
int index = 0;
foreach(string name in knownNames.Keys)
{
names[index++]=name;
}
return names;
}
public string GetName()
{
string name = string.Empty;
// Hashtable order is unspecified, so with several English entries the one returned depends on
// enumeration order; with none, the first name enumerated is kept.
foreach(LanguageID language in namesByLanguage.Keys)
{
if(name == string.Empty)
name =(string) namesByLanguage[language];
if(language == LanguageID.English_American)
return (string) namesByLanguage[language];
if(language == LanguageID.English_Australian)
return (string) namesByLanguage[language];
if(language == LanguageID.English_British)
return (string) namesByLanguage[language];
if(language == LanguageID.English_Canadian)
return (string) namesByLanguage[language];
if(language == LanguageID.English_NewZealand)
return (string) namesByLanguage[language];
}
return name;
}
public override int GetHashCode()
{
return base.GetHashCode();
}
/// <summary>
/// Two nulls are equal and one null is unequal; otherwise the result is true only for a registered
/// name, e.g. after Register("Colour", English_British), strings == "Colour" holds.
/// </summary>
public static bool operator ==(LanguageStrings strings,string name)
{
if(((object)strings == null) && (name == null))
return true;
if((object)strings == null || name == null)
return false;
else
return strings.Equals(name);
}
public static bool operator ==(string name,LanguageStrings strings)
{
if((name == null) && ((object)strings == null))
return true;
if(name == null || (object)strings == null)
return false;
else
return strings.Equals(name);
}
public static bool operator !=(LanguageStrings strings,string name)
{
if(((object)strings == null) && (name == null))
return false;
if((object)strings == null || name == null)
return true;
else
return !strings.Equals(name);
}
public static bool operator !=(string name,LanguageStrings strings)
{
if((name == null) && ((object)strings == null))
return false;
if(name == null || (object)strings == null)
return true;
else
return !strings.Equals(name);
}
/// <summary>
/// A string argument tests membership, while string.Equals given this object returns false, so the
/// two directions can differ.
/// </summary>
public override bool Equals(object obj)
{
string name = obj as string;
if(name != null)
return Contains(name);
else
return object.ReferenceEquals(this,obj);
}
internal enum LanguageID
{
English_American = 1033,
English_British = 2057,
English_Australian = 3081,
English_Canadian = 4105,
English_NewZealand = 5129,    
}
}
