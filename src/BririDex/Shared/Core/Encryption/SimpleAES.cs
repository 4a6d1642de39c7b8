using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using BririDex.Shared.Core.Diagnostics;

namespace BririDex.Shared.Core.Encryption {
	/// <summary>
	/// This is a simple implementation of the AES algorithm. The encryption methods allow for the passing of different IV's and Keys. Also, they take string data instead of byte data.
	/// </summary>
	public class SimpleAES {
		#region Class Variables
		/// <summary>
		/// Encryptor Key. This value should be stored in a secure location.
		/// </summary>
		protected byte[] m_byKey = null;

		/// <summary>
		/// Initialization Vector. This value can be passed in the clear.
		/// </summary>
		private byte[] m_byInitializationVector = null;

		/// <summary>
		/// CrypoTransform object for encrypting
		/// </summary>
		private ICryptoTransform m_oEncryptorTransform = null;

		/// <summary>
		/// CrypoTransform object for decrypting
		/// </summary>
		private ICryptoTransform m_oDecryptorTransform = null;

		/// <summary>
		/// UTF-8 Encoder
		/// </summary>
		private UTF8Encoding m_oUTFEncoder = null;
		#endregion

		#region Constructors
		public SimpleAES() {
			Logger.Trace("[SimpleAES:SimpleAES:1]");
		}

		/// <summary>
		/// Construcs a AESEncryptor object.
		/// </summary>
		/// <param name="byKey">The encryption Key.</param>
		/// <param name="byVector">The initialization vector</param>
		public SimpleAES(byte[] byKey, byte[] byVector) {
			Logger.Trace("[SimpleAES:SimpleAES:2]");

			Key = byKey;
			InitializationVector = byVector;
		}
		#endregion

		#region Properties
		/// <summary>
		/// This must be 32 bytes long.
		/// </summary>
		public byte[] Key {
			get { return m_byKey; }
			set {
				// Only a 32-byte key is accepted. Null or any other length throws and leaves the
				// current key unchanged.
				if (value != null && value.Length == 32) {
					m_byKey = value;
					// Rebuilds the transforms each time a key is set. Before the IV is set this
					// returns false and the transforms stay null.
					Initialize();
				} else {
					//always USE try/catch/throw
					throw new System.Exception("[SimpleAES] Key must be 32 bytes (256 bits) long.");
				}
			}
		}

		/// <summary>
		/// This must be 16 bytes long.
		/// </summary>
		public byte[] InitializationVector {
			get { return m_byInitializationVector; }
			set {
				// Only a 16-byte IV (one AES block) is accepted. Null or any other length throws.
				if (value != null && value.Length == 16) {
					m_byInitializationVector = value;
					Initialize();
				} else {
					//always USE try/catch/throw
					throw new System.Exception("[SimpleAES] Initialization Vector must be 16 bytes (128 bits) long.");
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// When changing the encryption Key or initialization vector, initialize must be called to reset the values
		/// </summary>
		/// <returns>True if initialized</returns>
		protected bool Initialize() {
			bool bInitialized = false;

			// Both key and IV must be set. Until then the transforms stay null, and
			// CheckInitialized throws on every encrypt or decrypt call.
			if (m_byKey != null && m_byInitializationVector != null) {
				RijndaelManaged simpleAES = new RijndaelManaged();

				// Set Cipher to use 256 bit key, Cipher block Chaining, and PKCS7 padding.
				simpleAES.Padding = PaddingMode.PKCS7;
				// CBC with PKCS7 padding. Ciphertext is always a whole number of 16-byte blocks: 5
				// bytes of UTF-8 encrypt to 16, and 16 bytes encrypt to 32.
				simpleAES.Mode = CipherMode.CBC;

				//Next, create the actual ICryptoTransform object to encrypt or decrypt
				m_oEncryptorTransform = simpleAES.CreateEncryptor(Key, InitializationVector);
				// The encryptor and decryptor are built once here and reused for every call.
				m_oDecryptorTransform = simpleAES.CreateDecryptor(Key, InitializationVector);

				// Instanciate a new UTF8 encoder to convert strings to byte arrays
				m_oUTFEncoder = new UTF8Encoding();

				bInitialized = true;
			}

			return bInitialized;
		}

		/// <summary>
		/// Used internally to determine if class has been properly intitialized.
		/// </summary>
		/// <exception cref="Exception">Thrown if Key or initialization vector is invalid.</exception>
		/// <returns>True if initialized</returns>
		protected bool CheckInitialized() {
			bool bInitialized = false;

			// Never returns false. Any failure throws instead, so callers can ignore the result.
			if (m_oEncryptorTransform != null && m_oDecryptorTransform != null && m_oUTFEncoder != null) {
				bInitialized = true;
			} else {
				//always USE try/catch/throw
				throw new System.Exception("[SimpleAES] Not properly initialized.");
			}

			return bInitialized;
		}

		/// <summary>
		/// This is a static function that can be used to generate an encryption key.
		/// </summary>
		/// <returns>A byte array key.</returns>
		public static byte[] GenerateEncryptionKey() {
			// With default settings the generated key is 32 bytes, which the Key setter accepts.
			RijndaelManaged simpleAES = new RijndaelManaged();
			simpleAES.GenerateKey();
			return simpleAES.Key;
		}

		/// <summary>
		/// This is a static function that can be used to generate an initialization vector.
		/// </summary>
		/// <returns>A byte array initialization vector.</returns>
		public static byte[] GenerateEncryptionInitializationVector() {
			RijndaelManaged simpleAES = new RijndaelManaged();
			simpleAES.GenerateIV();
			return simpleAES.IV;
		}

		/// <summary>
		/// Encrypt a string.
		/// </summary>
		/// <param name="TextValue">String value to encrypt.</param>
		/// <returns>String result of encryption.</returns>
		public string EncryptToString(string TextValue) {
			CheckInitialized();
			return ByteArrToString(Encrypt(TextValue));
		}

		public byte[] Encrypt(string TextValue) {
			CheckInitialized();

			// Translates our text value into a byte array.
			Byte[] bytes = m_oUTFEncoder.GetBytes(TextValue);

			// Used to stream the data in and out of the CryptoStream.
			MemoryStream memoryStream = new MemoryStream();

			/*
			 * We will have to write the unencrypted bytes to the stream,
			 * then read the encrypted result back from the stream.
			 */
			#region Write the encrypted value to the stream
			CryptoStream cryptStream = new CryptoStream(memoryStream, m_oEncryptorTransform, CryptoStreamMode.Write);
			cryptStream.Write(bytes, 0, bytes.Length);
			// FlushFinalBlock writes the padded last block. Without it the trailing bytes would be
			// missing from the stream.
			cryptStream.FlushFinalBlock();
			memoryStream.Position = 0;
			#endregion

			#region Read encrypted value back out of the stream
			byte[] encrypted = new byte[memoryStream.Length];
			memoryStream.Read(encrypted, 0, encrypted.Length);
			#endregion

			//Close both streams
			cryptStream.Close();
			memoryStream.Close();

			return encrypted;
		}

		/// <summary>
		/// Decrypt a previously encrytped string.
		/// </summary>
		/// <param name="EncryptedString">The encrypted string to decrypt.</param>
		/// <returns>A decrypted string.</returns>
		public string DecryptFromString(string EncryptedString) {
			CheckInitialized();
			return Decrypt(StrToByteArray(EncryptedString));
		}

		public string Decrypt(byte[] EncryptedValue) {
			CheckInitialized();

			#region Write the decrypted value to the stream
			MemoryStream decryptedStream = new MemoryStream();
			CryptoStream decryptStream = new CryptoStream(decryptedStream, m_oDecryptorTransform, CryptoStreamMode.Write);
			decryptStream.Write(EncryptedValue, 0, EncryptedValue.Length);
			// Throws a CryptographicException when the padding is bad, for example after a wrong
			// key or IV or a damaged input.
			decryptStream.FlushFinalBlock();
			decryptedStream.Position = 0;
			#endregion

			#region Read decrypted value from the stream.
			Byte[] decryptedBytes = new Byte[decryptedStream.Length];
			decryptedStream.Read(decryptedBytes, 0, decryptedBytes.Length);
			decryptedStream.Close();
			#endregion
			return m_oUTFEncoder.GetString(decryptedBytes);
		}

		/// <summary>
		/// Converts a string of 3 byte numbers into a byte array
		/// </summary>
		/// <param name="str">The encrypted string</param>
		/// <returns>The byte array</returns>
		protected byte[] StrToByteArray(string str) {
			// An empty string throws here. Null throws on the Length access.
			if (str.Length == 0) {
				//always USE try/catch/throw
				throw new System.Exception("Invalid string value in StrToByteArray");
			}

			byte val;
			// Every byte takes exactly three decimal digits. A length that is not a multiple of 3,
			// or a group over 255, fails in Substring or byte.Parse.
			byte[] byteArr = new byte[str.Length / 3];
			int i = 0;
			int j = 0;
			do {
				val = byte.Parse(str.Substring(i, 3));
				byteArr[j++] = val;
				i += 3;
			} while (i < str.Length);
			return byteArr;
		}

		/// <summary>
		/// Same comment as above.  Normal text seems to fail more regularly so the encrypted data is stored in a string of 3 byte pieces.  The StrtoByteArray function performs the reverse.
		/// </summary>
		/// <param name="byteArr">The encrypted array</param>
		/// <returns>A string of 3 byte values</returns>
		protected string ByteArrToString(byte[] byteArr) {
			byte val;
			string tempStr = string.Empty;
			// Each byte is zero-padded to three digits: 7 becomes "007", 42 becomes "042", 255
			// stays "255". StrToByteArray relies on this fixed width.
			for (int i = 0; i <= byteArr.GetUpperBound(0); i++) {
				val = byteArr[i];
				if (val < (byte)10)
					tempStr += "00" + val.ToString();
				else if (val < (byte)100)
					tempStr += "0" + val.ToString();
				else
					tempStr += val.ToString();
			}
			return tempStr;
		}
		#endregion
	}
}
