/*
 * Flag values for the Windows PlaySound call, combined with bitwise OR because the enum is marked
 * Flags.
 */
using System;

namespace lib.info
{
    [Flags]
    public enum SoundFlags
    {
        /// <summary>
        /// SND_SYNC is zero, so it is not a bit of its own; it means only that SND_ASYNC is absent.
        /// </summary>
        SND_SYNC = 0x0000,
        SND_ASYNC = 0x0001,
        SND_NODEFAULT = 0x0002,
        SND_MEMORY = 0x0004,
        SND_LOOP = 0x0008,
        SND_NOSTOP = 0x0010,
        SND_NOWAIT = 0x00002000,
        SND_ALIAS = 0x00010000,
        SND_ALIAS_ID =  0x00110000,
        SND_FILENAME = 0x00020000,
        SND_RESOURCE = 0x00040004
    }
}
