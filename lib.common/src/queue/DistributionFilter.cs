/*
 * Default filter that distributes no message and reports itself enabled for every site. Either
 * method can be overridden to change that.
 */
using System;

namespace lib.queue {
	[Serializable()]
	public class DistributionFilter {
		virtual public bool isMessageDistributed(string a_site,object a_obj) {
			return false;
		}

		virtual public bool isFilterEnabled(string a_site) {
			return true;
		}

	}
}
