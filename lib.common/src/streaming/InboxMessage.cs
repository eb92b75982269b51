/*
 * Describes a broadcast message and its recipients: the four string collections name users, user
 * groups, sessions and web users, and sentToAll marks a message for everybody. InboxMessageFilter
 * reads it through containUser, containUserGroups and containSession to decide whether a given
 * receiver is addressed.
 */
using System;
using System.Collections.Specialized;

namespace lib.streaming
{
	/// <summary>
	/// Broadcast message
	/// </summary>
	[Serializable]
	public class InboxMessage : StreamingMessage
	{
		StringCollection _sendUsers = new StringCollection();
		StringCollection _sendUserGroups = new StringCollection();
		StringCollection _sendSessions = new StringCollection();
		StringCollection _sendWebUsers = new StringCollection();
		/// <summary>
		/// When true, InboxMessageFilter accepts the message without looking at any recipient list.
		/// </summary>
		public bool sentToAll;
		public bool isMessageResKey;
		public byte[] data;
		public string messageType;
		public string alertMessage;
		public string[] alertMessageParameters;
		public int autoCloseAlertInterval;
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public InboxMessage()
		{
		}

		/// <summary>
		/// Getters return a new empty collection when the backing field is null, so callers can
		/// enumerate without a null check; items added to that substitute are not kept.
		/// </summary>
		public System.Collections.Specialized.StringCollection sendWebUsers
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get
			{

				if (_sendWebUsers != null)
				{
					return _sendWebUsers;
				}
				else
				{
					return new StringCollection();
				}
			}
		}

		public System.Collections.Specialized.StringCollection sendUsers
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get
			{
				if (_sendUsers != null)
				{
					return _sendUsers;
				}
				else
				{
					return new StringCollection();
				}
			}
		}

		public System.Collections.Specialized.StringCollection sendUserGroups
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get
			{
				if (_sendUserGroups != null)
				{
					return _sendUserGroups;

				}
				else
				{
					return new StringCollection();
				}
			}
		}

		public System.Collections.Specialized.StringCollection sendSessions
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get
			{
				if (_sendSessions != null)
				{
					return _sendSessions;
				}
				else
				{
					return new StringCollection();
				}
			}
		}

		/// <summary>
		/// False when the users field is null; matching uses StringCollection.Contains, which
		/// compares strings case-sensitively.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public bool containUser(string a_user)
		{
			return (_sendUsers != null && _sendUsers.Contains(a_user));
		}

		/// <summary>
		/// True as soon as any of the given groups is in sendUserGroups; an empty array gives
		/// false.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public bool containUserGroups(string[] a_user_groups)
		{
			foreach (string user_group in a_user_groups)
			{
				if (_sendUserGroups.Contains(user_group))
				{
					return true;
				}
			}

			return false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public bool containSession(string a_sess)
		{
			return (_sendSessions != null && _sendSessions.Contains(a_sess));
		}
	}
}
