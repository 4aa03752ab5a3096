/*
 * Keeps undo and redo stacks of HistoryState snapshots, with CurrentState as the one on screen. A
 * draft holds an edit that is still in progress. While DraftState and CurrentState are the same
 * object, draft updates replace the current snapshot in place. DraftEditFinished, or StateChanged
 * with hasDraft, decides when a step is pushed. Undo during a draft that has diverged restores
 * CurrentState instead of popping a step.
 */
using System.Collections.Generic;
using System.Linq;
using DrawingSystem.Entities;

namespace DrawingSystem.History
{
    public class HistoryController
    {
        readonly IDrawingController ctrl;

        HistoryState CurrentState { get; set; } = new HistoryState();
        HistoryState DraftState { get; set; }
        readonly Stack<HistoryState> undoSteps = new Stack<HistoryState>();
        readonly Stack<HistoryState> redoSteps = new Stack<HistoryState>();

        public HistoryController(IDrawingController ctrl)
        {
            this.ctrl = ctrl;
        }

        public void Clear()
        {
            undoSteps.Clear();
            redoSteps.Clear();
            DraftState = null;
        }

        public void StateChanged(IEnumerable<IDrawingEntity> entities, bool hasDraft)
        {
            HistoryState newState = new HistoryState(entities, ctrl.GetState());
            if (DraftState != null)
            {
                // CurrentState follows the draft only when it was that same object, so a committed
                // snapshot is not overwritten.
                var isLastDraftState = ReferenceEquals(DraftState, CurrentState);
                DraftState = newState;
                if (isLastDraftState)
                {
                    CurrentState = DraftState;
                }
            }
            else if (CurrentState != newState)
            {
                // A new step discards the redo history before the old snapshot goes onto the undo
                // stack.
                redoSteps.Clear();
                undoSteps.Push(CurrentState);
                CurrentState = newState;
                if (hasDraft)
                {
                    // Sharing one reference lets later DraftChanged calls update this step in
                    // place instead of pushing more steps.
                    DraftState = CurrentState;
                }
            }
        }

        public void DraftChanged(IEnumerable<IDrawingEntity> entities)
        {
            var isLastDraftState = ReferenceEquals(DraftState, CurrentState);
            redoSteps.Clear();

            DraftState = new HistoryState(entities, ctrl.GetState());
            if (isLastDraftState)
            {
                CurrentState = DraftState;
            }
        }

        public void DraftEditFinished()
        {
            // Commits the draft as one undo step, but only if it has diverged from CurrentState.
            if (DraftState != null && !ReferenceEquals(DraftState, CurrentState))
            {
                redoSteps.Clear();
                undoSteps.Push(CurrentState);
                CurrentState = DraftState;
            }

            DraftState = null;
        }

        public void Undo()
        {
            if (DraftState is null || DraftState == CurrentState)
            {
                ChangeState(undoSteps, redoSteps);
            }
            else
            {
                // Drops the open draft by restoring the last committed snapshot. The draft goes to
                // the redo stack only when IsSerializable is true.
                CurrentState.Restore(ctrl);
                if (DraftState != null && DraftState.IsSerializable)
                {
                    redoSteps.Push(DraftState);
                }
            }

            DraftState = null;
        }

        public void Redo()
        {
            ChangeState(redoSteps, undoSteps);
        }

        void ChangeState(Stack<HistoryState> from, Stack<HistoryState> to)
        {
            // An empty source stack makes the call do nothing.
            if (from.Count > 0)
            {
                to.Push(CurrentState);

                CurrentState = from.Pop();
                CurrentState.Restore(ctrl);
            }
        }
    }
}
