using System.Windows.Controls;

namespace Labs.Filtering
{
    /// <summary>
    /// The grid that the screens list their rows in.
    /// </summary>
    public class FilteringDataGrid : DataGrid
    {
    }
}
