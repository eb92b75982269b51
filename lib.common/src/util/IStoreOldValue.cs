namespace lib.util
{
	/// <summary>
	/// control that keeps the value it had before editing
	/// </summary>
	public interface IStoreOldValue
	{
		void updateOldValue();
	}
}
