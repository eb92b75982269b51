using System.IO;
using System.Runtime.CompilerServices;

namespace lib.util {
	/// <summary>
	/// Adaptive Huffman provider for compression
	/// </summary>
	public class AdaptiveHuffmanProvider {
		private const	int			_bufferSize = 2048;

		private AdaptiveHuffmanProvider() {
		}

		/// <summary>
		/// Compress a stream and write it to the destination stream.
		/// </summary>
		/// <param name="from">The source stream.</param>
		/// <param name="to">The destination stream.</param>
		public static void Compress(
			Stream from,
			Stream to) {
			using (AdaptiveHuffmanStream compresionStream = new AdaptiveHuffmanStream(to, StreamDirection.Write)) {
				// Create buffer
				int bytesRead;
				byte[] buffer = new byte[_bufferSize];

				// Start compressing
				while ((bytesRead = from.Read(buffer, 0, _bufferSize)) > 0) {
					compresionStream.Write(buffer, 0, bytesRead);
				}
			}
		}

		/// <summary>
		/// Compress a stream and return the result in a memory stream.
		/// </summary>
		/// <param name="from">The source stream.</param>
		public static MemoryStream Compress(
			Stream from
			) {
			MemoryStream outStream = new MemoryStream();
			Compress(from, outStream);
			return outStream;
		}


		/// <summary>
		/// Compress a byte array and return the array.
		/// </summary>
		/// <param name="bytes">The bytes to compress.</param>
		public static byte[] Compress(
			byte[] bytes
			) {
			MemoryStream inStream = new MemoryStream(bytes);
			MemoryStream outStream = new MemoryStream();

			Compress(inStream, outStream);

			return outStream.ToArray();
		}

		/// <summary>
		/// Decompress a stream.
		/// </summary>
		/// <param name="from">The source stream.</param>
		/// <param name="to">The destination stream.</param>
		public static void Decompress(
			Stream from,
			Stream to) {
			using (AdaptiveHuffmanStream decompessionStream = new AdaptiveHuffmanStream(from, StreamDirection.Read)) {
				// Create buffer
				int bytesRead;
				byte[] buffer = new byte[_bufferSize];

				// Start decompressing
				while ((bytesRead = decompessionStream.Read(buffer, 0, _bufferSize)) > 0) {
					to.Write(buffer, 0, bytesRead);
				}
			}
		}

		/// <summary>
		/// Decompress a stream and return the result in a memory stream.
		/// </summary>
		/// <param name="compressedStream">The source stream to be decompressed</param>
		public static MemoryStream Decompress(
			Stream compressedStream
			) {
			MemoryStream stm = new MemoryStream();

			Decompress(compressedStream, stm);

			return stm;
		}

		/// <summary>
		/// Decompress a byte array and return the array.
		/// </summary>
		/// <param name="compressedBytes">The bytes to be decompressed</param>
		public static byte[] Decompress(
			byte[] compressedBytes
			) {
			MemoryStream inStream = new MemoryStream(compressedBytes);
			MemoryStream outStream = new MemoryStream();

			Decompress(inStream, outStream);

			return outStream.ToArray();
		}
	}
}
