/*
 * Stores paragraph-level settings in the integer-keyed dictionary fny, one key per property, so a
 * property counts as set only when its key is present. Each getter returns the stored value when
 * IsTaged finds the key and a fixed default otherwise. Every setter goes through setProperty,
 * which adds or overwrites. Clone copies the dictionary entries into a new one but carries the
 * other fields and the WordAttributeReaderEx instance over by plain assignment.
 */
using System;
using System.Collections.Generic;

using WelriTec.Documents;

namespace WelriTec
{
    internal partial class HtmlStyleReader : HtmlStyleReaderBase, IDisposable
    {
        internal partial class WordCommentReader
        {
            /// <summary>
            /// Key 9; unset reads as false.
            /// </summary>
            public bool IAnnotation
            {

                get 
                {
                    if (IsTaged(9))
                        return (bool)fny[9];

                    return false;
                }
                set 
                {
                    setProperty(9, value);
                }
            }
            
            /// <summary>
            /// Key 10; unset reads as HorizontalAlignment.Left.
            /// </summary>
            public HorizontalAlignment IJustification
            {

                get
                {
                    if (IsTaged(10))
                        return (HorizontalAlignment)fny[10];

                    return HorizontalAlignment.Left;
                }
                set { setProperty(10, value); }
            }
            
            /// <summary>
            /// Keys 12, 15, 14 and 11 back the left, first-line and right indents and space before;
            /// each reads as 0 when unset.
            /// </summary>
            public float IleftIndent
            {

                get
                {
                    if (IsTaged(12))
                        return (float)fny[12];

                    return 0;
                }
                set
                {
                    setProperty(12, value);
                }
            }
            public float IfirstLineIndent
            {

                get
                {
                    if (IsTaged(15))
                        return (float)fny[15];

                    return 0;
                }
                set
                {
                    setProperty(15, value);
                }
            }
            
            public float IrightIndent
            {

                get
                {
                    if (IsTaged(14))
                        return (float)fny[14];

                    return 0;
                }
                set
                {
                    setProperty(14, value);
                }
            }

            public float IspaceBefore
            {

                get 
                {
                    if (IsTaged(11))
                        return (float)fny[11];

                    return 0;
                }
                set 
                {
                    setProperty(11, value);
                }
            }
            
            /// <summary>
            /// Key 13; unlike the other spacing and indent properties, an unset value reads as -1
            /// instead of 0, so unset differs from an explicit zero.
            /// </summary>
            public float IspaceAfter
            {

                get 
                {
                    if (IsTaged(13))
                        return (float)fny[13];

                    return -1;
                }
                set 
                {
                    setProperty(13, value);
                }
            }

            
            /// <summary>
            /// Key 20; unset reads as false.
            /// </summary>
            public bool IkeepLinesTogether
            {

                get 
                {
                    if (IsTaged(20))
                        return (bool)fny[20];

                    return false;
                }
                set {
                    // Setting true first removes every stored property, so only this one remains
                    // set; setting false leaves the others in place.
                    if (value)
                    {
                        fny.Clear();
                    }
                    setProperty(20, value); 
                }
            }

            /// <summary>
            /// Border holder for run properties; Clone hands this same instance to the copy, so
            /// changes made through either reader show in both.
            /// </summary>
            public WordAttributeReaderEx tagRunPropertiesSetter = new WordAttributeReaderEx(null);

            internal WordCommentReader()
            {
                fny = new Dictionary<int, object>();
            }

            /// <summary>
            /// The new dictionary holds the same entries, so adding or removing keys on the clone
            /// leaves the original's dictionary alone; fnz, foa and fob are assigned as they are.
            /// </summary>
            public WordCommentReader Clone()
            {
                WordCommentReader newBox = new WordCommentReader();
                newBox.fny = new Dictionary<int, object>(this.fny);
                newBox.fnz = fnz;
                newBox.foa = foa;
                newBox.fob = fob;
                newBox.tagRunPropertiesSetter = this.tagRunPropertiesSetter;

                return newBox;
            }

            /// <summary>
            /// Overload picked for the bool setters; it has the same add-or-overwrite effect as the
            /// object overload.
            /// </summary>
            private void setProperty(int key, bool value)
            {
                if (fny.ContainsKey(key))
                {
                    fny[key] = value;
                    return;
                }

                fny.Add(key, value);
            }
            
            /// <summary>
            /// True exactly when the key is present, whatever value is stored.
            /// </summary>
            internal bool IsTaged(int key)
            {
                if (fny.ContainsKey(key))
                    return true;

                return false;
            }

            /// <summary>
            /// Values are stored boxed and getters cast them back to the property's type, so each
            /// key must only ever hold that one type.
            /// </summary>
            private void setProperty(int key, object value)
            {
                if (!fny.ContainsKey(key))
                {
                    fny.Add(key, value); 
                    return;
                }
                fny[key] = value;    
            }
        }
    }
}
