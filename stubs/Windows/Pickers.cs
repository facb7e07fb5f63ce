// Stand-in for the UWP Windows.Storage.Pickers file pickers: each asks for a file path on the
// console (standard input); an empty answer is a cancel and gives null.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Windows.Storage.Pickers
{
    public enum PickerLocationId
    {
        DocumentsLibrary = 0
    }

    public enum PickerViewMode
    {
        List = 0,
        Thumbnail = 1
    }

    public sealed class FileOpenPicker
    {
        public PickerViewMode ViewMode { get; set; }

        public PickerLocationId SuggestedStartLocation { get; set; }

        public IList<string> FileTypeFilter { get; } = new List<string>();

        /// <summary>Takes an existing file of one of the FileTypeFilter types.</summary>
        public Task<StorageFile> PickSingleFileAsync()
        {
            return Task.FromResult(StorageFile.Ask(
                "Open file: path of a file (" + string.Join(" ", FileTypeFilter) + ")",
                path => !File.Exists(path) ? "No such file: " + path
                    : FileTypeFilter.Count > 0 && !FileTypeFilter.Contains("*") && !FileTypeFilter.Contains(Path.GetExtension(path).ToLowerInvariant()) ? "Not one of the file types: " + path
                    : null));
        }
    }

    public sealed class FileSavePicker
    {
        public PickerLocationId SuggestedStartLocation { get; set; }

        public string SuggestedFileName { get; set; }

        public IDictionary<string, IList<string>> FileTypeChoices { get; } = new Dictionary<string, IList<string>>();

        /// <summary>Takes a path to save to; a name without one of the chosen types gets the first one.</summary>
        public Task<StorageFile> PickSaveFileAsync()
        {
            var types = FileTypeChoices.Values.SelectMany(t => t).ToList();
            var file = StorageFile.Ask(
                "Save file '" + SuggestedFileName + string.Join("", types.Take(1)) + "': path to save to",
                path => Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(path))) ? null : "No such folder: " + path);
            if (file != null && types.Count > 0 && !types.Contains(file.FileType.ToLowerInvariant()))
                file = new StorageFile(file.Path + types[0]);
            return Task.FromResult(file);
        }
    }
}
