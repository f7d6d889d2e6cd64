/*
 * Each getter passes an empty string and a fixed integer to RecordTableEnumerator.b and returns
 * its result unchanged; GetEmptyMessage is the only one that returns null without calling it.
 */
using System.Drawing.Imaging;
using Spire.License;
using System.Runtime;
using System.Security.Permissions;
using System.Security;
using MellaRio.AIR;
using MellaRio.Core;
using CultureInfo = System.Globalization.CultureInfo;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
internal class ErrorMessages : IXmlWriteContext{
public string GetMessageOne(){return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);}
public string GetMessageNine(){return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);}
public string GetMessageNineteen(){return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);}
public string GetMessageFifteen(){return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);}
public string GetMessageSix(){return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);}
/// <summary>
/// Passes exactly the same arguments as GetMessageOne, so the two differ only in name.
/// </summary>
public string GetAlternateMessageOne(){return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);}
public string GetMessageThirteen(){return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);}
public string GetEmptyMessage(){return null;}
}
