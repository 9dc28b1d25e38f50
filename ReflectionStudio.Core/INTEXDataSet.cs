using System.Data;

namespace ReflectionStudio.Core.Database
{
    /// <summary>
    /// The dataset that a screen holds as its resource and binds its grids to.
    /// </summary>
    public class INTEXDataSet : DataSet
    {
    }
}
