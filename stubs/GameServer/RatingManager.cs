// Stand-in for the game's server (not reachable from this machine): the server side of the request
// to rate the game, which would have the store ask the player for a rating. Here it fails as without
// a connection.
namespace PELNEZA
{
	public class RatingManager
	{
		/// <summary>
		/// Asks for the player's rating of the game; here the request fails.
		/// </summary>
		public void RequestRating()
		{
			ServerConnection.Fail("rating request", () => { });
		}
	}
}
