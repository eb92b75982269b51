/*
 * Base for filters that decide which streaming messages a receiver gets: subclasses register
 * message type names with addBroadcastType and implement filter. The type-name table answers
 * isListeningBroadcastType, while filter judges a single message.
 */
using System;
using System.Collections;
using lib.util;

namespace lib.streaming
{
	/// <summary>
	/// streaming message filter
	/// </summary>
	[Serializable]
	public abstract class StreamingFilter
	{
		/// <summary>
		/// Used as a set: only keys matter and every value is null.
		/// </summary>
		private IDictionary broadcastTypes = new Hashtable();

		/////////////////////////////////////////////////////////
		//Methods
		///////////////////////////////////////////////////////
		public abstract bool filter(StreamingMessage a_obj);

		/// <summary>
		/// register your area of interset
		/// </summary>
		/// <param name="a_broadcast_type"></param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected void addBroadcastType(string a_broadcast_type)
		{
			// Once the "***ALL_MSG***" key is registered no other type may be added, since
			// isListeningBroadcastType already accepts everything; adding that key again throws as
			// well.
			if (broadcastTypes.Contains("***ALL_MSG***"))
			{
				throw new Exception("The filter already listens to all messages");
			}
			this.broadcastTypes[a_broadcast_type] = null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected void addBroadcastType(Type a_type)
		{
			this.addBroadcastType(a_type.FullName);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected void removeBroadcastType(string a_broadcast_type)
		{
			broadcastTypes.Remove(a_broadcast_type);
		}
 
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected void removeAllBroadcastTypes()
		{
			broadcastTypes.Clear();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public bool isListeningBroadcastType(string[] a_broadcast_type)
		{
			// The catch-all key wins before any names are checked; otherwise true on the first
			// registered name in the array, false for an empty array.
			if (broadcastTypes.Contains("***ALL_MSG***"))
			{
				return true;
			}

			foreach (string broadcast_type in a_broadcast_type)
			{
				if (broadcastTypes.Contains(broadcast_type))
				{
					return true;
				}
			}

			return false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public ICollection getAllBroadcastTypes()
		{
			return this.broadcastTypes.Keys;
		}
	}
}
