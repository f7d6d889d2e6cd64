/*
 * Turns the token bytes of a stored formula into an expression tree by reading them as postfix
 * code: operand tokens push a node onto a stack, and operator and function tokens pop their
 * operands and push a new node, so the entry left on top at the end is the root. The constructor
 * picks the reader from the cell's format flag. The reader holds the current position: some tokens
 * move it themselves, and the rest are moved here by fixed sizes. When linking is asked for,
 * LinkBinding gives each new compound node the same binding object as the nearest stack entry that
 * reports it as related. ToFormulaText parses without linking and renders the tree behind a
 * leading '='.
 */
using System;
using System.Collections;
using System.Text;


/// <summary>
/// Parses the token bytes of a stored formula into an expression tree.
/// </summary>
internal class FormulaParser6
{
	/// <summary>
	/// Supplies the format flag, the source used for names, and the context passed to the reference
	/// readers and to text output.
	/// </summary>
	private FormulaEvaluationCell cell;
	private FormulaParserBase reader;

	public FormulaParser6(FormulaEvaluationCell cell)
	{
		this.cell = cell;
		// Both readers are used only through FormulaParserBase, so the parsing loop below is the
		// same for either format.
		if (this.cell.IsExtendedFormat)
		{
			reader = new FormulaParser3();
			return;
		}
		reader = new BufferCursor();
	}

	/// <summary>
	/// The reader that walks the formula bytes.
	/// </summary>
	internal FormulaParserBase Cursor
	{
		// The same reader ParseToken uses, so its state is whatever the last parse left.
		get { return reader; }
	}

	/// <summary>
	/// Parse the bytes.
	/// </summary>
	/// <param name="data">The data to parse</param>
	/// <param name="offset">The offset at which to start</param>
	/// <param name="length">The length to be parsed</param>
	/// <param name="linkBindings">
	/// true, if new nodes share the binding of a matching node on the stack. else false.
	/// </param>
	/// <returns>The root of the parsed expression, or null.</returns>
	public IRangeFormatter ParseToken(byte[] data, int offset, int length, bool linkBindings)
	{
		if (data == null)
		{
			// A null buffer gives the same null result as an abandoned parse.
			return null;
		}

		// The loop runs until the reader reports no more data within offset and length.
		reader.SetData(data, offset, length);
		Stack stack = new Stack();

		while (reader.HasMoreData)
		{
			int position = reader.GetPosition();
			// The position is absolute in data, so the opcode and its operand bytes are read from
			// data directly, not relative to offset.
			byte opCode = data[position];

			switch (opCode)
			{
				case 0x01:
				case 0x02:
					// These codes abandon the whole parse, and anything already built is
					// discarded.
					return null;

				case 0x03:
				case 0x04:
				case 0x05:
				case 0x06:
				case 0x07:
				case 0x08:
				case 0x09:
				case 0x0A:
				case 0x0B:
				case 0x0C:
				case 0x0D:
				case 0x0E:
				case 0x0F:
				case 0x10:
				case 0x11:
				{
					// binary operator
					Node binary = Node.Create(opCode);
					// The right operand is popped first because it was pushed last: for tokens 1 2
					// op, the node gets left 1 and right 2.
					binary.SetRightChild((IRangeFormatter)stack.Pop(), true);
					binary.SetLeftChild((IRangeFormatter)stack.Pop(), true);
					if (linkBindings && stack.Count > 0)
					{
						LinkBinding(stack, binary);
					}
					stack.Push(binary);
					// Operator tokens are a single byte.
					reader.SetPosition(position + 1);
					break;
				}

				case 0x12:
				case 0x13:
				case 0x15:
				{
					// unary plus, unary minus, parentheses
					Node unary = Node.Create(opCode);
					// The single operand goes in the right child.
					unary.SetRightChild((IRangeFormatter)stack.Pop(), true);
					if (linkBindings && stack.Count > 0)
					{
						LinkBinding(stack, unary);
					}
					stack.Push(unary);
					reader.SetPosition(position + 1);
					break;
				}

				case 0x14:
				{
					// percent
					Node percent = new PercentToken();
					// Unlike the other unary nodes, percent keeps its operand as the left child.
					percent.SetLeftChild((IRangeFormatter)stack.Pop(), true);
					if (linkBindings && stack.Count > 0)
					{
						LinkBinding(stack, percent);
					}
					stack.Push(percent);
					reader.SetPosition(position + 1);
					break;
				}

				case 0x16:
					// missing argument
					stack.Push(null);
					reader.SetPosition(position + 1);
					break;

				case 0x17:
					// string
					stack.Push(new TextCriteria(reader.ReadString()));
					break;

				case 0x18:
				{
					byte extendedCode = data[position + 1];
					// The second byte selects the size: 7 and 29 take 6 bytes, 25 takes 14, and
					// any other value pushes a null placeholder and skips 6 bytes.
					if (extendedCode == 7 || extendedCode == 29)
					{
						stack.Push(new FormulaToken2(data, position, 6));
						reader.SetPosition(position + 6);
					}
					else if (extendedCode == 25)
					{
						stack.Push(new AreaReferenceToken2(data, position));
						reader.SetPosition(position + 14);
					}
					else
					{
						stack.Push(null);
						reader.SetPosition(position + 6);
					}
					break;
				}

				case 0x19:
				{
					// attributes; only the optimized sum builds a node
					if (data[position + 1] != 0x10)
					{
						reader.SkipFormulaToken();
						break;
					}
					// Wraps only the topmost entry as the one argument of function 4; the token is
					// 4 bytes long.
					ArrayConstant sum = new ArrayConstant(FunctionDefinition.GetById(4));
					IRangeFormatter[] sumItems = new IRangeFormatter[1];
					sumItems[0] = (IRangeFormatter)stack.Pop();
					sum.SetItems(sumItems);
					if (linkBindings && stack.Count > 0)
					{
						LinkBinding(stack, sum);
					}
					stack.Push(sum);
					reader.SetPosition(position + 4);
					break;
				}

				case 0x1C:
				{
					// error code
					ErrorToken error = new ErrorToken(CodeConverter.ByteToToken(data[position + 1]));
					stack.Push(error);
					reader.SetPosition(position + 2);
					break;
				}

				case 0x1D:
				{
					// boolean
					BoolToken boolean = new BoolToken(data[position + 1] != 0);
					stack.Push(boolean);
					reader.SetPosition(position + 2);
					break;
				}

				case 0x1E:
					// unsigned 16-bit integer
					stack.Push(new NumberValue2(BitConverter.ToUInt16(data, position + 1)));
					reader.SetPosition(position + 3);
					break;

				case 0x1F:
					// double precision floating point
					stack.Push(new NumberValue2(BitConverter.ToDouble(data, position + 1)));
					// One opcode byte plus an 8-byte double gives the 9-byte step.
					reader.SetPosition(position + 9);
					break;

				case 0x20:
				case 0x40:
				case 0x60:
					// array constant
					stack.Push(new ArrayConstant2(reader.GetRows()));
					break;

				case 0x21:
				case 0x41:
				case 0x61:
				{
					// function with a fixed argument count
					ushort functionIndex = BitConverter.ToUInt16(data, position + 1);
					// An index with no definition ends the parse with an exception.
					FunctionDefinition function = FunctionDefinition.GetById(functionIndex);
					if (function == null)
					{
						throw new CriteriaException(StatusCode.InvalidFormula, string.Concat("", functionIndex, ""));
					}

					ArrayConstant call = new ArrayConstant(function);
					// The argument count comes from the definition's Tokens, and too few stack
					// entries throws rather than building a partial call.
					IRangeFormatter[] arguments = new IRangeFormatter[function.Tokens.Count];
					if (stack.Count < arguments.Length)
					{
						throw new CriteriaException(StatusCode.InvalidFormula, new StringBuilder("").Append(function.Name).Append("").Append(arguments.Length).Append("").Append(stack.Count).Append(']').ToString());
					}

					// Filling the array back to front keeps source order: with a, b, c on the
					// stack and three arguments, items become [a, b, c].
					for (int i = arguments.Length - 1; i > -1; i--)
					{
						arguments[i] = (IRangeFormatter)stack.Pop();
					}
					call.SetItems(arguments);
					if (linkBindings && stack.Count > 0)
					{
						LinkBinding(stack, call);
					}
					stack.Push(call);
					reader.SetPosition(position + 3);
					break;
				}

				case 0x22:
				case 0x42:
				case 0x62:
				{
					// function with a variable argument count
					int argumentCount = data[position + 1] & 0x7F;
					if (stack.Count < argumentCount)
					{
						throw new CriteriaException(StatusCode.InvalidFormula, new StringBuilder("").Append(data[position]).Append("").Append(argumentCount).Append("").Append(stack.Count).Append(']').ToString());
					}

					int functionId = BitConverter.ToUInt16(data, position + 2);
					// An id with the top bit set is rejected, and 0xFF selects the name-based path
					// below.
					if ((functionId & 0x8000) != 0)
					{
						throw new CriteriaException(StatusCode.InvalidFormula, string.Concat("", functionId, ""));
					}

					ArrayConstant variable = null;
					if (functionId != 0xFF)
					{
						FunctionDefinition definition = FunctionDefinition.GetById(functionId & 0x7FFF);
						if (definition == null)
						{
							throw new CriteriaException(StatusCode.InvalidFormula, string.Concat("", functionId & 0x7FFF, ""));
						}

						variable = new ArrayConstant(definition);
						// With zero arguments SetItems is not called for this node.
						if (argumentCount > 0)
						{
							IRangeFormatter[] items = new IRangeFormatter[argumentCount];
							for (int i = argumentCount - 1; i > -1; i--)
							{
								items[i] = (IRangeFormatter)stack.Pop();
							}
							variable.SetItems(items);
						}
					}
					else
					{
						// user defined function: the name comes before the arguments
						IRangeFormatter[] items = null;
						// The count includes the name entry, so count 3 pops two arguments and
						// then the name beneath them; with a count of 0 or 1, items stays null.
						if (argumentCount > 1)
						{
							items = new IRangeFormatter[argumentCount - 1];
							for (int i = items.Length - 1; i > -1; i--)
							{
								items[i] = (IRangeFormatter)stack.Pop();
							}
						}

						IRangeFormatter target = (IRangeFormatter)stack.Pop();
						// The name entry must be a function node, which is used as is and given
						// the items, or a defined name; any other kind throws.
						switch (target.DataType)
						{
							case SlotKind.Function:
								variable = (ArrayConstant)target;
								break;
							case SlotKind.DefinedName:
							{
								DefinedNameReference nameReference = (DefinedNameReference)target;
								string functionName;
								// An internal name's text comes from its CellRecord value, and an
								// external one is resolved through GetMode with the cell.
								if (!nameReference.IsExternal)
								{
									functionName = ((CellRecord)nameReference.Value).Text;
								}
								else
								{
									functionName = ((NodeBase)nameReference).GetMode(cell);
								}

								FunctionDefinition named = FunctionDefinition.FindByName(functionName);
								if (named == null)
								{
									// An unknown name still yields a definition, so calls to names
									// not found in the table still parse.
									named = FunctionDefinition.Create(functionName);
								}
								variable = new ArrayConstant(named);
								break;
							}
							default:
								throw new CriteriaException(StatusCode.InvalidFormula, string.Concat("", target.DataType));
						}
						variable.SetItems(items);
					}

					if (linkBindings && stack.Count > 0)
					{
						LinkBinding(stack, variable);
					}
					stack.Push(variable);
					// The token is 4 bytes long: opcode, count byte and two id bytes.
					reader.SetPosition(position + 4);
					break;
				}

				case 0x23:
				case 0x39:
				case 0x43:
				case 0x59:
				case 0x63:
				case 0x79:
				{
					// defined names
					DefinedNameReference name = reader.ReadName(cell.Source);
					if (linkBindings && stack.Count > 0)
					{
						LinkBinding(stack, name);
					}
					stack.Push(name);
					break;
				}

				case 0x24:
				case 0x25:
				case 0x2C:
				case 0x2D:
				case 0x3A:
				case 0x3B:
				case 0x44:
				case 0x45:
				case 0x4C:
				case 0x4D:
				case 0x5A:
				case 0x5B:
				case 0x64:
				case 0x65:
				case 0x6C:
				case 0x6D:
				case 0x7A:
				case 0x7B:
					// cell and area references
					stack.Push(new AreaReferenceToken(reader.ReadReference(cell)));
					break;

				case 0x2A:
				case 0x2B:
				case 0x3C:
				case 0x3D:
				case 0x4A:
				case 0x4B:
				case 0x5C:
				case 0x5D:
				case 0x6A:
				case 0x6B:
				case 0x7C:
				case 0x7D:
					// invalid references
					stack.Push(reader.ReadNode(cell));
					break;

				default:
					// Unhandled opcodes are skipped by the reader, and if it cannot skip one the
					// parse returns null.
					if (!reader.SkipFormulaToken())
					{
						return null;
					}
					break;
			}
		}

		// Only the top entry is returned; any entries beneath it are dropped, and the root may be
		// null if a placeholder was pushed last.
		return (IRangeFormatter)stack.Pop();
	}

	/// <summary>
	/// Gives the node the binding of the first stack entry that relates to it,
	/// creating that binding if needed.
	/// </summary>
	private void LinkBinding(Stack stack, IRangeFormatter node)
	{
		// Stack.ToArray lists the top entry first, so the search starts with the most recently
		// pushed entry.
		object[] items = stack.ToArray();
		if (items == null || items.Length <= 0)
		{
			return;
		}

		foreach (object item in items)
		{
			if (item == null)
			{
				continue;
			}

			// The first entry whose Parent returns non-null decides the binding, and the search
			// stops there.
			IRangeFormatter parent = ((IRangeFormatter)item).Parent(node);
			if (parent == null)
			{
				continue;
			}

			HandlerBinding binding = parent.Items();
			if (binding == null)
			{
				// A binding created here is stored on the parent as well, so later nodes linked to
				// the same parent share the one object.
				binding = new HandlerBinding();
				parent.Items(binding);
			}
			node.Items(binding);
			return;
		}
	}

	/// <summary>
	/// Returns the formula text.
	/// </summary>
	/// <param name="data">The data.</param>
	/// <param name="offset">The offset at which to start.</param>
	/// <param name="length">The length.</param>
	/// <returns>The formula text starting with '=', or null if nothing was parsed.</returns>
	public string ToFormulaText(byte[] data, int offset, int length)
	{
		// Rendering text needs no bindings, so linking is turned off.
		IRangeFormatter expression = ParseToken(data, offset, length, false);

		if (expression == null)
		{
			return null;
		}

		StringBuilder output = new StringBuilder();
		output.Append('=');
		expression.AppendTo(output, cell);
		return output.ToString();
	}
}
