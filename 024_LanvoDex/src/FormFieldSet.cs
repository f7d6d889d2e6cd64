/*
 * Groups three field references for a form field. Primary and Secondary feed the field list and
 * Tertiary feeds the action list. Render draws the primary's appearance and then delegates to the
 * secondary.
 */
using LanvoDex.Actions;
using System.Collections;

internal class FormFieldSet : ContentElement2
{
	private FieldReference _primary;

	private FieldAppearance _secondary;

	private FieldReference _tertiary;

	public FieldReference Primary
	{
		get
		{
			return _primary;
		}
		set
		{
			_primary = value;
		}
	}

	public FieldAppearance Secondary
	{
		get
		{
			return _secondary;
		}
		set
		{
			_secondary = value;
		}
	}

	public FieldReference Tertiary
	{
		get
		{
			return _tertiary;
		}
		set
		{
			_tertiary = value;
		}
	}

	public ActionEntry2[] BuildActionList()
	{
		return new ActionEntry2[]
		{
			new ActionEntry2(PdfNamedAction.DecodeString("", 2), (ActionObject)_tertiary)
		};
	}

	public ActionEntry[] BuildFieldList()
	{
		ArrayList list = new ArrayList();
		// Both entries use the same decoded key, so the list holds primary then secondary in that
		// order, and a null field is still added.
		list.Add(new ActionEntry(PdfNamedAction.DecodeString("", 1), (ContentElement2)_primary));
		list.Add(new ActionEntry(PdfNamedAction.DecodeString("", 1), (ContentElement2)_secondary));
		return (ActionEntry[])list.ToArray(typeof(ActionEntry));
	}

	internal void Render(ContentBuilder builder, Document2 document, int index)
	{
		if (Primary != null)
		{
			// The primary's object key selects an AppearanceSet from the document's object table,
			// and index then picks which of its states is drawn.
			AppearanceSet appearanceSet = (AppearanceSet)document.GetObjectTable()[Primary.GetObjectKey()];
			if (appearanceSet != null)
			{
				AppearanceState state = (AppearanceState)appearanceSet.GetStates()[index];
				state.Draw(builder, document);
			}
		}
		if (_secondary != null)
		{
			_secondary.Render(builder, document, index);
		}
	}
}
