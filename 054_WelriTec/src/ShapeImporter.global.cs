/*
 * Serves an IDocumentHost caller during shape import. It exposes the document, the attribute
 * reader and the TextBoxParser context, and keeps registries of shapes and shape properties keyed
 * by id. The OLE and image hooks load binary data through the parser. Images are decoded once per
 * resolved key and then shared through the parser's IndexCounts. Several hooks are no-ops or
 * return fixed values.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal class ShapeImporter : IDocumentHost
    {
        private readonly AttributeReader attributeReader;
        private readonly Document document;
        private readonly TextBoxParser parser;
        /// <summary>
        /// This static map is passed to the AttributeReader only by the path-based constructor; the
        /// stream constructors do not use it.
        /// </summary>
        private static readonly Hashtable attributeMap;
        private Dictionary<string, ShapeBase> shapesById = new Dictionary<string, ShapeBase>();
        private Dictionary<string, ShapeProperties> shapePropertiesById = new Dictionary<string, ShapeProperties>();

        /// <summary>
        /// Only the stream constructors chain to set the document and parser, so after this one
        /// both stay null and the hooks that use them cannot run.
        /// </summary>
        internal ShapeImporter(string A_0)
        {
            this.attributeReader = new AttributeReader(A_0, attributeMap);
        }

        internal ShapeImporter(Stream A_0)
        {
            this.attributeReader = new AttributeReader(A_0);
        }

        internal ShapeImporter(Stream A_0, Document A_1) : this(A_0)
        {
            this.document = A_1;
        }

        internal ShapeImporter(Stream A_0, Document A_1, TextBoxParser A_2) : this(A_0, A_1)
        {
            this.parser = A_2;
        }

        Document IDocumentHost.__n5feceb66ffc86f38d952786c()
        {
            return this.document;
        }

        AttributeReader IDocumentHost.GetDocumentState()
        {
            return this.attributeReader;
        }

        internal TextBoxParser Context()
        {
            return this.parser;
        }

        /// <summary>
        /// Returns null when the parser has no part for the id. Otherwise the part's stream is
        /// attached to the object and rewound before and after reading, so it is left at position
        /// 0. For non-embedded types, the data comes from the storage parsed through BlockLocator
        /// and OleObjectData, and Package objects also get the display name and file path.
        /// </summary>
        DocOleObject IDocumentHost.__n4523540f1504cd17100c4835(string A_0, DocOleObject A_1)
        {
            byte[] buffer;
            OleObjectData oleData;
            DocumentPart part = this.Context().LookupValue(A_0);
            if (part == null)
            {
                return null;
            }
            buffer = null;
            part.fbr().Position = 0L;
            A_1.yt = part.fbr();
            if (!this.Context().IsEmbeddedOleType(A_1.OleObjectType))
            {
                BlockLocator locator = null;
                locator = new BlockLocator(part.fbr());
                oleData = new OleObjectData();
                oleData.LoadFromStorage(locator.__n5feceb66ffc86f38d952786c());
                buffer = oleData.Data();
                if (A_1.OleObjectType == OleObjectType.Package)
                {
                    A_1.zc(oleData.DisplayName(), oleData.FilePath());
                }
            }
            else
            {
                // The buffer is sized from the stream length cast to int, and the whole part is
                // read raw.
                buffer = new byte[(int) part.fbr().Length];
                part.fbr().Read(buffer, 0, buffer.Length);
            }
            part.fbr().Position = 0L;
            A_1.__n5feceb66ffc86f38d952786c(buffer);
            A_1.zc(buffer, string.Empty);
            return A_1;
        }

        /// <summary>
        /// Resolves the id to a key. If IndexCounts already has that key, the stored index fetches
        /// the existing image; if not, the data is decoded, added as a new ImageEntry, and its
        /// index is recorded. For example, two shapes with the same key decode once and share one
        /// entry.
        /// </summary>
        byte[] IDocumentHost.__n4ec9599fc203d176a301536c(string A_0)
        {
            string str = this.Context().LookupValue(A_0, false, false);
            if (this.Context().IndexCounts().ContainsKey(str))
            {
                ImageEntry entry = this.document.Images.frr(this.Context().IndexCounts()[str]);
                return entry.lqm();
            }
            byte[] buffer = this.Context().DecodeImageData(str);
            ImageEntry newEntry = new ImageEntry(buffer);
            this.document.Images.frr(newEntry);
            this.Context().IndexCounts().Add(str, newEntry.lqj());
            return buffer;
        }

        /// <summary>
        /// Always returns null, whatever id is given.
        /// </summary>
        string IDocumentHost.__n9400f1b21cb527d7fa3d3eab(string A_0)
        {
            return null;
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        bool IDocumentHost.__nf5ca38f748a1d6eaf726b8a4(string A_0)
        {
            return false;
        }

        void IDocumentHost.__n5feceb66ffc86f38d952786c(ShapeBase A_0)
        {
        }

        /// <summary>
        /// Registering an id again replaces the earlier shape, so the last registration wins.
        /// </summary>
        void IDocumentHost.__n5feceb66ffc86f38d952786c(string A_0, ShapeBase A_1)
        {
            if (!this.shapesById.ContainsKey(A_0))
            {
                this.shapesById.Add(A_0, A_1);
            }
            else
            {
                this.shapesById[A_0] = A_1;
            }
        }

        /// <summary>
        /// Returns null for ids that were never registered.
        /// </summary>
        ShapeBase IDocumentHost.__n5feceb66ffc86f38d952786c(string A_0)
        {
            if (this.shapesById.ContainsKey(A_0))
            {
                return this.shapesById[A_0];
            }
            return null;
        }

        void IDocumentHost.__n6f4b6612125fb3a0daecd279()
        {
        }

        /// <summary>
        /// Shape content reading is passed to the parser, together with the value the attribute
        /// reader returns from jgx().
        /// </summary>
        void IDocumentHost.__n785f3ec7eb32f30b90cd0fcf(ShapeBase A_0)
        {
            this.Context().ReadShapeContent(this.attributeReader.jgx(), A_0);
        }

        /// <summary>
        /// Like the shape registry, repeated ids overwrite, so the last properties win.
        /// </summary>
        void IDocumentHost.__n5feceb66ffc86f38d952786c(string A_0, ShapeProperties A_1)
        {
            if (!this.shapePropertiesById.ContainsKey(A_0))
            {
                this.shapePropertiesById.Add(A_0, A_1);
            }
            else
            {
                this.shapePropertiesById[A_0] = A_1;
            }
        }

        /// <summary>
        /// When the id starts with the given prefix, all leading '#' characters are trimmed before
        /// the lookup, and null is returned if no properties were registered under the result.
        /// </summary>
        ShapeProperties IDocumentHost.__n6b86b273ff34fce19d6b804e(string A_0)
        {
            if (A_0.StartsWith(BookmarkStart.b("", 17)))
            {
                A_0 = A_0.TrimStart(new char[] { '#' });
            }
            if (this.shapePropertiesById.ContainsKey(A_0))
            {
                return this.shapePropertiesById[A_0];
            }
            return null;
        }

        static ShapeImporter()
        {
            // Filled once per type with two key/value pairs before any path-based constructor
            // runs.
            attributeMap = new Hashtable();
            attributeMap.Add(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
            attributeMap.Add(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
        }
    }
