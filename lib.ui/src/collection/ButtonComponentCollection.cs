/*
 * Typed list of ButtonComponent over CollectionBase. It raises ComponentAdded after Add, Insert
 * and each AddRange item, and ComponentRemoved after Remove, each carrying the affected component.
 */
using System.Collections;

namespace lib.ui.collection
{
	/// <summary>
	/// Summary description for ButtonComponentCollection.
	/// </summary>
	public class ButtonComponentCollection : System.Collections.CollectionBase
	{

		public event ButtonComponentCollectionEventHandler ComponentAdded;
		public event ButtonComponentCollectionEventHandler ComponentRemoved;

		protected void OnComponentAdded(ButtonComponentCollectionEventArgs e) {
			if(ComponentAdded != null) {
				ComponentAdded(this,e);
			}
		}

		protected void OnComponentRemoved(ButtonComponentCollectionEventArgs e) {
			if(ComponentRemoved != null) {
				ComponentRemoved(this,e);
			}
		}

		public void Remove(ButtonComponent C)    
		{
			List.Remove(C);
			OnComponentRemoved(new ButtonComponentCollectionEventArgs(C));
		}

		public int Add(ButtonComponent C)	{
			int result = List.Add(C);
			OnComponentAdded(new ButtonComponentCollectionEventArgs(C));
			return result;
		}

		/// <summary>
		/// Raises one ComponentAdded per element, in array order. A null array throws in the
		/// foreach.
		/// </summary>
		public void AddRange(ButtonComponent[] C) {
			foreach(ButtonComponent component in C) {
				List.Add(component);
				OnComponentAdded(new ButtonComponentCollectionEventArgs(component));
			}
		}


		/// <summary>
		/// Insert raises ComponentAdded, the same event as Add. Clear and RemoveAt, inherited from
		/// CollectionBase, raise neither event.
		/// </summary>
		public void Insert(int index, ButtonComponent C)
		{
			List.Insert(index, C);
			OnComponentAdded(new ButtonComponentCollectionEventArgs(C));
		}

		public ButtonComponent this[int index] 
		{
			get	{ return (ButtonComponent) List[index]; }
		}

	}
}
