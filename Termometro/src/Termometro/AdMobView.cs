using System.Dynamic;
using Xamarin.Forms;

namespace Termometro
{
    /// <summary>
    /// Holds no content itself; each platform needs a registered renderer to display it.
    /// </summary>
    public class AdMobView : View
    {
        public AdMobView()
        { ; }
 
    }//end of AdMobView
}//end of namespace
