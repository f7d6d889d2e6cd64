using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Application;

namespace BRASATEC.Data.Conjoint
{
	/// <summary>
	/// Represents an ATT file.
	/// </summary>
	public class AttributeTable : IAttributeInfo, ISupportDirtyEvents, ISupportErrorQueries
	{
		#region --------- Member Variables ---------
		protected List<Attribute> lstAttributes = new List<Attribute>();
		protected bool bIsDirty = false;
		#endregion

		public Attribute[] Attributes
		{
			get
			{
				// Returns a copy of the list, so changing the returned array does not add or
				// remove attributes; the Attribute objects themselves are shared.
				return lstAttributes.ToArray();
			}
			set
			{
				// Replaces the list wholesale without calling SetDirty, so assigning through this
				// property (for example during XML deserialization) leaves the table clean. A null
				// value throws from the List constructor.
				lstAttributes = new List<Attribute>(value);
			}
		}

		[System.Xml.Serialization.XmlIgnore()]
		public Attribute this[int iIdx]
		{
			get
			{
				return lstAttributes[iIdx];
			}
			set
			{
				lstAttributes[iIdx] = value;
			}
		}


		[System.Xml.Serialization.XmlIgnore()]
		public bool AttributeLevelValuesInitialized
		{
			get
			{
				int nIniializedAttributes = 0;
				for (int a = 0; a < lstAttributes.Count; ++a)
				{
					if (this[a].LevelValuesInitialized)
					{
						++nIniializedAttributes;
					}
				}

				// Mixed state is rejected: either every attribute has level values or none does.
				// An empty table returns false without throwing.
				if (nIniializedAttributes != 0 && nIniializedAttributes != lstAttributes.Count)
				{
					throw new Exception("Some attributes have initialized level values while others do not.  This is usually caused by an invalid ATT file.");
				}

				return nIniializedAttributes > 0;
			}
		}

		[System.Xml.Serialization.XmlIgnore()]
		public bool AttributeLabelsInitialized
		{
			get
			{
				int nIniializedAttributes = 0;
				for (int a = 0; a < lstAttributes.Count; ++a)
				{
					if (this[a].Label != null && this[a].Label.Length > 0)
					{
						++nIniializedAttributes;
					}
				}

				// Mixed state is rejected: either every attribute has a non-empty label or none
				// does. A whitespace label counts as initialized here because only null and zero
				// length are excluded.
				if (nIniializedAttributes != 0 && nIniializedAttributes != lstAttributes.Count)
				{
					throw new Exception("Some attributes have initialized labels while others do not.  This is usually caused by an invalid ATT file.");
				}

				return nIniializedAttributes > 0;
			}
		}


		#region --------- Constructors/Generators ---------
		/// <summary>
		/// Constructor.
		/// </summary>
		public AttributeTable()
		{
		}


		/// <summary>
		/// Creates an attribute table.
		/// </summary>
		/// <param name="levelcounts">The number of levels for each attribute.</param>
		/// <param name="vartypes">The variable type for each attribute.</param>
		/// <param name="rankorders">The rank order for each attribute.</param>
		/// <param name="areprices">The IsPrice flag for each attribute.</param>
		/// <param name="aadLevelValues">Level values.</param>
		/// <returns></returns>
		public static AttributeTable Create(IEnumerable<int> levelcounts, IEnumerable<VariableDataType> vartypes = null, IEnumerable<AttributeRankOrder> rankorders = null, IEnumerable<bool> areprices = null, double[][] aadLevelValues = null)
		{
			AttributeTable attTable = new AttributeTable();
			// All optional sequences are indexed by attribute position below, so each must hold at
			// least as many entries as levelcounts; shorter ones throw IndexOutOfRangeException.
			int iAttCount = levelcounts.Count();
			int[] aiLevelCounts = levelcounts.ToArray();
			VariableDataType[] aVariableTypes = null;
		
			// Handle default/explicit arguments.
			if (vartypes != null)
			{
				aVariableTypes = vartypes.ToArray();
			}
			else
			{
				// Defaults: categorical type, no rank order, and not a price attribute (new bool[]
				// is all false).
				aVariableTypes = Enumerable.Repeat<VariableDataType>(VariableDataType.Categorical, iAttCount).ToArray();
			}

			AttributeRankOrder[] aRankOrders = null;
			if (rankorders != null)
			{
				aRankOrders = rankorders.ToArray();
			}
			else
			{
				aRankOrders = Enumerable.Repeat<AttributeRankOrder>(AttributeRankOrder.None, iAttCount).ToArray();
			}

			bool[] aIsPrices = null;
			if (areprices != null)
			{
				aIsPrices = areprices.ToArray();
			}
			else
			{
				aIsPrices = new bool[iAttCount];
			}

			// Create attributes
			for (int a = 0; a < iAttCount; ++a)
			{
				Attribute att = new Attribute(String.Format("Attribute {0}", a + 1), aVariableTypes[a], aRankOrders[a], aIsPrices[a], null);

				// Add levels
				for (int l = 0; l < aiLevelCounts[a]; ++l)
				{
					// Default level values run 1..n, e.g. three levels get 1, 2, 3, unless
					// aadLevelValues supplies them; each row of aadLevelValues must cover that
					// attribute's level count.
					double dLevelValue = (double)(l + 1);

					if (aadLevelValues != null)
					{
						dLevelValue = aadLevelValues[a][l];
					}

					AttributeLevel level = new AttributeLevel()
					{
						Label = String.Format("Level {0}", l + 1),
						Value = dLevelValue
					};

					att.AddLevel(level);
				}
				
				// Adds to the list directly, so the returned table is not dirty and no events
				// fire.
				attTable.lstAttributes.Add(att);
			}

			return attTable;
		}

		/// <summary>
		/// Create an AttributeTable object from all of the given data in an IAttributeInfoObject
		/// </summary>
		/// <param name="attinfo">The attribute info to create the attribute table from</param>
		/// <returns>A valid AttributeTable</returns>
		public static AttributeTable Create(IAttributeInfo attinfo)
		{
			// Goes through AddAttribute and AddAttributeLevel, so the new table ends up dirty
			// whenever attinfo has at least one attribute. Level values are copied uncentered.
			AttributeTable newAttTable = new AttributeTable();
			for (int att = 0; att < attinfo.AttributeCount; ++att)
			{
				newAttTable.AddAttribute(
					label: attinfo.GetAttributeLabel(att),
					vartype: attinfo.GetAttributeVariableType(att),
					order: attinfo.GetAttributeRankOrder(att),
					isprice: attinfo.GetAttributeIsPrice(att));

				for (int lev = 0; lev < attinfo.GetAttributeLevelCount(att); ++lev)
				{
					newAttTable.AddAttributeLevel(
						iAtt: att,
						strLabel: attinfo.GetAttributeLevelLabel(att, lev),
						dValue: attinfo.GetAttributeLevelValue(att, lev, false));
				}
			}
			return newAttTable;
		}
		#endregion

		#region --------- IAttributeInfo Functions ---------
		/// <summary>
		/// Gets the attribute count.
		/// </summary>
		/// <returns>Attribute count.</returns>
		public int AttributeCount
		{
			get
			{
				return lstAttributes.Count;
			}
		}

		/// <summary>
		/// Gets the attribute label.
		/// </summary>
		/// <param name="iAtt">Attribute.</param>
		/// <returns>Attribute label.</returns>
		public string GetAttributeLabel(int iAtt)
		{
			if (iAtt < 0 || iAtt >= lstAttributes.Count)
			{
				throw new ArgumentException();
			}
			return lstAttributes[iAtt].Label;
		}

		/// <summary>
		/// Sets the attribute label.
		/// </summary>
		/// <param name="iAtt">Atribute.</param>
		/// <param name="strLabel">Attribute label.</param>
		/// <returns>True if changes dirty file.</returns>
		public bool SetAttributeLabel(int iAtt, string strLabel)
		{
			if (iAtt < 0 || iAtt >= lstAttributes.Count)
			{
				throw new ArgumentException();
			}
			// Labels are stored trimmed, and the comparison uses the trimmed input, so a change
			// only in surrounding whitespace is not treated as an edit. A null label throws
			// NullReferenceException.
			if (strLabel.Trim() != lstAttributes[iAtt].Label)
			{
				lstAttributes[iAtt].Label = strLabel.Trim();
				SetDirty();
				if (eventAttLabelChanged != null)
				{
					eventAttLabelChanged(iAtt);
				}
			}
			// Returns the table-wide dirty flag, not whether this call changed anything; it stays
			// true after any earlier edit until ClearDirty.
			return bIsDirty;
		}
		private event AttributeEventHandler eventAttLabelChanged;
		public event AttributeEventHandler AttributeLabelChanged
		{
			add
			{
				// Each handler is attached at most once, so subscribing twice does not make it
				// fire twice. The same guard is used for every event in this class.
				if (eventAttLabelChanged == null || !eventAttLabelChanged.GetInvocationList().Contains(value))
				{
					eventAttLabelChanged += value;
				}
			}
			remove
			{
				eventAttLabelChanged -= value;
			}
		}

		/// <summary>
		/// Gets the attribute variable type.
		/// </summary>
		/// <param name="iAtt">Attribute.</param>
		/// <returns>Variable type.</returns>
		public VariableDataType GetAttributeVariableType(int iAtt)
		{
			if (iAtt < 0 || iAtt >= lstAttributes.Count)
			{
				throw new ArgumentException();
			}
			return lstAttributes[iAtt].VariableType;
		}

		/// <summary>
		/// Sets the attribute variable type.
		/// </summary>
		/// <param name="iAtt">Attribute.</param>
		/// <param name="vartype">Variable type.</param>
		/// <returns>True if changes dirty file.</returns>
		public bool SetAttributeVariableType(int iAtt, VariableDataType vartype)
		{
			if (iAtt < 0 || iAtt >= lstAttributes.Count)
			{
				throw new ArgumentException();
			}
			if (vartype != lstAttributes[iAtt].VariableType)
			{
				lstAttributes[iAtt].VariableType = vartype;
				SetDirty();
				if (eventAttVarTypeChanged != null)
				{
					eventAttVarTypeChanged(iAtt);
				}
			}
			return bIsDirty;
		}
		private event AttributeEventHandler eventAttVarTypeChanged;
		public event AttributeEventHandler AttributeVariableTypeChanged
		{
			add
			{
				if (eventAttVarTypeChanged == null || !eventAttVarTypeChanged.GetInvocationList().Contains(value))
				{
					eventAttVarTypeChanged += value;
				}
			}
			remove
			{
				eventAttVarTypeChanged -= value;
			}
		}

		/// <summary>
		/// Gets the rank order type.
		/// </summary>
		public AttributeRankOrder GetAttributeRankOrder(int iAtt)
		{
			if (iAtt < 0 || iAtt >= lstAttributes.Count)
			{
				throw new ArgumentException();
			}
			return lstAttributes[iAtt].RankOrder;
		}

		/// <summary>
		/// Sets the rank order type.
		/// </summary>
		public bool SetAttributeRankOrder(int iAtt, AttributeRankOrder order)
		{
			if (iAtt < 0 || iAtt >= lstAttributes.Count)
			{
				throw new ArgumentException();
			}
			if (order != lstAttributes[iAtt].RankOrder)
			{
				lstAttributes[iAtt].RankOrder = order;
				SetDirty();
				if (eventAttRankChanged != null)
				{
					eventAttRankChanged(iAtt);
				}
			}
			return bIsDirty;
		}
		private event AttributeEventHandler eventAttRankChanged;
		public event AttributeEventHandler AttributeRankOrderChanged
		{
			add
			{
				if (eventAttRankChanged == null || !eventAttRankChanged.GetInvocationList().Contains(value))
				{
					eventAttRankChanged += value;
				}
			}
			remove
			{
				eventAttRankChanged -= value;
			}
		}

		/// <summary>
		/// Gets the attribute's IsPrice flag.
		/// </summary>
		/// <param name="iAtt">Attribute.</param>
		/// <returns></returns>
		public bool GetAttributeIsPrice(int iAtt)
		{
			if (iAtt < 0 || iAtt >= lstAttributes.Count)
			{
				throw new ArgumentException();
			}
			return lstAttributes[iAtt].IsPrice;
		}

		/// <summary>
		/// Sets the attribute IsPrice flag.
		/// </summary>
		/// <param name="iAtt"></param>
		/// <param name="isprice"></param>
		/// <returns>True if changes dirty file.</returns>
		public bool SetAttributeIsPrice(int iAtt, bool isprice)
		{
			if (iAtt < 0 || iAtt >= lstAttributes.Count)
			{
				throw new ArgumentException();
			}
			if (isprice != lstAttributes[iAtt].IsPrice)
			{
				lstAttributes[iAtt].IsPrice = isprice;
				SetDirty();
				if (eventAttIsPriceChanged != null)
				{
					eventAttIsPriceChanged(iAtt);
				}
			}
			return bIsDirty;
		}
		private event AttributeEventHandler eventAttIsPriceChanged;
		public event AttributeEventHandler AttributeIsPriceChanged
		{
			add
			{
				if (eventAttIsPriceChanged == null || !eventAttIsPriceChanged.GetInvocationList().Contains(value))
				{
					eventAttIsPriceChanged += value;
				}
			}
			remove
			{
				eventAttIsPriceChanged -= value;
			}
		}

		/// <summary>
		/// Adds an attribute.
		/// </summary>
		/// <param name="att"></param>
		/// <returns></returns>
		public bool AddAttribute(Attribute att)
		{
			// No null or duplicate check; the same Attribute instance can be added more than once.
			lstAttributes.Add(att);
			SetDirty();
			return bIsDirty;
		}

		/// <summary>
		/// Adds an attribute.
		/// </summary>
		/// <param name="label">Label.</param>
		/// <param name="vartype">Variable type.</param>
		/// <param name="order">Rank order.</param>
		/// <param name="isprice">Price flag.</param>
		/// <returns>True if changes dirty file.</returns>
		public bool AddAttribute(string label, VariableDataType vartype, AttributeRankOrder order, bool isprice)
		{
			return AddAttribute(new Attribute(label, vartype, order, isprice, null));
		}

		/// <summary>
		/// Remove an attribute.
		/// </summary>
		/// <param name="iAtt">Attribute.</param>
		/// <returns></returns>
		public bool RemoveAttribute(int iAtt)
		{
			if (iAtt < 0 || iAtt >= lstAttributes.Count)
			{
				throw new ArgumentException();
			}
			// Later attributes shift down one index, so indexes held by callers or event
			// subscribers become stale. No change event is raised here, only DirtyChanged.
			lstAttributes.RemoveAt(iAtt);
			SetDirty();
			return bIsDirty;
		}

		/// <summary>
		/// Gets the attribute level count.
		/// </summary>
		/// <param name="iAtt">Attribute.</param>
		/// <returns>Level count.</returns>
		public int GetAttributeLevelCount(int iAtt)
		{
			// Unlike the setters, the level getters do no range check of their own; a bad index
			// throws from the list instead of ArgumentException.
			return lstAttributes[iAtt].LevelCount;
		}

		/// <summary>
		/// Gets the attribute level labels.
		/// </summary>
		/// <param name="iAtt">Attribute.</param>
		/// <returns>Level labels.</returns>
		public IEnumerable<string> GetAttributeLevelLabels(int iAtt)
		{
			return lstAttributes[iAtt].Levels.Select(l => l.Label);
		}

		/// <summary>
		/// Gets the attribute level values.
		/// </summary>
		/// <param name="iAtt">Attribute.</param>
		/// <param name="bCenter">True to center.</param>
		/// <returns>Level values.</returns>
		public IEnumerable<double> GetAttributeLevelValues(int iAtt, bool bCenter)
		{
			if (bCenter)
			{
				// Centering subtracts the mean of the attribute's levels, e.g. values 1, 2, 3 give
				// -1, 0, 1. Average throws InvalidOperationException on an attribute with no
				// levels. The result is lazily evaluated, so it reflects level values at
				// enumeration time but uses the mean taken now.
				double dAvg = lstAttributes[iAtt].Levels.Select(l => l.Value).Average();
				return lstAttributes[iAtt].Levels.Select(l => l.Value - dAvg);
			}
			else return lstAttributes[iAtt].Levels.Select(l => l.Value);
		}

		/// <summary>
		/// Get a single attribute label.
		/// </summary>
		/// <param name="iAtt">Attribute.</param>
		/// <param name="iLev">Level.</param>
		/// <returns>Level label.</returns>
		public string GetAttributeLevelLabel(int iAtt, int iLev)
		{
			return lstAttributes[iAtt][iLev].Label;
		}
	
		/// <summary>
		/// Sets the attribute level label.
		/// </summary>
		/// <param name="iAtt">Attribute.</param>
		/// <param name="iLev">Level.</param>
		/// <param name="strLabel">Level label.</param>
		/// <returns>True if changes dirty file.</returns>
		public bool SetAttributeLevelLabel(int iAtt, int iLev, string strLabel)
		{
			if (iAtt < 0 || iAtt >= lstAttributes.Count)
			{
				throw new ArgumentException();
			}
			if (iLev < 0 || iLev >= lstAttributes[iAtt].LevelCount)
			{
				throw new ArgumentException();
			}
			if (strLabel.Trim() != lstAttributes[iAtt][iLev].Label)
			{
				lstAttributes[iAtt][iLev].Label = strLabel.Trim();
				SetDirty();
				if (eventLevLabelChanged != null)
				{
					eventLevLabelChanged(iAtt, iLev);
				}
			}
			return bIsDirty;
		}
		private event AttributeLevelEventHandler eventLevLabelChanged;
		public event AttributeLevelEventHandler AttributeLevelLabelChanged
		{
			add
			{
				if (eventLevLabelChanged == null || !eventLevLabelChanged.GetInvocationList().Contains(value))
				{
					eventLevLabelChanged += value;
				}
			}
			remove
			{
				eventLevLabelChanged -= value;
			}
		}

		/// <summary>
		/// Get a single attribute level value.
		/// </summary>
		/// <param name="iAtt">Attribute.</param>
		/// <param name="iLev">Level.</param>
		/// <param name="bCenter">True if centered.</param>
		/// <returns></returns>
		public double GetAttributeLevelValue(int iAtt, int iLev, bool bCenter)
		{
			if (bCenter)
			{
				// Recomputes the mean on every call; same centering as GetAttributeLevelValues and
				// the same failure on zero levels.
				return lstAttributes[iAtt][iLev].Value - lstAttributes[iAtt].Levels.Select(l => l.Value).Average();
			}
			else return lstAttributes[iAtt][iLev].Value;
		}

		/// <summary>
		/// Sets the attribute level value.
		/// </summary>
		/// <param name="iAtt">Attribute.</param>
		/// <param name="iLev">Level.</param>
		/// <param name="dValue">Value.</param>
		/// <returns>True if changes dirty file.</returns>
		public bool SetAttributeLevelValue(int iAtt, int iLev, double dValue)
		{
			if (iAtt < 0 || iAtt >= lstAttributes.Count)
			{
				throw new ArgumentException();
			}
			if (iLev < 0 || iLev >= lstAttributes[iAtt].LevelCount)
			{
				throw new ArgumentException();
			}
			// Exact floating-point comparison: only a bit-for-bit equal value (other than NaN)
			// counts as unchanged, and NaN is always treated as a change.
			if (dValue != lstAttributes[iAtt][iLev].Value)
			{
				lstAttributes[iAtt][iLev].Value = dValue;
				SetDirty();
				if (eventLevValueChanged != null)
				{
					eventLevValueChanged(iAtt, iLev);
				}
			}
			return bIsDirty;
		}
		private event AttributeLevelEventHandler eventLevValueChanged;
		public event AttributeLevelEventHandler AttributeLevelValueChanged
		{
			add
			{
				if (eventLevValueChanged == null || !eventLevValueChanged.GetInvocationList().Contains(value))
				{
					eventLevValueChanged += value;
				}
			}
			remove
			{
				eventLevValueChanged -= value;
			}
		}

		/// <summary>
		/// Adds an attribute level.
		/// </summary>
		/// <param name="iAtt">Attribute.</param>
		/// <param name="strLabel">Level label.</param>
		/// <param name="dValue">Level value.</param>
		/// <returns>True if changes dirty file.</returns>
		public bool AddAttributeLevel(int iAtt, string strLabel, double dValue)
		{
			if (iAtt < 0 || iAtt >= lstAttributes.Count)
			{
				throw new ArgumentException();
			}
			// The label is stored as given, without the trimming SetAttributeLevelLabel applies.
			// No level event is raised.
			lstAttributes[iAtt].AddLevel(new AttributeLevel() { Label = strLabel, Value = dValue });
			SetDirty();
			return bIsDirty;
		}

		/// <summary>
		/// Removes an attribute level.
		/// </summary>
		/// <param name="iAtt">Attribute.</param>
		/// <param name="iLev">Level.</param>
		/// <returns>True if changes dirty file.</returns>
		public bool RemoveAttributeLevel(int iAtt, int iLev)
		{
			if (iAtt < 0 || iAtt >= lstAttributes.Count)
			{
				throw new ArgumentException();
			}
			if (iLev < 0 || iLev >= lstAttributes[iAtt].LevelCount)
			{
				throw new ArgumentException();
			}
			// Remaining levels of this attribute shift down one index.
			lstAttributes[iAtt].RemoveLevel(iLev);
			SetDirty();
			return bIsDirty;
		}

		#endregion

		#region --------- ISupportDirtyEvents Functions ---------
		/// <summary>
		/// The dirty changed event.
		/// </summary>
		protected event DirtyEventHandler eventDirtyChanged;
		public event DirtyEventHandler DirtyChanged
		{
			add
			{
				if (eventDirtyChanged == null || !eventDirtyChanged.GetInvocationList().Contains(value))
				{
					eventDirtyChanged += value;
				}
			}
			remove
			{
				eventDirtyChanged -= value;
			}
		}

		/// <summary>
		/// Is dirty flag.
		/// </summary>
		public bool IsDirty
		{
			get
			{
				return bIsDirty;
			}
		}

		/// <summary>
		/// Sets dirty flag.
		/// </summary>
		public void SetDirty()
		{
			// bChanged is always true, so every call leaves the table dirty and DirtyChanged fires
			// with Dirty even if the table was already dirty.
			bool bChanged = true;
			bIsDirty = bIsDirty || bChanged;
			if (eventDirtyChanged != null)
			{
				eventDirtyChanged(this, (bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty));
			}
		}

		/// <summary>
		/// Clears dirty flag.
		/// </summary>
		public void ClearDirty()
		{
			// Fires DirtyChanged with NotDirty on every call, including when the table was already
			// clean.
			bIsDirty = false;
			if (eventDirtyChanged != null)
			{
				eventDirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
			}
		}
		#endregion

		#region --------- ISupportErrorQueries Functions ---------
		public IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
		{
			ErrorQueryList errors = new ErrorQueryList();

			// An empty table is the only condition reported; attributes with no levels or blank
			// labels are not flagged. The obj argument is not used.
			if (lstAttributes.Count == 0)
			{
				errors.Add("Error: There are no defined attributes.");
			}

			return errors;
		}
		#endregion
	}
}
