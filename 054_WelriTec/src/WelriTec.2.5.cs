#if WELRITEC_PARTREFERENCE_COPY // the package link (a part stream and its name) member for member LabeledStream (built); the name is a global alias of it
internal class PartReference : ContentItem {
    public PartReference(ZipEntry entry) : base(entry.ContentStream()) {
        isc = entry.Name();
    }
    internal PartReference(System.IO.Stream stream, string name) : base(stream) {
        isc = name;
    }
    internal PartReference(ContentItem item) : base(item.isj()) {
        isc = item.isl();
    }
    internal ContentItem Copy() {
        PartReference copy = new PartReference(isb, isc);
        return copy;
    }
}
#endif
#if WELRITEC_CALLOUTSHAPEWRITER_COPY // a second rendering of 055 CalloutWriter (built; ShapeElementWriter makes it): the same callout properties 832-895 written as one element; nothing names it
internal class CalloutShapeWriter {
    private AttributeWriter writer;
    private int changedCount;
    private string calloutType;
    private string gap;
    private string angle;
    private string dropType;
    private string drop;
    private string length;
    private string flag1;
    private string flag2;
    private string flag3;
    private string flag4;
    private string flag5;
    private string flag6;
    private string flag7;
    internal CalloutShapeWriter(AttributeWriter writer) {
        this.writer = writer;
    }
    internal void ApplyValue(int key, object value) {
        if (value is bool) {
            switch (key) {
            case 889:
            case 891:
                if (!(bool)value) {
                    changedCount++;
                }
                break;
            default:
                if ((bool)value) {
                    changedCount++;
                }
                break;
            }
        } else {
            changedCount++;
        }
        switch (key) {
        case 832:
            calloutType = ValueConverter.kgm((WelriTec.Fields.Shape.CalloutType)value);
            return;
        case 833:
            gap = TextConverter.advg((int)value);
            return;
        case 834:
            angle = ValueConverter.kgm((WelriTec.Fields.Shape.CalloutAngle)value);
            return;
        case 835:
            dropType = ValueConverter.kgm((WelriTec.Fields.Shape.CalloutDropType)value);
            return;
        case 836:
            drop = TextConverter.advg((int)value);
            return;
        case 837:
            length = TextConverter.advh((int)value);
            return;
        case 889:
            flag1 = TextConverter.advj(value, true);
            return;
        case 890:
            flag2 = TextConverter.advj(value, false);
            return;
        case 891:
            flag3 = TextConverter.advj(value, true);
            return;
        case 892:
            flag4 = TextConverter.advj(value, false);
            return;
        case 893:
            flag5 = TextConverter.advj(value, false);
            return;
        case 894:
            flag6 = TextConverter.advj(value, false);
            return;
        case 895:
            flag7 = TextConverter.advj(value, false);
            return;
        }
    }
    internal void WriteRows() {
        if (changedCount <= 0) {
            return;
        }
        writer.omd("");
        writer.omx("", "");
        writer.omx("", calloutType);
        writer.omx("", gap);
        writer.omx("", angle);
        writer.omx("", dropType);
        writer.omx("", drop);
        writer.omx("", length);
        writer.omx("", flag1);
        writer.omx("", flag2);
        writer.omx("", flag3);
        writer.omx("", flag4);
        writer.omx("", flag5);
        writer.omx("", flag6);
        writer.omx("", flag7);
        writer.ome();
    }
}
#endif
#if WELRITEC_PACKAGEBASE_COPY // package base over FieldRecord parts, PartCollection and UniqueNameRegistry relationships: abstract, no subclass in any folder, named only by UniqueNameRegistry.cs (out); the built package part is ResourceFile (ResourceFile.global.cs)
internal abstract class PackageBase {
    private const string PathSeparator = "/";
    private const string ParentPrefix = "../";
    protected ZipPackageWriter container;
    private PartCollection parts;
    private readonly UniqueNameRegistry registry;
    public PartCollection GetParts() {
        return parts;
    }
    public void SetParts(PartCollection value) {
        parts = value;
    }
    public UniqueNameRegistry GetBaseUri() {
        return registry;
    }
    internal void ResolveRelationships() {
        foreach (FieldRecord part in (System.Collections.IEnumerable)parts) {
            if (part.acho() == "") {
                string sourceName = part.achn().Replace("", "").Replace("", "");
                if (sourceName == "") {
                    LoadRelationships(part, registry);
                } else {
                    LoadRelationships(part, GetPart(sourceName).achs());
                }
            }
        }
    }
    private static void LoadRelationships(FieldRecord part, UniqueNameRegistry target) {
        XmlReaderAdapter reader = new XmlReaderAdapter(part.achq());
        while (reader.__n4e07408562bedb8b60ce05c1("")) {
            string elementName = reader.LocalName();
            if (elementName == "") {
                string id = null;
                string type = null;
                string targetName = null;
                bool external = false;
                while (reader.MoveToFirstNamespaceDeclaration()) {
                    string attributeName = reader.LocalName();
                    if (attributeName == "") {
                        id = reader.Value();
                    } else if (attributeName == "") {
                        type = reader.Value();
                    } else if (attributeName == "") {
                        targetName = reader.Value();
                    } else if (attributeName == "") {
                        external = reader.Value() == "";
                    }
                }
                target.Add(id, type, targetName, external);
            } else {
                reader.SkipToEndOfElement();
            }
        }
    }
    public FieldRecord FindPart(string name) {
        return parts.mek(name);
    }
    public FieldRecord GetPart(string name) {
        FieldRecord part = FindPart(name);
        if (part == null) {
            throw new System.InvalidOperationException(string.Format("", name));
        }
        return part;
    }
    public FieldRecord ResolvePart(FieldRecord source, string id) {
        UniqueNameRegistry names;
        string basePath;
        if (source != null) {
            names = source.achs();
            basePath = source.achn();
        } else {
            names = registry;
            basePath = "";
        }
        RelativeUri uri = names.FindByValue(id);
        if (uri == null) {
            return null;
        }
        return GetPart(JoinPath(basePath, uri.way()));
    }
    public FieldRecord GetResolvedPart(FieldRecord source, string id) {
        FieldRecord part = this.ResolvePart(source, id);
        if (part == null) {
            throw new System.InvalidOperationException(string.Format("", id));
        }
        return part;
    }
    public FieldRecord AddPart(FieldRecord source, string name, string contentType, string relationshipType) {
        string relationshipId;
        FieldRecord part = this.AddPartWithTarget(source, name, contentType, relationshipType, out relationshipId);
        return part;
    }
    public FieldRecord AddPartWithTarget(FieldRecord source, string name, string contentType, string relationshipType, out string relationshipId) {
        if (source != null) {
            name = JoinPath(source.achn(), name);
        }
        FieldRecord part = new FieldRecord(name, contentType);
        parts.SavePart(part);
        UniqueNameRegistry names;
        if (source != null) {
            names = source.achs();
        } else {
            names = registry;
        }
        relationshipId = names.ResolveName(relationshipType, part.achn(), false);
        return part;
    }
    public virtual void Save(System.IO.Stream stream) {
    }
    public static string MakeRelativePath(string fromPath, string toPath) {
        if (!toPath.StartsWith("../")) {
            return toPath;
        }
        int lastSeparator = 0;
        int length = System.Math.Min(fromPath.Length, toPath.Length);
        for (int i = 0; i < length; i++) {
            if (fromPath[i] == '/') {
                lastSeparator = i;
            }
            if (fromPath[i] != toPath[i]) {
                break;
            }
        }
        int start = lastSeparator + 1;
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        for (int i = start; i < fromPath.Length; i++) {
            if (fromPath[i] == '/') {
                result.Append("");
            }
        }
        result.Append(toPath, start, toPath.Length - start);
        return result.ToString();
    }
    public static string JoinPath(string basePath, string relativePath) {
        if (relativePath.StartsWith("../")) {
            return relativePath;
        }
        if (StringHelper.gnl(relativePath, "")) {
            return "";
        }
        string result = GetDirectory(basePath);
        int start = 0;
        int index;
        while ((index = relativePath.IndexOf("", start)) >= start) {
            if (index > start) {
                result += relativePath.Substring(start, index - start);
            }
            result = GetDirectory(result);
            start = index + "".Length;
        }
        result += relativePath.Substring(start, relativePath.Length - start);
        return result;
    }
    private static string GetDirectory(string path) {
        if (!StringHelper.gnq(path)) {
            return path;
        }
        if (path == "") {
            return path;
        }
        int last = path.Length - 1;
        for (int i = last; i >= 0; i--) {
            if (path[i] == '/' && i < last) {
                return path.Substring(0, i + 1);
            }
        }
        return "";
    }
    protected PackageBase() {
        parts = new PartCollection();
        registry = new UniqueNameRegistry("");
    }
}
#endif
internal class PackageWriter : PackageWriterBase {
    private readonly PackageOptions options;
    private readonly System.IO.Stream stream;
    internal PackageWriter(System.IO.Stream stream, PackageOptions options) {
        this.stream = stream;
        this.options = options;
    }
    internal void ReadEntries() {
        PackageWriterBase index = PackageIndex.iui(stream, options.suw, options.svc, options.suu);
        byte[] buffer = new byte[512];
        System.IO.BinaryReader reader = new System.IO.BinaryReader((System.IO.Stream)new System.IO.MemoryStream(buffer), System.Text.Encoding.Unicode);
        for (uint sector = 0u; sector < options.suw; sector++) {
            stream.Position = SectorMath.SectorToOffset(index.itz(sector), true);
            stream.Read(buffer, 0, 512);
            reader.BaseStream.Position = 0L;
            for (int i = 0; i < 128; i++) {
                iuc(reader.ReadUInt32());
            }
        }
    }
    [System.Diagnostics.Conditional("DEBUG")]
    internal void DumpTable() {
        using (System.IO.StreamWriter writer = new System.IO.StreamWriter("")) {
            for (uint i = 0u; i < iua(); i++) {
                writer.WriteLine(string.Format("", i, itz(i), itz(i)));
            }
        }
    }
    internal void WriteIndex() {
        System.IO.MemoryStream data = iub();
        System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream, System.Text.Encoding.Unicode);
        uint startSector = SectorMath.OffsetToSector(stream.Position, true);
        int entryCount = iua();
        int tableSectors = StringHelper.gnm((long)entryCount, 128);
        tableSectors = StringHelper.gnm((long)(entryCount + tableSectors), 128);
        stream.Write(data.GetBuffer(), 0, (int)data.Length);
        for (int i = 0; i < tableSectors; i++) {
            writer.Write(4294967293u);
        }
        int sectorCount = StringHelper.gnm((long)(entryCount + tableSectors), 128);
        if (sectorCount > 109) {
            int extraSectors = StringHelper.gnm((long)(sectorCount - 109), 127);
            for (int i = 0; i < extraSectors; i++) {
                writer.Write(4294967293u);
            }
            for (int i = 0; i < extraSectors; i++) {
                writer.Write(4294967292u);
            }
            sectorCount = StringHelper.gnm((long)(entryCount + tableSectors + extraSectors), 128);
        }
        options.suw = sectorCount;
        SectorMath.PadToSectorBoundary(writer);
        PackageIndex.iui(stream, startSector, sectorCount, options);
    }
}
