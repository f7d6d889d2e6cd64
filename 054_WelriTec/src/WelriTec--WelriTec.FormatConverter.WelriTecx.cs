internal partial class DocumentExporter : System.IDisposable {
    private void WriteProtection(WelriTec.ProtectionType protectionType, bool enforcement) {
        string text = string.Empty;
        switch (protectionType) {
        case WelriTec.ProtectionType.AllowOnlyFormFields:
            text = "forms";
            break;
        case WelriTec.ProtectionType.AllowOnlyRevisions:
            text = "trackedChanges";
            break;
        case WelriTec.ProtectionType.AllowOnlyReading:
            text = "readOnly";
            break;
        case WelriTec.ProtectionType.AllowOnlyComments:
            text = "comments";
            break;
        }
        if (text == string.Empty) {
            return;
        }
        // The opening writer call here and the parameterless call at the end of the method both
        // come after the empty-text guard, so they are issued together or not at all.
        writer.ᜃ("w:documentProtection", this.namespaceMap["w:documentConform"]);
        writer.ᜁ("w:documentProtection", this.namespaceMap["w:documentConform"], text);
        // Enforcement becomes "on" when the flag is true and "off" otherwise.
        writer.ᜁ("w:documentProtection", this.namespaceMap["w:documentConform"], enforcement ? "on" : "off");
        // The hash block is written only when the document carries a nonzero legacy hash; with
        // zero, only the edit mode and enforcement values are written.
        if (this.document.LegacyHash != 0) {
            ProtectionHasher hasher = new ProtectionHasher();
            this.writer.ᜁ("w:documentProtection", this.namespaceMap["w:documentConform"], "w:algorithmName");
            this.writer.ᜁ("w:documentProtection", this.namespaceMap["w:documentConform"], "w:hashValue");
            this.writer.ᜁ("w:documentProtection", this.namespaceMap["w:documentConform"], "w:saltValue");
            this.writer.ᜁ("w:documentProtection", this.namespaceMap["w:documentConform"], 4.ToString());
            this.writer.ᜁ("w:documentProtection", this.namespaceMap["w:documentConform"], 100000.ToString());
            // array2 is derived from array together with the legacy hash, so both must come from
            // this one sequence; they are then written in the order of the names above, array2
            // after hashValue's slot and array after saltValue's.
            byte[] array = hasher.ᜀ(16);
            byte[] array2 = hasher.ᜀ(array, this.document.LegacyHash);
            this.writer.ᜁ("w:documentProtection", this.namespaceMap["w:documentConform"], System.Convert.ToBase64String(array2));
            this.writer.ᜁ("w:documentProtection", this.namespaceMap["w:documentConform"], System.Convert.ToBase64String(array));
        }
        this.writer.ᜁ();
    }
    /// <summary>
    /// Every key in Items gets one docVar entry carrying the key and its value, all inside a single
    /// documentVars element that is emitted even when the dictionary is empty.
    /// </summary>
    private void WriteVariables(WelriTec.VariableCollection variables) {
        this.writer.ᜃ("w:documentVars", this.namespaceMap["w:documentConform"]);
        // Declared outside the loop, text is reassigned for each key found in Items before it is
        // written.
        string text = string.Empty;
        // Reading Items while enumerating its Keys works only if nothing changes the dictionary
        // during the loop; a change would make MoveNext throw.
        using (System.Collections.Generic.Dictionary<string, string>.KeyCollection.Enumerator enumerator = variables.Items.Keys.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                string text2 = enumerator.Current;
                if (variables.Items.ContainsKey(text2))
                {
                    text = variables.Items[text2];
                }
                this.writer.ᜃ("w:docVar", this.namespaceMap["w:documentConform"]);
                this.writer.ᜁ("w:docVar", this.namespaceMap["w:documentConform"], text2);
                this.writer.ᜁ("w:docVar", this.namespaceMap["w:documentConform"], text);
                this.writer.ᜁ();
            }
        }
        this.writer.ᜁ();
    }
    /// <summary>
    /// It has no logic of its own; all of its output comes from WriteNotes called with null and
    /// false.
    /// </summary>
    private void WriteEmptySection() {
        WriteNotes(null, false);
    }
    /// <summary>
    /// The endnotePr element is written only when the endnote position equals the enum's default
    /// value; any other position writes nothing.
    /// </summary>
    private void WriteEndnoteOptions() {
        if (this.document.EndnoteOptions.Position == default(WelriTec.EndnotePosition))
        {
            this.writer.ᜃ("w:endnotePr", this.namespaceMap["w:documentConform"]);
            this.writer.ᜁ("w:endnotePr", this.namespaceMap["w:documentConform"], "w:pos");
            this.writer.ᜁ();
        }
    }
    private void WriteFootnoteOptions()
    {
        // PrintImmediatelyBeneathText writes footnotePr and returns early, so the endnote check
        // below never runs in that case.
        if (this.document.FootnoteOptions.Position == WelriTec.FootnotePosition.PrintImmediatelyBeneathText)
        {
            this.writer.ᜃ("w:footnotePr", this.namespaceMap["w:documentConform"]);
            this.writer.ᜁ("w:footnotePr", this.namespaceMap["w:documentConform"], "w:pos");
            this.writer.ᜁ();
            return;
        }
        // Endnote options are considered only when the footnote position is the enum default; any
        // other footnote position writes nothing at all.
        if (this.document.FootnoteOptions.Position == default(WelriTec.FootnotePosition))
        {
            this.WriteEndnoteOptions();
        }
    }
    private void WriteOptionSetting(bool characterSpacing, int value) {
        // The flag picks the element name; the value is written as its decimal string, so 15 gives
        // "15".
        writer.ᜃ(characterSpacing ? "w:characterSpacingControl" : "w:compatibilityMode", namespaceMap["w:documentConform"]);
        writer.ᜁ("", namespaceMap["w:documentConform"], value.ToString());
        writer.ᜁ();
    }
    private void WriteSettingsDocument() {
        // namespaceMap is replaced here and read by every later write in this method and in
        // WriteLayoutNode, so it must be set before any output.
        namespaceMap = document.DocxNameSpace.ᜃ()[""];
        var stream = new System.IO.MemoryStream();
        // Creating a fresh writer over a new memory stream replaces whatever writer this instance
        // held before.
        writer = CreateWriter(stream);
        writer.ᜂ("", "", namespaceMap[""]);
        writer.ᜀ("", "", null, namespaceMap[""]);
        writer.ᜀ("w:body", "w:sectPr", null, namespaceMap["w:documentConform"]);
        writer.ᜀ("w:sectPr", "w:pgSz", null, namespaceMap["w:documentConform"]);
        writer.ᜀ("w:sectPr", "w:pgMar", null, namespaceMap["w:documentConform"]);
        writer.ᜀ("", "w:sectPr", null, namespaceMap["w:documentConform"]);
        writer.ᜀ("w:sectPr", "w:cols", null, "");
        // A layout wrapper is written only when the web settings list at least one node; each node
        // then recurses into its own children.
        if (document.WebSettings.ᜁ().Count > 0)
        {
            writer.ᜂ("", "", namespaceMap[""]);
            foreach (spr᳢ node in document.WebSettings.ᜁ())
            {
                WriteLayoutNode(node);
            }
            writer.ᜁ();
        }
        if (document.WebSettings.ᜆ())
        {
            writer.ᜂ("", "", namespaceMap[""]);
            // A default WebTarget leaves the block without a target name; other targets are mapped
            // by GetWebTargetName.
            if (document.WebSettings.ᜄ() != default(WelriTec.WebTarget))
            {
                writer.ᜁ("", namespaceMap[""], GetWebTargetName(document.WebSettings.ᜄ()));
            }
            writer.ᜁ();
        }
        if (document.WebSettings.ᜋ())
        {
            writer.ᜃ("", namespaceMap[""]);
            writer.ᜁ();
        }
        if (document.WebSettings.ᜅ())
        {
            writer.ᜃ("", namespaceMap[""]);
            writer.ᜁ();
        }
        if (document.WebSettings.ᜉ())
        {
            writer.ᜃ("", namespaceMap[""]);
            writer.ᜁ();
        }
        if (document.WebSettings.ᜊ())
        {
            writer.ᜃ("", namespaceMap[""]);
            writer.ᜁ();
        }
        if (document.WebSettings.ᜀ())
        {
            writer.ᜃ("", namespaceMap[""]);
            writer.ᜁ();
        }
        // Only a value other than 96 is written: 120 produces an element with "120", while 96
        // produces none.
        if (document.WebSettings.ᜂ() != 96)
        {
            writer.ᜃ("", namespaceMap[""]);
            int num = document.WebSettings.ᜂ();
            writer.ᜂ("", num.ToString());
            writer.ᜁ();
        }
        // The screen size likewise is written only when it differs from Size800x600, with the
        // string obtained from WebSettings for the current size.
        if (document.WebSettings.ᜃ() != WelriTec.ScreenSize.Size800x600)
        {
            writer.ᜃ("", namespaceMap[""]);
            writer.ᜂ("", document.WebSettings.ᜁ(document.WebSettings.ᜃ()));
            writer.ᜁ();
        }
        writer.ᜁ();
        // This writer call must come before the stream is handed to the archive, so all settings
        // output has to be written above it.
        writer.ᜅ();
        archive.ᜁ("", stream, false, System.IO.FileAttributes.Archive);
    }
    private void WriteLayoutNode(spr᳢ node) {
        writer.ᜂ("", "", namespaceMap[""]);
        writer.ᜁ("", namespaceMap[""], node.ᜆ().ToString());
        writer.ᜂ("", "", namespaceMap[""]);
        // Each margin is multiplied by 20 and rounded to an integer string, e.g. a Left of 1.5
        // becomes "30".
        writer.ᜁ("", namespaceMap[""], RoundToIntegerString(node.ᜄ().Left * 20f));
        writer.ᜁ();
        writer.ᜂ("", "", namespaceMap[""]);
        writer.ᜁ("", namespaceMap[""], RoundToIntegerString(node.ᜄ().Right * 20f));
        writer.ᜁ();
        writer.ᜂ("", "", namespaceMap[""]);
        writer.ᜁ("", namespaceMap[""], RoundToIntegerString(node.ᜄ().Top * 20f));
        writer.ᜁ();
        writer.ᜂ("", "", namespaceMap[""]);
        writer.ᜁ("", namespaceMap[""], RoundToIntegerString(node.ᜄ().Bottom * 20f));
        writer.ᜁ();
        writer.ᜂ("", "", namespaceMap[""]);
        // Borders go top, left, bottom, right, unlike the margins' left, right, top, bottom order;
        // both orders shape the output.
        WriteBorder(node.ᜂ().Top, "", 8);
        WriteBorder(node.ᜂ().Left, "", 8);
        WriteBorder(node.ᜂ().Bottom, "", 8);
        WriteBorder(node.ᜂ().Right, "", 8);
        writer.ᜁ();
        // A leaf node gets no children wrapper; recursion depth follows the depth of the node
        // tree.
        if (node.ᜃ().Count > 0) {
            writer.ᜂ("", "", namespaceMap[""]);
            foreach (spr᳢ child in node.ᜃ()) {
                WriteLayoutNode(child);
            }
            writer.ᜁ();
        }
        writer.ᜁ();
    }
    private void WritePackageParts() {
        // Without a DOCX package nothing is copied; otherwise a single folder entry goes to the
        // archive only if the folder contains it.
        if (document.DocxPackage == null) {
            return;
        }
        VirtualFolder folder = document.DocxPackage.ᜁ("");
        if (folder.Entries().ContainsKey("")) {
            PackagePart2 part = folder.Entries()[""];
            archive.ᜁ("", part.ᜆ(), false, System.IO.FileAttributes.Archive);
        }
    }
    private string GetWebTargetName(WelriTec.WebTarget webTarget) {
        // Two targets share each name: both CSS1 variants give xhtml1-transitional and both CSS2
        // variants give xhtml1-strict, while None and any unlisted value give an empty string.
        switch (webTarget) {
        case WelriTec.WebTarget.XhtmlPlusCss1:
        case WelriTec.WebTarget.Html4PlusCss1:
            return "xhtml1-transitional";
        case WelriTec.WebTarget.XhtmlPlusCss2:
        case WelriTec.WebTarget.Html4PlusCss2:
            return "xhtml1-strict";
        case WelriTec.WebTarget.None:
            return "";
        }
        return "";
    }
}
