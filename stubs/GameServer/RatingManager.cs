// Stand-in for the game's server (not reachable from this machine): the server side of the request
// to rate the game. No file calls a member of it yet; RatingRequester receives it.
namespace PELNEZA
{
	public class RatingManager
	{
	}
}
