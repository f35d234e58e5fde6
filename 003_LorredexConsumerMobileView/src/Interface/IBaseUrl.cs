namespace Lorredex.Consumer.Mobile.View.Interface
{
    /// <summary>
    /// Platform location of the bundled pdf.js viewer.
    /// </summary>
    public interface IBaseUrl
    {
        string GetHTML();
        string GetUrl();
    }
}
