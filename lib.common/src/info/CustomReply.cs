/*
 * Empty serializable reply type that carries no data of its own.
 */
using System;

namespace lib.info
{
	[Serializable]
	public class CustomReply
	{
	}
}
