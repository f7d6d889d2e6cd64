/// <summary>
/// Reads and writes matrix settings through integer attribute keys of MathAttrBase. Each getter
/// casts base.czu(key), and each setter calls base.SetAttr(key, value, flag), where the flag is
/// false when the value equals Center, Single, 0 or false. ObjectKind reports Matrix, while
/// MatchesObject accepts only office-math objects whose ᜄ().ᜀ() is MatrixRow. The class also owns
/// an AttrStore, which Clone sets again on the copy.
/// </summary>
internal class MathAttrCollection : MathAttrBase
{
	private const int MaxSize = 31680;

	private AttrStore store = new AttrStore();

	internal override bool MatchesObject(WelriTec.DocumentObject documentObject)
	{
		// The type test comes first, so the cast to MathElement is reached only for OfficeMath
		// objects.
		if (documentObject.DocumentObjectType != WelriTec.Documents.DocumentObjectType.OfficeMath)
		{
			return false;
		}
		return ((MathElement)documentObject).ᜄ().ᜀ() == WelriTec.Fields.Caculation.MathObjectType.MatrixRow;
	}

	internal override WelriTec.Formatting.AttrCollection Clone()
	{
		// base.Clone must return a MathAttrCollection for this cast to succeed; the clone's store
		// field is then set from store.ᜁ().
		MathAttrCollection clone = (MathAttrCollection)base.Clone();
		clone.store = store.ᜁ();
		return clone;
	}

	internal override WelriTec.Fields.Caculation.MathObjectType ObjectKind()
	{
		return WelriTec.Fields.Caculation.MathObjectType.Matrix;
	}

	internal WelriTec.Fields.Caculation.MathBaseJustification BaseJustification()
	{
		return (WelriTec.Fields.Caculation.MathBaseJustification)base.czu(15230);
	}

	internal void BaseJustification(WelriTec.Fields.Caculation.MathBaseJustification value)
	{
		// The third argument is false only for Center.
		base.SetAttr(15230, value, value != WelriTec.Fields.Caculation.MathBaseJustification.Center);
	}

	internal int RowSpacing()
	{
		return (int)base.czu(15500);
	}

	internal void RowSpacing(int value)
	{
		base.SetAttr(15500, value, value != 0);
	}

	internal WelriTec.Fields.Caculation.MathSpacingRule SpacingRule()
	{
		return (WelriTec.Fields.Caculation.MathSpacingRule)base.czu(15490);
	}

	internal void SpacingRule(WelriTec.Fields.Caculation.MathSpacingRule value)
	{
		base.SetAttr(15490, value, value != WelriTec.Fields.Caculation.MathSpacingRule.Single);
	}

	internal int Size()
	{
		return (int)base.czu(15480);
	}

	internal void Size(int value)
	{
		// Values above 31680 are clamped, so 40000 is stored as 31680; negative values pass
		// unchanged, and the flag is false only for 0.
		if (value > MaxSize)
		{
			value = MaxSize;
		}
		base.SetAttr(15480, value, value != 0);
	}

	internal bool IsEnabled3()
	{
		return (bool)base.czu(15470);
	}

	internal void IsEnabled(bool value)
	{
		// The flag is the value itself.
		base.SetAttr(15470, value, value);
	}

	internal WelriTec.Fields.Caculation.MathSpacingRule LineSpacingRule()
	{
		return (WelriTec.Fields.Caculation.MathSpacingRule)base.czu(15270);
	}

	internal void LineSpacingRule(WelriTec.Fields.Caculation.MathSpacingRule value)
	{
		base.SetAttr(15270, value, value != WelriTec.Fields.Caculation.MathSpacingRule.Single);
	}

	internal int Indent()
	{
		return (int)base.czu(15260);
	}

	internal void Indent(int value)
	{
		base.SetAttr(15260, value, value != 0);
	}

	internal AttrStore Store()
	{
		// Returns the field itself, not a new AttrStore.
		return store;
	}
}
