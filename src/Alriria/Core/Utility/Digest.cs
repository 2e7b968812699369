/*
 * Computes a keyed HMAC-SHA1 digest and returns it as hex.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

namespace Alriria.Core.Utility {
	public class Digest {
		
		public Digest () {
		}

		public static string computeHMACSHA1(byte[] data, string key) {
			HMACSHA1 hmacsha1 = new HMACSHA1(Encoding.UTF8.GetBytes(key));

			byte[] bytes = hmacsha1.ComputeHash(data);
			// With hyphens removed, the 20 hash bytes become 40 uppercase hex characters.
			return System.BitConverter.ToString(bytes).Replace("-", string.Empty);
		}
	}
}
