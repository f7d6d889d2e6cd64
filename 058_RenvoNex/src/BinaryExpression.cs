using System.Security.Cryptography.X509Certificates;
using RenvoNex.Implementation.Template.Parser;

/// <summary>
/// Tree node for a two-operand template expression, holding both operand nodes and the operator
/// token type.
/// </summary>
class BinaryExpression : Endpoint {

    private Endpoint left;

    private Endpoint right;

    private TokenType t;

    public BinaryExpression(int line, int col, Endpoint l, TokenType op, Endpoint r)
        : base(line, col) {
        left = l;
        right = r;
        t = op;
    }

    public Endpoint GetLeft() {
        return left;
    }

    public Endpoint GetRight() {
        return right;
    }

    public TokenType GetOperatorType() {
        return t;
    }

}
