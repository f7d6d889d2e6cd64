/*
 * Decrypts a byte array with TripleDES or RC2, taking the key and IV from a PdfKeyDerivation
 * object given the stored password, secret and iteration count. The constructor only stores
 * inputs; Decrypt builds the cipher through CreateCryptor, then decrypts the whole buffer in one
 * call.
 */
using System;
using System.Security.Cryptography;
using LanvoDex.Actions;

   internal class SymmetricDecryptor
   {
       private string _Name;//算法名称
       private byte[] _Key;//派生密钥用的密码
       private byte[] _IV;//派生密钥用的secret
       private int _KeyLength;//派生密钥的迭代次数
       private byte[] _Data;//要解密的数组
       /// <summary>
       /// Maps _Name to an algorithm and key size, then asks the derivation object for that many
       /// key bytes, e.g. "rc2" gives RC2 with a 5-byte key, "tripledes" TripleDES with 24;
       /// matching is exact and case-sensitive.
       /// </summary>
       private SymmetricAlgorithm CreateCryptor()
       {
           SymmetricAlgorithm cryptor = null;
           string algName = null;
           int keyLength = 8;
           int ivLength = 8;

           PdfKeyDerivation param = new PdfKeyDerivation();
           param.Password(_Key);
           param.Secret(_IV);
           param.Iterations(_KeyLength);
           switch (_Name)
           {
               case "tripledes":
                   {
                       param.HashName("EncryptUsingManaged");
                       algName = "TripleDES";
                       keyLength = 24;
                       break;
                   }
               case "rc2":
                   {
                       param.HashName("EncryptUsingManaged");
                       algName = "RC2";
                       keyLength = 5;
                       break;
                   }
               // These names throw a general Exception; any other unmatched name throws
               // NotSupportedException.
               case "des":
               case "triple":
               case "3des":
               case "rijndael":
               case "rij":
                   {
                       throw new Exception(string.Format(PdfNamedAction.DecryptString("", 2), _Name));
                   }
               default:
                   {
                       throw new NotSupportedException(string.Concat(PdfNamedAction.DecryptString("", 2), _Name));
                   }
           }
           cryptor = SymmetricAlgorithm.Create(algName);
           cryptor.Key = param.GetKey(keyLength);
           // ivLength is fixed at 8, the block size of both ciphers, so an IV is always set and
           // the mode is always CBC.
           if (ivLength > 0)
           {
               cryptor.IV = param.GetIv(ivLength);
               cryptor.Mode = CipherMode.CBC;
           }
           return cryptor;
       }
       public byte[] Decrypt()
       {
           SymmetricAlgorithm cryptor = CreateCryptor();
           ICryptoTransform transform = cryptor.CreateDecryptor();
           // Padding stays at the algorithm default, so the input must be whole 8-byte blocks
           // ending in valid padding.
           return transform.TransformFinalBlock(_Data, 0, _Data.Length);
       }
       public SymmetricDecryptor(byte[] key, string name, byte[] iv, int keylength, byte[] data)//构造函数
       {
           _Key = key;
           _Name = name;
           _IV = iv;
           _KeyLength = keylength;
           _Data = data;
       }
   }
