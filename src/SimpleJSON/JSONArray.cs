/*
 * Implements the array kind of JSON node as a list of children. Reads outside the list return a
 * JSONLazyCreator bound to this array rather than null, while writes past the end append; the key
 * indexer and Add ignore keys and append too. Output is compact text, indented text, or a binary
 * stream of a type tag, a count and each child in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace SimpleJSON
{
    /// <summary>
    /// Represents a collection of many Child JSON nodes
    /// of the same type in JSON
    /// Inherrits off of IEnumerable for easy looping through its children
    /// </summary>
    public class JSONArray : JSONNode, IEnumerable
    {
        /// <summary>
        /// Collection of child nodes for the array
        /// </summary>
        private List<JSONNode> m_List = new List<JSONNode>();

        /// <summary>
        /// Constructor
        /// </summary>
        public JSONArray()
            : base()
        {
        }

        /// <summary>
        /// Parame by index overload
        /// If the index is out of bounds, it returns a lazy creator class
        /// which represends a new instance of a json node
        /// which will be stored in the array if assigned
        /// </summary>
        public override JSONNode this[int aIndex]
        {
            get
            {
                // Negative or too-large indices, including any index on an empty array, give a
                // lazy creator tied to this array.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return new JSONLazyCreator(this);
                return m_List[aIndex];
            }
            set
            {
                // Any out-of-range index appends rather than placing the value there: setting
                // index 5 on a two-item array stores it at index 2.
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value;
            }
        }

        /// <summary>
        /// Going through this array as if it was a string-indexed array
        /// returns a lazy creator
        /// </summary>
        public override JSONNode this[string aKey]
        {
            get
            {
                // Keys mean nothing to an array, so every string read gives a lazy creator and
                // every string write appends.
                return new JSONLazyCreator(this);
            }
            set
            {
                m_List.Add(value);
            }
        }

        /// <summary>
        /// gets the count of child nodes in the array
        /// </summary>
        public override int Count
        {
            get
            {
                return m_List.Count;
            }
        }

        /// <summary>
        /// Adds a node to the collection of children nodes
        /// </summary>
        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        /// <summary>
        /// Removes an item from the array by the index
        /// </summary>
        public override JSONNode Remove(int aIndex)
        {
            // Out-of-range indices return null and leave the list untouched.
            if (aIndex < 0 || aIndex >= m_List.Count)
                return null;
            JSONNode tmp = m_List[aIndex];
            m_List.RemoveAt(aIndex);
            return tmp;
        }

        /// <summary>
        /// Removes an item by it's direct reference
        /// </summary>
        public override JSONNode Remove(JSONNode aNode)
        {
            // Returns the argument whether or not it was present; only its first occurrence is
            // removed.
            m_List.Remove(aNode);
            return aNode;
        }

        /// <summary>
        /// Childs and GetEnumerator yield children lazily in list order, so the list must not
        /// change during a loop over them.
        /// </summary>
        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (JSONNode N in m_List)
                    yield return N;
            }
        }


        /// <summary>
        /// Gets the enumerator for the array
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (JSONNode N in m_List)
                yield return N;
        }

        /// <summary>
        /// Converts this JSONArray to a string
        /// </summary>
        public override string ToString()
        {
            string tmp = "[ ";
            foreach (JSONNode N in m_List)
            {
                // The separator is added only once tmp has grown past the opening "[ ", so nothing
                // precedes the first child; an empty array prints "[  ]".
                if (tmp.Length > 2)
                    tmp += ", ";
                tmp += N.ToString();
            }
            tmp += " ]";
            return tmp;
        }

        public override string ToString(string aPrefix)
        {
            string tmp = "[ ";
            foreach (JSONNode N in m_List)
            {
                if (tmp.Length > 3)
                    tmp += ", ";
                // Each child starts its own line indented three spaces beyond aPrefix, and its
                // nested content uses that longer prefix.
                tmp += "\n" + aPrefix + "   ";
                tmp += N.ToString(aPrefix + "   ");
            }
            tmp += "\n" + aPrefix + "]";
            return tmp;
        }

        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Array);
            // The count is written as a four-byte int, so a reader expects the tag, the count,
            // then that many serialized children.
            aWriter.Write(m_List.Count);
            for (int i = 0; i < m_List.Count; i++)
            {
                m_List[i].Serialize(aWriter);
            }
        }
    }
}
