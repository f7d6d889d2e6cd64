/*
 * Every instance reads and appends to one static StringBuilder, so text added through any TextLog
 * is seen through all of them.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal class TextLog
{

    private static StringBuilder builder;

    public StringBuilder Buffer {
        get {
            return TextLog.builder;
        }
    }

    public void AppendBuffer(StringBuilder value) {
        TextLog.builder.Append(value);
    }

    static TextLog() {
        TextLog.builder = new StringBuilder();
    }

}
