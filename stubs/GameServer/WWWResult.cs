// Stand-in for the game's server (not reachable from this machine): the answer to a download.
namespace PELNEZA
{
	public class WWWResult
	{
		public bool Success { get; private set; }
		/// <summary>Why the download failed; null on success.</summary>
		public string Error { get; private set; }
		/// <summary>The downloaded data as parsed from its JSON (lists and dictionaries); null on failure.</summary>
		public object Data { get; private set; }

		public WWWResult(bool success, string error, object data)
		{
			Success = success;
			Error = error;
			Data = data;
		}
	}
}
