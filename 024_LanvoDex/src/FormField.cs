/*
 * FormField holds an id, a name, an action name, an optional label and an optional ActionBase4
 * owner. Constructors generate the id through IdGenerator and the action name through
 * PdfNamedAction.b, and some overloads then overwrite those values. CountNodes walks an
 * ActionBase4's child nodes and fields, recursing into owners of unlabelled fields.
 */
using System;
using LanvoDex.Actions;

internal class FormField
{
	private string m_id;

	private string m_name;

	private string m_actionName;

	private ActionBase4 m_owner;

	/// <summary>
	/// Stays null unless a constructor or SetLabel assigns it; CountNodes treats null and empty
	/// alike.
	/// </summary>
	private string m_label;

	public string GetId()
	{
		return m_id;
	}

	public void SetId(string A_0)
	{
		m_id = A_0;
	}

	public string GetLabel()
	{
		return m_label;
	}

	public void SetLabel(string A_0)
	{
		m_label = A_0;
	}

	/// <summary>
	/// Reads and writes the same m_id as GetId/SetId, so an override changes only calls made
	/// through these virtual methods.
	/// </summary>
	public virtual string GetIdentifier()
	{
		return m_id;
	}

	public virtual void SetIdentifier(string A_0)
	{
		m_id = A_0;
	}

	public string GetName()
	{
		return m_name;
	}

	public void SetName(string A_0)
	{
		m_name = A_0;
	}

	public virtual string GetActionName()
	{
		return m_actionName;
	}

	public virtual void SetActionName(string A_0)
	{
		m_actionName = A_0;
	}

	public ActionBase4 GetOwner()
	{
		return m_owner;
	}

	public void SetOwner(ActionBase4 A_0)
	{
		m_owner = A_0;
	}

	internal FormField(string A_0, ActionBase4 A_1)
	{
		int num = 12;
		m_id = IdGenerator.agqx().agqv();
		m_actionName = PdfNamedAction.b("", num);
		m_name = A_0;
		m_owner = A_1;
	}

	/// <summary>
	/// The chained constructor's generated action name is replaced here.
	/// </summary>
	internal FormField(string A_0, string A_1, ActionBase4 A_2)
		: this(A_1, A_2)
	{
		m_actionName = A_0;
	}

	internal FormField(string A_0, string A_1, ActionBase4 A_2, string A_3)
		: this(A_1, A_2)
	{
		// Both generated values are replaced: action name by A_0 and id by A_3.
		m_actionName = A_0;
		m_id = A_3;
	}

	internal FormField(string A_0, string A_1)
	{
		int num = 17;
		m_id = IdGenerator.agqx().agqv();
		m_actionName = PdfNamedAction.b("", num);
		m_name = A_0;
		m_label = A_1;
	}

	internal FormField(string A_0, bool A_1)
	{
		int num = 5;
		m_id = IdGenerator.agqx().agqv();
		m_actionName = PdfNamedAction.b("", num);
		m_name = A_0;
		// Either way CountNodes sees no label: false leaves null, true gives an empty string.
		if (A_1)
		{
			m_label = "";
		}
	}

	internal FormField(string A_0, Enum A_1)
	{
		int num = 18;
		m_id = IdGenerator.agqx().agqv();
		m_actionName = PdfNamedAction.b("", num);
		m_name = A_0;
		m_label = ChildNode.__ne7f6c011776e8db7cd330b54(A_1);
	}

	/// <summary>
	/// Adds one per child whose agou() is non-empty and one per labelled field; an unlabelled field
	/// with an owner adds that owner's count, e.g. 1 child + 1 labelled field + owner with 3
	/// labelled fields = 5.
	/// </summary>
	internal static int CountNodes(ActionBase4 A_0)
	{
		int result = 0;
		ChildNode[] children = A_0.__n5feceb66ffc86f38d952786c();
		for (int i = 0; i < children.Length; i++)
		{
			ChildNode child = children[i];
			if (child.agou() != null && child.agou().Length > 0)
			{
				result++;
			}
		}
		FormField[] fields = A_0.__n6b86b273ff34fce19d6b804e();
		for (int j = 0; j < fields.Length; j++)
		{
			FormField field = fields[j];
			// A labelled field counts once, and its owner is not visited.
			if (field.m_label != null && field.m_label.Length > 0)
			{
				result++;
			}
			else if (field.m_owner != null)
			{
				result += CountNodes(field.m_owner);
			}
		}
		return result;
	}
}
