namespace CYRINO.VS2005AddIns.Template.Model
{
    /// <summary>
    /// One column of a table as the SQLFatory classes read it; Biz reads the properties by name
    /// through reflection, so they must stay properties.
    /// </summary>
    public class ColumnModel
    {
        public object Name { get; set; }
        public object Identity { get; set; }
        public object Increment { get; set; }
        public object AllowNull { get; set; }
        public object ColumnSize { get; set; }
        public object DataType { get; set; }
    }
}
