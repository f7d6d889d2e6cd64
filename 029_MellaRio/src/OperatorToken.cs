internal partial class OperatorToken : OperatorBase
{
    /// <summary>
    /// Each constructor stores the precedence and arity bytes. The overloads differ only in the
    /// kind arguments they pass to the base: a single kind, one kind for each side, or an array of
    /// kinds for each side.
    /// </summary>
    public OperatorToken(ValueKind2 kind, byte precedence, byte arity) : base(kind)
    {
        this.operatorPrecedence = precedence;
        this.operatorArity = arity;
    }
    public OperatorToken(ValueKind2 kind, ValueKind2 left, ValueKind2 right, byte precedence, byte arity) : base(kind, left, right)
    {
        this.operatorPrecedence = precedence;
        this.operatorArity = arity;
    }
    public OperatorToken(ValueKind2 kind, ValueKind2[] left, ValueKind2[] right, byte precedence, byte arity) : base(kind, left, right)
    {
        this.operatorPrecedence = precedence;
        this.operatorArity = arity;
    }
    /// <summary>
    /// Returns the stored arity byte widened to an int, so the value is always between 0 and 255.
    /// </summary>
    public override int __n5feceb66ffc86f38d952786c()
    {
        return this.operatorArity & 0xff;
    }
    public override int Precedence()
    {
        return this.operatorPrecedence & 0xff;
    }
    /// <summary>
    /// Every instance reports left associativity, whatever precedence it was built with.
    /// </summary>
    public override bool IsRightAssociative()
    {
        return false;
    }
}
