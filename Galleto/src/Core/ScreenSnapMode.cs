namespace Galleto.Core
{
    /// <summary>
    /// The ways a screenshot can be taken.
    /// </summary>
    public enum ScreenSnapMode
    {
        ScreenSnap,
        FullScreenSnap,
        LastAreaSnap,
        FiveSecFullscreenSnap,
        SnapAndUpload,
        FrozenAreaSnap
    }
}
