/*
 * Wraps an ActionWriter and a ClipEventFlags set to collect a script of actions and the events
 * that trigger it. Each constructor creates both objects together and gives the flags the same
 * ActionWriter, so the two share state. Events are only ever switched on: the event constructor
 * sets one flag, SetAdditionalEvent sets more, and an unmatched value falls to the default case
 * and changes nothing. Every other method passes its arguments straight to the ActionWriter, so
 * the order of the calls is the order in which the writer receives them.
 */
using System;
namespace Spire
{
	/// <summary>
	/// Flash Action Script wrapper class.
	/// </summary>
	public class ValbemexAction
	{
		/// <summary>
		/// Receives every action call; it is also the writer handed to eventFlags.
		/// </summary>
		internal ActionWriter actionWriter;
		/// <summary>
		/// Records which events fire the actions; it is built with actionWriter.
		/// </summary>
		internal ClipEventFlags eventFlags;

		/// <value>
		/// To detect which key is pressed.
		/// </value>
		public byte Key{set{eventFlags.PressKey = value;} get{return eventFlags.PressKey;}}
		/// <summary>
		/// Creates a writer and flags with no event set; events can be added later through
		/// SetAdditionalEvent.
		/// </summary>
		public ValbemexAction()
		{
			actionWriter = new ActionWriter();
			eventFlags = new ClipEventFlags(actionWriter);
		}

		/// <summary>
		/// Create swfaction class.
		/// </summary>
		/// <param name="actionEvent">ActionEvent to pass into the swfaction.</param>
		public ValbemexAction(ActionEvent actionEvent)
		{
			actionWriter = new ActionWriter();
			eventFlags = new ClipEventFlags(actionWriter);
			// Sets exactly one flag from actionEvent; FrameEvent sets the lowercase frameEvent
			// member.
			switch(actionEvent)
			{
				case ActionEvent.KeyPress:
					eventFlags.KeyPress = true;
					break;

				case ActionEvent.Initialize:
					eventFlags.Initialize = true;
					break;

				case ActionEvent.KeyDown:
					eventFlags.KeyDown = true;
					break;

				case ActionEvent.KeyUp:
					eventFlags.KeyUp = true;
					break;
				
				case ActionEvent.MouseDown:
					eventFlags.MouseDown = true;
					break;
				
				case ActionEvent.MouseUp:
					eventFlags.MouseUp = true;
					break;

				case ActionEvent.MouseMove:
					eventFlags.MouseMove = true;
					break;
				
				case ActionEvent.ClipLoad:
					eventFlags.ClipLoad = true;
					break;
				
				case ActionEvent.ClipUnload:
					eventFlags.ClipUnload = true;
					break;
				
				case ActionEvent.FrameEvent:
					eventFlags.frameEvent = true;
					break;

				case ActionEvent.MouseDragOut:
					eventFlags.MouseDragOut = true;
					break;
				
				case ActionEvent.MouseDragOver:
					eventFlags.MouseDragOver = true;
					break;
				
				case ActionEvent.MousePress:
					eventFlags.MousePress = true;
					break;
				
				case ActionEvent.MouseReleaseInside:
					eventFlags.MouseReleaseInside = true;
					break;
				
				case ActionEvent.MouseReleaseOutside:
					eventFlags.MouseReleaseOutside = true;
					break;
				
				case ActionEvent.MouseRollOut:
					eventFlags.MouseRollOut = true;
					break;
				
				case ActionEvent.MouseRollOver:
					eventFlags.MouseRollOver = true;
					break;
				case ActionEvent.DataReceived:
					eventFlags.DataReceived = true;
					break;
				// An event with no case of its own is ignored without error and leaves every flag
				// off.
				default:
					;
					break;				
			}
		}

		/// <summary>
		/// Sets one more flag on top of those already set; flags are never cleared, so repeating an
		/// event has no extra effect.
		/// </summary>
		public void SetAdditionalEvent(ActionEvent actionEvent)
		{
			switch(actionEvent)
			{
				case ActionEvent.KeyPress:
					eventFlags.KeyPress = true;
					break;

				case ActionEvent.Initialize:
					eventFlags.Initialize = true;
					break;

				case ActionEvent.KeyDown:
					eventFlags.KeyDown = true;
					break;

				case ActionEvent.KeyUp:
					eventFlags.KeyUp = true;
					break;
				
				case ActionEvent.MouseDown:
					eventFlags.MouseDown = true;
					break;
				
				case ActionEvent.MouseUp:
					eventFlags.MouseUp = true;
					break;

				case ActionEvent.MouseMove:
					eventFlags.MouseMove = true;
					break;
				
				case ActionEvent.ClipLoad:
					eventFlags.ClipLoad = true;
					break;
				
				case ActionEvent.ClipUnload:
					eventFlags.ClipUnload = true;
					break;
				
				case ActionEvent.FrameEvent:
					eventFlags.frameEvent = true;
					break;

				case ActionEvent.MouseDragOut:
					eventFlags.MouseDragOut = true;
					break;
				
				case ActionEvent.MouseDragOver:
					eventFlags.MouseDragOver = true;
					break;
				
				case ActionEvent.MousePress:
					eventFlags.MousePress = true;
					break;
				
				case ActionEvent.MouseReleaseInside:
					eventFlags.MouseReleaseInside = true;
					break;
				
				case ActionEvent.MouseReleaseOutside:
					eventFlags.MouseReleaseOutside = true;
					break;
				
				case ActionEvent.MouseRollOut:
					eventFlags.MouseRollOut = true;
					break;
				
				case ActionEvent.MouseRollOver:
					eventFlags.MouseRollOver = true;
					break;
				case ActionEvent.DataReceived:
					eventFlags.DataReceived = true;
					break;
				default:
					;
					break;				
			}
		}
		/// <summary>
		/// The frame index is passed unchanged to gotoFrame.
		/// </summary>
		public void GotoFrame(int Index)
		{
			actionWriter.gotoFrame(Index);
		}
		public void GotoFrame(string frameName)
		{
			actionWriter.gotoFrame(frameName);
		}

		/// <summary>
		/// The frame comes from the named variable, and play is forwarded along with it.
		/// </summary>
		public void GotoFrame(string variableName, bool play)
		{
			actionWriter.gotoFrame(variableName, play);
		}
		/// <summary>
		/// Both WaitForFrame overloads pass 0 as the writer's second argument.
		/// </summary>
		public void WaitForFrame(int index)
		{
			actionWriter.waitForFrame(index, 0);
		}
		public void WaitForFrame(string variableName)
		{
			actionWriter.waitForFrame(variableName, 0);
		}
		/// <summary>
		/// Passes the URL with an empty string as the second argument, while GetURL below passes
		/// the variable name with 1.
		/// </summary>
		public void JumptoURL(string url)
		{
			actionWriter.getURL(url,"");
		}
		public void GetURL(string variableName)
		{
			actionWriter.getURL(variableName, 1);
		}
		
		/// <summary>
		/// Set the register to a specified symbol name.
		/// </summary>
		/// <param name="name">Specified symbol name.</param>
		public void SetTarget(string name)
		{
			actionWriter.SetTarget(name);
		}

		/// <summary>
		/// Set register to default.
		/// </summary>
		public void Begin()
		{
			// Begin and End differ only in the target string they pass: "/" here and an empty
			// string in End.
			actionWriter.SetTarget("/");
		}

		/// <summary>
		/// Set register to token stream.
		/// </summary>
		public void End()
		{
			actionWriter.SetTarget("");
		}

		/// <summary>
		/// The frame, playback, quality and sound controls below take no arguments, and each maps
		/// to a single writer call.
		/// </summary>
		public void NextFrame()
		{
			actionWriter.nextFrame();
		}
		public void PrevFrame()
		{
			actionWriter.prevFrame();
		}
		public void Play()
		{
			actionWriter.play();
		}
		public void Stop()
		{
			actionWriter.stop();
		}
		public void ToggleQuality()
		{
			actionWriter.ToggleQuality();
		}
		public void StopSound()
		{
			actionWriter.StopSound();
		}

		/// <summary>
		/// Pushes a literal string, whereas PushVariable pushes a named variable.
		/// </summary>
		public void PushString(String s)
		{
			actionWriter.PushString(s);
		}

		public void PushVariable(String variableName)
		{
			actionWriter.PushVariable(variableName);
		}

		/// <summary>
		/// The ID byte is passed to the writer unchanged.
		/// </summary>
		public void ExeActionByID(byte ID)
		{
			actionWriter.ExeActionByID(ID);
		}

		/// <summary>
		/// The arithmetic methods take two input variable names and a result variable name;
		/// Multiply and Divide map to Mul and Div.
		/// </summary>
		public void Add(string variableName1, string variableName2, string resultVariableName)
		{
			actionWriter.Add(variableName1,variableName2, resultVariableName);
		}

		public void Subtract(string variableName1, string variableName2, string resultVariableName)
		{
			actionWriter.Subtract(variableName1,variableName2, resultVariableName);
		}

		public void Multiply(string variableName1, string variableName2, string resultVariableName)
		{
			actionWriter.Mul(variableName1,variableName2, resultVariableName);
		}

		public void Divide(string variableName1, string variableName2, string resultVariableName)
		{
			actionWriter.Div(variableName1,variableName2, resultVariableName);
		}
		
		/// <summary>
		/// The tests store their outcome into resultVariableName; IsZero and Not take one input,
		/// while IsEqual, IsLess, And and Or take two.
		/// </summary>
		public void IsZero(string variableName, string resultVariableName)
		{
			actionWriter.IsZero(variableName, resultVariableName);
		}

		public void IsEqual(string variableName1, string variableName2, string resultVariableName)
		{
			actionWriter.IsEqual(variableName1,variableName2, resultVariableName);
		}

		public void IsLess(string variableName1, string variableName2, string resultVariableName)
		{
			actionWriter.IsLess(variableName1,variableName2, resultVariableName);
		}

		public void And(string variableName1, string variableName2, string resultVariableName)
		{
			actionWriter.And(variableName1,variableName2, resultVariableName);
		}

		public void Or(string variableName1, string variableName2, string resultVariableName)
		{
			actionWriter.Or(variableName1,variableName2, resultVariableName);
		}	
		
		public void Not(string variableName, string resultVariableName)
		{
			actionWriter.Not(variableName, resultVariableName);
		}

		/// <summary>
		/// ObjectName and PropertyName select the property, and its value is read into
		/// resultVariableName.
		/// </summary>
		public void GetProperty(string ObjectName,string PropertyName, string resultVariableName)
		{
			actionWriter.GetProperty(ObjectName, PropertyName, resultVariableName);
		}

		/// <summary>
		/// The value comes from variableName and is written to the named property of ObjectName.
		/// </summary>
		public void SetProperty(string ObjectName,string PropertyName, string variableName)
		{
			actionWriter.SetProperty(ObjectName, PropertyName, variableName);
		}
		/// <summary>
		/// Forwards to BranchTrue on variableName; it pairs with EndIfStatement, which calls
		/// BranchEnd.
		/// </summary>
		public void IfStatement(string variableName)
		{
			actionWriter.BranchTrue(variableName);
		}

		public void EndIfStatement()
		{
			actionWriter.BranchEnd();
		}

		/// <summary>
		/// Goto and DefineGotoLabel both take an integer label index; use the same number in both
		/// to match a jump with its label.
		/// </summary>
		public void Goto(int labelIndex)
		{
			actionWriter.BranchToLabel(labelIndex);
		}

		public void DefineGotoLabel(int labelIndex)
		{
			actionWriter.DefineGotoLabel(labelIndex);
		}

		/// <summary>
		/// The DefineVariable overloads take either a number or a string value, and both go to
		/// DefineVariableVal.
		/// </summary>
		public void DefineVariable(String variableName, double Value)
		{
			actionWriter.DefineVariableVal(variableName,Value);
		}

		public void DefineVariable(String variableName, String Value)
		{
			actionWriter.DefineVariableVal(variableName,Value);
		}

		/// <summary>
		/// The SetValue overloads likewise take either a number or a string as the new value.
		/// </summary>
		public void SetValue(String variableName, double newValue)
		{
			actionWriter.SetValue(variableName,newValue);
		}

		/// <summary>
		/// Save a string value to a specified variable.
		/// </summary>
		/// <param name="variableName">The name of the specified variable.</param>
		/// <param name="newValue">The string value.</param>
		public void SetValue(String variableName, String newValue)
		{
			actionWriter.SetValue(variableName,newValue);
		}

		/// <summary>
		/// The public order is destination then source, but the writer takes the source first, so
		/// the two are passed in reverse order.
		/// </summary>
		public void CopyVariableValue(string destVariableName, string srcVariableName)
		{
			actionWriter.CopyVariableValue(srcVariableName,destVariableName);
		}

	}
}
