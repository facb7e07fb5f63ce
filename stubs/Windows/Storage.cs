// Stand-in for the UWP Windows.Storage folders and files: the app's local data folder is a folder of
// this machine (environment variable COBALT_DATA_FOLDER, default ~/.cobalt, created if missing), and
// a StorageFile is a file path of this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace Windows.Storage
{
    public enum FileAccessMode
    {
        Read = 0,
        ReadWrite = 1
    }

    public sealed class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();

        /// <summary>Read on each use, so the setting may point elsewhere between runs in one process.</summary>
        public StorageFolder LocalFolder
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("COBALT_DATA_FOLDER");
                if (string.IsNullOrWhiteSpace(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cobalt");
                Directory.CreateDirectory(path);
                return new StorageFolder(Path.GetFullPath(path));
            }
        }
    }

    public sealed class StorageFolder
    {
        internal StorageFolder(string path)
        {
            Path = global::System.IO.Path.TrimEndingDirectorySeparator(path);
        }

        public string Path { get; }
    }

    public sealed class StorageFile
    {
        private static readonly Dictionary<string, string> ContentTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".bmp", "image/bmp" },
            { ".gif", "image/gif" },
            { ".jpg", "image/jpeg" },
            { ".jpeg", "image/jpeg" },
            { ".png", "image/png" },
            { ".tif", "image/tiff" },
            { ".tiff", "image/tiff" },
            { ".pdf", "application/pdf" },
            { ".csv", "text/csv" }
        };

        internal StorageFile(string path)
        {
            Path = global::System.IO.Path.GetFullPath(path);
        }

        public string Path { get; }

        public string Name => global::System.IO.Path.GetFileName(Path);

        /// <summary>The extension with its dot, e.g. ".jpg".</summary>
        public string FileType => global::System.IO.Path.GetExtension(Path);

        public string ContentType => ContentTypes.TryGetValue(FileType, out var contentType) ? contentType : "application/octet-stream";

        public Task<IRandomAccessStream> OpenAsync(FileAccessMode accessMode)
        {
            Stream stream = accessMode == FileAccessMode.Read
                ? File.OpenRead(Path)
                : File.Open(Path, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            return Task.FromResult<IRandomAccessStream>(new RandomAccessStream(stream));
        }

        /// <summary>Asks on the console for a path; an empty answer is a cancel (null).</summary>
        internal static StorageFile Ask(string question, Func<string, string> check)
        {
            while (true)
            {
                Console.Write(question + " (empty = cancel): ");
                var answer = Console.ReadLine()?.Trim().Trim('"');
                if (string.IsNullOrEmpty(answer))
                    return null;
                var problem = check(answer);
                if (problem == null)
                    return new StorageFile(answer);
                Console.WriteLine(problem);
            }
        }
    }
}

namespace Windows.Storage.Streams
{
    public interface IRandomAccessStream : IDisposable
    {
    }

    internal sealed class RandomAccessStream : IRandomAccessStream
    {
        public RandomAccessStream(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; }

        public void Dispose() => Stream.Dispose();
    }
}

namespace System.IO
{
    using global::Windows.Storage;
    using global::Windows.Storage.Streams;

    /// <summary>Stand-in for the .NET stream extensions over Windows Runtime streams.</summary>
    public static class WindowsRuntimeStreamExtensions
    {
        public static Stream AsStreamForRead(this IRandomAccessStream windowsRuntimeStream)
            => ((RandomAccessStream)windowsRuntimeStream).Stream;

        public static IRandomAccessStream AsRandomAccessStream(this Stream stream)
            => new RandomAccessStream(stream);
    }

    /// <summary>Stand-in for the .NET stream extensions over Windows Runtime storage files.</summary>
    public static class WindowsRuntimeStorageExtensions
    {
        public static Task<Stream> OpenStreamForWriteAsync(this StorageFile file)
            => Task.FromResult<Stream>(new FileStream(file.Path, FileMode.OpenOrCreate, FileAccess.Write));
    }
}
