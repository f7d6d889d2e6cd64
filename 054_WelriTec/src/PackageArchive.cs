/// <summary>
/// Builds an archive of resources from a file path or a caller's stream by reading parts in
/// sequence, turning each matching part into a ResourceFile added to the collection from jkl(),
/// then calling jko(). A resource's content is filled either as text through a StreamWriter or from
/// Base64-decoded bytes, and is rewound before use. Save writes the collection back through
/// ArchiveStreamWriter, emitting each resource's path and format, then either its text with regex
/// matches removed or its raw stream content.
/// </summary>
internal class PackageArchive : ArchiveFolder {

    public PackageArchive() : base(){
    }

    public PackageArchive(string A_0) {
        // The file is opened read-only and closed as soon as Load returns, so all reading must
        // finish inside Load.
        using (System.IO.Stream stream = new System.IO.FileStream(A_0, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
            Load(stream);
        }
    }

    public PackageArchive(System.IO.Stream A_0) {
        // The caller keeps ownership of this stream; it is not disposed here.
        Load(A_0);
    }

    private void Load(System.IO.Stream A_0) {
        ReadParts(A_0);
        // jko runs only after every part has been read and added.
        jko();
    }

    private void ReadParts(System.IO.Stream A_0) {
        PartReader reader = new PartReader(A_0);
        while (reader.jgy(WelriTec.BookmarkStart.b("", 4))) {
            if (reader.jgq() == WelriTec.BookmarkStart.b("", 4)) {
                ResourceFile resource = ReadResource(reader);
                jkl().Add(resource);
            } else {
                // Parts whose jgq value differs are passed over with the parameterless jgy.
                reader.jgy();
            }
        }
    }

    private static ResourceFile ReadResource(PartReader A_0) {
        string path = A_0.jgr(WelriTec.BookmarkStart.b("", 1), "");
        string format = A_0.jgr(WelriTec.BookmarkStart.b("", 1), "");
        A_0.jgr(WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1));
        ResourceFile resource = new ResourceFile(path, format);
        A_0.jgy(WelriTec.BookmarkStart.b("", 1));
        string name = A_0.jgq();
        // A null name leaves the content empty; it is still rewound and returned.
        if (name != null) {
            if (name == WelriTec.BookmarkStart.b("", 1)) {
                // The writer is flushed but not disposed, because disposing it would close the
                // resource's content stream.
                System.IO.StreamWriter writer = new System.IO.StreamWriter(resource.Content());
                A_0.jgy(WelriTec.BookmarkStart.b("", 1));
                writer.Write(A_0.jhf());
                writer.Flush();
            } else if (name == WelriTec.BookmarkStart.b("", 1)) {
                string encoded = A_0.jhc();
                // Malformed Base64 throws a FormatException that propagates out of the
                // constructor.
                byte[] data = System.Convert.FromBase64String(encoded);
                resource.Content().Write(data, 0, data.Length);
            }
        }
        // The writes leave the position at the end, so rewinding lets consumers read from the
        // start.
        resource.Content().Position = 0;
        return resource;
    }

    public override void Save(System.IO.Stream A_0) {
        ArchiveStreamWriter writer = new ArchiveStreamWriter(A_0, true);
        writer.Writer.aeyt(true);
        writer.Writer.aeyr(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
        writer.WriteText(WelriTec.BookmarkStart.b("", 3));
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
        foreach (ResourceFile resource in jkl()) {
            // Rewinding first means each save reads the full content even after an earlier read.
            resource.Content().Position = 0;
            writer.WriteText(WelriTec.BookmarkStart.b("", 3));
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", 3), resource.Path());
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", 3), resource.Format());
            if (resource.Format().EndsWith(WelriTec.BookmarkStart.b("", 3))) {
                // The reader is not disposed, which keeps the content stream open for later saves.
                System.IO.StreamReader reader = new System.IO.StreamReader(resource.Content());
                string text = reader.ReadToEnd();
                System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b("", 3));
                text = pattern.Replace(text, "");
                writer.WriteText(WelriTec.BookmarkStart.b("", 3));
                writer.WriteRaw(text);
                writer.EndLine();
            } else {
                writer.WriteAttribute(WelriTec.BookmarkStart.b("", 3), WelriTec.BookmarkStart.b("", 3));
                writer.WriteText(WelriTec.BookmarkStart.b("", 3));
                writer.WriteStream(resource.Content());
                writer.EndLine();
            }
            // Both branches end their own line, and this further EndLine follows for every
            // resource.
            writer.EndLine();
        }
        writer.Flush();
    }

}
