/*
 * Base for formula tree nodes. Subclasses supply text output, token code, data type and raw value,
 * while this class supplies parent links and a default evaluation chain. Evaluate either serves a
 * result through an attached Cell link or calls Bind and keeps evaluating whatever other node Bind
 * returns. The ToNumber, Lookup and ToBool conversions evaluate first and delegate to the result.
 */
using System.Text;

internal abstract class NodeBase : IRangeFormatter
{
    public abstract void AppendTo(StringBuilder builder, FormulaEvaluationCell cell);

    public abstract byte TokenCode();

    public abstract SlotKind DataType();

    public abstract object Value();

    private IRangeFormatter parent;

    public IRangeFormatter Parent() {
      return parent;
    }

    public void Parent(IRangeFormatter value) {
      parent = value;
    }

    /// <summary>
    /// Follows parent links up to a node with no parent, which is the root; a parentless node
    /// returns itself.
    /// </summary>
    public IRangeFormatter Root() {
      if (parent != null) {
        return parent.Root();
      }

      return this;
    }

    public virtual OperandKind GetMode(FormulaEvaluationCell cell) {
      return OperandKind.Value;
    }

    public virtual IRangeFormatter Bind(FormulaEvaluationCell cell) {
      return this;
    }

    public virtual IRangeFormatter Evaluate(FormulaEvaluationCell cell) {
      Cell link = CreateLink();
      // For subclasses that store the link, it is detached while WriteValue runs and then
      // restored. Either way, the caller gets the link's empty value.
      if (link != null) {
        if (link.Commit(cell)) {
          SetLink(null);
          link.WriteValue(this, cell, true);
          SetLink(link);
        }

        return link.CreateEmptyValue(cell);
      }

      // Bind returning null or this node ends the chain; any other node is evaluated in turn, so
      // chains of bindings resolve recursively.
      IRangeFormatter result = Bind(cell);
      if (result == null || result == this) return result;
      return result.Evaluate(cell);
    }

    public virtual Cell CreateLink() { return null; }

    public virtual bool SetLink(Cell link) { return true; }

    public virtual bool IsReference() {
      return false;
    }

    public virtual IRangeFormatter ElementAt(int row, int column, FormulaEvaluationCell cell)
    {
      return this;
    }

    public virtual NumberValue2 ToNumber(FormulaEvaluationCell cell, MarkerKind marker)
    {
      IRangeFormatter value = Evaluate(cell);
      // With the third marker flag set, a null evaluation becomes NumberValue2.Empty. A node that
      // evaluates to itself yields null instead of recursing forever.
      if (value == null) {
        if (FormulaHelpers.HasThirdFlag(marker)) return NumberValue2.Empty;
        return null;
      }

      if (value == this) return null;
      return value.ToNumber(cell, marker);
    }

    public virtual TextCriteria Lookup(FormulaEvaluationCell cell) {
      IRangeFormatter value = Evaluate(cell);
      if (value == null || value == this) return null;
      return value.Lookup(cell);
    }

    public virtual BoolToken ToBool(FormulaEvaluationCell cell) {
      IRangeFormatter value = Evaluate(cell);
      if (value == null || value == this) return null;
      return value.ToBool(cell);
    }

    public virtual IRowCollection GetRows(FormulaEvaluationCell cell, OperandKind kind)
    {
      return new EmptyCursor(this);
    }

    public virtual string ToString(FormulaEvaluationCell cell)
    {
      StringBuilder builder = new StringBuilder();
      AppendTo(builder, cell);
      return builder.ToString();
    }

    public override string ToString() {
      return ToString(null);
    }

    public virtual HandlerBinding Items()
    {
      return null;
    }

    public virtual void SetItems(HandlerBinding binding) { return; }

    public virtual bool Covers(int row, int column)
    {
      return false;
    }

    /// <summary>
    /// Equivalent means equal data types and values that are both null or Equal; Intersect relies
    /// on this to return this node or null.
    /// </summary>
    public virtual bool IsEquivalent(IRangeFormatter other) {
      if (other.DataType() != DataType()) return false;

      object a = Value();
      object b = other.Value();
      if (a == null) return b == null;
      if (b == null) return false;
      return a.Equals(b);
    }

    public virtual IRangeFormatter Intersect(IRangeFormatter other)
    {
      if (IsEquivalent(other)) return this;

      return null;
    }
}
