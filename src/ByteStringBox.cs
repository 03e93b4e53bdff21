/*
 * Text box that holds hex bytes as two uppercase digits per byte, with one separator character
 * between bytes. Byte i therefore starts at character 3*i, and separators sit where the position
 * modulo 3 is 2. OnKeyPress handles typing: it overwrites digits in place, appends new bytes and
 * deletes whole bytes, then writes base.Text directly. Clipboard keys and window messages go to
 * DoPaste and DoClear, which reuse that key handling and the Value property. TextToBytes and
 * BytesToText convert between text and bytes, and both use the current separator.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace SharedControls
{
	public class ByteStringBox : TextBox
	{
		private char _byteSeparator = ' ';
		/// <summary>
		/// -1 means no limit, because a byte count can never equal it.
		/// </summary>
		private int _maxLen = -1;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public char ByteSeparator
		{
			get { return _byteSeparator; }
			set 
			{
				// A hex digit as separator could not be told apart from the digits, so such values
				// are ignored and the old separator stays.
				if (!HexChar(value))
				{
					base.Text = base.Text.Replace(_byteSeparator, value);
					_byteSeparator = value;
				}
			}
		}

		[Category("Value")]
		[Description("The maximum length allowed of the byte string allowed in the input box.")]
		public int MaximumLength
		{
			get { return _maxLen; }
			set { _maxLen = value; }
		}

		#region Constructors

		public ByteStringBox()
			: base()
		{
		}
		#endregion

		#region Properties

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public byte[] Value
		{
			get
			{
				// Null when the text holds a character that is neither hex nor the separator.
				return TextToBytes(Text);
			}
			set
			{
				if (value != null)
					Text = BytesToText(value);
			}
		}

		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// Text is parsed and reformatted, so "ab,cd" with ',' as separator is stored as
				// "AB,CD". Text that does not parse is ignored and the old text is kept.
				byte[] bytes = TextToBytes(value);
				if (bytes != null)
					base.Text = BytesToText(bytes);
			}
		}
		#endregion

		#region Static Methods

		/// <summary>
		/// Bounds are inclusive: removing 1..2 from five bytes gives count 2 and keeps bytes 0, 3
		/// and 4.
		/// </summary>
		private static byte[] RemoveRange(byte[] bytes, int firstToRemove, int lastToRemove)
		{
			int count = lastToRemove - firstToRemove + 1;
			byte[] result = new byte[bytes.Length - count];

			for (int i = 0; i < firstToRemove; i++)
				result[i] = bytes[i];
			for (int i = lastToRemove +  1; i <bytes.Length; i++)
				result[i - count] = bytes[i];

			return result;
		}

		#endregion

		#region Base Class Overrides

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			char key = e.KeyChar;
			int ch = (int)key;

			int iStart;
			int iLen;
			string text;

			// Every key is marked handled so the base box never inserts characters itself;
			// Ctrl+A/C/V/X are left to OnKeyDown.
			e.Handled = true;

			switch (ch)
			{
				// Handle Select All/Copy/Paste/Cut (Ctrl+A, Ctrl+C, Ctrl+V, Ctrl+X)
				case 1:
				case 3:
				case 22:
				case 24:
					return;
				default:
					iStart = SelectionStart;
					iLen = SelectionLength;
					text = Text;
					// A selection that starts on a separator is moved onto the next byte's first
					// digit.
					if (iLen > 0 && iStart % 3 == 2)
					{
						iStart++;
						iLen--;
					}
					// A selection that ends just after a separator drops that separator, so the
					// following byte is not counted.
					if (iLen > 0 && (iStart + iLen) % 3 == 0)
						iLen--;
					// A bare caret on a separator moves past it, so typing lands on a digit.
					if (iLen == 0 && iStart != text.Length && iStart % 3 == 2)
						iStart++;
					if (ch == (int)Keys.Back)
					{
						if (iLen > 0)
						{
							// (iStart + 1) / 3 is the byte holding iStart: in "AB CD EF", a
							// selection from 3 to 7 gives bytes 1..2 and leaves "AB" with the
							// caret clamped to 2.
							int indexStart = ( iStart +  1) / 3;
							int indexEnd = (iStart + iLen) / 3;
							text = BytesToText(RemoveRange(TextToBytes(text), indexStart, indexEnd));
							iStart = indexStart * 3;
							if (iStart > text.Length)
								iStart = text.Length;
							iLen = 0;
						}
						else
						{
							if (iStart == 0)
							{
								SharedControlCommon.ErrorBeep();
								return;
							}
							// Without a selection, the whole byte before the caret is removed:
							// caret 5 in "AB CD" removes byte 1.
							int index = (iStart - 1) / 3;
							text = BytesToText(RemoveRange(TextToBytes(text), index, index));
							iStart = index * 3;
							if (iStart > text.Length)
								iStart = text.Length;
						}	
					}
					else if (HexChar(key))
					{
						if (iLen > 0)
						{
							int indexStart = (iStart + 1) / 3;
							int indexEnd = (iStart + iLen) / 3;
							// The typed digit overwrites the first selected character; any further
							// whole bytes in the selection are then removed.
							text = text.Substring(0, iStart) + key.ToString() + text.Substring(iStart + 1);
							iStart += 1;
							if (indexStart != indexEnd)
							{
								text = BytesToText(RemoveRange(TextToBytes(text), indexStart + 1, indexEnd));
							}
							iLen = 0;
						}
						else if (iStart == text.Length)
						{
							// Appending stops once the byte count reaches _maxLen.
							if (TextToBytes(text).Length != _maxLen)
							{
								if (iStart == 0)
								{
									// A new byte starts as the typed digit plus a placeholder "0",
									// and the caret stops after the digit so the next key
									// overwrites the placeholder.
									text += key.ToString() + "0";
									iStart += 1;
								}
								else
								{
									text += _byteSeparator.ToString() + key.ToString() + "0";
									iStart += 2;
								}
							}
						}
						else
						{
							// Inside the text, typing overwrites the character at the caret.
							text = text.Substring(0, iStart) + key + text.Substring(iStart + 1);
							iStart += 1;
						}
					}
					else if (key == ByteSeparator)
					{
						if (iLen == 0 && iStart % 3 == 2)
							iStart++;
					}
					else
					{
						SharedControlCommon.ErrorBeep();
						return;
					}
					// base.Text is used so the text is not parsed again by the Text setter.
					base.Text = text.ToUpper();
					this.SelectionStart = iStart;
					this.SelectionLength = iLen;
					break;
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyData == (Keys.A | Keys.Control))
				DoSelectAll();
			else if (e.KeyData == (Keys.C | Keys.Control))
				Copy();
			else if (e.KeyData == (Keys.X | Keys.Control))
			{
				Copy();
				DoClear();
			}
			else if (e.KeyData == (Keys.V | Keys.Control))
				DoPaste();
			else if (e.KeyCode == Keys.Delete)
				ReadOnly = true;
			else
				base.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			ReadOnly = false;
			base.OnKeyUp(e);
		}

		protected override void OnReadOnlyChanged(EventArgs e)
		{
			base.OnReadOnlyChanged(e);
			// Keeps the background from changing while ReadOnly is switched on and off for Delete.
			BackColor = SystemColors.Window;
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_CUT = 0x0300;
			const int WM_PASTE = 0x302;
			const int WM_CLEAR = 0x0303;

			// Clipboard messages from outside the keyboard, such as the context menu, take the
			// same byte-aware paths.
			if (m.Msg == WM_PASTE)
				DoPaste();
			else if (m.Msg == WM_CUT)
			{
				Copy();
				DoClear();
			}
			else if (m.Msg == WM_CLEAR)
				DoClear();
			else
				base.WndProc(ref m);
		}

		#endregion

		#region Private Methods

		private void DoClear()
		{
			// Sends a Backspace with the selection still set, which removes whole bytes.
			if (SelectionLength > 0)
				OnKeyPress(new KeyPressEventArgs((char)Keys.Back));
		}

		private void DoPaste()
		{
			IDataObject ido = Clipboard.GetDataObject();

			if (ido.GetDataPresent(typeof(string)))
			{
				string text = (string)ido.GetData(typeof(string));
				// TextToBytes pads odd input, so pasting "ABC" inserts AB and C0; text that does
				// not parse is dropped.
				byte[] newVal = TextToBytes(text);

				if (newVal == null) return;

				DoClear();

				byte[] value = this.Value;
				// A paste that would pass the maximum length keeps only the bytes that still fit.
				if (_maxLen >= 0 && newVal.Length > _maxLen - value.Length)
					Array.Resize(ref newVal, Math.Max(0, _maxLen - value.Length));
				byte[] finalVal = new byte[newVal.Length + value.Length];
				// Maps the caret to a byte index: caret 2 or 3 gives (2+2)/3 or (3+2)/3, both 1,
				// so the paste goes after the first byte.
				int index = ((this.SelectionStart + 2) / 3);

				for (int i = 0; i < index; i++)
					finalVal[i] = value[i];
				for (int i = index; i < index + newVal.Length; i++)
					finalVal[i] = newVal[i - index];
				for (int i = index + newVal.Length; i < finalVal.Length; i++)
					finalVal[i] = value[i - newVal.Length];

				Value = finalVal;

				SelectionLength = 0;
				// The caret goes to the start of the first byte after the pasted ones.
				SelectionStart = (((index + newVal.Length)) * 3);
			}
		}

		private void DoSelectAll()
		{
			SelectionStart = 0;
			SelectionLength = TextLength;
		}

		private byte[] TextToBytes(string pText)
		{
			// The separator is removed first; anything left that is not hex makes the whole parse
			// fail.
			string cleanString = pText.Replace(_byteSeparator.ToString(), "");
			foreach (char ch in cleanString)
				if (!HexChar(ch)) return null;

			// If string is odd, add a zero at the end.
			if (cleanString.Length % 2 != 0)
				cleanString += "0";

			byte[] result = new byte[cleanString.Length / 2];

			for (int i = 0; i < result.Length; i++)
			{
				string str = cleanString.Substring(i * 2, 2);
				result[i] = byte.Parse(str, System.Globalization.NumberStyles.HexNumber);
			}

			return result;
		}

		private string BytesToText(IEnumerable<byte> pBytes)
		{
			StringBuilder valueText = new StringBuilder();

			foreach (byte b in pBytes)
			{
				if (valueText.Length > 0)
					valueText.Append(_byteSeparator.ToString());
				valueText.Append(b.ToString("X2"));
			}

			return valueText.ToString();
		}

		#endregion

		#region Static Methods

		private static bool HexChar(char pCh)
		{
			// Both letter cases are accepted; the result is uppercased on display.
			const string numbers = "0123456789aAbBcCdDeEfF";

			return numbers.IndexOf(pCh) >= 0;
		}
		#endregion
	}
}
