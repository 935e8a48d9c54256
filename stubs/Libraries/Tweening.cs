// Stand-in for the DOTween library: the game's scripts only import its namespace, so it holds
// nothing but a marker that makes the namespace exist.
namespace DG.Tweening
{
    static class NamespaceMarker { }
}
