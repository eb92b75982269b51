/*
 * The wire members of Library: what the remoting proxies, the broadcast channel and the login send.
 * serializeToByteArray runs BinaryFormatter, then (compressed) raw Deflate through ZipCompression,
 * then (encrypted) BlowfishCBC keyed by AppInfo.CurrentEncryptionKey; deserializeFromByteArray undoes
 * the steps in reverse with the same flags. null travels as a zero-length array. The encrypted form
 * is the 4-byte little-endian plain length, the plain bytes and zero padding to a whole block, all
 * enciphered with a fresh cipher (IV 0) per message, so any length round-trips.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using lib.info;

namespace lib.util {
	public static partial class Library {

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] serializeToByteArray(object a_obj, bool a_compressed, bool a_encrypted) {
			if (a_obj == null) {
				return new byte[0];
			}
			MemoryStream l_stream = new MemoryStream();
			new BinaryFormatter().Serialize(l_stream, a_obj);
			byte[] l_data = l_stream.ToArray();
			if (a_compressed) {
				l_data = compressByteArray(l_data);
			}
			if (a_encrypted) {
				l_data = encryptBlock(createCipher(), l_data, true);
			}
			return l_data;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static object deserializeFromByteArray(byte[] a_data, bool a_compressed, bool a_encrypted) {
			if (a_data == null || a_data.Length == 0) {
				return null;
			}
			byte[] l_data = a_data;
			if (a_encrypted) {
				l_data = decryptBlock(createCipher(), l_data);
			}
			if (a_compressed) {
				l_data = decompressByteArray(l_data);
			}
			return new BinaryFormatter().Deserialize(new MemoryStream(l_data));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void compressStream(Stream a_input, MemoryStream a_output) {
			ZipCompression.Compress(a_input, a_output);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void decompressStream(Stream a_input, MemoryStream a_output) {
			ZipCompression.Decompress(a_input, a_output);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] compressByteArray(byte[] a_data) {
			MemoryStream l_output = new MemoryStream();
			compressStream(new MemoryStream(a_data), l_output);
			return l_output.ToArray();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] decompressByteArray(byte[] a_data) {
			MemoryStream l_output = new MemoryStream();
			decompressStream(new MemoryStream(a_data), l_output);
			return l_output.ToArray();
		}

		/// <summary>
		/// Login token: the data enciphered with the key (Blowfish CBC, zero padded) as Base64 in ASCII
		/// bytes, so the caller's Encoding.ASCII.GetString keeps it whole and the server can repeat it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] encryptBytes(byte[] a_key, byte[] a_data) {
			BlowfishCBC l_cipher = new BlowfishCBC(a_key, 0, Math.Min(a_key.Length, 56));
			return Encoding.ASCII.GetBytes(Convert.ToBase64String(encryptBlock(l_cipher, a_data, false)));
		}

		/// <summary>
		/// Base64 of the hash (a HashAlgorithm name such as "SHA1", chosen by the server) of "user:password".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string encryptPassword(string a_hash_method, string a_user, string a_password) {
			HashAlgorithm l_hash = HashAlgorithm.Create(a_hash_method);
			if (l_hash == null) {
				throw new ArgumentException("unknown hash method " + a_hash_method);
			}
			return Convert.ToBase64String(l_hash.ComputeHash(Encoding.UTF8.GetBytes(a_user + ":" + a_password)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int convertByteArrayToInt(byte[] a_data) {
			return BitConverter.ToInt32(a_data, 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] convertIntToByteArray(int a_value) {
			return BitConverter.GetBytes(a_value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string convertByteArrayToString(byte[] a_data) {
			return Encoding.ASCII.GetString(a_data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static BlowfishCBC createCipher() {
			byte[] l_key = Encoding.UTF8.GetBytes(AppInfo.CurrentEncryptionKey);
			return new BlowfishCBC(l_key, 0, Math.Min(l_key.Length, 56));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static byte[] encryptBlock(BlowfishCBC a_cipher, byte[] a_data, bool a_with_length) {
			int l_start = a_with_length ? 4 : 0;
			byte[] l_block = new byte[(l_start + a_data.Length + 7) & ~7];
			if (a_with_length) {
				convertIntToByteArray(a_data.Length).CopyTo(l_block, 0);
			}
			a_data.CopyTo(l_block, l_start);
			a_cipher.Encrypt(l_block, 0, l_block, 0, l_block.Length);
			return l_block;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static byte[] decryptBlock(BlowfishCBC a_cipher, byte[] a_data) {
			byte[] l_block = (byte[])a_data.Clone();
			a_cipher.Decrypt(l_block, 0, l_block, 0, l_block.Length);
			int l_length = l_block.Length < 8 ? -1 : convertByteArrayToInt(l_block);
			if (l_block.Length % 8 != 0 || l_length < 0 || l_length > l_block.Length - 4 || l_length + 4 <= l_block.Length - 8) {
				throw new CryptographicException("encrypted data does not decrypt with the current key");
			}
			byte[] l_data = new byte[l_length];
			Array.Copy(l_block, 4, l_data, 0, l_length);
			return l_data;
		}
	}
}
