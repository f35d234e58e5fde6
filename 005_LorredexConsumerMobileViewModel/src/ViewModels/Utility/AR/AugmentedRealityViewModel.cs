/*
 * Advances an augmented-reality scene one frame at a time. Tick fits the object to the frame's
 * feature points when there are any, then advances the object and the point cloud in that order.
 * When no bounding box is pinned, ARObject moves itself to a position derived from a hit test and
 * resizes its ghost box to match the hit distance. ARObject and PointCloud must both be assigned
 * before Tick or PinBoundingBox is called.
 */
using System;
using System.Numerics;
using Lorredex.Consumer.Mobile.ViewModel.Helper;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Utility.AR
{
    public class ARFrame
    {
        public bool HasFeaturePoints { get; internal set; }
        public bool HasLightingIssue { get; internal set; }
    }

    public class AugmentedRealityViewModel
    {
        public ARObject ARObject { get; set; }
        public PointCloud PointCloud { get; set; }

        public void Tick(ARFrame frame)
        {
            if (frame.HasFeaturePoints)
                ARObject.FitPoints(frame);

            bool hasLightingIssue = frame.HasLightingIssue;
            bool hasBoundingBox = ARObject.HasBoundingBox;

            ARObject.Tick();
            PointCloud.Tick();
        }

        public void PinBoundingBox()
        {
            ARObject.PinBoundingBox();
        }
    }

    public class HitTestResult
    {
        public float Distance;
        public Vector3 WorldPosition;

        public bool HasNoPoints { get; internal set; }
    }

    public partial class BoundingBox
    {
        public Vector3 Extent { get; internal set; }
    }

    public partial class ARObject
    {
        /// <summary>
        /// True when either a pinned box or a ghost box exists.
        /// </summary>
        public bool HasBoundingBox => BoundingBox != null || GhostBoundingBox != null;
        public BoundingBox BoundingBox { get; internal set; }
        public BoundingBox GhostBoundingBox { get; internal set; }
        public Vector3 WorldPosition { get; internal set; }

        public void Tick()
        {
            // A pinned box takes priority: it ticks itself, and the object's position is not
            // recomputed.
            if (BoundingBox != null)
                BoundingBox.Tick();
            else
            {
                HitTestResult hitTestResult = new HitTestResult();

                // With no points hit, the ghost box is dropped, so HasBoundingBox then depends on
                // the pinned box alone.
                if (hitTestResult.HasNoPoints)
                {
                    GhostBoundingBox = null;
                    return;
                }

                float distance = hitTestResult.Distance;
                // Direction from the origin scaled to half the distance, e.g. hit at (3,0,4) with
                // distance 10 normalizes to (0.6,0,0.8) and gives (3,0,4), so WorldPosition
                // becomes (6,0,8).
                Vector3 halfDistance = Vector3.Normalize(hitTestResult.WorldPosition - new Vector3()) * distance / 2f;
                WorldPosition = hitTestResult.WorldPosition + halfDistance;

                if (GhostBoundingBox != null)
                    GhostBoundingBox.Extent = new Vector3(distance, distance, distance);
            }

        }
    }

    public class PointCloud
    {
        public void Tick() { }
    }
}
