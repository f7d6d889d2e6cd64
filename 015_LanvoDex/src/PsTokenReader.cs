#pragma warning disable 1591

using System;using System.Collections.Generic;using System.Text;using System.Linq;using System.IO;using System.Diagnostics;using LanvoDex.General.Paper.Font.PostScript.Objects;using LanvoDex.Security;using Spire.License;using LanvoDex.Graphics;using LanvoDex.Actions;internal class PsTokenReader:ByteCursor{public PsTokenReader(SegmentedBuffer buffer):base(buffer){}public PSObjectTypeEnum ReadObjectType(){byte value=source[position];if(value<=0x1f)return
PSObjectTypeEnum.Name;else
return
PSObjectTypeEnum.Int;}public int ReadInteger(){int next;byte value=source[position];if(value>=0x20&&value<=0xf6)return(value-0x8b);else
if(value>=0xf7&&value<=0xfa){if(position+1>=source.CurrentLength())return
0;next=source[++position];return((value-0xf7)*256+next+108);}else
if(value>=0xfb&&value<=0xfe){if(position+1>=source.CurrentLength())return
0;next=source[++position];return-((value-0xfb)*256)-next-108;}else
if(value==0xff){if(position+4>=source.CurrentLength())return
0;byte first=source[++position];byte second=source[++position];byte third=source[++position];byte fourth=source[++position];return(int)((first<<24)|(second<<16)|(third<<8)|fourth);}else
throw
new
ParsingFailureException(PdfNamedAction.b("",16));}public double ReadReal(){return
0;}public string ReadName(){byte value=source[position];if(value>0x1f)throw
new
ParsingFailureException(PdfNamedAction.b("",18));switch(value){case 1:return
PdfNamedAction.b("",18);case 3:return
PdfNamedAction.b("",18);case 4:return
PdfNamedAction.b("",18);case 5:return
PdfNamedAction.b("",18);case 6:return
PdfNamedAction.b("",18);case 7:return
PdfNamedAction.b("",18);case 8:return
PdfNamedAction.b("",18);case 9:return
PdfNamedAction.b("",18);case 10:return
PdfNamedAction.b("",18);case 11:return
PdfNamedAction.b("",18);case 12:if(position+1>=source.CurrentLength())return
PdfNamedAction.b("",18);position++;int next=source[position];switch(next){case 0:return
PdfNamedAction.b("",18);case 1:return
PdfNamedAction.b("",18);case 2:return
PdfNamedAction.b("",18);case 6:return
PdfNamedAction.b("",18);case 7:return
PdfNamedAction.b("",18);case 12:return
PdfNamedAction.b("",18);case 16:return
PdfNamedAction.b("",18);case 17:return
PdfNamedAction.b("",18);case 33:return
PdfNamedAction.b("",18);default:return
PdfNamedAction.b("",18);}case 13:return
PdfNamedAction.b("",18);case 14:return
PdfNamedAction.b("",18);case 21:return
PdfNamedAction.b("",18);case 22:return
PdfNamedAction.b("",18);case 30:return
PdfNamedAction.b("",18);case 31:return
PdfNamedAction.b("",18);default:return
PdfNamedAction.b("",18);}}}
