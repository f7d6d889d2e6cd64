/*
 * Stores one Context per integer id in the entries table and hands back a WorkbookContext for an
 * id through Resolve. Register first validates the name with ValueConverter4.adtl, then builds a
 * Context from this registry and the workbook and fills in the id, name and target. The other
 * tables are read and replaced through paired getter and setter methods. The constructor creates
 * only entries and cache, so names stays null until SetNames or Names(value) runs, and LoadNames
 * and LoadLabels pass whatever names holds to RelationsReader.aqfn.
 */
using System;
using System.Collections;
class LookupRegistry
{
internal LookupRegistry(EvaluationContext owner)
{
this.Owner = owner;
this.entries = new Hashtable();
this.cache = new Hashtable();
}
internal void Register(WorkbookContext workbook, int id, string name, string target)
{
 int num;
 Context context;
 num = ValueConverter4.adtl(name);
 // A result below 1 rejects the name before any Context is built, and the exception message
 // includes the name.
 if (num < 1)
 {
  throw new ApplicationException("" + name);
 }
 context = new Context(this, workbook);
 context.anhz = id;
 context.ania = name;
 context.anib = target;
 // Hashtable.Add throws ArgumentException for an id that is already registered, so the earlier
 // entry is kept and the new Context is dropped.
 this.entries.Add(id, context);
}
internal WorkbookContext Resolve(int id)
{
 // An unknown id throws ApplicationException instead of returning null.
 if (!this.entries.ContainsKey(id))
 {
  throw new ApplicationException("");
 }
 // The cast assumes every value in entries is a Context, which Register ensures unless
 // Entries(value) has swapped in another table.
 return ((Context)this.entries[id]).anic;
}
internal void SetNames(Hashtable value)
{
 this.names = value;
}
internal Hashtable GetNames()
{
 return this.names;
}
[System.Runtime.CompilerServices.SpecialName]
internal Hashtable Names()
{
 return this.names;
}
[System.Runtime.CompilerServices.SpecialName]
internal void Names(Hashtable value)
{
 this.names = value;
}
[System.Runtime.CompilerServices.SpecialName]
internal Hashtable Indexes()
{
 return this.indexes;
}
[System.Runtime.CompilerServices.SpecialName]
internal void Indexes(Hashtable value)
{
 this.indexes = value;
}
[System.Runtime.CompilerServices.SpecialName]
internal Hashtable Entries()
{
 return this.entries;
}
[System.Runtime.CompilerServices.SpecialName]
internal void Entries(Hashtable value)
{
 this.entries = value;
}
[System.Runtime.CompilerServices.SpecialName]
internal Hashtable Lookup()
{
 return this.lookup;
}
[System.Runtime.CompilerServices.SpecialName]
internal void Lookup(Hashtable value)
{
 this.lookup = value;
}
internal Hashtable GetEntries()
{
 return this.entries;
}
internal void LoadNames(ArrayList list)
{
 // Eight calls in a row pass the same names table and list to aqfn.
 RelationsReader.aqfn(this.names, list, "");
 RelationsReader.aqfn(this.names, list, "");
 RelationsReader.aqfn(this.names, list, "");
 RelationsReader.aqfn(this.names, list, "");
 RelationsReader.aqfn(this.names, list, "");
 RelationsReader.aqfn(this.names, list, "");
 RelationsReader.aqfn(this.names, list, "");
 RelationsReader.aqfn(this.names, list, "");
}
internal void LoadLabels(ArrayList list)
{
 // Six aqfn calls, also writing into names rather than labels.
 RelationsReader.aqfn(this.names, list, "");
 RelationsReader.aqfn(this.names, list, "");
 RelationsReader.aqfn(this.names, list, "");
 RelationsReader.aqfn(this.names, list, "");
 RelationsReader.aqfn(this.names, list, "");
 RelationsReader.aqfn(this.names, list, "");
}
internal EvaluationContext Owner;
Hashtable names;
/// <summary>
/// Keyed by the int id given to Register.
/// </summary>
Hashtable entries;
Hashtable indexes;
internal Hashtable codes;
internal Hashtable labels;
internal Hashtable cache;
internal string prefix;
/// <summary>
/// pending, lookup and items are created with the object, while codes, labels, prefix and indexes
/// start null.
/// </summary>
internal ArrayList pending = new ArrayList();
Hashtable lookup = new Hashtable();
internal ArrayList items = new ArrayList();
}
