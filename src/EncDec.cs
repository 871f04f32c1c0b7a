using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Encodes the save data. AES with a key and IV derived from the key string, so the same text and
/// key always give the same output (stored key names are looked up encrypted). The
/// output is URL-safe base64 without padding, so it never holds '|', ':' or ';', which the cloud
/// strings use as separators.
/// </summary>
public class EncDec {

	public static string Encrypt(string text, string key)
	{
		if (text == null) text = string.Empty;
		using (Aes aes = CreateAes(key)) {
			using (ICryptoTransform enc = aes.CreateEncryptor()) {
				byte[] plain = Encoding.UTF8.GetBytes(text);
				byte[] cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
				return ToUrlBase64(cipher);
			}
		}
	}

	/// <summary>
	/// Returns "" for any text that Encrypt did not make with this key.
	/// </summary>
	public static string Decrypt(string text, string key)
	{
		if (string.IsNullOrEmpty(text)) return string.Empty;
		try {
			byte[] cipher = FromUrlBase64(text);
			if (cipher == null || cipher.Length == 0 || cipher.Length % 16 != 0) return string.Empty;
			string plain;
			using (Aes aes = CreateAes(key)) {
				using (ICryptoTransform dec = aes.CreateDecryptor()) {
					byte[] bytes = dec.TransformFinalBlock(cipher, 0, cipher.Length);
					plain = new UTF8Encoding(false, true).GetString(bytes);
				}
			}
			// Only a text that encrypts back to the same string is one of ours.
			if (Encrypt(plain, key) != text) return string.Empty;
			return plain;
		} catch (Exception) {
			return string.Empty;
		}
	}

	private static Aes CreateAes(string key)
	{
		if (key == null) key = string.Empty;
		byte[] keyBytes = Encoding.UTF8.GetBytes(key);
		Aes aes = Aes.Create();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		using (SHA256 sha = SHA256.Create()) {
			aes.Key = sha.ComputeHash(keyBytes);
		}
		using (MD5 md5 = MD5.Create()) {
			aes.IV = md5.ComputeHash(keyBytes);
		}
		return aes;
	}

	private static string ToUrlBase64(byte[] data)
	{
		return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
	}

	private static byte[] FromUrlBase64(string text)
	{
		// Only the URL-safe alphabet is accepted: a standard base64 text was not made here.
		for (int i = 0; i < text.Length; i++) {
			char c = text[i];
			bool ok = (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '_';
			if (!ok) return null;
		}
		if (text.Length % 4 == 1) return null;
		string b64 = text.Replace('-', '+').Replace('_', '/');
		b64 = b64.PadRight(b64.Length + (4 - b64.Length % 4) % 4, '=');
		return Convert.FromBase64String(b64);
	}
}
