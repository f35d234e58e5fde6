/*
 * Wraps handing a file path or a link to the platform's sharing feature.
 */
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.ViewModel.Interface
{
    public interface IShareHelper
    {
        Task ShareFile(string title, string filePath);
        Task ShareLink(string shareLink);
    }
}
