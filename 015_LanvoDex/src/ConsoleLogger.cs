/*
 * Implements IFlagSource with plain and detail output both reported as always enabled, and sends
 * every message from either append method unchanged to standard output as one line.
 */
using System;
using System.Security.Policy;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Controls;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Automation;

internal class ConsoleLogger : IFlagSource
{
	public bool IsEnabled()
	{
		return true;
	}

	public bool IsDetailEnabled()
	{
		return true;
	}

	public void Append(string message)
	{
		Console.Out.WriteLine(message);
	}

	public void AppendDetail(string message)
	{
		Console.Out.WriteLine(message);
	}
}
