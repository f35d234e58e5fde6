namespace Lorredex.Consumer.Mobile.View.Helpers
{
    /// <summary>
    /// Platform file access, resolved through DependencyService by StorageHelper.
    /// </summary>
    public interface IFileService
    {
        bool SaveAppData(string fileAsString, string fileName);
        string LoadAppData(string fileName);
        string SaveFile(byte[] fileAsBytes, string fileName);
        string SaveFile(string fileAsString, string fileName);
        byte[] LoadFile(string fileName);
        void DeleteFile(string pDFPath);
    }
}
