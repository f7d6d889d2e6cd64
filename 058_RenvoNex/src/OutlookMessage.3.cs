internal
sealed
partial
class
OutlookMessage
 : RecordTableBase
, IPathResolver
, IAttachmentHost
, System.ICloneable
, System.IDisposable
, RenvoNex.Outlook.IOutlookMessageImpl
{
private void AddEvaluationWarning()
{
this.ValidateLicense();
// The evaluation warning is added only when IsLicenseValid returns true after ValidateLicense has
// run; otherwise the body is left untouched.
if(!this.IsLicenseValid())
{
return;
}
string warning = "Evaluation Warning: This message was created and sent with RenvoNex for .NET.";
string body = GetBodyText();
body = !string.IsNullOrEmpty(body) ? body : string.Empty;
// The check keeps repeated saves from stacking copies of the warning, because SaveToStream calls
// this method on every save.
if(body.Contains(warning))
{
return;
}
RenvoNex.Outlook.OutlookContentType contentType = ((RenvoNex.Outlook.IOutlookMessageImpl)this).OutlookType;
if(contentType == RenvoNex.Outlook.OutlookContentType.Html || contentType == RenvoNex.Outlook.OutlookContentType.Rtf)
{
body = ((RenvoNex.Outlook.IOutlookMessageImpl)this).BodyHtml;
// The tag is searched in a lowercased copy and the index is used on the original string. The last
// "<body" is taken, then the first ">" after it. For "<html><body class=x>hi", "<body" is at 6,
// ">" is at 19, and the warning is inserted at 20.
int index2 = body.ToLower().LastIndexOf("<body");
if(index2 > -1)
{
index2 = body.IndexOf(">",index2);
}
// If there is no "<body", or no ">" after it, the index stays negative and the paragraph is
// inserted at offset 0.
int insertAt = index2 < 0 ? 0 : index2 + 1;
body = body.Insert(insertAt,string.Format("\r\n<p style=\"color:red;font-size:12pt;\">{0}</p>\r\n",warning));
SetBodyContent(body,((RenvoNex.Outlook.IOutlookMessageImpl)this).OutlookType);
// The new HTML is encoded with the message's CodePage, and the same bytes are written under each
// key that already exists in the record table or the recipient table. No entry is created where
// one is missing.
byte[] buffer = System.Text.Encoding.GetEncoding(CodePage).GetBytes(body);
if(GetRecords().ContainsKey(269680898L))
{
GetRecords().EntryByKey(269680898L).SetData(buffer);
}
if(RecipientProperties().ContainsKey(269680898L))
{
RecipientProperties().EntryByKey(269680898L).SetData(buffer);
}
if(GetRecords().ContainsKey(269680670L))
{
GetRecords().EntryByKey(269680670L).SetData(buffer);
}
return;
}
// For plain text the warning becomes a first line above the existing body.
body = (warning + "\r\n" + body);
SetBodyContent(body,((RenvoNex.Outlook.IOutlookMessageImpl)this).OutlookType);
}
internal static
OutlookMessage
CreateFromProperties(PropertyTable properties, bool removeNamedProperties)
{
if(properties == null)
{
throw (new System.ArgumentNullException("properties"));
}
// The code page is read before the empty check. Without an InternetCodePage entry it defaults to
// the ASCII code page.
int codePage = properties.ContainsKey(Constants.InternetCodePage) ? properties.EntryByKey(Constants.InternetCodePage).ReadInt32() : System.Text.Encoding.ASCII.CodePage;
if(properties.Count == 0)
{
throw (new System.ArgumentException("properties should not be empty."));
}
if(removeNamedProperties)
{
long[] keys = new long[properties.Count];
properties.GetKeys().CopyTo(keys,0);
for(int index = 0; index < keys.Length; index++)
{
long key = keys[index];
// The upper 16 bits of a key are its id. Ids 32768 to 65534 are dropped, so key 0x8001001F gives
// 0x8001 = 32769 and is removed. The keys are copied first so that removal does not change the
// collection being walked.
if(key >> 16 >= 32768L && key >> 16 <= 65534L)
{
properties.RemoveKey(key);
}
}
}
OutlookMessage message = new OutlookMessage(properties);
System.Collections.IDictionaryEnumerator enumerator = properties.GetEnumerator();
try
{
while(enumerator.MoveNext())
{
System.Collections.DictionaryEntry item = (System.Collections.DictionaryEntry)enumerator.Current;
PropertyItem property = (PropertyItem)item.Value;
if(property.Bytes() == null)
{
continue;
}
// Only items whose text starts with the substorage prefix are re-saved as text or bytes; kind 30
// is decoded with the code page and kind 31 is read as Unicode.
if(property.Text().StartsWith("__substg1.0_"))
{
switch(property.Kind())
{
case 30:
{
System.Text.Encoding encoding;
try
{
encoding = System.Text.Encoding.GetEncoding(codePage);
}
catch(System.NotSupportedException)
{
// If the internet code page is not supported, MessageCodePage, or ASCII when that is absent,
// replaces it for both the encoding and DecodeString.
codePage = (properties.ContainsKey(Constants.MessageCodePage) ? properties.EntryByKey(Constants.MessageCodePage).ReadInt32() : System.Text.Encoding.ASCII.CodePage);
encoding = System.Text.Encoding.GetEncoding(codePage);
}
message.SaveText(message.propertyTable, (PropertyBag)message.propertyWriter, (long)item.Key, property.DecodeString(codePage) ?? string.Empty, encoding);
break;
}
case 31:
message.SaveText(message.propertyTable, (PropertyBag)message.propertyWriter, (long)item.Key, property.ReadString() ?? string.Empty, System.Text.Encoding.Unicode);
break;
default:
message.SaveBytes(message.propertyTable, (PropertyBag)message.propertyWriter, (long)item.Key, property.Bytes(), 50391559L);
break;
}
}
// Items with empty text keep their raw bytes for kinds 258 and 4354. Any other item is copied into
// the writer's records only if its bytes are exactly 8 long.
if(property.Text() == string.Empty)
{
if(property.Kind() == 258 || property.Kind() == 4354)
{
message.SaveBytes(message.propertyTable, (PropertyBag)message.propertyWriter, (long)item.Key, property.Bytes(), 50391559L);
}
else if((item.Value as PropertyItem).Bytes().Length == 8)
{
message.propertyWriter.GetRecords().Add(item.Key, item.Value);
}
}
}
}
finally
{
System.IDisposable disposable = enumerator as System.IDisposable;
if(disposable != null)
{
disposable.Dispose();
}
}
message.EnsureRootStorage();
return message;
}
PropertyValue IPathResolver.Resolve(string path)
{
this.ThrowIfDisposed();
// Resolution goes through the shared factory instance; this object only supplies the disposal
// check.
return EntryFactory.GetInstance().Resolve(path);
}
public
object
Clone()
{
this.ThrowIfDisposed();
// The copy is made by saving to memory and loading back, so the clone also passes through
// AddEvaluationWarning.
System.IO.MemoryStream stream = new System.IO.MemoryStream();
try
{
((RenvoNex.Outlook.IOutlookMessageImpl)this).SaveToStream(stream);
OutlookMessage copy = OutlookMessage.LoadFromStream2(stream);
stream.Close();
return copy;
}
finally
{
System.IDisposable disposable = stream;
disposable.Dispose();
}
}
void
RenvoNex.Outlook.IOutlookMessageImpl.SaveToStream(System.IO.Stream stream)
{
this.ThrowIfDisposed();
if(stream == null)
{
throw (new System.ArgumentNullException("stream"));
}
this.AddEvaluationWarning();
CompoundFile compoundFile = new CompoundFile(new System.Guid("{00020d0b-0000-0000-c000-000000000046}"));
// An existing storage is copied into the new root before any property streams are written.
if(Storage() != null)
{
compoundFile.RootStorage().Add(Storage().GetName(), Storage().GetContent());
}
if(((RenvoNex.Outlook.IOutlookMessageImpl)this).OutlookHeaders != null && ((RenvoNex.Outlook.IOutlookMessageImpl)this).OutlookHeaders.Count != 0)
{
// Transport headers are serialized as Unicode and handed to Process before the property streams
// are emitted.
Process(new PropertyItem(Constants.TransportHeaders, System.Text.Encoding.Unicode.GetBytes(outlookHeaders.ToHeaderString())));
}
System.Collections.IEnumerator keys = propertyTable.GetKeys().GetEnumerator();
try
{
while(keys.MoveNext())
{
long key = (long)keys.Current;
// The stream name is the key as 8 hex digits, and the low 16 bits give the kind: key 0x0037001F
// gives "__substg1.0_0037001F" with kind 0x001F.
string streamName = string.Format("__substg1.0_{0:X8}", key);
AlertKind kind = (AlertKind)(key & 65535L);
switch(kind)
{
case AlertKind.MultipleString8:
case AlertKind.MultipleUnicode:
{
PropertyItem target = propertyTable.EntryByKey(key);
int sourceCount = GetRecords().EntryByKey(key).ChildList().Count;
// An empty value list is filled from GetRecords, which must then hold an entry for the same key.
if(target.ChildList().Count == 0)
{
for(int index = 0; index < sourceCount; index++)
{
target.ChildList().Add(GetRecords().EntryByKey(key).ChildList()[index]);
}
}
System.Text.Encoding encoding = kind != AlertKind.MultipleUnicode ? System.Text.Encoding.GetEncoding(CodePage) : System.Text.Encoding.Unicode;
using(System.IO.MemoryStream lengths = new System.IO.MemoryStream())
{
int valueIndex = 0;
foreach(object value in target.ChildList())
{
string text = value as string ?? string.Empty;
// Each value gets a terminating null before encoding; "ab" in Unicode becomes 6 bytes. Each length
// is written as 4 bytes into the index stream, and the value goes to its own "-index" substream.
byte[] data = encoding.GetBytes(text + "\0");
lengths.Write(System.BitConverter.GetBytes(data.Length), 0, 4);
compoundFile.RootStorage().AddStream(string.Format("{0}-{1:X8}", streamName, valueIndex), new System.IO.MemoryStream(data));
valueIndex++;
}
compoundFile.RootStorage().AddStream(streamName, new System.IO.MemoryStream(lengths.ToArray()));
}
break;
}
case AlertKind.MultipleBinary:
{
PropertyItem target = propertyTable.EntryByKey(key);
int sourceCount = GetRecords().EntryByKey(key).ChildList().Count;
if(target.ChildList().Count == 0)
{
for(int index = 0; index < sourceCount; index++)
{
target.ChildList().Add(GetRecords().EntryByKey(key).ChildList()[index]);
}
}
using(System.IO.MemoryStream lengths = new System.IO.MemoryStream())
{
int valueIndex = 0;
foreach(object value in target.ChildList())
{
byte[] data = value as byte[];
// Values that are not byte arrays are skipped without advancing valueIndex, so substream numbers
// stay consecutive. Binary lengths take 8 bytes each.
if(data == null)
{
continue;
}
lengths.Write(System.BitConverter.GetBytes((long)data.Length), 0, 8);
compoundFile.RootStorage().AddStream(string.Format("{0}-{1:X8}", streamName, valueIndex), new System.IO.MemoryStream(data));
valueIndex++;
}
compoundFile.RootStorage().AddStream(streamName, new System.IO.MemoryStream(lengths.ToArray()));
}
break;
}
default:
compoundFile.RootStorage().AddStream(streamName, new System.IO.MemoryStream(propertyTable.EntryByKey(key).Bytes()));
break;
}
}
}
finally
{
System.IDisposable disposable = keys as System.IDisposable;
if(disposable != null)
{
disposable.Dispose();
}
}
for(int recipientIndex = 0; recipientIndex < this.Recipients.Count; recipientIndex++)
{
// Recipient storages are numbered by list position in 8 hex digits.
compoundFile.RootStorage().Add(string.Format("__recip_version1.0_#{0:X8}",recipientIndex),((object)this.Recipients[recipientIndex] as MapiRecipient).GetValue());
}
for(int attachmentIndex = 0; attachmentIndex < this.Attachments.Count; attachmentIndex++)
{
MsgAttachment attachment = (object)this.Attachments[attachmentIndex] as MsgAttachment;
// The storage number falls back to the list position unless the attachment carries an AttachNumber
// property.
int attachmentNumber = attachmentIndex;
if(attachment.GetRecords().ContainsKey(Constants.AttachNumber))
{
attachmentNumber = attachment.GetRecords().EntryByKey(Constants.AttachNumber).ReadInt32();
}
string storageName = string.Format("__attach_version1.0_#{0:X8}",attachmentNumber);
compoundFile.RootStorage().Add(storageName, this.Attachments[attachmentIndex].Content);
if(attachment.GetEmbeddedObject() != null)
{
((StreamStorage)compoundFile.RootStorage()[storageName]).Remove("__substg1.0_3701000D");
// For an embedded object, that stream is removed from the attachment storage. HasStorage then
// chooses between WriteRecipients and WriteAttachments to fill the storage.
if(!attachment.GetEmbeddedObject().HasStorage())
{
this.WriteRecipients(compoundFile.RootStorage()[storageName] as StreamStorage, attachment.GetEmbeddedObject());
}
else
{
this.WriteAttachments(compoundFile.RootStorage()[storageName] as StreamStorage, attachment.GetEmbeddedObject());
}
}
}
// The property store stream is added last, after every substream and substorage, and then the
// whole file is written to the caller's stream.
compoundFile.RootStorage().Add(PropertyStore().VersionKey(), PropertyStore().GetStream());
compoundFile.SaveToStream(stream);
}
internal static
OutlookMessage
CreateWithRecipients(MailMessage2 message, DataTypeResolver[] resolvers)
{
OutlookMessage result = FromMessageSource(message);
// The message is built from the source first, and only then is its storage written using the
// resolvers.
result.WriteMessageStorage(resolvers);
return result;
}
}
