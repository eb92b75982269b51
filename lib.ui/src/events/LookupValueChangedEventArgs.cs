/*
 * Event data that carries the DataRow picked in a lookup, stored as given in a public field, so it
 * may be null.
 */
using System;
using System.Data;

using System.Runtime.CompilerServices;
using lib.ui.control;

namespace lib.ui.events
{
    public class LookupValueChangedEventArgs : EventArgs
    {
        public DataRow selectedRow;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LookupValueChangedEventArgs(DataRow a_row)
        {
            this.selectedRow = a_row;
        }
    }
}
