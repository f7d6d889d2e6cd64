/*
 * Maintains a PDF resources dictionary: it gives each resource object a name and writes that
 * object into a category sub-dictionary chosen by its wrapper type. ResolveResource is the entry
 * point. It checks a lazily built map from dereferenced objects to names, and on a miss it creates
 * a GUID name, caches it and passes the resource to one Register method. The map is seeded once
 * from the entries stored under one sub-dictionary key, so later lookups use the cache rather than
 * the dictionary. A separate names dictionary supports storing, removing and reverse lookup of
 * named references.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;


internal class PdfResources : PdfDictionary2
{
/// <summary>
/// 获取RD映射并存储进词典中
/// </summary>
private Dictionary<IPdfPrimitive, PdfName> resourceMap;

/// <summary>
/// Every access goes through BuildResourceMap, which builds only once, so the several reads in
/// ResolveResource share one map.
/// </summary>
private Dictionary<IPdfPrimitive, PdfName> ResourceMap
{
get
{
return BuildResourceMap();
}
}

/// <summary>
/// Starts empty; the second constructor replaces it with a stored sub-dictionary when that key is
/// present.
/// </summary>
private PdfDictionary2 names = new PdfDictionary2();

internal PdfResources()
{

}

internal PdfResources(PdfDictionary2 dictionary):
base(dictionary)
{
if(dictionary.ContainsKey2(PdfNamedAction.GetString("字典",19)))
{
names=dictionary.GetItem(PdfNamedAction.GetString("字典",19)) as PdfDictionary2;
}
}

internal PdfName ResolveResource(IPdfWrapper resource)
{
if(resource==null)
{
throw new ArgumentNullException(PdfNamedAction.GetString("fonts",16));
}
// Keying by the wrapped element means two wrappers of the same underlying object share one name.
IPdfPrimitive element=resource.GetElement();
PdfName name=null;
if(ResourceMap.ContainsKey(element))
{
name=ResourceMap[element];
}
// A miss leaves name null. For example, the first call for a font creates a GUID name, caches it
// and writes the font into its sub-dictionary; a second call for the same element returns that
// name without registering again.
if(PdfName.AreEqual(name,null))
{
string text=CreateUniqueName();
name=new PdfName(text);
ResourceMap[element]=name;
RegisterResource(resource,name);
}
return name;
}

/// <summary>
/// 获取经过处理的Page的Resources中的D对象
/// </summary>
internal Dictionary<IPdfPrimitive,PdfName> BuildResourceMap()
{
if(resourceMap==null)
{
resourceMap=new Dictionary<IPdfPrimitive,PdfName>();
// Only this one sub-dictionary seeds the cache; names written to other categories are not loaded
// back.
IPdfPrimitive primitive=GetItem(PdfNamedAction.GetString("字典",17));
if(primitive!=null)
{
PdfReferenceHolder holder=primitive as PdfReferenceHolder;
PdfDictionary2 dictionary=primitive as PdfDictionary2;
if(PdfReferenceHolder.AreNotEqual(holder,null))
{
dictionary=PdfCrossTable.Dereference(primitive) as PdfDictionary2;
}
if(dictionary!=null)
{
foreach(KeyValuePair<PdfName,IPdfPrimitive> entry in dictionary.Entries())
{
// Values are dereferenced so the keys match the elements ResolveResource looks up; if two entries
// resolve to the same object, the later name overwrites the earlier one.
IPdfPrimitive value=PdfCrossTable.Dereference(entry.Value);
PdfName key=entry.Key;
resourceMap[value]=key;
}
}
}
}
return resourceMap;
}

internal void AddResource(string name)
{
if(name==null)
{
throw new ArgumentNullException(PdfNamedAction.GetString("fonts",5));
}
// The array is created and stored on first use; the Contains check keeps each name listed once.
PdfArray array=GetItem(PdfNamedAction.GetString("fonts",5)) as PdfArray;
if(array==null)
{
array=new PdfArray();
base.SetItem(PdfNamedAction.GetString("fonts",5),(IPdfPrimitive)array);
}
PdfName pdfName=new PdfName(name);
if(!array.Contains((IPdfPrimitive)pdfName))
{
array.Add((IPdfPrimitive)pdfName);
}
}

/// <summary>
/// 获取一个唯一的字符串做为对象名
/// </summary>
/// <returns></returns>
private string CreateUniqueName()
{
// The default GUID format gives a 36-character hyphenated string, which makes clashes with
// existing names unlikely.
string name=Guid.NewGuid().ToString();
return name;
}

/// <summary>
/// 把PdfFonts中的对应的D对象添加的对象字典中
/// </summary>
private void RegisterResource(IPdfWrapper resource,PdfName name)
{
PdfFontBase font=resource as PdfFontBase;
// A font whose Name is blank skips font registration and falls through to the later type checks;
// the first matching type wins, so at most one sub-dictionary is written.
if(font!=null&&font.Name.Trim().Length>0)
{
RegisterFont(font,name);
return;
}
PdfTemplate template=resource as PdfTemplate;
if(template!=null)
{
RegisterTemplate(template,name);
return;
}
PdfImage image=resource as PdfImage;
if(image!=null)
{
RegisterImage(image,name);
return;
}
PdfBrush brush=resource as PdfBrush;
if(brush!=null)
{
RegisterBrush(brush,name);
return;
}
PdfGraphicsState state=resource as PdfGraphicsState;
if(state!=null)
{
RegisterGraphicsState(state,name);
return;
}
PdfColorSpaces colorSpace=resource as PdfColorSpaces;
if(colorSpace!=null)
{
RegisterColorSpace(colorSpace,name);
return;
}
PdfDictionary2 dictionary=resource as PdfDictionary2;
if(dictionary!=null)
{
RegisterDictionary(dictionary,name);
}
}

/// <summary>
/// 当添加字体的时候在相应的D对象字典中添加这些字体的字体D对象
/// </summary>
internal void RegisterFont(PdfFontBase font,PdfName name)
{
PdfDictionary2 dictionary=null;
// The existing entry may be a direct dictionary or an indirect reference; a reference is resolved
// so the new font lands in the stored dictionary.
IPdfPrimitive primitive=GetItem(PdfNamedAction.GetString("字典",2));
if(primitive==null)
{
dictionary=new PdfDictionary2();
base.SetItem(PdfNamedAction.GetString("字典",2),(IPdfPrimitive)dictionary);
}
else
{
PdfReferenceHolder holder=primitive as PdfReferenceHolder;
dictionary=primitive as PdfDictionary2;
if(PdfReferenceHolder.AreNotEqual(holder,null))
{
dictionary=PdfCrossTable.Dereference(primitive) as PdfDictionary2;
}
}
// Stores a reference holder to the element rather than the element itself; an existing entry with
// the same name is overwritten.
dictionary.SetItem(name,(IPdfPrimitive)new PdfReferenceHolder(((IPdfWrapper)font).GetElement()));
}

internal void SetNamedValue(string key,PdfReferenceHolder value)
{
names.SetItem(key,(IPdfPrimitive)value);
// Storing names again after each change keeps the in-memory sub-dictionary attached to this
// dictionary, even when it started empty.
base.SetItem(PdfNamedAction.GetString("字典",5),(IPdfPrimitive)names);
}

/// <summary>
/// 删除对象字典中指定的键值对
/// </summary>
internal void AddNameReference(string key)
{
names.RemoveKey(key);
base.SetItem(PdfNamedAction.GetString("字典",10),(IPdfPrimitive)names);
}

internal string FindNameByItem(IPdfPrimitive item)
{
string result="";
// Linear scan that returns the first key whose value Equals item, or an empty string when none
// match.
foreach(PdfName key in names.Keys())
{
if(names.GetItem(key).Equals((object)item))
{
result=key.GetValue();
break;
}
}
return result;
}

internal string FindNameByString(string name)
{
string result="";
foreach(PdfName key in names.Keys())
{
IPdfPrimitive item=names.GetItem(key);
PdfDictionary2 dictionary=null;
if(item is PdfDictionary2)
{
dictionary=item as PdfDictionary2;
}
else if(item is PdfReferenceHolder)
{
// Indirect values are resolved so referenced dictionaries are searched too; other value types are
// skipped.
dictionary=(item as PdfReferenceHolder).GetObject() as PdfDictionary2;
}
// A match requires that entry to be a PdfString with exactly the given value.
if(dictionary!=null
&&dictionary.GetItem(PdfNamedAction.GetString("字典",0)) is PdfString
&&(dictionary.GetItem(PdfNamedAction.GetString("字典",0)) as PdfString).GetValue()==name)
{
result=key.GetValue();
break;
}
}
return result;
}

/// <summary>
/// 对象字典中的对应的D对象
/// </summary>
private void RegisterTemplate(PdfTemplate template,PdfName name)
{
PdfDictionary2 dictionary=null;
// Unlike RegisterFont, an existing value that neither is a dictionary nor resolves to one is
// replaced by a new empty dictionary.
if(GetItem(PdfNamedAction.GetString("字典",12)) is PdfReferenceHolder)
{
dictionary=(GetItem(PdfNamedAction.GetString("字典",12)) as PdfReferenceHolder).GetObject() as PdfDictionary2;
}
else
{
dictionary=GetItem(PdfNamedAction.GetString("字典",12)) as PdfDictionary2;
}
if(dictionary==null)
{
dictionary=new PdfDictionary2();
base.SetItem(PdfNamedAction.GetString("字典",12),(IPdfPrimitive)dictionary);
}
dictionary.SetItem(name,(IPdfPrimitive)new PdfReferenceHolder(((IPdfWrapper)template).GetElement()));
}

/// <summary>
/// 对象字典中的对应的I对象
/// </summary>
private void RegisterImage(PdfImage image,PdfName name)
{
PdfDictionary2 dictionary=GetItem(PdfNamedAction.GetString("字典",9)) as PdfDictionary2;
PdfReferenceHolder holder=GetItem(PdfNamedAction.GetString("字典",9)) as PdfReferenceHolder;
PdfDictionary2 referenced=new PdfDictionary2();
// When the entry is an indirect reference, its entries are copied into a new direct dictionary
// that replaces it; otherwise referenced stays empty and the copy loop does nothing.
if(dictionary==null&&PdfReferenceHolder.AreNotEqual(holder,null))
{
referenced=holder.GetObject() as PdfDictionary2;
}
if(dictionary==null)
{
dictionary=new PdfDictionary2();
base.SetItem(PdfNamedAction.GetString("字典",9),(IPdfPrimitive)dictionary);
foreach(KeyValuePair<PdfName,IPdfPrimitive> entry in referenced.Entries())
{
dictionary.SetItem(entry.Key,(IPdfPrimitive)(entry.Value as PdfReferenceHolder));
}
}
dictionary.SetItem(name,(IPdfPrimitive)new PdfReferenceHolder(((IPdfWrapper)image).GetElement()));
}

/// <summary>
/// 对象字典中的对应的P对象
/// </summary>
private void RegisterBrush(PdfBrush brush,PdfName name)
{
// A brush without an element registers nothing, although ResolveResource has already cached its
// name.
IPdfPrimitive element=(brush as IPdfWrapper).GetElement();
if(element==null)
{
return;
}
// Only a direct dictionary is reused here; any other stored value is replaced by a new dictionary.
PdfDictionary2 dictionary=GetItem(PdfNamedAction.GetString("字典",0)) as PdfDictionary2;
if(dictionary==null)
{
dictionary=new PdfDictionary2();
base.SetItem(PdfNamedAction.GetString("字典",0),(IPdfPrimitive)dictionary);
}
dictionary.SetItem(name,(IPdfPrimitive)new PdfReferenceHolder(element));
}

/// <summary>
/// 对象字典中的对应的S对象
/// </summary>
private void RegisterGraphicsState(PdfGraphicsState state,PdfName name)
{
IPdfPrimitive element=((IPdfWrapper)state).GetElement();
if(element==null)
{
return;
}
PdfDictionary2 dictionary=GetItem(PdfNamedAction.GetString("字典",4)) as PdfDictionary2;
if(dictionary==null)
{
dictionary=new PdfDictionary2();
base.SetItem(PdfNamedAction.GetString("字典",4),(IPdfPrimitive)dictionary);
}
dictionary.SetItem(name,(IPdfPrimitive)new PdfReferenceHolder(element));
}

/// <summary>
/// 对象字典中的对应的CS对象
/// </summary>
internal void RegisterColorSpace(PdfColorSpaces colorSpace,PdfName name)
{
PdfDictionary2 dictionary=null;
// Uses the same create-or-dereference steps as RegisterFont, under its own key.
IPdfPrimitive primitive=GetItem(PdfNamedAction.GetString("字典",1));
if(primitive==null)
{
dictionary=new PdfDictionary2();
base.SetItem(PdfNamedAction.GetString("字典",1),(IPdfPrimitive)dictionary);
}
else
{
PdfReferenceHolder holder=primitive as PdfReferenceHolder;
dictionary=primitive as PdfDictionary2;
if(PdfReferenceHolder.AreNotEqual(holder,null))
{
dictionary=PdfCrossTable.Dereference(primitive) as PdfDictionary2;
}
}
dictionary.SetItem(name,(IPdfPrimitive)new PdfReferenceHolder(((IPdfWrapper)colorSpace).GetElement()));
}

/// <summary>
/// 对象字典中的对应的D对象
/// </summary>
internal void RegisterDictionary(PdfDictionary2 resource,PdfName name)
{
PdfDictionary2 dictionary=null;
// Uses the key that BuildResourceMap reads, so entries written here are among those that can be
// loaded into the cache.
IPdfPrimitive primitive=GetItem(PdfNamedAction.GetString("字典",17));
if(primitive==null)
{
dictionary=new PdfDictionary2();
base.SetItem(PdfNamedAction.GetString("字典",17),(IPdfPrimitive)dictionary);
}
else
{
PdfReferenceHolder holder=primitive as PdfReferenceHolder;
dictionary=primitive as PdfDictionary2;
if(PdfReferenceHolder.AreNotEqual(holder,null))
{
dictionary=PdfCrossTable.Dereference(primitive) as PdfDictionary2;
}
}
dictionary.SetItem(name,(IPdfPrimitive)new PdfReferenceHolder(((IPdfWrapper)(object)resource).GetElement()));
}

internal void RemoveResource(string name)
{
IPdfPrimitive key=null;
foreach(KeyValuePair<IPdfPrimitive,PdfName> entry in resourceMap)
{
// Compares against a new PdfName built from the string; only the first match is taken.
if(PdfName.AreEqual(entry.Value,new PdfName(name)))
{
key=entry.Key;
break;
}
}
if(key!=null)
{
// Only the cached mapping is removed; the sub-dictionary entry stays, and a later ResolveResource
// for that element gets a new GUID name.
resourceMap.Remove(key);
}
}

}
