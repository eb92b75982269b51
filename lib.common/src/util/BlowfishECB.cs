/*
 * Blowfish in electronic code book mode: the key schedule and single-block encryption and
 * decryption that BlowfishCBC builds on. The initial P-array and S-boxes are the standard ones,
 * the fractional hexadecimal digits of pi in order (P1..P18, then S1..S4); they are computed once
 * at first use with Machin's formula, pi = 16 atan(1/5) - 4 atan(1/239), in 32-bit fixed point.
 */
namespace lib.util {
	using System;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Blowfish encryption in ECB mode.
	/// </summary>
	public class BlowfishECB {
		private const int PBOX_ENTRIES = 18;
		private const int SBOX_ENTRIES = 256;
		// 32-bit words of pi's fraction the boxes take, plus guard words for rounding
		private const int PI_WORDS = PBOX_ENTRIES + 4 * SBOX_ENTRIES;
		private const int PI_GUARD = 3;

		private static uint[] s_pi;

		protected uint[] m_pbox, m_sbox1, m_sbox2, m_sbox3, m_sbox4;
		// scratch block for EncryptBlock/DecryptBlock of derived classes
		protected byte[] m_block = new byte[8];
		// weak key test result: -1 not tested, 0 no, 1 yes (a key is weak when an S-box repeats an entry)
		protected int m_nIsWeakKey = -1;

		/// <summary>Create a cipher with the given key; a null key leaves the boxes for the caller to fill (Clone).</summary>
		/// <param name="key">The buffer with the key (at least nOfs+nLen bytes).</param>
		/// <param name="nOfs">The index of the first key byte.</param>
		/// <param name="nLen">#of key bytes. Must be in [4..56].</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BlowfishECB(byte[] key, int nOfs, int nLen) {
			if (key == null) {
				return;
			}
			uint[] l_pi = getPi();
			m_pbox = new uint[PBOX_ENTRIES];
			Array.Copy(l_pi, 0, m_pbox, 0, PBOX_ENTRIES);
			m_sbox1 = copyBox(l_pi, 0);
			m_sbox2 = copyBox(l_pi, 1);
			m_sbox3 = copyBox(l_pi, 2);
			m_sbox4 = copyBox(l_pi, 3);

			// xor the key, taken cyclically as big-endian words, into the P-array
			int l_pos = 0;
			for (int i = 0; i < PBOX_ENTRIES; i++) {
				uint l_word = 0;
				for (int j = 0; j < 4; j++) {
					l_word = (l_word << 8) | key[nOfs + l_pos];
					l_pos = (l_pos + 1) % nLen;
				}
				m_pbox[i] ^= l_word;
			}

			// replace every box entry, in order, by the chained encryption of the zero block
			uint l_hi = 0, l_lo = 0;
			foreach (uint[] l_box in new uint[][] { m_pbox, m_sbox1, m_sbox2, m_sbox3, m_sbox4 }) {
				for (int i = 0; i < l_box.Length; i += 2) {
					EncryptBlock(l_hi, l_lo, out l_hi, out l_lo);
					l_box[i] = l_hi;
					l_box[i + 1] = l_lo;
				}
			}
		}

		/// <summary>Encrypt one block (two big-endian halves) in ECB mode.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EncryptBlock(uint unHi, uint unLo, out uint unOutHi, out uint unOutLo) {
			uint l = unHi, r = unLo;
			for (int i = 0; i < 16; i += 2) {
				l ^= m_pbox[i];
				r ^= round(l);
				r ^= m_pbox[i + 1];
				l ^= round(r);
			}
			unOutHi = r ^ m_pbox[17];
			unOutLo = l ^ m_pbox[16];
		}

		/// <summary>Decrypt one block (two big-endian halves) in ECB mode.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DecryptBlock(uint unHi, uint unLo, out uint unOutHi, out uint unOutLo) {
			uint l = unHi, r = unLo;
			for (int i = 17; i > 1; i -= 2) {
				l ^= m_pbox[i];
				r ^= round(l);
				r ^= m_pbox[i - 1];
				l ^= round(r);
			}
			unOutHi = r ^ m_pbox[0];
			unOutLo = l ^ m_pbox[1];
		}

		/// <summary>Wipe the key material.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Invalidate() {
			foreach (uint[] l_box in new uint[][] { m_pbox, m_sbox1, m_sbox2, m_sbox3, m_sbox4 }) {
				if (l_box != null) {
					Array.Clear(l_box, 0, l_box.Length);
				}
			}
			Array.Clear(m_block, 0, m_block.Length);
		}

		/// <summary>Clone this object to create a new working copy.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object Clone() {
			BlowfishECB n = new BlowfishECB(null, 0, 0);
			n.m_pbox = (uint[])m_pbox.Clone();
			n.m_sbox1 = (uint[])m_sbox1.Clone();
			n.m_sbox2 = (uint[])m_sbox2.Clone();
			n.m_sbox3 = (uint[])m_sbox3.Clone();
			n.m_sbox4 = (uint[])m_sbox4.Clone();
			n.m_block = (byte[])m_block.Clone();
			n.m_nIsWeakKey = m_nIsWeakKey;
			return n;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private uint round(uint a_half) {
			return ((m_sbox1[a_half >> 24] + m_sbox2[(a_half >> 16) & 0xff]) ^ m_sbox3[(a_half >> 8) & 0xff]) + m_sbox4[a_half & 0xff];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static uint[] copyBox(uint[] a_pi, int a_index) {
			uint[] l_box = new uint[SBOX_ENTRIES];
			Array.Copy(a_pi, PBOX_ENTRIES + a_index * SBOX_ENTRIES, l_box, 0, SBOX_ENTRIES);
			return l_box;
		}

		/// <summary>
		/// The first PI_WORDS 32-bit words of pi's fraction, computed once.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static uint[] getPi() {
			lock (typeof(BlowfishECB)) {
				if (s_pi == null) {
					// word 0 is the integer part, words 1.. the fraction
					uint[] l_pi = new uint[1 + PI_WORDS + PI_GUARD];
					addArcTan(l_pi, 5, 16);
					uint[] l_part = new uint[l_pi.Length];
					addArcTan(l_part, 239, 4);
					subtract(l_pi, l_part);
					uint[] l_words = new uint[PI_WORDS];
					Array.Copy(l_pi, 1, l_words, 0, PI_WORDS);
					s_pi = l_words;
				}
				return s_pi;
			}
		}

		/// <summary>a_sum += a_factor * atan(1/a_x), by the series sum (-1)^k / ((2k+1) x^(2k+1)).</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void addArcTan(uint[] a_sum, uint a_x, uint a_factor) {
			uint[] l_power = new uint[a_sum.Length];
			uint[] l_term = new uint[a_sum.Length];
			l_power[0] = a_factor;
			divide(l_power, l_power, a_x);
			for (uint k = 0; !isZero(l_power); k++) {
				divide(l_power, l_term, 2 * k + 1);
				if (k % 2 == 0) {
					add(a_sum, l_term);
				} else {
					subtract(a_sum, l_term);
				}
				divide(l_power, l_power, a_x * a_x);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void divide(uint[] a_value, uint[] a_result, uint a_divisor) {
			ulong l_rest = 0;
			for (int i = 0; i < a_value.Length; i++) {
				ulong l_part = (l_rest << 32) | a_value[i];
				a_result[i] = (uint)(l_part / a_divisor);
				l_rest = l_part % a_divisor;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void add(uint[] a_sum, uint[] a_value) {
			ulong l_carry = 0;
			for (int i = a_sum.Length - 1; i >= 0; i--) {
				l_carry += (ulong)a_sum[i] + a_value[i];
				a_sum[i] = (uint)l_carry;
				l_carry >>= 32;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void subtract(uint[] a_sum, uint[] a_value) {
			long l_borrow = 0;
			for (int i = a_sum.Length - 1; i >= 0; i--) {
				long l_diff = (long)a_sum[i] - a_value[i] - l_borrow;
				l_borrow = l_diff < 0 ? 1 : 0;
				a_sum[i] = (uint)l_diff;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool isZero(uint[] a_value) {
			foreach (uint l_word in a_value) {
				if (l_word != 0) {
					return false;
				}
			}
			return true;
		}
	}
}
