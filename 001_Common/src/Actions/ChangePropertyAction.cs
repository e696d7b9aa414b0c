/*
 * Records one reflective property assignment as an undoable step. Construction resolves the
 * property and reads its current value as the undo value, so the action must be built before the
 * property changes. Execute and UnExecute write either the new value or the captured old value
 * through PropertyInfo.SetValue. TryToMerge folds a later change of the same property on the same
 * object into this action, so a single undo returns to the value seen before the first change.
 */
using GuiLabs.Undo;
using System;
using System.Reflection;

namespace Common.Actions
{
    /// <summary>
    /// Base for undo-redo of property change
    /// Includes merge with follwing actions
    /// </summary>
    public class ChangePropertyAction : IAction
    {
        protected object target;
        protected object oldValue;
        protected object newValue;
        protected PropertyInfo propertyInfo;

        public object ContextInfo { get; private set; }

        /// <summary>
        /// Read from the following action in TryToMerge; only an action with this flag set is
        /// merged into its predecessor.
        /// </summary>
        public bool AllowToMergeWithPrevious { get; set; }

        /// <summary>
        /// Type.GetProperty on the runtime type returns null for an unknown name, which Initialize
        /// rejects with ArgumentException; the target must already be non-null here for GetType to
        /// run.
        /// </summary>
        public ChangePropertyAction(object target, string propertyName, object newValue)
        {
            PropertyInfo propInfo = target.GetType().GetProperty(propertyName);
            Initialize(target, propInfo, newValue);
        }

        public ChangePropertyAction(object target, string propertyName, object newValue, object contextInfo)
        {
            PropertyInfo propInfo = target.GetType().GetProperty(propertyName);
            Initialize(target, propInfo, newValue);
            this.ContextInfo = contextInfo;
        }

        public ChangePropertyAction(object target, PropertyInfo propertyInfo, object newValue)
        {
            Initialize(target, propertyInfo, newValue);
        }

        public ChangePropertyAction(object target, PropertyInfo propertyInfo, object newValue, object contextInfo)
        {
            Initialize(target, propertyInfo, newValue);
            this.ContextInfo = contextInfo;
        }

        /// <summary>
        /// Initialize attribute
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyInfo"></param>
        /// <param name="newValue"></param>
        private void Initialize(object target, PropertyInfo propertyInfo, object newValue)
        {
            if (target == null || propertyInfo == null)
            {
                throw new ArgumentException();
            }
            this.target = target;
            this.propertyInfo = propertyInfo;
            this.newValue = newValue;
            this.oldValue = propertyInfo.GetValue(target);
        }

        /// <summary>
        /// Change property can be executed
        /// </summary>
        /// <returns>return true</returns>
        public virtual bool CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Change property can be unexecuted
        /// </summary>
        /// <returns>return true</returns>
        public virtual bool CanUnExecute()
        {
            return true;
        }

        public virtual void Execute()
        {
            IContextInfo ctxSrc = target as IContextInfo;

            // Targets implementing IContextInfo see this action's context while the setter runs,
            // so code reacting to the change can read it; it is reset to null right after.
            if (ctxSrc != null) ctxSrc.ContextInfo = this.ContextInfo;

            propertyInfo.SetValue(target, newValue);

            if (ctxSrc != null) ctxSrc.ContextInfo = null;
        }

        public virtual void UnExecute()
        {
            IContextInfo ctxSrc = target as IContextInfo;

            if (ctxSrc != null) ctxSrc.ContextInfo = this.ContextInfo;

            propertyInfo.SetValue(target, oldValue);

            if (ctxSrc != null) ctxSrc.ContextInfo = null;
        }

        /// <summary>
        /// Merge follwing actions with previous actions, so that undo/redo does not need to be step by step 
        /// </summary>
        /// <param name="followingAction"></param>
        /// <returns></returns>
        public virtual bool TryToMerge(IAction followingAction)
        {
            ChangePropertyAction action = followingAction as ChangePropertyAction;
            // Merging needs the same target by reference and a property with the same name;
            // anything else returns false and leaves this action unchanged.
            if (action != null && action.AllowToMergeWithPrevious && ReferenceEquals(action.target, target)
                && action.propertyInfo != null && action.propertyInfo.Name.Equals(propertyInfo.Name))
            {
                // Keeping oldValue while taking the later newValue makes redo apply the final
                // value and undo return to the original. The value is also written to the target
                // here, without setting ContextInfo.
                newValue = action.newValue;
                propertyInfo.SetValue(target, action.newValue);

                return true;
            }
            return false;
        }
    }
}
