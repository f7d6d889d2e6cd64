/*
 * Builds a nested PDF array describing how layers are grouped. Each item is either a PdfString
 * name or a PdfReference to a layer's object, and either kind may be followed by a child PdfArray.
 * Each child array is wrapped in its own PdfLayerOutline that shares the parent's cross table.
 * ApplyLayer walks the whole tree through RemoveLayer and calls ᜁ wherever an entry resolves to
 * the layer's object.
 */
namespace LanvoDex.Graphics.Layer
{
    public class PdfLayerOutline : IAutomaticFieldCollection
    {
        private float _x;

        private PdfCrossTable _crossTable;

        private PdfArray _entries;

        internal PdfLayerOutline(PdfCrossTable crossTable)
        {
            _crossTable = crossTable;
            _entries = new PdfArray();
        }

        /// <summary>
        /// The child outline works on the parent's own array instance, so its calls change that
        /// parent's tree.
        /// </summary>
        internal PdfLayerOutline(PdfArray parent, PdfCrossTable crossTable)
        {
            _crossTable = crossTable;
            _entries = parent;
        }

        public PdfLayerOutline AddGroup(string name)
        {
            PdfArray pdfArray = new PdfArray();
            // The name goes in before its child array, so a group is a string followed by an
            // array.
            _entries.ᜃ(new PdfString(name));
            _entries.ᜃ(pdfArray);
            PdfLayerOutline result = new PdfLayerOutline(pdfArray, _crossTable);
            return result;
        }

        public PdfLayerOutline AddGroup(PdfLayer layer)
        {
            // A layer group is a reference to the layer's ᜀ object followed by the child array.
            _entries.ᜃ(new PdfReference(((IAutomaticFieldCollection)layer).ᜀ()));
            PdfArray pdfArray = new PdfArray();
            _entries.ᜃ(pdfArray);
            PdfLayerOutline result = new PdfLayerOutline(pdfArray, _crossTable);
            return result;
        }

        public void AddEntry(PdfLayer layer)
        {
            _entries.ᜃ(new PdfReference(((IAutomaticFieldCollection)layer).ᜀ()));
        }

        internal void ApplyLayer(PdfLayer layer)
        {
            RemoveLayer(layer, _entries);
        }

        private void RemoveLayer(PdfLayer layer, PdfArray array)
        {
            // Only OptionalContentMembership and PdfReference items are resolved through
            // _crossTable. They match only when the result is the same object the layer's ᜀ
            // returns.
            for (int i = 0; i < array.ᜊ(); i++)
            {
                if (array.ᜂ(i) is PdfArray)
                {
                    RemoveLayer(layer, array.ᜂ(i) as PdfArray);
                    continue;
                }

                if (!(array.ᜂ(i) is OptionalContentMembership) && !(array.ᜂ(i) is PdfReference))
                {
                    continue;
                }

                PdfDictionary dictionary = _crossTable.ᜄ(array.ᜂ(i)) as PdfDictionary;
                if (dictionary == null)
                {
                    continue;
                }

                if (((IAutomaticFieldCollection)layer).ᜀ() != dictionary)
                {
                    continue;
                }

                // When the next item is a child array, an empty one or one not starting with a
                // PdfString also gets ᜁ. Index i+1 is handled before i, so i still points at the
                // matched entry.
                if (i == array.ᜊ() - 1)
                {
                    array.ᜁ(i);
                }
                else if (array.ᜂ(i + 1) is PdfArray)
                {
                    PdfArray children = array.ᜂ(i + 1) as PdfArray;
                    if (children.ᜊ() == 0)
                    {
                        array.ᜁ(i + 1);
                        array.ᜁ(i);
                    }
                    else if (children.ᜂ(0) is PdfString)
                    {
                        array.ᜁ(i);
                    }
                    else
                    {
                        array.ᜁ(i + 1);
                        array.ᜁ(i);
                    }
                }
                else
                {
                    array.ᜁ(i);
                }

                // The loop checks index i again on its next pass.
                i--;
            }
        }

        IStatusHolder IAutomaticFieldCollection.ᜀ()
        {
            // Returns the live _entries array itself.
            return _entries;
        }
    }
}
