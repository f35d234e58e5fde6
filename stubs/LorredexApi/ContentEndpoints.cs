// Stand-in for the Lorredex content hosts: the translation dictionaries (fo, en) and the app's
// static content JSON (ContentUrl = base + "/content"), the forms storage that takes uploaded
// missing documents (FormsStorageUrl = base + "/forms-storage") and the forms host that takes the
// missing-documents form (FormsUrl = base + "/forms").
using Lorredex.Consumer.Mobile.Model.Order;
using Newtonsoft.Json.Linq;

namespace LorredexApi
{
    public static class ContentEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.On("GET", "/api/StaticContent/m_TranslationDictionary/{localeCode}", Auth.None, c => Dictionary(c));
            app.On("GET", "/api/StaticContent/TranslationDictionary/{localeCode}", Auth.None, c => Dictionary(c));
            app.On("GET", "/content/GetJSON.Mobile.json", Auth.None, c => c.Store.Data.StaticContent);

            // An S3-style browser upload: the file is kept under its key; Location says where. Only a
            // "public-read" upload may be read without the storage's own credentials.
            app.MapPost("/forms-storage", async (HttpContext http, Store store) =>
            {
                if (!http.Request.HasFormContentType) return Results.BadRequest();
                var form = await http.Request.ReadFormAsync();
                string key = form["key"], file = form["file"];
                if (string.IsNullOrWhiteSpace(key) || string.IsNullOrEmpty(file) || string.IsNullOrEmpty(form["policy"]) || string.IsNullOrEmpty(form["signature"]))
                    return Results.BadRequest();
                lock (store)
                {
                    store.FormUploads[key] = file;
                    if (form["acl"] == "public-read") store.PublicUploads.Add(key); else store.PublicUploads.Remove(key);
                }
                http.Response.Headers.Location = $"{http.Request.Scheme}://{http.Request.Host}/forms-storage/{key}";
                return Results.NoContent();
            });
            app.MapGet("/forms-storage/{**key}", (string key, Store store) =>
            {
                lock (store)
                    return !store.FormUploads.TryGetValue(key, out var file) ? Results.NotFound()
                        : store.PublicUploads.Contains(key) ? Results.Text(file) : Results.StatusCode(403);
            });

            // Sent bare: the missing-documents form; the host answers the plain text "success".
            app.On("POST", "/forms/API/ThFormApi/ThForm/SaveSubmission", Auth.None, c =>
            {
                var model = c.Bare<UploadMissingModel>();
                if (model?.Submission == null || model.Submission.Count == 0 || model.Submission.All(f => string.IsNullOrWhiteSpace(f.value)))
                    return Results.Text("error");
                c.Store.FormSubmissions.Add(c.Body);
                return Results.Text("success");
            });
        }

        private static object Dictionary(Call c)
        {
            var locale = c.Route("localeCode")?.ToLowerInvariant();
            return locale != null && c.Store.Data.Translations.TryGetValue(locale, out JObject dict) ? Api.JsonText(dict) : Api.NotFound();
        }
    }
}
