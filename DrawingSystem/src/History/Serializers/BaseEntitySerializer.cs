/*
 * Abstract base for entity serializers that captures the stroke brush, stroke thickness and shadow
 * flag from an entity. Equality checks these shared values first and only then asks the subclass
 * through CompareParameters. Hashing combines the shared values and hands the result to
 * ExtendHashCode for subclass data. Subclasses must keep both overrides consistent so equal
 * serializers hash alike.
 */
using DrawingSystem;
using DrawingSystem.History.Serializers;
using System;
using System.Windows.Media;
using System.Windows;

namespace DrawingSystem.History.Serializers
{
    public abstract class BaseEntitySerializer : IEntitySerializer, IEquatable<BaseEntitySerializer>
    {
        public SolidColorBrush StrokeBrush { get; private set; }
        public int StrokeThickness { get; private set; }
        public bool ShadowEnabled { get; private set; }

        public BaseEntitySerializer(IDrawingEntity entity)
        {
            // Only a solid colour brush is kept; any other brush leaves StrokeBrush null.
            if (entity.StrokeBrush is SolidColorBrush sc)
            {
                StrokeBrush = sc;
            }
            StrokeThickness = entity.StrokeThickness;
            ShadowEnabled = entity.ShadowEnabled;
        }

        public virtual bool Equals(BaseEntitySerializer other)
        {
            // No == operator is declared here, so this is a reference check.
            if (this == other)
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }
            if (StrokeThickness != other.StrokeThickness)
            {
                return false;
            }
            // Brushes are compared by Color and Opacity, not by reference, so separately created
            // brushes with equal values match; an unset brush matches only another unset one.
            if (StrokeBrush?.Color != other.StrokeBrush?.Color ||
                StrokeBrush?.Opacity != other.StrokeBrush?.Opacity)
            {
                return false;
            }
            if (ShadowEnabled != other.ShadowEnabled)
            {
                return false;
            }
            // Reached only when every shared value matches.
            return CompareParameters(other);
        }

        protected abstract bool CompareParameters(BaseEntitySerializer other);
        /// <summary>
        /// Receives the hash of the shared values and returns the final hash including subclass
        /// fields.
        /// </summary>
        protected abstract int ExtendHashCode(int hashcode);
        public override bool Equals(object other)
        {
            return other is BaseEntitySerializer serializer && Equals(serializer);
        }
        public override int GetHashCode()
        {
            // The brush is hashed by its colour, as it is compared.
            int hash = StrokeBrush?.Color.GetHashCode() ?? 0;
            hash ^= StrokeThickness.GetHashCode();
            hash ^= ShadowEnabled.GetHashCode();
            return ExtendHashCode(hash);
        }
    }
}
