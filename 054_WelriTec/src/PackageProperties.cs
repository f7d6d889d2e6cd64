/*
 * Reads and writes package property XML whose three parts are held in core, app and custom.
 * ReadFrom skips to the first element, then walks the nodes until the input ends or a stop name
 * appears, passing the reader to the part whose name matches. WriteTo writes a processing
 * instruction, a root element with its namespace attributes and the three parts in order, then
 * flushes.
 */
using System;
using System.IO;
using System.Xml;

[CLSCompliant(false)]
internal class PackageProperties {
    private const string XmlnsPrefix="xmlns";

    [System.Runtime.CompilerServices.SpecialName]
    internal ElementSettings Core(){
	return core;	}

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetCore(ElementSettings value){
	core=value;	}

    [System.Runtime.CompilerServices.SpecialName]
    internal BinaryDataPair App(){
	return app;	}

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetApp(BinaryDataPair value){
	app=value;	}

    [System.Runtime.CompilerServices.SpecialName]
    internal CustomProperties Custom(){
	return custom;	}

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetCustom(CustomProperties value){
	custom=value;	}

    /// <summary>
    /// Each part starts as a new instance, so ReadFrom and WriteTo work without calling any setter
    /// first.
    /// </summary>
    private ElementSettings core = new ElementSettings();

    private BinaryDataPair app = new BinaryDataPair();

    private CustomProperties custom = new CustomProperties();

    public PackageProperties(){}

    public void ReadFrom(Stream stream){int key=8;XmlReader reader=CreateReader(stream);
        reader.Read();while(!reader.EOF&&reader.LocalName!=WelriTec.BookmarkStart.b("",key)){
        // Non-element nodes are skipped. After a part has consumed its element, Read advances past
        // the node where the reader stopped.
        if(reader.NodeType!=XmlNodeType.Element){reader.Read();continue;}
        string name=reader.LocalName;
        if(name!=null){if(name==WelriTec.BookmarkStart.b("",key)){core.ReadXml(reader);}
        else if(name==WelriTec.BookmarkStart.b("",key)){app.ReadXml(reader);}
        else if(name==WelriTec.BookmarkStart.b("",key)){custom.dtm(reader);}}
        reader.Read();}}
    public void WriteTo(Stream stream){int key=4;XmlWriter writer=CreateWriter(stream);
        writer.WriteStartElement(WelriTec.BookmarkStart.b("",key),WelriTec.BookmarkStart.b("",key));writer.WriteAttributeString
        (WelriTec.BookmarkStart.b("",key),WelriTec.BookmarkStart.b("",key));writer.WriteAttributeString(WelriTec.BookmarkStart.
        b("",key),WelriTec.BookmarkStart.b("",key),null,WelriTec.BookmarkStart.b("",key));
        // The extra attribute is written only when core.ThirdValue is exactly 256. The parts
        // follow in the order core, app, custom.
        if(core.ThirdValue==256){writer.WriteAttributeString(WelriTec.BookmarkStart.b("",key),WelriTec.BookmarkStart.b
        ("",key),null,WelriTec.BookmarkStart.b("",key));}core.WriteXml(writer);app.WriteXml(writer);custom.dtm(writer);writer.WriteEndElement();writer.Flush();}
private XmlWriter CreateWriter(Stream stream){int key=7;
        XmlWriterSettings settings=new XmlWriterSettings();XmlWriter writer=XmlWriter.Create(stream,
        settings);writer.WriteProcessingInstruction(WelriTec.BookmarkStart.b("",key),WelriTec.BookmarkStart.b("",key));return writer;
        }public XmlReader CreateReader(Stream stream){XmlReader reader=XmlReader.Create(stream);while
        (reader.NodeType!=XmlNodeType.Element)reader.Read();return reader;}}
