/*
 * Derives pseudo-random byte strings of any requested length from the salt, the initial value and
 * an iteration count, using a configurable hash. GenerateKey and GenerateIV differ only in the ID
 * array each passes as K to ComputeHash. Properties must be set before generating: Algorithm
 * selects the hash, and Iterations sets how many times each round's digest is hashed.
 */
using System;
using System.Security.Cryptography;
using LanvoDex.Actions;

class PasswordKeyGenerator
{
        private static byte[] keyId = new byte[] { };
        private static byte[] ivId = new byte[] { };
        private string algorithm;
        private int count;
        private byte[] salt;
        private byte[] ivalue;

        public string Algorithm
        {
            get
            {
                return algorithm;
            }

            set
            {
                algorithm = value;
            }
        }

        public int Iterations
        {
            get
            {
                return count;
            }

            set
            {
                count = value;
            }
        }

        public byte[] Salt
        {
            get
            {
                return salt;
            }

            set
            {
                salt = value;
            }
        }

        public byte[] InitialValue
        {
            get
            {
                return ivalue;
            }

            set
            {
                ivalue = value;
            }
        }

        /// <summary>
        /// Adds b2 plus one to the big-endian number stored in b1 at offset, over b2.Length bytes.
        /// Any carry past the first byte is dropped, so the sum wraps.
        /// </summary>
        void AddByteBuffer(byte[] b1, int offset, byte[] b2)
        {
            // Starts with the lowest byte and adds the extra one there. For example, 0xFF in b1
            // and 0x00 in b2 give 0x100: the byte becomes 0 and a carry of 1 moves on.
            int sum = (b2[b2.Length - 1] & 0xFF)
                + (b1[offset + b2.Length - 1] & 0xFF) + 1;
            b1[(offset + b2.Length) - 1] = (byte)sum;
            sum >>= 8;
            for (int k = b2.Length - 2; k >= 0; --k)
            {
                sum += (b2[k] & 0xFF) + (b1[offset + k] & 0xFF);
                b1[offset + k] = (byte)sum;
                sum >>= 8;
            }
        }

		private byte[] ComputeHash( byte[] K, int N )
		{
			HashAlgorithm hash;
			if ( algorithm.ToLower() == PdfNamedAction.b( "ḑ", 3 ) )
				hash = new DigestProvider();
			else
				hash = HashAlgorithm.Create( algorithm );

			// HashSize is in bits, so a 160-bit hash gives 20 output bytes per round.
			int hashLen = hash.HashSize >> 3;
			int blockLen = 64;
			byte[] result = new byte[N];

			byte[] ivBlock;
			if ( ivalue == null || ivalue.Length == 0 )
				ivBlock = new byte[0];
			else
			{
				// Repeats the initial value up to the next multiple of 64 bytes. For example, 10
				// bytes fill 64 and 70 bytes fill 128. An empty or null value adds nothing to the
				// input.
				ivBlock = new byte[blockLen * ( ( ivalue.Length + blockLen - 1 ) / blockLen )];
				for ( int i = 0; i != ivBlock.Length; i++ )
					ivBlock[i] = ivalue[i % ivalue.Length];
			}

			byte[] saltBlock;
			if ( salt == null || salt.Length == 0 )
				saltBlock = new byte[0];
			else
			{
				saltBlock = new byte[blockLen * ( ( salt.Length + blockLen - 1 ) / blockLen )];
				for ( int i = 0; i != saltBlock.Length; i++ )
					saltBlock[i] = salt[i % salt.Length];
			}

			byte[] input = new byte[ivBlock.Length + saltBlock.Length];
			System.Buffer.BlockCopy( ivBlock, 0, input, 0, ivBlock.Length );
			System.Buffer.BlockCopy( saltBlock, 0, input, ivBlock.Length, saltBlock.Length );

			byte[] block = new byte[blockLen];
			// This is the number of rounds needed to cover N bytes, rounded up. With N=24 and
			// hashLen=20 there are 2 rounds, and the last one copies only 4 bytes.
			int blocks = ( N + hashLen - 1 ) / hashLen;
			for ( int n = 1; n <= blocks; n++ )
			{
				// The first hash pass runs over K followed by the whole input. Hash is read before
				// Initialize resets the hasher for the repeated hashing below.
				hash.TransformBlock( K, 0, K.Length, K, 0 );
				hash.TransformFinalBlock( input, 0, input.Length );
				byte[] digest = hash.Hash;
				hash.Initialize();
				// Each further pass hashes the previous digest, so there are Iterations-1 extra
				// passes.
				for ( int p = 1; p != count; p++ )
					digest = hash.ComputeHash( digest, 0, digest.Length );

				// Stretches the digest to a 64-byte block and adds it, plus one, into every
				// 64-byte slice of the input. This changes what the next round hashes.
				for ( int r = 0; r != block.Length; r++ )
					block[r] = digest[r % digest.Length];

				for ( int s = 0; s != input.Length / blockLen; s++ )
					AddByteBuffer( input, s * blockLen, block );

				// Every round except the last writes a full digest. The last one writes only the
				// bytes left so that the result stays exactly N long.
				if ( n != blocks )
					System.Buffer.BlockCopy( digest, 0, result, ( n - 1 ) * hashLen, digest.Length );
				else
					System.Buffer.BlockCopy( digest, 0, result, ( n - 1 ) * hashLen, result.Length - ( n - 1 ) * hashLen );
			}
			return result;
		}

		public byte[] GenerateKey( int len )
		{
			return ComputeHash( keyId, len );
		}

		public byte[] GenerateIV( int len )
		{
			return ComputeHash( ivId, len );
		}

		public enum Purpose
		{
			Key = 0,
			IV = 1,
		}
}
