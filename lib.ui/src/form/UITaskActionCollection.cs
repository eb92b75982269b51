/*
 * Keeps UITaskAction items in a typed list over CollectionBase, whose inner List does the storage;
 * the indexer casts each item back on read.
 */
using System.Collections;
using System.Windows.Forms;

using lib.info;
using lib.util;
using lib.error;

namespace lib.ui.form
{
	public class UITaskActionCollection : CollectionBase
	{
		public void Remove(UITaskAction C)
		{
			List.Remove(C);
		}

		public int Add(UITaskAction C)
		{
			return List.Add(C);
		}
		
		public void AddRange(UITaskAction[] C)
		{
			foreach(UITaskAction c in C)
			{
				List.Add(c);
			}
		}
		public UITaskAction this[int index]
		{
			get
			{
				return((UITaskAction)List[index]);
			}
		}
	}
}
