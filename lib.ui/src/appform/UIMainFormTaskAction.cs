/*
 * Extends the task action with main-window function metadata. startFunction has an event-handler
 * signature, so it can be attached to ActionPerformed or a click. It asks mainForm to open the
 * function named by func_code.
 */
using System;
using lib.util ;
using lib.ui.form;
using System.ComponentModel;

namespace lib.ui.appform
{
	/// <summary>
	/// Main Form 的動作定義
	/// </summary>
	public class UIMainFormTaskAction:lib.ui.form.UITaskAction 
	{ 
		//使用XML的關聯
		public string func_code;
		public string func_class_name;
		//使用XML內定參數1
		public string func_class_init_param;
		//使用XML內定參數2
		public string func_class_init_param_2;
	    //FunctionForm英文功能名稱(工作列與title上的標題)
		public string eng_name; 
		public UIMainForm mainForm; 
		public int maxNumOfWindow ; 
		/// <summary>
		/// 功能是否可以直接隱藏選單，目前登入與更換密碼都需,查std_function
		/// </summary>
		public bool isHideMenu;
		public bool isPasswordProtected;
		
		public UIMainFormTaskAction(System.ComponentModel.IContainer container) : base(container)
		{
		}
		public UIMainFormTaskAction()
		{
		
		}
		public void startFunction( object sender, System.EventArgs e )
		{
			// Nothing happens until mainForm has been assigned; only func_code is passed on.
			if( mainForm != null )
				mainForm.startFunction( func_code ) ;
		}
		
	}
}
