/*
 * Provides an undoable property change on a figure that also refreshes the figure's geometry. The
 * inherited change-property action sets the value by reflection, and each step here follows the
 * set with a recalculation and a visual update when the target is an IFigure.
 */
using Common.Actions;
using DynamicGeometry;
using GuiLabs.Undo;

namespace IntersectionEditor.Graphic.Actions
{
    class ChangeFigurePropertyAction : ChangePropertyAction
    {
        public ChangeFigurePropertyAction(object target, string propertyName, object newValue) : base(target, propertyName, newValue)
        {
        }
        public override void Execute()
        {
            propertyInfo.SetValue(target, newValue);
            RecalculateAndUpdateVisual();
        }

        public override bool TryToMerge(IAction followingAction)
        {
            // Recalculation runs whether or not the merge succeeded.
            bool merged = base.TryToMerge(followingAction);
            RecalculateAndUpdateVisual();
            return merged;
        }

        public override void UnExecute()
        {
            propertyInfo.SetValue(target, oldValue);
            RecalculateAndUpdateVisual();
        }

        protected void RecalculateAndUpdateVisual()
        {
            var figure = target as IFigure;
            if (figure != null)
            {
                figure.Recalculate();
                figure.UpdateVisual();
            }
        }

    }
}
