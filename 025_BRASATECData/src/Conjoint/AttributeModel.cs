using BRASATEC.Application;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BRASATEC.Data.Conjoint
{
	/// <summary>
	/// Defines an extended attribute table for conjoint with interactions and attribute managed
	/// coding methods.
	/// </summary>
	public class AttributeModel : AttributeTable, IAttributeModel, ISupportErrorQueries
	{
		#region Properties

		/// <summary>
		/// Gets or sets a list of attribute interactions.
		/// </summary>
		public AttributeInteraction[] Interactions
		{
			get { return lstInteractions.ToArray(); }
			set
			{
				// Assigning null or an empty array is ignored, so the existing interactions stay.
				// Assigning a non-empty array re-sorts it.
				if (value != null && value.Length > 0)
				{
					this.lstInteractions = value.ToList();
					this.SortInteractions();
				}
			}
		}

		private SerializableDictionary<int, AttributeCodingMethod> dicAttributeCodings = new SerializableDictionary<int, AttributeCodingMethod>();

		/// <summary>
		/// Gets or sets the coding methods assigned to each attribute. [WARNING - INTERNAL USE ONLY]
		/// </summary>
		public SerializableDictionary<int, AttributeCodingMethod> Codings
		{
			get { return dicAttributeCodings; }
			set
			{
				// Null or empty assignments are ignored, so this setter can never clear the
				// codings. Keys are attribute indices.
				if (value != null && value.Count > 0)
				{
					dicAttributeCodings = value;
				}
			}
		}

		private List<AttributeInteraction> lstInteractions = new List<AttributeInteraction>();
		/// <summary>
		/// Starts with every value of the enum. The AvailableCodingMethods setter replaces this
		/// list.
		/// </summary>
		private List<AttributeCodingMethod> lstAvailableCodings = new List<AttributeCodingMethod>(EnumerationExtensions.GetValues<AttributeCodingMethod>());

		#endregion
		#region Constructor

		public AttributeModel()
		{
		}

		#endregion
		#region Static Methods

		/// <summary>
		/// Static method to create a new <c>AttributeModel</c> by indicating how many levels each attribute should
		/// have using an <c>IEnumerable</c>.
		/// </summary>
		/// <param name="levelcounts">An <c>IEnumerable</c> which can be used to create the attribute levels.</param>
		public static AttributeModel Create(IEnumerable<int> levelcounts, IEnumerable<VariableDataType> vartypes = null, IEnumerable<AttributeCodingMethod> codings = null, IEnumerable<AttributeRankOrder> rankorders = null, IEnumerable<bool> areprices = null, double[][] aadLevelValues = null)
		{
			// Create a new attribute table
			AttributeModel am = new AttributeModel();

			// Create the attribute properties
			int iAttributeCount = levelcounts.Count();

			// Convert the level counts to an array
			int[] aiLevelCounts = levelcounts.ToArray();

			// Convert the codings to an array
			AttributeCodingMethod[] acm = null;
			// Every optional array is indexed by attribute position, so each supplied sequence
			// needs at least as many entries as levelcounts.
			if (codings != null)
				acm = codings.ToArray();
			else
				acm = Enumerable.Repeat(AttributeCodingMethod.PartWorth, iAttributeCount).ToArray();

			// Convert the variable data types to an array.
			VariableDataType[] avdt = null;
			if (vartypes != null)
				avdt = vartypes.ToArray();
			else
			{
				List<VariableDataType> lstVariableTypes = new List<VariableDataType>();

				// Types are derived from the codings. A coding with no case here adds no entry,
				// which shifts later attributes against avdt.
				foreach (var atcm in acm)
				{
					switch (atcm)
					{
						case AttributeCodingMethod.PartWorth:
						case AttributeCodingMethod.Excluded:
							lstVariableTypes.Add(VariableDataType.Categorical);
							break;
						case AttributeCodingMethod.Linear:
						case AttributeCodingMethod.LogLinear:
						case AttributeCodingMethod.Piecewise:
							lstVariableTypes.Add(VariableDataType.Continuous);
							break;
						case AttributeCodingMethod.UserSpecified:
							lstVariableTypes.Add(VariableDataType.UserSpecifiedContinuous);
							break;
					}
				}

				avdt = lstVariableTypes.ToArray();
			}

			// Convert the rank orders into an array
			AttributeRankOrder[] aro = null;
			if (rankorders != null)
				aro = rankorders.ToArray();
			else
				aro = Enumerable.Repeat(AttributeRankOrder.None, iAttributeCount).ToArray();


			// Convert the areprices into an array
			bool[] abPrices = null;
			if (areprices != null)
				abPrices = areprices.ToArray();
			else
				abPrices = new bool[iAttributeCount];

			// Add each attribute and ask for levels
			for (int i = 0; i < iAttributeCount; i++)
			{
				// Add a new attribute
				var att = new Data.Conjoint.Attribute(string.Format("Attribute {0}", i + 1), avdt[i], aro[i], abPrices[i]);

				// Set the coding
				am.dicAttributeCodings[i] = acm[i];

				// Add its levels
				for (int j = 0; j < aiLevelCounts[i]; j++)
				{
					// In case they want to define custom attribute levels...
					double dblLevelValue = j + 1;
					if (aadLevelValues != null)
						dblLevelValue = aadLevelValues[i][j];

					att.AddLevel(new AttributeLevel() { Label = string.Format("Level {0}", j + 1), Value = dblLevelValue });
				}

				// Attributes and codings are written straight to the fields rather than through
				// AddAttribute. Attribute i gets coding acm[i].
				am.lstAttributes.Add(att);
			}

			return am;
		}

		/// <summary>
		/// Static method to create a new attribute model from an existing attribute model.
		/// </summary>
		/// <param name="model">The source attribute model.</param>
		public static AttributeModel Create(IAttributeModel model)
		{
			AttributeModel am = new AttributeModel();

			// Available coding methods are copied first, so the new model offers the same choices
			// as the source.
			am.AvailableCodingMethods = model.AvailableCodingMethods.ToArray();

			for (int i = 0; i < model.AttributeCount; i++)
			{
				am.AddAttribute(model.GetAttributeLabel(i), model.GetAttributeVariableType(i), model.GetAttributeCodingMethod(i), model.GetAttributeRankOrder(i), model.GetAttributeIsPrice(i));

				// Set the attribute levels
				for (int j = 0; j < model.GetAttributeLevelCount(i); j++)
				{
					// The model is cast to IAttributeInfo for level values. A model that does not
					// implement it throws InvalidCastException.
					am.AddAttributeLevel(i, model.GetAttributeLevelLabel(i, j), ((IAttributeInfo)model).GetAttributeLevelValue(i, j, false));
				}
			}

			// Add the interactions
			for (int i = 0; i < model.InteractionCount; i++)
			{
				int iAtt1 = -1;
				int iAtt2 = -1;

				model.GetInteraction(i, ref iAtt1, ref iAtt2);

				// Interactions go through AddInteraction, so the copy is re-sorted and equal pairs
				// are added once.
				am.AddInteraction(iAtt1, iAtt2);
			}

			return am;
		}

		/// <summary>
		/// Static method to create a new attribute model from an existing attribute table.
		/// </summary>
		public static AttributeModel Create(IAttributeInfo attinfo)
		{
			AttributeModel am = new AttributeModel();

			for (int i = 0; i < attinfo.AttributeCount; i++)
			{
				// A plain attribute table carries no codings or interactions. Every attribute
				// becomes Part Worth and the model has no interactions.
				am.AddAttribute(attinfo.GetAttributeLabel(i), attinfo.GetAttributeVariableType(i), AttributeCodingMethod.PartWorth, attinfo.GetAttributeRankOrder(i), attinfo.GetAttributeIsPrice(i));

				// Set the attribute levels
				for (int j = 0; j < attinfo.GetAttributeLevelCount(i); j++)
				{
					am.AddAttributeLevel(i, attinfo.GetAttributeLevelLabel(i, j), attinfo.GetAttributeLevelValue(i, j, false));
				}
			}

			return am;
		}

		#endregion

		#region ConjointAttribute Coding Methods

		/// <summary>
		/// Gets the coding method for the specified attribute.
		/// </summary>
		/// <param name="iAtt">The index of the attribute.</param>
		/// <returns>The attribute coding method</returns>
		public AttributeCodingMethod GetAttributeCodingMethod(int iAtt)
		{
			// Make sure the attribute is in range.
			if (iAtt < 0 || iAtt >= this.lstAttributes.Count)
				throw new ArgumentException();

			// Attributes without an entry, for example ones added through the base AddAttribute,
			// read as Part Worth.
			if (dicAttributeCodings.ContainsKey(iAtt))
				return dicAttributeCodings[iAtt];
			else
				return AttributeCodingMethod.PartWorth; // default value
		}

		/// <summary>
		/// Sets the coding method for the specified attribute.
		/// </summary>
		/// <param name="iAtt">The index of the attribute.</param>
		/// <param name="coding">The coding method to assign to the attribute.</param>
		public bool SetAttributeCodingMethod(int iAtt, AttributeCodingMethod coding)
		{
			// Make sure the attribute is in range.
			if (iAtt < 0 || iAtt >= this.lstAttributes.Count)
				throw new ArgumentException();

			// The dirty flag and event only fire when the coding actually changes, including the
			// first assignment for an attribute.
			if (!dicAttributeCodings.ContainsKey(iAtt) || coding != dicAttributeCodings[iAtt])
			{
				dicAttributeCodings[iAtt] = coding;
				SetDirty();

				if (eventAttCodingChanged != null)
					eventAttCodingChanged(iAtt);
			}

			return bIsDirty;
		}

		#endregion
		#region Override AddAttribute()

		/// <summary>
		/// Adds a new attribute with a specific type to the conjoint model.
		/// </summary>
		/// <param name="strLabel">The attribute label.</param>
		/// <param name="vartype">The attribute's variable type.</param>
		/// <param name="coding">The attribute coding method.</param>
		/// <param name="order">The attribute rank ordering.</param>
		/// <param name="isprice">Indicates if this attribute should be treated as the price.</param>
		/// <returns><c>true</c> if the attribute was created. <c>false</c> if the attribute already existed.</returns>
		public bool AddAttribute(string strLabel, VariableDataType vartype, AttributeCodingMethod coding, AttributeRankOrder order, bool isprice)
		{
			bool bAdded = base.AddAttribute(strLabel, vartype, order, isprice);

			// Set the coding method for the new attribute
			if (bAdded)
				dicAttributeCodings[lstAttributes.Count - 1] = coding;

			return bAdded;
		}

		#endregion

		#region ConjointAttribute Summaries

		/// <summary>
		/// Gets a string summary of the attribute's variable type.
		/// </summary>
		/// <param name="iAtt">The index of the attribute.</param>
		public string GetAttributeSummary(int iAtt)
		{
			// Make sure the attribute is in range.
			if (iAtt < 0 || iAtt >= this.lstAttributes.Count)
				throw new ArgumentException();

			string strAttLabel = this.lstAttributes[iAtt].Label;

			switch (GetAttributeCodingMethod(iAtt))
			{
				case AttributeCodingMethod.PartWorth:
					return string.Format("{0} [{1}, {2} levels]", strAttLabel, (GetAttributeCodingMethod(iAtt)).ToDescription(), GetAttributeLevelCount(iAtt));
				case AttributeCodingMethod.Linear:
				case AttributeCodingMethod.UserSpecified:
				case AttributeCodingMethod.LogLinear:
				case AttributeCodingMethod.Piecewise:
				case AttributeCodingMethod.Excluded:
					return string.Format("{0} [{1}]", strAttLabel, (GetAttributeCodingMethod(iAtt)).ToDescription());
				default:
					throw new Exception("The attribute coding method is invalid.");
			}
		}

		#endregion

		#region ConjointAttribute Events

		/// <summary>
		/// Occurs if a conjoint attribute coding method has changed.
		/// </summary>
		private event AttributeEventHandler eventAttCodingChanged;
		/// <summary>
		/// Occurs if a conjoint attribute coding method has changed.
		/// </summary>
		public event AttributeEventHandler AttributeCodingMethodChanged
		{
			// The same handler is subscribed only once, so repeated subscriptions do not raise the
			// event twice.
			add { if (eventAttCodingChanged == null || !eventAttCodingChanged.GetInvocationList().Contains(value)) eventAttCodingChanged += value; }
			remove { eventAttCodingChanged -= value; }
		}

		#endregion

		#region Interactions

		/// <summary>
		/// Gets the number of saved conjoint attribute interactions. This count
		/// does not include added attributes that have not yet been defined.
		/// </summary>
		public int InteractionCount
		{
			get { return this.lstInteractions.Count; }
		}

		/// <summary>
		/// Gets the defined interaction at the specified index.
		/// </summary>
		/// <param name="iIdx">The index of the conjoint attribute interaction to check.</param>
		/// <param name="iAtt1">The index of the 1st attribute in the interaction.</param>
		/// <param name="iAtt2">The index of the 2nd attribute in the interaction.</param>
		public void GetInteraction(int iIdx, ref int iAtt1, ref int iAtt2)
		{
			// Make sure the conjoint attribute interaction index is in range.
			if (iIdx < 0 || iIdx >= this.lstInteractions.Count)
				throw new ArgumentException();

			iAtt1 = this.lstInteractions[iIdx].Attribute1;
			iAtt2 = this.lstInteractions[iIdx].Attribute2;
		}

		/// <summary>
		/// Sets the conjoint attribute interaction at the specified index.
		/// </summary>
		/// <param name="iIdx">The index of the conjoint attribute interaction to set.</param>
		/// <param name="iAtt1">The index of the 1st attribute in the interaction.</param>
		/// <param name="iAtt2">The index of the 2nd attribute in the interaction.</param>
		/// <returns><c>true</c> if conjoint attribute interaction is modified;</returns>
		public bool SetInteraction(int iIdx, int iAtt1, int iAtt2)
		{
			// Make sure the conjoint attribute interaction index is in range.
			if (iIdx < 0 || iIdx >= this.lstInteractions.Count)
				throw new ArgumentException();

			if (iAtt1 != this.lstInteractions[iIdx].Attribute1 || iAtt2 != this.lstInteractions[iIdx].Attribute2)
			{
				this.lstInteractions[iIdx].Attribute1 = iAtt1;
				this.lstInteractions[iIdx].Attribute2 = iAtt2;
				SetDirty();
			}

			// Sorting runs even when nothing changed. After a change, the edited interaction may
			// move away from iIdx.
			SortInteractions();

			// Returns the model's dirty flag, not whether this call changed anything. An earlier
			// change keeps it true.
			return bIsDirty;
		}

		/// <summary>
		/// Adds a conjoint attribute interaction to the end of the list or specifies
		/// that the next attribute is to be a conjoint attribute interaction if all
		/// existing attributes are defined.
		/// </summary>
		/// <param name="iAtt1">The index of the 1st attribute in the interaction.</param>
		/// <param name="iAtt2">The index of the 2nd attribute in the interaction.</param>
		/// <returns><c>true</c> ifconjoint attribute interaction is added;</returns>
		public bool AddInteraction(int iAtt1, int iAtt2)
		{
			AttributeInteraction attinter = new AttributeInteraction(iAtt1, iAtt2);

			// Make sure this attribute doesn't already exist
			foreach (AttributeInteraction inter in this.lstInteractions)
			{
				// An equal interaction, as defined by AttributeInteraction's == operator, leaves
				// the list untouched. The current dirty flag is returned without calling SetDirty.
				if (attinter == inter)
					return bIsDirty;
			}

			lstInteractions.Add(attinter);
			SortInteractions();

			SetDirty();
			return bIsDirty;
		}

		/// <summary>
		/// Removes an existing conjoint attribute interaction.
		/// </summary>
		/// <param name="iIdx">The index of the conjoint attribute interaction to set.</param>
		/// <returns><c>true</c> if conjoint attribute interaction is removed;</returns>
		public bool RemoveInteraction(int iIdx)
		{
			// Make sure the conjoint attribute interaction index is in range.
			if (iIdx < 0 || iIdx >= this.lstInteractions.Count)
				throw new ArgumentException();

			// Removing an entry keeps the remaining list sorted, so no re-sort is needed here.
			lstInteractions.RemoveAt(iIdx);

			SetDirty();
			return bIsDirty;
		}

		/// <summary>
		/// Gets whether an interaction exists.
		/// </summary>
		/// <param name="iAtt1">The index of the 1st attribute in the interaction.</param>
		/// <param name="iAtt2">The index of the 2nd attribute in the interaction.</param>
		public bool DoesInteractionExist(int iAtt1, int iAtt2)
		{
			AttributeInteraction attinter = new AttributeInteraction(iAtt1, iAtt2);

			// Make sure this attribute doesn't already exist
			foreach (AttributeInteraction inter in this.lstInteractions)
			{
				if (attinter == inter)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the index of an existing attribute interaction.
		/// </summary>
		/// <param name="iAtt1">The index of the 1st attribute in the interaction.</param>
		/// <param name="iAtt2">The index of the 2nd attribute in the interaction.</param>
		/// <returns>-1 if not found.</returns>
		public int GetInteractionIdx(int iAtt1, int iAtt2)
		{
			AttributeInteraction attinter = new AttributeInteraction(iAtt1, iAtt2);

			// Make sure this attribute doesn't already exist
			for (int i = 0; i < this.lstInteractions.Count; i++)
			{
				AttributeInteraction inter = this.lstInteractions[i];
				if (attinter == inter)
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Gets the number of terms in the interaction.
		/// </summary>
		/// <param name="iIdx">The index of the interaction</param>
		public int GetInteractionTermCount(int iIdx)
		{
			// Make sure the conjoint attribute interaction index is in range.
			if (iIdx < 0 || iIdx >= this.lstInteractions.Count)
				throw new ArgumentException();

			return GetInteractionTermCount(this.lstInteractions[iIdx].Attribute1, this.lstInteractions[iIdx].Attribute2);
		}

		/// <summary>
		/// Gets the number of terms in the interaction.
		/// </summary>
		/// <param name="iAtt1">The 1st attribute in the interaction.</param>
		/// <param name="iAtt2">The 2nd attribute in the interaction.</param>
		public int GetInteractionTermCount(int iAtt1, int iAtt2)
		{
			// Unlike the coded parameter count, this uses the full level count with no reduction.
			// Example: Part Worth with 3 levels times Part Worth with 4 levels gives 12 terms.
			int iAtt1count = 0;
			int iAtt2count = 0;

			AttributeCodingMethod ccm = GetAttributeCodingMethod(iAtt1);
			// Excluded matches no case, so its count stays 0 and the whole product is 0. Piecewise
			// throws, so GetTotalInteractionTerms throws if any interaction uses a Piecewise
			// attribute.
			switch (ccm)
			{
				case AttributeCodingMethod.PartWorth:
					iAtt1count = lstAttributes[iAtt1].LevelCount;
					break;
				case AttributeCodingMethod.Linear:
				case AttributeCodingMethod.UserSpecified:
				case AttributeCodingMethod.LogLinear:
					iAtt1count = 1;
					break;
				case AttributeCodingMethod.Piecewise:
					throw new Exception("Piecewise coding is not allowed with interactions.");
			}

			ccm = GetAttributeCodingMethod(iAtt2);
			switch (ccm)
			{
				case AttributeCodingMethod.PartWorth:
					iAtt2count = lstAttributes[iAtt2].LevelCount;
					break;
				case AttributeCodingMethod.Linear:
				case AttributeCodingMethod.UserSpecified:
				case AttributeCodingMethod.LogLinear:
					iAtt2count = 1;
					break;
				case AttributeCodingMethod.Piecewise:
					throw new Exception("Piecewise coding is not allowed with interactions.");
			}

			return iAtt1count * iAtt2count;
		}

		/// <summary>
		/// Gets the total number of interaction terms.
		/// </summary>
		public int GetTotalInteractionTerms()
		{
			int iInteractions = 0;

			for (int i = 0; i < this.lstInteractions.Count; i++)
			{
				iInteractions += GetInteractionTermCount(i); ;
			}

			return iInteractions;
		}

		/// <summary>
		/// Gets the list of interaction labels.
		/// </summary>
		/// <param name="idx">The zero-based index of the interaction</param>
		public IEnumerable<string> GetInteractionLabels(int idx)
		{
			// idx is not range checked here, so an out-of-range index throws from the list indexer
			// rather than ArgumentException.
			int iAtt1 = this.lstInteractions[idx].Attribute1;
			int iAtt2 = this.lstInteractions[idx].Attribute2;

			List<string> lstAtt1Labels = new List<string>();
			AttributeCodingMethod ccm = GetAttributeCodingMethod(iAtt1);
			switch (ccm)
			{
				case AttributeCodingMethod.PartWorth:
				case AttributeCodingMethod.Piecewise:
					lstAtt1Labels.AddRange(GetAttributeLevelLabels(iAtt1));
					break;
				case AttributeCodingMethod.Linear:
				case AttributeCodingMethod.UserSpecified:
				case AttributeCodingMethod.LogLinear:
					lstAtt1Labels.Add(GetAttributeLabel(iAtt1));
					break;
				default:
					return null;
			}

			var lstAtt2Labels = new List<string>();
			ccm = GetAttributeCodingMethod(iAtt2);
			switch (ccm)
			{
				case AttributeCodingMethod.PartWorth:
				case AttributeCodingMethod.Piecewise:
					lstAtt2Labels.AddRange(GetAttributeLevelLabels(iAtt2));
					break;
				case AttributeCodingMethod.Linear:
				case AttributeCodingMethod.UserSpecified:
				case AttributeCodingMethod.LogLinear:
					lstAtt2Labels.Add(GetAttributeLabel(iAtt2));
					break;
				default:
					return null;
			}


			// Combine both lists
			var lstIntLabels = new List<string>();
			// Labels form the cross product with attribute 1 in the outer loop. Example: levels
			// "Low","High" with a Linear attribute "Price" give "Low x Price", "High x Price". An
			// Excluded attribute makes the whole result null.
			for (int i = 0; i < lstAtt1Labels.Count; i++)
			{
				for (int j = 0; j < lstAtt2Labels.Count; j++)
				{
					lstIntLabels.Add(string.Format("{0} x {1}", lstAtt1Labels[i], lstAtt2Labels[j]));
				}
			}

			return lstIntLabels;
		}

		#endregion
		#region AvailableCodingMethods

		/// <summary>
		/// Gets or sets the list of available coding methods.
		/// </summary>
		[XmlIgnore]
		public IEnumerable<AttributeCodingMethod> AvailableCodingMethods
		{
			get { return lstAvailableCodings; }
			set { lstAvailableCodings.Clear(); if (value != null) lstAvailableCodings = value.ToList(); }
		}

		#endregion

		#region GetCodedParameterCount()

		/// <summary>
		/// Gets the number of coded parameters required for the specified attribute.
		/// </summary>
		/// <param name="iAtt">The index of the attribute.</param>
		/// <param name="varcoding">The conjoint variable coding method.</param>
		/// <param name="bExpanded">Specifies whether to use dummy variables.</param>
		public int GetCodedParameterCount(int iAtt, VariableCodingMethod varcoding, bool bExpanded)
		{
			AttributeCodingMethod attcoding = GetAttributeCodingMethod(iAtt);

			switch (attcoding)
			{
				case AttributeCodingMethod.Qualitative:
				case AttributeCodingMethod.PartWorth:
				case AttributeCodingMethod.Piecewise:
					// Example: a Part Worth attribute with 4 levels codes 3 parameters, or 4 when
					// bExpanded is set or varcoding is DummyFull. Piecewise is counted the same
					// way here.
					return Attributes[iAtt].LevelCount - (bExpanded || varcoding == VariableCodingMethod.DummyFull ? 0 : 1);
				case AttributeCodingMethod.Linear:
				case AttributeCodingMethod.UserSpecified:
				case AttributeCodingMethod.LogLinear:
					return 1;
				case AttributeCodingMethod.Excluded:
					return 0;
			}

			throw new Exception("An invalid attribute coding was specified");
		}

		/// <summary>
		/// Gets the number of coded parameters required using the specified coding method and variable option.
		/// </summary>
		/// <param name="varcoding">The variable coding type.</param>
		/// <param name="bExpanded">Specifies whether to use dummy variables.</param>
		/// <param name="bIncludeNone">Include the none option.</param>
		public int GetCodedParameterCount(VariableCodingMethod varcoding, bool bExpanded, bool bIncludeNone)
		{
			// The same one-level reduction as the per-attribute count, applied to each side of an
			// interaction. Example: Part Worth with 4 levels times Linear gives (4 - 1) * 1 = 3
			// coded parameters, or 4 when expanded or DummyFull.
			int iReducedLevel = 1;
			// If they are using dummy variable encoding or the expanded method preserve
			// the correct number of levels.
			if (varcoding == VariableCodingMethod.DummyFull | bExpanded)
				iReducedLevel = 0;

			int iCodedParameters = 0;

			// Figure out all the attribute levels first
			for (int i = 0; i < this.AttributeCount; i++)
			{
				iCodedParameters += GetCodedParameterCount(i, varcoding, bExpanded);
			}


			// Add the interaction levels
			foreach (AttributeInteraction inter in this.lstInteractions)
			{

				int iAtt1count = 0;
				int iAtt2count = 0;

				switch (GetAttributeCodingMethod(inter.Attribute1))
				{
					case AttributeCodingMethod.PartWorth:
					case AttributeCodingMethod.Piecewise:
						iAtt1count = this.lstAttributes[inter.Attribute1].LevelCount - iReducedLevel;
						break;
					case AttributeCodingMethod.Linear:
					case AttributeCodingMethod.UserSpecified:
					case AttributeCodingMethod.LogLinear:
						iAtt1count = 1;
						break;
					case AttributeCodingMethod.Excluded:
						// An interaction that includes an Excluded attribute adds nothing. The
						// continue skips the rest of this interaction, so its product is never
						// added.
						continue;
				}

				switch (GetAttributeCodingMethod(inter.Attribute2))
				{
					case AttributeCodingMethod.PartWorth:
					case AttributeCodingMethod.Piecewise:
						iAtt2count = this.lstAttributes[inter.Attribute2].LevelCount - iReducedLevel;
						break;
					case AttributeCodingMethod.Linear:
					case AttributeCodingMethod.UserSpecified:
					case AttributeCodingMethod.LogLinear:
						iAtt2count = 1;
						break;
					case AttributeCodingMethod.Excluded:
						continue;
				}

				iCodedParameters += iAtt1count * iAtt2count;
			}

			// The none option always adds exactly one parameter. Example: attributes coding 3 + 1,
			// one 3-term interaction and none give 3 + 1 + 3 + 1 = 8.
			if (bIncludeNone)
				iCodedParameters += 1;

			return iCodedParameters;
		}

		#endregion
		#region ISupportErrorQueries Members

		/// <summary>
		/// Queries the attribute coding to check for common errors.
		/// </summary>
		/// <returns>Error summary information.</returns>
		public IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
		{
			ErrorQueryList eq = new ErrorQueryList();

			// Check each attribute for errors.
			if (this.lstAttributes.Count > 0)
			{
				for (int i = 0; i < this.AttributeCount; i++)
				{
					Attribute att = lstAttributes[i];
					AttributeCodingMethod coding = GetAttributeCodingMethod(i);

					switch (coding)
					{
						case AttributeCodingMethod.UserSpecified:
						case AttributeCodingMethod.LogLinear:
						case AttributeCodingMethod.Piecewise:
						case AttributeCodingMethod.Excluded:
							break;
						case AttributeCodingMethod.PartWorth:
							// At least two levels are required.
							if (att.LevelCount < 2)
								eq.Add("Error: '{0}' [Part Worth] requires at least two levels to be defined.", att.Label);

							// Each of the levels requires a label.
							for (int j = 0; j < att.LevelCount; j++)
							{
								// Only the first blank label per attribute is reported, because
								// the loop stops there.
								if (string.IsNullOrEmpty(att[j].Label))
								{
									eq.Add("Error: '{0}' [Part Worth], level {1} has a blank level label.", att.Label, j + 1);
									break;
								}
							}
							break;
						case AttributeCodingMethod.Linear:
							// At least two levels are required.
							if (att.LevelCount < 2)
								eq.Add("Error: '{0}' [Linear] requires at least two levels to be defined.", att.Label);
							// Each of the defined levels must have a numerical value
							else if (!att.LevelValuesInitialized)
								eq.Add("Error: '{0}' [Linear] requires the level values to be defined.", att.Label);
							break;
					}
				}
			}
			else
				eq.Add("Error: There are no defined attributes.");

			// Check for interactions that have excluded attributes.
			for (int i = 0; i < lstInteractions.Count; i++)
			{
				var inter = this.lstInteractions[i];

				// Interactions are numbered from 1 in messages. An out-of-range attribute index is
				// reported before the Excluded checks, so those never index past the list.
				if (inter.Attribute1 < 0 || inter.Attribute1 >= lstAttributes.Count || inter.Attribute2 < 0 || inter.Attribute2 >= lstAttributes.Count)
					eq.Add(ErrorQueryType.Warning, "Warning: Ignoring interaction #{0} because one of the  attributes does not exist.", i + 1);
				else if (GetAttributeCodingMethod(inter.Attribute1) == AttributeCodingMethod.Excluded)
					eq.Add(ErrorQueryType.Warning, "Warning: Ignoring interaction #{0} because one of the attributes is excluded.", i + 1);
				else if (GetAttributeCodingMethod(inter.Attribute2) == AttributeCodingMethod.Excluded)
					eq.Add(ErrorQueryType.Warning, "Warning: Ignoring interaction #{0} because one of the attributes is excluded.", i + 1);
			}

			return eq;
		}

		#endregion
		#region Other Helper Functions

		/// <summary>
		/// Sorts all the conjoint attribute interactions.
		/// </summary>
		private void SortInteractions()
		{
			// Exchange sort by AttributeInteraction.CompareTo, quadratic in the interaction count.
			// The list is re-sorted after every assignment, add or set, so an interaction index
			// can change after those calls.
			for (int i = 0; i < lstInteractions.Count - 1; i++)
			{
				for (int j = i + 1; j < lstInteractions.Count; j++)
				{
					if (lstInteractions[i].CompareTo(lstInteractions[j]) > 0)
					{
						AttributeInteraction temp = lstInteractions[i];
						lstInteractions[i] = lstInteractions[j];
						lstInteractions[j] = temp;
					}
				}
			}
		}

		#endregion

	}
}
