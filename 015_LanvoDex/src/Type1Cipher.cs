#pragma warning disable 1591

using System;using System.Collections.Generic;using System.Text;using System.Linq;using System.IO;using System.Diagnostics;using System.Xml;using System.Resources;using LanvoDex.Graphics;internal class Type1Cipher{private const int Multiplier=52845;private const int Increment=22719;private int state;public Type1Cipher(Mode mode){var selected=mode;switch(selected){case Mode.Eexec:state=55665;break;case Mode.Charstring:state=4330;break;}}public byte Encrypt(byte value){byte result;byte mask=(byte)(state>>8);result=(byte)(value^mask);state=(value+state)*0xCE6D+0x58BF&0xFFFF;return
result;}public byte Decrypt(byte value){byte result;byte mask=(byte)(state>>8);result=(byte)(value^mask);state=(result+state)*0xCE6D+0x58BF&0xFFFF;return
result;}internal enum Mode{Eexec,Charstring}}
