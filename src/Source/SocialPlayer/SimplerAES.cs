using System;
using System.Security.Cryptography;
using System.Text;

// AES (256 bit, CBC) with the game's own fixed key, for the IDs the game associates with its social players
public class SimplerAES
{
	private static readonly byte[]	m_Key		= { 207, 144, 119, 34, 78, 3, 195, 65, 156, 127, 206, 230, 72, 21, 101, 29, 205, 10, 90, 3, 229, 227, 83, 111, 76, 148, 40, 251, 57, 192, 21, 194 };
	private static readonly byte[]	m_Vector	= { 133, 175, 189, 79, 41, 31, 34, 102, 111, 243, 77, 173, 176, 227, 6, 169 };

	private Aes						m_Aes;

	public SimplerAES ()
	{
		m_Aes = Aes.Create ();
		// The IV is fixed too and is passed on each Decrypt call.
		m_Aes.Key = m_Key;
	}

	// Base64 text in, plain text out
	public string Decrypt (string encrypted)
	{
		// Throws FormatException on bad Base64, and CryptographicException when the padding does
		// not check out, as with a wrong key.
		return (Encoding.UTF8.GetString (m_Aes.DecryptCbc (Convert.FromBase64String (encrypted), m_Vector)));
	}
}
