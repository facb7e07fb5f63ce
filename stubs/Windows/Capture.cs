// Stand-in for the UWP Windows.Media.Capture camera capture dialog: there is no camera, so it asks
// for the path of a photo on the console (standard input); an empty answer is a cancel and gives null.
using System.IO;
using System.Threading.Tasks;
using Windows.Storage;

namespace Windows.Media.Capture
{
    public enum CameraCaptureUIMode
    {
        PhotoOrVideo = 0,
        Photo = 1
    }

    public enum CameraCaptureUIPhotoFormat
    {
        Jpeg = 0,
        Png = 1
    }

    public sealed class CameraCaptureUIPhotoCaptureSettings
    {
        public CameraCaptureUIPhotoFormat Format { get; set; }

        public bool AllowCropping { get; set; } = true;
    }

    public sealed class CameraCaptureUI
    {
        public CameraCaptureUIPhotoCaptureSettings PhotoSettings { get; } = new CameraCaptureUIPhotoCaptureSettings();

        public Task<StorageFile> CaptureFileAsync(CameraCaptureUIMode mode)
        {
            return Task.FromResult(StorageFile.Ask(
                "Camera: path of the photo to take (" + PhotoSettings.Format + ")",
                path => File.Exists(path) ? null : "No such file: " + path));
        }
    }
}
