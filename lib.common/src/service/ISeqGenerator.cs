/*
 * Contract whose one method returns the next decimal key for a_key.
 */
namespace lib.service
{
	public interface ISeqGenerator : IService
	{
		decimal getNextKey(string a_key);
	}
}
