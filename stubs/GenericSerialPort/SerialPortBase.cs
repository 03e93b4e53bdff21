// Stand-in for the maker's GenericSerialPort library (not to be had). A serial port is a device:
// SerialPortBase carries only the members the terminal uses, and MemorySerialPort is an in-memory
// wire whose far end (the host or a test) delivers bytes with Receive and reads what was written.
using System;
using System.Collections.Generic;

namespace GenericSerialPort
{
	public delegate void RxByteHandler(byte b);

	public abstract class SerialPortBase
	{
		/// <summary>Raised once per received byte, possibly on another thread.</summary>
		public event RxByteHandler RxByte;

		public abstract bool IsOpen { get; }

		public abstract void WriteByte(byte b);

		protected void OnRxByte(byte b)
		{
			RxByteHandler handler = RxByte;
			if (handler != null)
				handler(b);
		}
	}

	public class MemorySerialPort : SerialPortBase
	{
		private readonly List<byte> written = new List<byte>();
		private bool isOpen;

		public override bool IsOpen
		{
			get { return isOpen; }
		}

		public void Open()
		{
			isOpen = true;
		}

		public void Close()
		{
			isOpen = false;
		}

		public override void WriteByte(byte b)
		{
			if (!isOpen)
				throw new InvalidOperationException("The port is closed.");
			lock (written)
				written.Add(b);
		}

		/// <summary>The bytes written to the port so far, oldest first.</summary>
		public byte[] Written
		{
			get { lock (written) return written.ToArray(); }
		}

		/// <summary>Delivers bytes from the far end, raising RxByte on the calling thread.</summary>
		public void Receive(params byte[] bytes)
		{
			foreach (byte b in bytes)
				OnRxByte(b);
		}
	}
}
