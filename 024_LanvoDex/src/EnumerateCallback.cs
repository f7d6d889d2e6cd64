/*
 * Callback given a DeviceHandle, an unsigned index and a RecordHandle, and returning an int.
 */
using LanvoDex.Native;



internal delegate int EnumerateCallback(DeviceHandle device, uint index, RecordHandle record);
