/*
 * Looks up a shopping list by a shared Guid instead of its int id; IsIncludeImage starts false.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class GetShoppingListProductsListSharedInput
    {
        public Guid SharedUriGuid { get; set; }
        public string LanguageCode { get; set; }
        public bool IsIncludeImage { get; set; }
    }
}
