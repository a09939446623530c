// Stand-in for the DOTween plug-in: src only imports the namespace DG.Tweening (MyADManager.cs,
// NewBonusWindow.cs) and calls nothing in it, so the namespace just exists.
namespace DG.Tweening
{
    internal static class NamespaceMarker
    {
    }
}
