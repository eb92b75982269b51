/*
 * Decides per receiver whether a streamed message should reach it: only InboxMessage objects pass,
 * and those pass if sent to all or if they name this filter's user, one of its groups, or its
 * session.
 */
using System;
using lib.util;

namespace lib.streaming
{
	/// <summary>
	/// broadcast message filter
	/// </summary>
	[Serializable]
	public class InboxMessageFilter : StreamingFilter
	{
		string user;
		string sessionId;
		string[] userGroups;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public InboxMessageFilter(string a_user, string[] a_user_groups, string a_session_id)
		{
			// Registers interest in InboxMessage by full type name so the base class's
			// isListeningBroadcastType matches it.
			this.addBroadcastType(typeof(InboxMessage));
			this.user = a_user;
			this.userGroups = a_user_groups;
			this.sessionId = a_session_id;

		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void debugOut(object a_msg, params object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override bool filter(StreamingMessage a_obj)
		{
			InboxMessage msg = a_obj as InboxMessage;			
			if ( msg != null )
			{
				if (msg.sentToAll == true)
				{
					return true;
				}

				//compare with session id and user name
				return (msg.containUser(this.user) ||
					msg.containUserGroups(this.userGroups) ||
					msg.containSession(this.sessionId));
			}

			return false;
		}
	}
}
