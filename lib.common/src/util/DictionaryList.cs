/*
 * Collects objects into per-id lists held in a synchronized Hashtable. addItems appends under a
 * lock, and getAllItems removes and hands back the whole list, so each item is returned once.
 */
namespace lib.util {

	using System.Collections;
	using System.Runtime.CompilerServices;

	public class DictionaryList {

		private IDictionary data = Hashtable.Synchronized(new Hashtable());

		/// <summary>
		/// Return all the items that are in the list for the dictionary
		/// identified by the id.  The item will be deleted from the list and returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IList getAllItems(string a_id) {
			// Locking data makes the read and the Remove one step, so two callers never both
			// receive the same list.
			lock (data) {
				IList		l_list = (IList) data[a_id];
				data.Remove(a_id);
				// An unknown id gets a new empty list that is not stored.
				return l_list == null  ?  new ArrayList() : l_list;
			}
		}

		/// <summary>
		/// Add items to an array list identified by id, adds the arrayList if it doesn't
		/// already exist.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void addItems(string a_id, object a_obj) {
			lock (data) {
				IList		l_list = (IList) data[a_id];
				if (l_list == null) {
					data[a_id] = l_list = ArrayList.Synchronized(new ArrayList());
				}
				l_list.Add(a_obj);
			}
		}
	}

}
