// The other half of 015 ActionDispatcher (a partial class whose fields no file declares), written from its constructor and
// operators: the operand-count guard over its Style() stack and the bounds record its operators fill.
internal partial class ActionDispatcher
{
    private ItemCountGuard aaei;

    private BoundsInfo aaej;
}
