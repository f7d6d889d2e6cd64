/*
 * Holds a document's object, element and field lists plus a two-level lookup table, each created
 * empty on first access, so callers always get a live instance to fill or read in place.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;

internal class DocumentIndex
{
    /// <summary>
    /// A string key selects an inner map from DocumentObject to an int.
    /// </summary>
    private Dictionary<string, Dictionary<DocumentObject, int>> lookup;
    private List<DocumentObject> objects;
    private List<DocumentObject> elements;
    private List<Field> fields;
    private Document document;

    internal List<DocumentObject> Objects
    {
        get
        {
            // Created on first read; later reads return the same list, so changes made through the
            // property persist.
            if (objects == null)
            {
                objects = new List<DocumentObject>();
            }
            return objects;
        }
    }

    internal List<DocumentObject> Elements
    {
        get
        {
            if (elements == null)
            {
                elements = new List<DocumentObject>();
            }
            return elements;
        }
    }

    internal Dictionary<string, Dictionary<DocumentObject, int>> Lookup
    {
        get
        {
            if (lookup == null)
            {
                lookup = new Dictionary<string, Dictionary<DocumentObject, int>>();
            }
            return lookup;
        }
    }

    internal List<Field> Fields
    {
        get
        {
            if (fields == null)
            {
                fields = new List<Field>();
            }
            return fields;
        }
    }

    public DocumentIndex(Document document)
    {
        this.document = document;
    }
}
