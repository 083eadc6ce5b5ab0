/*
 * Salts and hashes passwords and checks a password against a stored hash; a stored value is Base64
 * of the 64 hash bytes followed by the salt. The salt's length picks the scheme. An 8-byte salt
 * means one SHA-512 pass over the UTF-8 text followed by the salt, and any other length means
 * 100,000 PBKDF2-SHA512 iterations that yield 64 bytes. Confirm takes everything after the first
 * 64 decoded bytes as the salt and recomputes with it, so it checks both kinds of stored value.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace zallaza.Helpers
{
    /// <summary>
    /// Hash con sal de las contraseñas: Base64(PBKDF2-SHA512(texto, sal) + sal); los guardados antes,
    /// Base64(SHA512(texto + sal) + sal) con la sal de 8 bytes, se siguen confirmando
    /// </summary>
    public static class CryptoHelper
    {
        public enum Supported_HA { SHA512 }

        private const int TamañoSal = 16;
        private const int TamañoSalAnterior = 8;
        private const int TamañoHash = 64;
        private const int Iteraciones = 100000;

        public static string ComputeHash(string texto, Supported_HA algoritmo, byte[] sal = null)
        {
            // Without a salt, a random 16-byte one is made, so new hashes always take the PBKDF2
            // branch.
            if (sal == null)
            {
                sal = new byte[TamañoSal];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                    rng.GetBytes(sal);
            }

            byte[] bytesTexto = Encoding.UTF8.GetBytes(texto);
            byte[] conSal = new byte[bytesTexto.Length + sal.Length];
            Buffer.BlockCopy(bytesTexto, 0, conSal, 0, bytesTexto.Length);
            Buffer.BlockCopy(sal, 0, conSal, bytesTexto.Length, sal.Length);

            byte[] hash;
            // For example, a stored value that decodes to 72 bytes leaves an 8-byte salt and takes
            // SHA-512, while 80 bytes leaves 16 and takes PBKDF2.
            if (sal.Length == TamañoSalAnterior)
                using (HashAlgorithm ha = SHA512.Create())
                    hash = ha.ComputeHash(conSal);
            else
                using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(bytesTexto, sal, Iteraciones, HashAlgorithmName.SHA512))
                    hash = kdf.GetBytes(TamañoHash);

            byte[] resultado = new byte[hash.Length + sal.Length];
            Buffer.BlockCopy(hash, 0, resultado, 0, hash.Length);
            Buffer.BlockCopy(sal, 0, resultado, hash.Length, sal.Length);
            return Convert.ToBase64String(resultado);
        }

        public static bool Confirm(string texto, string hashGuardado, Supported_HA algoritmo)
        {
            byte[] guardado;
            try
            {
                guardado = Convert.FromBase64String(hashGuardado);
            }
            catch (FormatException)
            {
                return false;
            }
            // 64 bytes or fewer leaves no room for a salt, so this gives false, as invalid Base64
            // does, rather than throwing.
            if (guardado.Length <= TamañoHash)
                return false;

            byte[] sal = new byte[guardado.Length - TamañoHash];
            Buffer.BlockCopy(guardado, TamañoHash, sal, 0, sal.Length);
            return ComputeHash(texto, algoritmo, sal) == hashGuardado;
        }
    }
}
