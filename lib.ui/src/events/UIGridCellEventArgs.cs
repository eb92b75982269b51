/*
 * Event data for a grid cell that names the column style. Cancel starts false and can be set by a
 * handler.
 */
using System;

using System.Runtime.CompilerServices;
using lib.ui.control;

namespace lib.ui.events
{
    public class UIGridCellEventArgs: EventArgs
    {
        public UIGridColumnStyle column;
        public bool Cancel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UIGridCellEventArgs(UIGridColumnStyle a_col)
        {
            this.column = a_col;
        }

    }
}
