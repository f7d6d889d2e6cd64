/*
 * Callback signature for progress notifications that receive a sender and ProgressEventArgs.
 */
using System;

namespace MellaRio.Converter
{
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs args);
}
