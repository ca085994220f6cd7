/*
 * Turns off the missing XML documentation warning for everything below, since no restore follows.
 */
#pragma warning disable 1591

namespace Xamarin.CommunityToolkit.Initializer {
	
	
	/// <summary>
	///  This should be called before other initializer-classes will be resolved.
	/// </summary>
	internal sealed class XCTInitCaller {
		
		/// <summary>
		/// Its only effect is the static XCT.Init call; this class keeps no state of its own.
		/// </summary>
		public void CallInit() {
			Xamarin.CommunityToolkit.Helpers.XCT.Init();
		}
	}
}
namespace Termometro {

/// <summary>
/// Fields are static and not readonly, so any code may reassign an identifier and later readers see
/// the new value.
/// </summary>
public class AdMobConfigure
{
    public AdMobConfigure()
    {; }

    public static string ID_App_Android = "YOUR_ADMOB_APP_ID_ANDROID";
    public static string ID_Banner_Android = "YOUR_ADMOB_BANNER_ID_ANDROID";
    public static string ID_Banner_Android_PICCOLO_NEW = "YOUR_ADMOB_BANNER_SMALL_ID_ANDROID";
    public static string ID_Interstitial_Android = "YOUR_ADMOB_INTERSTITIAL_ID_ANDROID";
    public static string ID_Interstitial_AndroidSU = "YOUR_ADMOB_INTERSTITIAL_SU_ID_ANDROID";

    /// <summary>
    /// Nothing in this class chooses between these and the matching fields above; callers must pick
    /// one.
    /// </summary>
    public static string ID_Interstitial_Android_test = "ca-app-pub-3940256099942544/1033173712";
    public static string ID_Banner_Android_test = "ca-app-pub-3940256099942544/6300978111";

    public static string ID_App_Ios = "YOUR_ADMOB_APP_ID_IOS";
    public static string ID_Banner_Ios = "YOUR_ADMOB_BANNER_ID_IOS";
    public static string ID_Interstitial_Ios = "YOUR_ADMOB_INTERSTITIAL_ID_IOS";


} // END OF AdMobConfigure
} //end namespace
