/*
 * One grid column's name and whether it is shown, as kept in a column profile file.
 */
using System.Windows.Forms;

namespace Diagdata.Model
{
    public class GridColumnProfileEntry
    {
        public string ColumnName;
        public bool Visible;

        public GridColumnProfileEntry()
        {
        }
    }
}
