// Stand-in of Xam.Plugin.Media: the camera takes a photo by copying the image file named in the
// setting DEVICE_CAMERA_PHOTO (read when called) to a new file; unset = no camera.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full, Custom, MaxWidthHeight }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public int CompressionQuality { get; set; }
        public bool SaveToAlbum { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }
        public string Path { get; }
        public Stream GetStream() => File.OpenRead(Path);
        public void Dispose() { }
    }

    public class Camera
    {
        static string Photo => Environment.GetEnvironmentVariable("DEVICE_CAMERA_PHOTO");
        public Task<bool> Initialize() => Task.FromResult(true);
        public bool IsCameraAvailable => !string.IsNullOrEmpty(Photo);
        public bool IsTakePhotoSupported => true;

        /// <summary>
        /// The options are ignored here: the copy is neither resized nor recompressed, and the
        /// result is never null, whereas the plugin returns null when the user cancels.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ELROLIN-camera");
            Directory.CreateDirectory(folder);
            var path = System.IO.Path.Combine(folder, "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + System.IO.Path.GetExtension(Photo));
            File.Copy(Photo, path, true);
            return Task.FromResult(new MediaFile(path));
        }
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Camera Current { get; } = new Camera();
    }
}
