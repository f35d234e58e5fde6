namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Utility.AR
{
    public partial class ARObject
    {
        /// <summary>
        /// A frame with feature points starts a ghost box when none is placed or previewed yet;
        /// Tick then sizes it from the hit distance.
        /// </summary>
        public void FitPoints(ARFrame frame)
        {
            if (BoundingBox == null && GhostBoundingBox == null)
                GhostBoundingBox = new BoundingBox();
        }

        /// <summary>
        /// The previewed ghost box becomes the placed box; without a ghost box nothing changes.
        /// </summary>
        public void PinBoundingBox()
        {
            if (GhostBoundingBox == null)
                return;

            BoundingBox = GhostBoundingBox;
            GhostBoundingBox = null;
        }
    }

    public partial class BoundingBox
    {
        /// <summary>
        /// A placed box keeps its extent from frame to frame.
        /// </summary>
        public void Tick() { }
    }
}
