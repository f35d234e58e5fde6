/*
 * Hands a file or a text link to the system share sheet through Xamarin.Essentials Share.
 */
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.Interface;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Lorredex.Consumer.Mobile.View.Helpers
{
    class ShareHelper : IShareHelper
    {
        public async Task ShareFile(string title, string filePath)
        {
            try
            {
                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = title,
                    File = new ShareFile(filePath)
                });
            }
            catch (Exception ex)
            {
                // Exceptions from building or sending the file request are logged and not
                // rethrown, so awaiting ShareFile completes normally. ShareLink has no such
                // handler.
                LoggingHelper.LogError(ex, "ShareFile", "ShareFile");
            }

        }

        public async Task ShareLink(string shareLink)
        {
           await Share.RequestAsync(new ShareTextRequest
            {
                Text = shareLink
            });
        }
    }
}
