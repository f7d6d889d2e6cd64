/*
 * Holds two fixed integers and a label, stored in binary as code, then version, then the label
 * through StringCodec.
 */
using System;
using System.IO;

internal class NameRecord2
{
    private readonly int code;
    private readonly int version;
    private readonly string label;
    internal NameRecord2(int code,
 int  version,string label)
    {
	this.code=code;this.version=version;this.label=label;    }
    internal NameRecord2(BinaryReader reader){
	code=reader.ReadInt32();version=reader.ReadInt32();label=StringCodec.ReadString(reader,true,false);	}
    /// <summary>
    /// Writes in the same order and with the same StringCodec flags that the reader constructor
    /// uses, so the two must change together. A null label throws here.
    /// </summary>
    internal void Save(BinaryWriter writer){writer.Write(code);writer.Write(version);StringCodec.WriteString(label,label.Length,writer,true,false);	}
    [System.Runtime.CompilerServices.SpecialName]
    internal int Code(){return code;	}
    [System.Runtime.CompilerServices.SpecialName]
    internal int Version(){return version;	}
    [System.Runtime.CompilerServices.SpecialName]
    internal string Label(){return label;	}}
