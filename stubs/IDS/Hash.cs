// Stand-in for the maker's IDS library, written from this program's calls: password hashes.
using System;
using System.Security.Cryptography;

namespace IDS.Hash
{
    /// <summary>
    /// A salted key derivation (PBKDF2): 16 bytes of salt, then 20 bytes of key; the multiplier
    /// sets the iterations.
    /// </summary>
    public static class PassHasher
    {
        const Int32 SaltSize = 16, KeySize = 20, IterationsPerStep = 10;

        public static Byte[] GetHash(String pass, Int32 multiplier)
        {
            Byte[] salt = new Byte[SaltSize];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            Byte[] hash = new Byte[SaltSize + KeySize];
            Array.Copy(salt, hash, SaltSize);
            Array.Copy(Derive(pass, salt, multiplier), 0, hash, SaltSize, KeySize);
            return hash;
        }

        public static Boolean IsPass(String text, Byte[] hash, Int32 multiplier)
        {
            if (text == null || hash == null || hash.Length != SaltSize + KeySize)
            {
                return false;
            }
            Byte[] salt = new Byte[SaltSize];
            Array.Copy(hash, salt, SaltSize);
            Byte[] key = Derive(text, salt, multiplier);
            Int32 diff = 0;
            for (Int32 i = 0; i < KeySize; i++)
            {
                diff |= key[i] ^ hash[SaltSize + i];
            }
            return diff == 0;
        }

        static Byte[] Derive(String pass, Byte[] salt, Int32 multiplier)
        {
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(pass, salt, Math.Max(1, multiplier) * IterationsPerStep))
            {
                return kdf.GetBytes(KeySize);
            }
        }
    }
}
