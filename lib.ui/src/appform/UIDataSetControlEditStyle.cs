using System;

namespace lib.ui.appform
{
	public enum UIDataSetControlEditStyle { SingleMasterRecord = 0, MultipleMasterRecord, MoveNewRecord }

	/// <summary>
	/// Aggregate of a UIControlAggregateStyle; the computation always uses its expression.
	/// </summary>
	public enum UIControlTableAggregateMode { Sum, Average, Custom }
}
