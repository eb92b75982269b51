namespace lib.streaming
{
	/// <summary>
	/// Binary: 4-byte length header and serialized message; String: ASCII digits header and text
	/// </summary>
	public enum MessageFormatMethod
	{
		Binary,
		String
	}
}
