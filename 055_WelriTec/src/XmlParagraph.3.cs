internal partial class XmlParagraph : WelriTec.Fields.ParagraphBase, FieldSource, WelriTec.Interface.IDocumentObject
{
    /// <summary>
    /// The base relations are cloned first. Each image entry is then registered again in the
    /// destination's image collection and stored back under the same key, so the entries point at
    /// the destination's images. Packaged entries are added by part name; the others are added from
    /// their raw image data.
    /// </summary>
    internal override void CloneRelationsTo(WelriTec.Document destination, WelriTec.OwnerHolder owner)
    {
        base.CloneRelationsTo(destination, owner);
        if (Entries().Count > 0)
        {
            // The keys are copied to an array first so that the dictionary is not written to while
            // its Keys collection is being enumerated.
            string[] keys;
            keys = new string[Entries().Count];
            Entries().Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; i++)
            {
                ImageEntry entry = Entries()[keys[i]];
                if (entry.IsPackaged())
                {
                    entry = destination.Images.AddFromPackage(entry.PartName, true);
                }
                else
                {
                    entry = destination.Images.AddImage(entry.GetImageData());
                }
                Entries()[keys[i]] = entry;
            }
        }
        // If the destination has no package yet, it gets a clone of this document's whole package,
        // when one exists. It then returns without copying relations image by image.
        if (destination.DocxPackage == null)
        {
            if (Document.DocxPackage != null)
            {
                destination.DocxPackage = Document.DocxPackage.Clone();
            }
            return;
        }
        // Only when both documents have packages are the individual image relations merged into
        // the destination package.
        if (Document.DocxPackage != null)
        {
            CopyImageRelations(destination);
        }
    }
    /// <summary>
    /// Each image entry's Value holds a '/'-separated part path. The path is copied into the
    /// destination package, and its last segment is replaced by the name the copied relation ended
    /// up with. For example, "media/image1.png" becomes "media/image2.png" if image1.png was
    /// already taken.
    /// </summary>
    private void CopyImageRelations(WelriTec.Document destination)
    {
        string[] keys = new string[ImageEntries().Count];
        ImageEntries().Keys.CopyTo(keys, 0);
        for (int i = 0; i < keys.Length; i++)
        {
            System.Collections.DictionaryEntry entry = ImageEntries()[keys[i]];
            string[] segments = entry.Value.ToString().Split('/');
            PackagePart sourcePart = Document.DocxPackage.GetPart("");
            PackagePart targetPart = destination.DocxPackage.GetPart("");
            string name = CopyPartPath(sourcePart, targetPart, segments, 0);
            entry.Value = entry.Value.ToString().Replace(segments[segments.Length - 1], name);
            // DictionaryEntry is a struct, so the changed copy must be written back into the
            // dictionary, or the new name would be lost.
            ImageEntries()[keys[i]] = entry;
        }
    }
    /// <summary>
    /// All segments except the last name child parts. When the target already has that child, both
    /// source and target step into it and the method recurses from the next segment. When it
    /// doesn't, the source child is cloned into the target and the loop goes on. The last segment
    /// is handed to CopyRelation, whose name is returned.
    /// </summary>
    private string CopyPartPath(PackagePart source, PackagePart target, string[] segments, int start)
    {
        string result = string.Empty;
        for (int i = start; i < segments.Length; i++)
        {
            if (i >= segments.Length - 1)
            {
                result = CopyRelation(source, target, segments[i]);
                continue;
            }
            string childName;
            childName = segments[i] + "";
            if (!target.Children().ContainsKey(childName))
            {
                PackagePart child = source.Children()[childName].Clone();
                target.Children().Add(childName, child);
                continue;
            }
            target = target.Children()[childName];
            source = source.Children()[childName];
            result = CopyPartPath(source, target, segments, i + 1);
            break;
        }
        return result;
    }
    private string CopyRelation(PackagePart source, PackagePart target, string name)
    {
        string extension;
        string baseName;
        string stem;
        int number;
        string result = string.Empty;
        // A name not yet present in the target is copied over unchanged.
        if (!target.Relations().ContainsKey(name))
        {
            target.Relations().Add(name, source.Relations()[name].Clone());
            return name;
        }
        // Clashing names are renumbered from their trailing digits. For "image3.png": the stem is
        // "image" and the number is 3, and counting continues until a free name such as
        // "image4.png" is found. With no digits, "pic.png" fails the parse and starts at
        // "pic0.png".
        extension = System.IO.Path.GetExtension(name);
        baseName = name.Replace(extension, "");
        stem = baseName.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
        number = 0;
        int.TryParse(baseName.Replace(stem, ""), out number);
        result = stem + number.ToString() + extension;
        while (target.Relations().ContainsKey(result))
        {
            number++;
            result = stem + number.ToString() + extension;
        }
        PartReference reference = source.Relations()[name].Clone();
        reference.SetName(result);
        target.Relations().Add(result, reference);
        return result;
    }
}
