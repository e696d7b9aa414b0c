// Stand-in for GuiLabs.Undo: Transaction, written from this repository's callers (drawers and behaviors of 004_IntersectionEditor).
using System;
using System.Collections.Generic;

namespace GuiLabs.Undo
{
    /// <summary>
    /// Groups the actions recorded while it is open into one undo step. Commit or Dispose keeps
    /// them (so a using block without Commit keeps them too); Rollback undoes them. After the
    /// first of these, the others do nothing.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly ActionManager actionManager;
        private bool closed;

        private Transaction(ActionManager actionManager, bool delayed)
        {
            this.actionManager = actionManager;
            Delayed = delayed;
        }

        /// <summary>
        /// True when recorded actions are only collected and run at commit; every caller here
        /// uses immediate transactions, so drawings show each step at once.
        /// </summary>
        internal bool Delayed { get; }

        internal List<IAction> Actions { get; } = new List<IAction>();

        /// <summary>
        /// Opens a transaction on the manager; it nests inside any transaction already open there.
        /// </summary>
        public static Transaction Create(ActionManager actionManager, bool delayed = false)
        {
            if (actionManager == null)
            {
                throw new ArgumentNullException(nameof(actionManager));
            }
            var transaction = new Transaction(actionManager, delayed);
            actionManager.Open(transaction);
            return transaction;
        }

        public void Commit()
        {
            if (closed)
            {
                return;
            }
            closed = true;
            actionManager.Commit(this);
        }

        public void Rollback()
        {
            if (closed)
            {
                return;
            }
            closed = true;
            actionManager.Rollback(this);
        }

        public void Dispose()
        {
            Commit();
        }
    }
}
