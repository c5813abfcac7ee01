/*
 * Event arguments carrying a Stop flag that event handlers can set; each new instance starts with
 * Stop false.
 */
using System;

namespace CysaLio
{
    public class RMProcessStartAndWaitEventArgs : EventArgs
    {
        public bool Stop
        {
            get;
            set;
        }

        public RMProcessStartAndWaitEventArgs()
        {
            Stop = false;
        }
    }
}
