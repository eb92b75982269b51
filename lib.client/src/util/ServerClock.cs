/*
 * Local clock kept in step with the DB engine's clock: calibrate measures the difference once,
 * getServerTime adds it to the local time, so reading the time needs no server call.
 */
using System;
using System.Runtime.CompilerServices;

namespace lib.util
{
    public class ServerClock
    {
        private TimeSpan offset = TimeSpan.Zero;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ServerClock()
        {
            calibrate(false);
        }

        /// <summary>
        /// measure server time - local time (half the call time counted); a_throw: a failed call
        /// throws, else it is logged and the last difference stays
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void calibrate(bool a_throw)
        {
            try
            {
                DateTime l_before = DateTime.Now;
                DateTime l_server = ClientLib.getServerSysDateTime();
                DateTime l_after = DateTime.Now;
                offset = l_server - (l_before + TimeSpan.FromTicks((l_after - l_before).Ticks / 2));
                Library.debugOut(this, "server clock offset = " + offset);
            }
            catch (Exception e)
            {
                if (a_throw) throw;
                Library.errHandle(this, e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime getServerTime()
        {
            return DateTime.Now + offset;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime getServerDate()
        {
            return getServerTime().Date;
        }
    }
}
