/*
 * Snapshot of a drawing: the constructor stores the global view state and one serializer per
 * entity, Equals tells whether two snapshots hold the same content, and Restore rebuilds a
 * controller from the snapshot. Restore clears the controller, then loads the global state, then
 * deserializes each stored item in order.
 */
using DrawingSystem.History.Serializers;
using System;
using System.Collections.Generic;

namespace DrawingSystem.History
{
    class HistoryState : IEquatable<HistoryState>
    {
        /// <summary>
        /// Starts true, and stays true for the empty snapshot; becomes false once any entity
        /// reports it is not serialisable, though that entity's serializer is still stored.
        /// </summary>
        public bool IsSerializable { get; private set; } = true;
        private readonly GlobalState State;

        /// <summary>
        /// Kept in entity order; Equals compares positionally, so the same entities in a different
        /// order give unequal snapshots.
        /// </summary>
        private readonly List<IEntitySerializer> items = new List<IEntitySerializer>();

        /// <summary>
        /// Produces an empty snapshot with no items and a default GlobalState.
        /// </summary>
        public HistoryState()
        {
        }
        public HistoryState(IEnumerable<IDrawingEntity> entities, GlobalState globalState)
        {
            State = globalState;
            foreach (IDrawingEntity e in entities)
            {
                items.Add(e.Serialize());
                if (!e.IsSerialisable)
                {
                    IsSerializable = false;

                }
            }
        }

        public bool Equals(HistoryState other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Checking counts first keeps other.items[i] in range in the loop below.
            if (ReferenceEquals(other, null) || items.Count != other.items.Count)
            {
                return false;
            }
            if(State!=other.State)
            {
                return false;
            }

            for (int i = 0; i < items.Count; i++)
            {
                IEntitySerializer first = items[i];
                IEntitySerializer second = other.items[i];
                // A null entry never matches, even against another null.
                if (first == null || !first.Equals(second))
                {
                    return false;
                }
            }

            return true;
        }
        public override bool Equals(object other)
        {
            return other is HistoryState state && Equals(state);
        }

        public static bool operator ==(HistoryState state1, HistoryState state2)
        {
            if (ReferenceEquals(state1, state2))
            {
                return true;
            }
            if (ReferenceEquals(state1, null) || ReferenceEquals(state2, null))
            {
                return false;
            }
            return state1.Equals(state2);
        }
        public static bool operator !=(HistoryState state1, HistoryState state2)
        {
            return !(state1 == state2);
        }
        public override int GetHashCode()
        {
            // XOR ignores order, which stays consistent with Equals because equal snapshots hold
            // equal items.
            int hash = 0;
            foreach (var entry in items)
            {
                hash ^= entry.GetHashCode();
            }
            hash ^= State.GetHashCode();
            return hash;
        }

        public void Restore(IDrawingController ctrl)
        {
            DeserializeFactory factory = new DeserializeFactory(ctrl);
            // Clearing first keeps entities already on the controller out of the restored result.
            ctrl.ClearAll();
            ctrl.LoadState(State);

            foreach (var item in items)
            {
                IDrawingEntity entity = factory.Deserialize(item);
                // Entities that report themselves not serialisable are left out, so a snapshot
                // with IsSerializable false restores without them.
                if (entity.IsSerialisable)
                {
                    ctrl.AddCompletedEntity(entity);
                }
            }


        }
        public override string ToString()
        {
            // Reports only the item count, e.g. "3" for three entities.
            return string.Format("{0}", items.Count);
        }
    }
}
