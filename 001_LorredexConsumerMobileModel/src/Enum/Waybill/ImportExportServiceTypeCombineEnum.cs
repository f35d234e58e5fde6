/*
 * Pairs a transport mode with a direction; each even value is an import and the next odd value the
 * matching export.
 */
namespace Lorredex.Consumer.Mobile.Model.Enum.Waybill
{
    public enum ImportExportServiceTypeCombineEnum
    {
        ExpressImport = 0,         
        ExpressExport = 1,
        SeaImport = 2,
        SeaExport = 3,
        AirImport = 4,
        AirExport = 5
    }
}
