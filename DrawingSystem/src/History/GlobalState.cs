/*
 * Immutable-by-convention value type holding the view settings shared by the whole drawing:
 * current and crop rectangles, X and Y scale and an angle. It has field-by-field value equality,
 * so two snapshots compare equal only when all five fields match.
 */
using System;
using System.Windows;

namespace DrawingSystem.History
{
    public struct GlobalState : IEquatable<GlobalState>
    {
        public Rect CurrentRect;
        public Rect CropRect;
        public double ScaleX;
        public double ScaleY;
        public int CurrentAngle;

        public bool Equals(GlobalState other)
        {
            return
                CurrentRect == other.CurrentRect &&
                ScaleX == other.ScaleX &&
                ScaleY == other.ScaleY &&
                CropRect == other.CropRect &&
                CurrentAngle == other.CurrentAngle;
        }
        public override bool Equals(object obj)
        {
            return (obj is GlobalState) && Equals((GlobalState)obj);
        }
        /// <summary>
        /// Combines by XOR the same five fields that Equals compares, so equal states always
        /// produce equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return
                CurrentRect.GetHashCode() ^ ScaleX.GetHashCode() ^ ScaleY.GetHashCode() ^
                CropRect.GetHashCode() ^ CurrentAngle.GetHashCode();
        }
        /// <summary>
        /// The operators delegate to Equals; as a struct there is no null case to handle.
        /// </summary>
        public static bool operator ==(GlobalState c1, GlobalState c2)
        {
            return c1.Equals(c2);
        }
        public static bool operator !=(GlobalState c1, GlobalState c2)
        {
            return !c1.Equals(c2);
        }
    }
}
