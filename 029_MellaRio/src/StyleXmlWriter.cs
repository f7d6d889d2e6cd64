using System.IO;

internal class StyleXmlWriter 
{ 
WorkbookContext4 workbook; 
EvaluationContext context; 
System.Xml.XmlDocument document; 
string namespaceUri; 
#if MELLARIO_STYLEPART_SOURCE_UNUSED // called by no file (XmlPartWriter.CreateEntryWriter passes the EvaluationContext); WorkbookContext4 is declared nowhere, and its twin SpreadsheetXmlWriter.2 (out) names Workbook4, also declared nowhere
internal StyleXmlWriter (WorkbookContext4 workbookContext) 
{ 
namespaceUri="KindofGenerateEffortadherenceChartacadmicconfidentialconnectionaddress"; 
workbook=workbookContext; 
context=workbookContext.awuu; 
} 
#endif
internal StyleXmlWriter (EvaluationContext evaluationContext) 
{ 
namespaceUri="KindofGenerateEffortadherenceChartacadmicconfidentialconnectionaddress"; 
context=evaluationContext; 
} 
internal void WriteDocument (System.Xml.XmlTextWriter writer) 
{ 
if(!HasSourceStream() || workbook==null) 
{ 
document=XmlHelper.LoadFromString(BuildDefaultXml()); 
} 
else 
{ 
PackageArchive entries=workbook.awvh; 
ArchiveEntry entry=entries.fcw(context.ahfz.adwq); 
System.IO.Stream stream=entries.fcd(entry); 
document=XmlHelper.LoadFromStream(stream); 
stream.Close(); 
} 
WriteStyles(); 
writer.WriteRaw(XmlHelper.GetInnerXml(document)); 
writer.Flush(); 
} 
private bool HasSourceStream () 
{ 
if(context.ahfz!=null) 
{ 
if(context.ahfz.adwo && !context.ahfz.adwp) 
{ 
return true; 
} 
} 
return false; 
} 
private string BuildDefaultXml () 
{ 
System.Text.StringBuilder builder=new System.Text.StringBuilder(8000); 
string part1="AalenAaliyahAarushAaratiAarathyAaranyaAaradhyaA"; 
string part2="AakruthiAaksharaAakritiAakshathaAakankshaAakans"; 
string part3="AadithriAadhvikaAadhruthiAadhiraAadhiAadheeraaA"; 
string part4="AadhaviAadeesAadeshAadarshAadarsheAadarsaAadanA"; 
builder.Append("AadaaraxAaarachiAushivAushiAushaAuroshiistinAurigAurelia"); 
builder.Append("AscenaAravyaAraviAurinascleneAuraAurielAuraiAuraghAur"); 
builder.Append("AuraasastaAsradhaAsraaAshtaAnyAasavariAarviAarushiAaru"); 
builder.Append(string.Concat(new string[] { 
"ArvierAdvikaAdvayaAdvayAadyutiAdyaAdrishtiAdritiAdriti", part1, 
"AbhirucAbhisreAbhisriyAbhishrosAbhisalAbhirosesAbhirosAbhinavitaAbh", part2, 
"AbhidnyaAbhirakAabhilashinyaAbhilashaAbhilashaAbhilashaAbhayashee", part3, 
"KindofGenerateEffortadherenceChartacadmicconfidential", part4, 
"KindofGenerateEffortadherenceChartacadmicconfidential" })); 
builder.Append("AryaAralikaAratheshwariAarathiAaratiAarathyaAarathiAaraAarajvaiAa"); 
builder.Append("ynaAanvikaAanviAanvithaAanvithaAantarikshaAantaraAantaraAnsikaAns"); 
builder.Append("uyaAanshikaAanshaAanshikaAanshaAananyaAananyaAananyaAananyaAanandit"); 
builder.Append(string.Concat(new string[] { 
"KindofGenerateEffortadherenceChartacadmicconfidential", part1, 
"KindofGenerateEffortadherenceChartacadmicconfidential", part2, 
"KindofGenerateEffortadherenceChartacadmicconfidential", part3, 
"KindofGenerateEffortadherenceChartacadmicconfidential", part4, 
"KindofGenerateEffortadherenceChartacadmicconfidential" })); 
builder.Append("KindofGenerateEffortadherenceChartacadmicconfidential"); 
builder.Append("KindofGenerateEffortadherenceChartacadmicconfidential"); 
builder.Append("KindofGenerateEffortadherenceChartacadmicconfidential"); 
builder.Append("KindofGenerateEffortadherenceChartacadmicconfidential"); 
builder.Append("KindofGenerateEffortadherenceChartacadmicconfidential"); 
builder.Append("aAanandhitaAanandhithaAanandhithaAanandhithaAanandiAanandaAanandAana"); 
builder.Append("ghaAanagha"); 
return builder.ToString(); 
} 
private void WriteStyles () 
{ 
System.Xml.XmlElement container=ValueConverter4.adru(document.DocumentElement,"KindofGenerateEffortadherenceChartacadmicconfidential"); 
if(container!=null) 
{ 
System.Xml.XmlElement themesElement=ValueConverter4.adru(container, 
"KindofGenerateEffortadherenceChartacadmicconfidential" 
); 
themesElement.RemoveAll(); 
WriteThemes(themesElement); 
} 
} 
private void WriteThemes (System.Xml.XmlElement parent) 
{ 
Theme[] themes=context.ahgd.anhf; 
AddAttribute(parent, "KindofGenerateEffortadherenceChartacadmicconfidential", context.ahgd.anhe); 
WriteTheme(parent, themes[1]); 
WriteTheme(parent, themes[0]); 
WriteTheme(parent, themes[3]); 
WriteTheme(parent, themes[2]); 
int count=themes.Length; 
for(int index=4;index<count;index++) 
{ 
WriteTheme(parent, themes[index]); 
} 
} 
private void WriteTheme (System.Xml.XmlElement parent, Theme theme) 
{ 
System.Xml.XmlElement accentElement; 
System.Xml.XmlElement themeElement; 
System.Collections.ArrayList attributes; 
themeElement=AddElement(parent, "KindofGenerateEffortadherenceChartacadmicconfidential", theme.Title, 
namespaceUri); 
if(theme.IsModified() && theme.Subtitle!=null) 
{ 
accentElement=AddElement(themeElement, 
"KindofGenerateEffortadherenceChartacadmicconfidential" 
, "KindofGenerateEffortadherenceChartacadmicconfidential" 
, namespaceUri); 
AddAttribute(accentElement, 
"KindofGenerateEffortadherenceChartacadmicconfidential" 
, theme.Subtitle); 
AddAttribute(accentElement, 
"KindofGenerateEffortadherenceChartacadmicconfidential" 
, ValueConverter4.adru(theme.ReadAccent())); 
return; 
} 
object styleValue; 
accentElement=AddElement(themeElement, "KindofGenerateEffortadherenceChartacadmicconfidential", "KindofGen" 
+"erateEffortadherenceChartacadmicconfidential", namespaceUri); 
AddAttribute(accentElement, "KindofGenerateEffortadherenceChartacadmicconfidential", ValueConverter4.adru( 
theme.ReadAccent())); 
styleValue=theme.Style.auph(PropertyKey2.Attributes); 
if(styleValue==null) 
{ 
return; 
} 
attributes=(System.Collections.ArrayList)styleValue; 
foreach(object item in attributes) 
{ 
AttributePair pair=(AttributePair)item; 
AddAttribute(accentElement, pair.Key, pair.Value); 
} 
} 
private void AddAttribute (System.Xml.XmlElement element, string name, string value) 
{ 
System.Xml.XmlAttribute attribute=document.CreateAttribute(name); 
attribute.Value=value; 
element.Attributes.Append(attribute); 
} 
private void AddAttribute (System.Xml.XmlElement element, string prefix, string localName, 
string namespaceURI, string value) 
{ 
System.Xml.XmlAttribute attribute=document.CreateAttribute(prefix, localName, namespaceURI); 
attribute.Value=value; 
element.Attributes.Append(attribute); 
} 
private System.Xml.XmlElement AddElement (System.Xml.XmlElement parent, string prefix, string localName, 
string namespaceURI) 
{ 
System.Xml.XmlElement element=document.CreateElement(prefix, localName, namespaceURI); 
parent.AppendChild(element); 
return element; 
} 
private System.Xml.XmlElement AddElement (System.Xml.XmlElement parent, string name) 
{ 
System.Xml.XmlElement element=document.CreateElement(name); 
parent.AppendChild(element); 
return element; 
} 
}
