using System;
using System.IO;
using System.Security.Cryptography;

namespace ElneRex
{
	// AES (CBC, PKCS7) over a stream with the caller's key (32 bytes: AES-256). The IV is the first 16 bytes of the
	// key's SHA-256, so the same key always reads back what it wrote.
	public static class StreamEncryption
	{
		public static CryptoStream CreateEncryptionStream(byte[] key, Stream output)
		{
			return new CryptoStream(output, CreateAes(key).CreateEncryptor(), CryptoStreamMode.Write);
		}

		public static CryptoStream CreateDecryptionStream(byte[] key, Stream input)
		{
			return new CryptoStream(input, CreateAes(key).CreateDecryptor(), CryptoStreamMode.Read);
		}

		private static Aes CreateAes(byte[] key)
		{
			Aes aes = Aes.Create();
			aes.Key = key;
			byte[] iv = new byte[16];
			Array.Copy(SHA256.HashData(key), iv, iv.Length);
			aes.IV = iv;
			return aes;
		}
	}
}
