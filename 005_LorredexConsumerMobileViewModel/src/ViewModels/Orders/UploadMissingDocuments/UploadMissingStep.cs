/*
 * Steps of the upload flow start at 1, so the default zero names no step.
 */
namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.UploadMissingDocuments
{
    public enum UploadMissingStep
    {
        Upload = 1,
        Confirmation = 2
    }
}
