/*
 * Implements Revit's family-load callback; the answer ignores familyInUse, so families in use are
 * reloaded too.
 */
using Autodesk.Revit.DB;

namespace UpdateEBModel
{
    /// <summary>
    /// 族已在项目中时照样载入, 不覆盖已有类型的参数值
    /// </summary>
    public class MyFamilyLoadOption : IFamilyLoadOptions
    {
        public bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues)
        {
            overwriteParameterValues = false;
            return true;
        }
    }
}
