using System;
using LanvoDex;
using LanvoDex.Collections;

namespace LanvoDex.Actions
{
    /// <summary>
    /// Represents collection of actions.
    /// </summary>
    public class PdfActionCollection : PdfCollection
    {
        #region Propertys

        private PdfAction this[int index]
        {
            get { return (PdfAction)List[index]; }

        }

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the PdfActionCollection.
        /// </summary>
        public PdfActionCollection()
        { }
        #endregion

        #region Methods

        /// <summary>
        /// Add a action to the collection.
        /// </summary>
        /// <param name="action">The action to add.</param>
        public int Add(PdfAction action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("没实柫意檮篰秲PdfApXͫ쿭\ucef1\uec66", 6));
            }
            return AddAction(action);
        }


        /// <summary>
        /// Insert the action to the index position in the collection.
        /// </summary>
        /// <param name="index">The index position.</param>
        /// <param name="action">The action to be inserted.</param>
        public void Insert(int index, PdfAction action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("۞迀ऀ䐂㈄䴆丈˪ⴌఎថ㰒⌔尖ᰘἚ", 8));
            }
            InsertAction(index, action);
        }

        /// <summary>
        /// Determines the index of a specific item in the collection.
        /// </summary>
        /// <param name="action">The item to locate in the collection.</param>
        public int IndexOf(PdfAction action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("۞迀ऀ䐂㈄", 3));
            }
            return List.IndexOf(action);
        }

        /// <summary>
        /// Determines whether the collection contains a specific action.
        /// </summary>
        /// <param name="action">The PdfAction to locate in the collection.</param>
        public bool Contains(PdfAction action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("۞迀ऀ䐂㈄", 8));
            }
            return List.Contains(action);
        }

        /// <summary>
        /// Remove all items from the collection.
        /// </summary>
        public void Clear()
        {
            ClearActions();
        }

        /// <summary>
        /// Remove the action from the collection.
        /// </summary>
        /// <param name="action">The action to remove.</param>
        public void Remove(PdfAction action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("\ue97f\udd43\uda51\udd45\ued72", 9));
            }
            RemoveAction(action);
        }

        /// <summary>
        /// Remove the action from the index position.
        /// </summary>
        public void RemoveAt(int index)
        {
            RemoveActionAt(index);
        }
        #endregion

        private PdfArray actionArray = new PdfArray();

        private int AddAction(PdfAction action)
        {
            actionArray.Add(new PdfReference(action));
            return List.Add(action);
        }

        private void InsertAction(int index, PdfAction action)
        {
            actionArray.Insert(index, new PdfReference(action));
            List.Insert(index, action);
        }

        private void ClearActions()
        {
            actionArray.Clear();
            List.Clear();
        }

        private void RemoveAction(PdfAction action)
        {
            int Num = List.IndexOf(action);
            actionArray.RemoveAt(Num);
            List.Remove(action);
        }

        private void RemoveActionAt(int index)
        {
            actionArray.RemoveAt(index);
            List.RemoveAt(index);
        }
    }
}
