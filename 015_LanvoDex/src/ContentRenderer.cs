using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal partial class ContentRenderer {
    private static void ApplyFieldChange(PdfDictionary node, string name, string value, SizeF size, bool replace) {
        int key = 13;
        foreach (DictionaryEntry entry in node.Children) {
            PdfDictionary child = (PdfDictionary)entry.Value;
            if (name == PdfNamedAction.b("", key)) {
                if (child.Attributes.ContainsKey(PdfNamedAction.b("", key))) {
                    string current = child.Attributes[PdfNamedAction.b("", key)].ToString();
                    child.Attributes[name] = string.Concat(value, PdfNamedAction.b("", key), current);
                } else {
                    child.Attributes[name] = value;
                }
            } else if (name == PdfNamedAction.b("", key) || name == PdfNamedAction.b("", key)) {
                if (node.Name == PdfNamedAction.b("", key)
                    || node.Name == PdfNamedAction.b("", key)
                    || node.Name == PdfNamedAction.b("", key)
                    || node.Name == PdfNamedAction.b("", key)) {
                    if (!child.Attributes.ContainsKey(name)) {
                        child.Attributes.Add(name, value);
                    }
                }
            } else if (name != PdfNamedAction.b("", key)) {
                if (!child.Attributes.ContainsKey(name) || replace) {
                    if (replace && child.Attributes.ContainsKey(name)) {
                        child.Attributes.Remove(name);
                    }
                    child.Attributes.Add(name, value);
                }
            }
            if (name == PdfNamedAction.b("", key)) {
                child.Attributes[PdfNamedAction.b("", key)] = value;
            }
            if (name == PdfNamedAction.b("", key)) {
                child.Attributes[PdfNamedAction.b("", key)] = value;
            }
        }
    }

    private void IndexFields(PdfDictionary root) {
        int key = 17;
        try {
            foreach (DictionaryEntry entry in root.Children) {
                PdfDictionary node = (PdfDictionary)entry.Value;
                if (node.Name == PdfNamedAction.b("", key)) {
                    LoadEntries(node);
                } else if (node.Attributes.ContainsKey(PdfNamedAction.b("", key)) && node.Name == PdfNamedAction.b("", key)) {
                    foreach (DictionaryEntry childEntry in node.Children) {
                        PdfDictionary child = (PdfDictionary)childEntry.Value;
                        if (child.Name == PdfNamedAction.b("", key)) {
                            string label = child.Attributes[PdfNamedAction.b("", key)].ToString();
                            if (label.StartsWith(PdfNamedAction.b("", key))) {
                                label = label.Remove(0, 1);
                            }
                            if (child.Attributes.ContainsKey(PdfNamedAction.b("", key))
                                && !LabelKeys.ContainsKey(node.Attributes[PdfNamedAction.b("", key)].ToString())) {
                                LabelKeys.Add(node.Attributes[PdfNamedAction.b("", key)].ToString(), label);
                            }
                        }
                    }
                } else if (node.Attributes.ContainsKey(PdfNamedAction.b("", key))) {
                    if (node.Name == PdfNamedAction.b("", key)) {
                        classTable.Add(node.Attributes[PdfNamedAction.b("", key)].ToString(), entry.Value);
                    } else {
                        elementIndex.Add(node.Attributes[PdfNamedAction.b("", key)].ToString(), entry.Value);
                    }
                }
            }
        } catch (Exception) {
        }
    }

    private void LoadFieldContent(PdfDictionary node) {
        int key = 18;
        ActionEntry2 entry = new ActionEntry2();
        if (node.Name == PdfNamedAction.b("", key)) {
            if (node.Attributes.ContainsKey(PdfNamedAction.b("", key))) {
                entry.Name = node.Attributes[PdfNamedAction.b("", key)].ToString();
            }
            if (node.Attributes.ContainsKey(PdfNamedAction.b("", key))) {
                entry.Value = node.Attributes[PdfNamedAction.b("", key)].ToString();
            }
        }
        string path = string.Empty;
        PdfDictionary container = FindNode(node, PdfNamedAction.b("", key));
        if (container != null) {
            PdfDictionary reference = FindNode(container, PdfNamedAction.b("", key));
            if (reference != null && reference.Attributes.ContainsKey(PdfNamedAction.b("", key))) {
                path = reference.Attributes[PdfNamedAction.b("", key)].ToString();
            }
        }
        if (string.IsNullOrEmpty(path)) {
            return;
        }
        string fragment = path.Substring(path.LastIndexOf('#'));
        path = path.Substring(0, path.Length - fragment.Length);
        FontData data = context.GetResource(this, new ResourcePath(path));
        Encoding encoding = data.GetEncoding();
        if (encoding == null) {
            encoding = Encoding.Default;
        }
        using (MemoryStream stream = new MemoryStream(data.GetData())) {
            using (StreamReader reader = new StreamReader(stream, encoding)) {
                string text = reader.ReadToEnd();
                ParsedContent content = ContentParser.Parse(text);
                CollectFields(content.Options, entry);
            }
        }
    }

    private PdfDictionary FindNode(PdfDictionary parent, string name) {
        foreach (DictionaryEntry entry in parent.Children) {
            PdfDictionary node = (PdfDictionary)entry.Value;
            if (node.Name == name) {
                return node;
            }
        }
        return null;
    }

    private void CollectFields(PdfDictionary root, ActionEntry2 entry) {
        int key = 12;
        PdfDictionary list = null;
        PdfDictionary first = FindNode(root, PdfNamedAction.b("", key));
        if (first != null) {
            PdfDictionary second = FindNode(first, PdfNamedAction.b("", key));
            if (second != null) {
                list = FindNode(second, PdfNamedAction.b("", key));
            }
        }
        if (list == null) {
            return;
        }
        foreach (DictionaryEntry item in list.Children) {
            PdfDictionary node = (PdfDictionary)item.Value;
            if (node.Name == PdfNamedAction.b("", key)) {
                if (node.Attributes.ContainsKey(PdfNamedAction.b("", key))) {
                    entry.Name = node.Attributes[PdfNamedAction.b("", key)].ToString();
                }
                if (node.Attributes.ContainsKey(PdfNamedAction.b("", key))) {
                    entry.Value = node.Attributes[PdfNamedAction.b("", key)].ToString();
                }
            }
            if (node.Name == PdfNamedAction.b("", key) || node.Name == PdfNamedAction.b("", key)) {
                string fieldName = "";
                string fieldValue = "";
                if (node.Attributes.ContainsKey(PdfNamedAction.b("", key))) {
                    fieldName = node.Attributes[PdfNamedAction.b("", key)].ToString();
                }
                if (node.Attributes.ContainsKey(PdfNamedAction.b("", key))) {
                    fieldValue = node.Attributes[PdfNamedAction.b("", key)].ToString();
                }
                if (node.Name == PdfNamedAction.b("", key)) {
                    fieldName = PdfNamedAction.b("", key);
                }
                if (!string.IsNullOrEmpty(fieldName) && !entry.Entries.ContainsKey(fieldName)) {
                    entry.Entries.Add(fieldName, fieldValue);
                }
            }
        }
        if (!string.IsNullOrEmpty(entry.Name)) {
            StyleTable.Add(entry.Name, entry);
        }
    }
}
