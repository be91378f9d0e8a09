// Stand-in for the game's server (not reachable from this machine): the player's account, known by
// its friend code, which is made on the device once and kept in the saved state.
using System.Security.Cryptography;

namespace PELNEZA
{
	public class User
	{
		private const string FriendCodeCharacters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		private const int FriendCodeLength = 8;

		/// <summary>The friend code.</summary>
		public string Key { get; private set; }

		public User(string key)
		{
			Key = key;
		}

		public static string NewFriendCode()
		{
			char[] code = new char[FriendCodeLength];
			for (int i = 0; i < code.Length; i++)
			{
				code[i] = FriendCodeCharacters[RandomNumberGenerator.GetInt32(FriendCodeCharacters.Length)];
			}
			return new string(code);
		}
	}
}
