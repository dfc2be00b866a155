/*
 * Wraps a serial port with open and close helpers that report errors as strings, and with chunked
 * sending. OpenPort with arguments sets the port name and opens the port through the parameterless
 * OpenPort, then sets the baud rate and encoding, closing the port again if either fails; an empty
 * string means success. ClosePort records when it ran, and the parameterless OpenPort sleeps until
 * a second has passed since then before opening. SendBytes writes in packets and stores the
 * running byte count under the lock, so BytesSentProgress can read it while the message loop is
 * pumped between packets.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.IO.Ports;

namespace Common
{
    class CommPort : SerialPort
    {
        /// <summary>
        /// Starts at construction time, so the first OpenPort can also sleep for up to a second.
        /// </summary>
        private DateTime lastClose = DateTime.Now;

        private int bytesSentProgress;
        private object guard = new object();

        public int BytesSentProgress()
        {
            lock (this.guard)
                return this.bytesSentProgress;
        }

        public string OpenPort()
        {
            string Error = "";
            TimeSpan T = lastClose.AddSeconds(1) - DateTime.Now;
            if (T.TotalMilliseconds > 0) Thread.Sleep(T);
            try
            {
                this.Open();
            }
            catch
            {
                Error = "unavailable";
            }            
            return Error;
        }

        public string OpenPort(string portName, string baudRate, string enCoding)
        {
            string Error = "";

            try
            {
                this.PortName = portName;
            }
            catch
            {
                Error = "unavailable";
            }

            // The port is opened before the baud rate and encoding are applied, so a bad value for
            // either closes a port that is already open.
            if (Error == "") Error = OpenPort();

            if (Error == "")
            {
                int br = 0;
                try
                {
                    br = Convert.ToInt32(baudRate);
                }
                catch
                {
                    Error = "wrong baudrate";
                }                

                try
                {
                    this.BaudRate = br;
                }
                catch
                {
                    Error = "wrong baudrate";
                }

                if (Error != "")
                    ClosePort();
            }

            if (Error == "")
            {
                try
                {
                    this.Encoding = Encoding.GetEncoding(enCoding);
                }
                catch
                {
                    Error = "wrong encoding";
                    ClosePort();
                }
            }
            
            // The timeouts are set even when an error is returned, and SendBytes sizes its packets
            // from WriteTimeout.
            this.ReadTimeout = 500;
            this.WriteTimeout = 500;

            return Error;
        }

        public void ClosePort()
        {
            try
            {
                this.Close();
            }
            catch { }
            lastClose = DateTime.Now;
        }

        public void SendBytes(byte[] data)
        {
            if (!this.IsOpen) return;
            
            // A packet is a quarter of what can go out within the write timeout, and at least one
            // byte (an infinite timeout, -1, gives none). Example: 500 ms at 9600 baud with 8 data
            // bits gives 0.5*1200/4 = 150 bytes.
            int PacketSize = Math.Max(1, Convert.ToInt32(WriteTimeout/1000d*(BaudRate/DataBits)/4d));
            int BytesSent = 0;

           while (BytesSent < data.Length)
            {
                if (BytesSent + PacketSize > data.Length) PacketSize = data.Length - BytesSent;
               this.Write(data, BytesSent, PacketSize);
               BytesSent += PacketSize;
                lock (this.guard)
                    this.bytesSentProgress = BytesSent;
                // Pumping messages after each packet lets a UI handler poll BytesSentProgress
                // while the send is still running.
                Application.DoEvents();
            }                            
        }

        public void SendText(string text)
        {
            SendBytes(this.Encoding.GetBytes(text));
        }
    }
}
