// Stand-in for the game's server (not reachable from this machine): the answers to a gift-code request.
namespace PELNEZA
{
	public enum RedeemGiftResult
	{
		Success,
		Error,
		UnknownCode,
		GiftcodeUsed,
		GiftcodeExpired,
		FriendcodeUsed,
		FriendcodeLimit
	}
}
