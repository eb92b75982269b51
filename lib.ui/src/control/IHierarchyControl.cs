using System;

namespace lib.ui.control
{
	/// <summary>
	/// A node of a menu or tree that UILib.constructFunctionHierachy fills from the function table.
	/// </summary>
	public interface IHierarchyControl
	{
		void setId(string a_value);
		void setText(string a_value);
		void addChildControl(IHierarchyControl a_control);
	}
}
