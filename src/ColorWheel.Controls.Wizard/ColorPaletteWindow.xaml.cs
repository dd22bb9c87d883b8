/*
 * Hosts a palette control in a child window, passing its palette through and relaying its OK and
 * Cancel events to this window's subscribers before closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ColorWheel.Controls.Wizard {
	public partial class ColorPaletteWindow : ChildWindow {
		public ColorPaletteWindow() {
			InitializeComponent();
			palette.OnOK += (s, e) => {
				if(OnOK != null) {
					// Subscribers receive the inner control as sender, not this window.
					OnOK(s, e);
				}
				// Closes after subscribers run, even when none are attached.
				this.Close();
			};
			palette.OnCancel += (s, e) => {
				if(OnCancel != null) {
					OnCancel(s, e);
				}
				this.Close();
			};
		}

		public event EventHandler OnOK;
		public event EventHandler OnCancel;

		public Palette Palette {
			get {
				return palette.Palette;
			}
			set {
				palette.Palette = value;
			}
		}
	}
}
