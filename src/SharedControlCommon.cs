using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace SharedControls
{
	/// <summary>
	/// Contains common functions that the controls use.
	/// </summary>
	public static class SharedControlCommon
	{
		/// <summary>
		/// Plays a system beep sound.
		/// </summary>
		[DllImport("User32.dll")]
		private static extern bool MessageBeep(uint beepType);

		/// <summary>
        /// Gets information about the current theme.
        /// </summary>
        /// <returns>Whether or not themes are active.</returns>
        [DllImport("uxtheme", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern int GetCurrentThemeName(StringBuilder pThemeName,
			int pThemeNameLen, StringBuilder pColorName, int pColorNameLen,
			StringBuilder pSizeName, int pSizeNameLen);

		/// <summary>
		/// Plays the default system beep sound.
		/// </summary>
		public static void ErrorBeep()
		{
			// The return value is ignored, so a beep that fails to play goes unnoticed.
			SharedControlCommon.MessageBeep(0);
		}

		/// <summary>
		/// Wipes out all sub-controls.
		/// </summary>
		public static void SuperClear(Control ctrl)
		{
			// Each child is emptied recursively before it is disposed, so the whole subtree is
			// disposed depth-first.
			foreach (Control c in ctrl.Controls.Cast<Control>().ToArray())
			{
				SuperClear(c);
				c.Dispose();
			}
			// Only the children are removed; ctrl itself stays alive and usable.
			ctrl.Controls.Clear();
		}
	}
}
