// Class held by no folder: the relationships of one package part (relation id to target and type, the NamedFlag
// entries its callers store), written from the members the part readers and writers call.
using System.Collections;
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.XmlSerialization
{
    internal class RelationsCollection : IEnumerable<KeyValuePair<string, NamedFlag>>, System.ICloneable
    {
        private const string IdPrefix = "rId";

        private readonly Dictionary<string, NamedFlag> m_relations = new Dictionary<string, NamedFlag>();

        // Path of the part these relations belong to.
        public string ItemPath { get; set; }

        public int Count => m_relations.Count;

        public NamedFlag this[string id]
        {
            get
            {
                NamedFlag relation;
                return m_relations.TryGetValue(id, out relation) ? relation : null;
            }
            set { m_relations[id] = value; }
        }

        public bool Contains(string id) => m_relations.ContainsKey(id);

        public void Remove(string id)
        {
            m_relations.Remove(id);
        }

        // The first "rId<n>" not yet used, counting from the number of relations.
        public string GenerateRelationId()
        {
            int index = m_relations.Count + 1;
            while (m_relations.ContainsKey(IdPrefix + index))
            {
                index++;
            }
            return IdPrefix + index;
        }

        // Adds the relation under a new id and returns the id.
        public string Add(NamedFlag relation)
        {
            string id = GenerateRelationId();
            m_relations[id] = relation;
            return id;
        }

        // A copy with copies of the relations.
        public object Clone()
        {
            RelationsCollection result = new RelationsCollection();
            result.ItemPath = ItemPath;
            foreach (KeyValuePair<string, NamedFlag> pair in m_relations)
            {
                result.m_relations[pair.Key] = (NamedFlag)pair.Value.Clone();
            }
            return result;
        }

        // Id of the relation whose target is the one given, or null.
        public string FindRelationByTarget(string target)
        {
            foreach (KeyValuePair<string, NamedFlag> pair in m_relations)
            {
                if (pair.Value.GetKey() == target)
                {
                    return pair.Key;
                }
            }
            return null;
        }

        // The relation of the type given, with its id.
        public NamedFlag FindRelation(string type, out string id)
        {
            foreach (KeyValuePair<string, NamedFlag> pair in m_relations)
            {
                if (pair.Value.GetValue() == type)
                {
                    id = pair.Key;
                    return pair.Value;
                }
            }
            id = null;
            return null;
        }

        // The relation of the type given, with its target.
        public NamedFlag FindRelationByType(string type, out string target)
        {
            string id;
            NamedFlag relation = FindRelation(type, out id);
            target = relation?.GetKey();
            return relation;
        }

        public IEnumerator<KeyValuePair<string, NamedFlag>> GetEnumerator() => m_relations.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
