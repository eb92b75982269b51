using System.Collections;

namespace lib.streaming
{
	/// <summary>
	/// thread unsafe byte buffer pool
	/// </summary>
	class SocketReaderBufferPool
	{
		ArrayList availBuffer = new ArrayList();
		int elementBufferSize;

		/// <summary>
		/// init buffer pool
		/// </summary>
		/// <param name="a_buffer_count">the number of buffer to create</param>
		/// <param name="a_element_buffer_size">the byte size of each buffer</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public SocketReaderBufferPool(int a_buffer_count, int a_element_buffer_size)
		{
			this.elementBufferSize = a_element_buffer_size;
			for (int i = 0; i < a_buffer_count; i++)
			{
				this.availBuffer.Add(new byte[this.elementBufferSize]);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public int getSize()
		{
			return this.availBuffer.Count;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public byte[] checkout()
		{
			if (this.availBuffer.Count == 0)
			{
				//If there are not any buffer, then  allocate more automatically.
				return new byte[this.elementBufferSize];
			}
			else
			{
				byte[] result = (byte[])this.availBuffer[0];
				this.availBuffer.RemoveAt(0);
				return result;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void checkin(byte[] a_buffer)
		{
			this.availBuffer.Add(a_buffer);
		}
	}
}
