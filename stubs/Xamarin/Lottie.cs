// Stand-in for Lottie.Forms: the AnimationView keeps the animation it is given; nothing is played.
using Xamarin.Forms;

namespace Lottie.Forms
{
    public enum RepeatMode { Restart = 1, Reverse = 2 }

    public class AnimationView : View
    {
        public string Animation { get; set; }
        public string ImageAssetsFolder { get; set; }
        public RepeatMode RepeatMode { get; set; }
        /// <summary>
        /// Plays nothing here, unlike Lottie.
        /// </summary>
        public bool AutoPlay { get; set; }
    }
}
