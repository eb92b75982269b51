/*
 * Event data that carries the DataRow about to be picked in a lookup, stored unchecked in a public
 * field.
 */
using System;
using System.Data;

using System.Runtime.CompilerServices;
using lib.ui.control;

namespace lib.ui.events
{
    public class LookupValueChangingEventArgs : EventArgs
    {
        public DataRow selectedRow;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LookupValueChangingEventArgs(DataRow a_row)
        {
            this.selectedRow = a_row;
        }
    }
}
