/*
 * Carries the rows, columns and width of a table to insert; the constructor leaves every field at
 * its default.
 */
namespace ZenvaNia.HtmlEditor
{
    /// <summary>
    /// 要插入的表格的属性(FrmSelectTable 中选择)
    /// </summary>
    public class TNTable
    {
        public int TableRows;
        public int TableColumns;
        public int TableWidth;
        public MeasurementOption TableWidthMeasurement;

        public TNTable(bool isNew)
        {
        }
    }
}
