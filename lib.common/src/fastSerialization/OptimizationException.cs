/*
 * Defines an exception that carries only a message.
 */
using System;
using System.Runtime.CompilerServices;

namespace lib.fastSerialization
{
	public class OptimizationException : Exception
	{		
		[MethodImpl(MethodImplOptions.NoInlining)]
        public OptimizationException(string message) : base(message) { }
	}
}
