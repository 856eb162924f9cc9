/*
 * Carries the send and receive video limits, an encoder group list that starts empty, and a layout
 * mode that defaults to "1+N".
 */
using System.Collections.Generic;

namespace VellaLix.Service.Types
{
    public class AppVideoParam
    {
        public string MaxTxResolution;

        public int MaxTxFrameRate;

        public string MaxRxResolution;

        public int MaxRxFrameRate;

        public int MaxBandwidth;

        public List<string> EncoderGroupsPVTX = new List<string>();

        public bool EnableThumb360p;

        // 1+N  2x2 3x3 4x4
        public string layoutMode = "1+N";
    }
}
