using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Lorredex.Consumer.Mobile.Model.Velverel;
using Lorredex.Consumer.Mobile.Model.Platform;

namespace Lorredex.Consumer.Mobile.Service.Service
{
    /// <summary>
    /// Service to conect to the VELVEREL api's, for brochures and shoppinglists.
    /// </summary>
    public class VelverelService
    {
        /// <summary>
        /// Retrieves all brochure categories.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<List<BrochureCategory>> GetBrochureCategories(AppRequestHeaderContainer<string> body, string authToken)
            => await RestServices.GetServiceData<List<BrochureCategory>>($"{RestServices.VelverelUrl}/api/Velverel/m_categories", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves all brochure publishers.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<List<BrochurePublisher>> GetBrochurePublishers(AppRequestHeaderContainer<string> body, string authToken)
            => await RestServices.GetServiceData<List<BrochurePublisher>>($"{RestServices.VelverelUrl}/api/Velverel/m_publishers", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves details on a single brochure publisher, including the collection of available brochures.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<PublisherGet> GetPublisher(AppRequestHeaderContainer<GetPublisherInput> body, string authToken)
            => await RestServices.GetServiceData<PublisherGet>($"{RestServices.VelverelUrl}/api/Velverel/m_publisher", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves a list of all brochures filtered by category, store and search value.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<BrochuresFilterable> GetBrochureListFilterable(AppRequestHeaderContainer<BrochureSearchByFilterParamsInput> body, string authToken)
            => await RestServices.GetServiceData<BrochuresFilterable>($"{RestServices.VelverelUrl}/api/Velverel/m_brochures", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves the PDF of a single brochure, based on its id.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<BrochurePDF> DownloadBrochurePDF(AppRequestHeaderContainer<int> body, string authToken)
            => await RestServices.GetServiceData<BrochurePDF>($"{RestServices.VelverelUrl}/api/Velverel/m_brochurepdf", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves a list of all products filterable by brochure, category, productname or general search value.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<ProductsFilterable> GetProductListFilterable(AppRequestHeaderContainer<ProductSearchByFilterParamsInput> body, string authToken)
            => await RestServices.GetServiceData<ProductsFilterable>($"{RestServices.VelverelUrl}/api/Velverel/m_products", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieves the image of a single product, based on its id.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<string> GetProductImage(AppRequestHeaderContainer<int> body, string authToken)
            => await RestServices.GetServiceData<string>($"{RestServices.VelverelUrl}/api/Velverel/m_productimage", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Create a shopping-list for a user and receive its list-id which can be used to add products to it or share it with others.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<string> CreateShoppingList(AppRequestHeaderContainer<string> body, string authToken)
            => await RestServices.GetServiceData<string>($"{RestServices.VelverelUrl}/api/Velverel/m_slcreate", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Share an existing shopping-list and receive its share-id which can be used to grant other users the right to view/edit the list.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<string> ShareShoppingList(AppRequestHeaderContainer<ShoppingListShare> body, string authToken)
            => await RestServices.PutServiceData<string>($"{RestServices.VelverelUrl}/api/Velverel/m_slshare", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Remove an existing shopping-list from a user.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<bool> RemoveShoppingList(AppRequestHeaderContainer<int> body, string authToken)
            => await RestServices.GetServiceData<bool>($"{RestServices.VelverelUrl}/api/Velverel/m_slremove", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieve a list of all shopping-lists of a user.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<List<ShoppingListList>> GetListOfShoppingListsByUser(EmptyAppRequestHeaderContainer body, string authToken)
            => await RestServices.GetServiceData<List<ShoppingListList>>($"{RestServices.VelverelUrl}/api/Velverel/m_sluserlists", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Change the name of a list.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<bool> RenameShoppingList(AppRequestHeaderContainer<RenameShoppingListInput> body, string authToken)
            => await RestServices.PutServiceData<bool>($"{RestServices.VelverelUrl}/api/Velverel/m_slrename", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Make a list the primary list of a user.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<bool> SetShoppingListActive(AppRequestHeaderContainer<int> body, string authToken)
            => await RestServices.PutServiceData<bool>($"{RestServices.VelverelUrl}/api/Velverel/m_slsetactive", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Add an unknown product to a shopping-list.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<int?> AddItemToShoppingList(AppRequestHeaderContainer<ShoppingListItemAdd> body, string authToken)
            => await RestServices.GetServiceData<int?>($"{RestServices.VelverelUrl}/api/Velverel/m_sladditem", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Remove a product from a shopping-list.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<bool> RemoveShoppingListItem(AppRequestHeaderContainer<RemoveShoppingListItemInput> body, string authToken)
            => await RestServices.GetServiceData<bool>($"{RestServices.VelverelUrl}/api/Velverel/m_slremoveitem", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Mark a product in a shopping-list as bought or unbought.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<bool> SetShoppingListItemIsBought(AppRequestHeaderContainer<ShoppingListItemIsBought> body, string authToken)
            => await RestServices.PutServiceData<bool>($"{RestServices.VelverelUrl}/api/Velverel/m_slitemisbought", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieve an overview of a shopping-list.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<List<ShoppingListProductsList>> GetShoppingListProductsList(AppRequestHeaderContainer<GetShoppingListProductsListInput> body, string authToken)
            => await RestServices.GetServiceData<List<ShoppingListProductsList>>($"{RestServices.VelverelUrl}/api/Velverel/m_slproductlist", JsonConvert.SerializeObject(body), authToken);

        /// <summary>
        /// Retrieve an overview of a shopping-list and the name of the owner who shared the list.
        /// </summary>
        /// <param name="body"></param>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public static async Task<ShoppingListProductsListShared> GetShoppingListProductsList(AppRequestHeaderContainer<GetShoppingListProductsListSharedInput> body, string authToken)
            => await RestServices.GetServiceData<ShoppingListProductsListShared>($"{RestServices.VelverelUrl}/api/Velverel/m_slsharedproductlist", JsonConvert.SerializeObject(body), authToken);


    }
}
