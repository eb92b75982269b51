namespace lib.service
{
	/// <summary>
	/// marker of a service object registered in ObjectRepository
	/// </summary>
	public interface ISecureService
	{
	}
}
