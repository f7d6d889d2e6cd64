/*
 * Carries the four criteria a where-clause lambda can test: name, automation id, control type and
 * class name. Each property only reads or writes its backing field.
 */
using System.Windows.Automation;
using System.Linq.Expressions;
using System.Windows.Automation.Text;

internal class ElementCondition
{
	private string _name;
	private string _automationId;
	private ControlType _controlType;
	private string _className;
	public ElementCondition() { }

	/// <summary>
	/// Values pass through the properties unchecked, so any argument may be null. The parameterless
	/// constructor leaves all four null.
	/// </summary>
	public ElementCondition(string name, string automationId, ControlType controlType, string className)
	{
		Name = name;
		AutomationId = automationId;
		ControlType = controlType;
		ClassName = className;
	}

	public string Name
	{
		get
		{
			return _name;
		}
		set
		{
			_name = value;
		}
	}
	public string AutomationId
	{
		get
		{
			return _automationId;
		}
		set
		{
			_automationId = value;
		}
	}
	public ControlType ControlType
	{
		get
		{
			return _controlType;
		}
		set
		{
			_controlType = value;
		}
	}
	public string ClassName
	{
		get
		{
			return _className;
		}
		set
		{
			_className = value;
		}
	}
}
