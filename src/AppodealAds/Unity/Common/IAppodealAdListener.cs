/*
 * Defines callbacks for banner and medium-rectangle ads being loaded, failing, shown and clicked;
 * the load callback reports whether it was a precache.
 */
namespace AppodealAds.Unity.Common
{
	public interface IBannerAdListener  
	{
		void onBannerLoaded (bool isPrecache);

		void onBannerFailedToLoad ();

		void onBannerShown ();

		void onBannerClicked ();
	}

	public interface IMrecAdListener  
	{
		void onMrecLoaded (bool isPrecache);

		void onMrecFailedToLoad ();

		void onMrecShown ();

		void onMrecClicked ();
	}
}
