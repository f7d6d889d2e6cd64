/// <summary>
/// Turns a child type code into a new rule record: codes 61458, 61460 and 61463 each add one type,
/// and any other code throws.
/// </summary>
internal class RuleRecordFactory : RecordContainer
{
  protected override void CreateChild(int A_0)
  {
    switch (A_0)
    {
      case 61458:
        this.AddChild((RecordBase) new ConnectorRule());
        return;
      case 61460:
        this.AddChild((RecordBase) new ArcRule());
        return;
      case 61463:
        this.AddChild((RecordBase) new CalloutRule());
        return;
    }
    throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
  }
}
