/*
 * A stream that compresses what is written to it, or decompresses what is read from it, with an
 * adaptive Huffman code over the 256 byte values and an end symbol. Both directions start from the
 * same tree (every symbol counted once) and update it the same way after each symbol, so no table
 * travels with the data. The nodes are kept in order of count; sibling nodes share an even/odd
 * pair of positions, so a node's position parity is its code bit. Closing a writing stream codes
 * the end symbol and pads the last byte with zero bits; the inner stream is never closed.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace lib.util {
	public enum StreamDirection {
		Read,
		Write
	}

	public class AdaptiveHuffmanStream : Stream {
		private const int SYMBOLS = 257;
		private const int END_SYMBOL = 256;
		// number of nodes; positions run from the lowest count to the root
		private const int NODES = 2 * SYMBOLS - 1;
		private const int ROOT = NODES - 1;

		private Stream m_inner;
		private StreamDirection m_direction;
		// count of each position, plus a sentinel above the root
		private int[] m_freq = new int[NODES + 1];
		// first child position of an internal node, or NODES + symbol for a leaf
		private int[] m_son = new int[NODES];
		// parent position of each position, then the position of each symbol's leaf at NODES + symbol
		private int[] m_parent = new int[NODES + SYMBOLS];
		private int[] m_code = new int[NODES];
		private int m_bitBuffer, m_bitCount;
		private bool m_isEnded;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AdaptiveHuffmanStream(Stream a_inner, StreamDirection a_direction) {
			m_inner = a_inner;
			m_direction = a_direction;
			for (int i = 0; i < SYMBOLS; i++) {
				m_freq[i] = 1;
				m_son[i] = i + NODES;
				m_parent[i + NODES] = i;
			}
			for (int i = 0, j = SYMBOLS; j < NODES; i += 2, j++) {
				m_freq[j] = m_freq[i] + m_freq[i + 1];
				m_son[j] = i;
				m_parent[i] = m_parent[i + 1] = j;
			}
			m_freq[NODES] = int.MaxValue;
		}

		public override bool CanRead { get { return m_direction == StreamDirection.Read; } }
		public override bool CanWrite { get { return m_direction == StreamDirection.Write; } }
		public override bool CanSeek { get { return false; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position {
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override long Seek(long a_offset, SeekOrigin a_origin) { throw new NotSupportedException(); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetLength(long a_length) { throw new NotSupportedException(); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Flush() {
			m_inner.Flush();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Write(byte[] a_buffer, int a_offset, int a_count) {
			if (m_direction != StreamDirection.Write || m_isEnded) {
				throw new NotSupportedException();
			}
			for (int i = a_offset; i < a_offset + a_count; i++) {
				encode(a_buffer[i]);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int Read(byte[] a_buffer, int a_offset, int a_count) {
			if (m_direction != StreamDirection.Read) {
				throw new NotSupportedException();
			}
			int l_read = 0;
			while (l_read < a_count && !m_isEnded) {
				int l_symbol = decode();
				if (l_symbol == END_SYMBOL) {
					m_isEnded = true;
				} else {
					a_buffer[a_offset + l_read++] = (byte)l_symbol;
				}
			}
			return l_read;
		}

		/// <summary>
		/// Ends a writing stream: codes the end symbol and writes the last partial byte.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool a_disposing) {
			if (a_disposing && m_direction == StreamDirection.Write && !m_isEnded) {
				encode(END_SYMBOL);
				if (m_bitCount > 0) {
					m_inner.WriteByte((byte)(m_bitBuffer << (8 - m_bitCount)));
				}
				m_isEnded = true;
				m_inner.Flush();
			}
			base.Dispose(a_disposing);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void encode(int a_symbol) {
			// collect the bits from the leaf up, then send them from the root down
			int l_depth = 0;
			for (int p = m_parent[a_symbol + NODES]; p != ROOT; p = m_parent[p]) {
				m_code[l_depth++] = p & 1;
			}
			while (l_depth > 0) {
				m_bitBuffer = (m_bitBuffer << 1) | m_code[--l_depth];
				if (++m_bitCount == 8) {
					m_inner.WriteByte((byte)m_bitBuffer);
					m_bitBuffer = m_bitCount = 0;
				}
			}
			update(a_symbol);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int decode() {
			int c = m_son[ROOT];
			while (c < NODES) {
				if (m_bitCount == 0) {
					m_bitBuffer = m_inner.ReadByte();
					if (m_bitBuffer < 0) {
						throw new EndOfStreamException("compressed data ends before its end symbol");
					}
					m_bitCount = 8;
				}
				c += (m_bitBuffer >> --m_bitCount) & 1;
				c = m_son[c];
			}
			update(c - NODES);
			return c - NODES;
		}

		/// <summary>
		/// Counts the symbol once more on its leaf and every node above it. A node whose count
		/// passes the next position's swaps places (with its subtree) with the last node of the
		/// lower count, which keeps the positions in order of count.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void update(int a_symbol) {
			int c = m_parent[a_symbol + NODES];
			while (true) {
				int k = ++m_freq[c];
				if (k > m_freq[c + 1]) {
					int l = c + 1;
					while (k > m_freq[l + 1]) {
						l++;
					}
					m_freq[c] = m_freq[l];
					m_freq[l] = k;
					int i = m_son[c];
					m_parent[i] = l;
					if (i < NODES) {
						m_parent[i + 1] = l;
					}
					int j = m_son[l];
					m_son[l] = i;
					m_parent[j] = c;
					if (j < NODES) {
						m_parent[j + 1] = c;
					}
					m_son[c] = j;
					c = l;
				}
				if (c == ROOT) {
					return;
				}
				c = m_parent[c];
			}
		}
	}
}
