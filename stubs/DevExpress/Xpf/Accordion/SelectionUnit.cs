// Stand-in for DevExpress.Xpf.Accordion: the accordion selection unit, written from this repository's callers.
namespace DevExpress.Xpf.Accordion
{
    /// <summary>
    /// Which items of an <see cref="AccordionControl"/> the user may select.
    /// </summary>
    public enum SelectionUnit
    {
        /// <summary>Only child items; root items can be expanded but not selected.</summary>
        SubItem,

        /// <summary>Child items and root items.</summary>
        SubItemOrRootItem
    }
}
