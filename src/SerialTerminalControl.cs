using System;
using System.Text;
using System.Threading;
using GenericSerialPort;
using System.Windows.Forms;

namespace SharedControls {
    public class SerialTerminalControl : TerminalGridControl {
        private SerialPortBase curSerial;
        public SerialPortBase SerialPort {
            get {
                return curSerial;
            }
            set {
                if (curSerial == value)
                    return;
                if (curSerial != null) {
                    curSerial.RxByte -= SerialRxByte;
                }
                curSerial = value;
                if(curSerial != null) {
                    curSerial.RxByte += SerialRxByte;
                }
            }
        }

        System.Threading.Timer timer;
        StringBuilder serialBuf;
        private readonly object serialBufLock = new object();
        public SerialTerminalControl()
        {
            serialBuf = new StringBuilder();

            // The timer callback runs on a pool thread and is marshalled to the UI thread inside
            // the callback. It flushes received bytes every 100 ms, starting at once, once the
            // control has a window.
            timer = new System.Threading.Timer(TimerInterval, null, 0, 100); //Every 100ms
        }

        protected override void Dispose(bool disposing) {
            timer.Dispose();
            SerialPort = null;
            base.Dispose(disposing);
        }

        private void TimerTick(Object sender, EventArgs e)
        {
            if (serialBuf.Length > 0)
            {
                MethodInvoker invoker = () => ProcessMultiCharacterInput(serialBuf.ToString());
                Invoke(invoker);
                serialBuf = new StringBuilder();
            }
        }

        protected override void OnUserCharacterProduced(UserCharEventArgs e) {
            base.OnUserCharacterProduced(e);
            if (curSerial != null && curSerial.IsOpen) {
                // The cast keeps only the low byte, so characters above 255 are not sent as they
                // were typed.
                curSerial.WriteByte((byte)e.Character);
            }
        }
        /// <summary>
        /// Called from the serial port's receive path. Each byte becomes one Char, which is Latin-1
        /// style and not UTF-8 decoded.
        /// </summary>
        private void SerialRxByte(byte b) {
            lock (serialBufLock)
                serialBuf.Append((Char)b);
        }
        private void TimerInterval(Object ignored) {
            // Without a window there is no UI thread to run on, so the bytes wait in the buffer;
            // a window destroyed while the call waits drops the call.
            if (!IsHandleCreated)
                return;
            if (InvokeRequired) {
                MethodInvoker invoker = () => TimerInterval(null);
                try {
                    Invoke(invoker);
                } catch (InvalidOperationException) when (IsDisposed || !IsHandleCreated) {
                }
                return;
            }
            string received;
            // The buffer is swapped under the lock, so bytes arriving during processing go into
            // the new buffer and are not lost. The slow grid update runs outside the lock.
            lock (serialBufLock) {
                received = serialBuf.ToString();
                serialBuf = new StringBuilder();
            }
            ProcessMultiCharacterInput(received);
        }
    }
}
