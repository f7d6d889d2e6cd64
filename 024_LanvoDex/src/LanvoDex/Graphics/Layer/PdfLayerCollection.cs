namespace LanvoDex.Graphics.Layer
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using LanvoDex;
	using LanvoDex.Actions;

	/// <summary>
	/// Represents the collection of layers of a document.
	/// </summary>
	public class PdfLayerCollection : IAutomaticFieldCollection
	{
		#region Variables

		/// <summary>
		/// The cross table used to resolve references.
		/// </summary>
		private PdfCrossTable crossTable;

		/// <summary>
		/// The document that owns the layers.
		/// </summary>
		private PdfDocumentBase document;

		/// <summary>
		/// The dictionary that stores the layers.
		/// </summary>
		private PdfDictionary dictionary;

		/// <summary>
		/// The layers of the collection.
		/// </summary>
		private List<PdfLayer> layers;

		/// <summary>
		/// The optional content configuration of the layers.
		/// </summary>
		private OptionalContentLayer optionalContent;

		#endregion

		#region Properties

		/// <summary>
		/// Gets a specific <see cref="PdfLayer"/> out of the collection.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>A specific <see cref="PdfLayer"/> out of the collection.</returns>
		public PdfLayer this[int index]
		{
			get
			{
				return layers[index];
			}
		}

		/// <summary>
		/// Gets a specific <see cref="PdfLayer"/> out of the collection.
		/// </summary>
		/// <param name="name">The name of layer.</param>
		/// <returns>A specific <see cref="PdfLayer"/> out of the collection.</returns>
		public PdfLayer this[string name]
		{
			get
			{
				List<PdfLayer> layer = FindLayers(name);
				if (layer != null)
				{
					return layer[0];
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the number of layers.
		/// </summary>
		/// <value>The count.</value>
		public int Count
		{
			get
			{
				return layers.Count;
			}
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfLayerCollection" /> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="crossTable">The cross table.</param>
		internal PdfLayerCollection(PdfDocumentBase document, PdfCrossTable crossTable)
		{
			this.crossTable = crossTable;
			this.document = document;
			dictionary = new PdfDictionary();
			layers = new List<PdfLayer>();
			optionalContent = new OptionalContentLayer(PdfNamedAction.DecodeString("", 11), this.crossTable);

			dictionary.AddChanged(new DocumentEventHandler(OnDictionaryChanged));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfLayerCollection" /> class.
		/// </summary>
		/// <param name="dictionary">The dictionary.</param>
		/// <param name="document">The document.</param>
		/// <param name="crossTable">The cross table.</param>
		internal PdfLayerCollection(PdfDictionary dictionary, PdfDocumentBase document, PdfCrossTable crossTable)
		{
			this.crossTable = crossTable;
			this.document = document;
			this.dictionary = dictionary;

			SynchronizeFromPdfPrimitive();
			this.dictionary.AddChanged(new DocumentEventHandler(OnDictionaryChanged));
		}
		/// <summary>
		/// Create the descendant of PdfLayer.
		/// </summary>
		/// <returns>The outline of layers</returns>
		public PdfLayerOutline NewOutline()
		{
			return optionalContent.GetOutline();
		}

		/// <summary>
		/// Adds the layer.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>Created layer</returns>
		public PdfLayer AddLayer(string name)
		{
			return this.AddLayer(name, PdfVisibility.On);
		}

		/// <summary>
		/// Adds the layer.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="state">The state.</param>
		/// <returns>Created layer.</returns>
		public PdfLayer AddLayer(string name, PdfVisibility state)
		{
			PdfLayer layer = new PdfLayer(name, optionalContent, crossTable);
			layers.Add(layer);
			optionalContent.AddLayer(layer, state);
			return layer;
		}

		/// <summary>
		/// Removes the specified layer.
		/// </summary>
		/// <param name="layer">The layer.</param>
		public bool RemoveLayer(PdfLayer layer)
		{
			return this.RemoveLayer(layer, true);
		}

		/// <summary>
		/// Removes the specified layer.
		/// </summary>
		/// <param name="layer">The layer.</param>
		/// <param name="withContent">If set <c>true</c> remove the content of this layer, otherwise not.</param>
		public bool RemoveLayer(PdfLayer layer, bool withContent)
		{
			if (layers.Remove(layer))
			{
				RemoveFromDictionary(layer);
				optionalContent.RemoveLayer(layer);
				if (withContent)
				{
					IEnumerator enumerator = document.Pages.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							PdfPageBase current = (PdfPageBase)enumerator.Current;
							
							LayerContentRewriter.RewriteLayerResources(layer, current, crossTable);
						}
					}
					finally
					{
						IDisposable disposable = enumerator as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Removes the entry of the specified layer from the dictionary.
		/// </summary>
		/// <param name="baseLayer">The layer.</param>
		private void RemoveFromDictionary(PdfLayer baseLayer)
		{
			if (dictionary == null || !dictionary.HasName(PdfNamedAction.DecodeString("", 2)))
			{
				return;
			}
			PdfArray pdfArray = dictionary.GetValue(PdfNamedAction.DecodeString("", 2)) as PdfArray;
			PdfDictionary pdfDictionary = null;
			IEnumerator enumerator = pdfArray.GetEnumerator();
			IDisposable disposable;

			try
			{
				while (enumerator.MoveNext())
				{
					IStatusHolder iPdfPrimitive = (IStatusHolder)enumerator.Current;

					if (iPdfPrimitive is OptionalContentMembership)
					{
						pdfDictionary = crossTable.ResolveReference(iPdfPrimitive) as PdfDictionary;
					}

					if (iPdfPrimitive is PdfReference)
					{
						pdfDictionary = (iPdfPrimitive as PdfReference).get_ResolvedObject() as PdfDictionary;
					}

					if (pdfDictionary == null || !pdfDictionary.HasName(PdfNamedAction.DecodeString("", 2)))
					{
						continue;
					}

					if (!(pdfDictionary.GetValue(PdfNamedAction.DecodeString("", 2)) is PdfString))
					{
						continue;
					}

					if ((pdfDictionary.GetValue(PdfNamedAction.DecodeString("", 2)) as PdfString).ReadText() == baseLayer.Name)
					{
						pdfArray.Remove(iPdfPrimitive);
						break;
					}
				}
			}
			finally
			{
				disposable = (enumerator as IDisposable);
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}

		}



		/// <summary>
		/// Removes the specified name.
		/// </summary>
		/// <param name="name">The name.</param>
		public bool RemoveLayer(string name)
		{
			return this.RemoveLayer(name, true);
		}

		/// <summary>
		/// Removes the specified name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="withContent">If set <c>true</c> remove the content of this layer, otherwise not.</param>
		public bool RemoveLayer(string name, bool withContent)
		{
			List<PdfLayer> list = this.FindLayers(name);
			if (list != null)
			{
				using (IEnumerator<PdfLayer> enumerator = list.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						PdfLayer current = enumerator.Current;
						this.RemoveLayer(current, withContent);
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Get the specified layers with the same name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>The specified layers</returns>
		private List<PdfLayer> FindLayers(string name)
		{
			List<PdfLayer> list = new List<PdfLayer>();
			for (int i = 0; i < layers.Count; i++)
			{
				if (name == layers[i].Name)
				{
					list.Add(layers[i]);
				}
			}
			if (list.Count <= 0)
			{
				return null;
			}
			return list;
		}


		/// <summary>
		/// Handles the change event of the dictionary.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event data.</param>
		private void OnDictionaryChanged(object sender, DocumentEventArgs e)
		{
			SynchronizeToPdfPrimitive();
		}

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.</returns>
		public IEnumerator GetEnumerator()
		{
			return layers.GetEnumerator();
		}

		/// <summary>
		/// Gets the element in PdfPrimitive.
		/// </summary>
		/// <value>The internal element in PdfPrimitive.</value>
		IStatusHolder IAutomaticFieldCollection.Element
		{
			get
			{
				SynchronizeToPdfPrimitive();
				return dictionary;
			}
		}

		/// <summary>
		/// Reset PDF primitive as current layers .
		/// </summary>
		protected virtual void SynchronizeToPdfPrimitive()
		{
			SaveOutline(dictionary);
			SaveLayers(dictionary);
		}
		/// <summary>
		/// Save the configuration related to viewer.
		/// </summary>
		/// <param name="primitive"></param>
		private void SaveOutline(PdfDictionary primitive)
		{
			primitive.SetValue(PdfNamedAction.DecodeString("", 8), ((IAutomaticFieldCollection)optionalContent).Element);
		}
		/// <summary>
		/// Save the references of each layer.
		/// </summary>
		/// <param name="primitive"></param>
		private void SaveLayers(PdfDictionary primitive)
		{
			PdfArray pdfArray = new PdfArray();
			foreach (PdfLayer item in layers)
			{
				PdfReference o = new PdfReference(((IAutomaticFieldCollection)item).Element);
				pdfArray.Add(o);
			}

			primitive.SetValue(PdfNamedAction.DecodeString("", 3), pdfArray);
		}

		/// <summary>
		/// Extract PDF primitive to the layers.
		/// </summary>
		protected virtual void SynchronizeFromPdfPrimitive()
		{
			LoadOutline(dictionary);
			LoadLayers(dictionary);
		}

		/// <summary>
		/// Get the layer outline information.
		/// </summary>
		/// <param name="primitive"></param>
		private void LoadOutline(PdfDictionary primitive)
		{
			if (primitive.GetValue(PdfNamedAction.DecodeString("", 15)) is PdfDictionary)
			{
				optionalContent = new OptionalContentLayer(primitive.GetValue(PdfNamedAction.DecodeString("", 15)) as PdfDictionary, crossTable);
			}
			else if (primitive.GetValue(PdfNamedAction.DecodeString("", 15)) is PdfReference)
			{
				optionalContent = new OptionalContentLayer((primitive.GetValue(PdfNamedAction.DecodeString("", 15)) as PdfReference).get_ResolvedObject() as PdfDictionary, crossTable);
			}
		}
		/// <summary>
		/// Get the layers.
		/// </summary>
		/// <param name="primitive"></param>
		private void LoadLayers(PdfDictionary primitive)
		{
			if (layers == null)
			{
				layers = new List<PdfLayer>();
			}
			else
			{
				layers.Clear();
			}

			IEnumerator enumerator = (primitive.GetValue(PdfNamedAction.DecodeString("", 3)) as PdfArray).GetEnumerator();
			IDisposable disposable;
			try
			{
				while (enumerator.MoveNext())
				{
					IStatusHolder current = (IStatusHolder)enumerator.Current;
					if (current is OptionalContentMembership)
					{
						layers.Add(new PdfLayer(crossTable.ResolveReference(current) as PdfDictionary, optionalContent, crossTable));
					}
					if (current is PdfReference)
					{
						layers.Add(new PdfLayer((current as PdfReference).get_ResolvedObject() as PdfDictionary, optionalContent, crossTable));
					}
				}
			}
			finally
			{
				disposable = (enumerator as IDisposable);
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
	}
}
