using System.Runtime.Serialization;

namespace WelneVio
{
    /// <summary>
    /// Orientation of the device screen.
    /// </summary>
    [DataContract]
    public enum DeviceOrientation
    {
        None = 0,
        Portrait = 1,
        UpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        SnapView = 5,
    }
}
