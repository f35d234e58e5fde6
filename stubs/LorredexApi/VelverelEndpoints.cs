// Stand-in for the Velverel API (VelverelUrl): brochures, categories, publishers and products
// from data.json, searched and filtered; shopping lists kept per user (created, renamed, shared,
// set active, items added, ticked and removed).
using Lorredex.Consumer.Mobile.Model.Velverel;
using System.Globalization;
using System.Net;

namespace LorredexApi
{
    public static class VelverelEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.On("POST", "/api/Velverel/m_categories", Auth.Optional, c => c.Store.Data.BrochureCategories);
            app.On("POST", "/api/Velverel/m_publishers", Auth.Optional, c => c.Store.Data.Publishers.Select(p => new BrochurePublisher { PublisherId = p.PublisherId, PublisherName = p.PublisherName }).ToList());
            app.On("POST", "/api/Velverel/m_publisher", Auth.Optional, c =>
            {
                int? id = c.Input<GetPublisherInput>()?.PublisherId;
                return c.Store.Data.Publishers.FirstOrDefault(p => p.PublisherId == id) ?? (object)Api.NotFound();
            });

            app.On("POST", "/api/Velverel/m_brochures", Auth.Optional, c =>
            {
                var i = c.Input<BrochureSearchByFilterParamsInput>() ?? new BrochureSearchByFilterParamsInput();
                var f = i.FilterParameters ?? new FilterParameters();
                var found = c.Store.Data.Brochures.Where(b => InList(f.Publishers, b.PublisherId) && (string.IsNullOrEmpty(f.BrochureId) || f.BrochureId == b.BrochureId.ToString())
                    && Matches(f.Keyword, b.PublisherName) && Matches(f.Name, b.PublisherName)).ToList();
                var applicable = Categories(c.Store, found.Select(b => b.CategoryId));
                var list = found.Where(b => InList(f.Categories, b.CategoryId)).OrderByDescending(b => b.ValidStart).Skip(i.SkipCount ?? 0).Take(i.TakeCount ?? int.MaxValue)
                    .Select(b => { var copy = OrderEndpoints.Copy<BrochureSummary>(b); copy.ProductCount = c.Store.Data.Products.Count(p => p.BrochureId == b.BrochureId); if (!f.IsIncludeImage) copy.ImageData = null; return copy; }).ToList();
                return new BrochuresFilterable { ApplicableCategories = applicable, BrochureList = list };
            });

            // A brochure's PDF is asked for by the brochure's id.
            app.On("POST", "/api/Velverel/m_brochurepdf", Auth.Optional, c =>
            {
                var id = c.Input<int>();
                var b = c.Store.Data.Brochures.FirstOrDefault(x => x.BrochureId == id);
                if (b == null) return Api.NotFound();
                var lines = c.Store.Data.Products.Where(p => p.BrochureId == b.BrochureId).OrderBy(p => p.PageIndex).Select(p => $"Page {p.PageIndex}: {p.Name}  {p.Price}").ToArray();
                return new BrochurePDF { FileName = $"Brochure_{b.BrochureId}.pdf", Content = Pdf.Base64($"{b.PublisherName} offers {b.ValidStart:dd.MM} - {b.ValidEnd:dd.MM.yyyy}", lines) };
            });

            app.On("POST", "/api/Velverel/m_products", Auth.Optional, c =>
            {
                var i = c.Input<ProductSearchByFilterParamsInput>() ?? new ProductSearchByFilterParamsInput();
                var f = i.FilterParameters ?? new FilterParameters();
                decimal? min = Money(f.MinPrice), max = Money(f.MaxPrice);
                var found = c.Store.Data.Products.Where(p => InList(f.Publishers, p.PublisherId) && (string.IsNullOrEmpty(f.BrochureId) || f.BrochureId == p.BrochureId.ToString())
                    && Matches(f.Keyword, p.Name + " " + p.RetailerName) && Matches(f.Name, p.Name)
                    && (min == null || Money(p.Price) >= min) && (max == null || Money(p.Price) <= max)).ToList();
                var applicable = Categories(c.Store, found.Select(p => p.CategoryId));
                var ordered = found.Where(p => InList(f.Categories, p.CategoryId));
                ordered = i.IsInPageIndexOrder ? ordered.OrderBy(p => p.BrochureId).ThenBy(p => p.PageIndex) : ordered.OrderBy(p => p.Name);
                var list = ordered.Skip(i.SkipCount ?? 0).Take(i.TakeCount ?? int.MaxValue)
                    .Select(p => { var copy = OrderEndpoints.Copy<ProductSummary>(p); if (!f.IsIncludeImage) copy.ImageData = null; return copy; }).ToList();
                return new ProductsFilterable { ProductList = list, ApplicableCategories = applicable };
            });

            app.On("POST", "/api/Velverel/m_productimage", Auth.Optional, c =>
            {
                int id = c.Input<int>();
                return c.Store.Data.Products.FirstOrDefault(p => p.ProductId == id)?.ImageData ?? (object)Api.NotFound();
            });

            app.On("POST", "/api/Velverel/m_slcreate", Auth.Required, c =>
            {
                var name = c.Input<string>()?.Trim();
                if (string.IsNullOrEmpty(name)) return Api.Bad();
                var list = new ShoppingList { Id = c.Store.NextId(), UserId = c.User.Id, Name = name, IsActive = !c.Store.ShoppingLists.Any(l => l.UserId == c.User.Id) };
                c.Store.ShoppingLists.Add(list);
                return list.Id.ToString();
            });

            app.On("PUT", "/api/Velverel/m_slshare", Auth.Required, c =>
            {
                var list = Own(c, c.Input<ShoppingListShare>()?.ShoppingListId);
                if (list == null) return Api.NotFound();
                list.ShareGuid ??= Guid.NewGuid();
                var req = c.Http.Request;
                return $"{req.Scheme}://{req.Host}/velverel/list/{list.ShareGuid}";
            });

            app.On("POST", "/api/Velverel/m_slremove", Auth.Required, c => c.Store.ShoppingLists.Remove(Own(c, c.Input<int>())));

            app.On("POST", "/api/Velverel/m_sluserlists", Auth.Required, c =>
                c.Store.ShoppingLists.Where(l => l.UserId == c.User.Id).OrderBy(l => l.CreatedOn).Select(l => new ShoppingListList
                {
                    ShoppingListId = l.Id, ShoppingListName = l.Name, CreatedOn = l.CreatedOn, ItemsCount = l.Items.Count, LastActiveDateTime = l.LastActive, IsActive = l.IsActive
                }).ToList());

            app.On("PUT", "/api/Velverel/m_slrename", Auth.Required, c =>
            {
                var r = c.Input<RenameShoppingListInput>();
                var list = Own(c, r?.ShoppingListId);
                if (list == null || string.IsNullOrWhiteSpace(r.Name)) return false;
                list.Name = r.Name.Trim();
                return true;
            });

            app.On("PUT", "/api/Velverel/m_slsetactive", Auth.Required, c =>
            {
                var list = Own(c, c.Input<int>());
                if (list == null) return false;
                foreach (var l in c.Store.ShoppingLists.Where(l => l.UserId == c.User.Id)) l.IsActive = l == list;
                list.LastActive = DateTime.Now;
                return true;
            });

            app.On("POST", "/api/Velverel/m_sladditem", Auth.Required, c =>
            {
                var a = c.Input<ShoppingListItemAdd>();
                var list = Own(c, a?.ShoppingListId);
                if (list == null) return null;
                if (a.ProductId != null)
                {
                    var product = c.Store.Data.Products.FirstOrDefault(p => p.ProductId == a.ProductId);
                    if (product == null) return null;
                    var existing = list.Items.FirstOrDefault(i => i.ProductId == a.ProductId);
                    if (existing != null) return existing.ShoppingListItemId;
                    var item = new ShoppingListProductsList
                    {
                        ShoppingListItemId = c.Store.NextId(), ProductId = product.ProductId, ProductName = product.Name, ProductItemName = product.Name, RetailerName = product.RetailerName,
                        Price = Money(product.Price), ValidUntil = product.OfferUntilDate, ImageData = product.ImageData, AddedOn = DateTime.Now,
                        MetaData = $"{{\"CategoryId\":{product.CategoryId},\"BrochureId\":{product.BrochureId}}}"
                    };
                    list.Items.Add(item);
                    return item.ShoppingListItemId;
                }
                if (string.IsNullOrWhiteSpace(a.ItemName)) return null;
                var custom = new ShoppingListProductsList { ShoppingListItemId = c.Store.NextId(), ProductItemName = a.ItemName.Trim(), AddedOn = DateTime.Now };
                list.Items.Add(custom);
                return custom.ShoppingListItemId;
            });

            app.On("POST", "/api/Velverel/m_slremoveitem", Auth.Required, c =>
            {
                var r = c.Input<RemoveShoppingListItemInput>();
                var list = Own(c, r?.ShoppingListId);
                return list != null && list.Items.RemoveAll(i => i.ShoppingListItemId == r.ShoppingListItemId) > 0;
            });

            app.On("PUT", "/api/Velverel/m_slitemisbought", Auth.Required, c =>
            {
                var r = c.Input<ShoppingListItemIsBought>();
                var item = r == null ? null : c.Store.ShoppingLists.Where(l => l.UserId == c.User.Id).SelectMany(l => l.Items).FirstOrDefault(i => i.ShoppingListItemId == r.ShoppingListItemId);
                if (item == null) return false;
                item.IsBought = r.IsBought;
                return true;
            });

            app.On("POST", "/api/Velverel/m_slproductlist", Auth.Required, c =>
            {
                var i = c.Input<GetShoppingListProductsListInput>();
                var list = Own(c, i?.ShoppingListId);
                return list == null ? Api.NotFound() : Items(list, i.IsIncludeImage);
            });

            app.On("POST", "/api/Velverel/m_slsharedproductlist", Auth.Optional, c =>
            {
                var i = c.Input<GetShoppingListProductsListSharedInput>();
                var l = i == null ? null : c.Store.ShoppingLists.FirstOrDefault(x => x.ShareGuid == i.SharedUriGuid);
                if (l == null) return Api.NotFound();
                return new ShoppingListProductsListShared { ShoppingListId = l.Id, ShoppingListName = l.Name, CreatedOn = l.CreatedOn, ItemsCount = l.Items.Count, LastActiveDateTime = l.LastActive, IsActive = l.IsActive, Products = Items(l, i.IsIncludeImage) };
            });

            // What a shared link opens: the list as a plain page.
            app.MapGet("/velverel/list/{guid:guid}", (Guid guid, Store store) =>
            {
                lock (store)
                {
                    var l = store.ShoppingLists.FirstOrDefault(x => x.ShareGuid == guid);
                    if (l == null) return Results.NotFound();
                    var items = string.Concat(l.Items.Select(i => $"<li>{(i.IsBought ? "[x] " : "")}{WebUtility.HtmlEncode(i.ProductName ?? i.ProductItemName)}</li>"));
                    return Results.Content($"<html><body><h1>{WebUtility.HtmlEncode(l.Name)}</h1><ul>{items}</ul></body></html>", "text/html");
                }
            });
        }

        private static ShoppingList Own(Call c, int? id) => c.Store.ShoppingLists.FirstOrDefault(l => l.Id == id && l.UserId == c.User.Id);

        private static List<ShoppingListProductsList> Items(ShoppingList l, bool images) =>
            l.Items.OrderBy(i => i.IsBought).ThenBy(i => i.AddedOn).Select(i => { var copy = OrderEndpoints.Copy<ShoppingListProductsList>(i); if (!images) copy.ImageData = null; return copy; }).ToList();

        private static List<ApplicableCategories> Categories(Store store, IEnumerable<int> ids) =>
            store.Data.BrochureCategories.Where(x => ids.Contains(x.CategoryId)).Select(x => new ApplicableCategories { CategoryId = x.CategoryId, CategoryName = x.CategoryName }).ToList();

        /// <summary>A comma-separated id filter; empty means all.</summary>
        private static bool InList(string ids, int id) =>
            string.IsNullOrWhiteSpace(ids) || ids.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Contains(id.ToString());

        private static bool Matches(string term, string text) => string.IsNullOrWhiteSpace(term) || (text ?? "").Contains(term.Trim(), StringComparison.OrdinalIgnoreCase);

        private static decimal? Money(string s) =>
            decimal.TryParse(new string((s ?? "").Where(ch => char.IsDigit(ch) || ch == ',' || ch == '.').ToArray()).Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out var v) ? v : null;
    }
}
