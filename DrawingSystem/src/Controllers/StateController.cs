/*
 * Holds the current stroke brush, thickness, shadow and zoom, applying edits to the entity
 * supplied by IEntitiesProvider. Setting a style property while an entity is active changes that
 * entity and raises StateChanged; UpdateState runs the other way, copying the entity's style into
 * the fields without events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace DrawingSystem.Controllers
{
    internal delegate void StateChangedHandler(IEnumerable<IDrawingEntity> entities, bool hasDraft);

    internal interface IEntitiesProvider
    {
        IDrawingEntity ActiveEntity { get; }
        IEnumerable<IDrawingEntity> Entities { get; }
    }

    internal interface IZoomStateHolder
    {
        double CurrentZoom { get; set; }
        double DefaultZoom { get; }
    }

    internal class StateController : IZoomStateHolder
    {
        public event StateChangedHandler StateChanged;

        public double CurrentZoom { get; set; } = 1;
        public double DefaultZoom { get; private set; } = 1;

        private IDrawingEntity ActiveEntity => entityProvider.ActiveEntity;
        private IEnumerable<IDrawingEntity> Entities => entityProvider.Entities;

        private readonly IEntitiesProvider entityProvider;

        private Brush strokeBrush = Brushes.Red;
        private int strokeThickness = 8;        
        private bool shadowEnabled = false;

        public StateController(IEntitiesProvider entityProvider)
        {
            this.entityProvider = entityProvider;
        }

        /// <summary>
        /// With no active entity only the stored default changes and StateChanged is not raised;
        /// the two properties below behave the same way.
        /// </summary>
        public Brush StrokeBrush
        {
            get => strokeBrush;
            set
            {
                strokeBrush = value;
                if(ActiveEntity != null)
                {
                    ActiveEntity.SetStrokeBrush(value);
                    StateChanged?.Invoke(Entities, ActiveEntity.HasDraft);
                }
            }
        }

        public int StrokeThickness
        {
            get => strokeThickness;
            set
            {
                strokeThickness = value;
                if (ActiveEntity != null)
                {
                    ActiveEntity.SetStrokeThickness(value);
                    StateChanged?.Invoke(Entities, ActiveEntity.HasDraft);
                }
            }
        }

        public bool ShadowEnabled
        {
            get => shadowEnabled;
            set
            {
                shadowEnabled = value;
                if (ActiveEntity != null)
                {
                    ActiveEntity.SetStrokeShadow(value);
                    StateChanged?.Invoke(Entities, ActiveEntity.HasDraft);
                }
            }
        }

        public void UpdateState()
        {
            if (ActiveEntity != null)
            {
                strokeBrush = ActiveEntity.StrokeBrush;
                UpdateStrokeThickness(ActiveEntity.StrokeThickness);
                shadowEnabled = ActiveEntity.ShadowEnabled;
            }
        }

        private void UpdateStrokeThickness(double thickness)
        {
            // Scales by zoom, rounds, drops to an even number and clamps to 4..12: 3.5 at zoom 2
            // gives 7 then 6, 1 gives 0 then 4, and 20 gives 12.
            var norm = (int)Math.Round(thickness * CurrentZoom);
            norm = norm / 2 * 2;
            strokeThickness = Math.Max(4, Math.Min(12, norm));
        }

        public void UpdateDefaultZoom(double dpi)
        {
            // The old default is divided out before 96/dpi is applied, so user zoom is kept:
            // current 1.5, default 1 and dpi 192 give default 0.5 and current 0.75.
            CurrentZoom /= DefaultZoom;
            DefaultZoom = 96 / dpi;
            CurrentZoom *= DefaultZoom;
        }
    }
}
