using System;
using System.Windows;
using Common.Properties;
using Common.ViewModels;
using GuiLabs.Undo;

namespace IntersectionEditor.ViewModels
{
	/// <summary>
	/// Dialog that shows one checkbox per value of an enum type and writes the ticked state back
	/// into a string of '0' and '1' characters when it closes.
	/// </summary>
	public class EditBitStringViewModel : DialogViewModel
	{
		public string WindowTitle { get; private set; }
		public string BitString { get; private set; }
		public Caliburn.Micro.BindableCollection<BitStringViewModel> BitStringVMs { get; private set; }

		public EditBitStringViewModel()
		{
			BitStringVMs = new Caliburn.Micro.BindableCollection<BitStringViewModel>();
		}

		public void Setup(Type enumType, string bitString, string windowTitle)
		{
			WindowTitle = windowTitle;
			BitString = bitString;

			//Start populating items.
			BitStringVMs.Clear();

			if (enumType == null)
				return;

			char[] bitStringAsChars = BitString?.ToCharArray();

			Array values = Enum.GetValues(enumType);
			foreach (var val in values)
			{
				var bitStringVM = new BitStringViewModel(Resources.ResourceManager.GetString(val.ToString()));
				// Each enum value's numeric value is used as the character index; positions past
				// the end of the bit string leave the box unticked, and a '1' at that position
				// ticks the box.
				bitStringVM.BitValue = bitStringAsChars != null && (int)val < bitStringAsChars.Length && bitStringAsChars[(int)val].Equals('1') ? true : false;
				BitStringVMs.Add(bitStringVM);
			}
		}

		protected override void OnDeactivate(bool close)
		{
			if (BitStringVMs.Count > 0)
			{
				char[] newValue;
				if (BitString != null)
				{
					newValue = BitString.ToCharArray();
				}
				else
				{
					// With no starting string, the result has exactly one character per checkbox,
					// in enum order.
					newValue = new char[BitStringVMs.Count];
				}
				for (int i = 0; i < BitStringVMs.Count; i++)
				{
					// Checkbox i is written to character i, which matches the read only when the
					// enum values run 0, 1, 2 without gaps.
					newValue[i] = BitStringVMs[i].BitValue ? '1' : '0';
				}
				BitString = new string(newValue);
			}
			else
			{
				BitString = null;
			}
			base.OnDeactivate(close);
		}
	}
}
