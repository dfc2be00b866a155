/*
 * Estimates frames per second from a running frame counter. It keeps recent counts with their
 * timestamps and divides the change in count since the oldest kept sample by the time elapsed; for
 * example, 100 frames, then 160 frames two seconds later, gives 30 fps.
 */
using System;
using System.Collections;

namespace Common
{
    class FramePerSecond
    {
        Queue
            FrameCounts = new Queue(),
            FrameTimes = new Queue();

        private void clear()
        {
            FrameCounts.Clear();
            FrameTimes.Clear();
        }

        public double Fps(int FrameCount)
        {
            double Result = 0;

            FrameCounts.Enqueue(FrameCount);
            FrameTimes.Enqueue(DateTime.Now);

            var frames = FrameCount - (int)FrameCounts.Peek();
            var dt = (DateTime.Now - (DateTime)FrameTimes.Peek()).TotalMilliseconds;

            // A counter that goes backwards clears the history, and that call returns 0.
            if (frames < 0)
                clear();
            else
            if (dt > 0)
                Result = 1000.0 * frames / dt;

            // One old sample is dropped per call once more than ten are kept or the oldest is over
            // five seconds old.
            if (FrameCounts.Count > 10 || dt > 5000)
                if (FrameCounts.Count > 0)
                {
                    FrameCounts.Dequeue();
                    FrameTimes.Dequeue();
                }

            return Result;
        }
    }    
}
