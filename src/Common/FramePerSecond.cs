using System;
using System.Collections;

namespace Common
{
    /// <summary>
    /// Estimates frames per second from the oldest of up to about 10 recent samples, giving a
    /// sliding average.
    /// </summary>
    class FramePerSecond
    {
        Queue
            StackNo = new Queue(),
            StackT = new Queue();

        private void clear()
        {
            StackNo.Clear();
            StackT.Clear();
        }

        public double Fps(int FrameCount)
        {
            double Result = 0;

            StackNo.Enqueue(FrameCount);
            StackT.Enqueue(DateTime.Now);

            var a = FrameCount - (int)StackNo.Peek();
            var dt = (DateTime.Now - (DateTime)StackT.Peek()).TotalMilliseconds;

            // A frame count that drops below the oldest sample means the counter restarted. The
            // history is then cleared and 0 returned.
            if (a < 0)
                clear();
            else
            if (dt > 0)
                Result = 1000.0 * a / dt;

            // Drops the oldest sample after more than 10 samples, or when it is over 5 seconds
            // old, so the window follows recent speed.
            if (StackNo.Count > 10 || dt > 5000)
                if (StackNo.Count > 0)
                {
                    StackNo.Dequeue();
                    StackT.Dequeue();
                }

            return Result;
        }
    }    
}
