/*
 * Encrypts strings to Base64 text and back with one lazily created Rijndael instance in ECB mode
 * with PKCS7 padding, reached through the lazily created static instance; each call makes a fresh
 * encryptor or decryptor from that shared algorithm.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class DataEncrypt{
	private const string DATA_ENCRYPT_KEY = "REPLACE_WITH_32_CHAR_DATA_KEY___";

	private static DataEncrypt _instance;
	private RijndaelManaged _encryptAlgorithm;

	public DataEncrypt(){
	}

	public static DataEncrypt instance{
		get{
			if(_instance == null){
				_instance = new DataEncrypt();
			}
			return _instance;
		}
	}

	private RijndaelManaged DataEncryptAlgorithm(){
		if(_encryptAlgorithm == null){
			_encryptAlgorithm = new RijndaelManaged();
			// The key is the UTF-8 bytes of the constant, so its encoded length must be a valid
			// Rijndael key size (16, 24 or 32 bytes) or this assignment throws.
			_encryptAlgorithm.Key = Encoding.UTF8.GetBytes(DATA_ENCRYPT_KEY);
			_encryptAlgorithm.Mode = CipherMode.ECB;
			_encryptAlgorithm.Padding = PaddingMode.PKCS7;
		}
		return _encryptAlgorithm;
	}

	public string EncryptData(string dataToEncrypt){
		byte[] bytes = Encoding.UTF8.GetBytes(dataToEncrypt);
		byte[] outBytes = DataEncryptAlgorithm().CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length);
		return System.Convert.ToBase64String(outBytes, 0, outBytes.Length);
	}

	public string DecryptData(string dataToDecrypt){
		byte[] bytes = System.Convert.FromBase64String(dataToDecrypt);
		byte[] outBytes = DataEncryptAlgorithm().CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length);
		return Encoding.UTF8.GetString(outBytes);
	}
}
