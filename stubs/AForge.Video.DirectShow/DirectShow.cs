// Stand-in for the AForge.Video.DirectShow library, which no package registry serves. A camera is a
// device this stand-in does not rebuild: it reads no DirectShow device, so the device list is empty,
// and a capture source only starts and stops, raising no frames.
using System;
using System.Collections;
using System.Drawing;

namespace AForge.Video
{
    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);

    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame)
        {
            Frame = frame;
        }

        public Bitmap Frame { get; }
    }
}

namespace AForge.Video.DirectShow
{
    /// <summary>
    /// DirectShow device categories.
    /// </summary>
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
    }

    /// <summary>
    /// A device: its display name and the moniker string that opens it.
    /// </summary>
    public class FilterInfo
    {
        public FilterInfo(string monikerString, string name)
        {
            MonikerString = monikerString;
            Name = name;
        }

        public string MonikerString { get; }

        public string Name { get; }
    }

    /// <summary>
    /// The devices of a category; empty, as no device can be read here.
    /// </summary>
    public class FilterInfoCollection : ReadOnlyCollectionBase
    {
        public FilterInfoCollection(Guid category)
        {
        }
    }

    /// <summary>
    /// The capture source of the device with the moniker string.
    /// </summary>
    public class VideoCaptureDevice
    {
        public VideoCaptureDevice(string deviceMoniker)
        {
        }

        /// <summary>
        /// Raised with each frame of a running device; no device runs here.
        /// </summary>
        public event NewFrameEventHandler NewFrame;

        /// <summary>
        /// Starts the device; with no device here, nothing runs.
        /// </summary>
        public void Start()
        {
        }

        public void SignalToStop()
        {
        }
    }
}
