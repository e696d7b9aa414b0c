/*
 * Pairs a display label with a bit flag; the label is fixed at construction and defaults to empty,
 * while the flag stays settable and defaults to false.
 */
namespace IntersectionEditor.ViewModels
{
  public class BitStringViewModel
  {
    public string DisplayText { get; private set; }

    public bool BitValue { get; set; }

    public BitStringViewModel()
    {
      DisplayText = "";
      BitValue = false;
    }

    public BitStringViewModel(string displayText)
    {
      DisplayText = displayText;
      BitValue = false;
    }

    public BitStringViewModel(string displayText, bool isSet)
    {
      DisplayText = displayText;
      BitValue = isSet;
    }
  }
}
