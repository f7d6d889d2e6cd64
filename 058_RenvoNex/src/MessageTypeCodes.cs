/*
 * Declares named byte constants for zero through eight and for 255. Because they are const, code
 * that reads them compiles in the literal value rather than a reference to the field.
 */
using System.Web;
using System.Net.Cache;
using System.Net.Mime;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.Mail;

using System.Security.AccessControl;
using System.IO.Compression;

using System.Resources;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

internal class MessageTypeCodes
{
  internal const byte ValueTwo = 2;
  internal const byte ValueMaxByte = 255;
  internal const byte ValueOne = 1;
  internal const byte ValueFour = 4;
  internal const byte ValueFive = 5;
  internal const byte ValueSeven = 7;
  internal const byte ValueZero = 0;
  internal const byte ValueEight = 8;
  internal const byte ValueSix = 6;
  internal const byte ValueThree = 3;
}
