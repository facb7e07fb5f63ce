/*
 * Abstracts photo capture and hands back the taken image as a Stream.
 */
using System.IO;
using System.Threading.Tasks;

namespace Cydaria.Cobalt.App.Services.Camera
{
    public interface ICameraService
    {
        Task<Stream> TakePhotoAsync();
    }
}
