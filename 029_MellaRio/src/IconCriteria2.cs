// Written from its caller: WorksheetXmlReader.ReadColorScale.ReadIconCriteria, which WorksheetXmlReader.ReadConditionalFormattings calls for a cfRule's
// dataBar element with the rule's XlsConditionalFormat.InnerDataBar. It is the rule's data bar: minLength, maxLength and
// showValue (the attributes in the order WorksheetXmlWriter5.SerializeDataBar writes them), its two cfvo thresholds and its
// colour; it is the IDataBar (among the written files) that serializer and MellaRio.DataBar read.
using System.Drawing;
using MellaRio;
using MellaRio.Core;

internal class IconCriteria2 : IDataBar
{
	private int m_percentMin = 10;

	private int m_percentMax = 90;

	private bool m_showValue = true;

	private IConditionValue m_minPoint;

	private IConditionValue m_maxPoint;

	private Color m_barColor;

	internal void SetIconSet(int value)
	{
		m_percentMin = value;
	}

	internal void SetIconId(int value)
	{
		m_percentMax = value;
	}

	internal void SetCustom(bool value)
	{
		m_showValue = value;
	}

	internal void SetFirstValue(IConditionValue value)
	{
		m_minPoint = value;
	}

	internal void SetSecondValue(IConditionValue value)
	{
		m_maxPoint = value;
	}

	internal void SetColor(Color value)
	{
		m_barColor = value;
	}

	internal IconCriteria2 Clone()
	{
		return (IconCriteria2)MemberwiseClone();
	}

	public IConditionValue MinPoint
	{
		get { return m_minPoint; }
	}

	public IConditionValue MaxPoint
	{
		get { return m_maxPoint; }
	}

	public Color BarColor
	{
		get { return m_barColor; }
		set { m_barColor = value; }
	}

	public int PercentMax
	{
		get { return m_percentMax; }
		set { m_percentMax = value; }
	}

	public int PercentMin
	{
		get { return m_percentMin; }
		set { m_percentMin = value; }
	}

	public bool ShowValue
	{
		get { return m_showValue; }
		set { m_showValue = value; }
	}
}
