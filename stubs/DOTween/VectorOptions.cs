// Stands in for DOTween's DG.Tweening.Plugins.Options: the options of a vector tween.
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
        public bool snapping;
    }
}
