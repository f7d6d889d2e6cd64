using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using Spire.Windows.Data;

/// <summary>
/// Reads and writes item values that are stored as attributes of XML elements.
/// </summary>
class XmlAttributeAccessor : IValueComparer
{
	#region Fields

	ICollectionViewAdv view;

	#endregion//Fields

	#region Construct

	public XmlAttributeAccessor(ICollectionViewAdv view)
	{
		this.view = view;
	}

	#endregion//Construct

	#region Methods
	/// <summary>
	/// Gets the value of an attribute of an XML element.
	/// </summary>
	/// <returns>The attribute value, or null when the target is not an XML element.</returns>
	public virtual object GetComparableValue(object target, string propertyName)
	{
		// Targets that are not XML elements yield null, so they compare as unset.
		if (target is System.Xml.XmlElement)
			return ((System.Xml.XmlElement)target).GetAttribute(propertyName);

		return null;
	}

	/// <summary>
	///  Sets the value of an attribute of an XML element.
	/// </summary>
	/// <param name="target"></param>
	/// <param name="propertyName"></param>
	/// <param name="value"></param>
	public virtual bool MatchValue(object target, string propertyName, object value)
	{
		// For any other target nothing is written and false is returned. The value must not be
		// null, because ToString is called on it.
		if (target is System.Xml.XmlElement)
		{
			((System.Xml.XmlElement)target).SetAttribute(propertyName, value.ToString());
			return true;
		}

		return false;
	}

	#endregion
}
