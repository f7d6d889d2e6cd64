/*
 * Stores bytes in fixed arrays of slots, each flagged as used or free, and answers minimum and
 * maximum by a linear scan over the slots below count. Insert refills the first freed slot before
 * appending. Delete frees the first matching slot and pulls count back only when that slot was the
 * last one, so freed slots in the middle stay as gaps.
 */
using System;

using GaldeVik.WebUI;

internal class MoveToFrontList
{
    private int count;
    private byte[] values = new byte[255];
    private bool[] used = new bool[255];

    public void Insert(byte value)
    {
        int key = 0x11;
        int index = 0;
        // E.g. with count 3 and slot 1 freed, the value lands in slot 1 and count stays 3.
        while (index < this.count)
        {
            if (!this.used[index])
            {
                this.used[index] = true;
                this.values[index] = value;
                return;
            }
            index++;
        }
        this.used[this.count] = true;
        this.values[this.count] = value;
        this.count = this.count + 1;
        if (this.count >= 0xff)
        {
            throw new Exception(BarCodeHtmlHelper.DecodeString("[䠱힌ꭆ뮹", key));
        }
    }

    public void Delete(byte value)
    {
        int key = 0x12;
        int index = 0;
        while (index < this.count)
        {
            if (this.used[index] && this.values[index] == value)
            {
                this.used[index] = false;
                if (index + 1 == this.count)
                {
                    this.count = this.count - 1;
                }
                return;
            }
            index++;
        }
        // Reached only when no used slot below count holds the value.
        throw new Exception(BarCodeHtmlHelper.DecodeString("[䠱힌ꭆ뮹", key));
    }

    public byte Minimum()
    {
        // Starts at 255, so an empty list yields 255; Maximum starts at 0 and likewise yields 0
        // when empty.
        byte result = 0xff;
        int index = 0;
        while (index < this.count)
        {
            if (this.used[index] && this.values[index] < result)
            {
                result = this.values[index];
            }
            index++;
        }
        return result;
    }

    public byte Maximum()
    {
        byte result = 0;
        int index = 0;
        while (index < this.count)
        {
            if (this.used[index] && this.values[index] > result)
            {
                result = this.values[index];
            }
            index++;
        }
        return result;
    }
}
