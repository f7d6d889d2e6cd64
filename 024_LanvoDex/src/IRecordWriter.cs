/*
 * Registers, dispatches and removes event listeners by type, with a capture flag.
 */
using System.Drawing.Imaging;

internal interface IRecordWriter
{
    void AddListener(string type, spr1809 listener, bool useCapture);
    bool Dispatch(IDomEvent domEvent);
    void RemoveListener(string type, spr1809 listener, bool useCapture);
}
