/*
 * Lists files and errors; errors are untyped objects, so readers must cast them.
 */
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Files
{
    public class UploadFilesResult
    {
        public List<File> Files { get; set; }
        public List<object> Errors { get; set; }
    }
}
