/*
 * Compresses and decompresses byte streams as raw DEFLATE data, either by wrapping a stream or by
 * copying one stream into another in fixed-size chunks. The wrappers always leave the underlying
 * stream open, so callers keep ownership of both streams and must close them.
 */
using System.IO;
using System.IO.Compression;

namespace lib.util
{
	/// <summary>
	/// Encapsulates the stream compression logic.
	/// Uses DeflateStream to execute the compression.
	/// </summary>
	public class ZipCompression
	{
		private const int BufferSize = 2000;
		
		public static Stream compressStream(Stream a_output)
		{
			return new DeflateStream(a_output, CompressionMode.Compress, true);
		}
		public static Stream decompressStream(Stream a_output) { 
			return new DeflateStream(a_output, CompressionMode.Decompress, true);
		}
		
		
		/// <summary>
		/// Compress a stream and write the output to another stream.
		/// </summary>
		public static void Compress(Stream a_input, Stream a_output)
		{			
			// Disposing the wrapper writes the final compressed block, so a_output is incomplete
			// until this block ends. Example: a 4500-byte input is read as 2000, 2000 and 500
			// bytes, then Read returns 0 and the loop stops.
			using (Stream temp = compressStream(a_output) ) {
				int numRead;												
				byte[] buffer = new byte[BufferSize];
				while( (numRead=a_input.Read(buffer, 0, BufferSize) ) > 0) {
					temp.Write(buffer, 0, numRead );																																				
				}		
				temp.Close();
			}			
		}
		
		/// <summary>
		/// Decompress a stream and write the output to another stream.
		/// </summary>
		public static void Decompress(Stream a_input, Stream a_output)
		{			
			using (Stream temp = decompressStream(a_input) ) {
				int numRead;												
				byte[] buffer = new byte[BufferSize];
				while( (numRead=temp.Read(buffer, 0, BufferSize) ) > 0) {
					a_output.Write(buffer, 0, numRead );																																				
				}		
				temp.Close();
			}		
		}
	}
	
}
