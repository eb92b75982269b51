/*
 * Event argument types that carry a DataSet plus a ParameterRow and two Transaction objects, each
 * created new for every instance. The cancelable subclass adds a Cancel flag that starts false and
 * that handlers can set.
 */
#region Namespace Referencing

using System;
using System.Data;
using System.Runtime.CompilerServices;
using lib.data;
using lib.util;

#endregion

namespace lib.ui.appform
{
    public class UIDataSetControlDataSetEventArgs : EventArgs
    {
        public DataSet dataset;

        public ParameterRow parameterRow = new ParameterRow();
        public Transaction before_transaction = new Transaction();
        public Transaction after_transaction = new Transaction();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UIDataSetControlDataSetEventArgs()
        {
        }
    }

    public class UIDataSetControlDataSetCancelEventArgs : UIDataSetControlDataSetEventArgs
    {
        public bool Cancel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UIDataSetControlDataSetCancelEventArgs()
        {
        }
    }
}
