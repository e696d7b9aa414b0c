// Stand-in for GuiLabs.Undo: ActionManager, the undo/redo history, written from this repository's callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using Caliburn.Micro;

namespace GuiLabs.Undo
{
    /// <summary>
    /// Runs actions and keeps them for undo and redo. Actions recorded while a transaction is open
    /// go into that transaction; a committed transaction becomes one undo step (of the enclosing
    /// transaction when transactions are nested).
    /// </summary>
    public class ActionManager
    {
        private static readonly List<Assembly> actionMessageAssemblies = new List<Assembly>();

        private readonly Stack<IAction> undoStack = new Stack<IAction>();
        private readonly Stack<IAction> redoStack = new Stack<IAction>();
        private readonly List<Transaction> openTransactions = new List<Transaction>();

        /// <summary>
        /// The aggregator of the editor this manager belongs to (stored for the owner).
        /// </summary>
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// While true, RecordAction only runs the action: it is not recorded, merged or undoable
        /// (used for previews and map panning).
        /// </summary>
        public bool ExecuteImmediatelyWithoutRecording { get; set; }

        /// <summary>
        /// Registers an assembly that holds the application's action and message types (stored).
        /// </summary>
        public static void RegisterGetActionMessageAssembly(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException(nameof(assembly));
            }
            lock (actionMessageAssemblies)
            {
                if (!actionMessageAssemblies.Contains(assembly))
                {
                    actionMessageAssemblies.Add(assembly);
                }
            }
        }

        /// <summary>
        /// Runs the action and records it, in the innermost open transaction or else as a new undo
        /// step; the redo history is dropped. When the last recorded action of the same place can
        /// merge the new one (IAction.TryToMerge), the new one is folded into it instead. An action
        /// that cannot execute is ignored. Inside a delayed transaction the action only runs at commit.
        /// </summary>
        public void RecordAction(IAction action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            if (ExecuteImmediatelyWithoutRecording)
            {
                if (action.CanExecute())
                {
                    action.Execute();
                }
                return;
            }

            Transaction transaction = openTransactions.Count > 0 ? openTransactions[openTransactions.Count - 1] : null;
            if (transaction != null && transaction.Delayed)
            {
                transaction.Actions.Add(action);
                return;
            }

            IAction previous = transaction != null
                ? (transaction.Actions.Count > 0 ? transaction.Actions[transaction.Actions.Count - 1] : null)
                : (undoStack.Count > 0 ? undoStack.Peek() : null);
            if (previous != null && previous.TryToMerge(action))
            {
                if (transaction == null)
                {
                    redoStack.Clear();
                }
                return;
            }

            if (!action.CanExecute())
            {
                return;
            }
            action.Execute();
            Add(transaction, action);
        }

        /// <summary>
        /// Opens a transaction; use it in a using block (Dispose commits) or call Commit/Rollback.
        /// </summary>
        public Transaction CreateTransaction()
        {
            return Transaction.Create(this);
        }

        /// <summary>
        /// Undoes the last undo step, if there is one that can be undone.
        /// </summary>
        public void Undo()
        {
            if (undoStack.Count == 0 || !undoStack.Peek().CanUnExecute())
            {
                return;
            }
            IAction action = undoStack.Pop();
            action.UnExecute();
            redoStack.Push(action);
        }

        /// <summary>
        /// Redoes the last undone step, if there is one that can be executed.
        /// </summary>
        public void Redo()
        {
            if (redoStack.Count == 0 || !redoStack.Peek().CanExecute())
            {
                return;
            }
            IAction action = redoStack.Pop();
            action.Execute();
            undoStack.Push(action);
        }

        /// <summary>
        /// Forgets the undo and redo history.
        /// </summary>
        public void Clear()
        {
            undoStack.Clear();
            redoStack.Clear();
        }

        internal void Open(Transaction transaction)
        {
            openTransactions.Add(transaction);
        }

        /// <summary>
        /// Closes the transaction (and any still open inside it); its actions, run now if it was
        /// delayed, become one step of the enclosing transaction or of the history.
        /// </summary>
        internal void Commit(Transaction transaction)
        {
            int index = openTransactions.IndexOf(transaction);
            if (index < 0)
            {
                return;
            }
            for (int i = openTransactions.Count - 1; i > index; i--)
            {
                openTransactions[i].Commit();
            }
            openTransactions.RemoveAt(index);

            if (transaction.Delayed)
            {
                var executed = new List<IAction>();
                foreach (IAction action in transaction.Actions)
                {
                    if (action.CanExecute())
                    {
                        action.Execute();
                        executed.Add(action);
                    }
                }
                transaction.Actions.Clear();
                transaction.Actions.AddRange(executed);
            }
            if (transaction.Actions.Count == 0)
            {
                return;
            }

            Transaction outer = index > 0 ? openTransactions[index - 1] : null;
            Add(outer, new MultiAction(transaction.Actions));
        }

        /// <summary>
        /// Closes the transaction (and any still open inside it) and undoes what it ran.
        /// </summary>
        internal void Rollback(Transaction transaction)
        {
            int index = openTransactions.IndexOf(transaction);
            if (index < 0)
            {
                return;
            }
            for (int i = openTransactions.Count - 1; i > index; i--)
            {
                openTransactions[i].Rollback();
            }
            openTransactions.RemoveAt(index);

            if (!transaction.Delayed)
            {
                for (int i = transaction.Actions.Count - 1; i >= 0; i--)
                {
                    transaction.Actions[i].UnExecute();
                }
            }
            transaction.Actions.Clear();
        }

        private void Add(Transaction transaction, IAction action)
        {
            if (transaction != null)
            {
                transaction.Actions.Add(action);
            }
            else
            {
                undoStack.Push(action);
                redoStack.Clear();
            }
        }

        /// <summary>
        /// The actions of a committed transaction as one step: run in order, undone in reverse.
        /// </summary>
        private sealed class MultiAction : IAction
        {
            private readonly List<IAction> actions;

            public MultiAction(IEnumerable<IAction> actions)
            {
                this.actions = new List<IAction>(actions);
            }

            public bool AllowToMergeWithPrevious { get; set; }

            public void Execute()
            {
                foreach (IAction action in actions)
                {
                    action.Execute();
                }
            }

            public void UnExecute()
            {
                for (int i = actions.Count - 1; i >= 0; i--)
                {
                    actions[i].UnExecute();
                }
            }

            public bool CanExecute()
            {
                return actions.TrueForAll(action => action.CanExecute());
            }

            public bool CanUnExecute()
            {
                return actions.TrueForAll(action => action.CanUnExecute());
            }

            public bool TryToMerge(IAction followingAction)
            {
                return false;
            }
        }
    }
}
