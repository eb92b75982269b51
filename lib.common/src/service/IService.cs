namespace lib.service
{
	/// <summary>
	/// service whose client proxy connects to its server object
	/// </summary>
	public interface IService
	{
		void connectServerService();
	}
}
