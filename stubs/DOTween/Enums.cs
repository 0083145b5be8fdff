// Stand-in for DOTween (options): path and ease options; every path is followed as straight segments at even speed.
namespace DG.Tweening
{
    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Ignore,
        Full3D,
        TopDown2D,
        Sidescroller2D
    }

    public enum Ease
    {
        Linear
    }
}
