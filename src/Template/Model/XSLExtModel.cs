namespace CYRINO.VS2005AddIns.Template.Model
{
    /// <summary>
    /// A variable, parameter or select found in a template: its name and the parts Biz keeps of it.
    /// </summary>
    public class XSLExtModel
    {
        public string ExtName { get; set; }
        public string[] ExtValue { get; set; }
    }
}
