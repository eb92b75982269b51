/*
 * Serializable base for streamed messages. broadcastTypes defaults to a one-element array holding
 * the runtime type's full name, and subclasses may override it to add qualifiers.
 */
using System;

namespace lib.streaming {
	[Serializable()]
	public class StreamingMessage {

		/// <summary> 特定の拠点向けメッセージを送信するとき拠点名を設定しておくと渡された拠点でしか受け取らない </summary>
		public string site;

		public virtual string[] broadcastTypes {
			get { return new string[1]{this.GetType().FullName}; }
		}
	}
}
