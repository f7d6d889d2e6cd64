/*
 * Holds one sort key, a property name with a direction, and converts between key lists and text
 * such as "Name asc., Date desc.". ParseSortStates splits the text on commas and hands each piece
 * to ParseSortProperty, while JoinSortStates and ToString build the same form back through
 * FormatSortState. Equality, hashing and ordering use only the name, so keys that differ only in
 * direction count as equal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Spire.Spreadsheet.Grid
{
    internal class SortState : IComparable
    {
        public SortState()
        {
        }

        public SortState(string name, ListSortDirection direction)
        {
            this.direction = direction;
            this.name = name;
        }

        /// <summary>
        /// Starts empty, so a key from the parameterless constructor formats as " asc.".
        /// </summary>
        private string name = "";
        public string Property
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        private ListSortDirection direction;
        public ListSortDirection Direction
        {
            get
            {
                return this.direction;
            }
            set
            {
                this.direction = value;
            }
        }

        /// <summary>
        /// The text after the last space is the suffix. For "Name desc." the suffix starts at index
        /// 5, so Property becomes "Name" and Direction becomes Descending. With no space, or a
        /// suffix other than "asc." or "desc." in any case, the whole string becomes the name and
        /// Direction keeps its default, Ascending.
        /// </summary>
        private static SortState ParseSortProperty(string sortProperty)
        {
            SortState sortState = new SortState();
            int start = sortProperty.LastIndexOf(' ')+1;
            if (start > 0)
            {
                if (sortProperty.Substring(start).ToLower() == "asc.")
                {
                    sortState.Property = sortProperty.Substring(0, start - 1);
                    sortState.Direction = ListSortDirection.Ascending;
                }
                else if (sortProperty.Substring(start).ToLower() == "desc.")
                {
                    sortState.Property = sortProperty.Substring(0, start - 1); 
                    sortState.Direction = ListSortDirection.Descending;
                }
                else
                {
                    sortState.Property = sortProperty;
                }
            }
            else
            {
                sortState.Property = sortProperty;
            }

            return sortState;
        }
        public static List<SortState> ParseSortStates(string sortProperties)
        {
            List<SortState> properties = new List<SortState>();

            // An empty string gives an empty list instead of one key with an empty name. Pieces
            // are not trimmed, so a space after a comma stays at the start of the next name.
            if(sortProperties.Length>0)
            {
                foreach(string prop in sortProperties.Split(','))
                    properties.Add(ParseSortProperty(prop));
            }
            return properties;
        }

        public static string FormatSortState(string propertyName, ListSortDirection dir)
        {
            string format = (dir == ListSortDirection.Ascending) ? "{0} asc." : "{0} desc.";
            return string.Format(format, propertyName);
        }

        public static string JoinSortStates(List<SortState> properties)
        {
            string frn = "";
            foreach (SortState prop in properties)
            {
                if (frn.Length > 0)
                    frn += ", ";
                frn += prop.ToString();
            }
            return frn;
        }

        /// <summary>
        /// Direction is ignored here, matching GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (this.name == ((SortState)obj).name);
        }

        public override int GetHashCode()
        {
            return this.name.GetHashCode();
        }

        public override string ToString()
        {
            return SortState.FormatSortState(this.name, this.direction);
        }

        #region IComparable Members

        /// <summary>
        /// A null argument sorts before this key. Names are compared with string.CompareTo, which
        /// is culture-sensitive.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;
            else
                return this.name.CompareTo(((SortState)obj).Property);
        }

        #endregion
    }
}
