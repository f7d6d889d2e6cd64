/*
 * Turns whitespace-separated postfix program text into operator and operand objects and runs them
 * on a stack. Tokenize cleans and splits the text and gathers brace-delimited blocks into single
 * ReferenceOperand items. It maps every other word through a lazily built name table to a fresh
 * operator object or a LiteralOperand, or drops it. EvaluateTokens then lets each item that
 * implements IStackVisitor act on one shared Stack<object> in order, and returns what remains on
 * the stack with the bottom value first. Parse and ParseInto chain these two steps and differ only
 * in whose stack is used.
 */
using System;
using LanvoDex.Actions;
using System.Collections;
using System.Collections.Generic;

internal class StringTable
{
    /// <summary>
    /// Splitting on these turns runs of whitespace into empty pieces, which Tokenize skips.
    /// </summary>
    private static readonly char[] Separators = new char[] { ' ', '\r', '\n', '\t' };

    /// <summary>
    /// Uses a new empty stack, so the result holds only what the tokens leave behind.
    /// </summary>
    public static object[] Parse(string A_0)
    {
        ArgumentConverterBase[] ins = Tokenize(A_0);

        return EvaluateTokens(ins, new Stack<object>());
    }

    /// <summary>
    /// Runs on the caller's stack and leaves it holding the final values. Anything already on it
    /// comes first in the returned array: a stack holding x, with tokens that leave y on top,
    /// returns x then y.
    /// </summary>
    public static object[] ParseInto(string A_0, Stack<object> A_1)
    {
        ArgumentConverterBase[] ins = Tokenize(A_0);

        return EvaluateTokens(ins, A_1);
    }

    /// <summary>
    /// 将文本转为执行操作
    /// </summary>
    public static ArgumentConverterBase[] Tokenize(string A_0)
    {
        // A_0 must not be null, since EndsWith is called on it first. Items are collected in
        // source order; num counts the open braces of the current block and format gathers that
        // block's text.
        ArgumentConverterBase ins;
        ArrayList list = new ArrayList();
        string text;
        int index;
        int num = 0;
        // When the text starts with the marker from PdfNamedAction.b but does not end with it,
        // everything after the last '}' is cut off. For example, in a 14-character text whose last
        // '}' is at index 10, Substring keeps 11 characters. If there is no '}' (index -1), or the
        // only one is at index 0, the text stays unchanged.
        if (!A_0.EndsWith(PdfNamedAction.b("", 18)) && A_0.StartsWith(PdfNamedAction.b("", 18)))
        {
            int num3 = A_0.LastIndexOf('}');
            if ((num3 > 0) && (num3 < A_0.Length))
            {
                A_0 = A_0.Substring(0, num3 + 1);
            }
        }
        A_0 = A_0.Replace(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18)).Replace(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
        A_0 = A_0.Trim();
        // Trim removes every leading and trailing brace, not just one pair: "{{1}}" becomes "1",
        // while "{ 1 { 2 } }" keeps its inner block because the spaces stop the trim.
        string[] strArray = A_0.Trim(new char[] { '{', '}' }).Split(Separators);
        string format = string.Empty;
        for (int i = 0; i < strArray.Length; i++)
        {
            text = strArray[i];
            if (string.IsNullOrEmpty(text))
            {
                continue;
            }

            // A token that opens a block raises the depth. At depth 1 it starts the block text;
            // deeper openings are joined to that text with the separator from PdfNamedAction.b.
            if (text[0] == '{')
            {
                num++;
                if (num > 1)
                {
                    format += PdfNamedAction.b("", 18);
                }
                format += text;
                // A token that both opens and closes, such as "{2}", finishes at once. A block is
                // emitted only when the depth returns to 0, so nested blocks stay inside the text
                // of their outer block.
                if (text[text.Length - 1] == '}')
                {
                    num--;
                    if (num == 0)
                    {
                        list.Add(new ReferenceOperand(new StringOperand(format)));
                        format = "";
                    }
                }
            }
            else if (num != 0)
            {
                // Inside a block every word is appended without being parsed. A token lowers the
                // depth by one at most, however many '}' it ends with. If the braces never
                // balance, the pending text is dropped when the loop ends. Example: "{", "2", "}"
                // yield one ReferenceOperand for their joined text.
                format += PdfNamedAction.b("", 18) + text;
                if (text[text.Length - 1] == '}')
                {
                    num--;
                    if (num == 0)
                    {
                        list.Add(new ReferenceOperand(new StringOperand(format)));
                        format = "";
                    }
                }
            }
            else
            {
                // The name table is built at the first plain word and cached in
                // SymbolTables.NameIndex75 for every later call; its 45 entries map words to the
                // indexes 0 through 44.
                if (SymbolTables.NameIndex75 == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(45);
                    table.Add("", 0);
                    table.Add(PdfNamedAction.b("", 18), 1);
                    table.Add(PdfNamedAction.b("", 18), 2);
                    table.Add(PdfNamedAction.b("", 18), 3);
                    table.Add(PdfNamedAction.b("", 18), 4);
                    table.Add(PdfNamedAction.b("", 18), 5);
                    table.Add(PdfNamedAction.b("", 18), 6);
                    table.Add(PdfNamedAction.b("", 18), 7);
                    table.Add(PdfNamedAction.b("", 18), 8);
                    table.Add(PdfNamedAction.b("", 18), 9);
                    table.Add(PdfNamedAction.b("", 18), 10);
                    table.Add(PdfNamedAction.b("", 18), 11);
                    table.Add(PdfNamedAction.b("", 18), 12);
                    table.Add(PdfNamedAction.b("", 18), 13);
                    table.Add(PdfNamedAction.b("", 18), 14);
                    table.Add(PdfNamedAction.b("", 18), 15);
                    table.Add(PdfNamedAction.b("", 18), 16);
                    table.Add(PdfNamedAction.b("", 18), 17);
                    table.Add(PdfNamedAction.b("", 18), 18);
                    table.Add(PdfNamedAction.b("", 18), 19);
                    table.Add(PdfNamedAction.b("", 18), 20);
                    table.Add(PdfNamedAction.b("", 18), 21);
                    table.Add(PdfNamedAction.b("", 18), 22);
                    table.Add(PdfNamedAction.b("", 18), 23);
                    table.Add(PdfNamedAction.b("", 18), 24);
                    table.Add(PdfNamedAction.b("", 18), 25);
                    table.Add(PdfNamedAction.b("", 18), 26);
                    table.Add(PdfNamedAction.b("", 18), 27);
                    table.Add(PdfNamedAction.b("", 18), 28);
                    table.Add(PdfNamedAction.b("", 18), 29);
                    table.Add(PdfNamedAction.b("", 18), 30);
                    table.Add(PdfNamedAction.b("", 18), 31);
                    table.Add(PdfNamedAction.b("", 18), 32);
                    table.Add(PdfNamedAction.b("", 18), 33);
                    table.Add(PdfNamedAction.b("", 18), 34);
                    table.Add(PdfNamedAction.b("", 18), 35);
                    table.Add(PdfNamedAction.b("", 18), 36);
                    table.Add(PdfNamedAction.b("", 18), 37);
                    table.Add(PdfNamedAction.b("", 18), 38);
                    table.Add(PdfNamedAction.b("", 18), 39);
                    table.Add(PdfNamedAction.b("", 18), 40);
                    table.Add(PdfNamedAction.b("", 18), 41);
                    table.Add(PdfNamedAction.b("", 18), 42);
                    table.Add(PdfNamedAction.b("", 18), 43);
                    table.Add(PdfNamedAction.b("", 18), 44);
                    SymbolTables.NameIndex75 = table;
                }

                // A word missing from the table becomes a LiteralOperand; if that constructor
                // throws, the word is dropped without notice.
                if (!SymbolTables.NameIndex75.TryGetValue(text, out index))
                {
                    try
                    {
                        ins = new LiteralOperand(text);
                        list.Add(ins);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // Each matched word gets a new operator instance, so no operator object is
                    // shared between items or between calls.
                    switch (index)
                    {
                        // These indexes add nothing, so their words vanish from the output.
                        case 0:
                        case 43:
                        case 44:
                            break;

                        case 1:
                            ins = new AddOperator();
                            list.Add(ins);
                            break;

                        case 2:
                            ins = new SubtractOperator();
                            list.Add(ins);
                            break;

                        case 3:
                            ins = new MultiplyOperator();
                            list.Add(ins);
                            break;

                        case 4:
                            ins = new DivideOperator();
                            list.Add(ins);
                            break;

                        case 5:
                            ins = new IntegerDivideOperator();
                            list.Add(ins);
                            break;

                        case 6:
                            ins = new ModuloOperation();
                            list.Add(ins);
                            break;

                        case 7:
                            ins = new NegateOperator();
                            list.Add(ins);
                            break;

                        case 8:
                            ins = new AbsOperator();
                            list.Add(ins);
                            break;

                        case 9:
                            ins = new CeilingOperator();
                            list.Add(ins);
                            break;

                        case 10:
                            ins = new FloorOperation();
                            list.Add(ins);
                            break;

                        case 11:
                            ins = new RoundOperator();
                            list.Add(ins);
                            break;

                        case 12:
                            ins = new TruncateOperation();
                            list.Add(ins);
                            break;

                        case 13:
                            ins = new SqrtOperation();
                            list.Add(ins);
                            break;

                        case 14:
                            ins = new SineOperator();
                            list.Add(ins);
                            break;

                        case 15:
                            ins = new CosineOperator();
                            list.Add(ins);
                            break;

                        case 16:
                            ins = new Atan2Operation();
                            list.Add(ins);
                            break;

                        case 17:
                            ins = new ExpOperator();
                            list.Add(ins);
                            break;

                        case 18:
                            ins = new LogOperation();
                            list.Add(ins);
                            break;

                        case 19:
                            ins = new Log10Operator();
                            list.Add(ins);
                            break;

                        case 20:
                            ins = new IntConversion();
                            list.Add(ins);
                            break;

                        case 21:
                            ins = new ToDoubleInstruction();
                            list.Add(ins);
                            break;

                        case 22:
                            ins = new StackEqualityOperator();
                            list.Add(ins);
                            break;

                        case 23:
                            ins = new NotEqualInstruction();
                            list.Add(ins);
                            break;

                        case 24:
                            ins = new GreaterThanOperation();
                            list.Add(ins);
                            break;

                        case 25:
                            ins = new GreaterOrEqualOperator();
                            list.Add(ins);
                            break;

                        case 26:
                            ins = new LessThanOperator();
                            list.Add(ins);
                            break;

                        case 27:
                            ins = new LessOrEqualInstruction();
                            list.Add(ins);
                            break;

                        case 28:
                            ins = new BitwiseAndOperator();
                            list.Add(ins);
                            break;

                        case 29:
                            ins = new OrOperator();
                            list.Add(ins);
                            break;

                        case 30:
                            ins = new XorOperator();
                            list.Add(ins);
                            break;

                        case 31:
                            ins = new NotOperation();
                            list.Add(ins);
                            break;

                        case 32:
                            ins = new ShiftOperation();
                            list.Add(ins);
                            break;

                        case 33:
                            ins = new TrueOperator();
                            list.Add(ins);
                            break;

                        case 34:
                            ins = new PushFalseOperator();
                            list.Add(ins);
                            break;

                        case 35:
                            ins = new ConditionalOperator();
                            list.Add(ins);
                            break;

                        case 36:
                            ins = new ConditionalBranchInstruction();
                            list.Add(ins);
                            break;

                        case 37:
                            ins = new PopOperation();
                            list.Add(ins);
                            break;

                        case 38:
                            ins = new StackTopSwapper();
                            list.Add(ins);
                            break;

                        case 39:
                            ins = new DupOperator();
                            list.Add(ins);
                            break;

                        case 40:
                            ins = new ArrayBuildOperator();
                            list.Add(ins);
                            break;

                        case 41:
                            ins = new StackRepeatOperator();
                            list.Add(ins);
                            break;

                        case 42:
                            ins = new StackSorter();
                            list.Add(ins);
                            break;

                        // Any index outside 0 to 44 is handled like an unknown word.
                        default:
                            try
                            {
                                ins = new LiteralOperand(text);
                                list.Add(ins);
                            }
                            catch
                            {
                            }
                            break;
                    }
                }
            }
        }
        // The ArrayList becomes a typed array that keeps the order in which items were added.
        return (ArgumentConverterBase[])list.ToArray(typeof(ArgumentConverterBase));
    }

    /// <summary>
    /// 执行操作
    /// </summary>
    public static object[] EvaluateTokens(ArgumentConverterBase[] A_0, Stack<object> A_1)
    {
        // Only items that implement IStackVisitor act, and the others are skipped. They run in
        // array order on A_1, which is changed in place and never cleared.
        object[] array;
        object[] objArray2;
        IStackVisitor ins;
        for (int i = 0; i < A_0.Length; i++)
        {
            ins = A_0[i] as IStackVisitor;
            if (ins != null)
            {
                ins.ProcessStack(A_1);
            }
        }
        // The count is read after every item has run, so the array matches the final stack size.
        objArray2 = new object[A_1.Count];
        // Stack<T>.CopyTo writes in pop order, so objArray2 starts with the top value.
        A_1.CopyTo(objArray2, 0);
        array = new object[objArray2.Length];
        for (int j = 0; j < objArray2.Length; j++)
        {
            // Reversing puts the bottom value first: a stack holding a, b, c from bottom to top is
            // copied as c, b, a and returned as a, b, c.
            array[j] = objArray2[(objArray2.Length - j) - 1];
        }
        return array;
    }
}
