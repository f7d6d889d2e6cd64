using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.Graphics.Layer;

internal class LayerVisibilityGroup : IPdfVisibilityGroup, IBrushProvider
    {
        #region

        private ObjectResolver _document;

        private PdfDictionary visibilityExpression;

        private PdfVisibilityPolicy policy;

        private PrintSession PdfMemberShipDictionary;

        #endregion

        #region public property

        PdfVisibility IPdfVisibilityGroup.Visibility
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region private fields

        private List<PdfDictionary> expressions = new List<PdfDictionary>();
        private List<PdfLayer> _Layers = new List<PdfLayer>();

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the PdfVisibilityGroup class.
        /// </summary>
        /// <param name="source">The collections of layers.</param>
        internal LayerVisibilityGroup(List<PdfLayer> source, ObjectResolver document)
        {
          this._document = document;
          this.visibilityExpression = new PdfDictionary();
          this.policy = PdfVisibilityPolicy.AnyOn;
          this._Layers = source;
          this.visibilityExpression.ObjectChanged2(new DictionaryChangedHandler(this.OnDictionaryChanged));
        }

        internal LayerVisibilityGroup(PdfDictionary visibilityExpression, List<PdfLayer> layers, ObjectResolver document)
        {
          this._document = document;
          this.visibilityExpression = visibilityExpression;
          this.ReadState();
          this._Layers = layers;
          this.visibilityExpression.ObjectChanged2(new DictionaryChangedHandler(this.OnDictionaryChanged));
        }

        #endregion

        #region private methods

        /// <summary>
        /// Fires when updated.
        /// </summary>
        private void OnDictionaryChanged(object sender, ISignatureContext args)
        {
          this.SaveState();
        }

        /// <summary>
        /// Convert to the dictionary.
        /// </summary>
        PdfObject IBrushProvider.GetBrush()
        {
          this.SaveState();
          return this.visibilityExpression;
        }

        /// <summary>
        /// Writes the layers, the visibility policy and the membership to the dictionary.
        /// </summary>
        protected virtual void SaveState()
        {
          this.WriteLayers(this.visibilityExpression);
          this.WritePolicy(this.visibilityExpression);
          this.WriteMembership(this.visibilityExpression);
        }

        /// <summary>
        /// Convert PDF Visibility Group to the PDF array.
        /// </summary>
        /// <param name="dict">Dictionary object which contains visibility group.</param>
        private void WriteLayers(PdfDictionary dict)
        {
          dict.Remove(PdfNamedAction.b(string.Empty, 17));
          if (this._Layers.Count == 1)
          {
            dict.SetValue2(PdfNamedAction.b(string.Empty, 17), (PdfObject) this._document.aibj(this.expressions[0]));
          }
          if (this._Layers.Count > 1)
          {
            PdfArray array = new PdfArray();
            dict.SetValue2(PdfNamedAction.b(string.Empty, 17), array);
            for (int i = 0; i < this._Layers.Count; ++i)
              array.Add((PdfObject) this._document.aibj(this.expressions[i]));
          }
        }

        /// <summary>
        /// Conerts the VisibilityPolicy object to its dictionary object.
        /// </summary>
        /// <param name="dict">Dictionary object.</param>
        private void WritePolicy(PdfDictionary dict)
        {
          dict.Remove(PdfNamedAction.b(string.Empty, 13));
          if (PdfVisibilityPolicy.AnyOn == this.policy)
            dict.SetValue2(PdfNamedAction.b(string.Empty, 13), new PdfName(PdfNamedAction.b(string.Empty, 13)));
          if (PdfVisibilityPolicy.AllOn == this.policy)
            dict.SetValue2(PdfNamedAction.b(string.Empty, 13), new PdfName(PdfNamedAction.b(string.Empty, 13)));
          if (PdfVisibilityPolicy.AnyOff == this.policy)
            dict.SetValue2(PdfNamedAction.b(string.Empty, 13), new PdfName(PdfNamedAction.b(string.Empty, 13)));
          if (PdfVisibilityPolicy.AllOff == this.policy)
            dict.SetValue2(PdfNamedAction.b(string.Empty, 13), new PdfName(PdfNamedAction.b(string.Empty, 13)));
        }

        /// <summary>
        /// Writes the membership dictionary.
        /// </summary>
        /// <param name="dict">Dictionary object.</param>
        private void WriteMembership(PdfDictionary dict)
        {
          dict.Remove(PdfNamedAction.b(string.Empty, 9));
          if (this.PdfMemberShipDictionary != null)
            dict.SetValue2(PdfNamedAction.b(string.Empty, 9), ((IBrushProvider) this.PdfMemberShipDictionary).GetBrush());
        }

        /// <summary>
        /// Reads the layers, the visibility policy and the membership from the dictionary.
        /// </summary>
        protected virtual void ReadState()
        {
          this.ReadLayers(this.visibilityExpression);
          this.ReadPolicy(this.visibilityExpression);
          this.ReadMembership(this.visibilityExpression);
        }

        /// <summary>
        /// Reads visibility group.
        /// </summary>
        /// <param name="dict">Dictionary object.</param>
        private void ReadLayers(PdfDictionary dict)
        {
          this._Layers.Clear();
          if (!dict.ContainsKey2(PdfNamedAction.b(string.Empty, 3)))
            return;
          PdfObject value = this._document.aibh(dict.kiu(PdfNamedAction.b(string.Empty, 3)));
          PdfDictionary expression = value as PdfDictionary;
          if (expression != null)
            this.expressions.Add(expression);
          PdfArray array = value as PdfArray;
          if (array == null)
            return;
          for (int i = 0; i < array.apoi(); ++i)
          {
            expression = this._document.aibh(array.apoh(i)) as PdfDictionary;
            this.expressions.Add(expression);
          }
        }

        /// <summary>
        /// Reads the visibility policy.
        /// </summary>
        /// <param name="dict">Dictionary object.</param>
        private void ReadPolicy(PdfDictionary dict)
        {
          this.policy = PdfVisibilityPolicy.None;
          if (!dict.ContainsKey2(PdfNamedAction.b(string.Empty, 16)))
            return;
          PdfName name = this._document.aibh(dict.kiu(PdfNamedAction.b(string.Empty, 16))) as PdfName;
          if (PdfNamedAction.b(string.Empty, 16) == name.aeee())
            this.policy = PdfVisibilityPolicy.AnyOn;
          if (PdfNamedAction.b(string.Empty, 16) == name.aeee())
            this.policy = PdfVisibilityPolicy.AllOn;
          if (PdfNamedAction.b(string.Empty, 16) == name.aeee())
            this.policy = PdfVisibilityPolicy.AnyOff;
          if (PdfNamedAction.b(string.Empty, 16) == name.aeee())
            this.policy = PdfVisibilityPolicy.AllOff;
        }

        /// <summary>
        /// Reads the membership dictionary.
        /// </summary>
        /// <param name="dict">Dictionary object.</param>
        private void ReadMembership(PdfDictionary dict)
        {
          this.PdfMemberShipDictionary = null;
          if (dict.ContainsKey2(PdfNamedAction.b(string.Empty, 1)))
          {
            PdfArray array = this._document.aibh(dict.kiu(PdfNamedAction.b(string.Empty, 1))) as PdfArray;
            this.PdfMemberShipDictionary = new PrintSession(array, this._document);
          }
        }

        #endregion
    }
