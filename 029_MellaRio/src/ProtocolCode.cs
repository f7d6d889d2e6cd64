/*
 * Holds a password verifier in one of two forms: a hash with Title, Salt and Iterations checked by
 * EncryptedPackageReader, or a 16-bit code compared with the PasswordHasher hash. SetCode switches
 * to the code form by clearing Title and Salt.
 */
using System;

internal class ProtocolCode
{
    internal string Title;
    internal byte[] CodeBytes;
    internal byte[] Salt;

    internal int GetCode()
    {
        int result = 0;
        // The stored code counts only when no Title is set; otherwise GetCode returns 0.
        if (this.Title == null && this.CodeBytes != null)
        {
            result = BitConverter.ToUInt16(this.CodeBytes, 0);

        }
        return result;
    }

    internal void SetCode(int A_0)
    {
        this.CodeBytes = BitConverter.GetBytes((ushort)A_0);
        this.Title = null;
        this.Salt = null;
    }

    internal void CopyFrom(ProtocolCode A_0)
    {
        this.Title = A_0.Title;
        this.CodeBytes = A_0.CodeBytes;
        this.Salt = A_0.Salt;
        this.Iterations = A_0.Iterations;
    }

    internal bool Matches(string A_0)
    {
        bool result;
        if (this.Title != null)
        {
            result = EncryptedPackageReader.VerifyHashIterations(A_0, this.Title, this.CodeBytes, this.Salt, this.Iterations);

        }
        else if (A_0 == null || A_0 == "")
        {
            // An empty or null password matches only a zero code.
            result = (this.GetCode() == 0);

        }
        else if (this.GetCode() == (ushort)PasswordHasher.ComputePasswordHash(A_0))
        {
            result = true;

        }
        else
        {
            result = false;

        }
        return result;
    }

    internal int Iterations = 100000;

    public ProtocolCode()
    {
    }
}
