using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace Alriria.Core.Utility {
	/*	example use case
	*	
	* 		string cipherText = System.Convert.ToBase64String(AESEncryption.encrypt(data, password, salt));
	* 	
	* 		byte[] encryptedBytes = System.Convert.FromBase64String(cipherText);
	* 		string plainText = Encoding.ASCII.GetString(AESEncryption.decrypt(encryptedBytes, password, salt));
	* 	
	*/
	public class AESEncryption {


		public AESEncryption () {
	
		}
		
		//keySize is the keysize of the encryption algorithm in bits. 
		//We divide this by 8 within the code below to get the equivalent number of bytes.
		public static byte[] encrypt (byte[] plainData, string password, string salt, int keySize = 256){

			//Using the passed password, and a key derivation function, retrieve bytes to use as a Key for the encryption algorithm
			Rfc2898DeriveBytes keyDerivation = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt));
			
			//Set Rijndael symmetric encryption algorithm
			RijndaelManaged keyAlgorithm = new RijndaelManaged();
			// Padding stays at the default PKCS7 and the block size at 128 bits, so 20 plaintext
			// bytes become 32 ciphertext bytes.
			keyAlgorithm.Mode = CipherMode.CBC;
			// keySize / 8 bytes: 256 bits gives a 32-byte key. Rijndael accepts 128, 192 or 256
			// bits.
			keyAlgorithm.Key = keyDerivation.GetBytes(keySize / 8);

			//The IV comes from the same key derivation, so decrypt derives it again.
			keyAlgorithm.IV = keyDerivation.GetBytes(keyAlgorithm.BlockSize / 8);
			//encrypted data
			byte[] encryptedData;

			//Using our created symmetric key, encrypt the data passed into this function
			//First, create an ICryptoTransform instance storing the algos key and IV
			using ( ICryptoTransform encryptor = keyAlgorithm.CreateEncryptor(keyAlgorithm.Key, keyAlgorithm.IV) ) {
				//Create memory and crypto streams, passing data to be manipulated and transformation type
				using( MemoryStream memoryStream = new MemoryStream() ){
					// FlushFinalBlock must run before ToArray, or the padded last block would be
					// missing from the result.
					using( CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write) ){

					//Write all data to the crypto stream
					cryptoStream.Write(plainData, 0, plainData.Length);

					//pad and write the final block
					cryptoStream.FlushFinalBlock();

					//Stores encrypted bytes before returning
					encryptedData = memoryStream.ToArray();

					//closes the stream
					memoryStream.Close();
					cryptoStream.Close();
				}
			}
			}

			//Return encrypted stuff
			return encryptedData;
		}

		//same password will have deterministic data
		public static byte[] decrypt(byte[] cipherData, string password, string salt, int keySize = 256){


			//Using the passed password, and a key derivation function, retrieve bytes to use as a Key for the encryption algorithm
			Rfc2898DeriveBytes keyDerivation = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt));
			
			//Set Rijndael symmetric decryption algorithm
			RijndaelManaged keyAlgorithm = new RijndaelManaged();
			keyAlgorithm.Mode = CipherMode.CBC;
			// The password, salt and keySize must match the ones used to encrypt, or the key
			// differs and the padding check fails or the output is wrong.
			keyAlgorithm.Key = keyDerivation.GetBytes(keySize / 8);
			keyAlgorithm.IV = keyDerivation.GetBytes(keyAlgorithm.BlockSize / 8);
			
			//Write out decrypted bytes
			byte[] plainTextBytes = new byte[cipherData.Length];

			//Create decryptor from algo, similar to encryption above
			using ( ICryptoTransform decryptor = keyAlgorithm.CreateDecryptor(keyAlgorithm.Key, keyAlgorithm.IV) ) {
				//Create memory and crypto streams, passing data to be manipulated and transformation type
				using( MemoryStream memoryStream = new MemoryStream(cipherData) ){
					// The plaintext is never longer than the ciphertext, so the buffer is sized to
					// cipherData.Length. Bytes past the plaintext stay zero and are returned with
					// it.
					using( CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read) ){
					
					//Read encrypted data into our buffer array; one Read may return only part of it
					int read = 0, n;
					while ((n = cryptoStream.Read(plainTextBytes, read, plainTextBytes.Length - read)) > 0) read += n;
					
					//closes the stream
					memoryStream.Close();		
					cryptoStream.Close();
				}
			}
		}
			
		//we can now read our text again yay!
		return plainTextBytes;

		}
	}
}
