/// <summary>
/// Derives key or IV bytes from a password and salt in the PKCS #12 manner. Salt and password are
/// each repeated to a multiple of 64 bytes and joined. For each output block, a diversifier and
/// then that input are hashed and the digest is rehashed IterationCount - 1 times. The digest is
/// then added into every 64-byte chunk of the input, so the next block differs. HashName and
/// IterationCount must be set before GetKey or GetIv, which differ only in their diversifier;
/// Password and Salt may be null or empty and then add nothing.
/// </summary>
internal class Pkcs12KeyDerivation {
    private static byte[] keyDiversifier;
    private static byte[] ivDiversifier;
    private string hashName;
    private int iterationCount;
    private byte[] password;
    private byte[] salt;

    public string HashName {
        get { return hashName; }
        set { hashName = value; }
    }

    public int IterationCount {
        get { return iterationCount; }
        set { iterationCount = value; }
    }

    public byte[] Password {
        get { return password; }
        set { password = value; }
    }

    public byte[] Salt {
        get { return salt; }
        set { salt = value; }
    }

    private void AddBlock(byte[] target, int offset, byte[] block) {
        // Adds block plus one into target at offset, both as big-endian unsigned numbers of
        // block.Length bytes, and drops any carry out of the top byte. For example, last bytes
        // 0xFF and 0x01 give 255 + 1 + 1 = 257, which stores 0x01 and carries 1 leftward.
        int carry = (block[block.Length - 1] & 255) + (target[offset + block.Length - 1] & 255) + 1;
        target[offset + block.Length - 1] = (byte)carry;
        carry >>= 8;
        for (int index = block.Length - 2; index >= 0; index--) {
            carry += (block[index] & 255) + (target[offset + index] & 255);
            target[offset + index] = (byte)carry;
            carry >>= 8;
        }
    }

    private byte[] DeriveBytes(byte[] diversifier, int size) {
        System.Security.Cryptography.HashAlgorithm hash;
        string lowerName = hashName.ToLower();
        if (lowerName == LanvoDex.Actions.PdfNamedAction.b("", 12)) {
            hash = new spr1930();
        } else {
            hash = System.Security.Cryptography.HashAlgorithm.Create(hashName);
        }

        // HashSize is in bits, so a 160-bit hash gives 20 bytes; the block size stays 64 whatever
        // hash is chosen.
        int hashSize = hash.HashSize >> 3;
        int blockSize = 64;
        byte[] result = new byte[size];

        byte[] saltBlock;
        if (salt != null && salt.Length != 0) {
            // Rounds up to whole 64-byte blocks by repeating the salt, so 20 bytes become 64 and
            // 65 bytes become 128.
            saltBlock = new byte[blockSize * ((salt.Length + blockSize - 1) / blockSize)];
            for (int index = 0; index != saltBlock.Length; index++) {
                saltBlock[index] = salt[index % salt.Length];
            }
        } else {
            saltBlock = new byte[0];
        }

        byte[] passwordBlock;
        if (password != null && password.Length != 0) {
            passwordBlock = new byte[blockSize * ((password.Length + blockSize - 1) / blockSize)];
            for (int index = 0; index != passwordBlock.Length; index++) {
                passwordBlock[index] = password[index % password.Length];
            }
        } else {
            passwordBlock = new byte[0];
        }

        byte[] input = new byte[saltBlock.Length + passwordBlock.Length];
        System.Buffer.BlockCopy(saltBlock, 0, input, 0, saltBlock.Length);
        System.Buffer.BlockCopy(passwordBlock, 0, input, saltBlock.Length, passwordBlock.Length);

        byte[] block = new byte[blockSize];
        // Ceiling division: a 24-byte request with a 20-byte hash needs 2 blocks, and the last
        // pass copies only the remaining 4 bytes.
        int blockCount = (size + hashSize - 1) / hashSize;
        for (int blockIndex = 1; blockIndex <= blockCount; blockIndex++) {
            hash.TransformBlock(diversifier, 0, diversifier.Length, diversifier, 0);
            hash.TransformFinalBlock(input, 0, input.Length);
            byte[] digest = hash.Hash;
            hash.Initialize();
            // With IterationCount 1 the first digest is used as it is; the loop compares with !=
            // and so expects a count of at least 1.
            for (int iteration = 1; iteration != iterationCount; iteration++) {
                digest = hash.ComputeHash(digest, 0, digest.Length);
            }

            for (int index = 0; index != block.Length; index++) {
                block[index] = digest[index % digest.Length];
            }

            // Each 64-byte chunk of input becomes chunk + block + 1, so the next block is hashed
            // from changed input.
            for (int chunk = 0; chunk != input.Length / blockSize; chunk++) {
                AddBlock(input, chunk * blockSize, block);
            }

            if (blockIndex != blockCount) {
                System.Buffer.BlockCopy(digest, 0, result, (blockIndex - 1) * hashSize, digest.Length);
            } else {
                System.Buffer.BlockCopy(digest, 0, result, (blockIndex - 1) * hashSize, result.Length - (blockIndex - 1) * hashSize);
            }
        }
        return result;
    }

    public byte[] GetKey(int size) {
        return DeriveBytes(keyDiversifier, size);
    }

    public byte[] GetIv(int size) {
        return DeriveBytes(ivDiversifier, size);
    }

    public Pkcs12KeyDerivation() {
    }

    static Pkcs12KeyDerivation() {
        keyDiversifier = new byte[] { };
        ivDiversifier = new byte[] { };
    }

    public enum Purpose : int {
        Key = 0,
        IV = 1,
    }
}
