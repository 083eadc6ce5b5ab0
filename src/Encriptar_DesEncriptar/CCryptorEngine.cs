/*
 * Turns text into Base64 ciphertext and back with Triple DES, using one fixed string as the shared
 * secret. Each call rebuilds the cipher the same way: it hashes the key with MD5, sets ECB mode
 * and PKCS7 padding, runs one TransformFinalBlock and clears the providers. Both methods must keep
 * matching settings, or text from one will not come back through the other.
 */
using System;
using System.Text;
using System.Security.Cryptography;
namespace Encriptar_DesEncriptar
{
    class CCryptorEngine
    {
        /// <summary>
        /// Set once in the constructor and read by both methods; text decrypts only with the value
        /// it was encrypted with.
        /// </summary>
        private string key;

        public CCryptorEngine()
        {
            key = "<ENCRYPTION_KEY>";
        }

        public string Encriptar(string texto)
        {
            byte[] plainBytes = Encoding.UTF8.GetBytes(texto);
            byte[] keyBytes;
            MD5CryptoServiceProvider objMD5CryptoService = new MD5CryptoServiceProvider();
            // MD5 always gives 16 bytes, a length Triple DES takes as a key, so the key string can
            // be any length.
            keyBytes = objMD5CryptoService.ComputeHash(Encoding.UTF8.GetBytes(key));
            objMD5CryptoService.Clear();
            var ObjTripleCryptoService = new TripleDESCryptoServiceProvider();
            ObjTripleCryptoService.Key = keyBytes;
            // ECB uses no IV, so equal text always gives equal output. With 8-byte blocks, 5 UTF-8
            // bytes pad to 8 and give 12 Base64 characters; exactly 8 bytes gain a full padding
            // block and give 24.
            ObjTripleCryptoService.Mode = CipherMode.ECB;
            ObjTripleCryptoService.Padding = PaddingMode.PKCS7;
            ICryptoTransform objEncriptador = ObjTripleCryptoService.CreateEncryptor();
            byte[] encrypArray = objEncriptador.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
            ObjTripleCryptoService.Clear();
            string textoencriptado = Convert.ToBase64String(encrypArray, 0, encrypArray.Length);
            return textoencriptado;
        }

        public string Desencriptar(string textoEncriptado)
        {
            byte[] encryptBytes = Convert.FromBase64String(textoEncriptado);
            byte[] keyBytes;
            MD5CryptoServiceProvider objMD5CryptoService = new MD5CryptoServiceProvider();
            keyBytes = objMD5CryptoService.ComputeHash(Encoding.UTF8.GetBytes(key));
            objMD5CryptoService.Clear();
            var ObjTripleCryptoService = new TripleDESCryptoServiceProvider();
            ObjTripleCryptoService.Key = keyBytes;
            ObjTripleCryptoService.Mode = CipherMode.ECB;
            ObjTripleCryptoService.Padding = PaddingMode.PKCS7;
            ICryptoTransform objEncriptador = ObjTripleCryptoService.CreateDecryptor();
            byte[] plainBytes = objEncriptador.TransformFinalBlock(encryptBytes, 0, encryptBytes.Length);
            ObjTripleCryptoService.Clear();
            string textoDesencriptado = Encoding.UTF8.GetString(plainBytes);
            return textoDesencriptado;
        }



    }
}
