/*
 * Renders a character stream on the grid the way a terminal would, and reports typed keys outward.
 * Incoming text goes through ProcessMultiCharacterInput or ProcessCharacterInput, which feed a
 * TerminalOutputStream. Each entry it yields is either written as a character or applied as a
 * cursor or clearing command. Key presses are not drawn; they are only raised through the
 * overridable OnUserCharacterProduced and UserCharacterProduced, so whatever consumes them decides
 * whether text comes back to be shown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SharedControls {
    public class TerminalGridControl : SelectableCharacterGridControl {

        public class UserCharEventArgs: EventArgs {
            public Char Character { get; set; }
        }

        /// <summary>Called whenever the user produces character output to be handled.</summary>
        [Category("Action")]
        [Description("Called whenever the user produces character output to be handled.")]
        public event EventHandler<UserCharEventArgs> UserCharacterProduced;

        TerminalOutputStream terminalStream = new TerminalOutputStream();
        bool overwriteMode = false;
        public TerminalGridControl() {
            CharacterGrid.KeyPress += this.CharacterGrid_KeyPress;
        }

        /// <summary>
        /// Send the clipboard to the user character input handler.
        /// </summary>
        public void PasteCharacterInput() {
            // Pasted text takes the display path, the same as received text, not the
            // UserCharacterProduced path.
            if (Clipboard.ContainsText())
                ProcessMultiCharacterInput(Clipboard.GetText());
        }

        /// <summary>
        /// Send a block of text to the user character handler.
        /// </summary>
        public void ProcessMultiCharacterInput(string command) {
            // Redraws stay blocked across the whole string, and the earlier block state is put
            // back afterwards. A caller that already blocks keeps control of when the grid
            // repaints; only an unblocked caller gets one Invalidate at the end.
            bool origBlock = CharacterGrid.BlockScreenUpdates;
            CharacterGrid.BlockScreenUpdates = true;
            foreach (Char ch in command)
                ProcessCharacterInput(ch);
            CharacterGrid.BlockScreenUpdates = origBlock;
            if (!origBlock)
                CharacterGrid.Invalidate();
        }


        /// <summary>
        /// This is used to display a char from the user in the terminal.
        /// </summary>
        public void ProcessCharacterInput(Char ch) {
            // The stream returns null while it is still collecting an escape sequence or when it
            // drops the character, so nothing changes on screen in those cases.
            var result = terminalStream.Process(ch);
            if (result != null) {
                bool origBlock = CharacterGrid.BlockScreenUpdates;
                CharacterGrid.BlockScreenUpdates = true;
                if (result.Character != null) {
                    InsertChar(result.Character.Value);
                } else if (result.EscapeSeq != null) {
                    ProcessEscapeSequence(result.EscapeSeq);
                }
                CharacterGrid.BlockScreenUpdates = origBlock;
                CharacterGrid.Invalidate();
            }
        }

        private void ProcessEscapeSequence(TerminalOutputStream.EscapeSeq seq) {
            if (seq.Parameters == null)
                return;
            // Saved so that any command leaving the cursor in a position CursorIsValid rejects can
            // be undone at the end of this method.
            Point curLocBeforeEsc = CharacterGrid.CursorLocation;
            //Defaults if parameter doesn't exist
            int param1 = seq.Parameters.Count >= 1 ? seq.Parameters[0] : 1;
            // Examples: ESC[A moves up one row, and ESC[H goes to row 1, column 1, which is
            // Point(0,0).
            int param2 = seq.Parameters.Count >= 2 ? seq.Parameters[1] : 1;
            switch (seq.EscapeCode) {
                case TerminalOutputStream.EscapeSeqType.Backspace:
                    CharacterGrid.DoBackspace();
                    break;
                case TerminalOutputStream.EscapeSeqType.MoveCursorUp:
                    CharacterGrid.OffsetCursor(0, -param1);
                    break;
                case TerminalOutputStream.EscapeSeqType.MoveCursorDown:
                    CharacterGrid.OffsetCursor(0, param1);
                    break;
                case TerminalOutputStream.EscapeSeqType.MoveCursorLeft:
                    CharacterGrid.OffsetCursor(-param1, 0);
                    break;
                case TerminalOutputStream.EscapeSeqType.MoveCursorRight:
                    CharacterGrid.OffsetCursor(param1, 0);
                    break;
                case TerminalOutputStream.EscapeSeqType.MoveCursorNextLineBeginning:
                    CharacterGrid.CursorLocation = new Point(0, curLocBeforeEsc.Y + param1);
                    break;
                case TerminalOutputStream.EscapeSeqType.MoveCursorPrevLineBeginning:
                    CharacterGrid.CursorLocation = new Point(0, curLocBeforeEsc.Y - param1);
                    break;
                case TerminalOutputStream.EscapeSeqType.MoveCursorToColumn: //Not zero indexed (param - 1)
                    CharacterGrid.CursorLocation = new Point(param1 - 1, curLocBeforeEsc.Y);
                    break;
                // Parameters arrive as row then column, while Point takes X first, so ESC[5;10H
                // becomes Point(9,4).
                case TerminalOutputStream.EscapeSeqType.MoveCursorToRowAndColumn: //Not zero indexed (param - 1)
                    CharacterGrid.CursorLocation = new Point(param2 - 1, param1 - 1);
                    break;
                case TerminalOutputStream.EscapeSeqType.ClearPartOfScreen:
                    // The count check is needed because a missing parameter defaults param1 to 1
                    // above, which would otherwise pick ClearToCursor. ESC[J therefore clears from
                    // the cursor, ESC[1J clears up to it, and any other value empties the lines
                    // and homes the cursor.
                    if (seq.Parameters.Count == 0 || param1 == 0)
                        CharacterGrid.ClearFromCursor();
                    else if (param1 == 1)
                        CharacterGrid.ClearToCursor();
                    else { //param1 == 2
                        CharacterGrid.CursorLocation = new Point(0, 0);
                        CharacterGrid.Lines = new string[] { };
                    }
                    break;
                case TerminalOutputStream.EscapeSeqType.ClearPartOfLine:
                    // Uses the same count check as the screen case. For 2, both halves of the
                    // current line are cleared in turn.
                    if (seq.Parameters.Count == 0 || param1 == 0) {
                        CharacterGrid.ClearLineFromCursor();
                    } else if (param1 == 1) {
                        CharacterGrid.ClearLineToCursor();
                    } else { //param1 == 2
                        CharacterGrid.ClearLineToCursor();
                        CharacterGrid.ClearLineFromCursor();
                    }
                    break;
                case TerminalOutputStream.EscapeSeqType.SaveCursorPos:
                    CharacterGrid.SaveCursorPosition();
                    break;
                case TerminalOutputStream.EscapeSeqType.RestoreCursorPos:
                    CharacterGrid.LoadCursorPosition();
                    break;
                case TerminalOutputStream.EscapeSeqType.HideCursor:
                    CharacterGrid.CursorVisible = false;
                    break;
                case TerminalOutputStream.EscapeSeqType.ShowCursor:
                    CharacterGrid.CursorVisible = true;
                    break;
                default:
                    throw new ApplicationException("Invalid escape sequence");
            }
            // Restores the position from before the sequence whenever the result fails
            // CursorIsValid, whichever command moved it.
            if (!CharacterGrid.CursorIsValid)
                CharacterGrid.CursorLocation = curLocBeforeEsc; //Don't allow out of bounds
        }


        private void InsertChar(Char ch) {
            if (overwriteMode) {
                CharacterGrid.OverwriteChar(ch);
            } else {
                CharacterGrid.InsertChar(ch);
            }
        }

        /// <summary>
        /// Each typed key is reported once and is not written to the grid here.
        /// </summary>
        private void CharacterGrid_KeyPress(object sender, KeyPressEventArgs e) {
            OnUserCharacterProduced(new UserCharEventArgs() { Character = e.KeyChar });
        }

        /// <summary>
        /// SerialTerminalControl overrides this: it calls the base first and then writes the
        /// character to its port when the port is open.
        /// </summary>
        protected virtual void OnUserCharacterProduced(UserCharEventArgs e) {
            if (UserCharacterProduced != null)
                UserCharacterProduced(this, e);
        }
    }
}
