/*
 * Hashes data with MD5 and compares the digest byte by byte with hash; any length or byte mismatch
 * returns false.
 */
using System;
using System.Security.Cryptography;

namespace TunningModul
{
	/// <summary>
	/// Проверка MD5 ключа регистрации
	/// </summary>
	public class CalcMD5
	{
		public static bool verifyMd5Hash(byte[] data, byte[] hash)
		{
			byte[] dataHash = MD5.Create().ComputeHash(data);
			if (dataHash.Length != hash.Length) return false;
			for (int i = 0; i < dataHash.Length; i++)
			{
				if (dataHash[i] != hash[i]) return false;
			}
			return true;
		}
	}
}
