/*
 * Keeps UIGridColumnStyle items in a CollectionBase list. Styles can be added singly or from an
 * array, read by index and removed by reference. getAllStyles turns the list into a lookup keyed
 * by each style's lowercased key.
 */
using System;
using System.Collections;

namespace lib.ui.control
{
	/// <summary>
	/// Collection of UIGridColumnStyle
	/// </summary>
	public class UIGridColumnStyleCollection : System.Collections.CollectionBase
	{
		public UIGridColumnStyleCollection() {}
		
		public void Remove(UIGridColumnStyle C)
		{
			List.Remove(C);
		}

		public int Add(UIGridColumnStyle C)
		{
			return List.Add(C);
		}

		public void AddRange(UIGridColumnStyle[] C)
		{
			foreach (UIGridColumnStyle s in C)
				List.Add(s);
		}

		public UIGridColumnStyle this[int index]
		{
			get {
				return (UIGridColumnStyle)List[index];
			}
		}
    
		/// <summary>
		/// Get all as IDictionary<string, UIGridColumnStyle>
		/// </summary>
		public System.Collections.IDictionary getAllStyles()
		{
			System.Collections.IDictionary dict = new Hashtable();
			foreach (UIGridColumnStyle s in List)
			{
				if (lib.util.Library.isEmpty(s.key))
					throw new Exception("no key defined for style "+s);
				// Keys are lowercased, so "Name" and "NAME" share one entry and the later style in
				// list order replaces the earlier one. A style whose key is empty throws before
				// anything is returned.
				dict[s.key.ToLower()] = s;
			}
			return dict;
		}
	}
}
