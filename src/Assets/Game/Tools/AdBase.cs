/*
 * Contract that each interstitial provider implements for AdHelper's load-and-show cycle.
 */
namespace Assets.Game.Tools
{
    public abstract class AdBase
    {
        public abstract void Init();

        public abstract bool ShowNext();

        public abstract void RetriveAds();

        public abstract bool IsLoaded();
    }
}
