/*
 * Streaming message that carries a payload together with its distributor id and queue type. All
 * three are set at construction and exposed read-only.
 */
using System;
using System.Runtime.CompilerServices;

using lib.streaming;

namespace lib.queue {
	[Serializable()]
	public class DistributionMessage:StreamingMessage {
		private string _distributorId;
		private string _queueType;
		private object _data;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DistributionMessage(string a_distributor_id,string a_queue_type,object a_data) {
			_data=a_data;
			_distributorId=a_distributor_id;
			_queueType=a_queue_type;
		}

		public string distributorId { [MethodImpl(MethodImplOptions.NoInlining)] get { return _distributorId; } }
		
		public string queueType { [MethodImpl(MethodImplOptions.NoInlining)] get { return _queueType; } }
		
		public object data { [MethodImpl(MethodImplOptions.NoInlining)] get { return _data; } }

		/// <summary>
		/// The broadcast type is the runtime type name, a colon and the distributor id. For
		/// example, id "d1" gives "lib.queue.DistributionMessage:d1", so messages for different
		/// distributors get distinct types.
		/// </summary>
		public override string[] broadcastTypes {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return new string[1]{
					this.GetType().FullName+":"+distributorId
				};
			}
		}
	}
}
