/*
 * Encrypts and decrypts bytes with Blowfish in cipher block chaining, keeping the 64-bit chaining
 * value as two 32-bit halves, m_ivHi and m_ivLo. SetIV or the IV property seeds that value. Each
 * Encrypt or Decrypt call chains its blocks through it and leaves the last ciphertext block in it,
 * so consecutive calls continue one chain. EncryptBlock and DecryptBlock send a single block
 * through those same methods via the inherited m_block buffer. Clone deep-copies the boxes and the
 * chaining value so another thread can work on its own copy.
 */
namespace lib.util {
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Blowfish encryption in CBC (cyclic block chaining) mode.
	///
	/// the methods from BlowfishECB not redefined here but used by
	/// this class work with ECB mode; after a CBC block op (Encrypt
	/// or Decrypt), ::Invalidate() must be called to reset the CBC
	/// buffers.
	/// the Encrypt and Decrypt methods here must be used to use
	/// CBC mode.
	/// </summary>
	public class BlowfishCBC : BlowfishECB {

		/// <value>Get/Set the IV (initialisation vector).</value>
		public byte[] IV {
			// Returns a fresh 8-byte array on each read, so changing it does not alter the
			// chaining value; reading it after Encrypt gives the last ciphertext block.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { byte[] b=new byte[8]; GetIV(b, 0); return b; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { SetIV(value, 0); }
		}

		// the "feedback" data for CBC mode
		private uint m_ivHi, m_ivLo;

		/// <summary>
		/// Packs 8 bytes big-endian into the two halves: bytes 01 02 03 04 05 06 07 08 give m_ivHi
		/// 0x01020304 and m_ivLo 0x05060708. buf needs at least nOfs+8 bytes, or the indexing
		/// throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetIV (byte[] buf, int nOfs) {
			m_ivHi=((uint)buf[nOfs]<<24) | ((uint)buf[nOfs+1]<<16) | ((uint)buf[nOfs+2]<<8) | (uint)buf[nOfs+3];
			m_ivLo=((uint)buf[nOfs+4]<<24)|((uint)buf[nOfs+5]<<16)|((uint)buf[nOfs+6]<<8)|(uint)buf[nOfs+7];
		}
		/// <summary>
		/// Does the reverse of SetIV, writing the halves back as 8 big-endian bytes starting at
		/// nOfs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetIV (byte[] buf, int nOfs) {
			uint hi=m_ivHi, lo=m_ivLo;
			buf[nOfs++]=(byte)(hi>>24);
			buf[nOfs++]=(byte)(hi>>16);
			buf[nOfs++]=(byte)(hi>>8);
			buf[nOfs++]=(byte)hi;
			buf[nOfs++]=(byte)(lo>>24);
			buf[nOfs++]=(byte)(lo>>16);
			buf[nOfs++]=(byte)(lo>>8);
			buf[nOfs]=(byte)lo;
		}


		/// <summary>Create a BlowfishCBC cipher with the given key.</summary>
		/// <param name="buf">The buffer with the key (at least nOfs+nLen bytes).</param>
		/// <param name="nOfs">Then index of the first key byte.</param>
		/// <param name="nLen">#of key bytes. Must be in [4..56].</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BlowfishCBC (byte[] key,int nOfs,int nLen) : base(key, nOfs, nLen) { }
		/// <summary>
		/// Clone uses this key-less constructor and then overwrites the boxes and buffer with
		/// copies.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BlowfishCBC () : base (null, 0, 0) {	}

		/// <summary>
		/// Invalidate all internal state <b>including</b> the key, CBC feedback and IV.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public new void Invalidate () { base.Invalidate();  m_ivHi=m_ivLo=0; }

		/// <summary>
		/// Encrypt 1 block in CBC mode.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EncryptBlock (uint unHi,uint unLo, out uint unOutHi, out uint unOutLo) {
			// Goes through the CBC Encrypt, so the block is chained with the current feedback and
			// then replaces it. The 8 bytes are staged in m_block, an instance buffer reused on
			// every call, so each thread needs its own instance (see Clone).
			byte[] block=m_block;
			block[0]=(byte)(unHi>>24);
			block[1]=(byte)(unHi>>16);
			block[2]=(byte)(unHi>>8);
			block[3]=(byte)unHi;
			block[4]=(byte)(unLo>>24);
			block[5]=(byte)(unLo>>16);
			block[6]=(byte)(unLo>>8);
			block[7]=(byte)unLo;
			Encrypt(block,0,block,0,8);
			unOutHi=((uint)block[0]<<24) | ((uint)block[1]<<16) | ((uint)block[2]<<8) | (uint) block[3];
			unOutLo=((uint)block[4]<<24) | ((uint)block[5]<<16) | ((uint)block[6]<<8) | (uint) block[7];
		}

		/// <summary>
		/// Decrypt 1 block in CBC mode.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DecryptBlock (uint unHi,uint unLo, out uint unOutHi, out uint unOutLo) {
			// Stages the block the same way as EncryptBlock; after decryption the input block
			// becomes the new feedback.
			byte[] block=m_block;
			block[0]=(byte)(unHi>>24);
			block[1]=(byte)(unHi>>16);
			block[2]=(byte)(unHi>>8);
			block[3]=(byte)unHi;
			block[4]=(byte)(unLo>>24);
			block[5]=(byte)(unLo>>16);
			block[6]=(byte)(unLo>>8);
			block[7]=(byte)unLo;
			Decrypt(block,0,block,0,8);
			unOutHi=((uint)block[0]<<24) | ((uint)block[1]<<16) | ((uint)block[2]<<8) | (uint) block[3];
			unOutLo=((uint)block[4]<<24) | ((uint)block[5]<<16) | ((uint)block[6]<<8) | (uint) block[7];
		}


		/// <summary>
		/// Encrypt a number of bytes in CBC (chained block cipher) mode.
		/// A trailing number of less than 8 bytes is not encrypted.
		/// The total number of encrypted bytes is returned.
		/// </summary>
		/// <param name="dataIn">  array to encrypt from</param>
		/// <param name="nCount">in bytes, must be a muliple of 8. Trailing bytes are not encrypted.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Encrypt (byte[] dataIn,int nPosIn,byte[] dataOut,int nPosOut,int nCount) {
			uint[] sbox1=m_sbox1, sbox2=m_sbox2,  sbox3=m_sbox3,  sbox4=m_sbox4,  pbox=m_pbox;
			uint  key0=pbox[0],  key1=pbox[1],  key2=pbox[2],  key3=pbox[3],  key4=pbox[4],
							key5=pbox[5],  key6=pbox[6],  key7=pbox[7],  key8=pbox[8],  key9=pbox[9],
							key10=pbox[10],  key11=pbox[11],  key12=pbox[12],  key13=pbox[13],  key14=pbox[14],
							key15=pbox[15],  key16=pbox[16],  key17=pbox[17];
			// Chaining starts from the stored feedback. After each block, l and r hold that
			// block's ciphertext, which the next block XORs in.
			uint l=m_ivHi, r=m_ivLo, w;
			// Drops any partial block: an nCount of 13 becomes 8, so only 8 bytes are processed
			// and 8 is returned, and the other 5 output bytes are left untouched.
			nCount &= ~7;
			int n=nPosIn + nCount;
			for (; nPosIn<n; ) {
				// XORs the plaintext, read big-endian, into the previous ciphertext (or the IV).
				// All 8 input bytes are read before any output byte is written, so dataIn and
				// dataOut may be the same array at the same offset.
				l ^= ((uint)dataIn[nPosIn]<<24) | ((uint)dataIn[nPosIn+1]<<16) | ((uint)dataIn[nPosIn+2]<<8) | ((uint)dataIn[nPosIn+3]);
				r ^= ((uint)dataIn[nPosIn+4]<<24) | ((uint)dataIn[nPosIn+5]<<16) | ((uint)dataIn[nPosIn+6]<<8) | ((uint)dataIn[nPosIn+7]);
				nPosIn+=8;
				l ^= key0;
	// Each line is one Feistel round. By C# precedence the expression is ((S1+S2)^S3)+S4 over the
	// four bytes of one half, then XORed with the round subkey into the other half.
	r^=(sbox1[l>>24]+sbox2[(l>>16)&0xff]^sbox3[(l>>8)&0xff])+sbox4[l&0xff]^key1;
	l^=(sbox1[r>>24]+sbox2[(r>>16)&0xff]^sbox3[(r>>8)&0xff])+sbox4[r&0xff]^key2;
	r^=(sbox1[l>>24]+sbox2[(l>>16)&0xff]^sbox3[(l>>8)&0xff])+sbox4[l&0xff]^key3;
	l^=(sbox1[r>>24]+sbox2[(r>>16)&0xff]^sbox3[(r>>8)&0xff])+sbox4[r&0xff]^key4;
	r^=(sbox1[l>>24]+sbox2[(l>>16)&0xff]^sbox3[(l>>8)&0xff])+sbox4[l&0xff]^key5;
	l^=(sbox1[r>>24]+sbox2[(r>>16)&0xff]^sbox3[(r>>8)&0xff])+sbox4[r&0xff]^key6;
	r^=(sbox1[l>>24]+sbox2[(l>>16)&0xff]^sbox3[(l>>8)&0xff])+sbox4[l&0xff]^key7;
	l^=(sbox1[r>>24]+sbox2[(r>>16)&0xff]^sbox3[(r>>8)&0xff])+sbox4[r&0xff]^key8;
	r^=(sbox1[l>>24]+sbox2[(l>>16)&0xff]^sbox3[(l>>8)&0xff])+sbox4[l&0xff]^key9;
	l^=(sbox1[r>>24]+sbox2[(r>>16)&0xff]^sbox3[(r>>8)&0xff])+sbox4[r&0xff]^key10;
	r^=(sbox1[l>>24]+sbox2[(l>>16)&0xff]^sbox3[(l>>8)&0xff])+sbox4[l&0xff]^key11;
	l^=(sbox1[r>>24]+sbox2[(r>>16)&0xff]^sbox3[(r>>8)&0xff])+sbox4[r&0xff]^key12;
	r^=(sbox1[l>>24]+sbox2[(l>>16)&0xff]^sbox3[(l>>8)&0xff])+sbox4[l&0xff]^key13;
	l^=(sbox1[r>>24]+sbox2[(r>>16)&0xff]^sbox3[(r>>8)&0xff])+sbox4[r&0xff]^key14;
	r^=(sbox1[l>>24]+sbox2[(l>>16)&0xff]^sbox3[(l>>8)&0xff])+sbox4[l&0xff]^key15;
	l^=(sbox1[r>>24]+sbox2[(r>>16)&0xff]^sbox3[(r>>8)&0xff])+sbox4[r&0xff]^key16;
	// Together with the swap below, key17 undoes the last round's implicit swap, leaving l and r
	// as the ciphertext halves.
	r^=key17;
				w=r; r=l; l=w;	// swap l & r
				dataOut[nPosOut]=(byte)(l>>24);
				dataOut[nPosOut+1]=(byte)(l>>16);
				dataOut[nPosOut+2]=(byte)(l>>8);
				dataOut[nPosOut+3]=(byte)l;
				dataOut[nPosOut+4]=(byte)(r>>24);
				dataOut[nPosOut+5]=(byte)(r>>16);
				dataOut[nPosOut+6]=(byte)(r>>8);
				dataOut[nPosOut+7]=(byte)r;
				nPosOut+=8;
			}
			// Keeping the last ciphertext means a message split into several calls, each a
			// multiple of 8 bytes, gives the same output as one call.
			m_ivHi=l; m_ivLo=r;		// update CBC feedback
			return nCount;
		}

		/// <summary>
		/// Decrypt a number of bytes in CBC (chained block cipher) mode.
		/// A trailing number of less than 8 bytes is not decrypted.
		/// The total number of decrypted bytes is returned.
		/// </summary>
		/// <param name="dataIn">  array to decrypt from</param>
		/// <param name="nCount">in bytes, must be a muliple of 8. Trailing bytes are not decrypted.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int Decrypt (byte[] dataIn,int nPosIn,byte[] dataOut,int nPosOut,int nCount) {
		uint[] sbox1=m_sbox1, sbox2=m_sbox2,  sbox3=m_sbox3,  sbox4=m_sbox4,  pbox=m_pbox;
		uint  key0=pbox[0],  key1=pbox[1],  key2=pbox[2],  key3=pbox[3],  key4=pbox[4],
				  key5=pbox[5],  key6=pbox[6],  key7=pbox[7],  key8=pbox[8],  key9=pbox[9],
				  key10=pbox[10],  key11=pbox[11],  key12=pbox[12],  key13=pbox[13],  key14=pbox[14],
				  key15=pbox[15],  key16=pbox[16],  key17=pbox[17];
			// l and r carry the previous ciphertext block, the IV for the first block. L and R are
			// worked on, and tmpHi/tmpLo keep the current ciphertext for the next block.
			uint l=m_ivHi, r=m_ivLo, tmpLo, tmpHi, R, L;
			nCount &= ~7;
			int n=nPosIn + nCount;
			for (; nPosIn<n; ) {
				// The bytes are promoted to int before shifting, so a top byte of 0x80 or more
				// makes il negative; the uint cast below keeps the same 32 bits.
				int il=((dataIn[nPosIn]<<24) | (dataIn[nPosIn+1]<<16) | (dataIn[nPosIn+2]<<8) | (dataIn[nPosIn+3]));
				int ir=((dataIn[nPosIn+4]<<24) | (dataIn[nPosIn+5]<<16) | (dataIn[nPosIn+6]<<8) | (dataIn[nPosIn+7]));
				tmpHi=L=(uint)il; tmpLo=R=(uint)ir;
				nPosIn+=8;
				// The rounds run with the subkeys in reverse order, key17 down to key1, undoing
				// Encrypt's rounds.
				L ^= key17;
	R^=(sbox1[L>>24]+sbox2[(L>>16)&0xff]^sbox3[(L>>8)&0xff])+sbox4[L&0xff]^key16;
	L^=(sbox1[R>>24]+sbox2[(R>>16)&0xff]^sbox3[(R>>8)&0xff])+sbox4[R&0xff]^key15;
	R^=(sbox1[L>>24]+sbox2[(L>>16)&0xff]^sbox3[(L>>8)&0xff])+sbox4[L&0xff]^key14;
	L^=(sbox1[R>>24]+sbox2[(R>>16)&0xff]^sbox3[(R>>8)&0xff])+sbox4[R&0xff]^key13;
	R^=(sbox1[L>>24]+sbox2[(L>>16)&0xff]^sbox3[(L>>8)&0xff])+sbox4[L&0xff]^key12;
	L^=(sbox1[R>>24]+sbox2[(R>>16)&0xff]^sbox3[(R>>8)&0xff])+sbox4[R&0xff]^key11;
	R^=(sbox1[L>>24]+sbox2[(L>>16)&0xff]^sbox3[(L>>8)&0xff])+sbox4[L&0xff]^key10;
	L^=(sbox1[R>>24]+sbox2[(R>>16)&0xff]^sbox3[(R>>8)&0xff])+sbox4[R&0xff]^key9;
	R^=(sbox1[L>>24]+sbox2[(L>>16)&0xff]^sbox3[(L>>8)&0xff])+sbox4[L&0xff]^key8;
	L^=(sbox1[R>>24]+sbox2[(R>>16)&0xff]^sbox3[(R>>8)&0xff])+sbox4[R&0xff]^key7;
	R^=(sbox1[L>>24]+sbox2[(L>>16)&0xff]^sbox3[(L>>8)&0xff])+sbox4[L&0xff]^key6;
	L^=(sbox1[R>>24]+sbox2[(R>>16)&0xff]^sbox3[(R>>8)&0xff])+sbox4[R&0xff]^key5;
	R^=(sbox1[L>>24]+sbox2[(L>>16)&0xff]^sbox3[(L>>8)&0xff])+sbox4[L&0xff]^key4;
	L^=(sbox1[R>>24]+sbox2[(R>>16)&0xff]^sbox3[(R>>8)&0xff])+sbox4[R&0xff]^key3;
	R^=(sbox1[L>>24]+sbox2[(L>>16)&0xff]^sbox3[(L>>8)&0xff])+sbox4[L&0xff]^key2;
	L^=(sbox1[R>>24]+sbox2[(R>>16)&0xff]^sbox3[(R>>8)&0xff])+sbox4[R&0xff]^key1;
	// Applies key0 and the XOR with the previous ciphertext in one step. The final swap is folded
	// in here, which is why R is written before L.
	R^=l^key0; L^=r;
				dataOut[nPosOut]=(byte)(R>>24);
				dataOut[nPosOut+1]=(byte)(R>>16);
				dataOut[nPosOut+2]=(byte)(R>>8);
				dataOut[nPosOut+3]=(byte)R;
				dataOut[nPosOut+4]=(byte)(L>>24);
				dataOut[nPosOut+5]=(byte)(L>>16);
				dataOut[nPosOut+6]=(byte)(L>>8);
				dataOut[nPosOut+7]=(byte)L;
				nPosOut+=8;
				// The saved input block, not the output, chains into the next block, so decrypting
				// in place still works.
				l=tmpHi; r=tmpLo;		// update CBC feedback
			}
			m_ivHi=l; m_ivLo=r;	// update CBC feedback
			return nCount;
		}


		/// <summary>
		/// Clone this object to create a new working copy.
		/// The easiest and fastest method for multithreading.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public new object Clone () {
			// Copies every array instead of sharing it, so the clone and the original can run on
			// different threads. It also copies the chaining value, so the clone continues the
			// same chain.
			BlowfishCBC n=new BlowfishCBC();
			n.m_pbox=(uint[])m_pbox.Clone();
			n.m_sbox1=(uint[])m_sbox1.Clone();
			n.m_sbox2=(uint[])m_sbox2.Clone();
			n.m_sbox3=(uint[])m_sbox3.Clone();
			n.m_sbox4=(uint[])m_sbox4.Clone();
			n.m_block=(byte[])m_block.Clone();
			n.m_nIsWeakKey=m_nIsWeakKey;
			n.m_ivHi=m_ivHi;
			n.m_ivLo=m_ivLo;
			return n;
		}
	}
}
