/*
 * The remoting payload format and its primitives: Library's serializer for each compressed /
 * encrypted combination, the Blowfish cipher, Deflate and the adaptive Huffman coder.
 */
using System;
using System.IO;
using System.Text;
using lib.info;
using lib.util;
using Xunit;

namespace tests
{
	/// <summary>
	/// Each test builds its input in memory and checks that the data round-trips, or that outputs
	/// match or differ for the same or changed inputs.
	/// </summary>
	public class WireTests
	{
		/// <summary>
		/// Byte i is character i mod 18 of the 18-character text plus i / 500; for example, i = 520
		/// gives 't' + 1 = 'u'. The repetition is what lets the compression tests expect smaller
		/// output.
		/// </summary>
		static byte[] sample(int a_length)
		{
			byte[] l_data = new byte[a_length];
			for (int i = 0; i < a_length; i++) l_data[i] = (byte)("compressible text " [i % 18] + i / 500);
			return l_data;
		}

		[Theory]
		[InlineData(false, false)]
		[InlineData(true, false)]
		[InlineData(false, true)]
		[InlineData(true, true)]
		public void serializer_round_trips_null_and_every_length(bool a_compressed, bool a_encrypted)
		{
			// The key lives in a static that the encrypted cases read, so each test sets it first.
			AppInfo.CurrentEncryptionKey = "session-key-1";
			byte[] l_empty = Library.serializeToByteArray(null, a_compressed, a_encrypted);
			Assert.Empty(l_empty);
			Assert.Null(Library.deserializeFromByteArray(l_empty, a_compressed, a_encrypted));
			// payloads of 17 lengths in a row cover every remainder of the 8-byte cipher block
			for (int n = 0; n <= 16; n++)
			{
				// Assert.Equal compares the object arrays element by element, so the byte array
				// must come back with equal content, not as the same instance.
				object[] l_call = { "user", sample(n), n };
				byte[] l_wire = Library.serializeToByteArray(l_call, a_compressed, a_encrypted);
				// Whatever n is, the encrypted output must fill whole 8-byte blocks.
				if (a_encrypted) Assert.Equal(0, l_wire.Length % 8);
				object[] l_back = (object[])Library.deserializeFromByteArray(l_wire, a_compressed, a_encrypted);
				Assert.Equal(l_call, l_back);
			}
		}

		[Fact]
		public void encrypted_payload_hides_its_text_and_fails_under_another_key()
		{
			AppInfo.CurrentEncryptionKey = "session-key-1";
			byte[] l_wire = Library.serializeToByteArray("visible words", false, true);
			Assert.DoesNotContain("visible words", Encoding.ASCII.GetString(l_wire));
			AppInfo.CurrentEncryptionKey = "session-key-2";
			// Any exception type passes; what is checked is that the wrong key does not decode
			// quietly.
			Assert.ThrowsAny<Exception>(() => Library.deserializeFromByteArray(l_wire, false, true));
		}

		[Fact]
		public void login_token_is_ascii_and_repeatable_on_the_server()
		{
			// The same arguments must give the same string, and a different user name must give a
			// different one.
			string l_pwd = Library.encryptPassword("SHA1", "amy", "secret");
			Assert.Equal(l_pwd, Library.encryptPassword("SHA1", "amy", "secret"));
			Assert.NotEqual(l_pwd, Library.encryptPassword("SHA1", "bob", "secret"));
			byte[] l_data = Encoding.ASCII.GetBytes("2026-01-02 10:00:00:SHA1:guid:HK:amy");
			byte[] l_token = Library.encryptBytes(Encoding.ASCII.GetBytes(l_pwd), l_data);
			// the client sends Encoding.ASCII.GetString of the token: it must survive that
			Assert.Equal(l_token, Encoding.ASCII.GetBytes(Encoding.ASCII.GetString(l_token)));
			Assert.Equal(l_token, Library.encryptBytes(Encoding.ASCII.GetBytes(l_pwd), l_data));
			Assert.NotEqual(l_token, Library.encryptBytes(Encoding.ASCII.GetBytes("NO_PWD"), l_data));
		}

		[Fact]
		public void BlowfishCBC_matches_the_published_vector_and_chains_across_calls()
		{
			// all-zero key and block: the first CBC block with IV 0 is the plain Blowfish vector
			byte[] l_block = new byte[8];
			new BlowfishCBC(new byte[8], 0, 8).Encrypt(l_block, 0, l_block, 0, 8);
			Assert.Equal("4E-F9-97-45-61-98-DD-78", BitConverter.ToString(l_block));

			byte[] l_key = Encoding.ASCII.GetBytes("some key");
			byte[] l_plain = sample(32);
			byte[] l_whole = new byte[32], l_split = new byte[32];
			new BlowfishCBC(l_key, 0, l_key.Length).Encrypt(l_plain, 0, l_whole, 0, 32);
			BlowfishCBC l_cipher = new BlowfishCBC(l_key, 0, l_key.Length);
			l_cipher.Encrypt(l_plain, 0, l_split, 0, 16);
			// Two 16-byte calls on one instance must equal one 32-byte call, so the instance
			// carries the chaining block from one call into the next.
			l_cipher.Encrypt(l_plain, 16, l_split, 16, 16);
			Assert.Equal(l_whole, l_split);

			BlowfishCBC l_decipher = new BlowfishCBC(l_key, 0, l_key.Length);
			// Decrypt works in place here, returns the byte count, and starts from a fresh
			// instance so its chain matches the one used for encryption.
			Assert.Equal(32, l_decipher.Decrypt(l_whole, 0, l_whole, 0, 32));
			Assert.Equal(l_plain, l_whole);
		}

		[Fact]
		public void ZipCompression_round_trips_a_stream()
		{
			byte[] l_plain = sample(5000);
			MemoryStream l_packed = new MemoryStream();
			ZipCompression.Compress(new MemoryStream(l_plain), l_packed);
			Assert.True(l_packed.Length < l_plain.Length);
			// The stream is rewound after writing so Decompress reads from its first byte.
			l_packed.Position = 0;
			MemoryStream l_back = new MemoryStream();
			ZipCompression.Decompress(l_packed, l_back);
			Assert.Equal(l_plain, l_back.ToArray());
		}

		[Fact]
		public void AdaptiveHuffmanProvider_round_trips_bytes_and_streams()
		{
			// An empty input must round-trip to an empty output.
			Assert.Empty(AdaptiveHuffmanProvider.Decompress(AdaptiveHuffmanProvider.Compress(new byte[0])));
			byte[] l_plain = sample(5000);
			byte[] l_packed = AdaptiveHuffmanProvider.Compress(l_plain);
			Assert.True(l_packed.Length < l_plain.Length);
			Assert.Equal(l_plain, AdaptiveHuffmanProvider.Decompress(l_packed));
			// the stream form hands back its output stream still open
			MemoryStream l_stream = AdaptiveHuffmanProvider.Compress(new MemoryStream(l_plain));
			// It is rewound so Decompress reads the returned stream from its first byte.
			l_stream.Position = 0;
			Assert.Equal(l_plain, AdaptiveHuffmanProvider.Decompress(l_stream).ToArray());
		}
	}
}
