/*
 * Splits a character stream into plain characters and parsed ESC [ control sequences, one input
 * character at a time. Process keeps the partial sequence in escapeSequence across calls and
 * returns null while one is being collected. When a final letter arrives, it hands the buffer to
 * EscapeSeq.Parse, which strips the leading ESC [, reads an optional '?' and ';'-separated
 * numbers, and maps the letter through CodeForLetter. Anything that breaks a sequence discards the
 * buffer and comes back as an ordinary character.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace SharedControls
{
    public class TerminalOutputStream
    {
        /// <summary>
        /// Each entry that Process returns sets exactly one of these two properties.
        /// </summary>
        public class Entry
        {
            public char? Character { get; set; }
            public EscapeSeq EscapeSeq { get; set; }
        }
        public enum EscapeSeqType
        {
            //From CP/M
            Backspace, //008
            //From VT100
            MoveCursorUp, //A
            MoveCursorDown, //B
            MoveCursorLeft, //D
            MoveCursorRight, //C
            MoveCursorNextLineBeginning, //E
            MoveCursorPrevLineBeginning, //F
            MoveCursorToColumn, //G
            MoveCursorToRowAndColumn, //H
            ClearPartOfScreen, //J
            ClearPartOfLine, //K
            SaveCursorPos, //s
            RestoreCursorPos, //u
            HideCursor, //?25l
            ShowCursor //?25h
        }

        public class EscapeSeq
        {
            public EscapeSeqType EscapeCode { get; set; }
            public List<int> Parameters { get; set; }
            public static EscapeSeq Parse(string str)
            {
                try
                {
                    // The shortest accepted form is ESC, '[' and the final letter, as in ESC[A.
                    if (str.Length < 3 || !Char.IsLetter(str.Last()))
                        return null;
                    // Drops ESC and '['. For ESC[2;5H this leaves "2;5H", and param becomes "2;5".
                    var chars = str.Substring(2);
                    string param = chars.Substring(0, chars.Length - 1);
                    Char? startChar = null; //The optional prefix, if there is one
                    if (param.StartsWith("?"))
                    {
                        startChar = param[0];
                        param = param.Substring(1);
                    }
                    var paramsStr = new List<string>(param.Split(';'));
                    // Splitting an empty string yields one empty element, which is cleared so that
                    // ESC[K has no parameters and the caller's defaults apply. An empty part
                    // anywhere else, as in ESC[;5H, makes Int32.Parse throw, and the whole
                    // sequence returns null.
                    if (paramsStr.Count == 1 && paramsStr[0] == String.Empty)
                        paramsStr.Clear();
                    var parameters = paramsStr.ConvertAll<int>(s => Int32.Parse(s));
                    var entry = new EscapeSeq() { Parameters = parameters };
                    var code = CodeForLetter(chars.Last(), startChar);
                    if (code == null)
                        return null;
                    entry.EscapeCode = code.Value;
                    return entry;
                }
                catch
                {
                    return null;
                }

            }
            /// <summary>
            /// Letters other than 'l' and 'h' ignore the '?' prefix, so ESC[?A still moves up. For
            /// those two letters only the prefix is checked, not the number after it.
            /// </summary>
            private static EscapeSeqType? CodeForLetter(Char letter, Char? startChar)
            {
                switch(letter)
                {
                    case 'A':
                        return EscapeSeqType.MoveCursorUp;
                    case 'B':
                        return EscapeSeqType.MoveCursorDown;
                    case 'C':
                        return EscapeSeqType.MoveCursorRight;
                    case 'D':
                        return EscapeSeqType.MoveCursorLeft;
                    case 'E':
                        return EscapeSeqType.MoveCursorNextLineBeginning;
                    case 'F':
                        return EscapeSeqType.MoveCursorPrevLineBeginning;
                    case 'G':
                        return EscapeSeqType.MoveCursorToColumn;
                    case 'H':
                    case 'f':
                        return EscapeSeqType.MoveCursorToRowAndColumn;
                    case 'J':
                        return EscapeSeqType.ClearPartOfScreen;
                    case 'K':
                        return EscapeSeqType.ClearPartOfLine;
                    case 's':
                        return EscapeSeqType.SaveCursorPos;
                    case 'u':
                        return EscapeSeqType.RestoreCursorPos;
                    case 'l':
                        if (startChar == '?')
                            return EscapeSeqType.HideCursor;
                        return null;
                    case 'h':
                        if (startChar == '?')
                            return EscapeSeqType.ShowCursor;
                        return null;
                    default:
                        return null;


                }
            }
        }
        StringBuilder escapeSequence = new StringBuilder();
        
        public Entry Process(Char ch)
        {
            // NUL abandons any partial sequence without producing output.
            if (ch == '\x00')
            {
                escapeSequence = new StringBuilder();
                return null;
            }
            else if (ch == '\x0d')
            {
                // Carriage returns are dropped in every state and leave a partial sequence intact.
                return null;
            }
            else if (ch == '\x08')
            {
                // Backspace is reported even in the middle of a sequence, and the partial sequence
                // is kept.
                return new Entry() { EscapeSeq = new EscapeSeq() { EscapeCode = EscapeSeqType.Backspace, Parameters = new List<int>() } };
            }
            else if (escapeSequence.Length == 0)
            {
                if (ch == '\x1b')
                {
                    escapeSequence.Append(ch);
                    return null;
                }
                return new Entry() { Character = ch };
            }
            else if (escapeSequence.Length == 1)
            {
                // Only '[' continues after ESC. Any other character ends the attempt and is
                // returned as text while the ESC itself is lost, so ESC x yields just x.
                if (ch == '[')
                {
                    escapeSequence.Append(ch);
                    return null;
                }
                else
                {
                    escapeSequence = new StringBuilder();
                    return new Entry() { Character = ch };
                }
            }
            else if (Char.IsLetter(ch))
            {
                // A letter always ends the sequence. When parsing fails, only the letter is
                // returned and the buffered characters are discarded, so ESC[5Z shows Z.
                escapeSequence.Append(ch);
                var seq = EscapeSeq.Parse(escapeSequence.ToString());
                if (seq != null)
                {
                    escapeSequence = new StringBuilder();
                    return new Entry() { EscapeSeq = seq };
                }
                else
                {
                    escapeSequence = new StringBuilder();
                    return new Entry() { Character = ch };
                }
            }
            else if (ch == '?' || ch == ';' || Char.IsNumber(ch))
            {
                // Digits, separators and the '?' prefix accumulate until a letter closes the
                // sequence.
                escapeSequence.Append(ch);
                return null;
            }
            else
            {
                // Any other character, such as a space, cancels the sequence and is returned as
                // text.
                escapeSequence = new StringBuilder();
                return new Entry() { Character = ch };
            }
        }
    }
}
