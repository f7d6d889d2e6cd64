/// <summary>
/// Handles one action node, using the visit context it is passed.
/// </summary>
interface IElementProcessor
{
  void Process (ActionNode node
  , VisitContext context
  );
}
