/*
 * A FileStream that copies every byte written through Write or WriteByte to standard output before
 * writing it to the file.
 */
namespace lib.util {

	using System;
	using System.IO;
	using System.Runtime.CompilerServices;

	public class ConsoleFileStream : FileStream {

		private Stream stdoutStream;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConsoleFileStream (string a_file, FileMode a_mode)
			: base (a_file, a_mode) {
			// Standard output is opened once per instance and kept for all later writes.
			stdoutStream = System.Console.OpenStandardOutput();
			// finalizers still write at exit: standard output must not be finalized before them
			GC.SuppressFinalize(stdoutStream);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Write (byte[] array, int offset, int count) {
			stdoutStream.Write (array, offset, count);
			base.Write (array, offset, count);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void WriteByte (byte value) {
			stdoutStream.WriteByte (value);
			base.WriteByte (value);
		}

	}
}
