using System;

// A piece of the HTML reader HtmlImporter, whose other pieces stay out of the build (see WelriTec.csproj).
#if WELRITEC_HTMLIMPORTER_PIECE
internal partial class HtmlImporter : ConverterBase, System.IDisposable
{
    // Methods
    private string ReplaceSpecialCharacters(string A_0) {
        A_0 = A_0.Replace(TextCodec.Decode("\u1e3c\u1e0e\u1e40\u1e0b\u1e58\u1e06\u1e56\u1e05\u1e5a\u1e08\u1e44\u1e0b\u1e42\u1e09\u1e5c\u1e08\u1e4a\u1e10"), TextCodec.Decode("\u1e20"));
        A_0 = A_0.Replace(TextCodec.Decode("\u1e28\u1e0e\u1e50\u1e0e\u1e52\u1e06\u1e40\u1e03\u1e5a\u1e08\u1e5c\u1e08\u1e5c\u1e08\u1e52\u1e09\u1e5a\u1e08\u1e5a\u1e09\u1e60\u1e08\u1e61\u1e08\u1e62\u1e08\u1e44\u1e10\u1e52\u1e06\u1e4a\u1e0f\u1e5a\u1e06\u1e40\u1e06\u1e5c\u1e06\u1e2b\u1e1a"), TextCodec.Decode("\u1e2f\u1e0e\u1e10\u1e0e\u1e52\u1e06\u1e40\u1e03\u1e5a\u1e08\u1e5c\u1e08\u1e5c\u1e08\u1e52\u1e09\u1e44\u1e08\u1e44\u1e09\u1e47\u1e08\u1e4a\u1e08\u1e4b\u1e08\u1e10\u1e0a\u1e52\u1e06\u1e4a\u1e0b\u1e5a\u1e06\u1e40\u1e06\u1e5c\u1e06\u1e2b\u1e1a"));
        A_0 = A_0.Replace(TextCodec.Decode("\u1e28\u1e0e\u1e50\u1e0e\u1e28\u1e10\u1e50\u1e10\u1e28\u1e40\u1e03\u1e5a\u1e08\u1e5c\u1e08\u1e5c\u1e10\u1e03\u1e5a\u1e10\u1e03\u1e5c\u1e10\u1e03\u1e5a\u1e06\u1e5c\u1e08\u1e10\u1e0b\u1e42\u1e06\u1e40\u1e10\u1e4b\u1e08\u1e4b\u1e10\u1e1b\u1e10\u1e06\u1e5c\u1e10\u1e06\u1e51\u1e10\u1e06\u1e4f\u1e10\u1e06\u1e40\u1e06\u1e43\u1e10\u1e06\u1e5a\u1e06\u1e44\u1e10\u1e06\u1e5c\u1e06\u1e5c\u1e06\u1e40\u1e06\u1e4d\u1e10\u1e06\u1e4a\u1e06\u1e5c\u1e06\u1e4d\u1e10\u1e2b\u1e5a\u1e10\u1e0e\u1e82"), TextCodec.Decode("\u1e2f\u1e0e\u1e10\u1e0e\u1e2f\u1e10\u1e10\u1e10\u1e2f\u1e40\u1e03\u1e5a\u1e08\u1e5c\u1e08\u1e5c\u1e10\u1e03\u1e5a\u1e10\u1e03\u1e5c\u1e10\u1e03\u1e5a\u1e06\u1e5c\u1e08\u1e10\u1e0b\u1e5c\u1e06\u1e40\u1e10\u1e4b\u1e08\u1e4b\u1e10\u1e1b\u1e10\u1e06\u1e5c\u1e10\u1e06\u1e51\u1e10\u1e06\u1e4f\u1e10\u1e06\u1e40\u1e06\u1e43\u1e10\u1e06\u1e5a\u1e06\u1e44\u1e10\u1e06\u1e5c\u1e06\u1e5c\u1e06\u1e40\u1e06\u1e4d\u1e10\u1e06\u1e4a\u1e06\u1e5c\u1e06\u1e4d\u1e10\u1e2b\u1e5a\u1e10\u1e0e\u1e82"));
        return A_0;
    }

    private void ValidateDocument(string A_0) {
        System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
        System.Xml.Schema.XmlSchema b = null;

        A_0 = A_0.Replace(TextCodec.Decode("\u1e08\u1e07\u1e06\u1e45\u1e04\u1e03\u1e10\u1e02\u1e47\u1e03\u1e02\u1e09\u1e47\u1e07\u1e4a\u1e03\u1e06\u1e03"), TextCodec.Decode("\u1e36\u1e47\u1e36\u1e4e\u1e16\u1e34\u1e37\u1e0f\u1e1a\u1e0c"));

        WelriTec.Documents.XHTMLValidationType type5 = this.bodyRegions.Document.XHTMLValidateOption;
        switch (type5)
        {
        case WelriTec.Documents.XHTMLValidationType.Strict:
            System.IO.Stream stream3 = a.GetManifestResourceStream(TextCodec.Decode("\u1e1b\u1e0c\u1e5c\u1e06\u1e71\u1e0c\u1e58\u1e05\u1e36\u1e2e\u1e5a\u1e07\u1e3b\u1e25\u1e03\u1e46\u1e15\u1e3b\u1e3c\u1e39\u1e0a\u1e58\u1e2b\u1e2a\u1e59\u1e36\u1e17\u1e18\u1e3b\u1e2b\u1e5a\u1e2a\u1e58\u1e0c\u1e42\u1e36\u1e3b\u1e06\u1e1a\u1e02\u1e31\u1e06\u1e3b\u1e47\u1e06\u1e40\u1e02\u1e3e\u1e28\u1e40\u1e06\u1e40\u1e46\u1e36\u1e1a\u1e1c\u1e3e\u1e57\u1e05\u1e0d\u1e06\u1e59\u1e29\u1e1a\u1e0c\u1e2f\u1e47\u1e3b\u1e4c\u1e37\u1e06\u1e58\u1e16\u1e1a\u1e10\u1e34\u1e06\u1e3b\u1e2b\u1e15\u1e06\u1e3b\u1e59\u1e24\u1e46\u1e2b\u1e04\u1e59\u1e46\u1e47\u1e05\u1e29\u1e07\u1e0f\u1e12\u1e06\u1e04\u1e3e\u1e11\u1e2f\u1e5a\u1e12\u1e1a\u1e3a\u1e47\u1e1a\u1e47\u1e05\u1e38\u1e1a\u1e48\u1e06\u1e40\u1e02\u1e49\u1e03\u1e58\u1e02\u1e4a\u1e03\u1e2f\u1e0d\u1e49\u1e06\u1e40\u1e10\u1e29\u1e2b\u1e02\u1e58\u1e03\u1e46\u1e32\u1e1a\u1e47\u1e09\u1e04\u1e2b\u1e4b\u1e46\u1e1a\u1e0c\u1e4e\u1e46\u1e1a\u1e4f\u1e46\u1e1a\u1e15\u1e4a\u1e03\u1e4c\u1e46\u1e40\u1e02\u1e4d\u1e02\u1e10\u1e08\u1e4c\u1e03\u1e07\u1e3e\u1e36\u1e49\u1e2f\u1e08\u1e47\u1e24\u1e15\u1e16\u1e07"));
            b = System.Xml.Schema.XmlSchema.Read(stream3, new System.Xml.Schema.ValidationEventHandler(this.HandleValidationError));
            break;

        case WelriTec.Documents.XHTMLValidationType.Transitional:
            System.IO.Stream stream4 = a.GetManifestResourceStream(TextCodec.Decode("\u1e1b\u1e0b\u1e5c\u1e07\u1e71\u1e0c\u1e59\u1e0b\u1e10\u1e0d\u1e2b\u1e2f\u1e00\u1e31\u1e15\u1e2f\u1e39\u1e2b\u1e58\u1e0d\u1e05\u1e34\u1e17\u1e3b\u1e2b\u1e59\u1e2b\u1e0d\u1e28\u1e34\u1e2f\u1e06\u1e3d\u1e38\u1e25\u1e06\u1e1a\u1e19\u1e35\u1e2f\u1e46\u1e25\u1e1a\u1e17\u1e25\u1e59\u1e09\u1e3d\u1e25"));
            b = System.Xml.Schema.XmlSchema.Read(stream4, new System.Xml.Schema.ValidationEventHandler(this.HandleValidationError));
            break;
        }

        try {
            this.Document = new System.Xml.XmlDocument();
            this.Document.PreserveWhitespace = true;

            this.ExtractDeclaration(A_0, b);
        }
        catch (System.Xml.XmlException exception) {
                throw new NotSupportedException(TextCodec.Decode("\u1e1b\u1e0b\u1e58\u1e02\u1e46\u1e01\u1e45\u1e02\u1e4c\u1e01\u1e42\u1e02\u1e4a\u1e42\u1e02\u1e16\u1e02\u1e47\u1e03\u1e61\u1e03\u1e4f\u1e02\u1e40\u1e06\u1e54\u1e04\u1e4b\u1e07\u1e03\u1e0b\u1e05\u1e59\u1e03\u1e5a\u1e06\u1e5c\u1e06\u1e5c\u1e03") + exception.Message, exception);
        }
    }

    internal void ExtractDeclaration(string A_0, System.Xml.Schema.XmlSchema A_1) {
        A_0 = NormalizeMarkup2(A_0);
        if (A_0.StartsWith(TextCodec.Decode("\u1ec3")) || A_0.StartsWith(TextCodec.Decode("\u1ecb"))) {
            int num = A_0.IndexOf(TextCodec.Decode("\u1ee9"));
            A_0 = A_0.Remove(0, num + 1);
            if (A_0.StartsWith(TextCodec.Decode("\u1edf"))) {
                A_0 = A_0.Remove(0, 1);
            }
            if (A_0.StartsWith(TextCodec.Decode("\u1ecf"))) {
                A_0 = A_0.Remove(0, 1);
            }
            if (A_0.StartsWith(TextCodec.Decode("\u1ec3"))) {
                A_0 = A_0.Remove(0, 1);
            }
        }
        string str6 = A_0.ToLower();
        if (A_1 != null) {
            string str5 = TextCodec.Decode("\u1ecb") + A_1.TargetNamespace + TextCodec.Decode("\u1ecb");
            if (str6.StartsWith(TextCodec.Decode("\u1ecb"))) {
                int index = str6.IndexOf(TextCodec.Decode("\u1ec3"));
                A_0 = str5 + A_0.Remove(0, index + 1);
            }
            else if (!str6.StartsWith(TextCodec.Decode("\u1ecf"))) {
                A_0 = str5 + TextCodec.Decode("\u1ecf") + A_0 + TextCodec.Decode("\u1ecb");
            }
            A_0 = this.StripMarkedSection(A_0);
            XhtmlSanitizer.gkv(ref A_0);
            A_0 = this.EntityRegex.Replace(A_0, TextCodec.Decode("\u1ec2"));
            A_0 = this.NormalizeMarkup(A_0);
            System.Xml.XmlValidatingReader reader = new System.Xml.XmlValidatingReader(A_0, System.Xml.XmlNodeType.Document, new System.Xml.XmlParserContext(null, null, null, System.Xml.XmlSpace.None));
            reader.Schemas.Add(A_1);
            reader.XmlResolver = null;
            this.Document.Load(reader);
        }
        else {
            A_0 = this.StripMarkedSection(A_0);
            A_0 = TextCodec.Decode("\u1ec3") + A_0 + TextCodec.Decode("\u1ee9");
            if ((A_0.ToLower().IndexOf(TextCodec.Decode("\u1ec3")) != 0) && !A_0.ToLower().IndexOf(TextCodec.Decode("\u1ec3")).Equals(A_0.ToLower().LastIndexOf(TextCodec.Decode("\u1ec3")))) {
                string str;
                string str2;
                string str3;
                string str4;
                str4 = str3 = str2 = (str = string.Empty);
                A_0 = this.ExtractNodeText(A_0, TextCodec.Decode("\u1ec3"), ref str, ref str4);
                A_0 = this.ExtractNodeText(A_0, TextCodec.Decode("\u1ec3"), ref str2, ref str4);
                A_0 = this.ExtractNodeText(A_0, TextCodec.Decode("\u1ec3"), ref str3, ref str4);
                A_0 = string.Format(TextCodec.Decode("\u1edf\u1ec3\u202a\u1ee6\u1ece\u1edf\u1ec3\u202a\u1ee6\u1ee0\u1edf\u1ec3\u202a\u1ec4\u1eb8\u1eae"), new object[] { str, str2, str4, str3, A_0 });
            }
            A_0 = A_0.Replace(TextCodec.Decode("\u1edf"), string.Empty).Replace(TextCodec.Decode("\u1ecf"), string.Empty);
            A_0 = this.EntityRegex.Replace(A_0, TextCodec.Decode("\u1ec2"));
            A_0 = this.NormalizeMarkup(A_0);
            this.Document = XhtmlSanitizer.glg(A_0);
        }
        if (this.Document == null) {
            return;
        }
        System.Xml.XmlNodeList list = this.Document.SelectNodes(TextCodec.Decode("\u1ec3"));
        foreach (System.Xml.XmlNode node in list) {
            node.ParentNode.RemoveChild(node);
        }
    }

    private string NormalizeMarkup(string A_0) {
        A_0 = this.LinkRegex.Replace(A_0, TextCodec.Decode("\u1e20"));
        A_0 = this.ClassRegex.Replace(A_0, TextCodec.Decode("\u1e20"));
        while (this.DeclarationRegex.IsMatch(A_0)) {
            System.Text.RegularExpressions.Match match = this.DeclarationRegex.Match(A_0);
            string str = TextCodec.Decode("\u1edf") + match.Value.Substring(1);
            A_0 = A_0.Replace(match.Value, str);
        }
        return A_0;
    }
}
#endif

internal class TextCodec
{
    #region Public members

    public static string Decode(String inp)
    {
        char[] res = inp.ToCharArray();
        for (int i = 0; i < res.Length; ++i) for (int j = 0; j < 8; ++j) if (((1 << j) & (i & 0xff)) != 0) res[i] = (char)(res[i] ^ (1 << 8 + j));
        return new String(res);
    }

    #endregion
}
