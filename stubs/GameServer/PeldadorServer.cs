// Stand-in for the game's service server (not reachable from this machine): holds the rating manager.
namespace PELNEZA
{
	public class PeldadorServer
	{
		public RatingManager RatingManager { get; private set; }

		public PeldadorServer()
		{
			RatingManager = new RatingManager();
		}
	}
}
