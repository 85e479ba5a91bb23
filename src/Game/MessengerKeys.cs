/*
 * Holds the key broadcast through Library.Messenger when service sign-in changes.
 */
namespace Branovia.PotatoBaron.Game
{
	public class MessengerKeys
	{
		public const string ServicecSignInChanged = "MessengerKeys_services_sign_in_chnaged";
	}
}
