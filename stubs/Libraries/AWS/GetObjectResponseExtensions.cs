// Stand-in for the AWS SDK's WinRT-only overload: writing an S3 object to a StorageFile hands on to
// the SDK's own file-path overload.
using System.Threading;
using System.Threading.Tasks;
using Windows.Storage;

namespace Amazon.S3.Model
{
    public static class GetObjectResponseExtensions
    {
        public static Task WriteResponseStreamToFileAsync(this GetObjectResponse response, StorageFile storageFile, bool append, CancellationToken cancellationToken)
        {
            return response.WriteResponseStreamToFileAsync(storageFile.Path, append, cancellationToken);
        }
    }
}
